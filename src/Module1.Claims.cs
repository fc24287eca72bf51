using ATL;

/// <summary>
/// The claim run's counters and flags, the licence flags, and the program's own functions that
/// the rest of Module1 calls.
/// </summary>
internal partial class Module1
{
    internal static int iBHTCount, iCountWCReq, iCritErr, iGECnt, iGSLevel, iISALevel, iMajErr,
        iMinErr, iNbrAdjClaims, iNbrBills, iNbrClaims, iNbrErr, iNbrPrimClaims, iNbrRegClaims,
        iNbrSecClaims, iNbrTertClaims, iNbrVoidClaims, iSECnt, iSTLevel, iSegCnt,
        iTotAdjInvalidClaims, iTotAdjValidClaims, iTotCritErr, iTotErrWarn, iTotInvalidBills,
        iTotInvalidClaims, iTotMajErr, iTotMinErr, iTotNbrErr, iTotPrimInvalidClaims,
        iTotPrimValidClaims, iTotRegInvalidClaims, iTotRegValidClaims, iTotRptWarn,
        iTotSecInvalidClaims, iTotSecValidClaims, iTotTertInvalidClaims, iTotTertValidClaims,
        iTotValidBills, iTotValidClaims, iTotVoidInvalidClaims, iTotVoidValidClaims, iWarn,
        intSTNum;
    internal static double dClaimCharge, dClaimPay, dDetailCharge, dDetailPaid,
        dPreviousClaimCharge, dPreviousClaimPay, dPreviousDetailCharge, dTotAdjClaimCharge,
        dTotAdjInvalidCharges, dTotAdjValidCharges, dTotClaimCharge, dTotDetailPay,
        dTotInvalidCharges, dTotPrimClaimCharge, dTotPrimInvalidCharges, dTotPrimValidCharges,
        dTotRegClaimCharge, dTotRegInvalidCharges, dTotRegValidCharges, dTotSecClaimCharge,
        dTotSecInvalidCharges, dTotSecValidCharges, dTotTertClaimCharge, dTotTertInvalidCharges,
        dTotTertValidCharges, dTotValidCharges, dTotVoidClaimCharge, dTotVoidInvalidCharges,
        dTotVoidValidCharges;
    internal static bool bIsPayTo, useReferNPIonly;

    // Licences: nothing in the program sets these; the menus behind them stay disabled.
    internal static bool bRemitLicense, bTransmitLicense;

    /// <summary>
    /// Pads the field with trailing spaces to the fixed width; a longer field is left as it is.
    /// </summary>
    internal static unsafe void fillSpace(CppSlot* sVal, int width)
    {
        int length = GetLength((ElementBuffer*)sVal);
        if (length < width)
        {
            sbyte* padded = (sbyte*)@new((uint)width + 1u);
            memmove(padded, GetCString((ElementBuffer*)sVal), (uint)length);
            for (int index = length; index < width; index++)
            {
                padded[index] = 32;
            }
            CopyCString(sVal, padded);
            delete(padded);
        }
    }

    /// <summary>
    /// Drops a trailing "//" comment (47 is '/') from the line.
    /// </summary>
    internal static unsafe void stripComment(CppSlot* sInputLine)
    {
        sbyte* text = GetCString((ElementBuffer*)sInputLine);
        int length = GetLength((ElementBuffer*)sInputLine);
        for (int index = 0; index + 1 < length; index++)
        {
            if (text[index] == 47 && text[index + 1] == 47)
            {
                sbyte* code = (sbyte*)@new((uint)index + 1u);
                memmove(code, text, (uint)index);
                CopyCString(sInputLine, code);
                delete(code);
                return;
            }
        }
    }

    /// <summary>
    /// Empties the segment table: the count at 60 and every string of its 300 rows of 36 bytes
    /// from 64 (an id, then eight strings), which end where the keys start at 10864.
    /// </summary>
    internal static unsafe void ResetRecords(CBillFile* pthis)
    {
        *(int*)((byte*)pthis + 60) = 0;
        for (int row = 64; row < 10864; row += 36)
        {
            for (int offset = 4; offset < 36; offset += 4)
            {
                EmptyString((ElementBuffer*)((byte*)pthis + row + offset));
                FreeExtra((ElementBuffer*)((byte*)pthis + row + offset));
            }
        }
    }

    /// <summary>
    /// Applies SetMenuItemState to the app's main frame (its main window at 28).
    /// </summary>
    internal static unsafe void SetAppMenuItemState(CClaimMasterApp* pClaimMasterApp, MENU_ITEM eItemName, MENU_ITEM_CHOICE eEnable)
    {
        SetMenuItemState((CMainFrame*)*(int*)((byte*)pClaimMasterApp + 28), eItemName, eEnable);
    }

    /// <summary>
    /// The transmit menus follow the transmit licence, as the receive menus follow the remit one.
    /// </summary>
    internal static unsafe void setTransmitMenu(CClaimMasterApp* pClaimMasterApp)
    {
        if (bTransmitLicense == true)
        {
            SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eEnableTransmitMenu, MENU_ITEM_CHOICE.eMenuEnable);
        }
        else
        {
            SetAppMenuItemState(pClaimMasterApp, MENU_ITEM.eDisableTransmitMenu, MENU_ITEM_CHOICE.eMenuDisable);
        }
    }

    /// <summary>
    /// The program's close-down: closes the shared CMSQL connection.
    /// </summary>
    internal static void procClosePgm()
    {
        CmSQLHandler.getHandler().disconnect();
    }

    /// <summary>
    /// The document has no view yet: the view pointer at 216 starts null.
    /// </summary>
    internal static unsafe CClaimMasterDoc* ConstructClaimMasterDoc(CClaimMasterDoc* pthis)
    {
        ConstructDocument((CDocument*)pthis);
        *(int*)((byte*)pthis + 216) = 0;
        return pthis;
    }

    internal static unsafe CClaimMasterView* ConstructClaimMasterView(CClaimMasterView* pthis)
    {
        ConstructEditView((CEditView*)pthis);
        return pthis;
    }

    internal static unsafe void LoadEditCfgControls(CEditCfg* pthis)
    {
        RefreshDialog((CDialog*)pthis);
    }

    internal static unsafe void LoadInsDefaultsControls(EditInsDefaults* pthis)
    {
        RefreshDialog((CDialog*)pthis);
    }

    internal static unsafe void LoadPayGrid(CEditPay* pthis)
    {
        RefreshFlexGrid((CMSFlexGrid*)((byte*)pthis + 172));
    }

    /// <summary>
    /// The in-cell editor's window handle is the int at 148; 5 is SW_SHOW, 0 SW_HIDE.
    /// </summary>
    internal static unsafe void ShowFlexGridEditor(CEditFlexGrid* pthis)
    {
        ShowWindow(*(int*)((byte*)pthis + 148), 5);
    }

    internal static unsafe void HideFlexGridEditor(CEditFlexGrid* pthis)
    {
        ShowWindow(*(int*)((byte*)pthis + 148), 0);
    }
}
