/*
 * Gives the first column of RalraNo1's first sheet a calendar date cell type with a month-first
 * format, set only when the page first loads.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using FarPoint.Web.Spread.Extender;
using FarPoint.Web.Spread;

namespace InvalidDateFormat
{
    public partial class InvalidDate : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Skipped on postbacks, so the cell type is set only on the initial request.
            if (!IsPostBack)
            {
                GetDateColumn();
            }
        }

        protected void GetDateColumn()
        {
            DateCalendarCellType dateCalendarCellType = new DateCalendarCellType();
            // Zero-padded month, day, then four-digit year, separated by slashes.
            dateCalendarCellType.DateFormat = "MM/dd/yyyy";
            // Setting it on the column applies the cell type to every cell in column 0.
            RalraNo1.Sheets[0].Columns[0].CellType = dateCalendarCellType;
        }
    }
}
