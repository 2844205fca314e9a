using System;
using System.Runtime.InteropServices;


internal partial class Module1
{
    // 함수: chc
    // 용도: HRESULT 리턴값이 정상적인지 확인하고 비정상일 경우 예외를 발생합니다.
    internal static void chc(int hr)
    {
        // Any negative HRESULT has its severity bit set and counts as a failure. Zero and positive
        // success codes such as S_FALSE pass through without an error.
        if (hr < 0)
            _com_issue_error(hr);
    }

    // 함수: chd
    // 용도: 다른 _bstr_t의 데이터를 공유하고 참조 개수를 증가합니다.
    internal static unsafe _bstr_t* chd(_bstr_t* e, _bstr_t* s)
    {
        *(int*)e = *(int*)s;
        // chj runs after the copy, so a null source leaves e null and adds no reference.
        chj(e);
        return e;
    }

    // 함수: che
    // 용도: _bstr_t가 가진 데이터를 해제합니다.
    internal static unsafe void che(_bstr_t* e)
    {
        // chk zeroes the pointer after releasing it, so calling che twice releases only once.
        chk(e);
    }

    // 함수: chf
    // 용도: _bstr_t의 BSTR을 반환합니다. 데이터가 없으면 null을 반환합니다.
    internal static unsafe char* chf(_bstr_t* e)
    {
        int p;
        // A null data pointer stands for an empty string, and the result is null rather than a
        // pointer to an empty BSTR.
        if (0 != *(int*)e)
            p = *(int*)cho((_bstr_t.Data_t*)(*(int*)e));
        else
            p = 0;
        char* h = (char*)p;
        return h;
    }

    // 함수: chg
    // 용도: _bstr_t의 BSTR을 반환합니다. 데이터가 없으면 null을 반환합니다.
    internal static unsafe char* chg(_bstr_t* e)
    {
        int p;
        // This does the same as chf. Both read the BSTR stored at the start of Data_t.
        if (0 != *(int*)e)
            p = *(int*)cho((_bstr_t.Data_t*)(*(int*)e));
        else
            p = 0;
        char* h = (char*)p;
        return h;
    }

    // 함수: chj
    // 용도: 데이터가 있으면 참조 개수를 증가합니다.
    internal static unsafe void chj(_bstr_t* e)
    {
        if (0 != *(int*)e)
            chm((_bstr_t.Data_t*)(*(int*)e));
    }

    // 함수: chk
    // 용도: 데이터가 있으면 참조 개수를 감소하고 데이터 포인터를 비웁니다.
    internal static unsafe void chk(_bstr_t* e)
    {
        if (0 != *(int*)e)
        {
            // chn may delete the Data_t. The pointer is cleared right after so that e never refers
            // to freed memory.
            chn((_bstr_t.Data_t*)(*(int*)e));
            *(int*)e = 0;
        }
    }

    // 함수: cie
    // 용도: _bstr_t::Data_t 개체의 내용을 해제하고, 플래그의 첫 비트가 설정되어 있으면 메모리를 삭제합니다.
    internal static unsafe void* cie(_bstr_t.Data_t* e, uint h)
    {
        // The contents (the BSTR and the cached narrow copy) are freed before the object itself,
        // because chr still reads the object's fields.
        chr(e);
        // Bit 0 of h decides whether the memory is also freed. With h = 0 only the contents are
        // released, for objects whose storage the caller owns.
        if (0u != (h & 1u))
            delete((void*)e);
        // The original address is returned even when it has been deleted, so the caller must not
        // dereference it.
        void* p = (void*)e;
        return p;
    }

    // 함수: chl
    // 용도: 문자열 s를 복사한 BSTR로 _bstr_t::Data_t를 초기 설정합니다.
    internal static unsafe _bstr_t.Data_t* chl(_bstr_t.Data_t* e, char* s)
    {
        // 변환된 문자열 포인터를 0으로 설정
        *(int*)((nint)e + 4) = 0;

        // 참조 개수를 1로 설정
        *(int*)((nint)e + 8) = 1;

        // BSTR을 할당합니다.
        *(int*)e = SysAllocString(s);

        // 할당에 실패하면 예외를 발생합니다.
        if (0 == *(int*)e && null != s)
            _com_issue_error(-2147024882);
        // A null s gives a null BSTR with no error. The exception is raised only when a non-null
        // string could not be allocated, with E_OUTOFMEMORY.
        _bstr_t.Data_t* h = e;
        return h;
    }

    // 함수: chl
    // 용도: _bstr_t::Data_t를 초기 설정합니다. fCopy가 TRUE이고 bstr이 null이 아니면 복사본을 만들고, 그렇지 않으면 bstr을 바로 사용합니다.
    internal static unsafe _bstr_t.Data_t* chl(_bstr_t.Data_t* e, char* bstr, [MarshalAs(UnmanagedType.U1)] bool fCopy)
    {
        // 변환된 문자열 포인터를 0으로 설정
        *(int*)((nint)e + 4) = 0;

        // 참조 개수를 1로 설정
        *(int*)((nint)e + 8) = 1;
        // bstr이 null이 아니고 fCopy가 true인 경우에만 bstr을 복제합니다.
        if (fCopy && null != bstr)
        {
            *(int*)e = SysAllocStringByteLen((sbyte*)bstr, SysStringByteLen(bstr));
            // 할당에 실패하면 예외를 발생합니다.
            if (0 == *(int*)e)
                _com_issue_error(-2147024882);
        }
        else
            *(int*)e = (int)bstr;
        // When fCopy is false the Data_t takes over bstr. chs later frees it with SysFreeString,
        // so the caller must not free it as well.
        _bstr_t.Data_t* h = e;
        return h;
    }

    // 함수: chm
    // 용도: 내부 참조 개수가 증가합니다.
    internal static unsafe uint chm(_bstr_t.Data_t* e)
    {
        // The returned count is read again after the increment, not taken from
        // InterlockedIncrement.
        InterlockedIncrement((int*)((nint)e + 8));
        uint h = (uint)(*(int*)((nint)e + 8));
        return h;
    }

    // 함수: chn
    // 용도: 내부 참조 개수가 감소합니다. 카운트가 0이 되면 개체를 삭제합니다.
    internal static unsafe uint chn(_bstr_t.Data_t* e)
    {
        // The count at offset 8 starts at 1 in chl. The value returned is the count after the
        // decrement.
        uint p = (uint)InterlockedDecrement((int*)((nint)e + 8));
        uint h;
        // 내부 참조 개수가 0인 경우 개체를 삭제합니다.
        if (0u == p)
        {
            // At zero references, cie with flag 1 frees the BSTR, the cached copy and the Data_t
            // itself. e must not be used after this.
            _bstr_t.Data_t* s = e;

            void* t;
            if (null != s)
                t = cie(s, 1u);
            else
                t = null;
        }
        // The result is the decremented count, not a pointer, so it stays valid after the object
        // is deleted.
        h = p;
        return h;
    }

