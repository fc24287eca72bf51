/*
 * Calls Module1's native claim routines directly and checks them through raw memory. Most tests
 * write strings and ints at fixed byte offsets in blocks from Block, then read results back at the
 * same offsets. The comments' offsets are therefore the layout the called code must match.
 * Counters and totals are static fields of Module1 shared across calls, so the counter tests first
 * zero them with ResetCounters and then assert exact sums. Other tests cover ISA field padding,
 * comment stripping, character and string checks, date spans, HRESULT mapping, and copying and
 * resetting insurance, NPI and tax ID tables.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using ATL;
using Xunit;
using static Module1;
using static N;

// Claim totals, X12 envelope, character checks, dates, HRESULTs,
// insurance defaults, table resets.
[Collection("native")]
public unsafe class NativeClaimTests
{
    // Zeroes the claim run's counters and totals (iXxx / dXxx).
    private static void ResetCounters()
    {
        // Picks Module1's private static fields named i or d plus a capital letter, such as
        // iNbrClaims or dTotClaimCharge, and zeroes the int and double ones. Names like intSTNum,
        // bIsPayTo or useReferNPIonly do not match, so tests that depend on them set them
        // directly.
        foreach (FieldInfo f in typeof(Module1).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (f.Name.Length > 1 && (f.Name[0] == 'i' || f.Name[0] == 'd') && char.IsUpper(f.Name[1]))
            {
                if (f.FieldType == typeof(int)) f.SetValue(null, 0);
                if (f.FieldType == typeof(double)) f.SetValue(null, 0.0);
            }
        }
    }

    [Fact]
    public void ErrorThenReportTotalsEachTakeTheirClaim()
    {
        ResetCounters();
        incNumClaims(null);
        incNumClaims(null);
        incNumBills(null);
        iCritErr = 1; iMinErr = 2; iWarn = 1;
        iNbrPrimClaims = 2; dTotClaimCharge = 100.5; dTotPrimClaimCharge = 100.5;
        // Worked sums: two claims and one bill give 2 invalid claims and 1 invalid bill. One
        // critical plus two minor errors give 3, the one warning goes to the error-warning total,
        // and the 100.5 charge goes into both invalid totals. The per-claim counters then read
        // zero.
        addToErrTotal();
        Assert.Equal(new[] { 2, 1, 2, 3, 1 }, new[] { iTotInvalidClaims, iTotInvalidBills, iTotPrimInvalidClaims, iTotNbrErr, iTotErrWarn });
        Assert.Equal(new[] { 100.5, 100.5 }, new[] { dTotInvalidCharges, dTotPrimInvalidCharges });
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { iNbrClaims, iNbrBills, iCritErr, iWarn, iNbrPrimClaims });

        incNumClaims(null);
        iMajErr = 1; iWarn = 2; dTotClaimCharge = 40;
        // The second claim is valid: iTotNbrErr goes from 3 to 4 for its one major error and its
        // two warnings go to iTotRptWarn. iTotErrWarn, iTotInvalidClaims and dTotInvalidCharges
        // keep their earlier values.
        addToRptTotal();
        Assert.Equal(new[] { 1, 2, 1, 4, 2 }, new[] { iTotValidClaims, iTotRptWarn, iTotErrWarn, iTotNbrErr, iTotInvalidClaims });
        Assert.Equal(40.0, dTotValidCharges);
        Assert.Equal(100.5, dTotInvalidCharges);
    }

    [Fact]
    public void FmtIsa09PadsAThreeCharacterValueToSix()
    {
        CppSlot* s = Str("ABC");
        fmtISA09(s);
        Assert.Equal("ABC   ", Text(s));
    }

    [Theory]
    [InlineData("01", 2)]
    [InlineData("02", 10)]
    [InlineData("03", 2)]
    [InlineData("04", 10)]
    [InlineData("09", 6)]
    [InlineData("10", 4)]
    [InlineData("11", 1)]
    [InlineData("12", 5)]
    [InlineData("14", 1)]
    public void FmtIsaFieldsPadToWidthAndKeepLongerValues(string field, int width)
    {
        // Pointers to the static formatters let one theory cover each ISA field; any other field
        // string falls through to fmtISA14.
        delegate*<CppSlot*, void> fmt = field switch
        {
            "01" => &fmtISA01, "02" => &fmtISA02, "03" => &fmtISA03, "04" => &fmtISA04, "09" => &fmtISA09,
            "10" => &fmtISA10, "11" => &fmtISA11, "12" => &fmtISA12, _ => &fmtISA14,
        };
        CppSlot* empty = Str(""), longer = Str("ABCDEFGHIJK");
        fmt(empty);
        fmt(longer);
        // An empty value is padded with spaces to the field width. An 11-character value, longer
        // than every width here, comes back unchanged rather than cut.
        Assert.Equal(new string(' ', width), Text(empty));
        Assert.Equal("ABCDEFGHIJK", Text(longer));
    }

    [Fact]
    public void EnvelopeLevelAndSegmentCountersStep()
    {
        ResetCounters();
        incISALevel(null); incGSLevel(null); incGSLevel(null); decGSLevel(null);
        incSTLevel(null); incSTLevel(null); decSTLevel(null); decISALevel(null);
        incSECnt(null); incSECnt(null); incGECnt(null); incrementBHTCount(null); incrementWCReq(null);
        Assert.Equal(new[] { 0, 1, 1, 2, 1, 1, 1 }, new[] { iISALevel, iGSLevel, iSTLevel, iSECnt, iGECnt, iBHTCount, iCountWCReq });
        clearSECntAftrOutput(null); clearGECnt(null); resetSegCnt(null);
        intSTNum = 5; startSTNum(null);
        // resetSegCnt starts the segment count at 1, not 0, and startSTNum zeroes intSTNum, which
        // ResetCounters leaves alone.
        Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { iSECnt, iGECnt, iSegCnt, intSTNum });
        bIsPayTo = true; useReferNPIonly = true;
        turnPayToOff(null); clearUseReferNPIOnly(null);
        Assert.False(bIsPayTo || useReferNPIonly);
    }

    [Fact]
    public void SavedChargesAndPaysKeepThePreviousClaim()
    {
        ResetCounters();
        dClaimCharge = 12.5; dClaimPay = 3; dDetailCharge = 4; dDetailPaid = 2.25;
        savePreviousClaimCharge(null);
        savePreviousClaimPay(null);
        addTotDetailPay(null);
        addTotDetailPay(null);
        // Each addTotDetailPay adds the 2.25 detail paid, so two calls give 4.5; the other three
        // values carry the current 12.5, 3 and 4.
        Assert.Equal(new[] { 12.5, 3, 4, 4.5 }, new[] { dPreviousClaimCharge, dPreviousClaimPay, dPreviousDetailCharge, dTotDetailPay });
    }

    [Fact]
    public void CopySegmentCopiesHeaderAndAllRowsAsOwnStrings()
    {
        byte* src = Block(2744), dst = Block(2744);
        *(int*)src = 7; *(int*)(src + 4) = 5; Set(src + 8, "NM1"); *(int*)(src + 12) = 9;
        *(int*)(src + 16) = 3; Set(src + 20, "A");
        *(int*)(src + 16 + 30 * 88) = 4; Set(src + 2740, "Z");
        // The source fills the header, the first row at +16 and the block's last four bytes at
        // 2740, so the copy has to reach across all 2744 bytes.
        CopySegment((Segment*)dst, (Segment*)src);
        Assert.Equal(new[] { 7, 5, 9, 3, 4 }, new[] { I(dst, 0), I(dst, 4), I(dst, 12), I(dst, 16), I(dst, 16 + 30 * 88) });
        Assert.Equal(new[] { "NM1", "A", "Z" }, new[] { Text(dst + 8), Text(dst + 20), Text(dst + 2740) });
        // The int at 2740 differs while the text there matches, so the copy holds its own string
        // and not the source's.
        Assert.NotEqual(I(src, 2740), I(dst, 2740));
    }

    [Fact]
    public void NotCommentOnCommentTrailingCommentAndCode()
    {
        CppSlot* comment = Str("// a note"), trailing = Str("NM1*85 // billing"), code = Str("CLM*1");
        Assert.False(notComment(comment));
        Assert.True(notComment(trailing));
        // A trailing comment is cut at //, keeping the space before it, and the line still counts
        // as code.
        Assert.Equal("NM1*85 ", Text(trailing));
        Assert.True(notComment(code));
        Assert.Equal("CLM*1", Text(code));
    }

    [Theory]
    [InlineData("", false)]
    [InlineData("ab", false)]
    [InlineData(" \t// only a comment", false)]
    [InlineData("\t x", true)]
    public void NotCommentNeedsThreeCharsAndANonBlank(string line, bool expected)
    {
        Assert.Equal(expected, notComment(Str(line)));
    }

    [Theory]
    [InlineData('@', false, false, false)]
    [InlineData('A', true, true, false)]
    [InlineData('[', false, false, false)]
    [InlineData('`', false, false, false)]
    [InlineData('a', true, true, false)]
    [InlineData('{', false, false, false)]
    [InlineData('0', false, true, true)]
    [InlineData(':', false, false, false)]
    [InlineData('\u00C1', false, false, false)]
    public void CharacterClassesStopAtTheirBoundaries(char c, bool alpha, bool alphaNumeric, bool numeric)
    {
        // The cast keeps the low byte, so U+00C1 becomes a negative sbyte and falls outside every
        // class. The other rows sit just past the edges of A-Z, a-z and 0-9.
        sbyte ch = (sbyte)c;
        Assert.Equal(new[] { alpha, alphaNumeric, numeric }, new[] { IsAlpha(ch), IsAlphaNumeric(ch), IsNumeric(ch) });
    }

    [Theory]
    [InlineData("-", '-', true)]
    [InlineData("--", '-', false)]
    [InlineData("", '-', false)]
    [InlineData("X", '-', false)]
    public void SingleCharMatchesOnlyTheLoneCharacter(string text, char ch, bool expected)
    {
        CppSlot* s = Str(text);
        Assert.Equal(expected, IsSingleChar(s, (sbyte)ch));
        Assert.Equal(!expected, IsNotSingleChar(s, (sbyte)ch));
    }

    [Fact]
    public void CStringComparisonsFollowTheText()
    {
        CppSlot* a = Str("NM1"), b = Str("NM1"), c = Str("N3");
        Assert.True(IsStringEqual(a, b) && IsStringEqual(Ansi("NM1"), b) && IsStringNotEqual(a, c) && IsStringNotEqual(a, Ansi("NM")));
        // An empty string does not equal a single space, so the comparison does not trim.
        Assert.False(IsStringNotEqual(a, b) || IsStringEqual(a, c) || IsStringEqual(Str(""), Ansi(" ")));
    }

    [Fact]
    public void SubtractDatesGivesTheSpanAndMarksOneOutOfRange()
    {
        Assert.Equal((10.5, 0), Span(45000.75, 44990.25));
        Assert.Equal((4000000.0, 1), Span(3000000.0, -1000000.0));
    }

    private static (double, int) Span(double a, double b)
    {
        // The span block holds the double difference at +0 and a status int at +8. The status
        // starts at 9 so the test can see that SubtractDates wrote it.
        double* d1 = (double*)Block(8), d2 = (double*)Block(8);
        byte* span = Block(12);
        *d1 = a; *d2 = b;
        *(int*)(span + 8) = 9;
        SubtractDates((COleDateTime*)d1, (COleDateTimeSpan*)span, (COleDateTime*)d2);
        return (*(double*)span, I(span, 8));
    }

    /// <summary>
    /// Negative dates are read as whole days before the base plus a positive fraction, so -1.25
    /// counts as -0.75 and -2.5 as -1.5. That gives -0.75 - 0 = -0.75 and -0.75 - (-1.5) = 0.75,
    /// and the span is written even when the status is 1.
    /// </summary>
    [Theory]
    [InlineData(-1.25, 0.0, -0.75, 0)]
    [InlineData(-1.25, -2.5, 0.75, 0)]
    [InlineData(3615897.0, 0.0, 3615897.0, 0)]
    [InlineData(0.0, 3615898.0, -3615898.0, 1)]
    public void SubtractDatesFoldsNegativeDatesAndChecksTheRange(double a, double b, double span, int status)
    {
        Assert.Equal((span, status), Span(a, b));
    }

    [Fact]
    public void OffsetCursorAddsItsStepToTheStart()
    {
        byte* cursor = Block(24);
        InitOffsetCursor((OffsetCursor*)cursor, 100);
        // The offset is the start given to InitOffsetCursor plus the long step at +8, so 100
        // becomes 105 once the step is 5.
        Assert.Equal(100L, ComputeOffset((OffsetCursor*)cursor));
        *(long*)(cursor + 8) = 5;
        Assert.Equal(105L, ComputeOffset((OffsetCursor*)cursor));
    }

    [Fact]
    public void ToGuidReadsTheFieldsInGuidLayout()
    {
        byte* g = Block(16);
        for (int i = 0; i < 16; i++) g[i] = (byte)i;
        // Bytes 0-3, 4-5 and 6-7 are read as little-endian Data1, Data2 and Data3, and bytes 8-15
        // stay in order.
        Assert.Equal(new Guid("03020100-0504-0706-0809-0a0b0c0d0e0f"), ToGuid((_GUID*)g));
    }

    /// <summary>
    /// Win32 codes become 0x80070000 plus their low 16 bits, so 0x12345 maps to 0x80072345. Zero
    /// stays zero, and a value that is already a failure HRESULT passes through.
    /// </summary>
    [Theory]
    [InlineData(0u, 0)]
    [InlineData(5u, unchecked((int)0x80070005))]
    [InlineData(0x12345u, unchecked((int)0x80072345))]
    [InlineData(0x80004005u, unchecked((int)0x80004005))]
    public void ConvertToHResultMapsWin32CodesAndPassesHResults(uint error, int hr)
    {
        Assert.Equal(hr, ConvertToHResult(error));
    }

    [Theory]
    [InlineData(unchecked((int)0x80004005))]
    [InlineData(0)]
    [InlineData(unchecked((int)0x8007000E))]
    public void ThrowOnFailureAlwaysThrows(int hr)
    {
        Exception e = Record.Exception(() => ThrowOnFailure(hr));
        // E_OUTOFMEMORY surfaces as OutOfMemoryException; every other code here, zero included, is
        // thrown as a COMException carrying that code.
        if (hr == unchecked((int)0x8007000E)) Assert.IsType<OutOfMemoryException>(e);
        else Assert.Equal(hr, Assert.IsType<COMException>(e).ErrorCode);
    }

    // CCfgInsDefault: +4 name, +8 count, three columns of 999 slots from +12, 3996 apart.
    private static byte* InsDefault(string name, int count, string a, string b, string c)
    {
        // 12000 bytes is exactly 12 + 3 × 3996, and each 3996 is 999 slots of 4 bytes.
        byte* d = Block(12000);
        Set(d + 4, name);
        *(int*)(d + 8) = count;
        Set(d + 12, a); Set(d + 12 + 3996, b); Set(d + 12 + 7992, c);
        return d;
    }

    [Fact]
    public void AssignedInsuranceDefaultNoLongerDiffers()
    {
        byte* src = InsDefault("source", 1, "BCBS", "Y", "12");
        byte* dst = InsDefault("target", 0, "", "", "");
        Assert.True(InsuranceDefaultDiffers((CCfgInsDefault*)dst, (CCfgInsDefault*)src));
        AssignInsuranceDefault((CCfgInsDefault*)dst, (CCfgInsDefault*)src);
        Assert.False(InsuranceDefaultDiffers((CCfgInsDefault*)dst, (CCfgInsDefault*)src));
        Assert.Equal(1, GetInsuranceCount((CCfgInsDefault*)dst));
        // Assignment copies the count and the three columns but keeps the target's own name.
        Assert.Equal(new[] { "BCBS", "Y", "12", "target" }, new[] { Text(dst + 12), Text(dst + 4008), Text(dst + 8004), Text(dst + 4) });
    }

    [Theory]
    [InlineData(0)]
    [InlineData(3996)]
    [InlineData(7992)]
    public void InsDefaultsDifferInColumnsNotNameOrCount(int column)
    {
        byte* a = InsDefault("one", 1, "BCBS", "Y", "12"), b = InsDefault("two", 5, "BCBS", "Y", "12");
        Assert.False(InsuranceDefaultDiffers((CCfgInsDefault*)a, (CCfgInsDefault*)b));
        // The changed slot is the last one, index 998, of each column in turn. Differing names and
        // counts alone did not count as a difference.
        Set(b + 12 + column + 998 * 4, "last");
        Assert.True(InsuranceDefaultDiffers((CCfgInsDefault*)a, (CCfgInsDefault*)b));
    }

    [Fact]
    public void ClearInsuranceDefaultEmptiesEntriesCountAndName()
    {
        byte* d = InsDefault("name", 3, "A", "B", "C");
        Set(d + 12 + 7992 + 998 * 4, "last");
        ClearInsuranceDefault((CCfgInsDefault*)d);
        Assert.Equal(0, GetInsuranceCount((CCfgInsDefault*)d));
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { I(d, 4), I(d, 12), I(d, 4008), I(d, 8004), I(d, 8004 + 998 * 4) });
    }

    [Fact]
    public void InsDefaultsDialogRestoresItsSavedCopy()
    {
        // EditInsDefaults: current defaults at +156, saved copy at +12156, changed flag at +24992.
        byte* dlg = Block(25000);
        Set(dlg + 156 + 12, "AETNA");
        *(int*)(dlg + 156 + 8) = 1;
        dlg[24992] = 1;
        // Loading the dialog clears the changed flag and saves a copy of the current defaults,
        // which CopyInsDefaultsFromSaved later puts back over an edit.
        OnEditInsDefaultsLoad((EditInsDefaults*)dlg);
        Assert.Equal(0, dlg[24992]);
        Assert.Equal("AETNA", Text(dlg + 12156 + 12));
        Set(dlg + 156 + 12, "CIGNA");
        CopyInsDefaultsFromSaved((EditInsDefaults*)dlg);
        Assert.Equal("AETNA", Text(dlg + 156 + 12));
        Assert.False(InsuranceDefaultDiffers((CCfgInsDefault*)(dlg + 156), (CCfgInsDefault*)(dlg + 12156)));
    }

    // NoNpiTable: +4 count, +8 a string, 200 slots from +12 (to 812).
    [Fact]
    public void ResetNoNpiTableEmptiesItsSlotsCountAndName()
    {
        byte* t = Block(816);
        *(int*)(t + 4) = 2;
        Set(t + 8, "practice"); Set(t + 12, "1234"); Set(t + 12 + 199 * 4, "9999"); Set(t + 812, "after");
        ResetNoNpiTable((NoNpiTable*)t);
        // The last slot is 12 + 199 × 4 = 808; the string at 812, just past the table, must
        // survive the reset.
        Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { I(t, 4), I(t, 8), I(t, 12), I(t, 808) });
        Assert.Equal("after", Text(t + 812));
    }

    [Fact]
    public void ResetTaxIdTableEmptiesColumnsCountAndSlot()
    {
        // TaxIdTable: +0 a string, +4 count, four columns of 99 slots at +8, +404, +800, +1196.
        byte* t = Block(1600);
        Set(t, "first"); *(int*)(t + 4) = 4;
        // Each column is 99 slots of 4 bytes, 396 apart. The list holds every column's first slot
        // plus the last slot of the first and fourth columns.
        int[] slots = { 8, 404, 800, 1196, 8 + 98 * 4, 1196 + 98 * 4 };
        foreach (int s in slots) Set(t + s, "id");
        Set(t + 1592, "after");
        ResetTaxIdTable((TaxIdTable*)t);
        Assert.All(slots, s => Assert.Equal(0, I(t, s)));
        Assert.Equal(new[] { 0, 0 }, new[] { I(t, 0), I(t, 4) });
        Assert.Equal("after", Text(t + 1592));
    }

    [Fact]
    public void PracticeFlagClearsAndScrubMaxLengthReads()
    {
        byte* p = Block(64);
        *(int*)p = 7; *(int*)(p + 4) = 1; *(int*)(p + 60) = 35;
        // Only the int at +4 is cleared, and the 7 at +0 stays. Read as ScrubRules, the same block
        // gives the int at +60 as the maximum length.
        ClearPracticeFlag((ConfigPractice.CPractice*)p);
        Assert.Equal(new[] { 7, 0 }, new[] { I(p, 0), I(p, 4) });
        Assert.Equal(35, GetScrubMaxLength((ConfigParam.ScrubRules*)p));
    }
}
