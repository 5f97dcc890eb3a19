using System;
using System.IO;
using System.Reflection;
using System.Text;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using Xunit;

public class ExportBarCodeAndFormulaReferenceTests
{
    [Fact]
    public void ATextExportFromALaterColumnKeepsToTheAskedColumns()
    {
        var sheet = new SheetView();
        sheet.RowCount = 1;
        sheet.ColumnCount = 6;
        sheet.SetValue(0, 0, "a");
        sheet.SetValue(0, 1, "b");
        sheet.SetValue(0, 2, "c");
        sheet.ColumnHeader.Cells[0, 3].Value = "D";

        // Columns 2 to 4 are asked for; data ends at column 2 and a header label stands in column 3, so columns 2
        // and 3 are written, and not columns 2 to 5.
        var stream = new MemoryStream();
        Assert.True(sheet.SaveTextFileRange(0, 2, 1, 3, stream, TextFileFlags.Unformatted, IncludeHeaders.ColumnHeadersCustomOnly, "\n", ",", "'", Encoding.UTF8));
        string[] lines = new StreamReader(new MemoryStream(stream.ToArray())).ReadToEnd().Split('\n');
        Assert.Equal(2, lines[0].Split(',').Length);
        Assert.Contains("D", lines[0]);
        Assert.Equal(2, lines[1].Split(',').Length);
    }

    [Fact]
    public void APdf417ByteGroupStartingWithAZeroByteIsWrittenAsFiveCodewords()
    {
        const System.Reflection.BindingFlags Any = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
        System.Type encoderType = typeof(SheetView).Assembly.GetType("PdfBarCodeEncoder");
        object encoder = System.Activator.CreateInstance(encoderType, true);
        // Six bytes whose big-endian value is 1: byte compaction writes 924 and then 1 as five base-900 digits.
        encoderType.GetProperty("Value", Any).SetValue(encoder, new byte[] { 0, 0, 0, 0, 0, 1 });
        encoderType.GetMethod("Validate", Any).Invoke(encoder, null);
        short[] codewords = (short[])encoderType.GetField("codewords", Any).GetValue(encoder);
        Assert.Equal(924, codewords[1]);
        Assert.Equal(new short[] { 0, 0, 0, 0, 1 }, new[] { codewords[2], codewords[3], codewords[4], codewords[5], codewords[6] });
    }

    [Fact]
    public void AHeaderTextEndingInASlashKeepsItsText()
    {
        System.Type editorType = typeof(SheetView).Assembly.GetType("HeaderFooterEditor");
        object editor = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(editorType);
        var convert = editorType.GetMethod("ConvertText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        Assert.Equal("Total/", convert.Invoke(editor, new object[] { "Total/", true }));
    }

    [Fact]
    public void AReferencePickedWhileEditingAFormulaNamesThePickedCell()
    {
        // A relative D8 picked while the formula of C6 (row 5, column 2) is edited: the reference keeps offsets from
        // C6, and its text names D8 in A1 style and R[2]C[1] in R1C1 style (the bool is the R1C1 flag).
        var type = typeof(SheetView).Assembly.GetType("FormulaReference");
        var relative = GrapeCity.CalcEngine.CellRelation.Relative;
        var picked = new GrapeCity.CalcEngine.RangeReference(7, 3, relative, 7, 3, relative);
        foreach (var (r1c1, text) in new[] { (false, "D8"), (true, "R[2]C[1]") })
        {
            object reference = Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { null, null, null, picked, 5, 2, r1c1, relative, relative }, null);
            Assert.Equal(text, reference.ToString());
        }
    }

    [Fact]
    public void AVisualCellOfASheetWithoutAGridViewExportsAsAPicture()
    {
        // A plain worksheet (as a clipboard copy makes), not one of the grid's sheets: it has no view of the grid.
        var book = new GrapeCity.Spreadsheet.Workbook(new GrapeCity.Spreadsheet.WorkbookSet(), "Book1");
        var worksheet = new GrapeCity.Spreadsheet.Worksheet(book, "Sheet1") { RowCount = 2, ColumnCount = 2 };
        var context = new GrapeCity.Spreadsheet.IO.OpenXml.ExportContext(book, null) { Worksheet = worksheet };
        var value = new GrapeCity.CalcEngine.CellValue();
        value.SetValue(new object(), true);
        var data = new GrapeCity.CalcEngine.VisualizationData(value);

        var exporter = (GrapeCity.Spreadsheet.IO.OpenXml.ICellExporter)FarPoint.Win.Spread.Visualization.ImageVisualizer.Default;
        Assert.True(exporter.Export(context, 0, 0, data, null, 0, new GrapeCity.CalcEngine.CellValue()));
    }
}
