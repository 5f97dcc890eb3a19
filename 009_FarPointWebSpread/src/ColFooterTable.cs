/*
 * Writes the column layout for a spread's column-footer table. After the table's opening tag it
 * emits a COLGROUP with one col element per visible column of either the frozen part or the
 * scrolling part. Each col carries its pixel width, a running client index and the sheet column
 * number, plus a NAME built from the relation chain when the spread is nested. The column range,
 * the numbering and the widths depend on the sheet's layout mode, on design mode and on the
 * browser flags of the spread. A wide trailing col can be added to take up the space on the right.
 * SpreadColumnFooter creates this table and fills its rows.
 */
using System;
using System.Web.UI;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// A Table whose only addition is the COLGROUP markup; the spread, the frozen-part flag and the
    /// design flag are fixed at construction and read while rendering.
    /// </summary>
    internal class ColFooterTable : System.Web.UI.WebControls.Table
    {
        private RalraNo spread;
        private bool frozenColumns;
        private bool designMode;

        public ColFooterTable(RalraNo spread, bool frozenColumns, bool designMode)
        {
            this.spread = spread;
            this.frozenColumns = frozenColumns;
            this.designMode = designMode;
        }

        /// <summary>
        /// base.RenderBeginTag runs first so that the COLGROUP lands inside the table element;
        /// nothing extra is written when there is no spread or no active sheet.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter output)
        {
            base.RenderBeginTag(output);
            if (spread != null && spread.ActiveSheetView != null)
            {
                output.WriteLine("<COLGROUP>");
                SheetView sheet = spread.ActiveSheetView;
                string name = string.Empty;
                // Only nested spreads get a NAME prefix. Walking upward, each level appends its
                // own relation index within its parent, innermost first: a spread at relation 2
                // under a parent at relation 1 under top spread S gives S_2_1, and each col's NAME
                // is that prefix followed by its column number.
                if (spread.GetTopSpread() != spread)
                {
                    name = spread.GetTopSpread().ID;
                    for (RalraNo localSpread = spread; localSpread.GetParentSpread() != null; localSpread = localSpread.GetParentSpread())
                    {
                        name += "_" + GetRelationIndex(localSpread.GetParentSpread().ActiveSheetView, localSpread.ActiveSheetView.RelationName);
                    }
                }
                string str2 = string.Empty;
                // j is the client index written to id and index; iFirstColIndex and iColCount
                // bound the columns written; iVisibleColumns and lastVisiableColumn feed the width
                // trims below.
                int j = 0;
                int iFirstColIndex = 0;
                int iColCount = sheet.ColumnCount;
                int iVisibleColumns = 0;
                int lastVisiableColumn = 0;
                if (sheet.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                {
                    if (frozenColumns)
                    {
                        iFirstColIndex = 0;
                        iColCount = sheet.FrozenColumnCount;
                    }
                    else
                    {
                        // The scrolling part continues numbering after the visible frozen columns:
                        // with three frozen columns of which one is hidden, j starts at 2.
                        j = 0;
                        for (int frozenIndex = 0; frozenIndex < sheet.FrozenColumnCount; frozenIndex++)
                        {
                            if (sheet.GetColumnVisible(frozenIndex))
                            {
                                j++;
                            }
                        }
                        iFirstColIndex = sheet.FrozenColumnCount;
                        iColCount = sheet.ColumnCount;
                    }

                    // In design mode or on safari, one table holds the whole sheet, so the range
                    // and the numbering restart at column 0.
                    if (designMode || spread.safari)
                    {
                        j = 0;
                        iFirstColIndex = 0;
                        iColCount = sheet.ColumnCount;
                    }

                    // Hidden leading columns are skipped, then the visible ones are counted and
                    // the last one is remembered for the width rules.
                    while (iFirstColIndex < iColCount && !sheet.GetColumnVisible(iFirstColIndex))
                    {
                        iFirstColIndex++;
                    }
                    for (int i = iFirstColIndex; i < iColCount; i++)
                    {
                        if (sheet.GetColumnVisible(i))
                        {
                            iVisibleColumns++;
                            lastVisiableColumn = i;
                        }
                    }
                }

                // Row-template layout ignores frozen columns and uses the template's own columns,
                // numbered from 0.
                if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                {
                    iFirstColIndex = 0;
                    j = 0;
                    iColCount = sheet.RowTemplate.ColumnCount;
                }

                spread.IsStrictMode();
                bool bFirstColumn = true;
                for (int iCurrentColumn = iFirstColIndex; iCurrentColumn < iColCount; iCurrentColumn++)
                {
                    int iColWidth = 0;
                    if (sheet.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                    {
                        if (!sheet.GetColumnVisible(iCurrentColumn))
                        {
                            continue;
                        }
                        // With no cell spacing and more than one visible column, firefox widths
                        // are trimmed: the last visible column loses 1 pixel (20 becomes 19, never
                        // below 0), and the first column written in the scrolling part of a sheet
                        // with frozen columns loses 1 more unless safari is also set.
                        if (sheet.CellSpacing == 0 && iVisibleColumns > 1)
                        {
                            if (spread.firefox)
                            {
                                if (iCurrentColumn == lastVisiableColumn)
                                {
                                    iColWidth = Math.Max(sheet.GetColumnWidth(iCurrentColumn) - 1, 0);
                                }
                                else
                                {
                                    iColWidth = sheet.GetColumnWidth(iCurrentColumn);
                                }
                                if (bFirstColumn && spread.firefox && !spread.safari)
                                {
                                    bFirstColumn = false;
                                    if (sheet.FrozenColumnCount > 0 && !frozenColumns)
                                    {
                                        iColWidth = iColWidth - 1;
                                    }
                                }
                            }
                            else
                            {
                                iColWidth = sheet.GetColumnWidth(iCurrentColumn);
                            }

                        }
                        else
                        {
                            iColWidth = sheet.GetColumnWidth(iCurrentColumn);
                        }
                    }
                    if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                    {
                        if (!sheet.RowTemplate.GetColumnVisible(iCurrentColumn))
                        {
                            continue;
                        }
                        iColWidth = sheet.RowTemplate.LayoutColumnAxisModel.GetSize(iCurrentColumn);
                    }
                    // On firefox every width is raised to at least 1, even after the trims above.
                    if (spread.firefox)
                    {
                        iColWidth = Math.Max(iColWidth, 1);
                    }
                    // j advances only for columns actually written, so ids and indexes stay
                    // contiguous across hidden columns, while FpCol keeps the sheet column number.
                    str2 = "<col width=" + iColWidth + "px id=" + spread.ClientID + "col" + j
                                     + " index=" + j + " FpCol=" + iCurrentColumn;

                    if (name.Length > 0)
                    {
                        str2 += " NAME=" + name + iCurrentColumn;
                    }
                    if (!sheet.GetColumnSizeable(iCurrentColumn))
                    {
                        str2 += " Sizable=false";
                    }
                    str2 += ">";
                    output.WriteLine(str2);
                    j++;
                }

                int iLastColumn = sheet.ColumnCount;
                if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                {
                    iLastColumn = sheet.RowTemplate.ColumnCount;
                }

                // A trailing filler col: on safari it is 2000px, with index set to the sheet's
                // column count and FpCol to the layout's last-column count. Otherwise it is
                // 5000px, for the scrolling part only, and only for a top-level spread or one
                // whose parent sheet has no child relations.
                if (spread.safari)
                {
                    str2 = "<col width=2000px index=" + sheet.ColumnCount + " FpCol=" + iLastColumn;
                    str2 += ">";
                    output.WriteLine(str2);
                }
                else
                if (spread.GetParentSpread() == null || spread.GetParentSpread().ActiveSheetView.ChildRelationCount == 0)
                {
                    if (!frozenColumns)
                    {
                        str2 = "<col width=5000px index=" + sheet.ColumnCount + " FpCol=" + sheet.ColumnCount;
                        str2 += ">";
                        output.WriteLine(str2);
                    }
                }

                output.WriteLine("</COLGROUP>");
            }
        }

        /// <summary>
        /// Returns the position of the relation name among the sheet's child relations, or 0 when
        /// no name matches.
        /// </summary>
        private int GetRelationIndex(SheetView sheet, string relation)
        {
            for (int i = 0; i < sheet.ChildRelationCount; i++)
            {
                if (sheet.GetChildRelation(i) == relation)
                {
                    return i;
                }
            }
            return 0;
        }
    }
}
