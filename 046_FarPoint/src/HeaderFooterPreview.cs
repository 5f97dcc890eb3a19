/*
 * Paints a white, framed box that previews a page header or footer for a worksheet. SetWorksheet
 * supplies the worksheet, and SetPageInfo supplies the page setup, print info and the
 * header-or-footer choice, then triggers a repaint. OnPaint draws nothing of its own until a
 * worksheet is set, and then hands off to PaintHeader or PaintFooter according to the isHeader
 * flag. Both methods draw the frame, clip to an inset area and, when the sheet's
 * ExcelCompatiblePrinting feature is on, have the worksheet's SheetView RalraNo render the text
 * through PrintHeaderFooter. The header frame leaves its bottom edge open, and the footer frame
 * leaves its top edge open.
 */
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

/// <summary>
/// Represents a control to preview page setup in the Page Setup dialog box.
/// </summary>

internal sealed class HeaderFooterPreview : Panel
{
    private bool isHeader;
    private GrapeCity.Spreadsheet.Worksheet worksheet;
    private GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup;
    private PrintInfo printInfo;

    /// <summary>
    /// Creates a new instance of the <see cref="HeaderFooterPreview"/> class.
    /// </summary>
    public HeaderFooterPreview()
    {
        // DoubleBuffer with AllPaintingInWmPaint draws the background and frame in one buffered
        // pass, which avoids flicker. ResizeRedraw repaints the whole control on resize, so the
        // frame, whose position comes from ClientRectangle, follows the new size.
        SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
    }

    internal void SetWorksheet(GrapeCity.Spreadsheet.Worksheet sheet)
    {
        worksheet = sheet;
    }
    /// <summary>
    /// Sets the page setup and updates the preview.
    /// </summary>
    public void SetPageInfo(GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup, PrintInfo printInfo, bool isHeader = true)
    {
        this.pageSetup = pageSetup;
        this.isHeader = isHeader;
        this.printInfo = printInfo;
        // The repaint is queued so the new settings appear. Without it the old preview stays until
        // something else invalidates the control.
        Invalidate();
    }
    /// <summary>
    /// Fires the OnPaint event.
    /// </summary>
    /// <param name="e">An <see cref="PaintEventArgs"/> that contains the event data.</param>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (worksheet != null)
        {
            if (isHeader == true)
            {
                PaintHeader(e);
            }
            else
            {
                PaintFooter(e);
            }
        }
    }

    private void PaintHeader(PaintEventArgs e)
    {
        Rectangle rect = ClientRectangle;
        RectangleF reclt;
        e.Graphics.FillRectangle(Brushes.White, rect);

        // Draws the left and top edges at x=0 and y=0. The right edge is drawn twice, at Width-1
        // and Width-2, to make a 2-pixel line; for a width of 200 those are x=199 and x=198. No
        // bottom edge is drawn.
        e.Graphics.DrawLine(Pens.Black, 0, 0, 0, rect.Height);
        e.Graphics.DrawLine(Pens.Black, 0, 0, rect.Width, 0);

        e.Graphics.DrawLine(Pens.Black, rect.Width - 1, 0, rect.Width - 1, rect.Height);
        e.Graphics.DrawLine(Pens.Black, rect.Width - 2, 0, rect.Width - 2, rect.Height);

        // The frame is still drawn when no page setup has been supplied yet; only the text is
        // skipped.
        if (worksheet == null || pageSetup == null)
        {
            return;
        }
        // The cast throws InvalidCastException if the worksheet is not a SpreadWorksheet2.
        RalraNo ralraNo1 = ((SpreadWorksheet2)worksheet).SheetView.RalraNo;
        Rectangle rect2;
        rect2 = rect;
        // Inflate(-3, -6) trims 3 pixels from the left and right and 6 from the top and bottom, so
        // a 200x60 client area becomes (3, 6, 194, 48). This keeps the text off the frame lines,
        // and the clip stops any drawing outside that area.
        rect2.Inflate(-3, -6);
        e.Graphics.SetClip(rect2);
        if (ralraNo1.Features.ExcelCompatiblePrinting == true)
        {
            GrapeCity.Spreadsheet.Win.SpreadWindowGraphics g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(e.Graphics);
            // The true argument selects the header, while PaintFooter passes false here. The text
            // uses the RalraNo's font.
            ralraNo1.PrintHeaderFooter(g, (GrapeCity.Spreadsheet.Printing.PageSetup)pageSetup, rect2, ralraNo1.Font, 1, 1, 1, worksheet, true, false);
            g.Dispose();
            return;
        }
        reclt = rect2;
        try
        {
            int number;
            number = ralraNo1.MeasureHeaderFooterHeight(e.Graphics, printInfo.Header, reclt, new Font("MS Sans Serif", 12), 1, 4, 1, false, printInfo.Images, printInfo.Colors, null, true);
        }
        catch
        { }
        
    }

    private void PaintFooter(PaintEventArgs e)
    {
        Rectangle rect = ClientRectangle;
        RectangleF reclt;
        e.Graphics.FillRectangle(Brushes.White, rect);

        e.Graphics.DrawLine(Pens.Black, 0, 0, 0, rect.Height);
        // The bottom edge is drawn at Height-1 and Height-2 to make it 2 pixels thick, and no top
        // edge is drawn, which mirrors the header frame.
        e.Graphics.DrawLine(Pens.Black, 0, rect.Height - 1, rect.Width, rect.Height - 1);
        e.Graphics.DrawLine(Pens.Black, 0, rect.Height - 2, rect.Width, rect.Height - 2);

        e.Graphics.DrawLine(Pens.Black, rect.Width - 1, 0, rect.Width - 1, rect.Height);
        e.Graphics.DrawLine(Pens.Black, rect.Width - 2, 0, rect.Width - 2, rect.Height);

        if (worksheet == null || pageSetup == null)
        {
            return;
        }
        RalraNo ralraNo1 = ((SpreadWorksheet2)worksheet).SheetView.RalraNo;
        Rectangle rect2;
        rect2 = rect;
        rect2.Inflate(-3, -6);
        e.Graphics.SetClip(rect2);
        GrapeCity.Spreadsheet.Win.SpreadWindowGraphics g = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(e.Graphics);
        if (ralraNo1.Features.ExcelCompatiblePrinting == true)
        {
            // Draws the footer through the same PrintHeaderFooter call as the header, with false
            // selecting the footer, and uses this control's Font.
            ralraNo1.PrintHeaderFooter(g, (GrapeCity.Spreadsheet.Printing.PageSetup)pageSetup, rect2, Font, 1, 1, 1, worksheet, false, false);
            g.Dispose();
            return;
        }
        reclt = rect2;
        try
        {
            var height = ralraNo1.MeasureHeaderFooterHeight(e.Graphics, printInfo.Footer, reclt, new Font("MS Sans Serif", 12), 1, 4, 1, false, printInfo.Images, printInfo.Colors, null, true);
        }
        catch
        {
        }
        
    }

}
