/*
 * Static helpers that work on raw object pointers at fixed byte offsets. They cover six areas:
 * dialog and window shims, a bill-file reader, a file stream buffer over a C `FILE`, a string with
 * an inline buffer, an in-place cell editor, and a table of insurance defaults. The bill-file
 * helpers share one block of state: an open stream at offset 48, six key strings at 10864–10884
 * with backups at 10888–10908, a table of 36-byte segment records counted at offset 60, and a
 * saved stream position at 10916. `RestorePosition` depends on `SaveKeys` having filled those
 * backups. `FindSegmentId` matches a segment against the live keys.
 */
using ATL;
/// \file ConfigParam.cs
internal partial class Module1
{
    internal static unsafe void AboutDoDataExchange(CAboutClaimMaster* pthis, CDataExchange* pDX)
    {
        // Binds the control with ID 1001 to the string member at offset 148, in whichever
        // direction `pDX` is exchanging.
        DDX_Text(pDX, 1001, (CppSlot*)((byte*)pthis + 148));
    }

    internal static unsafe AFX_MSGMAP* AboutGetMessageMap(CAboutClaimMaster* pthis)
    {
        return GetAboutThisMessageMap();
    }

    internal static unsafe int CreateDialog(CDialog* pthis, uint nIDTemplate, CWnd* pParentWnd)
    {
        // The template ID is narrowed to 16 bits before the call, so IDs above 65535 lose their
        // high bits.
        return CreateDialog(pthis, (ushort)nIDTemplate, pParentWnd);
    }

    internal static unsafe void EnableControl(CWnd* pthis)
    {
        // The first argument is the window handle stored at offset 32 of the window object;
        // passing 1 enables the window and 0 disables it.
        EnableWindow(*(int*)((byte*)pthis + 32), 1);
    }

    internal static unsafe void DisableControl(CWnd* pthis)
    {
        EnableWindow(*(int*)((byte*)pthis + 32), 0);
    }

    internal static unsafe void DumpObject(CObject* pthis, CDumpContext* dc)
    {
    }

    internal static unsafe void AssertValidObject(CObject* pthis)
    {
    }

    internal static unsafe void SerializeObject(CObject* pthis, CArchive* ar)
    {
    }

    internal static unsafe void WndDoDataExchange(CWnd* pthis, CDataExchange* pDX)
    {
    }

    internal static unsafe void DestroyApax(CApax* pthis)
    {
        WndDestructor((CWnd*)pthis);
    }

    internal static unsafe CRuntimeClass* GetApaxRuntimeClass()
    {
        return GetWndRuntimeClass();
    }

    internal static unsafe void ApaxInvoke18(CApax* pthis)
    {
        // Calls the dispatch member 18 with flag 1, which is the automation method-call flag, with
        // return type 0 and no parameters. The other `ApaxInvoke` helpers differ only in the
        // member ID.
        InvokeHelper((CWnd*)pthis, 18, 1, 0, 0, 0);
    }

    internal static unsafe void ApaxInvoke25(CApax* pthis)
    {
        InvokeHelper((CWnd*)pthis, 25, 1, 0, 0, 0);
    }

    internal static unsafe void ApaxInvoke29(CApax* pthis)
    {
        InvokeHelper((CWnd*)pthis, 29, 1, 0, 0, 0);
    }

    internal static unsafe void ApaxInvoke41(CApax* pthis)
    {
        InvokeHelper((CWnd*)pthis, 41, 1, 0, 0, 0);
    }

    internal static unsafe void ApaxInvoke42(CApax* pthis)
    {
        InvokeHelper((CWnd*)pthis, 42, 1, 0, 0, 0);
    }

    internal static unsafe void DestroyOleFont(COleFont* pthis)
    {
        DispatchDriverDestructor((COleDispatchDriver*)pthis);
    }

    internal static unsafe void FreeObject(void* p)
    {
        @delete(p);
    }

    internal static unsafe bool IsFileOpen(CBillFile* pthis)
    {
        // A stream pointer is stored at offset 48; any nonzero value counts as an open file.
        return *(int*)((byte*)pthis + 48) != 0;
    }

