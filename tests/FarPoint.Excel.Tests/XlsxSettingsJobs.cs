using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;
using Xunit;
using CT_NumFmt = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_NumFmt;

namespace FarPoint.Excel.Tests
{
    /// <summary>
    /// A workbook with the settings the grid keeps beside its cells, saved as .xlsx and opened
    /// again through the file handler: each setting comes back as it was given.
    /// </summary>
    public class XlsxSettingsJobs
    {
        /// <summary>
        /// Save fails the test on a false result and rewinds, so Open and PartText both read the
        /// package from its first byte.
        /// </summary>
        private static MemoryStream Save(SettingsHost host)
        {
            MemoryStream file = new MemoryStream();
            Assert.True(new ExcelFileHandler(host).Save(file, ExcelSaveFlags.UseOOXMLFormat));
            file.Position = 0;
            return file;
        }

        /// <summary>
        /// A fresh host is opened, so every value asserted afterwards came from the file, not from
        /// the host that was saved.
        /// </summary>
        private static SettingsHost Open(Stream file)
        {
            SettingsHost read = new SettingsHost();
            Assert.True(new ExcelFileHandler(read).Open(null, file, null, -1, ExcelOpenFlags.NoFlagsSet, null));
            return read;
        }

        [Fact]
        public void SheetViewIsKept()
        {
            SettingsHost host = new SettingsHost();
            host.AddSheet("Frozen")[0, 0].Value = 1.0;
            host.AddSheet("Split")[0, 0].Value = 2.0;
            SettingsHost.SheetSettings frozen = host.Of(0), split = host.Of(1);
            // The frozen sheet is given counts, not a Pane array; its Pane comes back derived from
            // them, as the assertion below shows.
            frozen.FrozenRows = 2;
            frozen.FrozenColumns = 1;
            frozen.Zoom = 1.5f;
            frozen.ShowGridLines = false;
            frozen.ShowHeaders = false;
            frozen.ActiveCell = new Point(3, 4);
            // Rectangle is x, y, width, height, so this selection starts at the active cell (3,
            // 4).
            frozen.Selection.Add(new Rectangle(3, 4, 2, 3));
            // This pane is split but not frozen; its five values must come back exactly as given.
            split.Pane = new[] { 1500, 900, 5, 2, 1 };
            split.TopRow = 3;
            split.LeftColumn = 1;

            SettingsHost read = Open(Save(host));

            SettingsHost.SheetSettings first = read.Of(0), second = read.Of(1);
            Assert.Equal(1.5f, first.Zoom);
            Assert.False(first.ShowGridLines);
            Assert.False(first.ShowHeaders);
            // Frozen: one column (x) and two rows (y); the lower right pane (0), active, begins at row 2, column 1.
            Assert.True(first.PaneFrozen);
            Assert.Equal(new[] { 1, 2, 2, 1, 0 }, first.Pane);
            Assert.Equal(new Point(3, 4), first.ActiveCell);
            Assert.Equal(new Rectangle(3, 4, 2, 3), first.Selection.Single());
            Assert.False(second.PaneFrozen);
            Assert.Equal(new[] { 1500, 900, 5, 2, 1 }, second.Pane);
            Assert.Equal(3, second.TopRow);
            Assert.Equal(1, second.LeftColumn);
            // Grid lines were never turned off on the second sheet, so they must read back as
            // shown.
            Assert.True(second.ShowGridLines);
        }

