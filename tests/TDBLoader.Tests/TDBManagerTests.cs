/*
 * xUnit tests of TDBManager and TDBTableManager that build TDB files with TdbWriter, whose values
 * are derived from each record's unique. They check loading by path, by stream and by registered
 * type, typed reads by record index and by unique, column metadata, and the status codes and
 * messages of failed loads and queries. xUnit makes a new instance for each test, so every test
 * starts with an empty manager, and Dispose then deletes the temporary files that test wrote.
 * LoadPath loads a file at once, while Register only records it so that a later LoadTdbFile(type)
 * picks it up.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace TDBLoader.Tests
{
    public class TDBManagerTests : IDisposable
    {
        /// <summary>
        /// Tests that need a type with nothing loaded, or a second type, use cdwType + 1.
        /// </summary>
        const uint cdwType = 3;
        const byte OK = (byte)TDB_SYSTEM_FALG.OK;

        TDBManager m_pkManager = new TDBManager();
        /// <summary>
        /// Every file made by TempFile is recorded here so Dispose removes it even when an
        /// assertion fails midway.
        /// </summary>
        List<string> m_listTempFiles = new List<string>();

        public void Dispose()
        {
            foreach (string strFile in m_listTempFiles)
                File.Delete(strFile);
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty file, which is then overwritten with the TDB bytes
        /// for the given uniques in the given order.
        /// </summary>
        string TempFile(params uint[] adwUniques)
        {
            string strFile = Path.GetTempFileName();
            File.WriteAllBytes(strFile, TdbWriter.Write(adwUniques));
            m_listTempFiles.Add(strFile);
            return strFile;
        }

        /// <summary>
        /// Only registers the file under dwType and dwTableIndex; nothing is read until
        /// LoadTdbFile(dwType) runs.
        /// </summary>
        string Register(uint dwType, uint dwTableIndex, params uint[] adwUniques)
        {
            string strFile = TempFile(adwUniques);
            m_pkManager.AddFileNameByType(dwType, ref strFile, dwTableIndex);
            return strFile;
        }

        /// <summary>
        /// Loads one file straight from its path into table dwTableIndex of cdwType and fails the
        /// test unless the load returns OK.
        /// </summary>
        TDBTableManager LoadPath(uint dwTableIndex, params uint[] adwUniques)
        {
            string strFile = TempFile(adwUniques);
            Assert.Equal(OK, m_pkManager.LoadTdbFile(cdwType, ref strFile, dwTableIndex));
            return m_pkManager.GetTDBTableManager();
        }

        /// <summary>
        /// Returns the uniques of a table in record-index order, so comparing with an array checks
        /// both content and order.
        /// </summary>
        uint[] Uniques(uint dwTableIndex)
        {
            TDBTableManager pkTables = m_pkManager.GetTDBTableManager();
            uint dwCount = 0;
            Assert.Equal(OK, pkTables.GetRecordCount(ref dwCount, cdwType, dwTableIndex));
            uint[] adwUniques = new uint[dwCount];
            for (uint i = 0; i < dwCount; ++i)
                Assert.Equal(OK, pkTables.GetRecordUniqueByIndex(ref adwUniques[i], cdwType, dwTableIndex, i));
            return adwUniques;
        }

        [Fact]
        public void LoadFromPath_ReadsRecordsAndEachColumnValue()
        {
            // Record index 1 is unique 102, so each column holds the value TdbWriter derives from
            // 102: 102 × 10 = 1020, "N102", 102 + 0.5 = 102.5 and the long text.
            TDBTableManager pkTables = LoadPath(1, 101, 102, 103);

            Assert.Equal(new uint[] { 101, 102, 103 }, Uniques(1));

            RECORD_DATA data = new RECORD_DATA();
            Assert.Equal(OK, pkTables.GetColumnValueByIndex(ref data, cdwType, 1, 1, 0));
            Assert.Equal(TDB_TYPE.TDB_NUMBER, data.DataType);
            Assert.Equal(1020u, data.IntegerValue);
            Assert.Equal(OK, pkTables.GetColumnValueByIndex(ref data, cdwType, 1, 1, 1));
            Assert.Equal(TDB_TYPE.TDB_TEXT_SHORT, data.DataType);
            Assert.Equal("N102", data.StringValue.m_string);
            Assert.Equal(OK, pkTables.GetColumnValueByIndex(ref data, cdwType, 1, 1, 2));
            Assert.Equal(TDB_TYPE.TDB_FLOAT, data.DataType);
            Assert.Equal(102.5f, data.SingleValue);
            Assert.Equal(OK, pkTables.GetColumnValueByIndex(ref data, cdwType, 1, 1, 3));
            Assert.Equal(TDB_TYPE.TDB_TEXT_LARGE, data.DataType);
            Assert.Equal("Long text of record 102", data.StringValue.m_string);
        }

        [Fact]
        public void LoadFromStream_ReadsRecords()
        {
            MemoryStream kStream = new MemoryStream(TdbWriter.Write(new uint[] { 7, 8 }));
            // Stream loads take a table index like path loads; index 2 here shows it need not
            // start at 1.
            Assert.Equal(OK, m_pkManager.LoadTdbFile(cdwType, kStream, 2));

            Assert.Equal(new uint[] { 7, 8 }, Uniques(2));
            StringClass kValue = new StringClass();
            // Record index 1 is unique 8 and column 1 is the short text, hence "N8".
            Assert.Equal(OK, m_pkManager.GetTDBTableManager().GetColumnValueByIndex(ref kValue, cdwType, 2, 1, 1));
            Assert.Equal("N8", kValue.m_string);
        }

        [Fact]
        public void LoadByType_MergesFilesOfOneTableIndexAndSplitsTheNext()
        {
            // Two files share table index 1 and one uses 2; the load appends the second file's
            // records after the first's and puts the third in its own table.
            string strFirst = Register(cdwType, 1, 101, 102);
            string strSecond = Register(cdwType, 1, 201);
            string strThird = Register(cdwType, 2, 301);

            List<TdbFileTypeInfo> listFiles = m_pkManager.GetFileNameByType(cdwType);
            Assert.Equal(new[] { strFirst, strSecond, strThird }, listFiles.ConvertAll(info => info.strFileName));
            Assert.Equal(new uint[] { 1, 1, 2 }, listFiles.ConvertAll(info => info.dwTableIndex));
            // A type with no registrations yields null rather than an empty list.
            Assert.Null(m_pkManager.GetFileNameByType(cdwType + 1));

            Assert.Equal(OK, m_pkManager.LoadTdbFile(cdwType));

            Assert.Equal(new uint[] { 101, 102, 201 }, Uniques(1));
            Assert.Equal(new uint[] { 301 }, Uniques(2));
            float fValue = 0;
            // The by-unique lookup finds 201 although it came from the second file; column 2 is
            // the float, 201 + 0.5.
            Assert.Equal(OK, m_pkManager.GetTDBTableManager().GetColumnValueByUnique(ref fValue, cdwType, 1, 201, 2));
            Assert.Equal(201.5f, fValue);
        }

        [Fact]
        public void TypedReads_ByUniqueAndByIndex_AndColumnCountOfARecord()
        {
            TDBTableManager pkTables = LoadPath(1, 101, 102);
            uint dwValue = 0;
            float fValue = 0;
            StringClass kValue = new StringClass();

            // By unique, 102 gives 1020 from the number column, 102.5 from the float column and
            // the large text; a RECORD_DATA target accepts the short text column as well.
            Assert.Equal(OK, pkTables.GetColumnValueByUnique(ref dwValue, cdwType, 1, 102, 0));
            Assert.Equal(1020u, dwValue);
            Assert.Equal(OK, pkTables.GetColumnValueByUnique(ref fValue, cdwType, 1, 102, 2));
            Assert.Equal(102.5f, fValue);
            Assert.Equal(OK, pkTables.GetColumnValueByUnique(ref kValue, cdwType, 1, 102, 3));
            Assert.Equal("Long text of record 102", kValue.m_string);
            RECORD_DATA data = new RECORD_DATA();
            Assert.Equal(OK, pkTables.GetColumnValueByUnique(ref data, cdwType, 1, 102, 1));
            Assert.Equal("N102", data.StringValue.m_string);

            // By index, record 0 is unique 101, giving 1010, 101.5 and "N101".
            Assert.Equal(OK, pkTables.GetColumnValueByIndex(ref dwValue, cdwType, 1, 0, 0));
            Assert.Equal(1010u, dwValue);
            Assert.Equal(OK, pkTables.GetColumnValueByIndex(ref fValue, cdwType, 1, 0, 2));
            Assert.Equal(101.5f, fValue);
            Assert.Equal(OK, pkTables.GetColumnValueByIndex(ref kValue, cdwType, 1, 0, 1));
            Assert.Equal("N101", kValue.m_string);

            uint dwCount = 0;
            Assert.Equal(OK, pkTables.GetColumnCountByIndex(ref dwCount, cdwType, 1, 1));
            Assert.Equal(4u, dwCount);
            dwCount = 0;
            Assert.Equal(OK, pkTables.GetColumnCountByUnique(ref dwCount, cdwType, 1, 101));
            Assert.Equal(4u, dwCount);
        }

        [Fact]
        public void RecordObjects_ByIndexAndByUID()
        {
            TDBTableManager pkTables = LoadPath(1, 101, 102);
            byte byResult = 0;

            TDBRecordData pkRecord = pkTables.GetRecordDataByIndex(ref byResult, cdwType, 1, 1);
            Assert.Equal(OK, byResult);
            Assert.Equal("N102", pkRecord.GetStrValue(1).m_string);
            // The record object reads columns of its own record without passing type, table and
            // record again.
            Assert.Equal(TDB_TYPE.TDB_FLOAT, pkRecord.GetDataTypeByIndex(2));
            Assert.Equal(4u, pkRecord.GetCoulmCount());

            pkRecord = pkTables.GetRecordDataByUID(ref byResult, cdwType, 1, 101);
            Assert.Equal(OK, byResult);
            Assert.Equal("Long text of record 101", pkRecord.GetStrValue(3).m_string);
            // Asking past the last column, index 4 of 4, gives TDB_UNKNOWN instead of an error.
            Assert.Equal(TDB_TYPE.TDB_UNKNOWN, pkRecord.GetDataTypeByIndex(4));
        }

        [Fact]
        public void ColumnNames_ComeFromTheFile_OnceForMergedFiles()
        {
            TDBTableManager pkTables = LoadPath(1, 101);
            uint dwCount = 0;
            StringClass kName = new StringClass();

            Assert.Equal(OK, pkTables.GetColumnCount(ref dwCount, cdwType, 1));
            Assert.Equal(4u, dwCount);
            for (uint i = 0; i < dwCount; ++i)
            {
                Assert.Equal(OK, pkTables.GetColumnNameByIndex(cdwType, 1, i, ref kName));
                // Names come from the fixed-width header fields, and the '\0' padding written by
                // TdbWriter does not appear in the result.
                Assert.Equal(TdbWriter.s_astrColumnNames[i], kName.m_string);
            }
            // Column index 4 is one past the last of four.
            Assert.Equal((byte)TDB_SYSTEM_FALG.FIELD_INDEX_OVER, pkTables.GetColumnNameByIndex(cdwType, 1, 4, ref kName));

            // Two files merged into one table still report four columns, so the header is counted
            // once rather than per file; the pkTables fetched earlier also sees this later load.
            Register(cdwType + 1, 1, 201);
            Register(cdwType + 1, 1, 202);
            Assert.Equal(OK, m_pkManager.LoadTdbFile(cdwType + 1));
            Assert.Equal(OK, pkTables.GetColumnCount(ref dwCount, cdwType + 1, 1));
            Assert.Equal(4u, dwCount);
        }

        [Fact]
        public void QueryMistakes_ComeBackAsCodesWithTheirMessages()
        {
            TDBTableManager pkTables = LoadPath(1, 101, 102);
            uint dwValue = 0;
            float fValue = 0;
            StringClass kValue = new StringClass();
            RECORD_DATA data = new RECORD_DATA();
            byte byResult = 0;

            // Type cdwType + 1 was never loaded.
            byte byNoType = pkTables.GetRecordCount(ref dwValue, cdwType + 1, 1);
            Assert.Equal((byte)TDB_SYSTEM_FALG.CANNOT_FIND_TDB_TYPE, byNoType);
            Assert.Equal("TDB 타입을 찾을 수 없음", TDBManager.GetAssertString(byNoType));
            // The type exists but table 2 was never loaded, which gives a different code from an
            // unknown type.
            byte byNoTable = pkTables.GetColumnValueByIndex(ref data, cdwType, 2, 0, 0);
            Assert.Equal((byte)TDB_SYSTEM_FALG.CANNOT_FIND_TDB_TABLE_INDEX, byNoTable);
            Assert.Equal("TDB 파일 인덱스를 찾을 수 없음", TDBManager.GetAssertString(byNoTable));

            // Record index 2 is one past the last of two records.
            byte byIndexOver = pkTables.GetRecordUniqueByIndex(ref dwValue, cdwType, 1, 2);
            Assert.Equal((byte)TDB_SYSTEM_FALG.RECORD_INDEX_OVER, byIndexOver);
            Assert.Equal("TDB 파일 레코드 배열 인덱스 오버", TDBManager.GetAssertString(byIndexOver));
            // Record-object getters return null and report the code through byResult.
            Assert.Null(pkTables.GetRecordDataByIndex(ref byResult, cdwType, 1, 2));
            Assert.Equal((byte)TDB_SYSTEM_FALG.RECORD_INDEX_OVER, byResult);

            byte byNoUnique = pkTables.GetColumnValueByUnique(ref dwValue, cdwType, 1, 999, 0);
            Assert.Equal((byte)TDB_SYSTEM_FALG.CANNOT_FIND_RECORD_UID, byNoUnique);
            Assert.Equal("UID 를 찾을 수 없음", TDBManager.GetAssertString(byNoUnique));
            Assert.Null(pkTables.GetRecordDataByUID(ref byResult, cdwType, 1, 999));
            Assert.Equal(byNoUnique, byResult);

            // Column 1 holds short text, so reading it as uint is a type mismatch; the same code
            // comes back for a float read from the number column and a StringClass read from the
            // float column.
            byte byMismatch = pkTables.GetColumnValueByUnique(ref dwValue, cdwType, 1, 101, 1);
            Assert.Equal((byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR, byMismatch);
            Assert.Equal("TDB 필드 데이터 타입이 잘못 됨", TDBManager.GetAssertString(byMismatch));
            Assert.Equal(byMismatch, pkTables.GetColumnValueByIndex(ref fValue, cdwType, 1, 0, 0));
            Assert.Equal(byMismatch, pkTables.GetColumnValueByIndex(ref kValue, cdwType, 1, 0, 2));
            // A record object reports the mismatch differently: GetStrValue on the number column
            // returns null.
            Assert.Null(pkTables.GetRecordDataByIndex(ref byResult, cdwType, 1, 0).GetStrValue(0));

            // CheckStringType is exercised here on DataType alone, with no loaded value.
            data.DataType = TDB_TYPE.TDB_TEXT_MEDIUM;
            Assert.True(TDBManager.CheckStringType(ref data));
            data.DataType = TDB_TYPE.TDB_NUMBER;
            Assert.False(TDBManager.CheckStringType(ref data));

            // After ClearAllTdbTable the loaded type is gone entirely, so queries report an
            // unknown type rather than an empty table.
            pkTables.ClearAllTdbTable();
            Assert.Equal((byte)TDB_SYSTEM_FALG.CANNOT_FIND_TDB_TYPE, pkTables.GetRecordCount(ref dwValue, cdwType, 1));
        }

        [Fact]
        public void LoadMistakes_ComeBackAsCodesWithTheirMessages()
        {
            // Nothing is registered yet for the fresh manager.
            byte byUnregistered = m_pkManager.LoadTdbFile(cdwType);
            Assert.Equal((byte)TDB_SYSTEM_FALG.CANNOT_FIND_TDB_FILE_NAME_BY_TYPE, byUnregistered);
            Assert.Equal("TDB 타입에 맞는 파일 이름을 찾을수 없음", TDBManager.GetAssertString(byUnregistered));

            // Both files go to table 1 and each holds unique 102, so merging them fails.
            Register(cdwType, 1, 101, 102);
            Register(cdwType, 1, 102);
            byte byDuplicate = m_pkManager.LoadTdbFile(cdwType);
            Assert.Equal((byte)TDB_SYSTEM_FALG.DUPLICATION_UNIQUE, byDuplicate);
            Assert.Equal("TDB 파일 레코드 유니크가 중복됨", TDBManager.GetAssertString(byDuplicate));

            // A header column typed TDB_UNKNOWN makes the load itself fail with the data type
            // error.
            TDB_TYPE[] aeTypes = { TDB_TYPE.TDB_NUMBER, TDB_TYPE.TDB_UNKNOWN };
            MemoryStream kStream = new MemoryStream(TdbWriter.Write(new uint[] { 1 }, aeTypes));
            Assert.Equal((byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR, m_pkManager.LoadTdbFile(cdwType, kStream, 5));
        }
    }
}
