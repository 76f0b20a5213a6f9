/*
 * Records which files belong to each table type and table index, loads them through
 * TDBFileLoadManager and registers each resulting TdbTable with TDBTableManager. File names must
 * be registered with AddFileNameByType before the type-wide LoadTdbFile can find them. The other
 * two LoadTdbFile overloads load a single file or stream directly. Each step reports its outcome
 * as a TDB_SYSTEM_FALG code cast to byte, and GetAssertString turns such a code into a message.
 */
using System.Collections.Generic;

namespace TDBLoader
{
    public class TDBManager
    {
        public TDBManager()
        {
            m_pkTdbFileLoadMgr = new TDBFileLoadManager();
            m_pkTdbTableMgr = new TDBTableManager();
            m_mapTdbFileName = new Dictionary<uint, List<TdbFileTypeInfo>>();
        }

        public TDBTableManager GetTDBTableManager()
        {
            return m_pkTdbTableMgr;
        }

        /// <summary>
        /// Appends one file entry for the type. Several entries may share a table index; the
        /// type-wide load later merges those files into one table, in the order they were added
        /// here.
        /// </summary>
        public void AddFileNameByType(uint dwType, ref string acFileName, uint dwTableIndex)
        {
            List<TdbFileTypeInfo> pkFileNameList;
            // A value type, so each Add below stores its own copy of it.
            TdbFileTypeInfo tmp;
            if (m_mapTdbFileName.TryGetValue(dwType, out pkFileNameList))
            {
                tmp.dwTableIndex = dwTableIndex;
                tmp.strFileName = acFileName;
                pkFileNameList.Add(tmp);
            }
            else
            {
                List<TdbFileTypeInfo> pkNewList = new List<TdbFileTypeInfo>();
                tmp.dwTableIndex = dwTableIndex;
                tmp.strFileName = acFileName;
                pkNewList.Add(tmp);
                m_mapTdbFileName.Add(dwType, pkNewList);
            }
        }

        /// <summary>
        /// Returns the stored list itself, so changes the caller makes to it affect later loads;
        /// returns null when nothing is registered for the type.
        /// </summary>
        public List<TdbFileTypeInfo> GetFileNameByType(uint dwType)
        {
            if(m_mapTdbFileName.ContainsKey(dwType))
            {
                return m_mapTdbFileName[dwType];
            }

            return null;
        }

        /// <summary>
        /// Loads every registered table of a type, one table index at a time, merging all files
        /// that share an index into one table.
        /// </summary>
        public byte LoadTdbFile(uint dwType)
        {
            List<TdbFileTypeInfo> fileNameList;
            if (!m_mapTdbFileName.TryGetValue(dwType, out fileNameList))
            {
                return (byte)TDB_SYSTEM_FALG.CANNOT_FIND_TDB_FILE_NAME_BY_TYPE;
            }

            int nListCount = fileNameList.Count;

            // Starts at the first registered entry's index; with an empty list the loop ends on
            // its first pass and OK is returned.
            uint dwIndex = 1;
            if (nListCount != 0)
                dwIndex = fileNameList[0].dwTableIndex;

            byte byResult = (byte)TDB_SYSTEM_FALG.OK;

            // Each pass builds one table from every file whose index equals dwIndex, then moves on
            // to dwIndex + 1, and the first index with no files ends the loop. Example: entries
            // with indices 1, 1, 2, 4 give table 1 (from two files) and table 2; index 3 finds
            // nothing, so the file at index 4 is never loaded.
            while (true)
            {
                bool bLoadCheck = false;
                TdbTable pkTable = new TdbTable();

                for (int i = 0; i < nListCount; ++i)
                {
                    if (fileNameList[i].dwTableIndex != dwIndex)
                        continue;

                    string LoadFileName = fileNameList[i].strFileName;
                    // A failing file returns at once; tables already registered for lower indices
                    // stay registered.
                    byResult = m_pkTdbFileLoadMgr.LoadTdbFile(pkTable, ref LoadFileName, dwType, dwIndex);

                    if (byResult != (byte)TDB_SYSTEM_FALG.OK)
                    {
                        return byResult;
                    }
                    
                    bLoadCheck = true;
                }

                if (bLoadCheck)
                {
                    // The method returns the code from the last registration made here. Because a
                    // type/index pair can be registered only once, loading the same type twice
                    // throws from Dictionary.Add inside SetTableData.
                    byResult =  m_pkTdbTableMgr.SetTableData(pkTable, dwType, dwIndex++);
                }
                else
                {
                    break;
                }
            }

            return byResult;
        }