        [Fact]
        public void PrintSettingsAreKept()
        {
            SettingsHost host = new SettingsHost();
            host.AddSheet("Report")[0, 0].Value = "Title";
            SettingsHost.SheetSettings sheet = host.Of(0);
            sheet.Margins = new[] { 0.5, 0.6, 1.0, 1.1 };
            sheet.HeaderMargin = 0.2;
            sheet.FooterMargin = 0.25;
            sheet.Header = "&CQuarterly";
            sheet.Footer = "Page &P";
            // The chained assignment sets all three flags to true.
            sheet.HCenter = sheet.PrintGridlines = sheet.PrintHeaders = true;
            sheet.Page = new short[] { 9, 80, 3, 1, 2 };
            sheet.Landscape = sheet.FitToPage = sheet.BlackAndWhite = true;
            // Print titles are not read back as a sheet setting but as a name, checked at the end
            // of this test.
            sheet.PrintTitles = new[] { 0, -1, 2, -1 };
            sheet.RowBreaks.AddRange(new[] { 10, 20 });
            sheet.ColumnBreaks.Add(5);
            sheet.TabColor = Color.FromArgb(255, 0, 128, 255);

            SettingsHost read = Open(Save(host));

            SettingsHost.SheetSettings back = read.Of(0);
            Assert.Equal(new[] { 0.5, 0.6, 1.0, 1.1 }, back.Margins);
            Assert.Equal(0.2, back.HeaderMargin);
            Assert.Equal(0.25, back.FooterMargin);
            Assert.Equal("&CQuarterly", back.Header);
            Assert.Equal("Page &P", back.Footer);
            Assert.True(back.HCenter && back.PrintGridlines && back.PrintHeaders);
            // VCenter was never set, so it must stay false after the round trip.
            Assert.False(back.VCenter);
            Assert.Equal(new short[] { 9, 80, 3, 1, 2 }, back.Page);
            Assert.True(back.Landscape && back.FitToPage && back.BlackAndWhite);
            Assert.Equal(new[] { 10, 20 }, back.RowBreaks);
            Assert.Equal(new[] { 5 }, back.ColumnBreaks);
            // Colors are compared by ARGB value, because Color equality also compares the name and
            // known-color state, which a read-back color need not share.
            Assert.Equal(sheet.TabColor.ToArgb(), back.TabColor.ToArgb());
            object[] titles = read.Names.Single();
            // A name is {sheet, name, formula}: this one belongs to sheet 0, and the sheet name is
            // quoted in the formula.
            Assert.Equal(new object[] { 0, "_xlnm.Print_Titles", "'Report'!$1:$2" }, titles);
        }

        [Fact]
        public void NamesProtectionAndCalculationAreKept()
        {
            SettingsHost host = new SettingsHost();
            host.AddSheet("Rates")[0, 1].Value = 0.2;
            host.AddSheet("Sums")[0, 0].Value = 3.0;
            // Sheet -1 makes a workbook name; sheet 1 scopes the name to the second sheet, "Sums".
            host.Names.Add(new object[] { -1, "Rate", "Rates!$B$1" });
            host.Names.Add(new object[] { 1, "Local", "Sums!$A$1:$A$3" });
            SettingsHost.SheetSettings sheet = host.Of(1);
            sheet.Protected = true;
            sheet.Password = new byte[] { 0xCC, 0x3D };
            // All sixteen lock flags are compared one by one after the round trip, so their order
            // matters.
            sheet.Locks = new[] { true, true, false, true, false, true, true, true, true, true, true, false, true, true, true, true };
            host.LockStructure = true;
            host.WorkbookPassword = new byte[] { 0x12, 0x83 };
            host.Iteration = 1;
            host.IterationCount = 50;
            host.Delta = 0.01;

            MemoryStream file = Save(host);
            // The hash is written high byte first, as the .xls reader and writer keep it.
            Assert.Contains("password=\"CC3D\"", PartText(file, "xl/worksheets/sheet2.xml"));
            // PartText leaves the stream open but moves its position, so it has to be rewound
            // before the package is opened.
            file.Position = 0;
            SettingsHost read = Open(file);

            // A workbook name comes with sheet -1, a sheet name with its sheet.
            Assert.Equal(new[] { "Local|1|Sums!$A$1:$A$3", "Rate|-1|Rates!$B$1" }, read.Names.Select(n => n[1] + "|" + n[0] + "|" + n[2]).OrderBy(n => n));
            Assert.False(read.Of(0).Protected);
            Assert.True(read.Of(1).Protected);
            Assert.Equal(new byte[] { 0xCC, 0x3D }, read.Of(1).Password);
            Assert.Equal(sheet.Locks, read.Of(1).Locks);
            Assert.True(read.LockStructure);
            // Only the structure lock was set; the window lock must not be turned on along with
            // it.
            Assert.False(read.LockWindows);
            Assert.Equal(new byte[] { 0x12, 0x83 }, read.WorkbookPassword);
            Assert.Equal(1, read.Iteration);
            Assert.Equal(50, read.IterationCount);
            Assert.Equal(0.01, read.Delta);
        }

