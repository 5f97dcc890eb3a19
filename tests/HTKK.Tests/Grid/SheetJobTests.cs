/*
 * Checks that the declaration window itself still fails the grid's licence check, then runs the
 * save, export, barcode, backup and restore jobs of WinDoWorkEvent on a bare SheetView bound to
 * the first sheet of the 01/GTGT declaration. Each test opens the test taxpayer first, and
 * OpenVatSheet sets the static menu, declaration and period before it reads and binds the sheet.
 * Values go in by one-based cell name through GridTestData.Set and are checked in the saved file,
 * the exported XML or the barcode text.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// The grid's licence check stays in force: the declaration window, which hosts the workbook,
    /// is refused. The jobs on a declaration's sheet are run on a sheet without a workbook.
    /// </summary>
    [Collection("HTKK")]
    public class SheetJobTests
    {
        [Fact]
        public void TheDeclarationWindowIsRefusedWithoutALicence()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                XmlNode menu = GridTestData.Menu("72");
                // Only the constructor runs, asked for the first sheet; the LicenseException must
                // come from building the window.
                Assert.Throws<LicenseException>(() => new frmWinToKhai(menu, menu.SelectSingleNode("Validity"), new List<int> { 0 }));
            }
        }

        /// <summary>The 01/GTGT declaration of 03/2024 of the test taxpayer, its first sheet bound to a sheet.</summary>
        private static HTKKCMCSheetInfo OpenVatSheet(SheetView sheet)
        {
            XmlNode menu = GridTestData.Menu("72");
            XmlNode validity = menu.SelectSingleNode("Validity");
            WinSettings.MenuID = "72";
            WinSettings.ToKhaiInfo = WinFnProcess.GetToKhaiInfo(menu, validity);
            WinSettings.TTPeriodInfo = new HTKKPeriodInfo { KieuKy = "M", Thang = "03", Nam = "2024", LoaiToKhai = "C", VersionXML = WinSettings.ToKhaiInfo.VersionXML };
            HTKKCMCSheetInfo sInfo = WinFnProcess.GetHTKKSheetInfo(WinSettings.ToKhaiInfo, validity.SelectNodes("Sheet"), 0, false, WinSettings.TTPeriodInfo);
            WinSpreadProcess.BindSheet(sheet, sInfo);
            return sInfo;
        }

        [Fact]
        public void TheSheetIsSavedInTheTaxpayersFolder()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                SheetView sheet = new SheetView();
                HTKKCMCSheetInfo sInfo = OpenVatSheet(sheet);
                GridTestData.Set(sheet, "D14", 5000000d);
                // The save writes under DATAFILES in a folder named by the tax code, with the same
                // name pattern GetFileNameBySheet gives an original, and stores each cell under an
                // id of column letter, underscore and row, D_14 here.
                WinDoWorkEvent.WinDoWorkSheetSave(sheet, sInfo);
                XmlDocument saved = new XmlDocument();
                saved.Load(Path.Combine(HTKKConfig.DATAFILES, GridTestData.Mst, "01_GTGT_032024_200.xml"));
                // The double 5000000 is stored without decimals.
                Assert.Equal("5000000", saved.SelectSingleNode("//Cell[@CellID='D_14']").Attributes["Value"].Value);
            }
        }

        [Fact]
        public void AnEmptyNumberExportsTheDefaultItIsGiven()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                SheetView sheet = new SheetView();
                HTKKCMCSheetInfo sInfo = OpenVatSheet(sheet);
                // E7 set to null leaves ct22 empty at export; D14 goes out as ct32.
                GridTestData.Set(sheet, "E7", null);
                GridTestData.Set(sheet, "D14", 5000000d);
                // Forms 78, A1 and A3 give their empty number indicators "0,00".
                WinSettings.MenuID = "78";
                XmlDocument xml = WinDoWorkEvent.WinDoWorkGetExportSheetXML(sheet, sInfo);
                Assert.Equal("0,00", xml.SelectSingleNode("HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct22").InnerText);
                Assert.Equal("5000000", xml.SelectSingleNode("HSoThueDTu/HSoKhaiThue/CTieuTKhaiChinh/ct32").InnerText);
            }
        }

        [Fact]
        public void TheBarcodeTextCarriesTheEncodedCells()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                SheetView sheet = new SheetView();
                HTKKCMCSheetInfo sInfo = OpenVatSheet(sheet);
                // The .4 is dropped: the barcode carries 5000000 among the sheet's values joined
                // by '~'.
                GridTestData.Set(sheet, "D14", 5000000.4d);
                Assert.Equal("<S1><S>False~0~0~0~0~0~0~0~0~5000000~0~0~0~0~0~0</S></S1>", WinDoWorkEvent.WinDoWorkGetBarcodeFromSheet(sheet, sInfo));
            }
        }

        [Fact]
        public void TheDataFolderIsBackedUpAndRestored()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                string folder = Path.Combine(HTKKConfig.DATAFILES, GridTestData.Mst);
                File.WriteAllText(Path.Combine(folder, "a.xml"), "<a/>");
                // A unique name in the temp folder keeps this archive apart from any other.
                string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
                // The backup must show exactly one message, code 0007, answered with true; the
                // restore likewise shows 0008.
                Assert.Equal(new[] { "0007" }, TestData.AnswerMessages(true, () => WinDoWorkEvent.WinDoWorkBackup(zip)));
                File.Delete(Path.Combine(folder, "a.xml"));
                Assert.Equal(new[] { "0008" }, TestData.AnswerMessages(true, () => WinDoWorkEvent.WinDoWorkRestore(zip)));
                // The restore brings a.xml back, with its content, after it was deleted.
                Assert.Equal("<a/>", File.ReadAllText(Path.Combine(folder, "a.xml")));

                // An archive whose entry climbs out of the data folder is refused whole.
                string bad = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
                // The archive is built by hand with one entry named ../evil.xml.
                using (System.IO.Compression.ZipArchive z = new System.IO.Compression.ZipArchive(File.Create(bad), System.IO.Compression.ZipArchiveMode.Create))
                using (StreamWriter w = new StreamWriter(z.CreateEntry("../evil.xml").Open()))
                    w.Write("<b/>");
                // No message at all is shown for the refused archive, and nothing appears in the
                // folder above DATAFILES.
                Assert.Empty(TestData.AnswerMessages(true, () => WinDoWorkEvent.WinDoWorkRestore(bad)));
                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(HTKKConfig.DATAFILES), "evil.xml")));
            }
        }
    }
}
