/*
 * Static helpers that act on native document, view, dialog, frame and grid objects through raw
 * pointers and fixed byte offsets, plus a bridge to a managed SQL handler. The factory methods
 * allocate raw memory and construct the object in place, and they free that memory if the
 * constructor throws. The edit-config and insurance-default dialogs share one sequence. DDX binds
 * control IDs to member control objects, the Init methods then send limits to those controls'
 * window handles, paired copy methods move data between two parameter blocks, and Mark methods set
 * the byte at offset 148 before refreshing. Menu enable states are ints inside the main frame
 * written by SetMenuItemState, while the app-level preset methods decide which groups are on. The
 * Lytec SQL calls resolve the managed handler from the slot at offset 4 and copy strings both
 * ways, and FreeGcHandle releases such a slot.
 */
using System;
using System.Runtime.InteropServices;
internal partial class Module1
{
	/// <summary>
	/// Turns a Win32-style error code into an HRESULT. Values whose signed view is zero or negative
	/// are returned unchanged, so 0 and codes that already carry the high bit pass through. Any
	/// other value keeps its low 16 bits under the 0x8007 prefix: error 5 becomes 0x80070005, and
	/// 0x12345 becomes 0x80072345.
	/// </summary>
	static internal int ConvertToHResult( UInt32 nError )
	{
		if (((int)nError <= 0))
		{
			return (int)nError;
		}
		else
		{
			return (int)((nError & 0xFFFF) | 0x80070000);
		}
	}
	/// <summary>
	/// Reinterprets the module pointer as its ATL base and returns UpdateRegistryFromResource's
	/// result unchanged; bRegister and pMapEntries pass straight through.
	/// </summary>
	unsafe internal static int RegisterComModule( ATL.CComModule* e, sbyte* lpszRes, int bRegister, ATL._ATL_REGMAP_ENTRY* pMapEntries )
	{
		return UpdateRegistryFromResource( (ATL.CAtlModule*)e, lpszRes, bRegister, pMapEntries );
	}
	/// <summary>
	/// Both branches raise an exception: 0x8007000E goes to the memory-exception path, and every
	/// other value becomes an OLE exception carrying hr.
	/// </summary>
	unsafe internal static void ThrowOnFailure( int hr )
	{
		if ((hr == unchecked(((int)0x8007000E))))
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException( hr );
	}
	/// <summary>
	/// Allocates 220 bytes and constructs the document in place. If the constructor throws,
	/// constructed is still false, so the finally block releases the raw memory before the
	/// exception continues. If allocation yields null, the method returns null without constructing
	/// anything.
	/// </summary>
	unsafe static internal CObject* CreateClaimMasterDoc()
	{
		CClaimMasterDoc* memory = ( CClaimMasterDoc*)@new( 220 );
		bool constructed = false;
		CClaimMasterDoc* document;
		try
		{
			if ((memory != null))
			{
				document = ConstructClaimMasterDoc( memory );
			}
			else
			{
				document = null;
			}
			// Set only after construction returns, which tells the finally block that the memory
			// now belongs to the new object.
			constructed = true;
		}
		finally
		{
			if (! constructed)
			{
				___CxxCallUnwindDelDtor( (delegate*<void*, void>)(&OperatorDelete), memory );
			}
		}
		return (CObject*) document;
	}
	unsafe static internal CRuntimeClass* GetClaimMasterDocClass()
	{
		return GetClaimMasterDocRuntimeClass();
	}
	/// <summary>
	/// The instance pointer is ignored; every document gets the same class-wide map.
	/// </summary>
	unsafe static internal AFX_MSGMAP* GetClaimMasterDocMessageMap( CClaimMasterDoc* e )
	{
		return GetClaimMasterDocThisMessageMap();
	}
	/// <summary>
	/// Normalizes the base OnNewDocument result to exactly 1 or 0, so any nonzero success is
	/// reported as 1.
	/// </summary>
	unsafe static internal int IsDocumentLoaded( CClaimMasterDoc* e )
	{
		if ((BaseOnNewDocument( (CDocument*)e ) != 0))
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
	unsafe static internal void SerializeClaimMasterDoc( CClaimMasterDoc* e, CArchive* ar )
	{
	}
	/// <summary>
	/// Reads the view pointer the document keeps at offset 216 and forwards the flag. That pointer
	/// must already be set and non-null, because SetEditReadOnly reads the view's window handle at
	/// its offset 32.
	/// </summary>
	unsafe static internal void ApplyDocReadOnly( CClaimMasterDoc* e, int ReadOnlyFlag )
	{
		CClaimMasterView* pView = *(CClaimMasterView**)((nint)e + 216);
		SetEditReadOnly( pView, ReadOnlyFlag );
	}
	unsafe static internal void OnDocumentChanged( CDocument* e )
	{
	}
	unsafe static internal void OnDocumentSaved( CDocument* e )
	{
	}
	unsafe static internal void OnDocumentOpened( CDocument* e )
	{
	}
	unsafe static internal void OnDocumentDeleted( CDocument* e )
	{
	}
	unsafe static internal void OnDocumentUpdate( CDocument* e )
	{
	}
	/// <summary>
	/// SetModifiedFlag and GetModifiedFlag share the int at offset 72 of the document; the value is
	/// stored as given, not reduced to 0 or 1.
	/// </summary>
	unsafe static internal void SetModifiedFlag( CDocument* e, int bModified )
	{
		*(int*)((nint)e + 72) = bModified;
	}
	unsafe static internal int GetModifiedFlag( CDocument* e )
	{
		return *(int*)((nint)e + 72);
	}
	unsafe static internal void OnIdleDocument( CDocument* e )
	{
	}
	/// <summary>
	/// Returns the pointer-sized value stored at offset 8 of the adapter without checking it.
	/// </summary>
	unsafe static internal void* GetDocumentAdapterHandle( CDocument.CDocumentAdapter* e )
	{
		return *(void**)((nint)e + 8);
	}
	/// <summary>
	/// Atomically increments the count at offset 4 and returns the incremented value, so concurrent
	/// callers each see a distinct count.
	/// </summary>
	unsafe static internal int AddRefDocument( ATL.IDocument* e )
	{
		return InterlockedIncrement( (int*)((nint)e + 4) );
	}
	/// <summary>
	/// Same allocate-then-construct pattern as CreateClaimMasterDoc, with a 172-byte view; the
	/// memory is freed only if the constructor throws.
	/// </summary>
	unsafe static internal CObject* CreateClaimMasterView()
	{
		CClaimMasterView* memory = ( CClaimMasterView*)@new( 172 );
		bool constructed = false;
		CClaimMasterView* view;
		try
		{
			if ((memory != null))
			{
				view = ConstructClaimMasterView( memory );
			}
			else
			{
				view = null;
			}
			constructed = true;
		}
		finally
		{
			if (! constructed)
			{
				___CxxCallUnwindDelDtor( (delegate*<void*, void>)(&OperatorDelete), memory );
			}
		}
		return (CObject*) view;
	}
	unsafe static internal CRuntimeClass* GetClaimMasterViewClass()
	{
		return GetClaimMasterViewRuntimeClass();
	}
	unsafe static internal AFX_MSGMAP* GetViewMessageMap( CClaimMasterView* e )
	{
		return GetClaimMasterViewThisMessageMap();
	}
	/// <summary>
	/// Lets the edit view's own pre-create run first, then masks the int at offset 32 of the create
	/// structure, which is the style field in the 32-bit CREATESTRUCT layout. The AND with
	/// -1048705, which is ~0x100080, clears bits 0x100000 and 0x80 and keeps all others. Doing it
	/// after the base call stops the base from setting them back. The base result is returned
	/// untouched.
	/// </summary>
	unsafe static internal int PreCreateClaimMasterView( CClaimMasterView* e, tagCREATESTRUCTA* cs )
	{
		int result = EditViewPreCreateWindow( (CEditView*)e, cs );
		*(int*)((nint)cs + 32) = *(int*)((nint)cs + 32) & - 1048705;
		return result;
	}
	unsafe static internal void OnDrawClaimView( CClaimMasterView* e, CDC* pDC )
	{
	}
	/// <summary>
	/// The three printing handlers only cast to the edit-view base and delegate, so printing
	/// behaves exactly as the base edit view's.
	/// </summary>
	unsafe static internal int OnPreparePrinting( CClaimMasterView* e, CPrintInfo* pInfo )
	{
		return EditViewOnPreparePrinting( (CEditView*)e, pInfo );
	}
	unsafe static internal void OnBeginPrinting( CClaimMasterView* e, CDC* pDC, CPrintInfo* pInfo )
	{
		EditViewOnBeginPrinting( (CEditView*)e, pDC, pInfo );
	}
	unsafe static internal void OnEndPrinting( CClaimMasterView* e, CDC* pDC, CPrintInfo* pInfo )
	{
		EditViewOnEndPrinting( (CEditView*)e, pDC, pInfo );
	}
	/// <summary>
	/// Sends the read-only message to the handle stored at offset 32, the field this file reads as
	/// the window handle of every view and control. The window must exist, and the SendMessageA
	/// result is discarded.
	/// </summary>
	unsafe static internal void SetEditReadOnly( CClaimMasterView* e, int ReadOnly )
	{
		SendMessageA(*(int*)((nint)e + 32), 207, (uint)ReadOnly, 0);
	}
	/// <summary>
	/// Binds each dialog control ID to a member control object. The members start at offset 340 and
	/// are mostly 116 bytes apart, so ID 1104 maps to 340 + 116 = 456. InitEditCfgControls uses
	/// these same offsets and treats the first five members as combo boxes.
	/// </summary>
	unsafe static internal void ExchangeEditCfgData( CEditCfg* e, CDataExchange* pDX )
	{
		DDX_Control( pDX, 1105, (CWnd*)((nint)e + 340) );
		DDX_Control( pDX, 1104, (CWnd*)((nint)e + 456) );
		DDX_Control( pDX, 1103, (CWnd*)((nint)e + 572) );
		DDX_Control( pDX, 1102, (CWnd*)((nint)e + 688) );
		DDX_Control( pDX, 1101, (CWnd*)((nint)e + 804) );
		DDX_Control( pDX, 1054, (CWnd*)((nint)e + 920) );
		DDX_Control( pDX, 1055, (CWnd*)((nint)e + 1036) );
		DDX_Control( pDX, 1037, (CWnd*)((nint)e + 1152) );
		DDX_Control( pDX, 1090, (CWnd*)((nint)e + 1268) );
		DDX_Control( pDX, 1089, (CWnd*)((nint)e + 1384) );
		DDX_Control( pDX, 1092, (CWnd*)((nint)e + 1500) );
		DDX_Control( pDX, 1091, (CWnd*)((nint)e + 1616) );
		DDX_Control( pDX, 1039, (CWnd*)((nint)e + 1732) );
		DDX_Control( pDX, 1094, (CWnd*)((nint)e + 1848) );
		DDX_Control( pDX, 1079, (CWnd*)((nint)e + 1964) );
		DDX_Control( pDX, 1053, (CWnd*)((nint)e + 2080) );
		DDX_Control( pDX, 1052, (CWnd*)((nint)e + 2196) );
		DDX_Control( pDX, 1077, (CWnd*)((nint)e + 2312) );
		DDX_Control( pDX, 1051, (CWnd*)((nint)e + 2428) );
		DDX_Control( pDX, 1056, (CWnd*)((nint)e + 2544) );
		DDX_Control( pDX, 1036, (CWnd*)((nint)e + 2660) );
		DDX_Control( pDX, 1033, (CWnd*)((nint)e + 2776) );
		DDX_Control( pDX, 1032, (CWnd*)((nint)e + 2892) );
		DDX_Control( pDX, 1071, (CWnd*)((nint)e + 3008) );
		DDX_Control( pDX, 4, (CWnd*)((nint)e + 3240) );
		DDX_Control( pDX, 1041, (CWnd*)((nint)e + 3356) );
		DDX_Control( pDX, 1034, (CWnd*)((nint)e + 3472) );
		DDX_Control( pDX, 1035, (CWnd*)((nint)e + 3588) );
		DDX_Control( pDX, 1025, (CWnd*)((nint)e + 3704) );
		DDX_Control( pDX, 1019, (CWnd*)((nint)e + 3820) );
		DDX_Control( pDX, 1014, (CWnd*)((nint)e + 3936) );
		DDX_Control( pDX, 3, (CWnd*)((nint)e + 4052) );
		DDX_Control( pDX, 1013, (CWnd*)((nint)e + 4168) );
		DDX_Control( pDX, 1045, (CWnd*)((nint)e + 4284) );
		DDX_Control( pDX, 1078, (CWnd*)((nint)e + 4400) );
		DDX_Control( pDX, 1057, (CWnd*)((nint)e + 4516) );
	}
	unsafe internal static AFX_MSGMAP* GetEditCfgMessageMap( CEditCfg* e ) => GetEditCfgThisMessageMap();
	/// <summary>
	/// Runs when the dialog initializes and delegates to CopyEditCfgToSaved, which also
	/// re-evaluates the flag at offset 149.
	/// </summary>
	unsafe static internal void OnInitEditCfg( CEditCfg* e )
	{
		CopyEditCfgToSaved( e );
	}
	/// <summary>
	/// The byte at offset 149 is cleared only when the parameter block at offset 156 passes
	/// IsCfgParamValid; an invalid block leaves the byte as it was.
	/// </summary>
	unsafe static internal void ClearEditCfgFlag( CEditCfg* e )
	{
		if ((IsCfgParamValid( (ConfigParam.CCfgParam*)((nint)e + 156) ) == true))
		{
			*(sbyte*)((nint)e + 149) = 0;
		}
	}
	/// <summary>
	/// Copies between the parameter blocks at offsets 248 and 156, then re-evaluates the 149 flag.
	/// CopyEditCfgFromSaved passes the same two blocks in the opposite order and then reloads the
	/// controls, so the pair moves data in both directions.
	/// </summary>
	unsafe static internal void CopyEditCfgToSaved( CEditCfg* e )
	{
		CopyCfgParam( (ConfigParam.CCfgParam*)((nint)e + 248), (ConfigParam.CCfgParam*)((nint)e + 156) );
		ClearEditCfgFlag( e );
	}
	unsafe static internal void CopyEditCfgFromSaved( CEditCfg* e )
	{
		CopyCfgParam( (ConfigParam.CCfgParam*)((nint)e + 156), (ConfigParam.CCfgParam*)((nint)e + 248) );
		LoadEditCfgControls( e );
	}
	/// <summary>
	/// The controls must already be attached, as ExchangeEditCfgData does, because each limit goes
	/// to a window handle read from the control. The offsets name the members bound there; for
	/// example, 3356 is the control for ID 1041, and it gets a 15-character limit.
	/// </summary>
	unsafe static internal void InitEditCfgControls( CEditCfg* e )
	{
		// limit the number of characters each edit box accepts
		LimitEditText( e, 3356, 15 );
		LimitEditText( e, 1384, 256 );
		LimitEditText( e, 3472, 2 );
		LimitEditText( e, 3588, 3 );
		LimitEditText( e, 3704, 4 );
		LimitEditText( e, 3820, 50 );
		LimitEditText( e, 3936, 40 );
		LimitEditText( e, 4168, 25 );
		LimitEditText( e, 4284, 15 );
		LimitEditText( e, 2776, 35 );
		LimitEditText( e, 2892, 30 );
		LimitEditText( e, 1732, 256 );
		LimitEditText( e, 2660, 256 );
		LimitEditText( e, 2428, 15 );
		LimitEditText( e, 2080, 4 );
		LimitEditText( e, 2196, 50 );
		LimitEditText( e, 1848, 100 );
		LimitEditText( e, 1152, 100 );
		LimitEditText( e, 920, 4 );
		LimitEditText( e, 1036, 4 );
		// all combo boxes max 50 chars
		SetComboTextLimit( (CComboBox*)((nint)e + 804), 50 );
		SetComboTextLimit( (CComboBox*)((nint)e + 688), 50 );
		SetComboTextLimit( (CComboBox*)((nint)e + 572), 50 );
		SetComboTextLimit( (CComboBox*)((nint)e + 456), 50 );
		SetComboTextLimit( (CComboBox*)((nint)e + 340), 50 );
		// 4516 is the last member bound in ExchangeEditCfgData, for ID 1057.
		LimitEditText( e, 4516, 20 );

		// Adds 32 to the member's offset to reach that control's own window-handle field, so
		// offset 3356 reads the int at 3388 of the dialog.
		static void LimitEditText( CEditCfg* dlg, int controlOffset, uint nMaxChars )
		{
			SendMessageA( *(int*)((nint)dlg + controlOffset + 32), 197, nMaxChars, 0 );
		}
	}
	/// <summary>
	/// Sets the byte at offset 148, the same field the other dialogs' Mark methods set, then calls
	/// RefreshDialog. Repeated calls just rewrite 1.
	/// </summary>
	unsafe static internal void MarkEditCfgDirty( CEditCfg* e )
	{
		*(sbyte*)((nint)e + 148) = 1;
		RefreshDialog( (CDialog*)e );
	}
	/// <summary>
	/// Returns SendMessageA's result to the caller; the three Init methods ignore it.
	/// </summary>
	unsafe static internal int SetComboTextLimit( CComboBox* e, int nMaxChars )
	{
		return SendMessageA(*(int*)((nint)e + 32), 321, (uint)nMaxChars, 0);
	}
	unsafe static internal void SetCheckState( CButton* e, int nCheck )
	{
		SendMessageA(*(int*)((nint)e + 32), 241, (uint)nCheck, 0);
	}
	unsafe static internal void RefreshFlexGrid( CMSFlexGrid* e )
	{
		InvokeGridRefresh((CWnd*)e);
	}
	unsafe internal static AFX_MSGMAP* GetEditFlexGridMessageMap( CEditFlexGrid* e ) => GetEditFlexGridThisMessageMap();
	/// <summary>
	/// Returns the fixed value 133 on every call without reading the grid.
	/// </summary>
	unsafe static internal uint GetEditFlexGridStyle( CEditFlexGrid* e )
	{
		return 133;
	}
	/// <summary>
	/// Checks the window whose handle is the int at offset 148 of the grid object. The editor is
	/// shown only while that window is hidden, so repeated calls do not show it twice.
	/// </summary>
	unsafe static internal void EnsureFlexGridVisible( CEditFlexGrid* e )
	{
		if ((IsWindowVisible(*(int*)((nint)e + 148)) == 0))
		{
			ShowFlexGridEditor(e);
		}
	}
	/// <summary>
	/// Same body as EnsureFlexGridVisible.
	/// </summary>
	unsafe static internal void EnsureFlexGridVisibleOnFocus( CEditFlexGrid* e )
	{
		if ((IsWindowVisible(*(int*)((nint)e + 148)) == 0))
		{
			ShowFlexGridEditor(e);
		}
	}
	unsafe static internal void OnFlexGridReset( CEditFlexGrid* e )
	{
	}
	/// <summary>
	/// Hides only when IsWindowVisible returns exactly 1; HideFlexGridOnBlur uses the same test.
	/// </summary>
	unsafe static internal void HideFlexGridIfShown( CEditFlexGrid* e )
	{
		if ((IsWindowVisible(*(int*)((nint)e + 148)) == 1))
		{
			HideFlexGridEditor(e);
		}
	}
	unsafe static internal void OnFlexGridKeyDown( CEditFlexGrid* e, short* KeyCode, short Shift )
	{
	}
	unsafe static internal void HideFlexGridOnBlur( CEditFlexGrid* e )
	{
		if ((IsWindowVisible(*(int*)((nint)e + 148)) == 1))
		{
			HideFlexGridEditor(e);
		}
	}
	/// <summary>
	/// Passes to the window's default processing without extra work.
	/// </summary>
	unsafe static internal void OnInitEditInsDefaults( EditInsDefaults* e )
	{
		WindowDefault( (CWnd*)e );
	}
	/// <summary>
	/// The control members here start much deeper, at 24156, still 116 bytes apart. The combo boxes
	/// limited in InitInsDefaultsControls are the members for IDs 1117, 1119 and 1121.
	/// </summary>
	unsafe static internal void ExchangeInsDefaultsData( EditInsDefaults* e, CDataExchange* pDX )
	{
		DDX_Control( pDX, 1124, (CWnd*)((nint)e + 24156) );
		DDX_Control( pDX, 1122, (CWnd*)((nint)e + 24272) );
		DDX_Control( pDX, 1117, (CWnd*)((nint)e + 24388) );
		DDX_Control( pDX, 1120, (CWnd*)((nint)e + 24504) );
		DDX_Control( pDX, 1119, (CWnd*)((nint)e + 24620) );
		DDX_Control( pDX, 1121, (CWnd*)((nint)e + 24736) );
		DDX_Control( pDX, 1114, (CWnd*)((nint)e + 24852) );
	}
	unsafe internal static AFX_MSGMAP* GetInsDefaultsMessageMap( EditInsDefaults* e ) => GetInsDefaultsThisMessageMap();
	unsafe static internal void OnEditInsDefaultsLoad( EditInsDefaults* e )
	{
		CopyInsDefaultsToSaved( e );
	}
	/// <summary>
	/// Copies between the insurance-default blocks at offsets 12156 and 156, which are 12000 bytes
	/// apart. It then clears the byte at 24992 unconditionally, unlike the edit-config version,
	/// which checks validity first. CopyInsDefaultsFromSaved reverses the two blocks and reloads
	/// the controls.
	/// </summary>
	unsafe static internal void CopyInsDefaultsToSaved( EditInsDefaults* e )
	{
		AssignInsuranceDefault((CCfgInsDefault*)((nint)e + 12156), (CCfgInsDefault*)((nint)e + 156));
		ClearInsDefaultsFlag( e );
	}
	unsafe static internal void CopyInsDefaultsFromSaved( EditInsDefaults* e )
	{
		AssignInsuranceDefault((CCfgInsDefault*)((nint)e + 156), (CCfgInsDefault*)((nint)e + 12156));
		LoadInsDefaultsControls( e );
	}
	/// <summary>
	/// Each of the three combo boxes accepts up to 70 characters. They must be attached first,
	/// since the limit is sent to their window handles.
	/// </summary>
	unsafe static internal void InitInsDefaultsControls( EditInsDefaults* e )
	{
		SetComboTextLimit((CComboBox*)((nint)e + 24736), 70);
		SetComboTextLimit((CComboBox*)((nint)e + 24620), 70);
		SetComboTextLimit((CComboBox*)((nint)e + 24388), 70);
	}
	/// <summary>
	/// MarkInsDefaultsDirty and MarkInsDefaultsChanged have identical bodies: set byte 148 to 1 and
	/// refresh.
	/// </summary>
	unsafe static internal void MarkInsDefaultsDirty( EditInsDefaults* e )
	{
		*(sbyte*)((nint)e + 148) = 1;
		RefreshDialog( (CDialog*)e );
	}
	unsafe static internal void MarkInsDefaultsChanged( EditInsDefaults* e )
	{
		*(sbyte*)((nint)e + 148) = 1;
		RefreshDialog( (CDialog*)e );
	}
	/// <summary>
	/// Closes the dialog through the default end-dialog path with no extra checks.
	/// </summary>
	unsafe static internal void OnInsDefaultsUpdate( EditInsDefaults* e )
	{
		EndDialogDefault( (CDialog*)e );
	}
	unsafe static internal void ClearInsDefaultsFlag( EditInsDefaults* e )
	{
		*(sbyte*)((nint)e + 24992) = 0;
	}
	unsafe static internal void OnInsDefaultsEmpty( EditInsDefaults* e )
	{
	}
	unsafe static internal void ExchangePayData( CEditPay* e, CDataExchange* pDX )
	{
		DDX_Control( pDX, 1125, (CWnd*)((nint)e + 172) );
	}
	unsafe internal static AFX_MSGMAP* GetEditPayMessageMap( CEditPay* e ) => GetEditPayThisMessageMap();
	/// <summary>
	/// Trace: from row 5, column 1 of row 5 gets the plain colors back, row 4 becomes current, and
	/// its column 1 gets the highlight pair. From row 2 the highlight moves to row 1, the lowest
	/// row this key can reach.
	/// </summary>
	unsafe static internal void OnPayKeyDelete( CEditPay* e, short* KeyCode, short Shift )
	{
		CMSFlexGrid* fg = (CMSFlexGrid*)((nint)e + 172);
		// Redraw stays off while both rows are recolored, so the grid repaints once when redraw is
		// turned back on.
		SetGridRedraw(fg, 0);
		int lstRowIndx = GetGridRow(fg);
		// Rows 0 and 1 are skipped, so only rows from 2 upward are moved. Redraw is turned back
		// on either way.
		if ((lstRowIndx > 1))
		{
			SetGridCol(fg, 1);
			SetGridCellBackColor(fg, 0xFFFFFF);
			SetGridCellForeColor(fg, 0x400000);
			SetGridRow(fg, lstRowIndx - 1);
			SetGridCol(fg, 1);
			SetGridCellBackColor(fg, 0xFFFFB0);
			SetGridCellForeColor(fg, 255);
			ClearGridSelection(fg);
		}
		SetGridRedraw(fg, 1);
	}
	unsafe static internal void OnPayKeyInsert( CEditPay* e, short* KeyCode, short Shift )
	{
		CMSFlexGrid* fg = (CMSFlexGrid*)((nint)e + 172);
		SetGridRedraw(fg, 0);
		int lstRowIndx = GetGridRow(fg);
		// With 10 rows (0 to 9), row 8 moves to row 9, while row 9 fails lstRowIndx < 9 and
		// nothing changes. Rows 0 and 1 are also left alone.
		if ((lstRowIndx > 1) && (lstRowIndx < GetGridRows(fg) - 1))
		{
			SetGridCol(fg, 1);
			SetGridCellBackColor(fg, 0xFFFFFF);
			SetGridCellForeColor(fg, 0x400000);
			// Moves the highlight one row down; on the last row it stays.
			SetGridRow(fg, lstRowIndx + 1);
			SetGridCol(fg, 1);
			SetGridCellBackColor(fg, 0xFFFFB0);
			SetGridCellForeColor(fg, 255);
			ClearGridSelection(fg);
		}
		SetGridRedraw(fg, 1);
	}
	unsafe static internal void OnPayGridReset( CEditPay* e )
	{
	}
	unsafe static internal void OnPayGridIdle( CEditPay* e )
	{
	}
	/// <summary>
	/// Ends the dialog through the default path; this method stores nothing itself.
	/// </summary>
	unsafe static internal void UpdatePayDialogState( CEditPay* e )
	{
		EndDialogDefault( (CDialog*)e );
	}
	unsafe static internal void MarkPayDirty( CEditPay* e )
	{
		*(sbyte*)((nint)e + 148) = 1;
		RefreshDialog( (CDialog*)e );
	}
	/// <summary>
	/// Delegates entirely to LoadPayGrid.
	/// </summary>
	unsafe static internal void ReloadPayData( CEditPay* e )
	{
		LoadPayGrid( e );
	}
	unsafe static internal void OnPayGridChanged( CEditPay* e )
	{
	}
	unsafe static internal void OnPayKeyPress( CEditPay* e, short* KeyAscii )
	{
	}
	/// <summary>
	/// Reads dispatch property 2 as variant type 6, which matches the tagCY buffer, into the
	/// caller's h, and returns h for chaining. h must point to writable storage.
	/// </summary>
	unsafe static internal tagCY* GetFontCurrencyValue( COleFont* e, tagCY* h )
	{
		GetDispatchProperty( (COleDispatchDriver*)e, 2, 6, (void*)h );
		return h;
	}
	/// <summary>
	/// Rejects empty lines, lines of two characters or fewer, and lines starting with two slashes
	/// (47 is '/'). Otherwise stripComment changes sInputLine in place, so the caller's string is
	/// altered. The result is true only if some remaining character is neither space (32) nor tab
	/// (9). For example, "ab" fails on length alone, while "   " passes the length test but ends
	/// false after the scan.
	/// </summary>
	unsafe static internal bool notComment( ATL.CppSlot* sInputLine )
	{
		if (IsEmptyString((ATL.ElementBuffer*)sInputLine))
		{
			return false;
		}
		if ((GetLength( (ATL.ElementBuffer*)sInputLine ) <= 2))
		{
			return false;
		}
		if ((GetCharAt( (ATL.ElementBuffer*)sInputLine, 0 ) == 47 && GetCharAt( (ATL.ElementBuffer*)sInputLine, 1 ) == 47))
		{
			return false;
		}
		stripComment( sInputLine );
		int sIdx = 0;
		// GetLength is re-read on each pass, so the scan follows the string as stripComment left
		// it.
		while ((sIdx < GetLength( (ATL.ElementBuffer*)sInputLine )))
		{
			if ((GetCharAt( (ATL.ElementBuffer*)sInputLine, sIdx ) != 32 && GetCharAt( (ATL.ElementBuffer*)sInputLine, sIdx ) != 9))
			{
				return true;
			}
			sIdx = sIdx + 1;
		}
		return false;
	}
	/// <summary>
	/// Only ASCII '0' to '9' count; signs, points and non-ASCII digits return false.
	/// </summary>
	static internal bool IsNumeric( sbyte cIn )
	{
		return ((cIn >= '0') && (cIn <= '9'));
	}
	/// <summary>
	/// IDs 1098 and 1096 are bound twice, as control objects and as text fields at offsets 616 and
	/// 620, so one exchange moves both the window attachments and the strings.
	/// </summary>
	unsafe static internal void ExchangeLogonData( CLogon* e, CDataExchange* pDX )
	{
		DDX_Control( pDX, 1096, (CWnd*)((nint)e + 152) );
		DDX_Control( pDX, 1, (CWnd*)((nint)e + 268) );
		DDX_Control( pDX, 2, (CWnd*)((nint)e + 384) );
		DDX_Control( pDX, 1098, (CWnd*)((nint)e + 500) );
		DDX_Text( pDX, 1098, (ATL.CppSlot*)((nint)e + 616) );
		DDX_Text( pDX, 1096, (ATL.CppSlot*)((nint)e + 620) );
	}
	unsafe static internal AFX_MSGMAP* GetLogonMessageMap( CLogon* e )
	{
		return GetLogonThisMessageMap();
	}
	unsafe static internal void OnLogonEmpty( CLogon* e )
	{
	}
	unsafe static internal CRuntimeClass* GetLogonClass()
	{
		return GetLogonRuntimeClass();
	}
	unsafe internal static AFX_MSGMAP* GetMainFrameMessageMap( CMainFrame* e ) => GetMainFrameThisMessageMap();
	unsafe static internal void RecalcMainFrameLayout( CMDIFrameWnd* e )
	{
		FrameRecalcLayout((CFrameWnd*)e);
	}
	/// <summary>
	/// Normalizes the MDI frame's creation result to 1 or 0.
	/// </summary>
	unsafe static internal int OnMainFrameCreate( CMainFrame* e, tagCREATESTRUCTA* cs )
	{
		if ((MdiFrameOnCreate((CMDIFrameWnd*)e, cs) != 0))
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}
	/// <summary>
	/// procClosePgm runs before the base close query, so it runs even if that query then returns 0.
	/// </summary>
	unsafe static internal int OnMainFrameClosing( CMainFrame* e )
	{
		procClosePgm();
		return BaseQueryClose( (CWnd*)e );
	}
	/// <summary>
	/// Each slot receives the integer value of the choice. Example: eEnableTransmitMenu recurses
	/// into five items and enables 348, 352, 324, 336, 328, 332, 340, 320, 396, 400, 404 and 408.
	/// Values not listed fall to the default and change no slot.
	/// </summary>
	unsafe static internal void SetMenuItemState( CMainFrame* e, MENU_ITEM eItemName, MENU_ITEM_CHOICE eEnable )
	{
		// Each int at offsets 320 to 424 holds the enable state of one menu command, presumably
		// read by update handlers. Group cases write several slots, and the later cases recurse
		// into single items. eDisableAllMenu goes through eDisableTransmitMenu and then disables
		// the other transmit and receive items as well.
		switch (eItemName)
		{
			case MENU_ITEM.eTransmitMenu:
				SetMenuBit(e, 348, eEnable);
				SetMenuBit(e, 352, eEnable);
				SetMenuBit(e, 324, eEnable);
				SetMenuBit(e, 336, eEnable);
				SetMenuBit(e, 328, eEnable);
				SetMenuBit(e, 332, eEnable);
				SetMenuBit(e, 320, eEnable);
				SetMenuBit(e, 356, eEnable);
				SetMenuBit(e, 340, eEnable);
				SetMenuBit(e, 344, eEnable);
				SetMenuBit(e, 424, eEnable);
				break;
		
			case MENU_ITEM.eReceiveMenu:
				SetMenuBit(e, 364, eEnable);
				SetMenuBit(e, 368, eEnable);
				SetMenuBit(e, 372, eEnable);
				SetMenuBit(e, 376, eEnable);
				break;
		
			case MENU_ITEM.eEditeSetupMenu:
				SetMenuBit(e, 380, eEnable);
				break;
		
			case MENU_ITEM.eGenerateRemitMenu:
				SetMenuBit(e, 384, eEnable);
				SetMenuBit(e, 388, eEnable);
				SetMenuBit(e, 392, eEnable);
				break;
		
			case MENU_ITEM.eWorkWithSbybMenu:
				SetMenuBit(e, 396, eEnable);
				SetMenuBit(e, 400, eEnable);
				SetMenuBit(e, 404, eEnable);
				SetMenuBit(e, 408, eEnable);
				break;
		
			case MENU_ITEM.eTransmitFileMenu:
				SetMenuBit(e, 348, eEnable);
				break;
		
			case MENU_ITEM.eTransmit2Menu:
				SetMenuBit(e, 352, eEnable);
				break;
		
			case MENU_ITEM.eTransmitQueueMenu:
				SetMenuBit(e, 324, eEnable);
				SetMenuBit(e, 336, eEnable);
				SetMenuBit(e, 328, eEnable);
				SetMenuBit(e, 332, eEnable);
				SetMenuBit(e, 340, eEnable);
				break;
		
			case MENU_ITEM.eTransmitQueueSettingsMenu:
				SetMenuBit(e, 320, eEnable);
				break;
		
			case MENU_ITEM.eTransmitLastBitMenu:
				SetMenuBit(e, 356, eEnable);
				break;
		
			case MENU_ITEM.eDlgBoxMenu:
				SetMenuBit(e, 360, eEnable);
				break;
		
			case MENU_ITEM.eReceiveQueryMenu:
				SetMenuBit(e, 364, eEnable);
				break;
		
			case MENU_ITEM.eReceivePrintMenu:
				SetMenuBit(e, 380, eEnable);
				break;
		
			case MENU_ITEM.eReceiveRemitMenu:
				SetMenuBit(e, 384, eEnable);
				break;
		
			case MENU_ITEM.eReceiveFileMenu:
				SetMenuBit(e, 388, eEnable);
				break;
		
			case MENU_ITEM.eReceivePartBMenu:
				SetMenuBit(e, 392, eEnable);
				break;
		
			case MENU_ITEM.eReceiveSbybMenu:
				SetMenuBit(e, 396, eEnable);
				break;
		
			case MENU_ITEM.eReceiveEobPrintMenu:
				SetMenuBit(e, 400, eEnable);
				break;
		
			case MENU_ITEM.eReceiveEobFaxMenu:
				SetMenuBit(e, 404, eEnable);
				break;
		
			case MENU_ITEM.eReceiveEobEraseMenu:
				SetMenuBit(e, 408, eEnable);
				break;
		
			// Ignores eEnable and always enables the dialog-box slot at 360.
			case MENU_ITEM.eEnableDlgBoxMenu:
				SetMenuItemState(e, MENU_ITEM.eDlgBoxMenu, MENU_ITEM_CHOICE.eMenuEnable);
				break;
		
			// Every call here disables, so their order does not change the result. Together they
			// clear every slot from 320 to 424 except 360, the dialog-box item.
			case MENU_ITEM.eDisableAllMenu:
				SetMenuItemState(e, MENU_ITEM.eDisableTransmitMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eTransmitMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eReceiveMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eAllReceiveMenu, MENU_ITEM_CHOICE.eMenuDisable);
				break;
		
			case MENU_ITEM.eEnableTransmitMenu:
				SetMenuItemState(e, MENU_ITEM.eTransmitFileMenu, MENU_ITEM_CHOICE.eMenuEnable);
				SetMenuItemState(e, MENU_ITEM.eTransmit2Menu, MENU_ITEM_CHOICE.eMenuEnable);
				SetMenuItemState(e, MENU_ITEM.eTransmitQueueMenu, MENU_ITEM_CHOICE.eMenuEnable);
				SetMenuItemState(e, MENU_ITEM.eTransmitQueueSettingsMenu, MENU_ITEM_CHOICE.eMenuEnable);
				SetMenuItemState(e, MENU_ITEM.eWorkWithSbybMenu, MENU_ITEM_CHOICE.eMenuEnable);
				break;
		
			case MENU_ITEM.eDisableTransmitMenu:
				SetMenuItemState(e, MENU_ITEM.eEditeSetupMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eGenerateRemitMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eWorkWithSbybMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eTransmitFileMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eTransmit2Menu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eTransmitQueueSettingsMenu, MENU_ITEM_CHOICE.eMenuDisable);
				break;
		
			case MENU_ITEM.eAllReceiveMenu:
				SetMenuBit(e, 412, eEnable);
				SetMenuBit(e, 416, eEnable);
				SetMenuBit(e, 420, eEnable);
				break;
		
			// The all-receive slots are always disabled; only the file slots 324 and 328 follow
			// eEnable.
			case MENU_ITEM.eAllTransmitMenu:
				SetMenuItemState(e, MENU_ITEM.eAllReceiveMenu, MENU_ITEM_CHOICE.eMenuDisable);
				SetMenuItemState(e, MENU_ITEM.eWorkWithFileMenu, eEnable);
				break;
		
			case MENU_ITEM.eWorkWithFileMenu:
				SetMenuBit(e, 324, eEnable);
				SetMenuBit(e, 328, eEnable);
				break;
		
			default:
				break;
		}

		// Writes a 4-byte int at the given frame offset; callers only pass offsets in the 320 to
		// 424 range.
		static void SetMenuBit( CMainFrame* frame, int offset, MENU_ITEM_CHOICE choice )
		{
			*(int*)((nint)frame + offset) = (int)choice;
		}
	}
	/// <summary>
	/// Broad groups are disabled first, and the query, file and dialog-box items are enabled after
	/// them.
	/// </summary>
	unsafe static internal void invalidWorkDirMenuSet( CClaimMasterApp* pClaimMasterApp )
	{
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eTransmitMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eReceiveMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eEditeSetupMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eGenerateRemitMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eWorkWithSbybMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eAllReceiveMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eReceiveQueryMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eWorkWithFileMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eDlgBoxMenu, MENU_ITEM_CHOICE.eMenuEnable);
	}
	/// <summary>
	/// Differs from validConfigMenuSet only in disabling eEditeSetupMenu; invalidConfigMenuSet
	/// makes the same calls as this method. setRemitMenu and setTransmitMenu run last, after the
	/// group settings.
	/// </summary>
	unsafe static internal void validWorkDirMenuSet( CClaimMasterApp* pClaimMasterApp )
	{
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eTransmitMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eReceiveMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eEditeSetupMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eGenerateRemitMenu, MENU_ITEM_CHOICE.eMenuEnable);
		// if lytec send/recv bits are set enable the corresponding menu items
		setRemitMenu(pClaimMasterApp);
		setTransmitMenu(pClaimMasterApp);
	}
	unsafe static internal void validConfigMenuSet( CClaimMasterApp* pClaimMasterApp )
	{
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eTransmitMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eReceiveMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eEditeSetupMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eGenerateRemitMenu, MENU_ITEM_CHOICE.eMenuEnable);
		// if lytec send/recv bits are set enable the corresponding menu items
		setRemitMenu(pClaimMasterApp);
		setTransmitMenu(pClaimMasterApp);
	}
	unsafe static internal void invalidConfigMenuSet( CClaimMasterApp* pClaimMasterApp )
	{
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eTransmitMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eReceiveMenu, MENU_ITEM_CHOICE.eMenuEnable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eEditeSetupMenu, MENU_ITEM_CHOICE.eMenuDisable);
		SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eGenerateRemitMenu, MENU_ITEM_CHOICE.eMenuEnable);
		// if lytec send/recv bits are set enable the corresponding menu items
		setRemitMenu(pClaimMasterApp);
		setTransmitMenu(pClaimMasterApp);
	}
	/// <summary>
	/// Reads the global bRemitLicense. True enables the all-receive items and false disables them,
	/// so every call rewrites that state.
	/// </summary>
	unsafe static internal void setRemitMenu( CClaimMasterApp* pClaimMasterApp )
	{
		if ((bRemitLicense == true))
		{
			SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eAllReceiveMenu, MENU_ITEM_CHOICE.eMenuEnable);
		}
		else
		{
			SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eAllReceiveMenu, MENU_ITEM_CHOICE.eMenuDisable);
		}
	}
	unsafe static internal CRuntimeClass* GetMsFlexGridClass()
	{
		return GetMsFlexGridRuntimeClass();
	}
	/// <summary>
	/// RefreshGridHeader and ClearGridSelection pass a member id, the value 1 and three zeros to
	/// InvokeGridHelper; only the id differs.
	/// </summary>
	unsafe static internal void RefreshGridHeader( CMSFlexGrid* e )
	{
		InvokeGridHelper((CWnd*)e, 68, 1, 0, 0, 0);
	}
	unsafe static internal void ClearGridSelection( CMSFlexGrid* e )
	{
		InvokeGridHelper((CWnd*)e, -550, 1, 0, 0, 0);
	}
	unsafe static internal bool CloseLytecConnection( NL_CLytecSqlHandler* e, ATL.CppSlot* connMsg )
	{
		// Offset 4 holds the handle that maps to the managed SQL handler. The message is copied
		// into a managed string, passed by ref, and any text the handler writes back is copied
		// into connMsg.
		GcHandleSlot* LytecSqlObj = (GcHandleSlot*)((nint)e + 4);
		string sConMsg = new string( GetStringBuffer( (ATL.ElementBuffer*)connMsg ));
		// If the handler throws, AssignText is skipped and connMsg keeps its original text.
		bool closed = GetSqlHandlerFromHandle( LytecSqlObj ).closeLytecConn( ref sConMsg );
		AssignText( connMsg, sConMsg );
		return closed;
	}
	/// <summary>
	/// Same string round trip as CloseLytecConnection, calling the open method instead. connMsg
	/// receives whatever text the handler leaves in the ref string, even when the result is false.
	/// </summary>
	unsafe static internal bool OpenLytecConnection( NL_CLytecSqlHandler* e, ATL.CppSlot* connMsg )
	{
		GcHandleSlot* LytecSqlObj = (GcHandleSlot*)((nint)e + 4);
		string sConMsg = new string( GetStringBuffer( (ATL.ElementBuffer*)connMsg ));
		bool opened = GetSqlHandlerFromHandle( LytecSqlObj ).openLytecConn( ref sConMsg );
		AssignText( connMsg, sConMsg );
		return opened;
	}
	/// <summary>
	/// The four native strings are copied into new managed strings. Nothing is written back, and
	/// the handler's boolean is returned as is.
	/// </summary>
	unsafe static internal bool SetDbConnectionValues( NL_CLytecSqlHandler* e, ATL.CppSlot* dataSource, ATL.CppSlot* initialCat, ATL.CppSlot* userID, ATL.CppSlot* password )
	{
		GcHandleSlot* LytecSqlObj = (GcHandleSlot*)((nint)e + 4);
		return GetSqlHandlerFromHandle( LytecSqlObj ).setDBConnectValues( new string( GetStringBuffer( (ATL.ElementBuffer*)dataSource )), new string( GetStringBuffer( (ATL.ElementBuffer*)initialCat )), new string( GetStringBuffer( (ATL.ElementBuffer*)userID )), new string( GetStringBuffer( (ATL.ElementBuffer*)password )));
	}
	/// <summary>
	/// Converts the int stored in the slot back to a GCHandle, frees it, and zeroes the slot so it
	/// no longer names a freed handle. A zero slot makes the IntPtr conversion throw
	/// InvalidOperationException, so each allocated handle goes through here once.
	/// </summary>
	unsafe static internal void FreeGcHandle( GcHandleSlot* e )
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)e);
		handle.Free();
		*(int*)e = 0;
	}

}
