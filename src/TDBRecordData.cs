/*
 * Holds one record's values in three typed lists (unsigned numbers, floats and strings), plus two
 * per-column lists giving each column's type and its slot in the matching typed list. The Add
 * overloads must be called in column order, because a value's position in the per-column lists is
 * its column index. The GetValue overloads and GetStrValue map a column index to its typed slot
 * and report an out-of-range index or a wrong type as a TDB_SYSTEM_FALG code, or as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TDBLoader
{
    public class TDBRecordData
    {
        /// <summary>
        /// The unique, table type and file index passed in by the loader when the record is
        /// created.
        /// </summary>
        uint m_dwUnique;
        uint m_dwTDBType;
        uint m_dwFileIndex;

        /// <summary>
        /// Entry i is column i's type; this list stays the same length as m_listIndexDatas.
        /// </summary>
        List<TDB_TYPE> m_listDataTypes = new List<TDB_TYPE>();
        /// <summary>
        /// Entry i is column i's slot within whichever typed list matches its type.
        /// </summary>
        List<uint> m_listIndexDatas = new List<uint>();
        List<uint> m_listNumberDatas = new List<uint>();
        List<float> m_listSingleDatas = new List<float>();
        List<StringClass> m_listStringDatas = new List<StringClass>();

        public TDBRecordData(uint dwUnique, uint dwTDBType, uint dwFileIndex)
        {
            m_dwUnique = dwUnique;
            m_dwTDBType = dwTDBType;
            m_dwFileIndex = dwFileIndex;
        }

        ~TDBRecordData()
        {
            ClearData();
        }

        public void ClearData()
        {
            m_listDataTypes.Clear();
            m_listIndexDatas.Clear();
            m_listNumberDatas.Clear();
            m_listSingleDatas.Clear();
            m_listStringDatas.Clear();
        }

        public void Add(uint value, TDB_TYPE eType)
        {
            // The slot is the typed list's count before the add. Example: adding a number, a
            // string, then a number gives slots 0, 0, 1 with types TDB_NUMBER, a text type,
            // TDB_NUMBER, so column 2 reads m_listNumberDatas[1]. eType is stored exactly as the
            // caller passes it.
            AddIndexData((uint)m_listNumberDatas.Count, eType);
            m_listNumberDatas.Add(value);
        }

        public void Add(float value, TDB_TYPE eType)
        {
            AddIndexData((uint)m_listSingleDatas.Count, eType);
            m_listSingleDatas.Add(value);
        }

        public void Add(StringClass value, TDB_TYPE eType)
        {
            AddIndexData((uint)m_listStringDatas.Count, eType);
            m_listStringDatas.Add(value);
        }

        /// <summary>
        /// Checks run in this order: column range (FIELD_INDEX_OVER), slot range (DATA_INDEX_OVER),
        /// then column type (TDB_DATA_TYPE_ERROR). value is left unchanged on any failure.
        /// </summary>
        public byte GetValue(ref uint value, uint dwColumnIndex)
        {
            byte result = CheckOverIndex(dwColumnIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwIndex = m_listIndexDatas[(int)dwColumnIndex];

            if (m_listNumberDatas.Count <= dwIndex)
                return (byte)TDB_SYSTEM_FALG.DATA_INDEX_OVER;

            if (GetDataTypeByIndex(dwColumnIndex) != TDB_TYPE.TDB_NUMBER)
                return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;

            value = m_listNumberDatas[(int)dwIndex];

            return result;
        }

        public byte GetValue(ref float value, uint dwColumnIndex)
        {
            byte result = CheckOverIndex(dwColumnIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwIndex = m_listIndexDatas[(int)dwColumnIndex];

            if (m_listSingleDatas.Count <= dwIndex)
                return (byte)TDB_SYSTEM_FALG.DATA_INDEX_OVER;

            if (GetDataTypeByIndex(dwColumnIndex) != TDB_TYPE.TDB_FLOAT)
                return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;

            value = m_listSingleDatas[(int)dwIndex];

            return result;
        }

        /// <summary>
        /// No column type is checked here; TdbTable checks the type before calling this overload.
        /// The stored StringClass object itself is returned, not a copy.
        /// </summary>
        public byte GetValue(ref StringClass value, uint dwColumnIndex)
        {
            byte result = CheckOverIndex(dwColumnIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            uint dwIndex = m_listIndexDatas[(int)dwColumnIndex];

            if (m_listStringDatas.Count <= dwIndex)
                return (byte)TDB_SYSTEM_FALG.DATA_INDEX_OVER;

            value = m_listStringDatas[(int)dwIndex];

            return result;
        }

        /// <summary>
        /// An out-of-range column gives TDB_UNKNOWN instead of an error code, so callers that
        /// switch on the type see it as a type mismatch.
        /// </summary>
        public TDB_TYPE GetDataTypeByIndex(uint dwColumnIndex)
        {
            if (CheckOverDataType(dwColumnIndex))
                return TDB_TYPE.TDB_UNKNOWN;

            return m_listDataTypes[(int)dwColumnIndex];
        }

        /// <summary>
        /// This is the number of values added to the record, which can differ from the table's
        /// count of column names.
        /// </summary>
        public uint GetCoulmCount()
        {
            return (uint)m_listIndexDatas.Count;
        }

        /// <summary>
        /// Appends a column's slot and type together, keeping the two per-column lists in step.
        /// </summary>
        public void AddIndexData(uint dwIndex, TDB_TYPE eType)
        {
            m_listIndexDatas.Add(dwIndex);
            m_listDataTypes.Add(eType);
        }

        public byte CheckOverIndex(uint dwColumnIndex)
        {
            if (m_listIndexDatas.Count <= dwColumnIndex)
            {
                return (byte)TDB_SYSTEM_FALG.FIELD_INDEX_OVER;
            }

            return (byte)TDB_SYSTEM_FALG.OK;
        }

        public bool CheckOverDataType(uint dwColumnIndex)
        {
            if (m_listDataTypes.Count <= dwColumnIndex)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns OK only for an in-range text column whose slot exists, STRING_DATA_OVER when the
        /// slot is missing, and TDB_DATA_TYPE_ERROR for any non-text column.
        /// </summary>
        public byte CheckStrDataType(uint dwColumnIndex)
        {
            byte result = CheckOverIndex(dwColumnIndex);
            if (result != (byte)TDB_SYSTEM_FALG.OK)
                return result;

            TDB_TYPE type = GetDataTypeByIndex(dwColumnIndex);
            if (type == TDB_TYPE.TDB_TEXT_LARGE || type == TDB_TYPE.TDB_TEXT_MEDIUM || type == TDB_TYPE.TDB_TEXT_SHORT)
            {
                uint dwIndex = m_listIndexDatas[(int)dwColumnIndex];

                if (m_listStringDatas.Count <= dwIndex)
                {
                    return (byte)TDB_SYSTEM_FALG.STRING_DATA_OVER;
                }

                return result;
            }

            return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;
        }

        /// <summary>
        /// Returns null on any failure from CheckStrDataType; otherwise returns the stored object
        /// itself.
        /// </summary>
        public StringClass GetStrValue(uint dwColumnIndex)
        {
            if (CheckStrDataType(dwColumnIndex) != (byte)TDB_SYSTEM_FALG.OK)
                return null;

            uint dwIndex = m_listIndexDatas[(int)dwColumnIndex];
                 
            return m_listStringDatas[(int)dwIndex];
        }
    }
}