    internal static unsafe void ResetBillFile(CBillFile* pthis)
    {
        // Empties and shrinks the string at offset 32, then drops the configuration pointer at 36
        // and empties the string at 44.
        ElementBuffer* fileName = (ElementBuffer*)((byte*)pthis + 32);
        EmptyString(fileName);
        FreeExtra(fileName);
        *(int*)((byte*)pthis + 36) = 0;
        EmptyString((ElementBuffer*)((byte*)pthis + 44));
        // The file is closed before the counters at 52 and 56 are zeroed. `CloseFile` itself
        // checks the handle, so this test only skips a redundant call.
        if (IsFileOpen(pthis))
        {
            CloseFile(pthis);
        }
        *(int*)((byte*)pthis + 52) = 0;
        *(int*)((byte*)pthis + 56) = 0;
        // Offsets 10864 through 10908 in steps of 4 cover 12 strings: the six live keys and their
        // six backups, so (10908−10864)/4+1 = 12.
        for (int offset = 10864; offset <= 10908; offset += 4)
        {
            EmptyString((ElementBuffer*)((byte*)pthis + offset));
        }
        *(int*)((byte*)pthis + 10916) = 0;
        *(int*)((byte*)pthis + 10920) = 0;
        // After the saved position at 10916 and the current position at 10920 are zeroed, the
        // records are reset. The strings at 8–24 are then emptied, and the flag at 28 that
        // `SetFlag` sets is cleared.
        ResetRecords(pthis);
        EmptyString((ElementBuffer*)((byte*)pthis + 16));
        EmptyString((ElementBuffer*)((byte*)pthis + 20));
        EmptyString((ElementBuffer*)((byte*)pthis + 24));
        *(sbyte*)((byte*)pthis + 28) = 0;
        EmptyString((ElementBuffer*)((byte*)pthis + 8));
        EmptyString((ElementBuffer*)((byte*)pthis + 12));
    }

    internal static unsafe void SetConfigParam(CBillFile* pthis, ConfigParam.CCfgParam* pCfg)
    {
        *(int*)((byte*)pthis + 36) = (int)pCfg;
    }

    internal static unsafe void SetInsuranceDefault(CBillFile* pthis, CCfgInsDefault* pInsDef)
    {
        *(int*)((byte*)pthis + 40) = (int)pInsDef;
    }

    internal static unsafe void CloseFile(CBillFile* pthis)
    {
        if (IsFileOpen(pthis))
        {
            // The handle is zeroed after closing even when the file was not open, so calling this
            // twice is harmless.
            fclose((_iobuf*)*(int*)((byte*)pthis + 48));
        }
        *(int*)((byte*)pthis + 48) = 0;
    }

    internal static unsafe void FindSegmentId(CBillFile* pthis, Segment* S)
    {
        // Scans the segment table linearly. Each record is 36 bytes: an ID at offset 64 within the
        // file object, followed by pattern strings. The first record whose every pattern matches
        // supplies the ID, which is written into the first int of `S`.
        int index = 0;
        bool found = false;
        // A nonzero flag at `S`+104 selects the alternate qualifier string at `S`+112 instead of
        // the one at `S`+108.
        int altIndex = *(int*)((byte*)S + 104) != 0 ? 1 : 0;
        // `p_DocTail` points 12 bytes into the current record: −12 is the ID, −8 the segment name,
        // −4 the qualifier, and 0, 4, 8, 16 and 20 are key patterns.
        byte* p_DocTail = (byte*)pthis + 76;

        while (index < *(int*)((byte*)pthis + 60) && !found)
        {
            // Each key pattern matches in one of three ways: '-' matches anything, 'X' matches any
            // non-empty key, and otherwise the pattern must equal the key. For example, the record
            // field 'X' with key 5 (offset 10884) set to "A1" matches, but with key 5 empty it
            // does not.
            if (IsStringEqual((CppSlot*)(p_DocTail - 8), (CppSlot*)((byte*)S + 8))
                && (IsSingleChar((CppSlot*)(p_DocTail - 4), (sbyte)'-')
                    || IsStringEqual((CppSlot*)(p_DocTail - 4), (CppSlot*)((byte*)S + 108 + altIndex * 4)))
                && (IsSingleChar((CppSlot*)p_DocTail, (sbyte)'-')
                    || IsStringEqual((CppSlot*)p_DocTail, (CppSlot*)((byte*)pthis + 10884))
                    || (IsSingleChar((CppSlot*)p_DocTail, (sbyte)'X') && !IsEmptyString((ElementBuffer*)((byte*)pthis + 10884))))
                && (IsSingleChar((CppSlot*)(p_DocTail + 4), (sbyte)'-')
                    || IsStringEqual((CppSlot*)(p_DocTail + 4), (CppSlot*)((byte*)pthis + 10880))
                    || (IsSingleChar((CppSlot*)(p_DocTail + 4), (sbyte)'X') && !IsEmptyString((ElementBuffer*)((byte*)pthis + 10880))))
                && (IsSingleChar((CppSlot*)(p_DocTail + 8), (sbyte)'-')
                    || IsStringEqual((CppSlot*)(p_DocTail + 8), (CppSlot*)((byte*)pthis + 10872))
                    || (IsSingleChar((CppSlot*)(p_DocTail + 8), (sbyte)'X') && !IsEmptyString((ElementBuffer*)((byte*)pthis + 10872))))
                && (IsSingleChar((CppSlot*)(p_DocTail + 16), (sbyte)'-')
                    || IsStringEqual((CppSlot*)(p_DocTail + 16), (CppSlot*)((byte*)pthis + 10876))
                    || (IsSingleChar((CppSlot*)(p_DocTail + 16), (sbyte)'X') && !IsEmptyString((ElementBuffer*)((byte*)pthis + 10876))))
                && (IsSingleChar((CppSlot*)(p_DocTail + 20), (sbyte)'-')
                    || IsStringEqual((CppSlot*)(p_DocTail + 20), (CppSlot*)((byte*)pthis + 10864))
                    || (IsSingleChar((CppSlot*)(p_DocTail + 20), (sbyte)'X') && !IsEmptyString((ElementBuffer*)((byte*)pthis + 10864)))))
            {
                *(int*)S = *(int*)(p_DocTail - 12);
                // Setting `found` ends the loop, so when several records match, the earliest one
                // wins.
                found = true;
            }
            ++index;
            // Advances to the next 36-byte record.
            p_DocTail += 36;
        }

        // When no record matches, or the table count at 60 is zero or negative, the default ID
        // stored at 10912 is used.
        if (!found)
        {
            *(int*)S = *(int*)((byte*)pthis + 10912);
        }
    }

