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

        public static void Set(SheetView sheet, string cell, object value)
        {
            int col = HTKKFile.ColumnLettersToIndex(new string(cell.TakeWhile(char.IsLetter).ToArray()));
            int row = int.Parse(new string(cell.SkipWhile(char.IsLetter).ToArray()));
            sheet.Cells[row - 1, col - 1].Value = value;
        }
    }
}