    // 함수: cho
    // 용도: _bstr_t::Data_t에 저장된 BSTR에 대한 포인터를 반환합니다.
    internal static unsafe char** cho(_bstr_t.Data_t* e)
    {
        char** h;
        h = (char**)e;
        return h;
    }

    // 함수: chp
    // 용도: BSTR을 변환한 문자열을 반환합니다. 아직 변환되지 않았으면 변환하여 저장합니다.
    internal static unsafe sbyte* chp(_bstr_t.Data_t* e)
    {
        // The narrow conversion is made only once, on first request, and cached at offset 4. Later
        // calls return the same pointer until chs frees it.
        if (0 == *(int*)((nint)e + 4))
            *(int*)((nint)e + 4) = dsz(*(int*)e);
        sbyte* h = (sbyte*)(*(int*)((nint)e + 4));
        return h;
    }

    // 함수: chq
    // 용도: new 연산자로 sz바이트의 메모리를 할당합니다.
    internal static unsafe void* chq(uint sz)
    {
        void* e = @new(sz);
        return e;
    }

    // 함수: chr
    // 용도: chs를 호출하여 Data_t의 내용을 해제합니다.
    internal static unsafe void chr(_bstr_t.Data_t* e)
    {
        _bstr_t.Data_t* eData;
        eData = e;
        chs(eData);
    }

    // 함수: chs
    // 용도: _bstr_t::Data_t가 가진 BSTR과 변환된 문자열을 해제합니다.
    internal static unsafe void chs(_bstr_t.Data_t* e)
    {
        // Each member is freed only if it is set, so a Data_t whose BSTR was null, or that was
        // never converted, is also handled.
        if (0 != *(int*)e)
            SysFreeString(*(int*)e);
        if (0 != *(int*)((nint)e + 4))
        {
            dsy(*(int*)((nint)e + 4));
        }
    }

    // 함수: cht
    // 용도: 지정된 개체의 초기 설정을 구현합니다.
    internal static unsafe _variant_t* cht(_variant_t* e)
    {
        VariantInit((tagVARIANT*)e);
        return e;
    }

    // 함수: cht
    // 용도: VARIANT를 초기 설정하고 varSrc를 복사합니다.
    internal static unsafe _variant_t* cht(_variant_t* e, tagVARIANT* varSrc)
    {
        // VariantInit comes before VariantCopy because VariantCopy clears the destination first,
        // and the raw memory in e is not yet a valid VARIANT.
        VariantInit((tagVARIANT*)e);
        chc(VariantCopy((tagVARIANT*)e, varSrc));
        return e;
    }

    // 함수: cht
    // 용도: VARIANT를 초기 설정하고 다른 _variant_t를 복사합니다.
    internal static unsafe _variant_t* cht(_variant_t* e, _variant_t* varSrc)
    {
        VariantInit((tagVARIANT*)e);
        chc(VariantCopy((tagVARIANT*)e, (tagVARIANT*)varSrc));
        return e;
    }

    // 함수: cht
    // 용도: fCopy가 TRUE인 경우 데이터의 사본이 만들어집니다. 그렇지 않으면 데이터를 옮기고 varSrc는 VT_EMPTY 유형으로 설정됩니다.
    internal static unsafe _variant_t* cht(_variant_t* e, tagVARIANT* varSrc, [MarshalAs(UnmanagedType.U1)] bool fCopy)
    {
        if (fCopy)
        {
            VariantInit((tagVARIANT*)e);
            chc(VariantCopy((tagVARIANT*)e, varSrc));
        }
        else
        {
            // The move copies the whole 16-byte VARIANT. Setting the source's vt to 0 (VT_EMPTY)
            // means that only e owns any BSTR or interface inside it.
            memcpy_s((void*)e, 16u, (void*)varSrc, 16u);
            *(short*)varSrc = 0;
        }
        return e;
    }

    // 함수: cht
    // 용도: lSrc에서 Variant를 구현합니다. vtSrc가 VT_BOOL, VT_ERROR 또는 VT_I4가 아니면 예외를 발생합니다.
    internal static unsafe _variant_t* cht(_variant_t* e, int lSrc, ushort vtSrc)
    {
        // 3 is VT_I4, 10 is VT_ERROR and 11 is VT_BOOL. Any other type raises E_INVALIDARG.
        switch (vtSrc)
        {
            case 3:
            case 10:
            case 11:
                break;
            default:
                // The return after the error is only reached if _com_issue_error comes back. In
                // that case e is left unset.
                _com_issue_error(-2147024809);
                _variant_t* p = e;
                return p;
        }
        // The value is written at offset 8, which is the union part of the VARIANT, just after the
        // 8-byte header.
        if (10 == vtSrc)
        {
            *(short*)e = 10;
            *(int*)((nint)e + 8) = lSrc;
        }
        else if (11 == vtSrc)
        {
            *(short*)e = 11;
            *(short*)((nint)e + 8) = (short)((0 != lSrc) ? (-1) : 0);
        }
        else
        {
            *(short*)e = 3;
            *(int*)((nint)e + 8) = lSrc;
        }
        _variant_t* h = e;
        return h;
    }

    // 함수: cht
    // 용도: bstrVal 멤버를 사용하여 문자열 유형 BSTR의 Variant로 초기 설정합니다. pSrc가 null이 아닌 경우 이에 대한 복사본을 만듭니다.
    internal static unsafe _variant_t* cht(_variant_t* e, char* pSrc)
    {
        *(short*)e = 8;
        // pSrc가 null이 아닌 경우 해당 사본을 만드십시오.
        *(int*)((nint)e + 8) = SysAllocString(pSrc);
        // 할당에 실패하면 예외가 throw됩니다.
        if (0 == *(int*)((nint)e + 8) && null != pSrc)
            _com_issue_error(-2147024882);
        _variant_t* h = e;
        return h;
    }

    // 함수: chu
    // 용도: 다른 _variant_t의 값을 복사하여 대입합니다.
    internal static unsafe _variant_t* chu(_variant_t* e, _variant_t* varSrc)
    {
        // VariantCopy clears the old contents of e first, so the previous value of e is released
        // here.
        chc(VariantCopy((tagVARIANT*)e, (tagVARIANT*)varSrc));
        _variant_t* h = e;
        return h;
    }