    internal static unsafe void ClearKey5(CBillFile* pthis)
    {
        ElementBuffer* key = (ElementBuffer*)((byte*)pthis + 10884);
        // Each `ClearKey` helper empties one live key and releases its extra capacity; the backups
        // at 10888–10908 are left untouched.
        EmptyString(key);
        FreeExtra(key);
    }

    internal static unsafe void ClearKey4(CBillFile* pthis)
    {
        ElementBuffer* key = (ElementBuffer*)((byte*)pthis + 10880);
        EmptyString(key);
        FreeExtra(key);
    }

    internal static unsafe void ClearKey2(CBillFile* pthis)
    {
        ElementBuffer* key = (ElementBuffer*)((byte*)pthis + 10872);
        EmptyString(key);
        FreeExtra(key);
    }

    internal static unsafe void ClearKey1(CBillFile* pthis)
    {
        ElementBuffer* key = (ElementBuffer*)((byte*)pthis + 10868);
        EmptyString(key);
        FreeExtra(key);
    }

    internal static unsafe void ClearKey3(CBillFile* pthis)
    {
        ElementBuffer* key = (ElementBuffer*)((byte*)pthis + 10876);
        EmptyString(key);
        FreeExtra(key);
    }

    internal static unsafe void ClearKey0(CBillFile* pthis)
    {
        ElementBuffer* key = (ElementBuffer*)((byte*)pthis + 10864);
        EmptyString(key);
        FreeExtra(key);
    }

    internal static unsafe void SaveKeys(CBillFile* pthis)
    {
        // Copies each live key into its backup slot, which sits 24 bytes higher; `RestoreKeys`
        // copies in the opposite direction.
        CopyCString((CppSlot*)((byte*)pthis + 10888), (CppSlot*)((byte*)pthis + 10864));
        CopyCString((CppSlot*)((byte*)pthis + 10892), (CppSlot*)((byte*)pthis + 10868));
        CopyCString((CppSlot*)((byte*)pthis + 10896), (CppSlot*)((byte*)pthis + 10872));
        CopyCString((CppSlot*)((byte*)pthis + 10900), (CppSlot*)((byte*)pthis + 10876));
        CopyCString((CppSlot*)((byte*)pthis + 10904), (CppSlot*)((byte*)pthis + 10880));
        CopyCString((CppSlot*)((byte*)pthis + 10908), (CppSlot*)((byte*)pthis + 10884));
    }

    internal static unsafe void RestoreKeys(CBillFile* pthis)
    {
        CopyCString((CppSlot*)((byte*)pthis + 10864), (CppSlot*)((byte*)pthis + 10888));
        CopyCString((CppSlot*)((byte*)pthis + 10868), (CppSlot*)((byte*)pthis + 10892));
        CopyCString((CppSlot*)((byte*)pthis + 10872), (CppSlot*)((byte*)pthis + 10896));
        CopyCString((CppSlot*)((byte*)pthis + 10876), (CppSlot*)((byte*)pthis + 10900));
        CopyCString((CppSlot*)((byte*)pthis + 10880), (CppSlot*)((byte*)pthis + 10904));
        CopyCString((CppSlot*)((byte*)pthis + 10884), (CppSlot*)((byte*)pthis + 10908));
    }

