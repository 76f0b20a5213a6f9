using System;

namespace TDBLoader
{
    //데이터 타입
    // 1 : 정수 (uint)
    // 2 : 실수 (float)
    // 3 : 스트링 (StringClass)

    // 타입이 추가되면 여기다 집어넣어라
    public struct RECORD_DATA
    {
        public TDB_TYPE DataType;       // C enum 과 포멧이 동일하게 출력되니까 int 대신 이렇게 넣어줘라

        /// <summary>
        /// GetColumnValueByUnique writes only the field matching DataType. The other fields keep
        /// whatever the caller's struct already held.
        /// </summary>
        public uint IntegerValue;
        public float SingleValue;
        public StringClass StringValue;
    }

    // 에러 및 정보 Flag
    public enum TDB_SYSTEM_FALG
    {
        /// <summary>
        /// Callers carry these as byte, so every value must stay within 0..255. OK and TDB_OK are
        /// the same value, 0.
        /// </summary>
        TDB_OK = 0,                                 // Lua로 정상 값 넘겨줄 때 쓰는 거 같아요.
        OK = TDB_OK,
        CANNOT_FIND_TDB_TYPE = 1,                   // TDB_TYPE (TDB_NAME) 대응되는 파일 이름을 못 찾았을 때 세트 
        TDB_FILE_NAME_NULL = 2,                     // TDB_TYPE 대응 되는 파일 이름이 NULL 이면 Flag를 세팅 
        CANNOT_FIND_TDB_FILE_NAME_BY_TYPE = 3,      // 로딩된 파일의 리스트에 요청한 TDB_TYPE 대한 Index가 없을 때 Flag를 세팅
        TDBMANAGER_NULL = 4,                        // TDBManager가 NULL 일 때 Flag를 세팅 
        TDB_TABLE_NULL = 5,                         // Index Type으로 찾은 TDB4Table이 NULL 일 때 Flag를 세팅 
        CANNOT_FIND_TDB_TABLE_INDEX = 6,            // TDB_TYPE에 의해 TDBManager->FindTdb4Table(_1_)을 했을 때 NULL 결과를 얻을 때(_1_ : TDB4Table을 찾기 위한 TDB_TYPE의 Index)
        DUPLICATION_UNIQUE = 7,
        RECORD_INDEX_OVER = 8,                      // 요청한 RecordIndex가 TDB4Table의 Max보다 크 때
        CANNOT_FIND_RECORD_UID = 9,                 // 요청한 TDB_TYPE에 의해 찾은 TDB4Table에서 Ele5.TDBRelativeIndex.u8Num를 검색 했을 때 없는 경우 
        TDB_DATA_TYPE_ERROR = 10,                   // 실제 데이터는 String 타입인데 Int로 요청을 하는 등의 불일치 문제 해결을 위한 Flag 세팅
        FIELD_INDEX_OVER = 11,                      // 요청한 Record에서 FieldIndex를 찾는데 Field Count보다 큰 경우
        DATA_INDEX_OVER = 12,                       // 요청한 Field에서 DataIndex를 찾는데 Data Count보다 큰 경우
        FILE_LOAD_FAIL = 13,

        FILE_SAVE_FAIL = 14,
        FILE_SAVE_FAIL_RECORD_ZERO = 15,
        STRING_DATA_OVER = 16,
    }

    //테이블 종류
    public enum TDB_TYPE
    {
        /// <summary>
        /// These numbers are read straight from the file as uint32, so reordering or inserting
        /// members changes how existing files load. Only 2 to 6 are accepted as record values.
        /// </summary>
        TDB_NAME = 0,           // TDB 파일의 시그니처 ( 파일 이름 아님 )
        TDB_DATATYPE,           // 데이터의 타입 ( int, float, string 혹은 unknown )
        TDB_TEXT_SHORT,         // 짧은 글 ( 확정 아님, 서로 다른 종류의 TDB 파일에 따라 결정되는 필드의 최대 길이에 의해 결정 됨 )
        TDB_TEXT_MEDIUM,        // 중간 길이 글 ( 확정 아님, 서로 다른 종류의 TDB 파일에 따라 결정되는 필드의 최대 길이에 의해 결정 됨 )
        TDB_TEXT_LARGE,         // 긴 글 ( 확정 아님, 서로 다른 종류의 TDB 파일에 따라 결정되는 필드의 최대 길이에 의해 결정 됨 )
        TDB_NUMBER,             // 숫자 타입
        TDB_FLOAT,              // 실수
        TDB_UNKNOWN,
    }
    ; // 타입이 추가되면 여기다 집어넣어라

    /// <summary>
    /// Pairs a file with the table index it is merged into.
    /// </summary>
    public struct TdbFileTypeInfo
    {
        public string strFileName;
        public uint dwTableIndex;
    }
}
