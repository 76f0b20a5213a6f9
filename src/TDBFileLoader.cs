/*
 * Parses the binary table format into a TdbTable. The format is a header with the column and
 * record counts, then each column's name and type code, then every record's unique key, then each
 * record's values column by column. Both LoadTdbFile overloads read the header, set the table's
 * record count and hand the reader to the public SettingRecordData, which calls the private
 * per-value overload for each cell. BinaryReader reads numbers as little-endian integers and
 * floats, and it reads text as UTF-16 characters. Loading stops at the first value with an
 * unrecognised type, or at the first record whose unique the table already holds, and that code is
 * returned.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace TDBLoader
{
    public class TDBFileLoadManager
    {
        /// <summary>
        /// Every ReadChars call below replaces these arrays with the one it returns, so their
        /// starting sizes do not limit how many characters a read yields.
        /// </summary>
        char[] tempShort = new char[TDBDefine.cnShortTextCount];
        char[] tempLarge = new char[TDBDefine.cnLargeTextCount];

        public TDBFileLoadManager()
        {
            
        }

        ~TDBFileLoadManager()
        {
            
        }

        /// <summary>
        /// Opens the named file read-only and parses it into pkTDBTable; acFileName is only read,
        /// despite being passed by ref.
        /// </summary>
        public byte LoadTdbFile(TdbTable pkTDBTable, ref string acFileName, uint dwTDBType, uint dwFileIndex)
        {
            FileStream fstrm;
            fstrm = new FileStream(acFileName,
                FileMode.Open, FileAccess.Read);
            // Disposing the reader at the end of this block also closes fstrm, including when
            // parsing throws.
            using (BinaryReader br = new BinaryReader(fstrm, Encoding.Unicode))
            {
                uint dwColumCount = 0;
                uint dwRecordCount = 0;

                // Header: two uint32 values, column count first, then record count.
                dwColumCount = br.ReadUInt32();
                dwRecordCount = br.ReadUInt32();

                // This must run before SettingRecordData appends this file's uniques, because the
                // table adds the new count to the number of uniques it already holds.
                pkTDBTable.SetRecordCount(dwRecordCount);

                return SettingRecordData(pkTDBTable, br, dwTDBType, dwFileIndex, dwRecordCount, dwColumCount);
            }
        }

        /// <summary>
        /// Runs the same parse as the file overload, starting at the stream's current position;
        /// this method does not close inputStream.
        /// </summary>
        public byte LoadTdbFile(TdbTable pkTDBTable, System.IO.Stream inputStream, uint dwTDBType, uint dwFileIndex)
        {
            BinaryReader br = new BinaryReader(inputStream, Encoding.Unicode);

            uint dwColumCount = 0;
            uint dwRecordCount = 0;

            dwColumCount = br.ReadUInt32();
            dwRecordCount = br.ReadUInt32();

            pkTDBTable.SetRecordCount(dwRecordCount);

            return SettingRecordData(pkTDBTable, br, dwTDBType, dwFileIndex, dwRecordCount, dwColumCount);
        }

        /// <summary>
        /// Columns are read first so every value's type is known before any value is read. The
        /// uniques come next and fix both the record order used by index lookups and the key each
        /// record is stored under.
        /// </summary>
        public byte SettingRecordData(TdbTable pkTdbTable, BinaryReader br, uint dwTDBType, uint dwFileIndex, uint dwRecordCount, uint dwColumCount)
        {
            List<TDB_TYPE> listColumnType = new List<TDB_TYPE>();
            List<uint> listRecordUnique = new List<uint>();
            // These only pre-size the lists, but a count above int.MaxValue turns negative on the
            // cast, and List then throws from the Capacity setter.
            listColumnType.Capacity = (int)dwColumCount;
            listRecordUnique.Capacity = (int)dwRecordCount;

            uint i;
            uint dwRecordUnique;
            byte byResult;

            for (i = 0; i < dwColumCount; ++i)
            {
                // Each name takes exactly 32 UTF-16 characters; trailing NUL characters are
                // stripped below.
                tempShort = br.ReadChars(TDBDefine.cnCulumnNameTextCount);

                // When several files fill one table, a name is kept only for column positions the
                // table does not have yet. Later files' names are still read, so the stream stays
                // aligned.
                if (pkTdbTable.GetColumnCount() <= i)
                {
                    StringClass columnName = new StringClass();
                    columnName.m_string = new string(tempShort).TrimEnd('\0');
                    pkTdbTable.SetColumnName(columnName);
                }

                // The uint32 type code is cast as read; an unknown code is caught only when a
                // value in that column is parsed.
                TDB_TYPE eType = (TDB_TYPE)br.ReadUInt32();
                listColumnType.Add(eType);
            }

            // Each unique is appended to the table's index list at once, before any record values
            // are read.
            for (i = 0; i < dwRecordCount; ++i)
            {
                dwRecordUnique = br.ReadUInt32();

                pkTdbTable.SetRecordUniqueByIndex(dwRecordUnique);

                listRecordUnique.Add(dwRecordUnique);
            }
            

            // Records follow their uniques in the same order: record i is stored under
            // listRecordUnique[i].
            for (i = 0; i < dwRecordCount; ++i)
            {
                TDBRecordData pkRecordData = new TDBRecordData(listRecordUnique[(int)i], dwTDBType, dwFileIndex);

                for(int j = 0; j < dwColumCount; ++j)
                {
                    TDB_TYPE eType = listColumnType[j];

                    byResult = SettingRecordData(pkRecordData, br, eType);
                    // The first bad value aborts the whole load; records already stored in
                    // pkTdbTable stay there.
                    if (byResult != (byte)TDB_SYSTEM_FALG.OK)
                    {
                        return byResult;
                    }
                }

                // Returns DUPLICATION_UNIQUE when an earlier record already used this unique, from
                // this file or from one loaded earlier into the same table.
                byResult = pkTdbTable.SetRecordData(pkRecordData, listRecordUnique[(int)i]);
                if (byResult != (byte)TDB_SYSTEM_FALG.OK)
                {
                    return byResult;
                }
            }

            return (byte)TDB_SYSTEM_FALG.OK;
        }

        /// <summary>
        /// Reads one cell in the layout its column type dictates and appends it to pkRecordData,
        /// keeping the record's values in column order.
        /// </summary>
        private byte SettingRecordData(TDBRecordData pkRecordData, BinaryReader br, TDB_TYPE eType)
        {
            switch (eType)
            {
                case TDB_TYPE.TDB_TEXT_SHORT:
                case TDB_TYPE.TDB_TEXT_MEDIUM:
                case TDB_TYPE.TDB_TEXT_LARGE:
                    {
                        // All three text types share one layout: an int32 character count, then
                        // that many UTF-16 characters.
                        int size = br.ReadInt32();

                        tempLarge = br.ReadChars(size);

                        StringClass stringClass = new StringClass();
                        // Unlike column names, trailing NUL characters are kept in text values.
                        stringClass.m_string = new string(tempLarge);
                        pkRecordData.Add(stringClass, eType);
                    }break;
                case TDB_TYPE.TDB_NUMBER:
                    {
                        uint dwNumber = br.ReadUInt32();
                        pkRecordData.Add(dwNumber, eType);
                    }break;
                case TDB_TYPE.TDB_FLOAT:
                    {
                        float fSingle = br.ReadSingle();
                        pkRecordData.Add(fSingle, eType);
                    }break;
                // Any other type code ends the load with TDB_DATA_TYPE_ERROR, leaving the stream
                // positioned mid-record.
                default:
                    return (byte)TDB_SYSTEM_FALG.TDB_DATA_TYPE_ERROR;
            }

            return (byte)TDB_SYSTEM_FALG.OK;
        }
    }
}
