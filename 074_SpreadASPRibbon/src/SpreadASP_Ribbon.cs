/*
 * Handles four button clicks that edit the RalraNo1 control on postback: insert a column after the
 * active one, remove the active column, append a blank sheet, or remove the active sheet. Each
 * handler reads the active sheet or column at click time.
 */
using System;
using System.Web.UI;

using FarPoint.Web.Spread;

namespace SpreadASP_Ribbon
{
    public partial class SpreadASP_Ribbon : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlButton AddColumnButton;
        protected System.Web.UI.HtmlControls.HtmlButton RemoveColumnButton;
        protected System.Web.UI.HtmlControls.HtmlButton AddSheetButton;
        protected System.Web.UI.HtmlControls.HtmlButton DeleteSheetButton;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected void AddColumnButton_Click(object sender, EventArgs e)
        {
            RalraNo1.Focus();
            // Adding 1 inserts the new column to the right of the active one; with column 2
            // active, one column goes in at index 3.
            RalraNo1.ActiveSheetView.AddColumns(RalraNo1.ActiveSheetView.ActiveColumn + 1, 1);
        }

        protected void RemoveColumnButton_Click(object sender, EventArgs e)
        {
            RalraNo1.Focus();
            RalraNo1.ActiveSheetView.RemoveColumns(RalraNo1.ActiveSheetView.ActiveColumn, 1);
        }

        protected void AddSheetButton_Click(object sender, EventArgs e)
        {
            RalraNo1.Sheets.Add(new SheetView());
        }

        protected void DeleteSheetButton_Click(object sender, EventArgs e)
        {
            // The active sheet's index picks which sheet is removed.
            RalraNo1.Sheets.RemoveAt(RalraNo1.ActiveSheetViewIndex);
        }
    }
}