    internal static unsafe int ReadSegment(CBillFile* pthis, sbyte* inBuf, int iMaxChar, int fFileType)
    {
        // Reads one segment into `inBuf`. It stops at end of file, at `iMaxChar` stored
        // characters, or after storing a '~' (126). Carriage returns and line feeds are skipped
        // and do not count toward the limit. No terminating zero is written, so the returned count
        // is the only length.
        int count = 0;
        // The space character is a start value that differs from '~', so the loop runs at least
        // once.
        sbyte ch = 32;
        _iobuf* file = (_iobuf*)*(int*)((byte*)pthis + 48);
        if (ferror(file) == 0)
        {
            while (feof(file) == 0 && count < iMaxChar && ch != 126)
            {
                // The result of `fgetc` is narrowed to a signed byte. The `feof` and `ferror`
                // checks, not the byte value, detect end of file.
                ch = (sbyte)fgetc(file);
                if (ferror(file) == 0 && feof(file) == 0 && ch != 13 && ch != 10)
                {
                    inBuf[count] = ch;
                    count++;
                }
                if (ferror(file) != 0)
                {
                    break;
                }
            }
        }
        // -1 is returned on a stream error or once end of file has been hit. For example, for the
        // input "AB~" the call returns 3 because `feof` is not yet set after reading '~'. For "AB"
        // with no '~', the third read hits end of file and the call returns -1 even though 2
        // characters were stored.
        if (ferror(file) == 0 && feof(file) == 0)
        {
            return count;
        }
        return -1;
    }

    internal static unsafe void RestorePosition(CBillFile* pthis)
    {
        // Restores the keys from their backups and copies the counter at 52 into 56. It then makes
        // the saved offset at 10916 current and seeks to it from the file start (origin 0 is
        // `SEEK_SET`).
        RestoreKeys(pthis);
        *(int*)((byte*)pthis + 56) = *(int*)((byte*)pthis + 52);
        int position = *(int*)((byte*)pthis + 10916);
        *(int*)((byte*)pthis + 10920) = position;
        fseek((_iobuf*)*(int*)((byte*)pthis + 48), position, 0);
    }

    internal static unsafe int GetSavedPosition(CBillFile* pthis)
    {
        return *(int*)((byte*)pthis + 10916);
    }

    internal static unsafe void SetFlag(CBillFile* pthis)
    {
        *(sbyte*)((byte*)pthis + 28) = 1;
    }

    internal static unsafe bool IsStringEqual(CppSlot* str1, CppSlot* str2)
    {
        // The comparison is exact and case-sensitive, the same as `StringCompare` returning zero.
        return StringCompare(str1, GetCString((ElementBuffer*)str2)) == 0;
    }

    internal static unsafe bool IsStringEqual(CppSlot* str1, sbyte* psz2)
    {
        return StringCompare(str1, psz2) == 0;
    }

    internal static unsafe bool IsStringNotEqual(CppSlot* str1, CppSlot* str2)
    {
        return StringCompare(str1, GetCString((ElementBuffer*)str2)) != 0;
    }

    internal static unsafe bool IsStringNotEqual(CppSlot* str1, sbyte* psz2)
    {
        return StringCompare(str1, psz2) != 0;
    }

    internal static unsafe bool IsSingleChar(CppSlot* str1, sbyte ch2)
    {
        // True only for a string of exactly one character equal to `ch2`; "--" or "" never matches
        // '-'.
        return GetLength((ElementBuffer*)str1) == 1 && GetCharAt((ElementBuffer*)str1, 0) == ch2;
    }

    internal static unsafe void LockStream(std.FileBuffer* pthis)
    {
        // The C stream pointer of the file buffer lives at offset 84. When it is null, locking and
        // unlocking are skipped.
        _iobuf* file = (_iobuf*)*(int*)((byte*)pthis + 84);
        if (file != null)
        {
            _lock_file(file);
        }
    }

    internal static unsafe void UnlockStream(std.FileBuffer* pthis)
    {
        _iobuf* file = (_iobuf*)*(int*)((byte*)pthis + 84);
        if (file != null)
        {
            _unlock_file(file);
        }
    }

