/*
 * Registers every command-line path under one TDB type, with a table index equal to its 1-based
 * position, loads them all in one LoadTdbFile call and prints each table as tab-separated lines: a
 * header of column names, then one line per record. Each query returns a byte status, and the
 * first status that is not OK stops all further output. Main then prints that status's message
 * from GetAssertString and exits with 1.
 */
using System;
using System.Collections.Generic;
using TDBLoader;

namespace TdbDump
{
    // TdbDump FILE...: loads each file as its own table of one type and prints its columns and records.
    public static class Program
    {
        const uint cdwType = 1;
        const byte OK = (byte)TDB_SYSTEM_FALG.OK;

        public static int Main(string[] args)
        {
            TDBManager kManager = new TDBManager();
            for (int i = 0; i < args.Length; ++i)
            {
                string strFileName = args[i];
                // Table indices start at 1 so that the dump loop below, which also starts at 1,
                // finds the table of args[i] at i + 1; with no arguments nothing is registered for
                // the type and the load returns a failure code.
                kManager.AddFileNameByType(cdwType, ref strFileName, (uint)i + 1);
            }

            byte byResult = kManager.LoadTdbFile(cdwType);
            for (uint dwTableIndex = 1; byResult == OK && dwTableIndex <= args.Length; ++dwTableIndex)
            {
                byResult = DumpTable(kManager.GetTDBTableManager(), dwTableIndex);
            }

            if (byResult != OK)
            {
                Console.WriteLine(TDBManager.GetAssertString(byResult));
                return 1;
            }

            return 0;
        }

        static byte DumpTable(TDBTableManager pkTables, uint dwTableIndex)
        {
            uint dwColumnCount = 0;
            uint dwRecordCount = 0;
            byte byResult = pkTables.GetColumnCount(ref dwColumnCount, cdwType, dwTableIndex);
            if (byResult == OK)
                byResult = pkTables.GetRecordCount(ref dwRecordCount, cdwType, dwTableIndex);

            // The header starts with "unique" because every record line starts with the record's
            // unique before its column values.
            List<string> listLine = new List<string> { "unique" };
            StringClass kName = new StringClass();
            for (uint i = 0; byResult == OK && i < dwColumnCount; ++i)
            {
                byResult = pkTables.GetColumnNameByIndex(cdwType, dwTableIndex, i, ref kName);
                listLine.Add(kName.m_string);
            }

            if (byResult != OK)
                return byResult;

            Console.WriteLine("table {0}: {1} columns", dwTableIndex, dwColumnCount);
            Console.WriteLine(string.Join("\t", listLine));

            for (uint dwRecordIndex = 0; dwRecordIndex < dwRecordCount; ++dwRecordIndex)
            {
                uint dwUnique = 0;
                byResult = pkTables.GetRecordUniqueByIndex(ref dwUnique, cdwType, dwTableIndex, dwRecordIndex);
                // The header list is reused for each record, so it is emptied before the row is
                // built.
                listLine.Clear();
                listLine.Add(dwUnique.ToString());

                // A failed unique lookup skips the columns and ends the dump with that code at the
                // check below.
                for (uint i = 0; byResult == OK && i < dwColumnCount; ++i)
                {
                    RECORD_DATA data = new RECORD_DATA();
                    byResult = pkTables.GetColumnValueByIndex(ref data, cdwType, dwTableIndex, dwRecordIndex, i);
                    // Text types print their text; floats use the invariant culture so 102.5 never
                    // prints as 102,5; every other type prints IntegerValue.
                    if (TDBManager.CheckStringType(ref data))
                        listLine.Add(data.StringValue.m_string);
                    else if (data.DataType == TDB_TYPE.TDB_FLOAT)
                        listLine.Add(data.SingleValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    else
                        listLine.Add(data.IntegerValue.ToString());
                }

                if (byResult != OK)
                    return byResult;

                Console.WriteLine(string.Join("\t", listLine));
            }

            return OK;
        }
    }
}
