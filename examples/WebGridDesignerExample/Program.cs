using System;
using System.ComponentModel;
using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Design4;

namespace WebGridDesignerExample
{
    /// <summary>
    /// Does what the page designer of a development environment does for the web grid's designer verb: sites a web
    /// grid with two sheets on a design surface and opens the designer window on it (modal, as the verb opens it).
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            var spread = new RalraNo(2);
            spread.Sheets[0].SheetName = "Prices";
            spread.Sheets[0].RowCount = 5;
            spread.Sheets[0].ColumnCount = 3;
            spread.Sheets[1].SheetName = "Orders";
            spread.Sheets[1].RowCount = 8;
            spread.Sheets[1].ColumnCount = 4;
            new Container().Add(spread, "FpSpread1");
            DesignerForm.RunDesigner(null, spread);
        }
    }
}
