/*
 * Exercises the native bill-file reader and two runtime string and stream types through raw memory
 * blocks, with each field placed by its byte offset. BillFile allocates a CBillFile-sized block
 * and can back its FILE slot with a temporary file. Read wraps ReadSegment. Row and FindId fill
 * the row table and the segment block that FindSegmentId compares. StdString and FileBuffer build
 * the other two types the same way. The class belongs to the "native" collection, whose tests run
 * one at a time because they share Module1's static state.
 */
using System.IO;
using ATL;
using Xunit;
using static Module1;
using static N;

// The bill file, and the std::string and file-buffer internals.
[Collection("native")]
public unsafe class NativeFileTests
{
    // CBillFile: +48 the FILE, +52/+56 counters, +60 row count, rows of 36 bytes from +64 (+0 id,
    // +4 segment name, +8 qualifier, +12.. key columns), keys at 10864..10884 and their saved
    // copies at 10888..10908, default id at 10912, saved position at 10916/10920.
    private static byte* BillFile(string content)
    {
        // 10924 bytes reach the end of the saved position at 10920, the last field in the layout
        // above.
        byte* bill = Block(10924);
        if (content != null)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            *(int*)(bill + 48) = (int)fopen(Ansi(path), Ansi("rb"));
            File.Delete(path);
        }
        return bill;
    }

    /// <summary>
    /// Returns ReadSegment's count with the text it copied. A negative count builds an empty
    /// string, so end-of-data reads as (-1, "").
    /// </summary>
    private static (int, string) Read(byte* bill, int max)
    {
        sbyte* buf = (sbyte*)Block(64);
        int n = ReadSegment((CBillFile*)bill, buf, max, 0);
        return (n, new string(buf, 0, n < 0 ? 0 : n));
    }

    [Fact]
    public void ReadSegmentReadsToEachTildeDroppingLineEnds()
    {
        byte* bill = BillFile("ISA*00~\r\nGS*HC~\r\n");
        // The CR LF after the first tilde belongs to neither segment. "ISA*00~" is 7 bytes, and
        // the next read starts at "GS".
        Assert.Equal((7, "ISA*00~"), Read(bill, 60));
        Assert.Equal((6, "GS*HC~"), Read(bill, 60));
        // Only the trailing CR LF is left, which yields no segment, so the count is -1.
        Assert.Equal(-1, Read(bill, 60).Item1);
    }

    [Fact]
    public void ReadSegmentStopsAtLimitAndLosesUnterminatedEnd()
    {
        byte* bill = BillFile("NM1*85~SE*2");
        Assert.Equal((3, "NM1"), Read(bill, 3));
        Assert.Equal((4, "*85~"), Read(bill, 60));
        sbyte* buf = (sbyte*)Block(64);
        // "SE*2" has no closing tilde, so the count is -1 even though its bytes were copied into
        // the buffer. A caller that goes by the count loses them.
        Assert.Equal(-1, ReadSegment((CBillFile*)bill, buf, 60, 0));
        Assert.Equal("SE*2", new string(buf));
    }

    private static void Row(byte* bill, int row, int id, params string[] columns)
    {
        // Rows are 36 bytes from +64, so row 2 starts at 136. Column i lands at +4 + 4i: column 0
        // is the segment name, column 1 the qualifier, the rest the key columns. The row count
        // becomes row + 1, so rows are added in ascending order for the last call to cover them
        // all.
        byte* r = bill + 64 + row * 36;
        *(int*)r = id;
        for (int i = 0; i < columns.Length; i++) Set(r + 4 + i * 4, columns[i]);
        *(int*)(bill + 60) = row + 1;
    }

    // Rows: 11 wants qualifier 85; 22 wants any non-empty key 5 ("X"); 33 takes any NM1.
    private static int FindId(string name, string qualifier, bool alternate, string key5)
    {
        byte* bill = BillFile(null);
        Row(bill, 0, 11, "NM1", "85", "-", "-", "-", "", "-", "-");
        Row(bill, 1, 22, "NM1", "-", "X", "-", "-", "", "-", "-");
        Row(bill, 2, 33, "NM1", "-", "-", "-", "-", "", "-", "-");
        *(int*)(bill + 10912) = 99;
        Set(bill + 10884, key5);
        // The segment block takes the name at +8, the alternate flag at +104, and the qualifier at
        // +108, or at +112 when the flag is set. FindSegmentId writes the chosen id back to +0.
        byte* seg = Block(2744);
        Set(seg + 8, name);
        *(int*)(seg + 104) = alternate ? 1 : 0;
        Set(seg + (alternate ? 112 : 108), qualifier);
        FindSegmentId((CBillFile*)bill, (Segment*)seg);
        return *(int*)seg;
    }

    [Fact]
    public void FindSegmentIdTakesTheFirstMatchingRowElseTheDefault()
    {
        Assert.Equal(11, FindId("NM1", "85", false, ""));
        // "IL" fails row 11's qualifier, and row 22 needs key 5 non-empty, so the all-wildcard row
        // 33 is the first match.
        Assert.Equal(33, FindId("NM1", "IL", false, ""));
        Assert.Equal(99, FindId("CLM", "85", false, ""));
    }

    [Theory]
    [InlineData("NM1", "IL", false, "A", 22)]
    [InlineData("NM1", "85", true, "", 11)]
    [InlineData("NM1", "85", false, "A", 11)]
    [InlineData("NM", "85", false, "A", 99)]
    public void FindSegmentIdWildcardsAndAlternateQualifier(string name, string qualifier, bool alternate, string key5, int id)
    {
        // With key 5 "A", row 22 matches before 33. In alternate mode the "85" at +112 still
        // selects row 11. Row 11 wins over 22 when both match, because rows are tried in order.
        // "NM" does not match "NM1" as a prefix, so only the default 99 remains.
        Assert.Equal(id, FindId(name, qualifier, alternate, key5));
    }

    // Columns after the qualifier: key 5, key 4, key 2, (+24 unused), key 3, key 0.
    [Theory]
    [InlineData(12, 10884)]
    [InlineData(16, 10880)]
    [InlineData(20, 10872)]
    [InlineData(28, 10876)]
    [InlineData(32, 10864)]
    public void FindSegmentIdKeyColumnsMatchTheirOwnKeys(int column, int key)
    {
        // Key k sits at 10864 + 4k: column 20 needs key 2 at 10872, and column 32 needs key 0 at
        // 10864.
        byte* bill = BillFile(null), seg = Block(2744);
        Row(bill, 0, 5, "REF", "-", "-", "-", "-", "-", "-", "-");
        Set(bill + 64 + column, "V");
        Set(seg + 8, "REF");
        FindSegmentId((CBillFile*)bill, (Segment*)seg);
        // With the key still unset the row does not match. The default slot at 10912 is not
        // written in this test, and the expected result is 0.
        Assert.Equal(0, *(int*)seg);
        Set(bill + key, "V");
        FindSegmentId((CBillFile*)bill, (Segment*)seg);
        Assert.Equal(5, *(int*)seg);
    }

    [Fact]
    public void RestorePositionBringsBackKeysCounterAndStreamOffset()
    {
        byte* bill = BillFile("ISA*00~GS*HC~");
        Set(bill + 10864, "K0"); Set(bill + 10884, "K5");
        SaveKeys((CBillFile*)bill);
        Set(bill + 10864, "new"); ClearKey5((CBillFile*)bill);
        *(int*)(bill + 52) = 7; *(int*)(bill + 10916) = 7;
        Read(bill, 60);
        Read(bill, 60);
        RestorePosition((CBillFile*)bill);
        Assert.Equal(new[] { "K0", "K5" }, new[] { Text(bill + 10864), Text(bill + 10884) });
        // "ISA*00~" is 7 bytes, so offset 7 is where "GS*HC~" begins. The final read below
        // succeeds only because RestorePosition moved the stream back there after two reads ran it
        // to its end.
        Assert.Equal(new[] { 7, 7, 7 }, new[] { I(bill, 56), I(bill, 10920), GetSavedPosition((CBillFile*)bill) });
        Assert.Equal((6, "GS*HC~"), Read(bill, 60));
    }

    [Fact]
    public void ResetBillFileClosesTheFileAndEmptiesItsState()
    {
        byte* bill = BillFile("ISA~");
        _iobuf* file = (_iobuf*)I(bill, 48);
        Assert.True(IsFileOpen((CBillFile*)bill));
        Set(bill + 32, "claims.txt"); Set(bill + 10908, "S5"); SetFlag((CBillFile*)bill);
        // Row 299 spans 10828..10863, the last row before the keys at 10864. Its "LAST" column at
        // +32 of the row lands at 10860, which the reset must zero.
        Row(bill, 299, 1, "NM1", "85", "-", "-", "-", "-", "-", "LAST");
        ResetBillFile((CBillFile*)bill);
        Assert.False(IsFileOpen((CBillFile*)bill));
        Assert.Equal(-1, fclose(file));
        Assert.Equal(new[] { 0, 0, 0, 0, 0 }, new[] { I(bill, 32), bill[28], I(bill, 10908), I(bill, 60), I(bill, 10860) });
        CloseFile((CBillFile*)bill);
        Assert.False(IsFileOpen((CBillFile*)bill));
    }

    // std::string: 16 inline bytes while the capacity at +20 is below 16, else a heap
    // pointer at +0; the length at +16.
    private static byte* StdString(string text)
    {
        byte* s = Block(24);
        ConstructString((BasicString*)s, Ansi(text));
        return s;
    }

    [Fact]
    public void StdStringShortAndLongFormsAndMove()
    {
        const string Long = "a string longer than 16";
        byte* s = StdString("short"), l = Block(24), moved = StdString("x");
        BasicString* bs = (BasicString*)s, bl = (BasicString*)l;
        Assert.Equal(new[] { 5, 15 }, new[] { I(s, 16), I(s, 20) });
        Assert.Equal("short", new string((sbyte*)s));
        ConstructString(bl);
        StringAssign(bl, Ansi(Long));
        Assert.Equal(Long, new string((sbyte*)I(l, 0)));
        Assert.True(I(l, 20) >= 16 && StringEqual(bl, Ansi(Long)) && !StringEqual(bs, bl));
        Assert.True(StringNotEqual((BasicString*)StdString("sho"), bs));
        StringAssign(bs, bs);
        Assert.True(StringEqual(bs, Ansi("short")));
        int heap = I(l, 0);
        Assign((BasicString*)moved, bl);
        // Assign takes over the heap pointer rather than copying it. It leaves the source as an
        // empty inline string: length 0, capacity 15, first byte 0.
        Assert.Equal(new[] { heap, 0, 15, 0 }, new[] { I(moved, 0), I(l, 16), I(l, 20), l[0] });
        Assert.True(StringEqual((BasicString*)moved, Ansi(Long)));
    }

    [Theory]
    [InlineData("short")]
    [InlineData("a string longer than sixteen")]
    public void StdStringEndAndInside(string text)
    {
        byte* s = StdString(text);
        int* begin = (int*)Block(4), end = (int*)Block(4);
        StringBegin((BasicString*)s, (std.StringIterator*)begin);
        StringEnd((BasicString*)s, (std.StringIterator*)end);
        Assert.Equal(text.Length, *end - *begin);
        Assert.True(IsInside((BasicString*)s, (sbyte*)*begin));
        Assert.True(IsInside((BasicString*)s, (sbyte*)*end - 1));
        // The end pointer is one past the last character and counts as outside, as does null.
        Assert.False(IsInside((BasicString*)s, (sbyte*)*end));
        Assert.False(IsInside((BasicString*)s, null));
        TidyString((BasicString*)s);
        Assert.Equal(new[] { 0, 15 }, new[] { I(s, 16), I(s, 20) });
    }

    [Theory]
    [InlineData("a", "b", -1)]
    [InlineData("ab", "ab", 0)]
    [InlineData("\u00E9", "z", 1)]
    [InlineData("z", "\u0080", -1)]
    public void CompareCharsOrdersBytesUnsigned(string left, string right, int expected)
    {
        // Ansi stores each character as a signed byte, so 0xE9 and 0x80 are negative as sbyte.
        // CompareChars still ranks them above 'z', comparing as unsigned bytes over the length of
        // the left text.
        Assert.Equal(expected, CompareChars(Ansi(left), Ansi(right), (uint)left.Length));
    }

    // FileBuffer: the streambuf's pointers from +8, +60/+64 the saved get area, +68 the
    // converter, +72 the put-back slot, +80 open flag, +84 the FILE.
    private static byte* FileBuffer(_iobuf* file)
    {
        byte* fb = Block(88);
        InitFileBuffer((std.FileBuffer*)fb, file, file == null ? std.FileBuffer._Initfl._Newfl : std.FileBuffer._Initfl._Openfl);
        return fb;
    }

    [Fact]
    public void PutBackFailureStepsBackInsideTheGetArea()
    {
        byte* fb = FileBuffer(null);
        sbyte* data = Ansi("abcd");
        SetG((std.StreamBuffer*)fb, data, data + 2, data + 4);
        // The byte just before the next pointer is 'b', so putting 'b' back only steps the pointer
        // back to data + 1.
        Assert.Equal('b', PutBackFailure((std.FileBuffer*)fb, 'b'));
        Assert.True(GPtr((std.StreamBuffer*)fb) == data + 1);
        Assert.Equal(-1, PutBackFailure((std.FileBuffer*)fb, 'x'));
        // Putting back -1 with room still steps back and returns 0. At the start of the get area
        // there is nothing left to step over, so the next call fails.
        Assert.Equal(0, PutBackFailure((std.FileBuffer*)fb, -1));
        Assert.True(GPtr((std.StreamBuffer*)fb) == data);
        Assert.Equal(-1, PutBackFailure((std.FileBuffer*)fb, -1));
    }

    [Fact]
    public void PutBackFailureUsesUngetcThenTheOneByteSlot()
    {
        byte* bill = BillFile("xyz");
        _iobuf* file = (_iobuf*)I(bill, 48);
        byte* fb = FileBuffer(file);
        Assert.Equal(1, fb[80]);
        // The first put-back goes to the FILE through ungetc, which is why fgetc later returns
        // 'Q'. The second is kept in the one-byte slot at +72, where the get pointer then points.
        Assert.Equal('Q', PutBackFailure((std.FileBuffer*)fb, 'Q'));
        Assert.Equal('R', PutBackFailure((std.FileBuffer*)fb, 'R'));
        Assert.Equal('R', (char)fb[72]);
        Assert.True(GPtr((std.StreamBuffer*)fb) == (sbyte*)(fb + 72));
        Assert.Equal(-1, PutBackFailure((std.FileBuffer*)fb, 'S'));
        Assert.Equal('Q', fgetc(file));
        ResetBack((std.FileBuffer*)fb);
        Assert.True(EBack((std.StreamBuffer*)fb) == null);
        Assert.True(CloseFileBuffer((std.FileBuffer*)fb) == (std.FileBuffer*)fb);
        Assert.Equal(new[] { 0, 0 }, new[] { I(fb, 84), (int)fb[80] });
        Assert.True(CloseFileBuffer((std.FileBuffer*)fb) == null);
    }

    [Fact]
    public void PutBackFailureWithAConverterSkipsUngetc()
    {
        byte* bill = BillFile("xyz");
        _iobuf* file = (_iobuf*)I(bill, 48);
        byte* fb = FileBuffer(file);
        *(int*)(fb + 68) = 1;
        Assert.Equal('Q', PutBackFailure((std.FileBuffer*)fb, 'Q'));
        Assert.Equal('Q', (char)fb[72]);
        Assert.Equal('x', fgetc(file));
        Assert.True(SetBuffer((std.FileBuffer*)FileBuffer(null), null, 0) == null);
        CloseFileBuffer((std.FileBuffer*)fb);
    }
}
