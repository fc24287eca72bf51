/*
 * Keeps the shared static claim, bill and charge counters, binds several dialogs to their
 * controls, and handles start-up and shutdown of the native part of the module. Most counter
 * callbacks take a string slot and raise, lower or reset one static each. addToErrTotal and
 * addToRptTotal fold the per-batch counts into invalid or valid running totals and then zero them.
 * Native structures are read and written at fixed byte offsets: tables of string slots, segment
 * copies, offset cursors and date spans. Module loading keeps a failure message in a GCHandle slot
 * and counts each load in dll, undoing the count on failure or unload, while facet nodes on a
 * linked list are destroyed at app-domain exit.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using ATL;
using std;

internal partial class Module1
{
    /// <summary>
    /// Reads the first four bytes of e as a GCHandle value, in the layout AllocHandleSlot writes,
    /// and casts its target; a null target yields null and a target of another type throws
    /// InvalidCastException.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static LytecSql.CLytecSqlHandler GetSqlHandlerFromHandle(GcHandleSlot* e)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)e);
        return (LytecSql.CLytecSqlHandler)handle.Target;
    }

    internal unsafe static void ExchangeParameterNameData(CNewParameterName* e, CDataExchange* pDX)
    {
        // The text member sits 148 bytes into the dialog object, and the same pointer goes to both
        // calls so the limit checks the value just exchanged.
        CppSlot* parameterName = (CppSlot*)((byte*)e + 148);
        DDX_Text(pDX, 1000, parameterName);
        // MFC ties a DDV check to the control of the DDX call just before it, so this must stay
        // directly after DDX_Text for control 1000; the limit is 56 characters.
        DDV_MaxChars(pDX, parameterName, 56);
    }

    internal unsafe static AFX_MSGMAP* GetParameterNameMessageMap(CNewParameterName* e)
    {
        // Returns the class-level map, so every instance shares one map whatever e points to.
        return GetParameterNameThisMessageMap();
    }

    /// <summary>
    /// Empties and trims 200 consecutive string slots, 4 bytes apart from offset 12, so they span
    /// bytes 12 to 811; then zeroes the int at offset 4 and clears the string at offset 8.
    /// </summary>
    internal unsafe static void ResetNoNpiTable(NoNpiTable* e)
    {
        ElementBuffer* slot = (ElementBuffer*)((byte*)e + 12);
        uint remaining = 200u;
        // The count is tested after each pass, so with remaining starting at 200 exactly 200 slots
        // are visited and the loop cannot run zero times.
        while (true)
        {
            EmptyString(slot);
            FreeExtra(slot);
            slot = (ElementBuffer*)((byte*)slot + 4);
            remaining--;
            if (remaining == 0)
            {
                break;
            }
        }
        *(int*)((byte*)e + 4) = 0;
        ElementBuffer* text = (ElementBuffer*)((byte*)e + 8);
        EmptyString(text);
        FreeExtra(text);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsAlphaNumeric(sbyte cIn)
    {
        // IsNumeric is tried first, and IsAlpha runs only when it fails, so a digit returns true
        // without the letter test.
        if (!IsNumeric(cIn))
        {
            return IsAlpha(cIn);
        }
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsAlpha(sbyte cIn)
    {
        // Accepts only ASCII letters. 97–122 are 'a'–'z'; the second test adds 191 with byte
        // wraparound, so 65 ('A') becomes 0 and 90 ('Z') becomes 25, while 64 ('@') becomes 255
        // and 91 ('[') becomes 26, both rejected. A negative value such as -1 becomes 190 and is
        // rejected.
        if ((cIn >= 97 && cIn <= 122) || (uint)(byte)(cIn + 191) <= 25u)
        {
            return true;
        }
        return false;
    }

    internal unsafe static void ClearPracticeFlag(ConfigPractice.CPractice* e)
    {
        *(int*)((byte*)e + 4) = 0;
    }

    /// <summary>
    /// Closes a batch that failed: error and warning counts join their running totals, and the
    /// batch's claims, bills and charges join the invalid totals, group by group.
    /// </summary>
    internal static void addToErrTotal()
    {
        // Each total is updated before its per-batch counter is zeroed; swapping the order would
        // drop that batch's count. Example: iCritErr 2 and iTotCritErr 3 give 5, then iCritErr
        // becomes 0.
        iTotCritErr = iCritErr + iTotCritErr;
        iTotMajErr = iMajErr + iTotMajErr;
        iTotMinErr = iMinErr + iTotMinErr;
        iTotErrWarn = iWarn + iTotErrWarn;
        // iTotNbrErr is rebuilt from the three running totals, not incremented, so after this call
        // it equals their sum; iNbrErr is zeroed without being added to any total.
        iTotNbrErr = iTotMinErr + iTotMajErr + iTotCritErr;
        iNbrErr = 0;
        iCritErr = 0;
        iMajErr = 0;
        iMinErr = 0;
        iWarn = 0;
        // Example: iNbrClaims 4 and iTotInvalidClaims 10 become 0 and 14. addToRptTotal sends the
        // same counts to the valid totals instead.
        iTotInvalidClaims = iNbrClaims + iTotInvalidClaims;
        iTotInvalidBills = iNbrBills + iTotInvalidBills;
        dTotInvalidCharges = dTotClaimCharge + dTotInvalidCharges;
        iNbrClaims = 0;
        iNbrBills = 0;
        dTotClaimCharge = 0.0;
        // The adjustment, void, regular, primary, secondary and tertiary groups follow the same
        // add-then-zero pattern, each count and charge pair handled together.
        iTotAdjInvalidClaims = iNbrAdjClaims + iTotAdjInvalidClaims;
        dTotAdjInvalidCharges = dTotAdjClaimCharge + dTotAdjInvalidCharges;
        iNbrAdjClaims = 0;
        dTotAdjClaimCharge = 0.0;
        iTotVoidInvalidClaims = iNbrVoidClaims + iTotVoidInvalidClaims;
        dTotVoidInvalidCharges = dTotVoidClaimCharge + dTotVoidInvalidCharges;
        iNbrVoidClaims = 0;
        dTotVoidClaimCharge = 0.0;
        iTotRegInvalidClaims = iNbrRegClaims + iTotRegInvalidClaims;
        dTotRegInvalidCharges = dTotRegClaimCharge + dTotRegInvalidCharges;
        iNbrRegClaims = 0;
        dTotRegClaimCharge = 0.0;
        iTotPrimInvalidClaims = iNbrPrimClaims + iTotPrimInvalidClaims;
        dTotPrimInvalidCharges = dTotPrimClaimCharge + dTotPrimInvalidCharges;
        iNbrPrimClaims = 0;
        dTotPrimClaimCharge = 0.0;
        iTotSecInvalidClaims = iNbrSecClaims + iTotSecInvalidClaims;
        dTotSecInvalidCharges = dTotSecClaimCharge + dTotSecInvalidCharges;
        iNbrSecClaims = 0;
        dTotSecClaimCharge = 0.0;
        iTotTertInvalidClaims = iNbrTertClaims + iTotTertInvalidClaims;
        dTotTertInvalidCharges = dTotTertClaimCharge + dTotTertInvalidCharges;
        iNbrTertClaims = 0;
        dTotTertClaimCharge = 0.0;
    }

    /// <summary>
    /// Mirror of addToErrTotal for a batch that passed: the error totals are handled identically,
    /// but warnings go to iTotRptWarn and claims, bills and charges go to the valid totals. Each
    /// call zeroes the per-batch counters, so calling it after addToErrTotal for the same batch
    /// adds nothing more.
    /// </summary>
    internal static void addToRptTotal()
    {
        iTotCritErr = iCritErr + iTotCritErr;
        iTotMajErr = iMajErr + iTotMajErr;
        iTotMinErr = iMinErr + iTotMinErr;
        iTotRptWarn = iWarn + iTotRptWarn;
        iTotNbrErr = iTotMinErr + iTotMajErr + iTotCritErr;
        iNbrErr = 0;
        iCritErr = 0;
        iMajErr = 0;
        iMinErr = 0;
        iWarn = 0;
        iTotValidClaims = iNbrClaims + iTotValidClaims;
        iTotValidBills = iNbrBills + iTotValidBills;
        dTotValidCharges = dTotClaimCharge + dTotValidCharges;
        iNbrClaims = 0;
        iNbrBills = 0;
        dTotClaimCharge = 0.0;
        iTotAdjValidClaims = iNbrAdjClaims + iTotAdjValidClaims;
        dTotAdjValidCharges = dTotAdjClaimCharge + dTotAdjValidCharges;
        iNbrAdjClaims = 0;
        dTotAdjClaimCharge = 0.0;
        iTotVoidValidClaims = iNbrVoidClaims + iTotVoidValidClaims;
        dTotVoidValidCharges = dTotVoidClaimCharge + dTotVoidValidCharges;
        iNbrVoidClaims = 0;
        dTotVoidClaimCharge = 0.0;
        iTotRegValidClaims = iNbrRegClaims + iTotRegValidClaims;
        dTotRegValidCharges = dTotRegClaimCharge + dTotRegValidCharges;
        iNbrRegClaims = 0;
        dTotRegClaimCharge = 0.0;
        iTotPrimValidClaims = iNbrPrimClaims + iTotPrimValidClaims;
        dTotPrimValidCharges = dTotPrimClaimCharge + dTotPrimValidCharges;
        iNbrPrimClaims = 0;
        dTotPrimClaimCharge = 0.0;
        iTotSecValidClaims = iNbrSecClaims + iTotSecValidClaims;
        dTotSecValidCharges = dTotSecClaimCharge + dTotSecValidCharges;
        iNbrSecClaims = 0;
        dTotSecClaimCharge = 0.0;
        iTotTertValidClaims = iNbrTertClaims + iTotTertValidClaims;
        dTotTertValidCharges = dTotTertClaimCharge + dTotTertValidCharges;
        iNbrTertClaims = 0;
        dTotTertClaimCharge = 0.0;
    }

    /// <summary>
    /// Copies a segment from h into e field by field: an int at 0, an int at 4, a string at 8, an
    /// int at 12, then a block of rows whose string slots are copied one by one.
    /// </summary>
    internal unsafe static Segment* CopySegment(Segment* e, Segment* h)
    {
        *(int*)e = *(int*)h;
        *(int*)((byte*)e + 4) = *(int*)((byte*)h + 4);
        CopyCString((CppSlot*)((byte*)e + 8), (CppSlot*)((byte*)h + 8));
        *(int*)((byte*)e + 12) = *(int*)((byte*)h + 12);
        byte* row = (byte*)e + 16;
        // Stepping row through e and adding this byte distance reaches the matching spot in h, so
        // only one moving pointer is needed.
        int distance = (int)((byte*)h - (byte*)e);
        // 31 rows of 88 bytes, each a leading int plus 21 four-byte slots (4 + 21×4 = 88), so the
        // rows cover bytes 16 to 2743.
        uint rows = 31u;
        while (true)
        {
            byte* sourceRow = row + distance;
            *(int*)row = *(int*)sourceRow;
            // The slots start right after the row's leading int. This offset is measured from
            // sourceRow, which is the same distance as from e to h.
            byte* slot = row + 4;
            int slotDistance = (int)(sourceRow - row);
            uint slots = 21u;
            while (true)
            {
                // Copies the slots with CopyCString, as the header slot at +8 is copied, rather than as
                // raw ints.
                CopyCString((CppSlot*)slot, (CppSlot*)(slot + slotDistance));
                slot += 4;
                slots--;
                if (slots == 0)
                {
                    break;
                }
            }
            // row advances by the full row size on its own; the slot pointer of the inner loop is
            // rebuilt from row on each pass.
            row += 88;
            rows--;
            if (rows == 0)
            {
                break;
            }
        }
        return e;
    }

    /// <summary>
    /// Sets the base long at offset 0 to _Off and zeroes the long at offset 8 and the int at offset
    /// 16, the two fields ComputeOffset and later code start from.
    /// </summary>
    internal unsafe static OffsetCursor* InitOffsetCursor(OffsetCursor* e, long _Off)
    {
        *(long*)e = _Off;
        *(long*)((byte*)e + 8) = 0L;
        *(int*)((byte*)e + 16) = 0;
        return e;
    }

    internal unsafe static long ComputeOffset(OffsetCursor* e)
    {
        // Adds the long at offset 8, cut to its low 32 bits, to the base long at offset 0. With
        // base 1000 and 24 at offset 8 the result is 1024; a value of 4294967297 at offset 8
        // counts as 1.
        return (int)(*(long*)((byte*)e + 8)) + *(long*)e;
    }

    internal unsafe static void ExchangeConfirmationText(CProcessConfirmation* e, CDataExchange* pDX)
    {
        // Binds control 1001 to the text member at offset 148; unlike ExchangeParameterNameData,
        // no length check follows.
        DDX_Text(pDX, 1001, (CppSlot*)((byte*)e + 148));
    }

    internal unsafe static AFX_MSGMAP* GetConfirmationMessageMap(CProcessConfirmation* e)
    {
        return GetConfirmationThisMessageMap();
    }

    internal unsafe static void incNumBills(CppSlot* sVal)
    {
        // Most callbacks from here to resetSegCnt change a single static counter or flag and take
        // the string slot only to share one signature.
        iNbrBills++;
    }

    internal unsafe static void incNumClaims(CppSlot* sVal)
    {
        iNbrClaims++;
    }

    internal unsafe static void savePreviousClaimCharge(CppSlot* sVal)
    {
        // Snapshots the current claim charge, so dPreviousClaimCharge keeps the value dClaimCharge
        // had when this callback ran.
        dPreviousClaimCharge = dClaimCharge;
    }

    internal unsafe static void decGSLevel(CppSlot* sVal)
    {
        // The ISA, GS and ST level counters are raised and lowered by matching inc and dec
        // callbacks with no bounds check; two decGSLevel calls from 0 leave -2.
        iGSLevel--;
    }

    internal unsafe static void clearSECntAftrOutput(CppSlot* sVal)
    {
        iSECnt = 0;
    }

    internal unsafe static void incGECnt(CppSlot* sVal)
    {
        iGECnt++;
    }

    internal unsafe static void incGSLevel(CppSlot* sVal)
    {
        iGSLevel++;
    }

    internal unsafe static void decISALevel(CppSlot* sVal)
    {
        iISALevel--;
    }

    internal unsafe static void dumpToFile(CppSlot* sVal)
    {
    }

    internal unsafe static void clearGECnt(CppSlot* sVal)
    {
        iGECnt = 0;
    }

    internal unsafe static void incISALevel(CppSlot* sVal)
    {
        iISALevel++;
    }

    internal unsafe static void decSTLevel(CppSlot* sVal)
    {
        iSTLevel--;
    }

    internal unsafe static void incSECnt(CppSlot* sVal)
    {
        iSECnt++;
    }

    internal unsafe static void incSTLevel(CppSlot* sVal)
    {
        iSTLevel++;
    }

    internal unsafe static void resetSegCnt(CppSlot* sVal)
    {
        // Resets to 1, not 0, unlike the other count resets in this group.
        iSegCnt = 1;
    }

    internal unsafe static void fmtISA01(CppSlot* sVal)
    {
        // Each fmtISA callback passes its field to fillSpace with a fixed width: 2 for ISA01 and
        // ISA03, 10 for ISA02 and ISA04, 6 for ISA09, 4 for ISA10, 1 for ISA11 and ISA14, and 5
        // for ISA12.
        fillSpace(sVal, 2);
    }

    internal unsafe static void fmtISA02(CppSlot* sVal)
    {
        fillSpace(sVal, 10);
    }

    internal unsafe static void fmtISA03(CppSlot* sVal)
    {
        fillSpace(sVal, 2);
    }

    internal unsafe static void fmtISA04(CppSlot* sVal)
    {
        fillSpace(sVal, 10);
    }

    internal unsafe static void fmtISA09(CppSlot* sVal)
    {
        fillSpace(sVal, 6);
    }

    internal unsafe static void fmtISA10(CppSlot* sVal)
    {
        fillSpace(sVal, 4);
    }

    internal unsafe static void fmtISA11(CppSlot* sVal)
    {
        fillSpace(sVal, 1);
    }

    internal unsafe static void fmtISA12(CppSlot* sVal)
    {
        fillSpace(sVal, 5);
    }

    internal unsafe static void fmtISA14(CppSlot* sVal)
    {
        fillSpace(sVal, 1);
    }

    internal unsafe static void startSTNum(CppSlot* sVal)
    {
        // Sets intSTNum back to 0 rather than advancing it.
        intSTNum = 0;
    }

    internal unsafe static void incrementBHTCount(CppSlot* sVal)
    {
        iBHTCount++;
    }

    internal unsafe static void clearUseReferNPIOnly(CppSlot* sVal)
    {
        useReferNPIonly = false;
    }

    internal unsafe static void savePreviousClaimPay(CppSlot* sVal)
    {
        // One call snapshots two values: the claim pay and the detail charge.
        dPreviousClaimPay = dClaimPay;
        dPreviousDetailCharge = dDetailCharge;
    }

    internal unsafe static void addTotDetailPay(CppSlot* sVal)
    {
        // Adds the current dDetailPaid to the running total, so calling it twice for one detail
        // counts that payment twice; 10.0 added to 25.5 gives 35.5.
        dTotDetailPay = dDetailPaid + dTotDetailPay;
    }

    internal unsafe static void turnPayToOff(CppSlot* sVal)
    {
        bIsPayTo = false;
    }

    internal unsafe static void incrementWCReq(CppSlot* sVal)
    {
        iCountWCReq++;
    }

    /// <summary>
    /// Returns true only when StringCompare returns 0 for the two strings.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsStringEqual(sbyte* psz1, CppSlot* str2)
    {
        return StringCompare(str2, psz1) == 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsNotSingleChar(CppSlot* str1, sbyte ch2)
    {
        // Returns false only for a one-character string equal to ch2: "A" with 'A' is false, "AB"
        // and "B" are true. An empty string stops at the length test, so GetCharAt is not called.
        if (GetLength((ElementBuffer*)str1) == 1 && GetCharAt((ElementBuffer*)str1, 0) == ch2)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Subtracts date from e and writes the span in days into h, with a status int at offset 8 of
    /// h; returns h.
    /// </summary>
    internal unsafe static COleDateTimeSpan* SubtractDates(COleDateTime* e, COleDateTimeSpan* h, COleDateTime* date)
    {
        double value = *(double*)e;
        double days;
        // Values above the threshold are used as they are; lower negative values have their
        // fraction mirrored around the whole-day part. Example: -1.25 has ceil -1 and fraction
        // -0.25, so days = -1 - (-0.25) = -0.75.
        if (value > -5.787037037037037E-06)
        {
            days = value;
        }
        else
        {
            double wholeDays = ceil(value);
            days = wholeDays - (value - wholeDays);
        }
        double otherValue = *(double*)date;
        double otherDays;
        if (otherValue > -5.787037037037037E-06)
        {
            otherDays = otherValue;
        }
        else
        {
            double otherWholeDays = ceil(otherValue);
            otherDays = otherWholeDays - (otherValue - otherWholeDays);
        }
        // The span and its status are both written into h; the status is cleared first so a value
        // from an earlier use of h never stays set.
        double span = (*(double*)h = days - otherDays);
        *(int*)((byte*)h + 8) = 0;
        // Spans beyond ±3615897 days set status 1, while the span value itself stays stored in h.
        if (span < -3615897.0 || span > 3615897.0)
        {
            *(int*)((byte*)h + 8) = 1;
        }
        return h;
    }

    internal unsafe static void ExchangeResultText(CProcessResult* e, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1001, (CppSlot*)((byte*)e + 148));
    }

    internal unsafe static AFX_MSGMAP* GetResultMessageMap(CProcessResult* e)
    {
        return GetResultThisMessageMap();
    }

    internal unsafe static void ExchangeResetTranFields(ResetTranID* e, CDataExchange* pDX)
    {
        // Control 1100 is bound as a window at offset 148 and as text at offset 384, and control
        // 1101 as a window at 264 and as text at 380; the window bindings come before the text
        // exchanges.
        DDX_Control(pDX, 1100, (CWnd*)((byte*)e + 148));
        DDX_Control(pDX, 1101, (CWnd*)((byte*)e + 264));
        DDX_Text(pDX, 1101, (CppSlot*)((byte*)e + 380));
        DDX_Text(pDX, 1100, (CppSlot*)((byte*)e + 384));
    }

    internal unsafe static AFX_MSGMAP* GetResetTranMessageMap(ResetTranID* e)
    {
        return GetResetTranThisMessageMap();
    }

    internal unsafe static void NoOpInitialize(ResetTranID* e)
    {
    }

    internal unsafe static int PreInitialize(ResetTranID* e)
    {
        return fno((CWnd*)e);
    }

    internal unsafe static int InitResetTranDialog(ResetTranID* e)
    {
        // BaseOnInitDialog runs first; then message 197 with wParam 9 is sent to the handle stored
        // 296 bytes into the dialog, inside the window member that starts at 264. Returns 1
        // whatever the send returns.
        BaseOnInitDialog((CDialog*)e);
        SendMessageA(*(int*)((byte*)e + 296), 197u, 9u, 0);
        return 1;
    }

    internal unsafe static int GetScrubMaxLength(ConfigParam.ScrubRules* e)
    {
        // Reads the int 60 bytes into ScrubRules; no range check is applied here.
        return *(int*)((byte*)e + 60);
    }

    internal unsafe static CRuntimeClass* GetRuntimeClass()
    {
        return fpp();
    }

    internal unsafe static AFX_MSGMAP* GetFolderDialogMessageMap(CSelectFolderDialog* e)
    {
        return GetFolderDialogThisMessageMap();
    }

    internal unsafe static void SetFolderPath(CSelectFolderDialog* e, sbyte* lpcstrPath)
    {
        CopyCString((CppSlot*)((byte*)e + 520), lpcstrPath);
    }

    internal unsafe static void RegisterExitHandler()
    {
        // Queues fdx with _atexit_m so it is called during exit processing.
        _atexit_m(&fdx);
    }

    /// <summary>
    /// Clears four parallel columns of 99 string slots each, 396 bytes (99×4) apart: column 1 at
    /// offset 8, column 2 at 404, column 3 at 800 and column 4 at 1196, so the columns end at byte
    /// 1591.
    /// </summary>
    internal unsafe static void ResetTaxIdTable(TaxIdTable* e)
    {
        ElementBuffer* column2 = (ElementBuffer*)((byte*)e + 404);
        uint remaining = 99u;
        while (true)
        {
            // Columns 1, 3 and 4 are found from column2 by fixed offsets, so one counter walks all
            // four columns in step.
            ElementBuffer* column1 = (ElementBuffer*)((byte*)column2 - 396);
            EmptyString(column1);
            FreeExtra(column1);
            EmptyString(column2);
            FreeExtra(column2);
            ElementBuffer* column3 = (ElementBuffer*)((byte*)column2 + 396);
            EmptyString(column3);
            FreeExtra(column3);
            ElementBuffer* column4 = (ElementBuffer*)((byte*)column2 + 792);
            EmptyString(column4);
            FreeExtra(column4);
            column2 = (ElementBuffer*)((byte*)column2 + 4);
            remaining--;
            if (remaining == 0)
            {
                break;
            }
        }
        *(int*)((byte*)e + 4) = 0;
        // The string at offset 0 is cleared last, after the count at offset 4 is zeroed.
        EmptyString((ElementBuffer*)e);
        FreeExtra((ElementBuffer*)e);
    }

    internal unsafe static void ExchangeTransmitControls(CTransmitConnection* e, CDataExchange* pDX)
    {
        // Eight members are attached as windows to dialog controls, with control 1008 bound to the
        // CApax member at offset 1004; only control 1005 exchanges text, into the string at offset
        // 1000.
        DDX_Control(pDX, 3, (CWnd*)((byte*)e + 188));
        DDX_Control(pDX, 4, (CWnd*)((byte*)e + 304));
        DDX_Control(pDX, 1010, (CWnd*)((byte*)e + 420));
        DDX_Control(pDX, 1011, (CWnd*)((byte*)e + 536));
        DDX_Control(pDX, 1002, (CWnd*)((byte*)e + 652));
        DDX_Control(pDX, 1003, (CWnd*)((byte*)e + 768));
        DDX_Control(pDX, 1004, (CWnd*)((byte*)e + 884));
        DDX_Text(pDX, 1005, (CppSlot*)((byte*)e + 1000));
        DDX_Control(pDX, 1008, (CWnd*)((byte*)e + 1004));
    }

    internal unsafe static AFX_MSGMAP* GetTransmitMessageMap(CTransmitConnection* e)
    {
        return GetTransmitThisMessageMap();
    }

    internal unsafe static int OnInitTransmitDialog(CTransmitConnection* e)
    {
        // After base initialization, shows the three strings at offsets 184, 176 and 180 in the
        // controls at 652, 768 and 884, then hands the first string and the ints at 172 and 168 to
        // the CApax member.
        BaseOnInitDialog((CDialog*)e);
        ElementBuffer* text = (ElementBuffer*)((byte*)e + 184);
        SetWindowText((CWnd*)((byte*)e + 652), GetCString(text));
        SetWindowText((CWnd*)((byte*)e + 768), GetCString((ElementBuffer*)((byte*)e + 176)));
        SetWindowText((CWnd*)((byte*)e + 884), GetCString((ElementBuffer*)((byte*)e + 180)));
        CApax* apax = (CApax*)((byte*)e + 1004);
        dnj(apax, GetCString(text));
        dnk(apax, *(int*)((byte*)e + 172));
        dni(apax, *(int*)((byte*)e + 168));
        // A dnh result of 8 enables the controls at 420, 188 and 304 and disables the one at 536;
        // any other result does the reverse.
        bool flag = dnh(apax) == 8;
        EnableWindow((CWnd*)((byte*)e + 536), !flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 420), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 188), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 304), flag ? 1 : 0);
        // dnn gets the same flag as the buttons, and dne(apax, 1) runs last; the method returns 1
        // whatever dnh reported.
        dnn(apax, flag ? 1 : 0);
        dne(apax, 1);
        return 1;
    }

    internal unsafe static void OnTransmitChanged(CTransmitConnection* e)
    {
        CApax* apax = (CApax*)((byte*)e + 1004);
        // The same four EnableWindow calls appear in OnInitTransmitDialog, OnTransmitToggle and
        // OnTransmitRefresh, so a change to which controls follow the flag must be made in all
        // four places.
        bool flag = dnh(apax) == 8;
        EnableWindow((CWnd*)((byte*)e + 536), !flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 420), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 188), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 304), flag ? 1 : 0);
        dnn(apax, flag ? 1 : 0);
        // After the buttons are set, dna, dno(apax, 1) and dmz run in that order.
        dna(apax);
        dno(apax, 1);
        dmz(apax);
    }

    internal unsafe static void OnTransmitToggle(CTransmitConnection* e)
    {
        CApax* apax = (CApax*)((byte*)e + 1004);
        bool flag = dnh(apax) == 8;
        EnableWindow((CWnd*)((byte*)e + 536), !flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 420), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 188), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 304), flag ? 1 : 0);
        // Uses the same enable rule as the other handlers, but dnn always gets 0 here instead of
        // the flag.
        dnn(apax, 0);
    }

    internal unsafe static void LoadTransmitData(CTransmitConnection* e)
    {
        CApax* apax = (CApax*)((byte*)e + 1004);
        // Passes the ints at 168 and 172 and the string at 184 in the reverse order of
        // OnInitTransmitDialog, then calls dmx and dnn(apax, 1); no button states change here.
        dni(apax, *(int*)((byte*)e + 168));
        dnk(apax, *(int*)((byte*)e + 172));
        dnj(apax, GetCString((ElementBuffer*)((byte*)e + 184)));
        dmx(apax);
        dnn(apax, 1);
    }

    internal unsafe static void OnTransmitRefresh(CTransmitConnection* e)
    {
        CApax* apax = (CApax*)((byte*)e + 1004);
        // dnd and dnn(apax, 0) run before dnh is read, so the flag reflects the control after
        // those calls; dnn is then set again from that flag.
        dnd(apax);
        dnn(apax, 0);
        bool flag = dnh(apax) == 8;
        EnableWindow((CWnd*)((byte*)e + 536), !flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 420), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 188), flag ? 1 : 0);
        EnableWindow((CWnd*)((byte*)e + 304), flag ? 1 : 0);
        dnn(apax, flag ? 1 : 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CanRunManagedInit()
    {
        // Returns true at once when __native_dllmain_reason is uint.MaxValue or
        // __native_vcclrit_reason is anything but uint.MaxValue. Otherwise only dllmain reasons 0
        // and 1 give false: reason 1 with vcclrit at MaxValue gives false, reason 2 gives true.
        if (__native_dllmain_reason == uint.MaxValue || __native_vcclrit_reason != uint.MaxValue)
        {
            return true;
        }
        return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }

    internal static void ThrowNestedLoadFailure(Exception innerException, Exception nestedException)
    {
        // Always throws; innerException is the original load failure and nestedException the one
        // raised while undoing it, which may be null.
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException(CrtImplementationDetails.ModuleLoadException.Nested, innerException, nestedException);
    }

    internal static void ThrowModuleLoadFailure(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }

    internal static void ThrowModuleLoadFailure(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }

    internal static void RegisterUninitializer(EventHandler handler)
    {
        // RegisterUnloadEvents uses this to attach OnProcessUnload to the ModuleUninitializer's
        // handlers.
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }

    [SecuritySafeCritical]
    internal unsafe static Guid ToGuid(_GUID* guid)
    {
        // Reads the 16-byte struct as a 32-bit value at 0, 16-bit values at 4 and 6, and single
        // bytes 8–15, in the order the Guid constructor takes them.
        return new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *(byte*)((byte*)guid + 8), *(byte*)((byte*)guid + 9), *(byte*)((byte*)guid + 10), *(byte*)((byte*)guid + 11), *(byte*)((byte*)guid + 12), *(byte*)((byte*)guid + 13), *(byte*)((byte*)guid + 14), *(byte*)((byte*)guid + 15));
    }

    [SecuritySafeCritical]
    internal unsafe static int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ShouldRunStartupCleanup()
    {
        // Two paths return true: ffh() with dli false, or ffi() with dlk false while native
        // startup is still uninitialized. RunExitCleanup clears dli and dlk, so after it both flag
        // tests pass.
        if ((ffh() && !dli) || (ffi() && !dlk && __native_startup_state == __enative_startup_state.__uninitialized))
        {
            return true;
        }
        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsInitialized()
    {
        return dlj;
    }

    internal static void ResetLevelField()
    {
        // Each reset helper from here to ResetProgressT sets one static to zero, false or
        // Uninitialized and does nothing else.
        dla = 0;
    }

    internal static void ResetCountField()
    {
        dkq = 0;
    }

    internal static void ClearFlagField()
    {
        dkv = false;
    }

    internal static void ResetProgressD()
    {
        dld = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetProgressY()
    {
        dky = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetProgressG()
    {
        dlg = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    internal static void ResetProgressT()
    {
        dkt = CrtImplementationDetails.Progress.State.Uninitialized;
    }

    [SecurityCritical]
    internal unsafe static void InitDefaultAppDomain(CrtImplementationDetails.LanguageSupport* e)
    {
        // The message is stored before ffl runs so that, if ffl throws, GetHandleMessage returns
        // text naming this step.
        SetHandleMessage((LoaderHandle*)e, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ffl();
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void RegisterUnloadEvents(CrtImplementationDetails.LanguageSupport* e)
    {
        SetHandleMessage((LoaderHandle*)e, "The C++ module failed to load during registration for the unload events.\n");
        // As above, the message names this step before OnProcessUnload is registered.
        RegisterUninitializer(new EventHandler(OnProcessUnload));
    }

    [SecurityCritical]
    internal static void RunAppExitCallback()
    {
        _app_exit_callback();
    }

    [SecurityCritical]
    internal unsafe static int RunExitCleanup(void* cookie)
    {
        // Runs the exit callback and clears dli and dlk on every call; dli is cleared right after
        // the callback and dlk only at the end, after the optional _cexit step.
        _exit_callback();
        dli = false;
        // _cexit and the startup-state reset happen only while dlo is set, and dlo is cleared
        // afterward, so a second call skips them.
        if (dlo)
        {
            _cexit();
            __native_startup_state = __enative_startup_state.__uninitialized;
            dlo = false;
        }
        dlk = false;
        return 0;
    }

    [SecurityCritical]
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnProcessUnload(object source, EventArgs arguments)
    {
        // Interlocked.Exchange lets only the first caller that finds dkq at 0 proceed; later calls
        // see 1 and return. Nothing happens while dla is 0.
        if (dla != 0 && Interlocked.Exchange(ref dkq, 1) == 0)
        {
            // dll drops by one per counted load; only the call that reaches zero runs fgc, and
            // only after RunAppExitCallback.
            bool lastLoad = Interlocked.Decrement(ref dll) == 0;
            RunAppExitCallback();
            if (lastLoad)
            {
                fgc();
            }
        }
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void ReleaseLoaderHandle(CrtImplementationDetails.LanguageSupport* e, Exception innerException)
    {
        // Undoes one counted load the same way OnProcessUnload does; any failure is rethrown
        // wrapped, with innerException kept as the original load failure.
        try
        {
            bool lastLoad = Interlocked.Decrement(ref dll) == 0;
            RunAppExitCallback();
            if (lastLoad)
            {
                fgc();
            }
        }
        catch (Exception nestedException)
        {
            ThrowNestedLoadFailure(innerException, nestedException);
        }
        catch
        {
            // This catch covers exceptions not derived from Exception; with no object to pass,
            // null goes in as the nested failure.
            ThrowNestedLoadFailure(innerException, null);
        }
    }

    [SecurityCritical]
    internal unsafe static CrtImplementationDetails.LanguageSupport* InitLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
    {
        // Allocates the GCHandle slot that SetHandleMessage and GetHandleMessage use;
        // DisposeLanguageSupport frees it.
        AllocHandleSlot((LoaderHandle*)e);
        return e;
    }

    [SecurityCritical]
    internal unsafe static void DisposeLanguageSupport(CrtImplementationDetails.LanguageSupport* e)
    {
        FreeHandleSlot((LoaderHandle*)e);
    }

    /// <summary>
    /// The counter dll is incremented inside an empty try's finally. counted is set in that same
    /// region, so the increment and counted cannot be separated by an asynchronous exception. Only
    /// a counted load is undone by ReleaseLoaderHandle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal unsafe static void StartNativeModule(CrtImplementationDetails.LanguageSupport* e)
    {
        // counted stays false if the failure comes before the increment, so the catch blocks undo
        // only a load that was counted.
        bool counted = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // Stored first so that a failure at any later point reports this text unless a later
            // step replaces it.
            SetHandleMessage((LoaderHandle*)e, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref dll);
                counted = true;
            }
            // ffz runs after the count is taken; if it throws, the catch below releases the count
            // and rethrows as a ModuleLoadException.
            ffz(e);
        }
        catch (Exception innerException)
        {
            if (counted)
            {
                ReleaseLoaderHandle(e, innerException);
            }
            // If ReleaseLoaderHandle throws, its nested exception propagates and this line is not
            // reached.
            ThrowModuleLoadFailure(GetHandleMessage((LoaderHandle*)e), innerException);
        }
        catch
        {
            if (counted)
            {
                ReleaseLoaderHandle(e, null);
            }
            ThrowModuleLoadFailure(GetHandleMessage((LoaderHandle*)e), null);
        }
    }

    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal unsafe static LoaderHandle* AllocHandleSlot(LoaderHandle* e)
    {
        // The handle starts with a null target until SetHandleMessage fills it. Its value is kept
        // as a 32-bit int in the first four bytes of e, which each reader here turns back into a
        // GCHandle through IntPtr.
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)e = (int)value.ToPointer();
        return e;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void FreeHandleSlot(LoaderHandle* e)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)e);
        // The slot is zeroed after Free, so a later read builds a GCHandle from zero and fails
        // with InvalidOperationException instead of reaching a freed handle.
        handle.Free();
        *(int*)e = 0;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static LoaderHandle* SetHandleMessage(LoaderHandle* e, string t)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)e);
        // Replaces the target, so the earlier message is no longer held by this handle.
        handle.Target = t;
        return e;
    }

    [SecuritySafeCritical]
    internal unsafe static string GetHandleMessage(LoaderHandle* e)
    {
        GCHandle handle = (GCHandle)new IntPtr(*(int*)e);
        // The string cast returns null while no message has been set.
        return (string)handle.Target;
    }

    /// <summary>
    /// Pops and destroys every node on the facet list, from newest to oldest. The list is left
    /// empty, so a second run does nothing. LockitDestructor runs only if Lockit was reached.
    /// </summary>
    internal unsafe static void RunAtExitNodes()
    {
        bool locked = false;
        int cookie = 0;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                // Lockit is taken inside the finally of an empty try, so it and locked are set
                // together even under an asynchronous exception.
                Lockit(cookie);
                locked = true;
            }
            while (dlt != null)
            {
                _Fac_node* node = dlt;
                // The head moves on through the next pointer in the node's first four bytes before
                // the node is destroyed, so dlt never refers to a destroyed node.
                dlt = (_Fac_node*)(*(int*)dlt);
                DestroyFacetNode(node, 1u);
            }
        }
        finally
        {
            if (locked)
            {
                LockitDestructor(cookie);
            }
        }
    }

    internal unsafe static void* DestroyFacetNode(_Fac_node* e, uint h)
    {
        FacNodeDestructor(e);
        // Bit 0 of h decides whether the node memory is released after FacNodeDestructor.
        // RunAtExitNodes always passes 1.
        if ((h & 1) != 0)
        {
            delete(e);
        }
        return e;
    }

    internal unsafe static void RegisterAppDomainExit()
    {
        // Queues RunAppDomainExit, which drains the facet list through RunAtExitNodes, with
        // _atexit_m_appdomain.
        _atexit_m_appdomain(&RunAppDomainExit);
    }

    internal static void RunAppDomainExit()
    {
        RunAtExitNodes();
    }

    internal unsafe static void AddFacetNode(locale.facet* e)
    {
        // Nodes are 8 bytes: the previous head at offset 0 and the facet at offset 4. Each new
        // node goes at the head, so RunAtExitNodes destroys the newest facet first.
        _Fac_node* node = (_Fac_node*)@new(8u);
        bool finished = false;
        _Fac_node* head;
        try
        {
            if (node != null)
            {
                *(int*)node = (int)dlt;
                *(int*)((byte*)node + 4) = (int)e;
                head = node;
            }
            else
            {
                head = null;
            }
            finished = true;
        }
        finally
        {
            // finished is set only after the node is filled in; if anything throws before that,
            // the finally frees the new node and dlt keeps its old value.
            if (!finished)
            {
                delete(node);
            }
        }
        dlt = head;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static ValueType GetStoredValue()
    {
        // A null dlx means nothing is stored and null is returned; otherwise the GCHandle built
        // from dlx is returned boxed as a ValueType, not its target.
        if (dlx != (void*)null)
        {
            IntPtr value = new IntPtr(dlx);
            return (ValueType)GCHandle.FromIntPtr(value);
        }
        return null;
    }

    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void SetStoredValue(object value)
    {
        // dlx is cleared before fgv is called, so GetStoredValue returns null from here until dlx
        // is set again.
        dlx = null;
        fgv(value);
    }
}