    // 함수: chv
    // 용도: VariantClear로 VARIANT의 내용을 해제합니다.
    internal static unsafe void chv(_variant_t* e)
    {
        VariantClear((tagVARIANT*)e);
    }

    // 함수: chy
    // 용도: HRESULT 값을 반환합니다.
    internal static unsafe int chy(_com_error* e)
    {
        // _com_error::m_hresult 필드에 액세스합니다.
        return *(int*)((nint)e + 4);
    }

    // 함수: chz
    // 용도: HRESULT에 해당하는 wCode를 반환합니다.
    internal static unsafe ushort chz(_com_error* e)
    {
        ushort h;
        // _com_error::m_hresult 필드에 액세스합니다.
        h = WCode(*(int*)((nint)e + 4));
        return h;
    }

    // 함수: WCode
    // 용도: HRESULT가 WCODE 범위에 있으면 wCode를 반환하고, 그렇지 않으면 0을 반환합니다.
    internal static ushort WCode(int hr)
    {
        int e;
        // The range covers FACILITY_ITF codes from 0x200 upward. For example, hr = -2147220992 + 5
        // gives wCode 5, and any hr outside the range gives 0.
        if (hr >= -2147220992 && hr <= -2147155969)
            e = (ushort)(hr - -2147220992);
        else
            e = 0;
        ushort h = (ushort)e;
        return h;
    }

    // 함수: cjl
    // 용도: 버퍼를 설정
    internal static unsafe YDynamicChunk* cjl(YDynamicChunk* e)
    {
        *(int*)e = 0;
        *(int*)((nint)e + 4) = 0;
        *(int*)((nint)e + 8) = 0;
        return e;
    }

    // 함수: cjm
    // 용도: YDynamicChunk 버퍼 제거
    internal static unsafe void cjm(YDynamicChunk* e)
    {
        if (0 != *(int*)e)
        {
            // The pointer is cleared after freeing so that a second cjm does nothing. Capacity and
            // size are left unchanged.
            dsy(*(int*)e);
            *(int*)e = 0;
        }
    }

    // 함수: cjn
    // 용도: YDynamicChunk 버퍼 반환
    internal static unsafe byte* cjn(YDynamicChunk* e)
    {
        byte* h = (byte*)(*(int*)e);
        return h;
    }

    // 함수: cjo
    // 용도: YDynamicChunk 크기 반환
    internal static unsafe int cjo(YDynamicChunk* e)
    {
        int h = *(int*)((nint)e + 8);
        return h;
    }

    // 함수: cjp
    // 용도: YDynamicChunk에 버퍼링된 데이터를 삽입
    internal static unsafe void cjp(YDynamicChunk* e, byte* pBuffer, int nBufferSize)
    {
        // 초기 데이터 등록
        byte* byNewBuffer;
        // The buffer is allocated lazily on the first insert. The size at offset 8 is expected to
        // be 0 here, as cjl sets it.
        if (0 == *(int*)e)
        {
            // 요청 크기가 2048바이트보다 크면 요청 크기 + 4바이트, 아니면 2048바이트를 할당합니다.
            if (2048 < nBufferSize)
                *(int*)((nint)e + 4) = nBufferSize + 4;
            else
                *(int*)((nint)e + 4) = 2048;

            // The first allocation is max(2048, nBufferSize + 4). For example, 100 bytes gives
            // 2048, and 3000 bytes gives 3004.
            byNewBuffer = (byte*)drx((uint)(*(int*)((nint)e + 4)));
            *(int*)e = (int)byNewBuffer;

            memcpy(*(int*)e, (void*)pBuffer, (uint)nBufferSize);

            // 삽입된 버퍼의 크기 재설정
            *(int*)((nint)e + 8) = *(int*)((nint)e + 8) + nBufferSize;
        }
        else
        {
            // The buffer grows only when the free space (capacity - size) is less than the
            // request. Capacity then rises by nBufferSize + 2048. For example, capacity 2048, size
            // 2000 and a 100-byte append gives 4196.
            if (*(int*)((nint)e + 4) - *(int*)((nint)e + 8) < nBufferSize)
            {
                // 용량이 작으면 버퍼 용량을 더 늘린다.
                *(int*)((nint)e + 4) = *(int*)((nint)e + 4) + (nBufferSize + 2048);
                // 새로 크기를 만들어서 기존 데이터를 옮긴다.
                byNewBuffer = (byte*)drx((uint)(*(int*)((nint)e + 4)));
                memset((void*)byNewBuffer, 0, (uint)(*(int*)((nint)e + 4)));
                // Only the used size is copied into the new buffer, and the old buffer is freed
                // afterwards, so earlier pointers from cjn become invalid after growth.
                memcpy((void*)byNewBuffer, *(int*)e, (uint)(*(int*)((nint)e + 8)));
                dsy(*(int*)e);
                *(int*)e = (int)byNewBuffer;
            }
            // 새로 추가된 데이터 정보를 붙인다.
            memcpy((void*)((nint)(*(int*)e) + *(int*)((nint)e + 8)), (void*)pBuffer, (uint)nBufferSize);
            *(int*)((nint)e + 8) = *(int*)((nint)e + 8) + nBufferSize;
        }
    }

    // 함수: cjq
    // 용도: 오류 문자열을 설정합니다.
    internal static unsafe void cjq(YAdoDatabase* e, char* lpszErrorString)
    {
        drp((ATL.bk*)((nint)e + 24), lpszErrorString);
    }

    // 함수: cjr
    // 용도: 오류 코드를 설정합니다.
    internal static unsafe void cjr(YAdoDatabase* e, uint dwError)
    {
        *(int*)((nint)e + 28) = (int)dwError;
    }

    // 함수: cjv
    // 용도: CObject 기본 구현을 호출합니다.
    internal static unsafe void cjv(YAdoDatabase* e)
    {
        dso((CObject*)e);
    }


    // 함수: cjw
    // 용도: CObject 기본 구현에 덤프 컨텍스트를 전달합니다.
    internal static unsafe void cjw(YAdoDatabase* e, CDumpContext* dc)
    {
        dsn((CObject*)e, dc);
    }

