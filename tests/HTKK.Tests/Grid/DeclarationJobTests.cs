/*
 * Drives the 01/GTGT declaration's sheet jobs without the declaration window: OpenSheet reads a
 * sheet's template for 03/2024 and binds it to a bare SheetView, and the WinSpreadProcess,
 * WinDoWorkEvent and TK01GTGT200 methods are then called on that sheet as the window would. Most
 * tests first open the test taxpayer through the main form. Row and column arguments of the
 * binding and export calls are one-based while Cells indexes are zero-based, so row 4 column 5
 * lands in Cells[3, 4].
 */
using System.IO;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// The 01/GTGT declaration's jobs on its sheets: dates, the list's rows, the print copy.
    /// </summary>
    [Collection("HTKK")]
    public class DeclarationJobTests
    {
        /// <summary>Sheet <paramref name="index"/> of the 01/GTGT declaration of 03/2024, bound to a sheet.</summary>
        private static HTKKCMCSheetInfo OpenSheet(SheetView sheet, int index, string loaiToKhai = "C")
        {
            XmlNode menu = GridTestData.Menu("72");
            XmlNode validity = menu.SelectSingleNode("Validity");
            // ToKhaiInfo must be set before the period, which copies its VersionXML from it.
            WinSettings.MenuID = "72";
            WinSettings.ToKhaiInfo = WinFnProcess.GetToKhaiInfo(menu, validity);
            // loaiToKhai "C" opens the original declaration and "B" the supplementary one, as the
            // tests on sheet 2 use it.
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo { KieuKy = "M", Thang = "03", Nam = "2024", LoaiToKhai = loaiToKhai, VersionXML = WinSettings.ToKhaiInfo.VersionXML };
            // index picks the Sheet node: 0 the main declaration, 1 the imported list, 2 the
            // supplementary explanation (KHBS).
            HTKKCMCSheetInfo sInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, validity.SelectNodes("Sheet"), index, false, WinSettings.TTPeriodInfo);
            WinSpreadProcess.BindSheet(sheet, sInfo);
            return sInfo;
        }

        [Fact]
        public void DatesInDateCellsAreKeptAndExported()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                // An invoice date of the imported list, as the list import writes it.
                SheetView list = new SheetView();
                OpenSheet(list, 1);
                // Cell type "14", used here for dates, keeps the text as entered, and GetCellValue
                // reads the same text back.
                WinSpreadProcess.fpSpBindDataCell(list, 4, 5, "14", "30/04/2024");
                Assert.Equal("30/04/2024", list.Cells[3, 4].Text);
                Assert.Equal("30/04/2024", WinSpreadProcess.GetCellValue(list, 4, 5, "14"));

                // The signing date goes out in the XML form, the rest of the common details after it.
                SheetView sheet = new SheetView();
                HTKKCMCSheetInfo sInfo = OpenSheet(sheet, 0);
                // (21, 4) is the signing date's cell, Cells[20, 3]; the export turns its
                // dd/MM/yyyy text into yyyy-MM-dd.
                WinSpreadProcess.fpSpBindDataCell(sheet, 21, 4, "14", "30/04/2024");
                XmlDocument xml = WinDoWorkEvent.WinDoWorkGetExportSheetXML(sheet, sInfo);
                // xmlExportTTinChung works on the document the sheet export produced, so it must
                // run after it; soLan comes out 0 for the original.
                WinDoWorkEvent.xmlExportTTinChung(xml);
                Assert.Equal("2024-04-30", xml.SelectSingleNode("//ngayKy").InnerText);
                Assert.Equal("0", xml.SelectSingleNode("//TKhaiThue/soLan").InnerText);
            }
        }

        [Fact]
        public void AnAgentContractDateWithOneDigitDayAndMonthIsExported()
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml("<HSoThueDTu><HSoKhaiThue><TTinChung><TTinTKhaiThue><DLyThue><ngayKyHDDLyThue>5/3/2023</ngayKyHDDLyThue></DLyThue>"
                + "<NNT><mst /></NNT></TTinTKhaiThue></TTinChung></HSoKhaiThue></HSoThueDTu>");
            WinSettings.MenuID = "72";
            HTKKCMCTTinChungInfo tTinChung = WinSettings.TTinChung;
            // A 13-digit mst goes out as its first 10 digits, a dash and the last 3; the shared
            // details are swapped in here and restored in finally so later tests see the old ones.
            WinSettings.TTinChung = new HTKKCMCTTinChungInfo { mst = "0123456789001" };
            try
            {
                WinDoWorkEvent.xmlExportTTinChung(xml);
            }
            finally
            {
                WinSettings.TTinChung = tTinChung;
            }
            // 5/3/2023 is read day first, padded and written as 2023-03-05.
            Assert.Equal("2023-03-05", xml.SelectSingleNode("//ngayKyHDDLyThue").InnerText);
            Assert.Equal("0123456789-001", xml.SelectSingleNode("//NNT/mst").InnerText);
        }

        [Fact]
        public void TheOriginalAndTheSupplementaryKeepTheirOwnFiles()
        {
            string folder = TestData.NewDataFolder() + Path.DirectorySeparatorChar;
            File.WriteAllText(folder + "bs1_01_GTGT_032024_200.xml", "");
            File.WriteAllText(folder + "bs2_01_GTGT_032024_200.xml", "");
            HTKKPeriodInfo period = new HTKKPeriodInfo { menuID = "72", KieuKy = "M", Thang = "03", Nam = "2024", LoaiToKhai = "C" };
            // The original's name is the sheet's code, month and year (032024) and the version
            // without dots (200); the bs files already in the folder don't change it.
            Assert.Equal(folder + "01_GTGT_032024_200.xml", WinDoWorkEvent.GetFileNameBySheet(period, "01_GTGT", folder, "2.0.0"));
            period.LoaiToKhai = "B";
            // With LoaiToKhai "B" and SoLan 1 the same name gets the prefix bs1_.
            period.SoLan = "1";
            Assert.Equal(folder + "bs1_01_GTGT_032024_200.xml", WinDoWorkEvent.GetFileNameBySheet(period, "01_GTGT", folder, "2.0.0"));
        }

        [Fact]
        public void ABlankNumberedListRowIsNoData()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                SheetView list = new SheetView();
                HTKKCMCSheetInfo sInfo = OpenSheet(list, 1);
                // Reindexing fills in the list's numbering on its one default row; the row still
                // counts as empty, so the export has no ChiTietHHDV element for it.
                WinSpreadProcess.fpSpReindexingTableTemplate(list, sInfo.Tables[0]);
                WinSpreadProcess.ReadSheet(list, sInfo);
                Assert.Null(WinDoWorkEvent.WinDoWorkGetExportSheetXML(list, sInfo).SelectSingleNode("//ChiTietHHDV"));
            }
        }

        [Fact]
        public void ListRowsAreAddedAndRemovedByKey()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                SheetView list = new SheetView();
                HTKKCMCSheetInfo sInfo = OpenSheet(list, 1);
                // B4 is Cells[3, 1], the list's first row; char 14 is Ctrl+N. The new row goes in
                // at index 4, numbered 2 with an empty name, and the static cell below the list
                // moves from row 5 to 6.
                GridTestData.Set(list, "B4", "Cong ty B");
                Assert.True(TK01GTGT200.ThemXoaDong(list, sInfo, 3, (char)14));
                Assert.Equal(2, sInfo.Tables[0].RowsValues.Count);
                Assert.Equal("2", list.Cells[4, 0].Text);
                Assert.Equal("", list.Cells[4, 1].Text);
                Assert.Equal(6, sInfo.StaticCells[0].CellTemplate.RowIndex);

                // char 4 is Ctrl+D: it removes the named row at index 3, the blank row moves up
                // into its place and the static cell goes back to row 5.
                Assert.True(TK01GTGT200.ThemXoaDong(list, sInfo, 3, (char)4));
                Assert.Single(sInfo.Tables[0].RowsValues);
                Assert.Equal("", list.Cells[3, 1].Text);
                Assert.Equal(5, sInfo.StaticCells[0].CellTemplate.RowIndex);
                // The list keeps its one row; the total's row is in no list.
                TK01GTGT200.ThemXoaDong(list, sInfo, 3, (char)4);
                Assert.Single(sInfo.Tables[0].RowsValues);
                Assert.False(TK01GTGT200.ThemXoaDong(list, sInfo, 4, (char)14));
            }
        }

        [Fact]
        public void ARowAddedToOrRemovedFromTheSupplementaryLeavesItsLatePaymentCellsOnTheirRows()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                SheetView khbs = new SheetView();
                // NgayLapKHBS is set after OpenSheet because OpenSheet replaces the whole period.
                HTKKCMCSheetInfo sInfo = OpenSheet(khbs, 2, "B");
                WinSettings.TTPeriodInfo.NgayLapKHBS = "30/04/2024";
                // As SetUpDataKhbs writes them by row: 10 days late in BD5 and BE20, the interest
                // on the net adjustment's copy (BH17) in BE21.
                GridTestData.Set(khbs, "BD5", 10);
                GridTestData.Set(khbs, "BH17", 1000000d);
                khbs.Cells[19, 56].Formula = "BD5";
                khbs.Cells[20, 56].Formula = WinDoWorkEvent.GetFormulaTienPNC(0, 0, "BH17", 10, WinSettings.TTPeriodInfo);

                // Ctrl+N on the increases' row, as KeyPress passes it on; then SetUpDataKhbs again,
                // the net adjustment now on row 18.
                Assert.True(TK01GTGT200.ThemXoaDong(khbs, sInfo, 13, (char)14));
                // The export reads 10 days and 3000, that is 300 a day on 1,000,000; right after
                // the insert, before the formulas are rewritten, BE20 and BE21 still give these.
                Assert.Equal("10|3000", Export(khbs, sInfo));
                khbs.Cells[19, 56].Formula = "BD5";
                khbs.Cells[20, 56].Formula = WinDoWorkEvent.GetFormulaTienPNC(0, 0, "BH18", 10, WinSettings.TTPeriodInfo);
                // With the interest pointed at BH18, as SetUpDataKhbs would do, the result is the
                // same.
                Assert.Equal("10|3000", Export(khbs, sInfo));

                // Decreases on rows 17-20, then Ctrl+D on the one on row 20: BE20 stays.
                for (int i = 0; i < 3; i++)
                    Assert.True(TK01GTGT200.ThemXoaDong(khbs, sInfo, 16 + i, (char)14));
                Assert.True(TK01GTGT200.ThemXoaDong(khbs, sInfo, 19, (char)4));
                // Neither the three inserts nor the removal moves BD5, BE20 or BE21, so the export
                // is unchanged.
                Assert.Equal("10|3000", Export(khbs, sInfo));
            }
        }

        /// <summary>The supplementary's exported days late and interest.</summary>
        private static string Export(SheetView khbs, HTKKCMCSheetInfo sInfo)
        {
            // Runs a fresh sheet export and joins the KHBS part's two values with '|', so one
            // assert checks both.
            XmlDocument xml = WinDoWorkEvent.WinDoWorkGetExportSheetXML(khbs, sInfo);
            return xml.SelectSingleNode("KHBS/soNgayNopCham").InnerText + "|" + xml.SelectSingleNode("KHBS/soTienChamNop").InnerText;
        }

        [Fact]
        public void ThePrintCopyShowsTheValuesAsPrinted()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                SheetView sheet = new SheetView();
                HTKKCMCSheetInfo sInfo = OpenSheet(sheet, 0);
                GridTestData.Set(sheet, "D14", 5000000d);
                WinSpreadProcess.fpSpBindDataCell(sheet, 21, 4, "14", "30/04/2024");
                WinSpreadProcess.ReadSheet(sheet, sInfo);
                // As the print job writes its copy of the workbook.
                WinSettings.isActionPrint = true;
                try
                {
                    WinDoWorkEvent.SetSheetExport(sheet, sInfo);
                }
                finally
                {
                    WinSettings.isActionPrint = false;
                }
                // E7 (Cells[6, 4]), left empty, shows blank; D14 shows dots as thousands
                // separators; the date from (21, 4) shows at Cells[20, 3] unchanged.
                Assert.Equal("", sheet.Cells[6, 4].Text);
                Assert.Equal("5.000.000", sheet.Cells[13, 3].Text);
                Assert.Equal("30/04/2024", sheet.Cells[20, 3].Text);
            }
        }

        [Fact]
        public void ANegativeAmountBelowOneKeepsItsSignInThePrintCopy()
        {
            SheetView sheet = new SheetView();
            WinSettings.MenuID = "72";
            // Row and column 1 are Cells[0, 0]; with format "0,00", -0.25 prints as (0,25):
            // brackets for the minus and a comma for the decimal point.
            WinDoWorkEvent.SetCellExport(sheet, 1, 1, "16", "-0.25", "0,00");
            Assert.Equal("(0,25)", sheet.Cells[0, 0].Text);
        }
    }
}
