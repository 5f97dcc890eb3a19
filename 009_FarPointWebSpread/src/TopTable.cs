/*
 * Renders a full-width table that writes, right after its opening tag, a COLGROUP sized from the
 * active sheet of the spread it was given. Row-header visibility and the spread's browser flags
 * choose how many col elements are written and their width strings.
 */
using System.Web.UI.WebControls;
using System.Web.UI;

namespace FarPoint.Web.Spread
{
    internal class TopTable : Table
    {
        private RalraNo spread;

        public TopTable(RalraNo spread)
        {
            this.spread = spread;
            Width = Unit.Percentage(100);
        }

        public override void RenderBeginTag(HtmlTextWriter output)
        {
            // The begin tag is written first so the COLGROUP lands inside the table; with no
            // spread or active sheet only that tag is output.
            base.RenderBeginTag(output);


            if (spread == null)
            {
                return;
            }

            SheetView sheet = spread.ActiveSheetView;
            if (sheet != null)
            {
                string line = string.Empty;
                output.WriteLine("<COLGROUP>");

                if (spread.RowHeaderVisible)
                {
                    int width = 0;
                    // Cell layout sums the visible row-header columns, row template layout counts
                    // only the last one. Example: visible widths 40 and 20 with CellSpacing 1 give
                    // 61, or 62 with the safari flag, so the first col is 62px wide.
                    for (int i = 0; i < sheet.RowHeaderDataModel.ColumnCount; i++)
                    {
                        if (sheet.RowHeaderColumnAxisModel.GetVisible(i) && sheet.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                            width += sheet.RowHeaderColumnAxisModel.GetVisible(i) ? sheet.RowHeaderColumnAxisModel.GetSize(i) : 0;
                        else if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && i == sheet.RowHeaderDataModel.ColumnCount-1)
                            width += sheet.RowHeaderColumnAxisModel.GetSize(i);                        
                    }
                    width += sheet.CellSpacing;
                    if (spread.safari)
                        width++;
                    line = "<col width=" + width + "px>";
                    output.WriteLine(line);

                    if (spread.firefox && !spread.safari)
                    {
                        // With firefox set and safari unset, a second col spans the visible frozen
                        // columns, e.g. widths 50, hidden, 70 give 120px, and the last col stays
                        // unsized.
                        if (sheet.FrozenColumnCount > 0)
                        {
                            width = 0;
                            for (int i = 0; i < sheet.FrozenColumnCount; i++)
                            {
                                width += sheet.ColumnAxisModel.GetVisible(i) ? sheet.ColumnAxisModel.GetSize(i) : 0;
                            }
                            line = "<col width=" + width + "px>";
                            output.WriteLine(line);
                        }
                        
                        line = "<col>";
                    }
                    else
                        line = "<col width=99%>";
                    output.WriteLine(line);
                }
                else
                {
                    if (spread.firefox && !spread.safari)
                    {
                        // Without row headers a single col is written: unsized for a sheet with no
                        // Parent, zero width for one that has a Parent.
                        if (sheet.Parent == null)
                            line = "<col>";
                        else
                            line = "<col width=0px>";
                    }
                    else
                    {
                        // Reached when firefox is unset or both flags are set; the latter takes
                        // the same Parent-based choice, anything else gets 100%.
                        if (spread.firefox)
                        {
                            if (sheet.Parent == null)
                                line = "<col>";
                            else
                                line = "<col width=0px>";
                        }
                        else
                            line = "<col width=100%>";
                    }
                    output.WriteLine(line);
                }
                output.WriteLine("</COLGROUP>");
            }
        }
    }
}
