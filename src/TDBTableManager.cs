/*
 * Keeps loaded tables in a registry keyed first by table type, then by table index. SetTableData
 * adds a table. Every query resolves the pair through GetTdbTable: when both keys exist it
 * forwards to that TdbTable, otherwise it returns CANNOT_FIND_TDB_TYPE or
 * CANNOT_FIND_TDB_TABLE_INDEX. Results come back as TDB_SYSTEM_FALG codes cast to byte, with
 * values written into ref parameters or returned as record objects.
 */
using System.Collections.Generic;

namespace TDBLoader
{
    public class TDBTableManager
    {
        public TDBTableManager()
        {
        }

        ~TDBTableManager()
        {
            ClearAllTdbTable();
        }

        /// <summary>
        /// A null table is refused with TDB_TABLE_NULL. A type's inner dictionary is created on
        /// first use. Adding an index that type already holds throws ArgumentException from
        /// Dictionary.Add instead of returning a code.
        /// </summary>
        public byte SetTableData(TdbTable pkTable, uint dwType, uint dwTableIndex)
        {
            if (pkTable == null)
            {
                return (byte)TDB_SYSTEM_FALG.TDB_TABLE_NULL;
            }

            Dictionary<uint, TdbTable> mapTDB = null;
            if (m_mapTdbTable.TryGetValue(dwType, out mapTDB))
            {
                mapTDB.Add(dwTableIndex, pkTable);
                return (byte)TDB_SYSTEM_FALG.OK;
            }

            mapTDB = new Dictionary<uint,TdbTable>();
            mapTDB.Add(dwTableIndex, pkTable);
            m_mapTdbTable.Add(dwType, mapTDB);

            return (byte)TDB_SYSTEM_FALG.OK;
        }

        /// <summary>
        /// acColumnName must already refer to an object, because the table copies the name string
        /// into it.
        /// </summary>
        public byte GetColumnNameByIndex(uint dwType, uint dwTableIndex, uint dwColumnIndex, ref StringClass acColumnName)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnNameByIndex(ref acColumnName, dwColumnIndex);
        }

        /// <summary>
        /// Fills DataType and the single value field that matches it.
        /// </summary>
        public byte GetColumnValueByIndex(ref RECORD_DATA outRecordData, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByIndex(ref outRecordData, dwRecordIndex, dwColumnIndex);
        }

        /// <summary>
        /// Fails with TDB_DATA_TYPE_ERROR unless the column's type is TDB_NUMBER.
        /// </summary>
        public byte GetColumnValueByIndex(ref uint outValue, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByIndex(ref outValue, dwRecordIndex, dwColumnIndex);
        }

        /// <summary>
        /// Fails with TDB_DATA_TYPE_ERROR unless the column's type is TDB_FLOAT.
        /// </summary>
        public byte GetColumnValueByIndex(ref float outValue, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByIndex(ref outValue, dwRecordIndex, dwColumnIndex);
        }

        /// <summary>
        /// Succeeds only for the three text types; the returned object is the table's own.
        /// </summary>
        public byte GetColumnValueByIndex(ref StringClass outValue, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByIndex(ref outValue, dwRecordIndex, dwColumnIndex);
        }

        /// <summary>
        /// The value named dwRecordIndex is passed on as a record unique, the key read from the
        /// file, not as a load-order position.
        /// </summary>
        public byte GetColumnValueByUnique(ref RECORD_DATA outRecordData, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByUnique(ref outRecordData, dwRecordIndex, dwColumnIndex);
        }

        /// <summary>
        /// As above, dwRecordIndex is used as a record unique.
        /// </summary>
        public byte GetColumnValueByUnique(ref uint outValue, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByUnique(ref outValue, dwRecordIndex, dwColumnIndex);
        }

        public byte GetColumnValueByUnique(ref float outValue, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByUnique(ref outValue, dwRecordIndex, dwColumnIndex);
        }

        public byte GetColumnValueByUnique(ref StringClass outValue, uint dwType, uint dwTableIndex, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnValueByUnique(ref outValue, dwRecordIndex, dwColumnIndex);
        }

