/*
 * Builds a small .xlsx package in memory with System.IO.Packaging and loads it into a workbook set
 * to check what comes through. The checks cover sheet and defined names, cell values, a formula,
 * an error, styles, merges, column and row sizes, frozen panes, zoom, a hyperlink and a comment.
 * AddPart writes one XML part, and Xlsx connects the parts through package and part relationships
 * as the Open XML format expects, then rewinds the stream. A second test feeds streams that are
 * not .xlsx packages and checks the reason given for refusing them.
 */
using System;
using System.IO;
using System.IO.Packaging;
using System.Text;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    /// <summary>An .xlsx file opened into the grid's workbook set (the grid's Excel open goes through WorkbookSet.Load).</summary>
    public class LoadJobs
    {
        /// <summary>
        /// These are the namespaces the part XML below is written in.
        /// </summary>
        private const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        private const string Rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        private static void AddPart(System.IO.Packaging.Package package, string uri, string contentType, string xml)
        {
            var part = package.CreatePart(new Uri(uri, UriKind.Relative), contentType);
            var bytes = Encoding.UTF8.GetBytes(xml);
            // The XML goes as UTF-8 bytes straight into the part's stream, which is closed right
            // after writing.
            using (var s = part.GetStream()) s.Write(bytes, 0, bytes.Length);
        }

        private static MemoryStream Xlsx()
        {
            var stream = new MemoryStream();
            using (var package = System.IO.Packaging.Package.Open(stream, FileMode.Create))
            {
                // The workbook has one sheet, Data, bound to its part by rId1, and a defined name
                // Rate that points at Data!$B$1.
                AddPart(package, "/xl/workbook.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml",
                    "<workbook xmlns='" + Main + "' xmlns:r='" + Rel + "'><sheets><sheet name='Data' sheetId='1' r:id='rId1'/></sheets>"
                    + "<definedNames><definedName name='Rate'>Data!$B$1</definedName></definedNames></workbook>");
                // The sheet sets zoom 150 with the first row frozen, column B 20 characters wide,
                // column E hidden and row 1 30 points high. A1 is shared string 0, B1 is 2.5 with
                // style 1, C1 is the formula Rate*4 with cached value 10, and D1 is the error #N/A
                // with style 2. A3:B4 is merged, and A1 links through rIdLink.
                AddPart(package, "/xl/worksheets/sheet1.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml",
                    "<worksheet xmlns='" + Main + "'><sheetViews><sheetView workbookViewId='0' zoomScale='150'><pane ySplit='1' topLeftCell='A2' state='frozen'/></sheetView></sheetViews><cols><col min='2' max='2' width='20' customWidth='1'/><col min='5' max='5' width='9' hidden='1'/></cols>"
                    + "<sheetData><row r='1' ht='30' customHeight='1'><c r='A1' t='s'><v>0</v></c><c r='B1' s='1'><v>2.5</v></c>"
                    + "<c r='C1'><f>Rate*4</f><v>10</v></c><c r='D1' t='e' s='2'><v>#N/A</v></c></row></sheetData>"
                    + "<mergeCells count='1'><mergeCell ref='A3:B4'/></mergeCells>"
                    + "<hyperlinks><hyperlink ref='A1' r:id='rIdLink' tooltip='Open' xmlns:r='" + Rel + "'/></hyperlinks></worksheet>");
                AddPart(package, "/xl/sharedStrings.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml",
                    "<sst xmlns='" + Main + "'><si><t>Price</t></si></sst>");
                // Style index 1 combines number format 164, the bold red 14-point font, the solid
                // yellow fill, the red medium bottom border, centering and wrapping. Style index 2
                // uses fill 3, theme color 4 with a tint of 0.4.
                AddPart(package, "/xl/styles.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml",
                    "<styleSheet xmlns='" + Main + "'><numFmts count='1'><numFmt numFmtId='164' formatCode='0.00%'/></numFmts>"
                    + "<fonts><font><sz val='11'/><name val='Calibri'/></font><font><b/><sz val='14'/><color rgb='FFFF0000'/><name val='Arial'/></font></fonts>"
                    + "<fills><fill><patternFill patternType='none'/></fill><fill><patternFill patternType='gray125'/></fill>"
                    + "<fill><patternFill patternType='solid'><fgColor rgb='FFFFFF00'/></patternFill></fill>"
                    + "<fill><patternFill patternType='solid'><fgColor theme='4' tint='0.4'/></patternFill></fill></fills>"
                    + "<borders><border/><border><bottom style='medium'><color rgb='FFFF0000'/></bottom></border></borders>"
                    + "<cellXfs><xf numFmtId='0' fontId='0' fillId='0'/><xf numFmtId='164' fontId='1' fillId='2' borderId='1'><alignment horizontal='center' wrapText='1'/></xf><xf numFmtId='0' fontId='0' fillId='3'/></cellXfs></styleSheet>");
                package.CreateRelationship(new Uri("/xl/workbook.xml", UriKind.Relative), TargetMode.Internal,
                    "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                // The id rId1 must match the r:id on the sheet element in workbook.xml, and the
                // other relationships link the shared strings and styles.
                var workbook = package.GetPart(new Uri("/xl/workbook.xml", UriKind.Relative));
                workbook.CreateRelationship(new Uri("worksheets/sheet1.xml", UriKind.Relative), TargetMode.Internal, Rel + "/worksheet", "rId1");
                workbook.CreateRelationship(new Uri("sharedStrings.xml", UriKind.Relative), TargetMode.Internal, Rel + "/sharedStrings", "rId2");
                workbook.CreateRelationship(new Uri("styles.xml", UriKind.Relative), TargetMode.Internal, Rel + "/styles", "rId3");
                package.GetPart(new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative))
                    .CreateRelationship(new Uri("http://example.com/price", UriKind.Absolute), TargetMode.External, Rel + "/hyperlink", "rIdLink");
                // The comment text is split over two runs, which the loader joins into one string.
                // The comments part is reached only through the relationship from the sheet.
                AddPart(package, "/xl/comments1.xml", "application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml",
                    "<comments xmlns='" + Main + "'><authors><author>Ann</author></authors><commentList>"
                    + "<comment ref='B1' authorId='0'><text><r><t>Ann:</t></r><r><t> net price</t></r></text></comment></commentList></comments>");
                package.GetPart(new Uri("/xl/worksheets/sheet1.xml", UriKind.Relative))
                    .CreateRelationship(new Uri("../comments1.xml", UriKind.Relative), TargetMode.Internal, Rel + "/comments", "rIdNotes");
            }
            // Disposing the package writes it out to the stream, so the position is reset only
            // after the using block.
            stream.Position = 0;
            return stream;
        }

        [Fact]
        public void WorkbookFileOpensWithItsCellsStylesNamesMergesAndSizes()
        {
            var set = new WorkbookSet(System.Globalization.CultureInfo.InvariantCulture);
            // A sheet already named Data exists before the load. The asserts expect the loaded
            // Data sheet first and a sheet named Data (1) second.
            set.Workbooks.Add().Worksheets.Add("Data");

            var result = set.Load(Xlsx(), new ImportContext(null), false);

            Assert.True(result.Success);
            var sheet = set.ActiveWorkbook.Worksheets[0];
            Assert.Equal("Data", sheet.Name);
            Assert.Equal("Data (1)", set.ActiveWorkbook.Worksheets[1].Name);
            Assert.Equal("http://example.com/price", sheet.GetHyperlink(0, 0).Address);
            Assert.Equal(1, sheet.LayoutManager.FrozenRowCount);
            Assert.Equal(150, sheet.View.ZoomScale);
            var note = (Comment)sheet.GetComment(0, 1);
            Assert.Equal("Ann: net price", note.Text);
            Assert.Equal("Ann", note.Author);
            Assert.Equal("Price", sheet.GetValue(0, 0));
            Assert.Equal("=Rate*4", sheet.GetFormula(0, 2));
            Assert.Equal(10.0, sheet.GetValue(0, 2));
            // The t='e' on D1 makes its cell an error value rather than text.
            Assert.Equal(GrapeCity.CalcEngine.CalcError.NotAvailable, sheet.GetValue(0, 3));
            Assert.True(((IWorksheet)sheet).Cells[3, 1].MergeCells);
            // 20 characters at 7 pixels each give 140 pixels, and 30 points at 96/72 give a row of
            // 40 pixels.
            Assert.Equal(140, sheet.LayoutManager.GetColumnWidth(1));
            Assert.Equal(40, sheet.LayoutManager.GetRowHeight(0));
            Assert.False(sheet.LayoutManager.IsColumnVisible(4));
            var style = sheet.GetStyleFormat(0, 1, false);
            Assert.Equal("0.00%", style.NumberFormat.FormatCode);
            Assert.True(style.Font.Bold);
            Assert.Equal(Color.FromArgb(255, 0, 0), style.Font.Color);
            Assert.Equal(Color.FromArgb(255, 255, 0), style.Fill.BackgroundColor);
            Assert.Equal(HorizontalAlignment.Center, style.Alignment.HAlignment);
            Assert.True(style.Alignment.WrapText);
            Assert.Equal(new BorderLine(BorderLineStyle.Medium, Color.FromArgb(255, 0, 0)), style.Border.Bottom);
            // Theme color index 4 with tint 0.4 comes through as Accent1 with the same tint.
            Assert.Equal(Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0.4), sheet.GetStyleFormat(0, 3, false).Fill.BackgroundColor);
        }

        [Fact]
        public void OtherFilesAreRefusedWithTheirReason()
        {
            var set = new WorkbookSet();
            // Plain comma-separated text is refused as IncorrectFormat.
            Assert.Equal(Reason.IncorrectFormat, set.Load(new MemoryStream(Encoding.ASCII.GetBytes("a,b,c")), null, false).Reason);
            var xls = new MemoryStream(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0, 0 });
            Assert.Equal(Reason.IncorrectFormat, set.Load(xls, null, false).Reason);
            // The refused stream is left at position 0.
            Assert.Equal(0, xls.Position);
        }
    }
}