    // 함수: ckf
    // 용도: Database 연결을 엽니다. 연결 개체가 있고 열린 상태가 아니면 먼저 정리한 뒤, 연결에 성공하면 연결 플래그를 설정합니다.
    internal static unsafe int ckf(YAdoDatabase* e)
    {
        *(int*)((nint)e + 12) = 0;
        *(int*)((nint)e + 16) = 0;
        *(int*)((nint)e + 20) = 0;
        // A connection object that exists but whose State is not 1 (adStateOpen) is cleaned up
        // with ckk before ckh tries to connect again.
        if (clo((cj*)((nint)e + 76)) && 1 != cja((ADODB.Connection15*)cln((cj*)((nint)e + 76))))
        {
            ckk(e);
        }
        int h;
        // The connected flag at offset 4 is set only when ckh succeeds. On failure it keeps its
        // previous value.
        if (0 == ckh(e))
        {
            h = 0;
        }
        else
        {
            *(int*)((nint)e + 4) = 1;
            h = 1;
        }
        return h;
    }

    // 함수: cki
    // 용도: Database 연결을 종료합니다. 열린 레코드 집합을 정리하고 Connection, Command, Recordset 개체를 해제한 뒤 연결 플래그를 지웁니다.
    internal static unsafe void cki(YAdoDatabase* e)
    {
        // Open recordsets are closed through ckk first, while the connection is still held. The
        // Connection, Command and Recordset pointers are released only after that.
        if (0 != *(int*)((nint)e + 12))
        {
            ckk(e);
            *(int*)((nint)e + 12) = 0;
        }
        
        if (clo((cj*)((nint)e + 76)))
            clp((cj*)((nint)e + 76));
        if (cmk((dt*)((nint)e + 80)))
            cml((dt*)((nint)e + 80));
        if (clv((cg*)((nint)e + 84)))
            cly((cg*)((nint)e + 84));
        *(int*)((nint)e + 4) = 0;
    }

    // 함수: cky
    // 용도: Connection 개체의 BeginTrans 메서드에 액세스합니다.
    internal static unsafe int cky(YAdoDatabase* e)
    {
        int h;
        // These return 1 only when a connection object exists, not when the transaction call
        // itself has succeeded.
        if (clo((cj*)((nint)e + 76)))
        {
            civ(((ADODB.Connection15*)cln((cj*)((nint)e + 76))));
            h = 1;
        }
        else
            h = 0;
        return h;
    }

    // 함수: ckz
    // 용도: Connection 개체의 CommitTrans 메서드에 액세스합니다.
    internal static unsafe int ckz(YAdoDatabase* e)
    {
        int h;
        if (clo((cj*)((nint)e + 76)))
        {
            ciw((ADODB.Connection15*)cln((cj*)((nint)e + 76)));
            h = 1;
        }
        else
            h = 0;
        return h;
    }

    // 함수: cla
    // 용도: Connection 개체의 RollbackTrans 메서드에 액세스합니다.
    internal static unsafe int cla(YAdoDatabase* e)
    {
        int h;
        if (clo((cj*)((nint)e + 76)))
        {
            cix(((ADODB.Connection15*)cln((cj*)((nint)e + 76))));
            h = 1;
        }
        else
            h = 0;
        return h;
    }

    // 함수: clc
    // 용도: Error 스마트 포인터를 null로 초기 설정합니다. 0이 아닌 값이 전달되면 예외를 발생합니다.
    internal static unsafe ce* clc(ce* e, int @null)
    {
        *(int*)e = 0;
        // The pointer is zeroed before the check, so e is still valid null even when E_POINTER is
        // raised.
        if (0 != @null)
            _com_issue_error(-2147467261);
        ce* h = e;
        return h;
    }

    // 함수: clc
    // 용도: 지정된 인터페이스를 Error 스마트 포인터에 할당합니다. fAddRef가 TRUE이면 참조 횟수를 늘립니다.
    internal static unsafe ce* clc(ce* e, ADODB.Error* pInterface, [MarshalAs(UnmanagedType.U1)] bool fAddRef)
    {
        // 참조 개체에 지정된 값을 할당합니다.
        *(int*)e = (int)pInterface;

        if (fAddRef)
            cmp(e);
        return e;
    }

    // 함수: cld
    // 용도: 다른 Error 스마트 포인터를 대입합니다.
    internal static unsafe ce* cld(ce* e, ce* cp)
    {
        // cmn takes the raw pointer of cp and does the reference counting of the assignment.
        ce* h = cmn(e, *(int*)cp);
        return h;
    }

    // 함수: cle
    // 용도: Error 스마트 포인터를 해제합니다.
    internal static unsafe void cle(ce* e)
    {
        cmo(e);
    }

    // 함수: clf
    // 용도: Error 스마트 포인터의 인터페이스를 반환합니다. null이면 예외를 발생합니다.
    internal static unsafe ADODB.Error* clf(ce* e)
    {
        if (0 == *(int*)e)
        {
            _com_issue_error(-2147467261);
        }
        ADODB.Error* h = (ADODB.Error*)(*(int*)e);
        return h;
    }

    // 함수: clg
    // 용도: 다른 Field 스마트 포인터를 복사하고 참조 횟수를 늘립니다.
    internal static unsafe cf* clg(cf* e, cf* cp)
    {
        *(int*)e = *(int*)cp;
        cmr(e);
        return e;
    }

    // 함수: clg
    // 용도: 지정된 인터페이스를 Field 스마트 포인터에 할당합니다. fAddRef가 TRUE이면 참조 횟수를 늘립니다.
    internal static unsafe cf* clg(cf* e, ADODB.Field* pInterface, [MarshalAs(UnmanagedType.U1)] bool fAddRef)
    {
        *(int*)e = (int)pInterface;
        if (fAddRef)
            cmr(e);
        return e;
    }

    // 함수: clh
    // 용도: Field 스마트 포인터를 해제합니다.
    internal static unsafe void clh(cf* e)
    {
        cmq(e);
    }

    // 함수: cli
    // 용도: Field 스마트 포인터의 인터페이스를 반환합니다. null이면 예외를 발생합니다.
    internal static unsafe ADODB.Field* cli(cf* e)
    {
        if (0 == *(int*)e)
        {
            _com_issue_error(-2147467261);
        }
        ADODB.Field* h = (ADODB.Field*)(*(int*)e);
        return h;
    }

    // 함수: clj
    // 용도: Connection 스마트 포인터를 null로 초기 설정합니다.
    internal static unsafe cj* clj(cj* e)
    {
        *(int*)e = 0;
        return e;
    }

    // 함수: clj
    // 용도: 다른 Connection 스마트 포인터를 복사하고 참조 횟수를 늘립니다.
    internal static unsafe cj* clj(cj* e, cj* cp)
    {
        *(int*)e = *(int*)cp;
        
        cmv(e);
        return e;
    }