        [Fact]
        public void ConditionalFormatsSparklinesAndAutoFilterAreKept()
        {
            SettingsHost host = new SettingsHost();
            host.AddSheet("Sales")[0, 0].Value = "Region";
            SettingsHost.SheetSettings sheet = host.Of(0);
            CT_CfRule above = new CT_CfRule { type = ST_CfType.cellIs, typeSpecified = true, @operator = ST_ConditionalFormattingOperator.greaterThan, operatorSpecified = true, formula = new[] { "10" } };
            above.dxf = new Dxf { numFmt = new CT_NumFmt { numFmtId = 164, formatCode = "0.0%" } };
            sheet.ConditionalFormats = new[] { new CT_ConditionalFormatting { sqref = new[] { "B2:B9" }, cfRule = new[] { above } } };
            CT_SparklineGroup group = new CT_SparklineGroup { Type = ST_SparklineType.column, Markers = true, SeriesColor = ExcelXMLHelpers.GetCT_ColorByColor(Color.Red) };
            // The null entries in the sparkline and group arrays are dropped: the read-back side
            // holds exactly one of each, as Single requires.
            group.Sparklines = new CT_Sparklines { Sparkline = new[] { new CT_Sparkline { Formula = "Sales!B2:E2", ReferenceSequence = "F2" }, null } };
            sheet.Sparklines = new CT_SparklineGroups { sparklineGroup = new[] { group, null } };
            sheet.AutoFilter = new[] { 0, 2, 0, 9 };
            // Empty filter entries come back as empty strings in their own positions, so the order
            // of the three entries is kept.
            sheet.Filters = new ArrayList { string.Empty, "East", string.Empty };
            // Row index 4 is zero-based; in the file it is row r="5", which is what the assertion
            // after saving looks for.
            sheet.FilteredOut = new Hashtable { { 4, 4 } };

            MemoryStream file = Save(host);
            // The row the filter hides is written hidden, though it holds no cell.
            Assert.Contains("<row r=\"5\" hidden=\"true\"", PartText(file, "xl/worksheets/sheet1.xml"));
            file.Position = 0;
            SettingsHost read = Open(file);

            SettingsHost.SheetSettings back = read.Of(0);
            CT_ConditionalFormatting format = back.ConditionalFormats.Single();
            Assert.Equal(new[] { "B2:B9" }, format.sqref);
            CT_CfRule rule = format.cfRule.Single();
            Assert.Equal(ST_ConditionalFormattingOperator.greaterThan, rule.@operator);
            Assert.Equal("10", rule.formula.Single());
            // The rule's format went through the differential formats of the styles part.
            Assert.Equal("0.0%", rule.dxf.numFmt.formatCode);
            CT_SparklineGroup groupBack = back.Sparklines.sparklineGroup.Single();
            Assert.Equal(ST_SparklineType.column, groupBack.Type);
            Assert.True(groupBack.Markers);
            // The colors are compared by their rgb text, because the read-back color is a
            // different object.
            Assert.Equal(group.SeriesColor.rgb, groupBack.SeriesColor.rgb);
            CT_Sparkline sparkline = groupBack.Sparklines.Sparkline.Single();
            Assert.Equal("Sales!B2:E2", sparkline.Formula);
            Assert.Equal("F2", sparkline.ReferenceSequence);
            Assert.Equal(new[] { 0, 2, 0, 9 }, back.AutoFilter);
            Assert.Equal(new[] { string.Empty, "East", string.Empty }, back.Filters.Cast<string>());
        }

