using ATL;
using Xunit;

// The native tests share Module1's static counters, flags and tables: they run one after another.
[CollectionDefinition("native", DisableParallelization = true)]
public class NativeCollection { }

// Helpers over the stand-in heap: blocks, CString slots, ANSI text, dialogs.
internal static unsafe class N
{
    public static byte* Block(int size) => (byte*)Module1.@new((uint)size);

    public static CppSlot* Str(string text)
    {
        CppSlot* slot = (CppSlot*)Module1.@new(4);
        Module1.AssignText(slot, text);
        return slot;
    }

    public static void Set(byte* at, string text) => Module1.AssignText((CppSlot*)at, text);

    public static string Text(void* at) => new string(Module1.GetCString((ElementBuffer*)at));

    public static sbyte* Ansi(string text)
    {
        sbyte* p = (sbyte*)Module1.@new((uint)text.Length + 1u);
        for (int i = 0; i < text.Length; i++)
        {
            p[i] = (sbyte)text[i];
        }
        return p;
    }

    public static int I(byte* p, int offset) => *(int*)(p + offset);

    // A dialog block of the size given, with its window made through Module1.CreateDialog.
    public static byte* Dialog(int size)
    {
        byte* dlg = Block(size);
        Module1.CreateDialog((CDialog*)dlg, 100u, null);
        return dlg;
    }

    // A CDataExchange block: +0 save flag, +4 the dialog.
    public static CDataExchange* Exchange(byte* dlg, bool save)
    {
        byte* dx = Block(12);
        *(int*)dx = save ? 1 : 0;
        *(int*)(dx + 4) = (int)dlg;
        return (CDataExchange*)dx;
    }

    // The window of the dialog's child control with that id.
    public static Module1.Window Child(byte* dlg, int id) =>
        Module1.WindowOf(Module1.WindowOf(I(dlg, 32)).children[id]);
}
