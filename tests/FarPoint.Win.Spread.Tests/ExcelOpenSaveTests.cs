using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Reflection;
using System.Text;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Excel;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using Xunit;

/// <summary>The grid's Excel open, as far as it runs without the licensed control: the grid's import context under the .xlsx reader.</summary>
public class ExcelOpenSaveTests
{
    private const string Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
    // The grid's Excel writer, internal to the grid.
    private static readonly Type ExporterType = typeof(SpreadBaseImportContext).Assembly.GetType("SpreadExcelExporter");

    private static PackagePart Part(Package package, string uri, string type, string xml)
    {
        var part = package.CreatePart(new Uri(uri, UriKind.Relative), type);
        var bytes = Encoding.UTF8.GetBytes(xml);
        using (var s = part.GetStream()) s.Write(bytes, 0, bytes.Length);
        return part;
    }

    // A workbook of one sheet "Data" (book: the workbook's elements before its sheets; sheet: the sheet's elements).
    private static MemoryStream Xlsx(string book = "", string sheet = "<sheetData><row r='1'><c r='A1'><v>5</v></c></row></sheetData>", Action<Package, PackagePart, PackagePart> more = null)
    {
        const string Type = "application/vnd.openxmlformats-officedocument.", Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        var stream = new MemoryStream();
        using (var package = Package.Open(stream, FileMode.Create))
        {
            var bookPart = Part(package, "/xl/workbook.xml", Type + "spreadsheetml.sheet.main+xml", "<workbook xmlns='" + Main + "' xmlns:r='" + Rel + "'>" + book + "<sheets><sheet name='Data' sheetId='1' r:id='rId1'/></sheets></workbook>");
            var sheetPart = Part(package, "/xl/worksheets/sheet1.xml", Type + "spreadsheetml.worksheet+xml", "<worksheet xmlns='" + Main + "' xmlns:r='" + Rel + "'>" + sheet + "</worksheet>");
            package.CreateRelationship(bookPart.Uri, TargetMode.Internal, Rel + "/officeDocument");
            bookPart.CreateRelationship(new Uri("worksheets/sheet1.xml", UriKind.Relative), TargetMode.Internal, Rel + "/worksheet", "rId1");
            more?.Invoke(package, bookPart, sheetPart);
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
    [Fact]
    public void TheGridsResolverAndOpenFlagsTakeWhatTheReaderLeaves()
    {
        const string Type = "application/vnd.openxmlformats-officedocument.";
        // A1 under the cell format xf (style 1).
        MemoryStream Book(string xf) => Xlsx("<bookViews><workbookView windowWidth='900'/></bookViews>",
            "<sheetData><row r='1'><c r='A1' s='1'><v>45293</v></c></row></sheetData><pageMargins left='1.5' right='1' top='1' bottom='1' header='0.5' footer='0.5'/><headerFooter><oddHeader>&amp;CTitle</oddHeader></headerFooter><drawing r:id='rId2'/>",
            (package, book, sheet) =>
            {
                Part(package, "/xl/styles.xml", Type + "spreadsheetml.styles+xml", "<styleSheet xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main'><fonts><font/></fonts><cellXfs><xf/>" + xf + "</cellXfs></styleSheet>");
                book.CreateRelationship(new Uri("styles.xml", UriKind.Relative), TargetMode.Internal, Rel + "/styles", "rId3");
                Part(package, "/xl/drawings/drawing1.xml", Type + "drawing+xml", "<wsDr xmlns='http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing'/>");
                sheet.CreateRelationship(new Uri("../drawings/drawing1.xml", UriKind.Relative), TargetMode.Internal, Rel + "/drawing", "rId2");
            });
        // The grid's own open: its request (no control: that needs the licence) and import context, as ExcelFileOperations makes them.
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        var grid = typeof(SpreadBaseImportContext).Assembly;
        object request = null;
        object Field(object o, string name) => o.GetType().GetField(name, Any).GetValue(o);
        // All runs up to the grid's last step, which puts the workbook into the control (or up to one that needs the control).
        SpreadBaseImportContext Open(string xf, ExcelOpenFlags flags, string failingStep)
        {
            request = Activator.CreateInstance(grid.GetType("ImportRequest"), Any, null, new object[] { null, null, -1, null, -1, null, flags, null }, null);
            var context = (SpreadBaseImportContext)Activator.CreateInstance(grid.GetType("WorkbookImportContext"), Any, null, new object[] { null, request, false, null, true }, null);
            var error = Assert.Throws<NullReferenceException>(() => ((WorkbookSet)Factory.CreateWorkbookSet(CultureInfo.InvariantCulture)).Load(Book(xf), context, false));
            Assert.Contains(failingStep, error.StackTrace);
            return context;
        }

        // Wrapped text takes the grid's cell type, fitted by the grid's step to the format's alignment.
        var sheet = Open("<xf><alignment wrapText='1'/></xf>", ExcelOpenFlags.PreferDateTime, "FinalizeImporting").Workbook.Worksheets[0];
        var info = new FarPoint.Win.Spread.StyleInfo();
        typeof(SpreadWorkbook).GetMethod("ConvertToStyleInfo", Any, null, new[] { typeof(StyleFormat), typeof(BaseStyleInfo) }, null).Invoke(sheet.Workbook, new object[] { sheet.GetStyleFormat(0, 0, false), info });
        Assert.True(((FarPoint.Win.Spread.CellType.GeneralCellType)info.CellType).WordWrap);
        Assert.Equal(1.5, sheet.PageSetup.LeftMargin);
        Assert.Equal(900, Field(Field(request, "windowSettings"), "Width"));
        Assert.Equal("&CTitle", ((Dictionary<string, CT_HeaderFooter>)Field(request, "headerFootersBySheet"))["Data"].oddHeader);
        Assert.Equal("/xl/drawings/drawing1.xml", ((Dictionary<string, Uri>)Field(request, "drawingUris"))["Data"].OriginalString);
        // A number format is the grid's formatter, which the grid makes through the control; reading only data, a date format still makes a date.
        Open("<xf numFmtId='14'/>", ExcelOpenFlags.PreferDateTime, "CreateNumberFormatExtendData");
        Assert.Equal(new DateTime(2024, 1, 2), Open("<xf numFmtId='14'/>", ExcelOpenFlags.PreferDateTime | ExcelOpenFlags.DataOnly, "FinalizeImporting").Workbook.Worksheets[0].GetValue(0, 0));
    }

    [Fact]
    public void ASheetOnlyExportReadsThePageSetupOfItsSheet()
    {
        var sheet = new FarPoint.Win.Spread.SheetView();
        sheet.PrintInfo.Orientation = FarPoint.Win.Spread.PrintOrientation.Landscape;
        sheet.PrintInfo.PaperSize = null;
        var exporter = Activator.CreateInstance(ExporterType, sheet);
        var args = new object[] { (short)0, (short)0, (short)0, (short)0, (short)0, (short)0, false, false, false, false, false, (byte)0, false, false, (short)0, (short)0, 0.0, 0.0, (short)0, false };
        var get = Array.Find(ExporterType.GetMethods(), m => m.Name == "ExcelGetPageSetup" && m.GetParameters()[11].ParameterType == typeof(byte).MakeByRefType());
        Assert.True((bool)get.Invoke(exporter, args));
        Assert.False((bool)args[7]);
    }

    [Fact]
    public void AHeaderThatBeginsWithAColourCodeIsWrittenInThatColour()
    {
        var parse = ExporterType.GetMethod("ParseHeaderFooterText", BindingFlags.Static | BindingFlags.NonPublic);
        var text = (string)parse.Invoke(null, new object[] { "/cl\"0\"Title", null, false, null, new[] { System.Drawing.Color.Red }, null, false });
        Assert.Equal("&L&KFF0000Title", text);
    }

    [Fact]
    public void ARadialFromCentreGradientIsReadBackAsSaved()
    {
        var gradient = new FarPoint.Win.Spread.DrawingSpace.PSGradient();
        gradient.Style = FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialFromCenter;
        gradient.Sections = new[] { new FarPoint.Win.Spread.DrawingSpace.GradientSection(System.Drawing.Color.Red), new FarPoint.Win.Spread.DrawingSpace.GradientSection(System.Drawing.Color.Blue) };
        var written = ExporterType.GetMethod("ConvertGradientToXml", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { gradient });
        var read = (FarPoint.Win.Spread.DrawingSpace.PSGradient)ExporterType.GetMethod("ConvertGradientFromXml", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { written, null });
        Assert.Equal(FarPoint.Win.Spread.DrawingSpace.GradientStyle.RadialFromCenter, read.Style);
        Assert.Equal(2, read.Sections.Length);
    }

    // A bottom-right shadow 4 across and 3 down is written into the shape's anchor at 36 degrees (the angle whose
    // tangent is 3/4, whole degrees, in 60000ths), not at its complement 53.
    [Fact]
    public void ADiagonalShadowIsWrittenAtItsOwnAngle()
    {
        var sheet = new FarPoint.Win.Spread.SheetView();
        var shape = new FarPoint.Win.Spread.DrawingSpace.RectangleShape();
        shape.ShadowDirection = FarPoint.Win.Spread.DrawingSpace.ShadowDirection.BottomRight;
        shape.ShadowOffsetX = 4;
        shape.ShadowOffsetY = 3;
        var anchor = (FarPoint.Excel.EntityClassLibrary.DrawingML.CT_TwoCellAnchor)ExporterType.GetMethod("BuildShapeAnchor", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Activator.CreateInstance(ExporterType, sheet), new object[] { sheet, shape, 1, new List<FarPoint.Excel.Blip>() });
        Assert.Equal(36 * 60000, ((FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Shape2)anchor.Item).spPr.effectLst.outerShdw.dir);
    }

    // A sheet whose auto-filter columns run to its last column hands that filter to the Excel writer.
    [Fact]
    public void AnAutoFilterReachingTheLastColumnIsExported()
    {
        var sheet = new FarPoint.Win.Spread.SheetView();
        sheet.RowCount = 3;
        sheet.ColumnCount = 3;
        sheet.SetText(0, 0, "Name");
        sheet.SetText(1, 0, "apple");
        sheet.SetText(2, 0, "pear");
        for (int c = 1; c < 3; c++)
            sheet.Columns[c].AllowAutoFilter = true;
        var exporter = Activator.CreateInstance(ExporterType, sheet);
        var args = new object[] { (short)0, 0, 0, 0, 0, null, null };
        Assert.True((bool)ExporterType.GetMethod("ExcelGetAutoFilter").Invoke(exporter, args));
        Assert.Equal(1, (int)args[1]);
        Assert.Equal(2, (int)args[2]);
    }

    // A custom shape path with a quadratic segment (start, one control point, end) is read as the cubic segment it
    // equals, whose control points lie two thirds of the way to the quadratic one: (0,0) (3,3) (6,0) gives (0,0)
    // (2,2) (4,2) (6,0), not three points handed to the cubic call, which needs 3n+1.
    [Fact]
    public void AQuadraticPathSegmentIsReadAsItsCubicEqual()
    {
        var path = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2D { w = 6, h = 6 };
        path.Items = new object[]
        {
            new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DMoveTo { pt = new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AdjPoint2D { x = "0", y = "0" } },
            new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2DQuadBezierTo { pt = new[]
            {
                new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AdjPoint2D { x = "3", y = "3" },
                new FarPoint.Excel.EntityClassLibrary.DrawingML.CT_AdjPoint2D { x = "6", y = "0" },
            } },
        };
        var build = ExporterType.GetMethod("BuildGraphicsPath", BindingFlags.Instance | BindingFlags.NonPublic, null,
            new[] { typeof(FarPoint.Excel.EntityClassLibrary.DrawingML.CT_Path2D[]), typeof(int), typeof(int), typeof(int), typeof(int) }, null);
        var built = (System.Drawing.Drawing2D.GraphicsPath)build.Invoke(Activator.CreateInstance(ExporterType, new FarPoint.Win.Spread.SheetView()),
            new object[] { new[] { path }, 0, 0, 6, 6 });
        var points = built.PathPoints;
        Assert.Equal(4, points.Length);
        float[] expected = { 0, 0, 2, 2, 4, 2, 6, 0 };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(expected[2 * i], points[i].X, 3);
            Assert.Equal(expected[2 * i + 1], points[i].Y, 3);
        }
    }

    // A binary file's bold rule ("greater than 1") over the whole of column B, read with the per-cell style flag
    // (16384, the exporter's Excel2007ColumnCount), on a sheet whose column has no font of its own is set on the
    // column, as it is on single cells, instead of aborting the import.
    [Fact]
    public void ABoldRuleOverAWholeColumnWithoutAFontIsImported()
    {
        var sheet = new FarPoint.Win.Spread.SheetView();
        var exporter = Activator.CreateInstance(ExporterType, sheet);
        ExporterType.GetField("openFlags", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(exporter, (ExcelOpenFlags)16384);
        var args = new object[] { (short)0, new[] { 0 }, new[] { 65535 }, new[] { 1 }, new[] { 1 }, (byte)5, new ExcelXFormat(), true,
            System.Drawing.FontStyle.Bold, -1, 0, new byte[] { 0x1E, 1, 0 }, null };
        Assert.True((bool)ExporterType.GetMethod("ExcelSetConditionalFormat", new[] { typeof(short), typeof(int[]), typeof(int[]), typeof(int[]), typeof(int[]),
            typeof(byte), typeof(JalneFenXF), typeof(bool), typeof(System.Drawing.FontStyle), typeof(int), typeof(int), typeof(byte[]), typeof(byte[]) }).Invoke(exporter, args));
        Assert.Single(((FarPoint.Win.Spread.IConditionalFormatSupport)sheet.Models.Style).GetConditionalFormats(-1, 1));
    }
}