    internal static unsafe int PutBackFailure(std.FileBuffer* pthis, int _Meta)
    {
        // Puts `_Meta` back into the input. It first tries stepping the get pointer back one
        // character in the current buffer, which works when `_Meta` is -1 (EOF) or equals the
        // previous byte. In that case EOF yields 0 and any other value yields `_Meta`.
        std.StreamBuffer* buffer = (std.StreamBuffer*)pthis;
        if (GPtr(buffer) != null && EBack(buffer) < GPtr(buffer))
        {
            if (_Meta == -1 || (byte)*(GPtr(buffer) - 1) == _Meta)
            {
                GDec(buffer);
                return _Meta == -1 ? 0 : _Meta;
            }
        }

        _iobuf* file = (_iobuf*)*(int*)((byte*)pthis + 84);
        if (file != null && _Meta != -1)
        {
            // With no converter at offset 68, the character is pushed back into the C stream with
            // `ungetc`. Otherwise, or if `ungetc` fails, the one-byte slot at 72 is used, unless
            // the get area already sits on that slot.
            if (*(int*)((byte*)pthis + 68) == 0 && ungetc((byte)_Meta, file) != -1)
            {
                return _Meta;
            }
            sbyte* putBack = (sbyte*)((byte*)pthis + 72);
            if (GPtr(buffer) != putBack)
            {
                *putBack = (sbyte)_Meta;
                SetBack(pthis);
                return _Meta;
            }
        }
        // -1 reports failure: there is no file, EOF is put back with no room in the buffer, or the
        // put-back slot is already in use.
        return -1;
    }

    internal static unsafe std.StreamBuffer* SetBuffer(std.FileBuffer* pthis, sbyte* _Buffer, long _Count)
    {
        _iobuf* file = (_iobuf*)*(int*)((byte*)pthis + 84);
        if (file != null)
        {
            // A null buffer with a zero count selects mode 4 (`_IONBF`, unbuffered); any other
            // combination selects mode 0 (`_IOFBF`, fully buffered).
            int mode = _Buffer == null && _Count == 0L ? 4 : 0;
            if (setvbuf(file, _Buffer, mode, (uint)_Count) == 0)
            {
                // After `setvbuf` succeeds, the pointers are rebound to the stream's new buffer
                // and the buffer is marked as opened by this object.
                InitFileBuffer(pthis, (_iobuf*)*(int*)((byte*)pthis + 84), std.FileBuffer._Initfl._Openfl);
                return (std.StreamBuffer*)pthis;
            }
        }
        return null;
    }

    internal static unsafe void InitConversion(std.FileBuffer* pthis, std.locale* _Loc)
    {
        std.CodeConverter* converter = UseCodecvtFacet(_Loc);
        // When the locale needs no conversion, offset 68 stays zero, which lets `PutBackFailure`
        // use `ungetc` directly. Otherwise the converter is stored and the buffer pointers are
        // reset.
        if (AlwaysNoconv((std.codecvt_base*)converter))
        {
            *(int*)((byte*)pthis + 68) = 0;
        }
        else
        {
            *(int*)((byte*)pthis + 68) = (int)converter;
            InitStreamBuffer((std.StreamBuffer*)pthis);
        }
    }

    internal static unsafe std.FileBuffer* CloseFileBuffer(std.FileBuffer* pthis)
    {
        std.FileBuffer* result = pthis;
        _iobuf* file = (_iobuf*)*(int*)((byte*)pthis + 84);
        // Returns null when there was no file, or when finishing pending output or `fclose` fails.
        // The state below is reset in every case, so the object is closed afterward even on
        // failure.
        if (file == null)
        {
            result = null;
        }
        else
        {
            // `EndWrite` runs before `fclose` while the stream is still open.
            if (!EndWrite(pthis))
            {
                result = null;
            }
            if (fclose(file) != 0)
            {
                result = null;
            }
        }
        *(sbyte*)((byte*)pthis + 80) = 0;
        *(sbyte*)((byte*)pthis + 73) = 0;
        InitStreamBuffer((std.StreamBuffer*)pthis);
        *(int*)((byte*)pthis + 84) = 0;
        *(int*)((byte*)pthis + 76) = InitialState;
        *(int*)((byte*)pthis + 68) = 0;
        return result;
    }

    internal static unsafe void InitFileBuffer(std.FileBuffer* pthis, _iobuf* _File, std.FileBuffer._Initfl _Which)
    {
        *(sbyte*)((byte*)pthis + 80) = (sbyte)(_Which == std.FileBuffer._Initfl._Openfl ? 1 : 0);
        *(sbyte*)((byte*)pthis + 73) = 0;
        InitStreamBuffer((std.StreamBuffer*)pthis);
        if (_File != null)
        {
            // The standard C runtime `FILE` holds its current pointer at 0, its count at 4 and its
            // base at 8. Binding both the get and put areas to these fields makes the stream
            // buffer read and write directly in the C runtime's own buffer.
            sbyte** basePointer = (sbyte**)((byte*)_File + 8);
            int* count = (int*)((byte*)_File + 4);
            InitStreamBuffer((std.StreamBuffer*)pthis, basePointer, (sbyte**)_File, count, basePointer, (sbyte**)_File, count);
        }
        *(int*)((byte*)pthis + 84) = (int)_File;
        *(int*)((byte*)pthis + 76) = InitialState;
        *(int*)((byte*)pthis + 68) = 0;
    }