        /// <summary>
        /// Turns a load-order position into the unique stored at that position.
        /// </summary>
        public byte GetRecordUniqueByIndex(ref uint dwUnique, uint dwType, uint dwTableIndex, uint dwRecordIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetRecordUniqueByIndex(ref dwUnique, dwRecordIndex);
        }

        /// <summary>
        /// dwCount becomes the table's stored record count, the sum over every file merged into it;
        /// it is left unchanged on failure.
        /// </summary>
        public byte GetRecordCount(ref uint dwCount, uint dwType, uint dwTableIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result == (byte)TDB_SYSTEM_FALG.OK)
            {
                dwCount = pkTable.GetRecordCount();
            }

            return result;
        }

        /// <summary>
        /// Counts the table's column names, not the values in any one record.
        /// </summary>
        public byte GetColumnCount(ref uint dwCount, uint dwType, uint dwTableIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result == (byte)TDB_SYSTEM_FALG.OK)
            {
                dwCount = pkTable.GetColumnCount();
            }

            return result;
        }

        /// <summary>
        /// Counts the values in one record, which can differ from GetColumnCount when merged files
        /// have different column counts.
        /// </summary>
        public byte GetColumnCountByIndex(ref uint dwCount, uint dwType, uint dwTableIndex, uint dwRecordIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnCountByIndex(ref dwCount, dwRecordIndex);
        }

        /// <summary>
        /// dwRecordIndex is again used as a record unique.
        /// </summary>
        public byte GetColumnCountByUnique(ref uint dwCount, uint dwType, uint dwTableIndex, uint dwRecordIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            return pkTable.GetColumnCountByUnique(ref dwCount, dwRecordIndex);
        }
        
        //======================================
        //		Record 반환 C# 전용
        //======================================

        public TDBRecordData GetRecordDataByIndex(ref byte byResult, uint dwType, uint dwTableIndex, uint dwRecordIndex)
        {
            // This reset to OK is overwritten by the lookup either way.
            byResult = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref byResult);

            if (byResult != (byte)TDB_SYSTEM_FALG.OK)
                return null;

            // Returns the stored record object; on failure it returns null with RECORD_INDEX_OVER
            // or CANNOT_FIND_RECORD_UID.
            return pkTable.GetRecordDataByIndex(ref byResult, dwRecordIndex);
        }

        /// <summary>
        /// Looks a record up directly by its unique; returns null with a code when the type, index
        /// or unique is missing.
        /// </summary>
        public TDBRecordData GetRecordDataByUID(ref byte byResult, uint dwType, uint dwTableIndex, uint dwUID)
        {
            byResult = (byte)TDB_SYSTEM_FALG.OK;
            TdbTable pkTable = GetTdbTable(dwType, dwTableIndex, ref byResult);

            if (byResult != (byte)TDB_SYSTEM_FALG.OK)
                return null;

            return pkTable.GetRecordDataByUID(ref byResult, dwUID);
        }
        
        // all clear
        public void ClearAllTdbTable()
        {
            // Drops every type and index, so later queries return CANNOT_FIND_TDB_TYPE until
            // tables are set again.
            m_mapTdbTable.Clear();
        }

        /// <summary>
        /// Two-step lookup. byResult is written on every path and is OK only when both keys are
        /// present; the table is null otherwise.
        /// </summary>
        private TdbTable GetTdbTable(uint dwType, uint dwTableIndex, ref byte byResult)
        {
            Dictionary<uint, TdbTable> mapTDB = null;
            if (!m_mapTdbTable.TryGetValue(dwType, out mapTDB))
            {
                byResult = (byte)TDB_SYSTEM_FALG.CANNOT_FIND_TDB_TYPE;
                return null;
            }

            TdbTable pkTable = null;
            if (!mapTDB.TryGetValue(dwTableIndex, out pkTable))
            {
                byResult = (byte)TDB_SYSTEM_FALG.CANNOT_FIND_TDB_TABLE_INDEX;
                return null;
            }

            byResult = (byte)TDB_SYSTEM_FALG.OK;

            return pkTable;
        }

        //멤버변수
        Dictionary<uint, Dictionary<uint, TdbTable>> m_mapTdbTable = new Dictionary<uint, Dictionary<uint, TdbTable>>();
    }
}
