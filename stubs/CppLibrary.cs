// Stand-in for the parts of the C++ library that Module1 calls: std::string's assign and
// compare, and std::streambuf's get area. A std::string (BasicString) keeps 16 inline bytes
// while its capacity at +20 is below 16, else a heap pointer at +0; its length is at +16. A
// streambuf here holds its own get/put pointers at +8..+28 and, at +32..+52, the pointers
// through which it reaches them (its own, or a FILE's fields once bound).
using std;

internal partial class Module1
{
    internal static int InitialState;

    /// <summary>
    /// assign(ptr, count): copies count characters into the string, growing to the heap form
    /// when they do not fit inline.
    /// </summary>
    internal static unsafe BasicString* Assign(BasicString* pthis, sbyte* _Ptr, uint _Count)
    {
        sbyte* copy = (sbyte*)@new(_Count + 1u);
        memmove(copy, _Ptr, _Count);
        TidyString(pthis);
        sbyte* data = (sbyte*)pthis;
        if (_Count >= 16u)
        {
            data = (sbyte*)@new(_Count + 1u);
            *(int*)pthis = (int)data;
            *(int*)((byte*)pthis + 20) = (int)_Count;
        }
        memmove(data, copy, _Count);
        data[_Count] = 0;
        *(int*)((byte*)pthis + 16) = (int)_Count;
        delete(copy);
        return pthis;
    }

    /// <summary>
    /// compare(off, n0, ptr, count): the part of the string from _Off (at most _N0 characters)
    /// against count characters; the shorter one sorts first when they agree.
    /// </summary>
    internal static unsafe int CompareRange(BasicString* pthis, uint _Off, uint _N0, sbyte* _Ptr, uint _Count)
    {
        uint size = (uint)*(int*)((byte*)pthis + 16);
        sbyte* data = 16u <= (uint)*(int*)((byte*)pthis + 20) ? (sbyte*)*(int*)pthis : (sbyte*)pthis;
        uint length = size - _Off < _N0 ? size - _Off : _N0;
        int result = CompareChars(data + _Off, _Ptr, length < _Count ? length : _Count);
        if (result != 0)
        {
            return result;
        }
        return length < _Count ? -1 : length == _Count ? 0 : 1;
    }

    /// <summary>
    /// Points the streambuf at its own pointer fields and empties both areas.
    /// </summary>
    internal static unsafe void InitStreamBuffer(StreamBuffer* pthis)
    {
        byte* p = (byte*)pthis;
        InitStreamBuffer(pthis, (sbyte**)(p + 8), (sbyte**)(p + 12), (int*)(p + 16), (sbyte**)(p + 20), (sbyte**)(p + 24), (int*)(p + 28));
        SetG(pthis, null, null, null);
        *(int*)(p + 20) = 0;
        *(int*)(p + 24) = 0;
        *(int*)(p + 28) = 0;
    }

    /// <summary>
    /// Binds the get and put areas to outside pointer fields (first, next, count).
    /// </summary>
    internal static unsafe void InitStreamBuffer(StreamBuffer* pthis, sbyte** _Gf, sbyte** _Gn, int* _Gc, sbyte** _Pf, sbyte** _Pn, int* _Pc)
    {
        byte* p = (byte*)pthis;
        *(int*)(p + 32) = (int)_Gf;
        *(int*)(p + 36) = (int)_Gn;
        *(int*)(p + 40) = (int)_Gc;
        *(int*)(p + 44) = (int)_Pf;
        *(int*)(p + 48) = (int)_Pn;
        *(int*)(p + 52) = (int)_Pc;
    }

    internal static unsafe sbyte* EBack(StreamBuffer* pthis)
    {
        sbyte** first = (sbyte**)*(int*)((byte*)pthis + 32);
        return first == null ? null : (sbyte*)*(int*)first;
    }

    internal static unsafe sbyte* GPtr(StreamBuffer* pthis)
    {
        sbyte** next = (sbyte**)*(int*)((byte*)pthis + 36);
        return next == null ? null : (sbyte*)*(int*)next;
    }

    internal static unsafe sbyte* EGPtr(StreamBuffer* pthis)
    {
        int* count = (int*)*(int*)((byte*)pthis + 40);
        return GPtr(pthis) == null ? null : GPtr(pthis) + *count;
    }

    /// <summary>
    /// Steps the get pointer back one character.
    /// </summary>
    internal static unsafe sbyte* GDec(StreamBuffer* pthis)
    {
        sbyte** next = (sbyte**)*(int*)((byte*)pthis + 36);
        int* count = (int*)*(int*)((byte*)pthis + 40);
        ++*count;
        *(int*)next = *(int*)next - 1;
        return (sbyte*)*(int*)next;
    }

    internal static unsafe void SetG(StreamBuffer* pthis, sbyte* _First, sbyte* _Next, sbyte* _Last)
    {
        *(int*)*(int*)((byte*)pthis + 32) = (int)_First;
        *(int*)*(int*)((byte*)pthis + 36) = (int)_Next;
        *(int*)*(int*)((byte*)pthis + 40) = (int)(_Last - _Next);
    }

    /// <summary>
    /// Ends pending output. The char converter keeps no shift state, so there is nothing to
    /// write back and this always succeeds.
    /// </summary>
    internal static unsafe bool EndWrite(FileBuffer* pthis)
    {
        *(sbyte*)((byte*)pthis + 73) = 0;
        return true;
    }

    private static unsafe CodeConverter* charConverter;

    /// <summary>
    /// use_facet&lt;codecvt&lt;char, char, mbstate_t&gt;&gt;: every locale here shares one char
    /// converter.
    /// </summary>
    internal static unsafe CodeConverter* UseCodecvtFacet(locale* _Loc)
    {
        if (charConverter == null)
        {
            charConverter = (CodeConverter*)@new(8);
        }
        return charConverter;
    }

    /// <summary>
    /// A char-to-char converter never converts.
    /// </summary>
    internal static unsafe bool AlwaysNoconv(codecvt_base* pthis)
    {
        return true;
    }

    /// <summary>
    /// Destroys a facet node's facet: the node gives up its reference.
    /// </summary>
    internal static unsafe void FacNodeDestructor(_Fac_node* pthis)
    {
        *(int*)((byte*)pthis + 4) = 0;
    }

    private static readonly object localeLock = new object();

    /// <summary>
    /// std::_Lockit: takes the library's lock; its destructor releases it.
    /// </summary>
    internal static void Lockit(int kind)
    {
        System.Threading.Monitor.Enter(localeLock);
    }

    internal static void LockitDestructor(int kind)
    {
        System.Threading.Monitor.Exit(localeLock);
    }
}