    internal static unsafe void ResetBack(std.FileBuffer* pthis)
    {
        // Applies only while reading from the put-back slot. It restores the saved begin pointer
        // and places both the next and end pointers at the saved end, so the old buffer reads as
        // consumed.
        if (EBack((std.StreamBuffer*)pthis) == (sbyte*)((byte*)pthis + 72))
        {
            sbyte* end = (sbyte*)*(int*)((byte*)pthis + 64);
            SetG((std.StreamBuffer*)pthis, (sbyte*)*(int*)((byte*)pthis + 60), end, end);
        }
    }

    internal static unsafe void SetBack(std.FileBuffer* pthis)
    {
        sbyte* putBack = (sbyte*)((byte*)pthis + 72);
        // The original get area (begin at 60, end at 64) is saved only when it is not already the
        // put-back slot; otherwise the saved values would be overwritten with the slot itself.
        if (EBack((std.StreamBuffer*)pthis) != putBack)
        {
            *(int*)((byte*)pthis + 60) = (int)EBack((std.StreamBuffer*)pthis);
            *(int*)((byte*)pthis + 64) = (int)EGPtr((std.StreamBuffer*)pthis);
        }
        // Makes the get area the single byte at 72, ending at 73.
        SetG((std.StreamBuffer*)pthis, putBack, putBack, (sbyte*)((byte*)pthis + 73));
    }

    internal static unsafe BasicString* ConstructString(BasicString* pthis)
    {
        *(int*)((byte*)pthis + 20) = 15;
        *(int*)((byte*)pthis + 16) = 0;
        *(sbyte*)pthis = 0;
        return pthis;
    }

    internal static unsafe std.StringIterator* StringBegin(BasicString* pthis, std.StringIterator* result)
    {
        sbyte* data;
        // A capacity of 16 or more means the text is on the heap and offset 0 holds its pointer;
        // below 16, the text is stored inline at offset 0.
        if (16u <= (uint)*(int*)((byte*)pthis + 20))
        {
            data = (sbyte*)*(int*)pthis;
        }
        else
        {
            data = (sbyte*)pthis;
        }
        *(int*)result = (int)data;
        return result;
    }

    internal static unsafe void TidyString(BasicString* pthis)
    {
        // Only heap storage is freed; afterward the string is back to the empty inline state.
        if (16u <= (uint)*(int*)((byte*)pthis + 20))
        {
            @delete((void*)*(int*)pthis);
        }
        *(int*)((byte*)pthis + 20) = 15;
        *(int*)((byte*)pthis + 16) = 0;
        *(sbyte*)pthis = 0;
    }

    internal static unsafe void RegisterFacet(std.locale.facet* pthis)
    {
        AddFacetNode(pthis);
    }

    internal static unsafe void EmptyBoolStruct(std._Bool_struct* pthis)
    {
    }

    internal static unsafe AFX_MSGMAP* CellEditGetMessageMap(CCellEdit* pthis)
    {
        return GetCellEditThisMessageMap();
    }

    internal static unsafe void CellEditKillFocus(CCellEdit* pthis, CWnd* pNewWnd)
    {
        if (pNewWnd != null)
        {
            // The parent is looked up once here and again for the post below. The message is
            // posted only when focus moves to a window other than the parent.
            CWnd* parent = WndFromHandle(GetParent(*(int*)((byte*)pthis + 32)));
            if (*(int*)((byte*)pNewWnd + 32) != *(int*)((byte*)parent + 32))
            {
                // Posts key-down (256) with code 13 (Enter) to the parent, so the parent handles
                // losing focus the same as pressing Enter.
                PostMessageA(*(int*)((byte*)WndFromHandle(GetParent(*(int*)((byte*)pthis + 32))) + 32), 256u, 13u, 0);
            }
        }
        DefaultHandler((CWnd*)pthis);
    }

    internal static unsafe uint CellEditGetDlgCode(CCellEdit* pthis)
    {
        // 133 is 0x85: `DLGC_WANTARROWS`, `DLGC_WANTALLKEYS` and `DLGC_WANTCHARS`. The dialog
        // therefore passes Enter, arrows and characters to the editor instead of using them
        // itself.
        return 133u;
    }

    internal static unsafe void CellEditChar(CCellEdit* pthis, uint nChar, uint nRepCnt, uint nFlags)
    {
        // Enter is forwarded to the parent as a posted key-down, then still receives default
        // handling.
        if (nChar == 13u)
        {
            PostMessageA(*(int*)((byte*)WndFromHandle(GetParent(*(int*)((byte*)pthis + 32))) + 32), 256u, 13u, 0);
        }
        DefaultHandler((CWnd*)pthis);
    }

