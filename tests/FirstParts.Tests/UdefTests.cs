/*
 * Exercises the UDEF format end to end. A description with two columns is written as XML and read
 * back, rows are written as data and parsed again, and both are packed into a zip archive.
 * Description builds the shared description for a given row count. Data turns value pairs into
 * data bytes through UdefRow.WriteData. The reading tests feed hand-made windows-1251 or UTF-8
 * bytes to check row and column counts, a value broken over lines, and a character split across a
 * read boundary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using UniversalDataExchangeFormat.Format;
using UniversalDataExchangeFormat.Serialization;
using Xunit;

public class UdefTests
{
    private static UdefObject Description(int rows)
    {
        // The file name is given with spaces around it; the round trip below expects it trimmed to
        // people.csv.
        var udef = new UdefObject("Population", new DateTime(2024, 1, 31), " people.csv ", rows, "12", "0601001", new UdefPeriod(2024, 1, 3, "March"));
        udef.AddColumn(columntype.dictionarycode, "OKATO", name: "Region");
        udef.AddColumn(columntype.measurevalue, "POP", dataType: UdefDataType.FloatingPointNumber);
        return udef;
    }

    private static byte[] Data(UdefObject udef, params object[][] values)
    {
        var rows = values.Select(v =>
        {
            var row = new UdefRow(udef.Columns);
            // Columns are looked up by code, so each value array must hold the OKATO value first
            // and the POP value second.
            row[udef.GetDataColumnByKspCodeOrNull("OKATO")] = v[0];
            row[udef.GetDataColumnByKspCodeOrNull("POP")] = v[1];
            return row;
        }).ToArray();
        var stream = new MemoryStream();
        UdefRow.WriteData(udef, stream, rows);
        return stream.ToArray();
    }

    [Fact]
    public void DescriptionRowsAndArchiveRoundTrip()
    {
        var udef = Description(2);
        var xml = new MemoryStream();
        UdefObject.WriteDescription(udef, xml);
        var read = UdefObject.ReadDescription(new MemoryStream(xml.ToArray()));
        Assert.Equal("people.csv", read.FileName);
        Assert.Equal(2, read.RowsCount);
        Assert.Equal(new[] { "OKATO", "POP" }, read.Columns.Select(c => c.KspCode));
        Assert.Equal(2024, read.PeriodYear);

        byte[] data = Data(udef, new object[] { "45", 12.5 }, new object[] { "46", 3.0 });
        // GetDataEnumerable takes a stream factory rather than a stream; each call of this lambda
        // makes a fresh stream over the same bytes.
        var rows = UdefRow.GetDataEnumerable(read, () => new MemoryStream(data)).ToList();
        Assert.Equal("45", rows[0][read.GetDataColumnByKspCodeOrNull("OKATO")]);
        // Values come back as strings: 12.5 stays "12.5", and 3.0 is expected as "3" with no
        // fractional part.
        Assert.Equal("12.5", rows[0][read.GetDataColumnByKspCodeOrNull("POP")]);
        Assert.Equal("3", rows[1][read.GetDataColumnByKspCodeOrNull("POP")]);

        byte[] archive = udef.CreateArchive(new List<UdefRow>(UdefRow.GetDataEnumerable(read, () => new MemoryStream(data))));
        using (var zip = new ZipFile(new MemoryStream(archive)))
        {
            // Entries are expected in this order, the description named after the data file with
            // an xml extension.
            Assert.Equal(new[] { "people.xml", "people.csv" }, zip.Cast<ZipEntry>().Select(e => e.Name));
        }
    }

    [Fact]
    public void ReadingChecksRowAndColumnCounts()
    {
        var udef = Description(3);
        // In these data bytes "#" separates columns; the description declares three rows but only
        // two are given, so reading must throw.
        byte[] twoRows = Encoding.GetEncoding("windows-1251").GetBytes("45#1" + Environment.NewLine + "46#2" + Environment.NewLine);
        Assert.Throws<UdefException>(() => UdefRow.GetDataEnumerable(udef, () => new MemoryStream(twoRows)).ToList());

        var one = Description(1);
        byte[] wide = Encoding.GetEncoding("windows-1251").GetBytes("45#1#9" + Environment.NewLine);
        // Three values on a line for a two-column description must throw as well.
        Assert.Throws<UdefException>(() => UdefRow.GetDataEnumerable(one, () => new MemoryStream(wide)).ToList());

        // A value broken over two lines is glued back into one row.
        byte[] broken = Encoding.GetEncoding("windows-1251").GetBytes("a" + Environment.NewLine + "b#7" + Environment.NewLine);
        // Line "a" has too few columns, so the next line is expected to be joined to it, with the
        // line break kept inside the value.
        var row = UdefRow.GetDataEnumerable(one, () => new MemoryStream(broken)).Single();
        Assert.Equal("a" + Environment.NewLine + "b", row[one.GetDataColumnByKspCodeOrNull("OKATO")]);

        // Writing zero rows for a description that declares three rows must throw too.
        Assert.Throws<UdefException>(() => UdefRow.WriteData(udef, new MemoryStream(), new UdefRow[0]));
    }

    [Fact]
    public void Utf8CharacterAcrossTheOneMegabyteReadIsKept()
    {
        var xml = new MemoryStream();
        UdefObject.WriteDescription(Description(2), xml);
        // Rewrites the encoding name in the XML so that the description declares UTF-8 for its
        // data.
        var udef = UdefObject.ReadDescription(new MemoryStream(Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(xml.ToArray()).Replace("windows-1251", "utf-8"))));

        // The two bytes of the last letter lie on both sides of the first 1 MB read.
        string region = new string('x', 1024 * 1024 - 1) + "Ж";
        // There are 1024*1024-1 one-byte letters and then Ж, which takes two bytes in UTF-8, so
        // its first byte ends the first megabyte and its second byte starts the next read.
        byte[] data = Encoding.UTF8.GetBytes(region + "#1" + Environment.NewLine + "46#2" + Environment.NewLine);
        var rows = UdefRow.GetDataEnumerable(udef, () => new MemoryStream(data)).ToList();
        Assert.Equal(region, rows[0][udef.GetDataColumnByKspCodeOrNull("OKATO")]);
    }
}
