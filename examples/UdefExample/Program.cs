/*
 * Builds a UdefObject with one code column and one measure column and fills three UdefRows through
 * column objects found by their codes. CreateArchive turns the description and rows into zip
 * bytes, which go to the file. The program then reopens the file with SharpZipLib. It parses the
 * first .xml entry as the description and reads the data entry named by that description's
 * FileName row by row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using UniversalDataExchangeFormat.Format;
using UniversalDataExchangeFormat.Serialization;

namespace UdefExample
{
    /// <summary>
    /// Writes a description of population figures by region with three rows into an archive (the file named
    /// on the command line, by default udef-example.zip), then opens the archive and prints what it reads back.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // With no argument the archive goes to udef-example.zip in the working directory,
            // replacing any file already there.
            string path = args.Length > 0 ? args[0] : "udef-example.zip";
            var udef = new UdefObject("Population by region", DateTime.Today, "population.csv", 3, "12", "0601001",
                new UdefPeriod(2024, 1, 3, "March"));
            udef.AddColumn(columntype.dictionarycode, "OKATO", name: "Region");
            udef.AddColumn(columntype.measurevalue, "POP", dataType: UdefDataType.FloatingPointNumber);
            var rows = new List<UdefRow>();
            foreach (var figure in new[] { new object[] { "45", 12.5 }, new object[] { "46", 7.25 }, new object[] { "47", 3.0 } })
            {
                var row = new UdefRow(udef.Columns);
                // Cells are indexed by column object, so each column added above is looked up
                // again by the code it was given.
                row[udef.GetDataColumnByKspCodeOrNull("OKATO")] = figure[0];
                row[udef.GetDataColumnByKspCodeOrNull("POP")] = figure[1];
                rows.Add(row);
            }
            File.WriteAllBytes(path, udef.CreateArchive(rows));
            Console.WriteLine("Wrote " + path);

            using (var zip = new ZipFile(path))
            {
                // First throws InvalidOperationException if the archive holds no entry ending in
                // .xml, in any letter case.
                ZipEntry descriptionEntry = zip.Cast<ZipEntry>().First(e => e.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
                UdefObject read;
                using (Stream description = zip.GetInputStream(descriptionEntry))
                {
                    read = UdefObject.ReadDescription(description);
                }
                Console.WriteLine("{0}: {1}, {2} rows, period {3} {4}", descriptionEntry.Name, read.DataDescription, read.RowsCount,
                    read.PeriodName, read.PeriodYear);
                Console.WriteLine(string.Join("\t", read.Columns.Select(c => c.KspCode)));
                // The data entry is found by the file name the description itself records, not by
                // a fixed name.
                ZipEntry dataEntry = zip.GetEntry(read.FileName);
                // The reader gets a function that opens the data entry rather than an open stream.
                // The zip must stay open while rows are read, so the loop sits inside the using
                // block.
                foreach (UdefRow row in UdefRow.GetDataEnumerable(read, () => zip.GetInputStream(dataEntry)))
                {
                    // Each row is printed in the column order of the description read back,
                    // tab-separated like the header line above.
                    Console.WriteLine(string.Join("\t", read.Columns.Select(c => row[c])));
                }
            }
        }
    }
}
