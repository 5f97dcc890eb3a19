/*
 * Reads the supplementary sheet (sheet 2 of menu 72) and the header template straight from their
 * XML, with no grid, and checks the cells, tables and links between cells that result. It also
 * checks how a supplementary's number is chosen from the bs files already in a folder.
 */
using System.IO;
using System.Xml;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// Reading a sheet's template into cells and tables, and the numbering of supplementary
    /// declarations' data files.
    /// </summary>
    [Collection("HTKK")]
    public class SheetTemplateTests
    {
        private static HTKKCMCSheetInfo ReadKhbs()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(HTKKConfig.PROJECT, "VersionToKhai.XML"));
            XmlNode menu = doc.SelectSingleNode("/Root/Menu[@ID='72']");
            XmlNode validity = menu.SelectSingleNode("Validity");
            HTKKCMCToKhaiInfo toKhai = WinFnProcess.GetToKhaiInfo(menu, validity);
            return WinFnProcess.GetHTKKSheetInfo(toKhai, validity.SelectNodes("Sheet"), 2, false, new HTKKPeriodInfo());
        }

        [Fact]
        public void TablesStartWithOneDefaultRowAndCellsBelowMoveWhenTheyGrow()
        {
            HTKKCMCSheetInfo khbs = ReadKhbs();
            Assert.Equal("KHBS", khbs.SheetName);
            Assert.Equal(2, khbs.Tables.Count);
            Assert.Single(khbs.Tables[0].RowsValues);
            // The one default row equals the table's default values, so the sheet has no data and
            // CoDuLieu is false.
            Assert.True(khbs.Tables[0].IsEqualDefaultValue(khbs.Tables[0].RowsValues[0]));
            Assert.False(khbs.CoDuLieu);
            // Row 16 column 3 lies in a table and maps to maChiTieu; row 17 column 3 is in no
            // table and gives null.
            Assert.Equal("maChiTieu", khbs.GetTableCellInfo(16, 3).Path);
            Assert.Null(khbs.GetTableCellInfo(17, 3));

            // Two more rows in the first table: the second table and the total below move down.
            khbs.Tables[1].Increment(2);
            // Only cells below row 14 move, by 2, so tongHopDieuChinh ends on row 19 while
            // ngayLapKHBS on row 5 stays.
            khbs.IncrementStaticCell(14, 2);
            Assert.Equal(18, khbs.Tables[1].Location.DataLocationTemplateRowStart);
            Assert.Equal(19, khbs.StaticCells.Find(c => c.Path == "KHBS/tongHopDieuChinh").CellTemplate.RowIndex);
            Assert.Equal(5, khbs.StaticCells.Find(c => c.Path == "KHBS/ngayLapKHBS").CellTemplate.RowIndex);
        }

        [Fact]
        public void LinkedCellsPointAtTheCellsTheyName()
        {
            HTKKCMCSheetInfo header = new HTKKCMCSheetInfo();
            WinFnProcess.ReadSheetInfo(header, Path.Combine(HTKKConfig.INTERFACE_TEMPLATE, "header", "HTKKHeader.xml"));
            HTKKCMCCellInfo cqtQuanLy = header.StaticCells.Find(c => c.Path == "tenCQTQuanLy");
            // ParentCell and CellSelectedValue hold indexes into StaticCells: tenCQTQuanLy's
            // parent is tenCQTCapCuc and its selected value goes to maCQTQuanLy.
            Assert.Equal("tenCQTCapCuc", header.StaticCells[cqtQuanLy.ParentCell.Index].Path);
            Assert.Equal("maCQTQuanLy", header.StaticCells[cqtQuanLy.CellSelectedValue.Index].Path);
            // GetStaticCell finds a cell by row and column and returns the same object, not a
            // copy.
            Assert.Same(cqtQuanLy, WinFnProcess.GetStaticCell(10, 3, header.StaticCells));
        }

        [Fact]
        public void TheNextSupplementaryDeclarationTakesTheNextNumber()
        {
            string folder = TestData.NewDataFolder();
            HTKKPeriodInfo period = new HTKKPeriodInfo { KieuKy = "M", Thang = "03", Nam = "2024", VersionXML = "2.0.0" };
            // The extend is the period's month and year and the version without dots.
            string extend = WinFnProcess.GetDataFileNameExtend(period);
            Assert.Equal("_032024_200.xml", extend);
            string main = Path.Combine(folder, "01_GTGT" + extend);
            // With no file yet the number is 1.
            Assert.Equal("1", WinFnProcess.GetSoLanKeKhai(main, extend));
            File.WriteAllText(main, "");
            File.WriteAllText(Path.Combine(folder, "bs1_01_GTGT" + extend), "");
            File.WriteAllText(Path.Combine(folder, "bs2_01_GTGT" + extend), "");
            File.WriteAllText(Path.Combine(folder, "bs5_01_GTGT_042024_200.xml"), "");
            // bs1 and bs2 of this period give 3; bs5 has another period's extend and is not
            // counted.
            Assert.Equal("3", WinFnProcess.GetSoLanKeKhai(main, extend));
        }
    }
}