        [Fact]
        public void PicturesAreKept()
        {
            byte[] png;
            // The read-back image bytes must equal these bytes exactly, so whatever PNG the
            // encoder writes here is the reference.
            using (Bitmap image = new Bitmap(4, 3))
            using (MemoryStream data = new MemoryStream())
            {
                image.SetPixel(1, 1, Color.Red);
                image.Save(data, System.Drawing.Imaging.ImageFormat.Png);
                png = data.ToArray();
            }
            SettingsHost host = new SettingsHost();
            host.AddSheet("Logo")[0, 0].Value = "Brand";
            CT_BlipFillProperties fill = new CT_BlipFillProperties { blip = new CT_Blip(), stretch = new CT_StretchInfoProperties { fillRect = new CT_RelativeRect() } };
            CT_Picture1 picture = new CT_Picture1 { blipFill = fill, nvPicPr = new CT_PictureNonVisual { cNvPr = new CT_NonVisualDrawingProps { id = 2, name = "Picture 1" }, cNvPicPr = new CT_NonVisualPictureProperties() } };
            CT_TwoCellAnchor anchor = new CT_TwoCellAnchor { from = new CT_Marker2 { col = 1, row = 2 }, to = new CT_Marker2 { col = 3, row = 6 }, Item = picture, clientData = new CT_AnchorClientData() };
            Blip blip = new Blip { Stream = new MemoryStream(png) };
            // The fill is registered on the blip; after reading, the fill's embed must equal the
            // Id of the blip that is read back.
            blip.RefProperties.Add(fill);
            host.Of(0).Drawing = new CT_Drawing1 { twoCellAnchor = new[] { anchor } };
            host.Of(0).Pictures.Add(blip);

            SettingsHost read = Open(Save(host));

            CT_TwoCellAnchor anchorBack = read.Of(0).Drawing.twoCellAnchor.Single();
            Assert.Equal(2, anchorBack.from.row);
            Assert.Equal(3, anchorBack.to.col);
            Blip blipBack = read.Of(0).Pictures.Single();
            // The picture refers to its image by the relationship the image part is read under.
            Assert.Equal(blipBack.Id, ((CT_Picture1)anchorBack.Item).blipFill.blip.embed);
            MemoryStream bytes = new MemoryStream();
            // The stream is rewound first, because reading may have left its position at the end.
            blipBack.Stream.Position = 0;
            blipBack.Stream.CopyTo(bytes);
            Assert.Equal(png, bytes.ToArray());
        }

        [Fact]
        public void ListValidationsAreKept()
        {
            SettingsHost host = new SettingsHost();
            host.AddSheet("Form")[0, 0].Value = "Answer";
            List<object[]> lists = host.Of(0).Lists;
            // Each range is {first row, last row, first column, last column}: {1,4,1,1} is B2:B5
            // and {1,1,3,3} is D2, the same cells the last test patches in by hand.
            lists.Add(new object[] { new[] { "Yes", "No" }, new[] { new[] { 1, 4, 1, 1 }, new[] { 1, 1, 3, 3 } }, false });
            lists.Add(new object[] { new[] { "Red", "Blue" }, new[] { new[] { 6, 6, 0, 2 } }, true });
            // Longer than a list may be in all: left out.
            lists.Add(new object[] { new[] { new string('x', 200), new string('y', 60) }, new[] { new[] { 8, 8, 0, 0 } }, false });

            SettingsHost read = Open(Save(host));

            // The items come back joined into one quoted list formula, for example "Yes,No" in
            // quotes.
            Assert.Equal(new[] { "1,4,1,1 1,1,3,3|\"Yes,No\"|False", "6,6,0,2|\"Red,Blue\"|True" },
                read.Of(0).Validations.Select(v => string.Join(" ", ((ArrayList)v[0]).Cast<object[]>().Select(r => string.Join(",", r))) + "|" + v[1] + "|" + v[2]));
        }