    // 함수: clk
    // 용도: Connection 스마트 포인터에 null을 대입합니다. 0이 아닌 경우 예외를 throw합니다.
    internal static unsafe cj* clk(cj* e, int @null)
    {
        if (0 != @null)
        {
            _com_issue_error(-2147467261);
        }
        // Assigning 0 through cmt releases any interface held before.
        cj* h = cmt(e, 0);
        return h;
    }

    // 함수: cll
    // 용도: Connection 스마트 포인터를 해제합니다.
    internal static unsafe void cll(cj* e)
    {
        cmu(e);
    }

    // 함수: clm
    // 용도: Connection 스마트 포인터의 인터페이스를 그대로 반환합니다.
    internal static unsafe ADODB._Connection* clm(cj* e)
    {
        ADODB._Connection* h = (ADODB._Connection*)(*(int*)e);
        return h;
    }

    // 함수: cln
    // 용도: Connection 스마트 포인터의 인터페이스를 반환합니다. null이면 예외를 throw합니다.
    internal static unsafe ADODB._Connection* cln(cj* e)
    {
        if (0 == *(int*)e)
        {
            _com_issue_error(-2147467261);
        }
        ADODB._Connection* h = (ADODB._Connection*)(*(int*)e);
        // Unlike clm, this raises E_POINTER on a null pointer and so never returns null.
        return h;
    }

    // 함수: clo
    // 용도: 지정된 Connection 스마트 포인터의 참조가 null이 아님을 나타냅니다.
    internal static unsafe bool clo(cj* e)
    {
        bool h;
        if (0 != *(int*)e)
            h = true;
        else
            h = false;
        return h;
    }

    // 함수: clr
    // 용도: Recordset 스마트 포인터를 null로 초기 설정합니다.
    internal static unsafe cg* clr(cg* e)
    {
        *(int*)e = 0;
        return e;
    }

    // 함수: clr
    // 용도: 지정된 인터페이스를 Recordset 스마트 포인터에 할당합니다. fAddRef가 TRUE이면 참조 횟수를 늘립니다.
    internal static unsafe cg* clr(cg* e, ADODB._Recordset* pInterface, [MarshalAs(UnmanagedType.U1)] bool fAddRef)
    {
        // 참조 개체에 지정된 값을 할당합니다.
        *(int*)e = (int)pInterface;

        if (fAddRef)
            cmz(e);
        return e;
    }

    // 함수: cls
    // 용도: 다른 Recordset 스마트 포인터를 대입합니다.
    internal static unsafe cg* cls(cg* e, cg* cp)
    {
        cg* h = cmx(e, *(int*)cp);
        return h;
    }

    // 함수: cls
    // 용도: Recordset 스마트 포인터에 null을 대입합니다. 0이 아닌 경우 예외를 throw합니다.
    internal static unsafe cg* cls(cg* e, int @null)
    {
        if (0 != @null)
        {
            _com_issue_error(-2147467261);
        }
        cg* h = cmx(e, 0);
        return h;
    }

    // 함수: clt
    // 용도: Recordset 스마트 포인터를 해제합니다.
    internal static unsafe void clt(cg* e)
    {
        cmy(e);
    }

    // 함수: clu
    // 용도: Recordset 스마트 포인터의 인터페이스를 반환합니다. null이면 예외를 throw합니다.
    internal static unsafe ADODB._Recordset* clu(cg* e)
    {
        if (0 == *(int*)e)
        {
            _com_issue_error(-2147467261);
        }
        ADODB._Recordset* h = (ADODB._Recordset*)(*(int*)e);
        return h;
    }

    // 함수: clv
    // 용도: 지정된 Recordset 스마트 포인터의 참조가 null이 아님을 나타냅니다.
    internal static unsafe bool clv(cg* e)
    {
        bool h;
        if (0 != *(int*)e)
            h = true;
        else
            h = false;
        return h;
    }

    // 함수: clw
    // 용도: Recordset 스마트 포인터의 참조가 null인지 판별합니다. 0이 아닌 값이 전달되면 예외를 throw합니다.
    internal static unsafe bool clw(cg* e, int @null)
    {
        if (0 != @null)
        {
            _com_issue_error(-2147467261);
        }
        bool h;
        if (0 == *(int*)e)
            h = true;
        else
            h = false;
        return h;
    }

    // 함수: clx
    // 용도: clw의 결과를 부정하여 반환합니다.
    internal static unsafe bool clx(cg* e, int @null)
    {
        bool h;
        // This is the plain negation of clw, and like clw it raises E_POINTER for any nonzero
        // argument.
        if (!clw(e, @null))
            h = true;
        else
            h = false;
        return h;
    }

    // 함수: cma
    // 용도: 지정된 인터페이스를 Errors 스마트 포인터에 할당합니다. fAddRef가 TRUE이면 참조 횟수를 늘립니다.
    internal static unsafe ch* cma(ch* e, ADODB.Errors* pInterface, [MarshalAs(UnmanagedType.U1)] bool fAddRef)
    {
        *(int*)e = (int)pInterface;
        if (fAddRef)
            cnb(e);
        return e;
    }

    // 함수: cmb
    // 용도: Errors 스마트 포인터를 해제합니다.
    internal static unsafe void cmb(ch* e)
    {
        cna(e);
    }

    // 함수: cmc
    // 용도: Errors 스마트 포인터의 인터페이스를 반환합니다. null이면 예외를 throw합니다.
    internal static unsafe ADODB.Errors* cmc(ch* e)
    {
        if (0 == *(int*)e)
        {
            _com_issue_error(-2147467261);
        }
        ADODB.Errors* h = (ADODB.Errors*)(*(int*)e);
        return h;
    }

    
    // 함수: cmd
    // 용도: 지정된 인터페이스를 Fields 스마트 포인터에 할당합니다. fAddRef가 TRUE이면 참조 횟수를 늘립니다.
    internal static unsafe ci* cmd(ci* e, ADODB.Fields* pInterface, [MarshalAs(UnmanagedType.U1)] bool fAddRef)
    {
        *(int*)e = (int)pInterface;
        if (fAddRef)
            cnd(e);
        return e;
    }

    // 함수: cme
    // 용도: Fields 스마트 포인터를 해제합니다.
    internal static unsafe void cme(ci* e)
    {
        cnc(e);
    }

    // 함수: cmf
    // 용도: Fields 스마트 포인터의 인터페이스를 반환합니다. null이면 예외를 throw합니다.
    internal static unsafe ADODB.Fields* cmf(ci* e)
    {
        if (0 == *(int*)e)
        {
            _com_issue_error(-2147467261);
        }
        ADODB.Fields* h = (ADODB.Fields*)(*(int*)e);
        return h;
    }


