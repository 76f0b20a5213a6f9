/*
 * Lays out a file as column count, record count and a header entry per column: a name of
 * TDBDefine.cnShortTextCount chars padded with '\0', then the type as uint. All uniques follow,
 * then every record's values column by column. A float is unique + 0.5, text is an int char count
 * plus its chars, and anything else is unique × 10 as uint, so unique 102 gives 102.5, "N102" and
 * 1020.
 */
using System.IO;
using System.Text;

namespace TDBLoader.Tests
{
    // Writes TDB bytes in the layout TDBFileLoadManager reads. Each value is made from its record's
    // unique, so that a test can tell which record it came from.
    public static class TdbWriter
    {
        public static readonly string[] s_astrColumnNames = { "ID", "Name", "Speed", "Desc" };
        public static readonly TDB_TYPE[] s_aeColumnTypes = { TDB_TYPE.TDB_NUMBER, TDB_TYPE.TDB_TEXT_SHORT, TDB_TYPE.TDB_FLOAT, TDB_TYPE.TDB_TEXT_LARGE };

        public static byte[] Write(uint[] adwUniques, TDB_TYPE[] aeTypes = null)
        {
            // aeTypes may not have more entries than s_astrColumnNames, since names are taken by
            // the same index.
            aeTypes = aeTypes ?? s_aeColumnTypes;
            MemoryStream kStream = new MemoryStream();
            // Encoding.Unicode makes each char written below take two bytes.
            BinaryWriter bw = new BinaryWriter(kStream, Encoding.Unicode);

            bw.Write((uint)aeTypes.Length);
            bw.Write((uint)adwUniques.Length);
            for (int i = 0; i < aeTypes.Length; ++i)
            {
                bw.Write(s_astrColumnNames[i].PadRight(TDBDefine.cnShortTextCount, '\0').ToCharArray());
                bw.Write((uint)aeTypes[i]);
            }

            foreach (uint dwUnique in adwUniques)
                bw.Write(dwUnique);

            foreach (uint dwUnique in adwUniques)
            {
                foreach (TDB_TYPE eType in aeTypes)
                {
                    if (eType == TDB_TYPE.TDB_FLOAT)
                    {
                        bw.Write(dwUnique + 0.5f);
                    }
                    else if (eType >= TDB_TYPE.TDB_TEXT_SHORT && eType <= TDB_TYPE.TDB_TEXT_LARGE)
                    {
                        string strText = Text(dwUnique, eType);
                        bw.Write(strText.Length);
                        bw.Write(strText.ToCharArray());
                    }
                    else
                    {
                        bw.Write(dwUnique * 10);
                    }
                }
            }

            return kStream.ToArray();
        }

        public static string Text(uint dwUnique, TDB_TYPE eType)
        {
            // Only short text gets the "N" form; medium and large both get the long sentence.
            return eType == TDB_TYPE.TDB_TEXT_SHORT ? "N" + dwUnique : "Long text of record " + dwUnique;
        }
    }
}
