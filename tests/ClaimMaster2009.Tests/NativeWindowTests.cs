/*
 * Drives window-side native code against blocks whose fields are placed by byte offset. It covers
 * menu-state routines on the main frame, the transmit dialog and its modem control, payment-grid
 * keys, cell-editor messages, dialog data exchange and text limits, dirty flags, the config
 * dialog's saved copy, and document and view setup. Window handles kept at +32 of a block are
 * looked up with WindowOf, whose recorded text, limits, visibility and sent or posted messages
 * give the results to check. Each menu test compares all 27 slots, so a routine that writes a slot
 * outside its group is caught.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ATL;
using Xunit;
using static Module1;
using static N;

// Menu state, and dialogs and windows on the window stand-in.
[Collection("native")]
public unsafe class NativeWindowTests
{
    // The app's main frame pointer is the int at +28 of the app block; the menu slots are
    // ints at +320..+424 of the frame, here all 7 ("untouched") to start with.
    private static byte* App(out byte* frame)
    {
        byte* app = Block(32);
        frame = Block(428);
        // Filling every slot with 7 lets the checks tell a slot left alone from one written as 1
        // or 0.
        for (int o = 320; o <= 424; o += 4) *(int*)(frame + o) = 7;
        *(int*)(app + 28) = (int)frame;
        return app;
    }

    private static int[] Slots(byte* frame)
    {
        // (424 - 320) / 4 + 1 gives the 27 slots.
        int[] slots = new int[27];
        for (int i = 0; i < 27; i++) slots[i] = I(frame, 320 + i * 4);
        return slots;
    }

    private static int[] Expect(int[] ones, int[] zeros)
    {
        int[] slots = Enumerable.Repeat(7, 27).ToArray();
        // Offset to index: 424 maps to (424 - 320) / 4 = 26.
        foreach (int o in ones) slots[(o - 320) / 4] = 1;
        foreach (int o in zeros) slots[(o - 320) / 4] = 0;
        return slots;
    }

    [Fact]
    public void ValidWorkDirMenuSetWithoutLicences()
    {
        // Both licence flags are shared statics, and the expected slots hold only while both are
        // false.
        Assert.False(bRemitLicense || bTransmitLicense);
        byte* app = App(out byte* frame);
        validWorkDirMenuSet((CClaimMasterApp*)app);
        Assert.Equal(Expect(new[] { 324, 328, 332, 336, 340, 344, 356, 364, 368, 372, 376, 424 },
            new[] { 320, 348, 352, 380, 384, 388, 392, 396, 400, 404, 408, 412, 416, 420 }), Slots(frame));
        // With no licence set, the valid and invalid config routines are expected to write exactly
        // what the valid work-dir routine did.
        byte* a2 = App(out byte* valid), a3 = App(out byte* invalid);
        validConfigMenuSet((CClaimMasterApp*)a2);
        invalidConfigMenuSet((CClaimMasterApp*)a3);
        Assert.Equal(Slots(frame), Slots(valid));
        Assert.Equal(Slots(frame), Slots(invalid));
    }

    [Fact]
    public void InvalidWorkDirMenuSetKeepsQueryFileAndDialog()
    {
        byte* app = App(out byte* frame);
        invalidWorkDirMenuSet((CClaimMasterApp*)app);
        int[] ones = { 324, 328, 360, 364 };
        // Only 324, 328, 360 and 364 become 1; the other 23 slots are all written 0.
        Assert.Equal(Expect(ones, Enumerable.Range(0, 27).Select(i => 320 + i * 4).Except(ones).ToArray()), Slots(frame));
    }

    [Theory]
    [InlineData("eReceiveMenu", 1, new[] { 364, 368, 372, 376 }, new int[0])]
    [InlineData("eTransmitQueueMenu", 0, new int[0], new[] { 324, 328, 332, 336, 340 })]
    [InlineData("eReceiveEobFaxMenu", 1, new[] { 404 }, new int[0])]
    [InlineData("eEnableDlgBoxMenu", 0, new[] { 360 }, new int[0])]
    [InlineData("eEnableTransmitMenu", 0, new[] { 320, 324, 328, 332, 336, 340, 348, 352, 396, 400, 404, 408 }, new int[0])]
    [InlineData("eDisableAllMenu", 1, new int[0], new[] { 320, 324, 328, 332, 336, 340, 344, 348, 352, 356, 364, 368, 372, 376, 380, 384, 388, 392, 396, 400, 404, 408, 412, 416, 420, 424 })]
    [InlineData("eAllTransmitMenu", 1, new[] { 324, 328 }, new[] { 412, 416, 420 })]
    [InlineData("99", 1, new int[0], new int[0])]
    public void SetMenuItemStateGroups(string item, int choice, int[] ones, int[] zeros)
    {
        App(out byte* frame);
        // Each group writes only its own slots, and the others stay 7. eEnableDlgBoxMenu with
        // choice 0 still sets 360 to 1. eDisableAllMenu zeros every slot except 360. The unnamed
        // value 99 writes nothing.
        SetMenuItemState((CMainFrame*)frame, (MENU_ITEM)Enum.Parse(typeof(MENU_ITEM), item), (MENU_ITEM_CHOICE)choice);
        Assert.Equal(Expect(ones, zeros), Slots(frame));
    }

    // The transmit dialog: controls at +188, +304, +420 (one group) and +536 (the other),
    // fields at +652, +768, +884, the modem control at +1004.
    private static byte* Transmit(int state)
    {
        byte* dlg = Dialog(1124);
        // The dial string is at +184, the two other texts at +176 and +180, and the numbers at
        // +172 and +168. The load exchange binds the controls before the device state is set.
        Set(dlg + 184, "5551234"); Set(dlg + 176, "COM1"); Set(dlg + 180, "9600");
        *(int*)(dlg + 172) = 2; *(int*)(dlg + 168) = 3;
        ExchangeTransmitControls((CTransmitConnection*)dlg, Exchange(dlg, false));
        SetApaxDeviceState((CApax*)(dlg + 1004), state);
        return dlg;
    }

    /// <summary>
    /// Each control keeps its window handle at +32, so its enabled state comes from WindowOf on
    /// that handle.
    /// </summary>
    private static bool[] Enabled(byte* dlg) =>
        new[] { 188, 304, 420, 536 }.Select(o => WindowOf(I(dlg, o + 32)).enabled).ToArray();

    /// <summary>
    /// Returns the last entries of the call log kept for a control, in the order they were made.
    /// </summary>
    private static IEnumerable<string> Calls(void* control, int last) => controlCalls[(int)control].Skip(controlCalls[(int)control].Count - last);

    [Theory]
    [InlineData(8)]
    [InlineData(0)]
    public void TransmitDialogEnablesOneGroupByTheDeviceState(int state)
    {
        byte* dlg = Transmit(state);
        bool ready = state == 8;
        // Init returns 1. With state 8 the first three controls are enabled and the fourth
        // disabled; with state 0 all four flip.
        Assert.Equal(1, OnInitTransmitDialog((CTransmitConnection*)dlg));
        Assert.Equal(new[] { ready, ready, ready, !ready }, Enabled(dlg));
        Assert.Equal(new[] { "5551234", "COM1", "9600" }, new[] { 652, 768, 884 }.Select(o => WindowOf(I(dlg, o + 32)).text));
        Apax apax = ApaxOf((CApax*)(dlg + 1004));
        // The modem control receives the dial string from +184, 2 from +172 and 3 from +168.
        Assert.Equal(("5551234", 2, 3), (apax.dialString, apax.number1, apax.number2));
        Assert.Equal(new[] { "dnn " + (ready ? 1 : 0), "dne 1" }, Calls(dlg + 1004, 2));
    }

    [Theory]
    [InlineData("changed", "dnn 1,dna,dno 1,dmz")]
    [InlineData("toggle", "dnn 0")]
    [InlineData("refresh", "dnd,dnn 0,dnn 1")]
    public void TransmitHandlersFollowTheDeviceStateAgain(string handler, string calls)
    {
        byte* dlg = Transmit(0);
        OnInitTransmitDialog((CTransmitConnection*)dlg);
        // The state changes only after init, so each handler must read it again to enable the
        // first group.
        SetApaxDeviceState((CApax*)(dlg + 1004), 8);
        CTransmitConnection* t = (CTransmitConnection*)dlg;
        if (handler == "changed") OnTransmitChanged(t);
        if (handler == "toggle") OnTransmitToggle(t);
        if (handler == "refresh") OnTransmitRefresh(t);
        Assert.Equal(new[] { true, true, true, false }, Enabled(dlg));
        string[] expected = calls.Split(',');
        Assert.Equal(expected, Calls(dlg + 1004, expected.Length));
    }

    // The payment grid is at +172 of CEditPay.
    [Fact]
    public void PayKeyDeleteMovesTheHighlightUpOneRow()
    {
        byte* pay = Block(300);
        CMSFlexGrid* fg = (CMSFlexGrid*)(pay + 172);
        // Row 5 is highlighted. A delete moves the highlight to row 4 in column 1 and turns redraw
        // back on.
        SetGridRow(fg, 5);
        OnPayKeyDelete((CEditPay*)pay, null, 0);
        FlexGrid grid = GridOf(fg);
        Assert.Equal((4, 1, 1), (grid.row, grid.col, grid.redraw));
        // The old row 5 and the new row 4 end with different colour pairs in column 1.
        Assert.Equal(new[] { 0xFFFFFF, 0x400000, 0xFFFFB0, 255 }, grid.Cell(5, 1).Concat(grid.Cell(4, 1)));
        Assert.Equal(new[] { "invoke -550" }, Calls(fg, 1));
    }

    // Redraw is back on whether the highlight moves or not; Insert stops at the last row.
    [Theory]
    [InlineData(false, 1, 1)]
    [InlineData(true, 1, 1)]
    [InlineData(true, 2, 3)]
    [InlineData(true, 9, 9)]
    public void PayKeysMoveOnlyFromRowTwo(bool insert, int start, int row)
    {
        byte* pay = Block(300);
        CMSFlexGrid* fg = (CMSFlexGrid*)(pay + 172);
        // Ten rows make 9 the last row, where Insert stops. From row 2 Insert moves down to 3, and
        // from row 1 neither key moves.
        GridOf(fg).rows = 10;
        SetGridRow(fg, start);
        if (insert) OnPayKeyInsert((CEditPay*)pay, null, 0);
        else OnPayKeyDelete((CEditPay*)pay, null, 0);
        Assert.Equal((row, 1), (GridOf(fg).row, GridOf(fg).redraw));
    }

    // A cell editor: its window at +32; tagMSG: +4 message, +8 wParam, +12 lParam.
    private static int PreTranslate(int message, int key, out Window edit)
    {
        byte* cell = Block(148);
        *(int*)(cell + 32) = CreateWindowHandle(0, 0);
        byte* msg = Block(28);
        *(int*)(msg + 4) = message; *(int*)(msg + 8) = key; *(int*)(msg + 12) = 0x1234;
        edit = WindowOf(I(cell, 32));
        return CellEditPreTranslateMessage((CCellEdit*)cell, (tagMSG*)msg);
    }

    [Fact]
    public void CellEditForwardsAnArrowKeyToItsEdit()
    {
        Assert.Equal(1, PreTranslate(256, 37, out Window edit));
        // The forwarded message keeps its message number, key and lParam unchanged.
        Assert.Equal(new[] { 256, 37, 0x1234 }, edit.sent.Single());
    }

    [Theory]
    [InlineData(256, 35, 1)]
    [InlineData(257, 40, 1)]
    [InlineData(256, 34, 0)]
    [InlineData(256, 41, 0)]
    [InlineData(258, 37, 0)]
    [InlineData(255, 37, 0)]
    public void CellEditForwardsOnlyKeysOfEndHomeArrows(int message, int key, int forwarded)
    {
        // Messages 256 and 257 with keys from 35 to 40 are forwarded in these cases. Key 34 or 41,
        // or message 258 or 255, returns 0 and sends nothing.
        Assert.Equal(forwarded, PreTranslate(message, key, out Window edit));
        Assert.Equal(forwarded, edit.sent.Count);
    }

    [Theory]
    [InlineData("other", 1)]
    [InlineData("parent", 0)]
    [InlineData("none", 0)]
    public void CellEditLosingFocusPostsEnterUnlessToParent(string to, int posts)
    {
        int parent = CreateWindowHandle(0, 0);
        byte* cell = Block(148);
        *(int*)(cell + 32) = CreateWindowHandle(parent, 1);
        CWnd* newWnd = to == "other" ? WndFromHandle(CreateWindowHandle(0, 0)) : to == "parent" ? WndFromHandle(parent) : null;
        CellEditKillFocus((CCellEdit*)cell, newWnd);
        // Focus moving to another window posts one message to the parent; moving to the parent or
        // to nothing posts none.
        Assert.Equal(posts, WindowOf(parent).posted.Count);
        // Character 13 posts {256, 13, 0} to the parent in every case.
        CellEditChar((CCellEdit*)cell, 13, 1, 0);
        Assert.Equal(new[] { 256, 13, 0 }, WindowOf(parent).posted.Last());
        Assert.Equal(posts + 1, WindowOf(parent).posted.Count);
    }

    [Fact]
    public void LogonDataExchangeMovesTextBothWays()
    {
        byte* dlg = Dialog(624);
        Set(dlg + 616, "user");
        // A load exchange copies the text at +616 into control 1098 and leaves control 1096 empty.
        // The save exchange below copies both controls back to +616 and +620.
        ExchangeLogonData((CLogon*)dlg, Exchange(dlg, false));
        Assert.Equal(("user", ""), (Child(dlg, 1098).text, Child(dlg, 1096).text));
        Child(dlg, 1098).text = "admin";
        Child(dlg, 1096).text = "secret";
        ExchangeLogonData((CLogon*)dlg, Exchange(dlg, true));
        Assert.Equal(new[] { "admin", "secret" }, new[] { Text(dlg + 616), Text(dlg + 620) });
    }

    [Theory]
    [InlineData(56, false)]
    [InlineData(57, true)]
    public void ParameterNameIsLimitedTo56Characters(int length, bool fails)
    {
        byte* dlg = Dialog(152);
        // The load exchange sets control 1000's limit to 56.
        ExchangeParameterNameData((CNewParameterName*)dlg, Exchange(dlg, false));
        Assert.Equal(56, Child(dlg, 1000).textLimit);
        Child(dlg, 1000).text = new string('P', length);
        IntPtr save = (IntPtr)Exchange(dlg, true), d = (IntPtr)dlg;
        // Saving 57 characters throws InvalidOperationException, yet the string at +148 already
        // holds all 57.
        Exception error = Record.Exception(() => ExchangeParameterNameData((CNewParameterName*)d, (CDataExchange*)save));
        Assert.Equal(fails, error is InvalidOperationException);
        Assert.Equal(length, GetLength((ElementBuffer*)(dlg + 148)));
    }

    [Fact]
    public void ResetTranDialogExchangesAndLimitsItsField()
    {
        byte* dlg = Dialog(392);
        Set(dlg + 380, "12"); Set(dlg + 384, "34");
        ExchangeResetTranFields((ResetTranID*)dlg, Exchange(dlg, false));
        Assert.Equal(1, InitResetTranDialog((ResetTranID*)dlg));
        Assert.Equal(9, Child(dlg, 1101).textLimit);
        // Control 1100 is tied to +384, so the save updates +384 to "77" and leaves +380 at "12".
        Child(dlg, 1100).text = "77";
        ExchangeResetTranFields((ResetTranID*)dlg, Exchange(dlg, true));
        Assert.Equal(("77", "12"), (Text(dlg + 384), Text(dlg + 380)));
    }

    [Theory]
    [InlineData(1041, 15)]
    [InlineData(1089, 256)]
    [InlineData(1034, 2)]
    [InlineData(1101, 50)]
    [InlineData(1057, 20)]
    [InlineData(1071, 0)]
    public void EditCfgControlsGetTheirLimits(int id, int limit)
    {
        byte* dlg = Dialog(4640);
        ExchangeEditCfgData((CEditCfg*)dlg, Exchange(dlg, false));
        InitEditCfgControls((CEditCfg*)dlg);
        // Control 1071 is expected to keep limit 0.
        Assert.Equal(limit, Child(dlg, id).textLimit);
    }

    [Fact]
    public void InsDefaultsCombosAreLimitedTo70()
    {
        byte* dlg = Dialog(25000);
        ExchangeInsDefaultsData((EditInsDefaults*)dlg, Exchange(dlg, false));
        InitInsDefaultsControls((EditInsDefaults*)dlg);
        // The three combos get 70 while control 1124 keeps 0.
        Assert.Equal(new[] { 70, 70, 70, 0 }, new[] { 1121, 1119, 1117, 1124 }.Select(id => Child((byte*)dlg, id).textLimit));
    }

    [Fact]
    public void MarkDirtySetsTheFlagAt148()
    {
        byte* a = Block(152), b = Block(152), c = Block(152), d = Block(152);
        MarkEditCfgDirty((CEditCfg*)a); MarkPayDirty((CEditPay*)b);
        MarkInsDefaultsDirty((EditInsDefaults*)c); MarkInsDefaultsChanged((EditInsDefaults*)d);
        // Each routine sets the byte at +148 on its own block.
        Assert.Equal(new byte[] { 1, 1, 1, 1 }, new[] { a[148], b[148], c[148], d[148] });
    }

    [Fact]
    public void EditCfgSavedCopyAndFlagOnlyWhenValid()
    {
        Maintenance.Tag[] before = Maintenance.Tag.tags;
        // Tag.tags is static, so it is replaced by a single "name" tag and restored in finally.
        Maintenance.Tag.tags = new[] { new Maintenance.Tag("name", true, "", "", "", 60) };
        try
        {
            // CEditCfg: current config at +156, saved copy at +248, flag at +149.
            byte* dlg = Block(4640);
            ConfigParam.CCfgParam* current = (ConfigParam.CCfgParam*)(dlg + 156), saved = (ConfigParam.CCfgParam*)(dlg + 248);
            dlg[149] = 1;
            OnInitEditCfg((CEditCfg*)dlg);
            Assert.Equal(1, dlg[149]);
            SetConfigValue(current, "name", "Main");
            CopyEditCfgToSaved((CEditCfg*)dlg);
            // Copying a valid config to the saved copy at +248 clears the flag at +149.
            Assert.Equal(0, dlg[149]);
            SetConfigValue(current, "name", "Other");
            // The saved copy is separate: changing the current value to "Other" leaves it at
            // "Main".
            Assert.Equal("Main", GetConfigValue(saved, "name"));
            CopyEditCfgFromSaved((CEditCfg*)dlg);
            Assert.Equal("Main", GetConfigValue(current, "name"));
            SetConfigValue(current, "name", "");
            dlg[149] = 1;
            // With the name empty, ClearEditCfgFlag leaves the flag at 1.
            ClearEditCfgFlag((CEditCfg*)dlg);
            Assert.Equal(1, dlg[149]);
        }
        finally
        {
            Maintenance.Tag.tags = before;
        }
    }

    [Fact]
    public void FlexGridEditorShowsAndHidesOnlyByItsVisibility()
    {
        int parent = CreateWindowHandle(0, 0);
        WindowOf(parent).visible = true;
        byte* grid = Block(152);
        *(int*)(grid + 148) = CreateWindowHandle(parent, 7);
        Window editor = WindowOf(I(grid, 148));
        EnsureFlexGridVisible((CEditFlexGrid*)grid);
        Assert.True(editor.visible);
        HideFlexGridIfShown((CEditFlexGrid*)grid);
        Assert.False(editor.visible);
        HideFlexGridOnBlur((CEditFlexGrid*)grid);
        EnsureFlexGridVisibleOnFocus((CEditFlexGrid*)grid);
        Assert.True(editor.visible);
        WindowOf(parent).visible = false;
        // Once the parent is hidden, HideFlexGridIfShown leaves the editor's own visible flag set.
        HideFlexGridIfShown((CEditFlexGrid*)grid);
        Assert.True(editor.visible);
    }

    [Fact]
    public void DocAndViewCreatedAndViewMadeReadOnly()
    {
        byte* doc = (byte*)CreateClaimMasterDoc(), view = (byte*)CreateClaimMasterView();
        Assert.Equal(0, I(doc, 216));
        Window edit = WindowOf(I(view, 32));
        *(int*)(doc + 216) = (int)view;
        ApplyDocReadOnly((CClaimMasterDoc*)doc, 1);
        Assert.True(edit.readOnly);
        ApplyDocReadOnly((CClaimMasterDoc*)doc, 0);
        Assert.False(edit.readOnly);
        SetModifiedFlag((CDocument*)doc, 1);
        Assert.Equal(1, GetModifiedFlag((CDocument*)doc));
        // IsDocumentLoaded returns 1 and clears the modified flag set just before.
        Assert.Equal(1, IsDocumentLoaded((CClaimMasterDoc*)doc));
        Assert.Equal(0, GetModifiedFlag((CDocument*)doc));
        byte* cs = Block(48);
        *(int*)(cs + 32) = 0x10000000 | 0x80 | 0x100000;
        Assert.Equal(1, PreCreateClaimMasterView((CClaimMasterView*)view, (tagCREATESTRUCTA*)cs));
        // In the style at +32, 0x80 and 0x100000 are dropped, 0x10000000 is kept, and 0x4, 0x40,
        // 0x100 and 0x200000 are added.
        Assert.Equal(0x10000000 | 0x4 | 0x40 | 0x100 | 0x200000, I(cs, 32));
    }

    [Fact]
    public void MainFrameCreatesItsWindowAndClosesTheProgram()
    {
        byte* frame = Block(428);
        // OnMainFrameCreate returns 0 and leaves a window handle at +32.
        Assert.Equal(0, OnMainFrameCreate((CMainFrame*)frame, (tagCREATESTRUCTA*)Block(48)));
        Assert.NotNull(WindowOf(I(frame, 32)));
        Assert.Equal(1, OnMainFrameClosing((CMainFrame*)frame));
        // Closing returns 1 and leaves the shared SQL handler disconnected.
        Assert.False(CmSQLHandler.getHandler().connected());
    }
}