    // 함수: cmg
    // 용도: Command 스마트 포인터를 null로 초기 설정합니다.
    internal static unsafe dt* cmg(dt* e)
    {
        *(int*)e = 0;
        return e;
    }

    // 함수: cmh
    // 용도: Command 스마트 포인터에 null을 대입합니다. 0이 아닌 경우 예외를 throw합니다.
    internal static unsafe dt* cmh(dt* e, int @null)
    {
        if (0 != @null)
        {
            _com_issue_error(-2147467261);
        }
        dt* h = cnf(e, 0);
        return h;
    }

    // 함수: cmi
    // 용도: Command 스마트 포인터를 해제합니다.
    internal static unsafe void cmi(dt* e)
    {
        cng(e);
    }

    // 함수: cmj
    // 용도: Command 스마트 포인터의 인터페이스를 반환합니다. null이면 예외를 throw합니다.
    internal static unsafe ADODB._Command* cmj(dt* e)
    {
        if (0 == *(int*)e)
        {
            _com_issue_error(-2147467261);
        }
        ADODB._Command* h = (ADODB._Command*)(*(int*)e);
        return h;
    }

    // 함수: cmk
    // 용도: 지정된 Command 스마트 포인터의 참조가 null이 아님을 나타냅니다.
    internal static unsafe bool cmk(dt* e)
    {
        bool h;
        if (0 != *(int*)e)
            h = true;
        else
            h = false;
        return h;
    }

    // 함수: cms
    // 용도: Connection 인터페이스의 GUID를 반환합니다.
    internal static unsafe _GUID* cms()
    {
        _GUID* e = cnh();
        return e;
    }

    // 함수: cmw
    // 용도: Recordset 인터페이스의 GUID를 반환합니다.
    internal static unsafe _GUID* cmw()
    {
        _GUID* e = cni();
        return e;
    }

    // 함수: cne
    // 용도: Command 인터페이스의 GUID를 반환합니다.
    internal static unsafe _GUID* cne()
    {
        _GUID* e = cnk();
        return e;
    }


    // 함수: cnl
    // 용도: 부동 소수점 수를 문자열로 변환
    internal static unsafe int cnl(a.dy* _Dest, double _Value, int _NumOfDigits)
    {
        // _gcvt_s is given a fixed size of 50 bytes, so _Dest must hold at least 50 bytes whatever
        // _NumOfDigits is.
        int h = _gcvt_s((sbyte*)_Dest, 50u, _Value, _NumOfDigits);
        return h;
    }


    // 함수: cnm
    // 용도: Recordset 스마트 포인터에 대해 지정된 인터페이스를 조회합니다.
    internal static unsafe int cnm(cg* e, _GUID* iid, void** p)
    {
        int h = dwf(e, iid, p);
        return h;
    }

    // 함수: cnn
    // 용도: Connection 스마트 포인터의 참조가 null이 아닌지 판별합니다. 0이 아닌 값이 전달되면 예외가 throw됩니다.
    internal static unsafe bool cnn(int @null, cj* p)
    {
        if (0 != @null)
        {
            _com_issue_error(-2147467261);
        }
        // The argument order is swapped relative to cno. The result is true when the connection
        // pointer is set.
        bool e = cno(p, 0);
        return e;
    }

    // 함수: cno
    // 용도: 지정된 Connection 스마트 포인터의 참조가 null이 아님을 나타냅니다.
    internal static unsafe bool cno(cj* e, int @null)
    {
        bool h;
        if (!cnp(e, @null))
            h = true;
        else
            h = false;
        return h;
    }

    // 함수: cnp
    // 용도: Connection 스마트 포인터의 참조가 null인지 판별합니다. 0이 아닌 값이 전달되면 예외가 throw됩니다.
    internal static unsafe bool cnp(cj* e, int @null)
    {
        if (0 != @null)
        {
            _com_issue_error(-2147467261);
        }
        bool h;
        if (0 == *(int*)e)
            h = true;
        else
            h = false;
        return h;
    }

    // 함수: cnq
    // 용도: AtlTraceVA로 추적 정보를 기록합니다.
    internal static unsafe void cnq(ATL.CTrace* e, sbyte* pszFileName, int nLine, uint dwCategory, uint nLevel, sbyte* pszFmt, sbyte* args)
    {
        AtlTraceVA((uint)(*(int*)((nint)e + 4)), pszFileName, nLine, dwCategory, nLevel, pszFmt, args);
    }

    // 함수: cns
    // 용도:부동 소수점 유형의 밑수 double이며 지수 int에서 힘의 값을 반환합니다.
    internal static double cns(double _X, int _Y)
    {
        uint e;
        // The exponent is reduced to its absolute value, and for a negative exponent the
        // reciprocal is taken at the end.
        if (_Y >= 0)
            e = (uint)_Y;
        else
            e = (uint)(-_Y);
        double h = 1d;
        double s;
        while (true)
        {
            // This is square-and-multiply. For 2^5: e=5 gives h=2 and X=4; e=2 gives X=16; e=1
            // gives h=32. That takes about log2 of the exponent steps instead of one per unit.
            if (0u != (e & 1u))
                h = h * _X;
            e = e >> 1;
            double p;
            if (0u == e)
            {
                // With _Y = 0 the loop exits at once with h = 1, so any base, including 0, gives
                // 1.
                if (_Y < 0)
                    p = 1d / h;
                else
                    p = h;
                s = p;
                break;
            }
            _X = _X * _X;
        }
        return s;
    }

    // 함수: pow
    // 용도:부동 소수점 유형의 밑수 double이며 지수 int에서 힘의 값을 반환합니다. 
    internal static double pow(double _X, int _Y)
    {
        double e = cns(_X, _Y);
        return e;
    }

    // 함수: cnq
    // 용도: AtlTraceVU로 유니코드 형식 문자열의 추적 정보를 기록합니다.
    internal static unsafe void cnq(ATL.CTrace* e, sbyte* pszFileName, int nLine, uint dwCategory, uint nLevel, char* pszFmt, sbyte* args)
    {
        AtlTraceVU((uint)(*(int*)((nint)e + 4)), pszFileName, nLine, dwCategory, nLevel, pszFmt, args);
    }

    // 함수: cnt
    // 용도: ATL::CTraceFileAndLineInfo 참조 개체를 초기 설정합니다.
    internal static unsafe ATL.CTraceFileAndLineInfo* cnt(ATL.CTraceFileAndLineInfo* e, sbyte* pszFileName, int nLineNo)
    {
        *(int*)e = (int)pszFileName;
        *(int*)((nint)e + 4) = nLineNo;
        return e;
    }