    internal static unsafe int CellEditPreTranslateMessage(CCellEdit* pthis, tagMSG* pMsg)
    {
        uint message = (uint)*(int*)((byte*)pMsg + 4);
        // The unsigned subtraction accepts only 256 and 257 (key-down and key-up). Any smaller
        // message wraps to a large value and is rejected.
        if (message - 256u <= 1u)
        {
            uint key = (uint)*(int*)((byte*)pMsg + 8);
            // Likewise, this accepts key codes 35 to 40: End, Home and the four arrows. They are
            // sent straight to the editor and reported as handled, so the parent never translates
            // them.
            if (key - 35u <= 5u)
            {
                SendMessageA(*(int*)((byte*)pthis + 32), message, key, *(int*)((byte*)pMsg + 12));
                return 1;
            }
        }
        return BasePreTranslateMessage((CWnd*)pthis, pMsg);
    }

    internal static unsafe void ClearInsuranceDefault(CCfgInsDefault* pthis)
    {
        // The object holds three parallel arrays of 999 string slots, 4 bytes each. They start at
        // offsets 12, 4008 and 8004 (3996 = 999×4 apart). The loop walks all three with one index.
        byte* entry = (byte*)pthis + 12;
        for (int index = 0; index < 999; index++)
        {
            EmptyString((ElementBuffer*)entry);
            FreeExtra((ElementBuffer*)entry);
            EmptyString((ElementBuffer*)(entry + 7992));
            FreeExtra((ElementBuffer*)(entry + 7992));
            EmptyString((ElementBuffer*)(entry + 3996));
            FreeExtra((ElementBuffer*)(entry + 3996));
            entry += 4;
        }
        *(int*)((byte*)pthis + 8) = 0;
        ElementBuffer* name = (ElementBuffer*)((byte*)pthis + 4);
        EmptyString(name);
        FreeExtra(name);
    }

    internal static unsafe CCfgInsDefault* AssignInsuranceDefault(CCfgInsDefault* pthis, CCfgInsDefault* CCfg)
    {
        byte* target = (byte*)pthis + 12;
        byte* source = (byte*)CCfg + 12;
        for (int index = 0; index < 999; index++)
        {
            // Each target slot is emptied and shrunk before the source is copied in. The count at
            // 8 is copied after the loop.
            EmptyString((ElementBuffer*)target);
            FreeExtra((ElementBuffer*)target);
            EmptyString((ElementBuffer*)(target + 7992));
            FreeExtra((ElementBuffer*)(target + 7992));
            EmptyString((ElementBuffer*)(target + 3996));
            FreeExtra((ElementBuffer*)(target + 3996));
            CopyCString((CppSlot*)(target + 7992), (CppSlot*)(source + 7992));
            CopyCString((CppSlot*)(target + 3996), (CppSlot*)(source + 3996));
            CopyCString((CppSlot*)target, (CppSlot*)source);
            target += 4;
            source += 4;
        }
        *(int*)((byte*)pthis + 8) = *(int*)((byte*)CCfg + 8);
        return pthis;
    }

    internal static unsafe bool InsuranceDefaultDiffers(CCfgInsDefault* pthis, CCfgInsDefault* CCfg)
    {
        byte* own = (byte*)pthis + 12;
        byte* other = (byte*)CCfg + 12;
        for (int index = 0; index < 999; index++)
        {
            // Returns true at the first index where any of the three strings differs. The count at
            // 8 is not part of the comparison.
            if (StringCompare((CppSlot*)(other + 3996), GetCString((ElementBuffer*)(own + 3996))) != 0
                || StringCompare((CppSlot*)other, GetCString((ElementBuffer*)own)) != 0
                || StringCompare((CppSlot*)(other + 7992), GetCString((ElementBuffer*)(own + 7992))) != 0)
            {
                return true;
            }
            own += 4;
            other += 4;
        }
        return false;
    }

    internal static unsafe int GetInsuranceCount(CCfgInsDefault* pthis)
    {
        return *(int*)((byte*)pthis + 8);
    }

    internal static unsafe BasicString* StringAssign(BasicString* pthis, BasicString* _Right)
    {
        return Assign(pthis, _Right);
    }

    internal static unsafe BasicString* StringAssign(BasicString* pthis, sbyte* _Ptr)
    {
        // Measures the zero-terminated input by hand. For example, "abc" gives `end − _Ptr` = 3,
        // and 3 characters are assigned.
        sbyte* end = _Ptr;
        while (*end != 0)
        {
            end++;
        }
        int length = (int)(end - _Ptr);
        return Assign(pthis, _Ptr, (uint)length);
    }

