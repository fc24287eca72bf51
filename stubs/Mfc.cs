// Stand-in for the MFC framework calls of Module1: dialog data exchange, dialog and window
// base handlers, document and edit-view bases, OLE dispatch helpers, exceptions, and the
// runtime-class and message-map getters (each a static block of its own). MFC itself does not
// run here; windows live in the table of Win32Windows.cs.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;

internal partial class Module1
{
    // CDataExchange: +0 save-and-validate flag, +4 the dialog (CWnd*), +8 the last control id.

    /// <summary>
    /// Binds the dialog's control with that id to the CWnd, once.
    /// </summary>
    internal static unsafe void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* rControl)
    {
        int hDlg = *(int*)(*(int*)((byte*)pDX + 4) + 32);
        *(int*)((byte*)pDX + 8) = nIDC;
        if (*(int*)((byte*)rControl + 32) == 0)
        {
            *(int*)((byte*)rControl + 32) = GetDlgItem(hDlg, nIDC);
        }
    }

    /// <summary>
    /// Saving copies the control's text into the string; loading puts the string into the control.
    /// </summary>
    internal static unsafe void DDX_Text(CDataExchange* pDX, int nIDC, CppSlot* value)
    {
        int hDlg = *(int*)(*(int*)((byte*)pDX + 4) + 32);
        *(int*)((byte*)pDX + 8) = nIDC;
        Window control = WindowOf(GetDlgItem(hDlg, nIDC));
        if (*(int*)pDX != 0)
        {
            AssignText(value, control.text);
        }
        else
        {
            control.text = new string(GetCString((ElementBuffer*)value));
        }
    }

    /// <summary>
    /// Saving fails (throws) when the string is longer than nChars; loading limits the last
    /// exchanged control to nChars.
    /// </summary>
    internal static unsafe void DDV_MaxChars(CDataExchange* pDX, CppSlot* value, int nChars)
    {
        if (*(int*)pDX != 0)
        {
            if (GetLength((ElementBuffer*)value) > nChars)
            {
                throw new InvalidOperationException("Enter no more than " + nChars + " characters.");
            }
        }
        else
        {
            int hDlg = *(int*)(*(int*)((byte*)pDX + 4) + 32);
            SendMessageA(GetDlgItem(hDlg, *(int*)((byte*)pDX + 8)), 197, (uint)nChars, 0);
        }
    }

    /// <summary>
    /// The CString assignment from a managed string, as ANSI text.
    /// </summary>
    internal static unsafe void AssignText(CppSlot* str, string text)
    {
        sbyte* ansi = (sbyte*)@new((uint)text.Length + 1u);
        for (int i = 0; i < text.Length; i++)
        {
            ansi[i] = (sbyte)text[i];
        }
        CopyCString(str, ansi);
        delete(ansi);
    }

    /// <summary>
    /// Creates the modeless dialog's window, shown, under the parent's window.
    /// </summary>
    internal static unsafe int CreateDialog(CDialog* pthis, ushort nIDTemplate, CWnd* pParentWnd)
    {
        int hwnd = CreateWindowHandle(pParentWnd == null ? 0 : *(int*)((byte*)pParentWnd + 32), 0);
        WindowOf(hwnd).visible = true;
        *(int*)((byte*)pthis + 32) = hwnd;
        return 1;
    }

    /// <summary>
    /// CDialog::OnInitDialog: lets the default focus be set.
    /// </summary>
    internal static unsafe int BaseOnInitDialog(CDialog* pthis)
    {
        return 1;
    }

    /// <summary>
    /// CWnd::SetWindowText.
    /// </summary>
    internal static unsafe void SetWindowText(CWnd* pthis, sbyte* lpszString)
    {
        WindowOf(*(int*)((byte*)pthis + 32)).text = new string(lpszString);
    }

    /// <summary>
    /// CWnd::EnableWindow.
    /// </summary>
    internal static unsafe int EnableWindow(CWnd* pthis, int bEnable)
    {
        return EnableWindow(*(int*)((byte*)pthis + 32), bEnable);
    }

    /// <summary>
    /// The base window handler: nothing to add.
    /// </summary>
    internal static unsafe int fno(CWnd* pthis)
    {
        return 0;
    }

    internal static unsafe void RefreshDialog(CDialog* pthis)
    {
    }

    /// <summary>
    /// CDialog::OnOK: ends the dialog, which hides its window.
    /// </summary>
    internal static unsafe void EndDialogDefault(CDialog* pthis)
    {
        ShowWindow(*(int*)((byte*)pthis + 32), 0);
    }

    internal static unsafe void WindowDefault(CWnd* pthis)
    {
    }

    internal static unsafe void DefaultHandler(CWnd* pthis)
    {
    }

    /// <summary>
    /// The base PreTranslateMessage leaves the message to be dispatched.
    /// </summary>
    internal static unsafe int BasePreTranslateMessage(CWnd* pthis, tagMSG* pMsg)
    {
        return 0;
    }

    internal static unsafe int BaseQueryClose(CWnd* pthis)
    {
        return 1;
    }

    /// <summary>
    /// CDocument construction: not modified (+72).
    /// </summary>
    internal static unsafe void ConstructDocument(CDocument* pthis)
    {
        *(int*)((byte*)pthis + 72) = 0;
    }

    /// <summary>
    /// CDocument::OnNewDocument: the new document starts unmodified.
    /// </summary>
    internal static unsafe int BaseOnNewDocument(CDocument* pthis)
    {
        *(int*)((byte*)pthis + 72) = 0;
        return 1;
    }

    /// <summary>
    /// CEditView construction, with its edit window (HWND at +32).
    /// </summary>
    internal static unsafe void ConstructEditView(CEditView* pthis)
    {
        *(int*)((byte*)pthis + 32) = CreateWindowHandle(0, 0);
    }

    /// <summary>
    /// CEditView::PreCreateWindow: adds the edit view's default style (multi-line, scrolling both
    /// ways) to the style at +32 of CREATESTRUCT.
    /// </summary>
    internal static unsafe int EditViewPreCreateWindow(CEditView* pthis, tagCREATESTRUCTA* cs)
    {
        *(int*)((byte*)cs + 32) |= 0x4 | 0x40 | 0x80 | 0x100 | 0x100000 | 0x200000;
        return 1;
    }

    internal static unsafe int EditViewOnPreparePrinting(CEditView* pthis, CPrintInfo* pInfo)
    {
        return 1;
    }

    internal static unsafe void EditViewOnBeginPrinting(CEditView* pthis, CDC* pDC, CPrintInfo* pInfo)
    {
    }

    internal static unsafe void EditViewOnEndPrinting(CEditView* pthis, CDC* pDC, CPrintInfo* pInfo)
    {
    }

    /// <summary>
    /// CMDIFrameWnd::OnCreate: creates the frame's window; 0 is success.
    /// </summary>
    internal static unsafe int MdiFrameOnCreate(CMDIFrameWnd* pthis, tagCREATESTRUCTA* cs)
    {
        if (*(int*)((byte*)pthis + 32) == 0)
        {
            *(int*)((byte*)pthis + 32) = CreateWindowHandle(0, 0);
        }
        return 0;
    }

    internal static unsafe void FrameRecalcLayout(CFrameWnd* pthis)
    {
    }

    /// <summary>
    /// CWnd destructor: destroys the window and clears the handle.
    /// </summary>
    internal static unsafe void WndDestructor(CWnd* pthis)
    {
        lock (windows)
        {
            windows.Remove(*(int*)((byte*)pthis + 32));
        }
        *(int*)((byte*)pthis + 32) = 0;
    }

    internal static unsafe void DispatchDriverDestructor(COleDispatchDriver* pthis)
    {
    }

    /// <summary>
    /// No dispatch object is attached here: the property reads as zero (VT_CY and smaller).
    /// </summary>
    internal static unsafe void GetDispatchProperty(COleDispatchDriver* pthis, int dwDispID, int vtProp, void* pvProp)
    {
        *(long*)pvProp = 0;
    }

    /// <summary>
    /// The dispatch ids invoked on each control, in order, by control address.
    /// </summary>
    internal static readonly Dictionary<int, List<string>> controlCalls = new Dictionary<int, List<string>>();

    internal static unsafe void RecordControlCall(void* control, string call)
    {
        lock (controlCalls)
        {
            if (!controlCalls.TryGetValue((int)control, out List<string> calls))
            {
                controlCalls[(int)control] = calls = new List<string>();
            }
            calls.Add(call);
        }
    }

    internal static unsafe void InvokeHelper(CWnd* pthis, int dwDispID, int wFlags, int vtRet, int pvRet, int pbParamInfo)
    {
        RecordControlCall(pthis, "invoke " + dwDispID);
    }

    internal static void AfxThrowMemoryException()
    {
        throw new OutOfMemoryException();
    }

    internal static void AfxThrowOleException(int sc)
    {
        throw new COMException("OLE error", sc);
    }

    /// <summary>
    /// There is no registry here; registering succeeds with nothing to write.
    /// </summary>
    internal static unsafe int UpdateRegistryFromResource(CAtlModule* pthis, sbyte* lpszRes, int bRegister, _ATL_REGMAP_ENTRY* pMapEntries)
    {
        return 0;
    }

    private static readonly Dictionary<string, int> staticBlocks = new Dictionary<string, int>();

    private static unsafe void* StaticBlock([CallerMemberName] string name = null)
    {
        lock (staticBlocks)
        {
            if (!staticBlocks.TryGetValue(name, out int block))
            {
                staticBlocks[name] = block = (int)@new(16);
            }
            return (void*)block;
        }
    }

    internal static unsafe AFX_MSGMAP* GetAboutThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetCellEditThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetClaimMasterDocThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetClaimMasterViewThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetEditCfgThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetEditFlexGridThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetEditPayThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetInsDefaultsThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetLogonThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetMainFrameThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetParameterNameThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetConfirmationThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetResultThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetResetTranThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetFolderDialogThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe AFX_MSGMAP* GetTransmitThisMessageMap() => (AFX_MSGMAP*)StaticBlock();
    internal static unsafe CRuntimeClass* GetClaimMasterDocRuntimeClass() => (CRuntimeClass*)StaticBlock();
    internal static unsafe CRuntimeClass* GetClaimMasterViewRuntimeClass() => (CRuntimeClass*)StaticBlock();
    internal static unsafe CRuntimeClass* GetLogonRuntimeClass() => (CRuntimeClass*)StaticBlock();
    internal static unsafe CRuntimeClass* GetMsFlexGridRuntimeClass() => (CRuntimeClass*)StaticBlock();
    internal static unsafe CRuntimeClass* GetWndRuntimeClass() => (CRuntimeClass*)StaticBlock();
    internal static unsafe CRuntimeClass* fpp() => (CRuntimeClass*)StaticBlock();
}
