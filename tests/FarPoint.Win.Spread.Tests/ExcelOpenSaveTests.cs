using System;
using System.IO;
using System.IO.Packaging;
using System.Text;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using Xunit;

/// <summary>The grid's Excel open, as far as it runs without the licensed control: the grid's import context under the .xlsx reader.</summary>
public class ExcelOpenSaveTests
{
    private static MemoryStream Xlsx()
    {
        const string Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        var stream = new MemoryStream();
        using (var package = Package.Open(stream, FileMode.Create))
        {
            var book = package.CreatePart(new Uri("/xl/workbook.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
            var xml = Encoding.UTF8.GetBytes("<workbook xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main' xmlns:r='" + Rel + "'><sheets><sheet name='Data' sheetId='1' r:id='rId1'/></sheets></workbook>");
            using (var s = book.GetStream()) s.Write(xml, 0, xml.Length);
            var sheet = package.CreatePart(new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml");
            xml = Encoding.UTF8.GetBytes("<worksheet xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main'><sheetData><row r='1'><c r='A1'><v>5</v></c></row></sheetData></worksheet>");
            using (var s = sheet.GetStream()) s.Write(xml, 0, xml.Length);
            package.CreateRelationship(book.Uri, TargetMode.Internal, Rel + "/officeDocument");
            book.CreateRelationship(new Uri("worksheets/sheet1.xml", UriKind.Relative), TargetMode.Internal, Rel + "/worksheet", "rId1");
        }
        stream.Position = 0;
        return stream;
    }

    [Fact]
    public void TheReaderTakesTheGridContextsOwnImportSteps()
    {
        var set = new WorkbookSet();
        var open = set.Workbooks.Add();
        var context = new SpreadBaseImportContext(null, null, null);

        Assert.True(set.Load(Xlsx(), context, false).Success);

        // The grid's steps made the workbook (a new one, not the open one) and started the reading into it.
        Assert.NotNull(context.Workbook);
        Assert.NotSame(open, context.Workbook);
        Assert.Equal(5.0, context.Workbook.Worksheets[0].GetValue(0, 0));
    }
}