    // 함수: cnu
    // 용도: ATL::CTraceCategory의 카테고리 값을 반환합니다.
    internal static unsafe uint cnu(ATL.CTraceCategory* e)
    {
        uint h = (uint)(*(int*)e);
        return h;
    }

    // 함수: FormatMessage
    // 용도: FormatMessageW를 호출하여 형식화된 메시지를 가져옵니다.
    internal static unsafe uint FormatMessage(uint dwFlags, void* lpSource, uint dwMessageId, uint dwLanguageId, char* lpBuffer, uint nSize, sbyte** Arguments)
    {
        uint e = FormatMessageW(dwFlags, lpSource, dwMessageId, dwLanguageId, lpBuffer, nSize, Arguments);
        return e;
    }

    // 함수: cnw
    // 용도: 새 임계 영역을 할당하고 초기화합니다.
    internal static unsafe CCriticalSectionInstance* cnw(CCriticalSectionInstance* e)
    {
        *(int*)e = 0;
        // The 24 bytes match the size of a CRITICAL_SECTION in a 32-bit process. The owning
        // instance keeps the section at offset 4 and 0 at offset 0.
        _RTL_CRITICAL_SECTION* h = (_RTL_CRITICAL_SECTION*)@new(24u);
        *(int*)((nint)e + 4) = (int)h;

        InitializeCriticalSection(*(int*)((nint)e + 4));
        return e;
    }

    // 함수: cnw
    // 용도: 지정된 개체의 임계 영역에 진입합니다.
    internal static unsafe CCriticalSectionInstance* cnw(CCriticalSectionInstance* e, CCriticalSectionInstance* pCriticalSection)
    {
        *(int*)((nint)e + 4) = 0;
        *(int*)e = *(int*)((nint)pCriticalSection + 4);
        // A guard instance keeps the entered section at offset 0 and 0 at offset 4. The owner it
        // came from must outlive the guard.
        EnterCriticalSection(*(int*)e);
        return e;
    }

    // 함수: cnx
    // 용도: 진입한 임계 영역을 떠나거나, 소유한 임계 영역을 삭제하고 메모리를 해제합니다.
    internal static unsafe void cnx(CCriticalSectionInstance* e)
    {
        // The role is told apart by which field is set. A guard leaves the section, and an owner
        // deletes and frees it. An instance must never have both fields set.
        if (0 != *(int*)e)
        {
            LeaveCriticalSection(*(int*)e);
        }
        else if (0 != *(int*)((nint)e + 4))
        {
            DeleteCriticalSection(*(int*)((nint)e + 4));
            delete(*(int*)((nint)e + 4));
        }
    }

    // 함수: cod
    // 용도: ST_CLIENTINFO 개체를 정리하고, 플래그의 첫 비트가 설정되어 있으면 메모리를 삭제합니다.
    internal static unsafe void* cod(ST_CLIENTINFO* e, uint h)
    {
        // This follows the same pattern as cie: the list is cleaned up first, then the memory is
        // freed only when bit 0 of h is set.
        coe(e);
        if (0u != (h & 1u))
            delete((void*)e);
        void* p = (void*)e;
        return p;
    }

    // 함수: coe
    // 용도: ST_CLIENTINFO의 목록을 정리합니다.
    internal static unsafe void coe(ST_CLIENTINFO* e)
    {
        dug((CPtrList*)e);
    }

    // 함수: coj, cok, col
    // 용도: 오류, 로그, 경고 메시지 처리기의 기본 구현입니다. 아무 작업도 하지 않습니다.
    internal static unsafe void coj(CiCos4SocketManager* e, ISocketInterface* pInterface, char* lpszErrorMessage)
    {
    }

    internal static unsafe void cok(CiCos4SocketManager* e, char* lpszLogMessage)
    {
    }

    internal static unsafe void col(CiCos4SocketManager* e, char* lpszWarningMessage)
    {
    }

    // 함수: con
    // 용도: ST_CLIENTINFO의 목록을 블록 크기 10으로 초기 설정합니다.
    internal static unsafe ST_CLIENTINFO* con(ST_CLIENTINFO* e)
    {
        // 10 is the CPtrList block size, the number of nodes allocated at a time as the list
        // grows.
        duh((CPtrList*)e, 10);
        return e;
    }

    // 아래 처리기들은 기본 구현이며 아무 작업도 하지 않습니다.
    internal static unsafe void cpe(CiCos4SocketManager* e, int nType, char* lpszMessage)
    {
    }

    internal static unsafe void cpf(CiCos4SocketManager* e)
    {
    }

    internal static unsafe void cpg(CiCos4SocketManager* e, ISocketInterface* pInterface, int* nChannel, int* nController, int* nType, int* nPoint)
    {
    }

    internal static unsafe void cph(CiCos4SocketManager* e, ISocketInterface* pInterface, int* nChannel, int* nController, int* nType, int* nPoint)
    {
    }

    internal static unsafe void cpi(CiCos4SocketManager* e, ISocketInterface* pInterface, int* nChannel, int* nController, int* nType, int* nPoint, int* nState, byte* byValue, double* fValue, char* pTextValue)
    {
    }

    internal static unsafe void cpk(CiCos4SocketManager* e, ISocketInterface* pInterface, int* nChannel, int* nController, int* nType, int* nPoint, byte* byAlarmLevel, byte* byStatus, byte* bySound, byte* byIsAck, double* fAlarmValue, char* pszSoundFile, char* pszAlarmMessage)
    {
    }

    internal static unsafe void cpl(CiCos4SocketManager* e, ISocketInterface* pInterface, int* nChannel, int* nController, int* nType, int* nPoint)
    {
    }

    internal static unsafe void cpn(CiCos4SocketManager* e)
    {
    }

    // 함수: cpo
    // 용도: 포인트 값 처리기의 기본 구현입니다. 항상 1을 반환합니다.
    internal static unsafe int cpo(CiCos4SocketManager* e, uint nChn, uint nCtrl, uint nPnt, uint nType, double dValue, char* szValue)
    {
        // Returning 1 reports success, so point values are accepted when no override handles them.
        int h = 1;
        return h;
    }

    internal static unsafe void cpr(CiCos4SocketManager* e, ISocketInterface* pInterface, int nRoll, ATL.COleDateTime* pdtLastTime)
    {
    }