    internal static unsafe bool StringNotEqual(BasicString* _Left, BasicString* _Right)
    {
        sbyte* data;
        uint length = (uint)*(int*)((byte*)_Right + 16);
        if (16u <= (uint)*(int*)((byte*)_Right + 20))
        {
            data = (sbyte*)*(int*)_Right;
        }
        else
        {
            data = (sbyte*)_Right;
        }
        // Compares the whole of `_Left` with the whole of `_Right`, reading `_Right`'s text from
        // the inline buffer or the heap depending on its capacity.
        return CompareRange(_Left, 0u, (uint)*(int*)((byte*)_Left + 16), data, length) != 0;
    }

    internal static unsafe std.StringIterator* StringEnd(BasicString* pthis, std.StringIterator* result)
    {
        sbyte* data;
        if (16u <= (uint)*(int*)((byte*)pthis + 20))
        {
            data = (sbyte*)*(int*)pthis;
        }
        else
        {
            data = (sbyte*)pthis;
        }
        *(int*)result = (int)(data + *(int*)((byte*)pthis + 16));
        return result;
    }

    internal static unsafe bool IsInside(BasicString* pthis, sbyte* _Ptr)
    {
        if (_Ptr != null)
        {
            sbyte* data;
            uint capacity = (uint)*(int*)((byte*)pthis + 20);
            if (16u <= capacity)
            {
                data = (sbyte*)*(int*)pthis;
            }
            else
            {
                data = (sbyte*)pthis;
            }
            // Accepts a pointer inside [data, data + length); a pointer to the terminator or
            // beyond returns false.
            if (_Ptr >= data && data + *(int*)((byte*)pthis + 16) > _Ptr)
            {
                return true;
            }
        }
        return false;
    }

    internal static unsafe BasicString* ConstructString(BasicString* pthis, sbyte* _Ptr)
    {
        *(int*)((byte*)pthis + 20) = 15;
        *(int*)((byte*)pthis + 16) = 0;
        *(sbyte*)pthis = 0;
        sbyte* end = _Ptr;
        while (*end != 0)
        {
            end++;
        }
        int length = (int)(end - _Ptr);
        // The string is first set to the empty inline state, so `Assign` starts from a valid
        // object.
        Assign(pthis, _Ptr, (uint)length);
        return pthis;
    }

    internal static unsafe BasicString* Assign(BasicString* pthis, BasicString* _Right)
    {
        // This is a move: self-assignment is skipped, because `TidyString` would otherwise free
        // the text before it is read.
        if (pthis != _Right)
        {
            TidyString(pthis);
            if ((uint)*(int*)((byte*)_Right + 20) < 16u)
            {
                // Short text is copied inline, including its terminator. For example, "abc" with
                // capacity 15 copies 4 bytes and ends with length 3 and capacity 15.
                memmove((void*)pthis, (void*)_Right, (uint)(*(int*)((byte*)_Right + 16) + 1));
            }
            else
            {
                *(int*)pthis = *(int*)_Right;
                *(int*)_Right = 0;
            }
            *(int*)((byte*)pthis + 16) = *(int*)((byte*)_Right + 16);
            *(int*)((byte*)pthis + 20) = *(int*)((byte*)_Right + 20);
            *(int*)((byte*)_Right + 20) = 15;
            *(int*)((byte*)_Right + 16) = 0;
            *(sbyte*)_Right = 0;
        }
        return pthis;
    }

    internal static unsafe bool StringEqual(BasicString* _Left, BasicString* _Right)
    {
        sbyte* data;
        uint length = (uint)*(int*)((byte*)_Right + 16);
        if (16u <= (uint)*(int*)((byte*)_Right + 20))
        {
            data = (sbyte*)*(int*)_Right;
        }
        else
        {
            data = (sbyte*)_Right;
        }
        return CompareRange(_Left, 0u, (uint)*(int*)((byte*)_Left + 16), data, length) == 0;
    }

    internal static unsafe int CompareChars(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        for (uint index = 0; index < _Count; index++)
        {
            // Bytes are compared unsigned. For example, 0x80 against 0x41 gives 128 > 65 and
            // returns 1, so high characters sort after ASCII ones.
            byte left = (byte)_First1[index];
            byte right = (byte)_First2[index];
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
        }
        return 0;
    }

    internal static unsafe bool StringEqual(BasicString* _Left, sbyte* _Right)
    {
        // Measures the zero-terminated right side, then requires the entire left string to compare
        // equal to those bytes.
        sbyte* end = _Right;
        while (*end != 0)
        {
            end++;
        }
        int length = (int)(end - _Right);
        return CompareRange(_Left, 0u, (uint)*(int*)((byte*)_Left + 16), _Right, (uint)length) == 0;
    }
}
