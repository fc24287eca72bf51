// Stand-in for Win32 windows: a table of windows by handle (HWND) with their text, enabled and
// visible state, parent, child controls by id, text limit, read-only and check state, and the
// messages sent or posted to them. A CWnd keeps its HWND as the int at +32.
using System.Collections.Generic;
using System.Threading;

internal partial class Module1
{
    internal class Window
    {
        public int hwnd, parent, id, textLimit, check;
        public string text = "";
        public bool enabled = true, visible, readOnly;
        public readonly Dictionary<int, int> children = new Dictionary<int, int>();
        public readonly List<int[]> sent = new List<int[]>();
        public readonly List<int[]> posted = new List<int[]>();
        public unsafe CWnd* wnd;
    }

    internal static readonly Dictionary<int, Window> windows = new Dictionary<int, Window>();
    private static int lastHwnd = 0x100;

    /// <summary>
    /// Makes a window (a child with a control id when parent is not 0) and returns its handle.
    /// </summary>
    internal static int CreateWindowHandle(int parent, int id)
    {
        lock (windows)
        {
            Window w = new Window { hwnd = lastHwnd += 4, parent = parent, id = id };
            windows[w.hwnd] = w;
            if (id != 0)
            {
                windows[parent].children[id] = w.hwnd;
            }
            return w.hwnd;
        }
    }

    internal static Window WindowOf(int hwnd)
    {
        lock (windows)
        {
            windows.TryGetValue(hwnd, out Window w);
            return w;
        }
    }

    /// <summary>
    /// GetDlgItem: the child with that control id; the dialog's template control is made the
    /// first time it is asked for.
    /// </summary>
    internal static int GetDlgItem(int hDlg, int id)
    {
        Window w = WindowOf(hDlg);
        lock (windows)
        {
            if (w.children.TryGetValue(id, out int child))
            {
                return child;
            }
        }
        int hwnd = CreateWindowHandle(hDlg, id);
        WindowOf(hwnd).visible = w.visible;
        return hwnd;
    }

    /// <summary>
    /// EM_LIMITTEXT (197), EM_SETREADONLY (207), BM_SETCHECK (241) and CB_LIMITTEXT (321) act
    /// on the window; every message is recorded. Returns 0 for an unknown window.
    /// </summary>
    internal static int SendMessageA(int hWnd, uint Msg, uint wParam, int lParam)
    {
        Window w = WindowOf(hWnd);
        if (w == null)
        {
            return 0;
        }
        w.sent.Add(new int[] { (int)Msg, (int)wParam, lParam });
        switch (Msg)
        {
            case 197:
            case 321:
                w.textLimit = (int)wParam;
                return 1;
            case 207:
                w.readOnly = wParam != 0;
                return 1;
            case 241:
                w.check = (int)wParam;
                return 0;
        }
        return 0;
    }

    internal static int PostMessageA(int hWnd, uint Msg, uint wParam, int lParam)
    {
        Window w = WindowOf(hWnd);
        if (w == null)
        {
            return 0;
        }
        w.posted.Add(new int[] { (int)Msg, (int)wParam, lParam });
        return 1;
    }

    /// <summary>
    /// Returns nonzero when the window was disabled before the call.
    /// </summary>
    internal static int EnableWindow(int hWnd, int bEnable)
    {
        Window w = WindowOf(hWnd);
        bool wasDisabled = !w.enabled;
        w.enabled = bEnable != 0;
        return wasDisabled ? 1 : 0;
    }

    /// <summary>
    /// SW_HIDE (0) hides the window, any other command shows it; returns 1 when it was visible.
    /// </summary>
    internal static int ShowWindow(int hWnd, int nCmdShow)
    {
        Window w = WindowOf(hWnd);
        bool wasVisible = w.visible;
        w.visible = nCmdShow != 0;
        return wasVisible ? 1 : 0;
    }

    /// <summary>
    /// A window is visible when it and all its parents are shown.
    /// </summary>
    internal static int IsWindowVisible(int hWnd)
    {
        for (Window w = WindowOf(hWnd); w != null; w = WindowOf(w.parent))
        {
            if (!w.visible)
            {
                return 0;
            }
        }
        return hWnd != 0 && WindowOf(hWnd) != null ? 1 : 0;
    }

    internal static int GetParent(int hWnd)
    {
        Window w = WindowOf(hWnd);
        return w == null ? 0 : w.parent;
    }

    /// <summary>
    /// CWnd::FromHandle: the one CWnd block of the window, made on first use; null for 0.
    /// </summary>
    internal static unsafe CWnd* WndFromHandle(int hWnd)
    {
        Window w = WindowOf(hWnd);
        if (w == null)
        {
            return null;
        }
        if (w.wnd == null)
        {
            w.wnd = (CWnd*)@new(116);
            *(int*)((byte*)w.wnd + 32) = hWnd;
        }
        return w.wnd;
    }

    internal static unsafe int InterlockedIncrement(int* addend)
    {
        return Interlocked.Increment(ref *addend);
    }
}
