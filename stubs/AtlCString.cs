// Stand-in for ATL's CString (CStringT<char>): a 4-byte slot that holds a pointer to the
// NUL-terminated ANSI text in the native heap, with its length in the 4 bytes before it. An
// all-zero slot is the empty string.
using ATL;

internal partial class Module1
{
    private static unsafe sbyte* emptyText;

    private static unsafe sbyte* TextOf(ElementBuffer* str)
    {
        sbyte* text = (sbyte*)*(int*)str;
        if (text != null)
        {
            return text;
        }
        if (emptyText == null)
        {
            emptyText = (sbyte*)@new(1);
        }
        return emptyText;
    }

    /// <summary>
    /// Replaces the text of the slot with count characters from source (source may lie in the
    /// old text).
    /// </summary>
    private static unsafe void SetText(CppSlot* str, sbyte* source, int count)
    {
        sbyte* old = (sbyte*)*(int*)str;
        if (count == 0)
        {
            *(int*)str = 0;
        }
        else
        {
            byte* block = (byte*)@new((uint)count + 5u);
            *(int*)block = count;
            memmove(block + 4, source, (uint)count);
            *(int*)str = (int)(block + 4);
        }
        if (old != null)
        {
            delete((byte*)old - 4);
        }
    }

    internal static unsafe int GetLength(ElementBuffer* str)
    {
        sbyte* text = (sbyte*)*(int*)str;
        return text == null ? 0 : *(int*)((byte*)text - 4);
    }

    internal static unsafe bool IsEmptyString(ElementBuffer* str)
    {
        return GetLength(str) == 0;
    }

    internal static unsafe void EmptyString(ElementBuffer* str)
    {
        SetText((CppSlot*)str, null, 0);
    }

    /// <summary>
    /// Each text block is allocated to its exact length, so there is no spare capacity to free.
    /// </summary>
    internal static unsafe void FreeExtra(ElementBuffer* str)
    {
    }

    /// <summary>
    /// The NUL-terminated text; it stays valid until the string changes.
    /// </summary>
    internal static unsafe sbyte* GetCString(ElementBuffer* str)
    {
        return TextOf(str);
    }

    internal static unsafe sbyte* GetStringBuffer(ElementBuffer* str)
    {
        return TextOf(str);
    }

    internal static unsafe sbyte GetCharAt(ElementBuffer* str, int index)
    {
        return TextOf(str)[index];
    }

    internal static unsafe void CopyCString(CppSlot* dst, CppSlot* src)
    {
        SetText(dst, TextOf((ElementBuffer*)src), GetLength((ElementBuffer*)src));
    }

    internal static unsafe void CopyCString(CppSlot* dst, sbyte* psz)
    {
        int count = 0;
        while (psz[count] != 0)
        {
            count++;
        }
        SetText(dst, psz, count);
    }

    /// <summary>
    /// strcmp order: negative, zero or positive as the string sorts before, equal to or after psz.
    /// </summary>
    internal static unsafe int StringCompare(CppSlot* str, sbyte* psz)
    {
        byte* left = (byte*)TextOf((ElementBuffer*)str);
        byte* right = (byte*)psz;
        while (*left != 0 && *left == *right)
        {
            left++;
            right++;
        }
        return *left - *right;
    }
}