        /// <summary>The text of one part of a saved package (the stream stays open).</summary>
        private static string PartText(MemoryStream file, string part)
        {
            // leaveOpen is true, so the caller's MemoryStream can still be rewound and opened
            // after the part is read.
            using (ZipArchive zip = new ZipArchive(file, ZipArchiveMode.Read, true))
            using (StreamReader reader = new StreamReader(zip.Entries.Single(e => e.FullName.TrimStart('/') == part).Open()))
                return reader.ReadToEnd();
        }

        /// <summary>Replaces text in one part of a saved package.</summary>
        private static MemoryStream Patch(MemoryStream file, string part, string find, string replacement)
        {
            MemoryStream patched = new MemoryStream();
            // Copying starts at the current position, so callers pass a stream at position 0; both
            // Save and Patch return one rewound.
            file.CopyTo(patched);
            using (ZipArchive zip = new ZipArchive(patched, ZipArchiveMode.Update, true))
            {
                ZipArchiveEntry entry = zip.Entries.Single(e => e.FullName.TrimStart('/') == part);
                string text;
                using (StreamReader reader = new StreamReader(entry.Open()))
                    text = reader.ReadToEnd();
                // A find string that matches nothing fails here, instead of the test silently
                // running on the unpatched package.
                Assert.Contains(find, text);
                string name = entry.FullName;
                // Deleting the entry and creating a new one under the same name replaces the
                // part's whole content.
                entry.Delete();
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    writer.Write(text.Replace(find, replacement));
            }
            patched.Position = 0;
            return patched;
        }

        [Fact]
        public void DateSystemCalcModeAndListValidationAreRead()
        {
            SettingsHost host = new SettingsHost();
            host.AddSheet("Form")[0, 0].Value = "Answer";
            MemoryStream file = Save(host);
            // workbookPr is inserted before bookViews, which follows it in the SpreadsheetML
            // element order.
            file = Patch(file, "xl/workbook.xml", "<bookViews>", "<workbookPr date1904=\"1\" /><bookViews>");
            // This relies on the saved calcPr element carrying a fullCalcOnLoad attribute to
            // anchor the insert.
            file = Patch(file, "xl/workbook.xml", "fullCalcOnLoad=", "calcMode=\"manual\" fullCalcOnLoad=");
            // dataValidations goes before pageMargins, which comes after it in the worksheet
            // element order.
            file = Patch(file, "xl/worksheets/sheet1.xml", "<pageMargins", "<dataValidations count=\"2\">"
                + "<dataValidation type=\"list\" sqref=\"B2:B5 D2\"><formula1>\"Yes,No\"</formula1></dataValidation>"
                + "<dataValidation type=\"whole\" showErrorMessage=\"1\" sqref=\"C2\"><formula1>0</formula1></dataValidation></dataValidations><pageMargins");

            SettingsHost read = Open(file);

            Assert.True(read.Date1904);
            // A manual calculation mode is read back as 0.
            Assert.Equal(0, read.CalcMode);
            // Only the list is handed on, with its cells as {first row, last row, first column, last column}.
            object[] validation = read.Of(0).Validations.Single();
            Assert.Equal(new[] { "1,4,1,1", "1,1,3,3" }, ((ArrayList)validation[0]).Cast<object[]>().Select(r => string.Join(",", r)));
            Assert.Equal("\"Yes,No\"", validation[1]);
            Assert.True((bool)validation[2]);
        }
    }
}