    internal static unsafe void cps(CiCos4SocketManager* e, ISocketInterface* pInterface, int nRoll, ATL.COleDateTime* pdtLastTime)
    {
    }

    internal static unsafe void cpu(CiCos4SocketManager* e, ISocketInterface* pInterface, char* lpszUserId, char* lpszUserPwd)
    {
    }

    internal static unsafe void cpw(CiCos4SocketManager* e, ISocketInterface* pInterface, ATL.COleDateTime* pdtStart, ATL.COleDateTime* pdtEnd, byte btUsedFilter, short sLevel, short sAlType, byte btAlStatus, byte btPntCnt, uint* suPnt)
    {
    }

    internal static unsafe void cpx(CiCos4SocketManager* e, ISocketInterface* pInterface, int nItemCount)
    {
    }

    internal static unsafe void cpy(CiCos4SocketManager* e, ISocketInterface* pInterface, int nPage, int nAllPage, ATL.COleDateTime* pdtStart, ATL.COleDateTime* pdtEnd, byte btUsedFilter, short sLevel, short sAlType, byte btAlStatus, byte btPntCnt, uint* suPnt)
    {
    }

    internal static unsafe void cpz(CiCos4SocketManager* e, ISocketInterface* pInterface, byte btHisttype, byte btFunction, byte btPntCnt, ATL.COleDateTime* ptmStart, ATL.COleDateTime* ptmEnd, uint* suPnt)
    {
    }

    // 함수: cqa
    // 용도: 로그인 결과, 사용자 레벨, 초기 페이지를 반환합니다.
    internal static unsafe int cqa(CiCos4SocketManager* e, int* nResult, uint* dwLevel, char* lpszInitPage)
    {
        *nResult = *(int*)((nint)e + 12);
        *(int*)dwLevel = *(int*)((nint)e + 8);
        // lpszInitPage must hold at least 102 wide characters. wcscpy_s copies the text stored at
        // offset 16 and fails if it does not fit in 102.
        wcscpy_s(lpszInitPage, 102u, (char*)((nint)e + 16));
        int h = 1;
        return h;
    }

    internal static unsafe void cqc(CiCos4SocketManager* e, ATL.COleDateTime* pdtAlarm, uint nChn, uint nCtrl, uint nPnt, int nType, ATL.COleDateTime* pdtAck, char* szAckUser)
    {
    }

    internal static unsafe void cqd(CiCos4SocketManager* e, ATL.COleDateTime* pdtAlarm, int nChn, int nCtrl, int nPnt, int nType)
    {
    }

    internal static unsafe void cqe(CiCos4SocketManager* e, int bBegin, int nUserLevel)
    {
    }

    internal static unsafe void cqf(CiCos4SocketManager* e, ATL.COleDateTime* pdtAlarm, uint nChn, uint nCtrl, uint nPnt, int nType, ATL.COleDateTime* pdtAck, char* szAckUser)
    {
    }

    internal static unsafe void cqg(CiCos4SocketManager* e, ATL.COleDateTime* pdtAck, int nUserLevel, char* szAckUser)
    {
    }

    internal static unsafe void cqh(CiCos4SocketManager* e, ISocketInterface* pInterface, ATL.COleDateTime* pdtAlarm, ATL.COleDateTime* pdtAck, uint* nChannel, uint* nController, int* nType, uint* nPoint, byte* byAlarmType, byte* byAlarmLevel, byte* byStatus, byte* bySound, byte* byIsClear, double* fAlarmValue, char* pszSoundFile, char* pszAckUser, char* pszAlarmMessage, char* pszAlarmScript)
    {
    }

    internal static unsafe void cqi(CiCos4SocketManager* e, int nAllPage, int nCurPage, int nItemAdd, ATL.COleDateTime* pdtAlarm, uint nChn, uint nCtrl, uint nPnt, int nType, ATL.COleDateTime* pdtAck, byte btAlType, byte btAlLevel, byte btAlStatus, double dValue, char* szAlarmMsg, char* szAlarmUser)
    {
    }

    internal static unsafe void cqj(CiCos4SocketManager* e, int nAllPage, int nItemAdd, ATL.COleDateTime* pdtHist, int nHistId, int nHistType, int nChn, int nCtrl, int nPnt, int nType, double dValue, char* pszValue)
    {
    }

    internal static unsafe void cqk(CiCos4SocketManager* e, ISocketInterface* pInterface, byte btHisttype, byte btFunction, byte btPntCnt, byte btRowType, ATL.COleDateTime* ptmStart, ATL.COleDateTime* ptmEnd, uint* suPnt)
    {
    }

    internal static unsafe void cql(CiCos4SocketManager* e, ISocketInterface* pInterface, byte btResult, byte btDataType, int nTemplate, char* pszName, char* pszDesc)
    {
    }

    internal static unsafe void cqm(CiCos4SocketManager* e, ISocketInterface* pInterface, byte btResult, byte btDataType, int nTemplate, int nPntCnt, uint* suPnt)
    {
    }

    internal static unsafe void cqn(CiCos4SocketManager* e, ISocketInterface* pInterface, byte btResult, byte btDataType, byte btSchType, uint dwSchTime, int nTemplate, double dSchValue, uint nCount, byte btUseScript, char* pszScript, char* pszName, char* pszDesc, int nOldTempId, uint dwOldSchTime)
    {
    }

    internal static unsafe void cqo(CiCos4SocketManager* e, uint nChn, uint nCtl, uint nPnt, uint nType, byte btAlmType, double fValue)
    {
    }

    internal static unsafe void cqp(CiCos4SocketManager* e, ISocketInterface* pInterface, uint nRptID, ATL.COleDateTime* pdtRpt)
    {
    }

    internal static unsafe void cqq(CiCos4SocketManager* e, byte btItemAdd, byte btStatus, int nRptId, char* szSheetName, int nCol, int nRow, double dValue)
    {
    }

    internal static unsafe void cqr(CiCos4SocketManager* e, ISocketInterface* pInterface, uint nChn)
    {
    }

    internal static unsafe void cqs(CiCos4SocketManager* e, uint nChn, uint nCtrl, byte btUse, byte btStatus, uint nReadReq, uint nReadSuccess, uint nWriteReq, uint nWriteSuccess)
    {
    }

    internal static unsafe void cqt(CiCos4SocketManager* e, int nConnectionCount, int nTotalCount, int nIconId)
    {
    }

    internal static unsafe void cqu(CiCos4SocketManager* e, byte btHistType, ATL.COleDateTime* pdtHist, int nHistID, int nChn, int nCtrl, int nPnt, int nType, double dValue, char* szValue)
    {
    }
}
