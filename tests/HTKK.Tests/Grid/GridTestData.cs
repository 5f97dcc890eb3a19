using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread;
using TAX.HTKK.Utilities.Core;

namespace HTKK.Tests
{
    /// <summary>
    /// Opens declarations the way a user does: the main window, the tax code, the menu entry,
    /// the period form's fields and its OK button.
    /// </summary>
    internal static class GridTestData
    {
        public const string Mst = "0101234567";

        public static frmHTKKSystems StartProgram()
        {
            TestData.NewDataFolder();
            frmHTKKSystems main = new frmHTKKSystems();
            main.OpenTaxpayer(Mst);
            return main;
        }

        public static XmlNode Menu(string id)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(HTKKConfig.PROJECT, "VersionToKhai.XML"));
            return doc.SelectSingleNode("/Root/Menu[@ID='" + id + "']");
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Chooses 01/GTGT for a month, original or supplementary (with its number and date),
        /// with or without the invoice list, and opens it.
        /// </summary>
        public static frmWinToKhai OpenVat(frmHTKKSystems main, string month, string year, bool withList = false, string soLan = null, string ngayLap = null)
        {
            main.ChooseMenu(Menu("72"));
            frmHTKKPeriod period = main.PeriodForm;
            Find<CheckBox>(period, "chkTkhaiThang").Checked = true;
            Find<MaskedTextBox>(period, "mskMonth").Text = month;
            Find<MaskedTextBox>(period, "mskYear").Text = year;
            if (soLan != null)
            {
                Find<RadioButton>(period, "OptBosung").Checked = true;
                Find<TextBox>(period, "txtLan").Text = soLan;
                Find<MaskedTextBox>(period, "mskNgayLapKHBS").Text = ngayLap;
            }
            RalraNo list = Find<RalraNo>(period, "axfpsPhuLuc");
            list.Sheets[0].Cells[1, 0].Value = withList;
            bool opened = false;
            TestData.AnswerMessages(true, () => opened = period.ChonKyKeKhai());
            return opened ? WinSettings.myWinToKhai : null;
        }

        public static void Set(SheetView sheet, string cell, object value)
        {
            int col = HTKKFile.ColumnLettersToIndex(new string(cell.TakeWhile(char.IsLetter).ToArray()));
            int row = int.Parse(new string(cell.SkipWhile(char.IsLetter).ToArray()));
            sheet.Cells[row - 1, col - 1].Value = value;
        }

        public static string Text(SheetView sheet, string cell)
        {
            int col = HTKKFile.ColumnLettersToIndex(new string(cell.TakeWhile(char.IsLetter).ToArray()));
            int row = int.Parse(new string(cell.SkipWhile(char.IsLetter).ToArray()));
            return sheet.Cells[row - 1, col - 1].Text;
        }
    }
}
