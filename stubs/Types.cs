// Stand-in for the native type declarations of MFC, ATL, Win32/COM, the C runtime, the C++
// library and the C++/CLI runtime. Module1 only ever reaches these through pointers and byte
// offsets, so each is an empty struct; the fields that matter live in the native memory behind
// the pointer (see the other files of stubs/).
using System;

internal struct CObject { }
internal struct CWnd { }
internal struct CDialog { }
internal struct CButton { }
internal struct CComboBox { }
internal struct CFrameWnd { }
internal struct CMDIFrameWnd { }
internal struct CEditView { }
internal struct CDocument { internal struct CDocumentAdapter { } }
internal struct CDataExchange { }
internal struct CRuntimeClass { }
internal struct AFX_MSGMAP { }
internal struct CArchive { }
internal struct CDumpContext { }
internal struct CDC { }
internal struct CPrintInfo { }
internal struct COleDispatchDriver { }
internal struct COleFont { }
internal struct COleDateTime { }
internal struct COleDateTimeSpan { }
internal struct CMSFlexGrid { }
internal struct CApax { }
internal struct tagMSG { }
internal struct tagCREATESTRUCTA { }
internal struct tagCY { }
internal struct _GUID { }
internal struct _iobuf { }
internal struct BasicString { }
internal struct OffsetCursor { }
internal struct _Fac_node { }
internal struct LoaderHandle { }
internal struct GcHandleSlot { }

namespace ATL
{
    internal struct CppSlot { }
    internal struct ElementBuffer { }
    internal struct CAtlModule { }
    internal struct CComModule { }
    internal struct _ATL_REGMAP_ENTRY { }
    internal struct IDocument { }
}

namespace std
{
    internal struct StreamBuffer { }
    internal struct FileBuffer { internal enum _Initfl { _Newfl, _Openfl, _Closefl } }
    internal struct StringIterator { }
    internal struct CodeConverter { }
    internal struct codecvt_base { }
    internal struct _Bool_struct { }
    internal struct locale { internal struct facet { } }
}

namespace CrtImplementationDetails
{
    internal struct LanguageSupport { }

    internal static class Progress
    {
        internal enum State { Uninitialized, Started, Initialized }
    }
}