        /// <summary>
        /// Loads one file as table dwTableIndex of dwType without consulting the registered file
        /// names.
        /// </summary>
        public byte LoadTdbFile(uint dwType, ref string LoadFileName, uint dwTableIndex)
        {
            TdbTable pkTable = new TdbTable();
            byte byResult = (byte)TDB_SYSTEM_FALG.OK;

            byResult = m_pkTdbFileLoadMgr.LoadTdbFile(pkTable, ref LoadFileName, dwType, dwTableIndex);

            if (byResult != (byte)TDB_SYSTEM_FALG.OK)
            {
                return byResult;
            }

            return m_pkTdbTableMgr.SetTableData(pkTable, dwType, dwTableIndex);
        }

        /// <summary>
        /// The caller keeps ownership of inputStream; it is read from its current position and is
        /// not closed.
        /// </summary>
        public byte LoadTdbFile(uint dwType, System.IO.Stream inputStream, uint dwTableIndex)
        {
            TdbTable pkTable = new TdbTable();
            byte byResult = (byte)TDB_SYSTEM_FALG.OK;

            byResult = m_pkTdbFileLoadMgr.LoadTdbFile(pkTable, inputStream, dwType, dwTableIndex);

            if (byResult != (byte)TDB_SYSTEM_FALG.OK)
            {
                return byResult;
            }

            return m_pkTdbTableMgr.SetTableData(pkTable, dwType, dwTableIndex);
        }

        /// <summary>
        /// True only for the three text types, which are the cases where TdbTable fills
        /// RECORD_DATA's StringValue.
        /// </summary>
        public static bool CheckStringType(ref RECORD_DATA data)
        {
            switch (data.DataType)
            {
                case TDB_TYPE.TDB_TEXT_SHORT:
                case TDB_TYPE.TDB_TEXT_MEDIUM:
                case TDB_TYPE.TDB_TEXT_LARGE:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// 어썹 메세지 문자열 얻기
        /// </summary>
        public static string GetAssertString(byte eResult)
        {
            // Any code not listed here falls back to the byte's decimal text; for example, 7
            // becomes "7".
            switch ((TDB_SYSTEM_FALG)eResult)
            {
                case TDB_SYSTEM_FALG.CANNOT_FIND_TDB_TYPE:
                    return "TDB 타입을 찾을 수 없음";
                case TDB_SYSTEM_FALG.TDB_FILE_NAME_NULL:
                    return "TDB 파일 이름이 NULL 임";
                case TDB_SYSTEM_FALG.CANNOT_FIND_TDB_FILE_NAME_BY_TYPE:
                    return "TDB 타입에 맞는 파일 이름을 찾을수 없음";
                case TDB_SYSTEM_FALG.TDB_TABLE_NULL:
                    return "TDB TABLE 정보 설정을 할 수 없음";
                case TDB_SYSTEM_FALG.CANNOT_FIND_TDB_TABLE_INDEX:
                    return "TDB 파일 인덱스를 찾을 수 없음";
                case TDB_SYSTEM_FALG.DUPLICATION_UNIQUE:
                    return "TDB 파일 레코드 유니크가 중복됨";
                case TDB_SYSTEM_FALG.RECORD_INDEX_OVER:
                    return "TDB 파일 레코드 배열 인덱스 오버";
                case TDB_SYSTEM_FALG.CANNOT_FIND_RECORD_UID:
                    return "UID 를 찾을 수 없음";
                case TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR:
                    return "TDB 필드 데이터 타입이 잘못 됨";
                case TDB_SYSTEM_FALG.FIELD_INDEX_OVER:
                    return "TDB 필드 배열 인덱스 오버";
                case TDB_SYSTEM_FALG.DATA_INDEX_OVER:
                    return "TDB 필드 데이터 저장 배열 인덱스 오버";
                case TDB_SYSTEM_FALG.FILE_LOAD_FAIL:
                    return "TDB 파일 로드 실패";
                case TDB_SYSTEM_FALG.TDBMANAGER_NULL:
                    return "라이브러리 TdbManager NULL";
                case TDB_SYSTEM_FALG.FILE_SAVE_FAIL:
                    return "TDB 파일 저장 실패";
                case TDB_SYSTEM_FALG.FILE_SAVE_FAIL_RECORD_ZERO:
                    return "MDB에 레코드가 존재 하지 않아 저장 실패";
                default:
                    return eResult.ToString();
            }
        }

        /// <summary>
        /// Maps a table type to its file entries; only AddFileNameByType fills it.
        /// </summary>
        private Dictionary<uint, List<TdbFileTypeInfo>> m_mapTdbFileName;

        /// <summary>
        /// Created in the constructor and used for the lifetime of this manager; the table manager
        /// holds every table loaded here.
        /// </summary>
        private TDBFileLoadManager m_pkTdbFileLoadMgr = null;
        private TDBTableManager m_pkTdbTableMgr = null;
    }
}
