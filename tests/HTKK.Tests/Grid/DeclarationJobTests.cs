using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using FarPoint.Win.Spread;
using TAX.HTKK.Business;
using TAX.HTKK.Utilities.Core;
using TAX.HTKK.Utilities.Entity;
using Xunit;

namespace HTKK.Tests
{
    /// <summary>
    /// The jobs of a declaration opened from the program's start, on the grid.
    /// </summary>
    [Collection("HTKK")]
    public class DeclarationJobTests
    {
        [Fact]
        public void ChoosingTheMonthOpensTheDeclarationOfThatPeriod()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024");
                Assert.NotNull(toKhai);
                Assert.Equal("M", WinSettings.TTPeriodInfo.KieuKy);
                Assert.Equal("03/2024", WinSettings.TTPeriodInfo.kyKKhai);
                Assert.Equal("C", WinSettings.TTPeriodInfo.LoaiToKhai);
                Assert.IsType<TK01GTGT200>(WinSettings.InstanceClass);
                Assert.NotNull(WinSettings.ToKhaiInfo.SheetInfos[0]);
                Assert.Null(WinSettings.ToKhaiInfo.SheetInfos[1]);
                toKhai.Close();
            }
        }

        [Fact]
        public void PickingTheTaxDepartmentWritesItsCodeAndListsItsOffices()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                main.ChooseMenu(GridTestData.Menu("100_1"));
                frmWinToKhai header = WinSettings.myWinToKhai;
                SheetView sheet = header.winRalraNo.Sheets[0];
                sheet.Cells[9, 3].Text = "10100 - Cục Thuế Thành phố Hà Nội";
                Raise(header, "winRalraNo_ComboClosed", 9, 3);
                Assert.Equal("10100", GridTestData.Text(sheet, "F10"));
                sheet.Cells[10, 3].Text = "Chi cục Thuế Quận Hoàn Kiếm";
                Raise(header, "winRalraNo_ComboClosed", 10, 3);
                Assert.Equal("10103", GridTestData.Text(sheet, "F11"));

                sheet.Cells[6, 3].Text = "Thành phố Hà Nội";
                Raise(header, "winRalraNo_ComboClosed", 6, 3);
                Assert.Equal("101", GridTestData.Text(sheet, "F7"));
                sheet.Cells[7, 3].Text = "Quận Ba Đình";
                Raise(header, "winRalraNo_ComboClosed", 7, 3);
                Assert.Equal("10101", GridTestData.Text(sheet, "F8"));

                Assert.True(header.Ghi());
                Assert.Equal("10100 - Cục Thuế Thành phố Hà Nội", WinSettings.HTKKHeaderInfo.tenCQTCapCuc);
                header.Close();
            }
        }

        private static void Raise(frmWinToKhai form, string handler, int row, int col)
        {
            form.winRalraNo.ActiveSheet.SetActiveCell(row, col);
            typeof(frmWinToKhai).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(form, new object[] { form.winRalraNo, new EditorNotifyEventArgs(null, null, row, col) });
        }

        [Fact]
        public void AnExcelListIsImportedIntoTheInvoiceRows()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024", withList: true);
                string list = Path.Combine(HTKKConfig.DATAFILES, "bangke.xlsx");
                using (RalraNo book = new RalraNo())
                {
                    SheetView s = book.Sheets.Count > 0 ? book.Sheets[0] : null;
                    if (s == null) { book.Sheets.Count = 1; s = book.Sheets[0]; }
                    s.RowCount = 10;
                    s.ColumnCount = 8;
                    for (int i = 0; i < 3; i++)
                    {
                        s.Cells[3 + i, 1].Text = "Công ty B" + i;
                        s.Cells[3 + i, 3].Text = "00000" + i;
                        s.Cells[3 + i, 4].Text = "05/03/2024";
                        s.Cells[3 + i, 5].Value = 1000000 * (i + 1);
                        s.Cells[3 + i, 6].Value = 100000 * (i + 1);
                    }
                    Assert.True(book.SaveExcel(list, FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat));
                }
                toKhai.winRalraNo.ActiveSheetIndex = 1;
                frmWinHTKKOpenFile open = new frmWinHTKKOpenFile(toKhai.winRalraNo);
                GridTestData.Find<TextBox>(open, "txtFileNameLoading").Text = list;
                TestData.AnswerMessages(true, () => GridTestData.Find<Button>(open, "btnTaiDuLieu").PerformClick());

                HTKKCMCTableInfo table = WinSettings.ToKhaiInfo.SheetInfos[1].Tables[0];
                Assert.Equal(3, table.RowsValues.Count);
                Assert.Equal("Công ty B2", table.RowsValues[2].RowValue[1]);
                Assert.Equal("3", GridTestData.Text(toKhai.winRalraNo.Sheets[1], "A6"));
                Assert.Equal(6000000d, Convert.ToDouble(toKhai.winRalraNo.Sheets[1].Cells[6, 5].Value));
                toKhai.Close();
            }
        }

        [Fact]
        public void TheDeclarationIsSavedInTheTaxpayersFolderAndReadBack()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024");
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "D14", 5000000d);
                Assert.True(toKhai.Ghi());
                string file = Path.Combine(HTKKConfig.DATAFILES, GridTestData.Mst, "01_GTGT_032024_200.xml");
                Assert.True(File.Exists(file));
                XmlDocument saved = new XmlDocument();
                saved.Load(file);
                Assert.Equal("5000000", saved.SelectSingleNode("//Cell[@CellID='D_14']").Attributes["Value"].Value);
                toKhai.Close();

                toKhai = GridTestData.OpenVat(main, "03", "2024");
                Assert.Equal(500000d, Convert.ToDouble(toKhai.winRalraNo.Sheets[0].Cells[13, 4].Value));
                toKhai.Close();
            }
        }

        [Fact]
        public void TheExportedDeclarationIsValidAgainstItsSchemaAndImportsBack()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024");
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "E7", 100000d);
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "D14", 5000000d);
                string file = Path.Combine(HTKKConfig.DATAFILES, toKhai.TenFileKetXuat() + ".xml");
                Assert.Equal("", toKhai.KetXuatXML(file));

                XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
                settings.Schemas.Add("http://kekhaithue.gdt.gov.vn/TKhaiThue", WinSettings.ToKhaiInfo.XsdFileName);
                using (XmlReader reader = XmlReader.Create(file, settings))
                    while (reader.Read()) { }
                XmlDocument doc = new XmlDocument();
                doc.Load(file);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("t", "http://kekhaithue.gdt.gov.vn/TKhaiThue");
                Assert.Equal("400000", doc.SelectSingleNode("//t:ct40", ns).InnerText);
                Assert.Equal("03/2024", doc.SelectSingleNode("//t:kyKKhai", ns).InnerText);

                toKhai.NhapLai();
                Assert.Equal(0d, Convert.ToDouble(toKhai.winRalraNo.Sheets[0].Cells[13, 3].Value ?? 0d));
                Assert.True(toKhai.NhapXML(file));
                Assert.Equal(5000000d, Convert.ToDouble(toKhai.winRalraNo.Sheets[0].Cells[13, 3].Value));
                toKhai.Close();
            }
        }

        [Fact]
        public void ADeclarationOfAnotherTaxpayerIsRefusedOnImport()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024");
                string file = Path.Combine(HTKKConfig.DATAFILES, "khac.xml");
                Assert.Equal("", toKhai.KetXuatXML(file));
                File.WriteAllText(file, File.ReadAllText(file).Replace(GridTestData.Mst, "0109999999"));
                bool result = true;
                var messages = TestData.AnswerMessages(true, () => result = toKhai.NhapXML(file));
                Assert.False(result);
                Assert.Equal(new[] { "0437" }, messages);
                toKhai.Close();
            }
        }

        [Fact]
        public void TheDeclarationIsExportedToExcel()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024");
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "E6", true);
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "D14", 5000000d);
                string file = Path.Combine(HTKKConfig.DATAFILES, "tokhai.xlsx");
                Assert.True(toKhai.KetXuatExcel(file));
                using (RalraNo book = new RalraNo())
                {
                    Assert.True(book.OpenExcel(file));
                    Assert.Equal("x", GridTestData.Text(book.Sheets[0], "E6"));
                    Assert.Equal(5000000d, Convert.ToDouble(book.Sheets[0].Cells[13, 3].Value));
                }
                toKhai.Close();
            }
        }

        [Fact]
        public void TheBarcodeTextCarriesThePeriodAndTheEncodedCells()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024");
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "D14", 5000000d);
                string barcode = toKhai.GetMaVach();
                Assert.StartsWith("aa45772" + GridTestData.Mst + "   032024", barcode);
                Assert.Contains("###$$$", barcode);
                Assert.Contains("<S1><S>False~0~0~0~0~0~0~0~0~5000000~500000~5000000~500000~500000~500000~0</S></S1>", barcode);
                toKhai.Close();
            }
        }

        [Fact]
        public void ALateSupplementaryDeclarationChargesInterestOnTheNetAdjustment()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024");
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "D14", 5000000d);
                Assert.True(toKhai.Ghi());
                toKhai.Close();

                toKhai = GridTestData.OpenVat(main, "03", "2024", soLan: "1", ngayLap: "30/04/2024");
                Assert.NotNull(toKhai);
                Assert.Equal(500000d, Convert.ToDouble(toKhai.winRalraNo.Sheets[0].Cells[13, 4].Value));
                SheetView khbs = toKhai.winRalraNo.Sheets[2];
                Assert.Equal("KHBS", khbs.SheetName);
                Assert.Equal("10", GridTestData.Text(khbs, "BD5"));
                Assert.Equal("30/04/2024", GridTestData.Text(khbs, "BG5"));
                Assert.Equal("IF(10*BH17*0.03/100>0,ROUND(10*BH17*0.03/100,0),0)", khbs.Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Formula);

                GridTestData.Set(khbs, "D14", 500000d);
                GridTestData.Set(khbs, "E14", 1500000d);
                khbs.RecalculateAll();
                Assert.Equal(3000d, Convert.ToDouble(khbs.Cells[20, HTKKFile.ColumnLettersToIndex("BE") - 1].Value));
                toKhai.Close();
            }
        }

        [Fact]
        public void SheetsAreClearedAndAnAppendixDeleted()
        {
            using (frmHTKKSystems main = GridTestData.StartProgram())
            {
                frmWinToKhai toKhai = GridTestData.OpenVat(main, "03", "2024", withList: true);
                GridTestData.Set(toKhai.winRalraNo.Sheets[0], "D14", 5000000d);
                toKhai.winRalraNo.Sheets[1].Cells[3, 1].Text = "Công ty B";
                Assert.True(toKhai.Ghi());
                string folder = Path.Combine(HTKKConfig.DATAFILES, GridTestData.Mst);
                Assert.True(File.Exists(Path.Combine(folder, "PL01_1_GTGT_032024_200.xml")));

                toKhai.winRalraNo.ActiveSheetIndex = 0;
                toKhai.NhapLai();
                Assert.Equal(0d, Convert.ToDouble(toKhai.winRalraNo.Sheets[0].Cells[13, 3].Value));

                toKhai.winRalraNo.ActiveSheetIndex = 1;
                toKhai.Xoa();
                Assert.False(File.Exists(Path.Combine(folder, "PL01_1_GTGT_032024_200.xml")));
                Assert.True(File.Exists(Path.Combine(folder, "01_GTGT_032024_200.xml")));
                Assert.Equal("", GridTestData.Text(toKhai.winRalraNo.Sheets[1], "B4"));

                toKhai.winRalraNo.ActiveSheetIndex = 0;
                toKhai.Xoa();
                Assert.False(File.Exists(Path.Combine(folder, "01_GTGT_032024_200.xml")));
                toKhai.Close();
            }
        }
    }
}
