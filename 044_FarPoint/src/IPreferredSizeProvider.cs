/*
 * Computes a control's preferred size within bounds and handles an event raised for a worksheet
 * cell.
 */
using GrapeCity.Spreadsheet;
using System;
using System.Drawing;
using System.Windows.Forms;

internal interface IPreferredSizeProvider
{
    Size GetPreferredSize(Control control, Rectangle bounds);
    bool HandleCellEvent(IWorksheet worksheet, int row, int column, EventArgs e);
}
