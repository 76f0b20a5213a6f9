/*
 * StringClass is a mutable wrapper that lets text be passed around as a shared reference. TdbTable
 * holds one loaded table: its column names, a list of record uniques in load order, and a
 * dictionary from unique to TDBRecordData. Lookups by index turn the position into a unique
 * through that list, then continue as lookups by unique, which fetch the record and check the
 * column type before reading through TDBRecordData. Several files can be loaded into one table;
 * each adds its uniques and records, while a later file adds only names for column positions not
 * yet named.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TDBLoader
{
    public class StringClass
    {
        /// <summary>
        /// GetValue and the record lookups hand out the stored object itself, so changing m_string
        /// on a returned object changes the table's data.
        /// </summary>
        public string m_string;
    }

    public class TdbTable
    {
        public TdbTable()
        {
        }

        ~TdbTable()
        {
            ClearRecordData();
        }

        //======================================
        //		Get Methods
        //======================================
        public uint GetColumnCount()
        {
            // This is the number of column names, not the number of values in any record.
            return (uint)m_listColumName.Count;
        }

        public uint GetRecordCount()
        {
            return m_dwRecordCount;
        }

        /// <summary>
        /// Called before this file's uniques are appended, so the total is the uniques already held
        /// plus the new count. Example: a first file of 3 records sets 0 + 3 = 3, and a second file
        /// of 2 records then sets 3 + 2 = 5.
        /// </summary>
        public void SetRecordCount(uint dwCount)
        {
            uint count = (uint)m_listRecordUnique.Count + dwCount;

            m_dwRecordCount = count;
        }

        public void SetRecordUniqueByIndex(uint dwRecordUnique)
        {
            // Appends without any duplicate check; a repeated unique is refused only later, in
            // SetRecordData.
            m_listRecordUnique.Add(dwRecordUnique);	
        }

        public void SetColumnName(StringClass pkColumnName)
        {
            m_listColumName.Add(pkColumnName);
        }

        /// <summary>
        /// A unique that is already present gets DUPLICATION_UNIQUE, and the first record stored
        /// under it is kept.
        /// </summary>
        public byte SetRecordData(TDBRecordData pkRecordData, uint dwUnique)
        {
            if (m_mapTdbRecord.ContainsKey(dwUnique))
            {
                return (byte)TDB_SYSTEM_FALG.DUPLICATION_UNIQUE;
            }

            m_mapTdbRecord.Add(dwUnique, pkRecordData);

            return (byte)TDB_SYSTEM_FALG.OK;
        }

        /// <summary>
        /// Maps the index to its unique and then takes the unique path; returns RECORD_INDEX_OVER
        /// when the index is at or past the length of the uniques list.
        /// </summary>
        public byte GetColumnCountByIndex(ref uint dwCount, uint dwRecordIndex)
        {
            byte result = CheckSizeOverRecordUnique(dwRecordIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwRecordUnique = m_listRecordUnique[(int)dwRecordIndex];

            return GetColumnCountByUnique(ref dwCount, dwRecordUnique);
        }

        public byte GetColumnCountByUnique(ref uint dwCount, uint dwRecordUnique)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TDBRecordData pkRecordData = GetRecordDatabyUnique(dwRecordUnique, ref result);

            if (result == (byte)TDB_SYSTEM_FALG.OK)
            {
                dwCount = pkRecordData.GetCoulmCount();
            }

            return result;
        }

        public byte GetRecordUniqueByIndex(ref uint dwUnique, uint dwRecordIndex)
        {
            byte result = CheckSizeOverRecordUnique(dwRecordIndex);
            if (result == (byte)TDB_SYSTEM_FALG.OK)
            {
                dwUnique = m_listRecordUnique[(int)dwRecordIndex];
            }

            return result;
        }

        /// <summary>
        /// Each ByIndex overload makes the same index-to-unique step, then defers to the matching
        /// ByUnique overload.
        /// </summary>
        public byte GetColumnValueByIndex(ref RECORD_DATA outRecordData, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = CheckSizeOverRecordUnique(dwRecordIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwRecordUnique = m_listRecordUnique[(int)dwRecordIndex];

            return GetColumnValueByUnique(ref outRecordData, dwRecordUnique, dwColumnIndex);
        }

        public byte GetColumnValueByIndex(ref uint outValue, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = CheckSizeOverRecordUnique(dwRecordIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwRecordUnique = m_listRecordUnique[(int)dwRecordIndex];

            return GetColumnValueByUnique(ref outValue, dwRecordUnique, dwColumnIndex);
        }

        public byte GetColumnValueByIndex(ref float outValue, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = CheckSizeOverRecordUnique(dwRecordIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwRecordUnique = m_listRecordUnique[(int)dwRecordIndex];

            return GetColumnValueByUnique(ref outValue, dwRecordUnique, dwColumnIndex);
        }

        public byte GetColumnValueByIndex(ref StringClass outValue, uint dwRecordIndex, uint dwColumnIndex)
        {
            byte result = CheckSizeOverRecordUnique(dwRecordIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwRecordUnique = m_listRecordUnique[(int)dwRecordIndex];

            return GetColumnValueByUnique(ref outValue, dwRecordUnique, dwColumnIndex);
        }

        public byte GetColumnValueByUnique(ref RECORD_DATA outRecordData, uint dwRecordUnique, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TDBRecordData pkRecordData = GetRecordDatabyUnique(dwRecordUnique, ref result);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            // DataType is written once the record is found and before any column check. An
            // out-of-range column yields TDB_UNKNOWN, which matches no case below, so the result
            // is TDB_DATA_TYPE_ERROR rather than FIELD_INDEX_OVER.
            outRecordData.DataType = pkRecordData.GetDataTypeByIndex(dwColumnIndex);

            switch (outRecordData.DataType)
            {
                case TDB_TYPE.TDB_TEXT_SHORT:
                case TDB_TYPE.TDB_TEXT_MEDIUM:
                case TDB_TYPE.TDB_TEXT_LARGE:
                    {
                        // Only the field matching the type is written; the other value fields keep
                        // whatever the caller left there.
                        return pkRecordData.GetValue(ref outRecordData.StringValue, dwColumnIndex);
                    }
                case TDB_TYPE.TDB_NUMBER:
                    {
                        return pkRecordData.GetValue(ref outRecordData.IntegerValue, dwColumnIndex);
                    }
                case TDB_TYPE.TDB_FLOAT:
                    {
                        return pkRecordData.GetValue(ref outRecordData.SingleValue, dwColumnIndex);
                    }
            }

            return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;
        }

        public byte GetColumnValueByUnique(ref uint outValue, uint dwRecordUnique, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TDBRecordData pkRecordData = GetRecordDatabyUnique(dwRecordUnique, ref result);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            // The type is checked before the range, so an out-of-range column also reports
            // TDB_DATA_TYPE_ERROR through TDB_UNKNOWN.
            if (pkRecordData.GetDataTypeByIndex(dwColumnIndex) != TDB_TYPE.TDB_NUMBER)
            {
                return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;
            }

            return pkRecordData.GetValue(ref outValue, dwColumnIndex);
        }

        public byte GetColumnValueByUnique(ref float outValue, uint dwRecordUnique, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TDBRecordData pkRecordData = GetRecordDatabyUnique(dwRecordUnique, ref result);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            if (pkRecordData.GetDataTypeByIndex(dwColumnIndex) != TDB_TYPE.TDB_FLOAT)
            {
                return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;
            }

            return pkRecordData.GetValue(ref outValue, dwColumnIndex);
        }

        /// <summary>
        /// Copies the name string into the caller's object instead of handing out the stored
        /// StringClass, so outValue must not be null.
        /// </summary>
        public byte GetColumnNameByIndex(ref StringClass outValue, uint dwColumnIndex)
        {
            if (m_listColumName.Count <= dwColumnIndex)
                return (byte)TDB_SYSTEM_FALG.FIELD_INDEX_OVER;

            outValue.m_string = m_listColumName[(int)dwColumnIndex].m_string;

            return (byte)TDB_SYSTEM_FALG.OK;
        }

        public byte GetColumnValueByUnique(ref StringClass outValue, uint dwRecordUnique, uint dwColumnIndex)
        {
            byte result = (byte)TDB_SYSTEM_FALG.OK;
            TDBRecordData pkRecordData = GetRecordDatabyUnique(dwRecordUnique, ref result);

            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            // Limits reads to text columns; this is what keeps the string GetValue, which checks
            // no type, from reading a number or float column's slot.
            switch (pkRecordData.GetDataTypeByIndex(dwColumnIndex))
            {
                case TDB_TYPE.TDB_TEXT_SHORT:
                case TDB_TYPE.TDB_TEXT_MEDIUM:
                case TDB_TYPE.TDB_TEXT_LARGE:
                    {
                        return pkRecordData.GetValue(ref outValue, dwColumnIndex);
                    }
            }

            return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;
        }

        //======================================
        //		C# Record by Index OR UID
        //======================================

        public TDBRecordData GetRecordDataByIndex(ref byte byResult, uint dwRecordIdnex)
        {
            // Returns the stored record object rather than a copy, or null together with the
            // failing code.
            byResult = CheckSizeOverRecordUnique(dwRecordIdnex);
            if (byResult != (byte)TDB_SYSTEM_FALG.OK)
                return null;

            uint dwRecordUID = m_listRecordUnique[(int)dwRecordIdnex];

            return GetRecordDataByUID(ref byResult, dwRecordUID);

        }

        public TDBRecordData GetRecordDataByUID(ref byte byResult, uint dwUID)
        {
            // This reset is overwritten by the lookup below on both of its paths.
            byResult = (byte)TDB_SYSTEM_FALG.OK;

            TDBRecordData pkRecordData = GetRecordDatabyUnique(dwUID, ref byResult);

            if (byResult != (byte)TDB_SYSTEM_FALG.OK)
                return null;

            return pkRecordData;
        }
        
        //private
        private void ClearRecordData()
        {
            m_mapTdbRecord.Clear();
        }

        /// <summary>
        /// The bound is the length of the uniques list, not m_dwRecordCount.
        /// </summary>
        private byte CheckSizeOverRecordUnique(uint dwIndex)
        {
            if (m_listRecordUnique.Count <= dwIndex)
            {
                return (byte)TDB_SYSTEM_FALG.RECORD_INDEX_OVER;
            }

            return (byte)TDB_SYSTEM_FALG.OK;
        }

        /// <summary>
        /// byResult is written on both paths; the returned record is null exactly when the code is
        /// CANNOT_FIND_RECORD_UID.
        /// </summary>
        private TDBRecordData GetRecordDatabyUnique(uint dwUnique, ref byte byResult)
        {
            TDBRecordData pkRecordData = null;
            if (!m_mapTdbRecord.TryGetValue(dwUnique, out pkRecordData))
            {
                byResult = (byte)TDB_SYSTEM_FALG.CANNOT_FIND_RECORD_UID;
                return pkRecordData;
            }

            byResult = (byte)TDB_SYSTEM_FALG.OK;

            return pkRecordData;
        }

        //======================================
        //		Member Variables
        //======================================

        private uint m_dwRecordCount;

        /// <summary>
        /// Uniques in load order across all merged files; a position in this list is the record
        /// index used by the ByIndex methods.
        /// </summary>
        List<uint> m_listRecordUnique = new List<uint>();
        
        /// <summary>
        /// Maps a unique to its record, with one entry for each record stored successfully; column
        /// names are kept separately in m_listColumName.
        /// </summary>
        private Dictionary<uint, TDBRecordData> m_mapTdbRecord = new Dictionary<uint, TDBRecordData>();

        // tdb 파일 설명 관련
        // 컬럼 이름
        List<StringClass> m_listColumName = new List<StringClass>();
    }
}
