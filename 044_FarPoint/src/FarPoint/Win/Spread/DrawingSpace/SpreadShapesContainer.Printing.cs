/*
 * Prints and paints the shapes of a Spread sheet and keeps their cell anchors in step with edits
 * and scrolling. PrintElements walks anchorRegistry, gives each printable shape a best-fit or
 * zoom-rebuilt rectangle, applies it with SetBounds under raised flags, paints it, then restores
 * the bounds, flags and grayscale setting. DrawShapesToDocument renders each shape whose anchor
 * meets a clip range into a PNG and places it on a document page, at a position built from the
 * paragraph's column widths and row heights. PaintElements draws on screen after translating by
 * the scroll offsets that UpdateViewportOffsets keeps in absoluteX/Y and accumulatedX/Y, mirroring
 * each shape when right-to-left. The change handlers re-sync anchors only while base.x is false,
 * and PrintElements sets base.x to true while it moves shapes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// SpreadShapesContainer is a container for shapes that live in the Spread component.
    /// </summary>
    public partial class SpreadShapesContainer : PSContainer, ISerializable, IDeserializationCallback, IPdfSupportPSObject
    {
        #region Private Methods
        /// <summary>
        /// Rebuilds the print rectangle when BestFitRows or BestFitCols is on, so the shape follows
        /// rows and columns that print at their preferred size instead of their sheet size. The
        /// vertical pass shifts Y by each row's growth above row p_a plus the rescaled offset p_c
        /// inside row p_a. The horizontal pass does the same with columns, p_b and p_d. Example:
        /// rows 0 and 1 are 20 high and print 30 high, row p_a is 20 and prints 30, p_c is 10. The
        /// rows above add 20, p_c rescales to 15 and adds 5, so Y moves by 25.
        /// </summary>
        private RectangleF GetBestFitPrintRectangle ( Graphics g, PSShape shape, ShapeAnchor shapeInfo )
        {
            RectangleF rect = ( RectangleF )shape.Rectangle;
            // Gates both passes, width as well as height: a shape that neither moves with cells
            // nor resizes keeps the rectangle it already has.
            bool setShapeHeight = shape.DynamicMove || IsSizeAdjustable ( shape );

            if ( SheetView.PrintInfo.BestFitRows && setShapeHeight )
            {
                float hShiftTemp = 0;

                // Sums, over every row above the top anchor row, the difference between preferred
                // print height and current height. Shrinking rows give negative terms, so the
                // shape can also move up.
                for ( int index = 0; index < shapeInfo.p_a; index++ )
                {
                    int preferredPrintRowHeight = SheetView.GetRowHeight ( index );
                    float tempPrintRowHeight = SheetView.GetPreferredPrintRowHeight ( g, index );
                    hShiftTemp += tempPrintRowHeight - preferredPrintRowHeight;
                }

                int topRowHeight = SheetView.GetRowHeight ( shapeInfo.p_a );
                float tempTopRowHeight = SheetView.GetPreferredPrintRowHeight ( g, shapeInfo.p_a );
                // A zero-height top row would divide by zero, so it contributes no in-row offset
                // at all.
                float vShiftTemp = ( topRowHeight > 0 ) ? tempTopRowHeight * shapeInfo.p_c / topRowHeight : 0;

                // Adds the growth of the rows above, then the change in the in-row offset. In the
                // example, 20 + (15 - 10) = 25.
                rect.Offset ( 0, hShiftTemp + ( vShiftTemp - shapeInfo.p_c ) );
                // From here hShiftTemp is reused as the running shape height. It starts with the
                // part of the top row below the rescaled offset: 30 - 15 = 15 in the example.
                hShiftTemp = tempTopRowHeight - Math.Abs ( vShiftTemp );

                if ( shapeInfo.p_e > shapeInfo.p_a )
                {
                    // Rows strictly between the top and bottom anchor rows count at their full
                    // preferred print height.
                    for ( int index = shapeInfo.p_a + 1; index < shapeInfo.p_e; index++ )
                    {
                        tempTopRowHeight = SheetView.GetPreferredPrintRowHeight ( g, index );
                        hShiftTemp += tempTopRowHeight;
                    }
                }

                topRowHeight = SheetView.GetRowHeight ( shapeInfo.p_e );

                // The bottom row adds only its rescaled inner offset p_g, and only when it has a
                // nonzero sheet height to scale from.
                if ( topRowHeight > 0 )
                {
                    tempTopRowHeight = SheetView.GetPreferredPrintRowHeight ( g, shapeInfo.p_e );
                    vShiftTemp = tempTopRowHeight * shapeInfo.p_g / topRowHeight;
                    hShiftTemp += vShiftTemp;
                }

                // Only size-adjustable shapes take the new height. A shape that only moves keeps
                // its height and just gets the offset applied above.
                if ( IsSizeAdjustable ( shape ) )
                {
                    rect.Height = hShiftTemp;
                }
            }

            if ( SheetView.PrintInfo.BestFitCols && setShapeHeight )
            {
                // When the worksheet shows formulas, sheet column widths are doubled before they
                // are compared with preferred print widths. The same factor is applied to every
                // column width in this pass.
                int scaleLayout = ( sheetView.AsWorksheet ().View.DisplayFormulas ) ? 2 : 1;
                float vShiftTemp = 0;

                // Sums, over the columns left of p_b, the difference between preferred print width
                // and scaled sheet width. The result becomes the X shift.
                for ( int index = 0; index < shapeInfo.p_b; index++ )
                {
                    int preferredPrintColumnWidth = SheetView.GetColumnWidth ( index ) * scaleLayout;
                    float tempPrintColumnWidth = SheetView.GetPreferredPrintColumnWidth ( g, index );
                    vShiftTemp += tempPrintColumnWidth - preferredPrintColumnWidth;
                }

                int leftColumnWidth = SheetView.GetColumnWidth ( shapeInfo.p_b ) * scaleLayout;
                float tempLeftColumnWidth = SheetView.GetPreferredPrintColumnWidth ( g, shapeInfo.p_b );
                // Rescales p_d to the preferred print width of column p_b. A zero-width column
                // yields 0 so there is no division by zero.
                float hShiftTemp = ( leftColumnWidth > 0 )? tempLeftColumnWidth * shapeInfo.p_d / leftColumnWidth : 0;

                // Example: the columns to the left grow by 12, and p_d = 8 in a 64-wide column
                // that prints 96 wide, so it rescales to 12. The shape moves right by 12 + (12 -
                // 8) = 16.
                rect.Offset ( vShiftTemp + ( hShiftTemp - shapeInfo.p_d ), 0 );
                // vShiftTemp becomes the running width, starting with the remainder of the left
                // column: 96 - 12 = 84 in the example.
                vShiftTemp = tempLeftColumnWidth - Math.Abs ( hShiftTemp );

                if ( shapeInfo.p_f > shapeInfo.p_b )
                {
                    for ( int index = shapeInfo.p_b + 1; index < shapeInfo.p_f; index++ )
                    {
                        tempLeftColumnWidth = SheetView.GetPreferredPrintColumnWidth ( g, index );
                        vShiftTemp += tempLeftColumnWidth;
                    }
                }

                leftColumnWidth = SheetView.GetColumnWidth ( shapeInfo.p_f ) * scaleLayout;

                if ( leftColumnWidth > 0 )
                {
                    tempLeftColumnWidth = SheetView.GetPreferredPrintColumnWidth ( g, shapeInfo.p_f );
                    // Adds the bottom-right offset p_h, rescaled to the preferred print width of
                    // column p_f, to finish the width.
                    hShiftTemp = tempLeftColumnWidth * shapeInfo.p_h / leftColumnWidth;
                    vShiftTemp = vShiftTemp + hShiftTemp;
                }

                // As with the height, only size-adjustable shapes take the computed width.
                if ( IsSizeAdjustable ( shape ) )
                {
                    rect.Width = vShiftTemp;
                }
            }

            return rect;
        }

        /// <summary>
        /// Returns the stored rectangle unchanged when PrintInfo.p_i equals the container's
        /// ZoomFactor. Otherwise it rebuilds the rectangle from unzoomed sheet sizes and the anchor
        /// offsets. Example: column 0 is 50 wide, p_b = 1, p_d = 10, p_f = 2, column 1 is 50 wide,
        /// p_h = 20. Then left = 10 + 50 = 60 and width = 20 - 10 + 50 = 60. Rows work the same way
        /// with p_a, p_c, p_e and p_g.
        /// </summary>
        private RectangleF GetScaledPrintRectangle ( Graphics g, PSShape shape, ShapeAnchor shapeInfo )
        {
            if ( SheetView.PrintInfo.p_i == SheetView.ZoomFactor )
            {
                return ( RectangleF )shape.Rectangle;
            }

            int left = shapeInfo.p_d;
            int top = shapeInfo.p_c;
            // The width starts as the difference of the two in-cell offsets. The loop below then
            // adds every whole column from p_b up to, but not including, p_f.
            float width = shapeInfo.p_h - shapeInfo.p_d;
            float height = shapeInfo.p_g - shapeInfo.p_c;

            for ( int column = 0; column < shapeInfo.p_b; column++ )
            {
                left += SheetView.GetColumnWidth ( column );
            }

            for ( int column = shapeInfo.p_b; column < shapeInfo.p_f; column++ )
            {
                width += SheetView.GetColumnWidth ( column );
            }

            for ( int row = 0; row < shapeInfo.p_a; row++ )
            {
                top += SheetView.GetRowHeight ( row );
            }

            for ( int row = shapeInfo.p_a; row < shapeInfo.p_e; row++ )
            {
                height += SheetView.GetRowHeight ( row );
            }

            return new RectangleF ( left, top, width, height );
        }

        /// <summary>
        /// Paints every visible, printable shape onto a print Graphics. It uses the container's
        /// absolute scroll offsets, multiplied by zoom, and moves shapes in frozen trailing rows or
        /// columns by the frozen sizes. Each shape's bounds, grayscale setting and flags are
        /// changed only for the duration of its own paint, then put back.
        /// </summary>
        protected override void PrintElements ( Graphics g, Rectangle faceRect, float zoom )
        {
            RalraNo owner = Parent as RalraNo;
            bool rightToLeft = false;
            int leftoffset = 0;

            // In right-to-left layout the face width becomes the mirror axis used by the per-shape
            // translations below.
            if ( owner != null && owner.RightToLeft == RightToLeft.Yes )
            {
                rightToLeft = true;
                leftoffset = faceRect.Width;
            }

            Graphics graphics = g;
            // The state is saved so that the smoothing mode and every transform applied here are
            // undone by the Restore at the end.
            GraphicsState gstate = g.Save ();
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            graphics = g;

            if ( rightToLeft )
            {
                // Right-to-left uses a positive X translation because shapes are mirrored around
                // the face width later, one shape at a time.
                graphics.TranslateTransform ( zoom * absoluteX, -zoom * absoluteY );
            }
            else
            {
                graphics.TranslateTransform ( -zoom * absoluteX, -zoom * absoluteY );
            }
            // ScaleTransform prepends, so shape coordinates are scaled first and then translated.
            // That is why the translations above are already multiplied by zoom.
            graphics.ScaleTransform ( zoom, zoom );

            SpreadView spreadView = SpreadView;

            if ( spreadView == null )
            {
                // With no SpreadView of its own, the container falls back to the owner's active
                // view.
                spreadView = owner.ActiveView;
            }

            SheetView printSheet = spreadView.GetSheetView ();
            int tempColumnPane = columnPaneIndex;
            int tempRowPane = pendingRowPane;
            // Both panes are set to 1 while the shifts are measured. GetXShift and
            // GetFrozenRowOffset return a frozen size only when the pane equals the view's
            // viewport count. The pane values read beforehand are written back right after.
            ColumnPane = 1;
            RowPane = 1;
            int hShift = GetXShift ( spreadView );
            int vShift = GetFrozenRowOffset ( spreadView );
            ColumnPane = tempColumnPane;
            RowPane = tempRowPane;

            foreach ( ShapeAnchor si in anchorRegistry )
            {
                PSShape shape = ( PSShape )m_da ( si );

                if ( shape != null && shape.Visible && shape.CanPrint )
                {
                    bool grayscale = shape.IsGrayscale;
                    // Grayscale follows PrintInfo.ShowColor for this print only. The shape's own
                    // setting is put back at the end of the loop body.
                    shape.IsGrayscale = !printSheet.PrintInfo.ShowColor;
                    RectangleF originalBounds = ( RectangleF )shape.Rectangle;
                    bool setShapeHeight = shape.DynamicMove || IsSizeAdjustable ( shape );
                    // Best-fit layout is used only when a best-fit print option is on and the
                    // shape moves or resizes with cells. Every other shape gets the zoom-based
                    // rectangle.
                    bool resetBooks = setShapeHeight && ( SheetView.PrintInfo.BestFitRows || SheetView.PrintInfo.BestFitCols );
                    bool tempBounds = false;
                    RectangleF newBounds = resetBooks ? GetBestFitPrintRectangle ( g, shape, si ) : GetScaledPrintRectangle ( g, shape, si );
                    // These three flag values are captured so they can be restored after painting.
                    // Each of them is forced to true around SetBounds.
                    bool reset = base.x;
                    bool val = shape._ch;
                    bool doSetBounds = shape.y;
                    // In the best-fit case SetBounds is always called. The original location is
                    // kept unless the shape moves with cells, and the original size is kept unless
                    // it is size-adjustable.
                    if ( resetBooks )
                    {
                        // Don't reset location if moving shape
                        if ( !shape.DynamicMove ) newBounds.Location = originalBounds.Location;
                        if ( !IsSizeAdjustable ( shape ) ) newBounds.Size = originalBounds.Size;
                        base.x = true;
                        shape.y = true;
                        shape._ch = true;
                        shape.SetBounds ( newBounds );
                    }
                    else if ( !newBounds.Equals ( originalBounds ) )
                    {
                        base.x = true;
                        shape.y = true;
                        shape._ch = true;
                        shape.SetBounds ( newBounds );
                        tempBounds = true;
                    }
                    if ( rightToLeft )
                    {
                        // Mirrors the shape about the face width. Example: a face width of 800,
                        // zoom 1, Left 100 and Width 50 give dx = 800 - 251 = 549, so the shape
                        // lands at 649, which is 800 - 150 - 1. The inverse translation after
                        // painting undoes this exactly.
                        graphics.TranslateTransform ( ( leftoffset / zoom ) - ( ( 2 * newBounds.Left ) + newBounds.Width + 1 ), 0 );
                    }
                    if ( hShift != 0 )
                    {
                        // Only shapes whose first or last anchor column lies in the frozen
                        // trailing columns are moved by the frozen width. The same test is
                        // repeated after painting to undo the move.
                        if ( ( si.p_b >= printSheet.ColumnCount - printSheet.FrozenTrailingColumnCount ) || ( si.p_f >= printSheet.ColumnCount - printSheet.FrozenTrailingColumnCount ) )
                        {
                            if ( rightToLeft )
                            {
                                graphics.TranslateTransform ( hShift, 0 );
                            }
                            else
                            {
                                graphics.TranslateTransform ( -hShift, 0 );
                            }
                        }
                    }
                    if ( vShift != 0 )
                    {
                        // The same rule applies to rows: shapes reaching into the frozen trailing
                        // rows are moved up by the frozen row height.
                        if ( ( si.p_a >= printSheet.RowCount - printSheet.FrozenTrailingRowCount ) || ( si.p_e >= printSheet.RowCount - printSheet.FrozenTrailingRowCount ) )
                        {
                            graphics.TranslateTransform ( 0, -vShift );
                        }
                    }

                    // A LineShape is painted whatever its size. Other shapes are skipped when
                    // either dimension is zero.
                    if ( shape is LineShape )
                    {
                        Rectangle rect = Rectangle.Round ( newBounds );
                        shape.OnPaintBackground ( graphics, rect );
                        shape.OnPaint ( graphics, rect );
                    }
                    else if ( newBounds.Width != 0 && newBounds.Height != 0 )
                    {
                        Rectangle rect = Rectangle.Round ( newBounds );
                        shape.OnPaintBackground ( graphics, rect );
                        shape.OnPaint ( graphics, rect );
                    }

                    // Reverses the frozen-column translation with the same test, so the next shape
                    // starts from the shared transform.
                    if ( hShift != 0 )
                    {
                        if ( ( si.p_b >= printSheet.ColumnCount - printSheet.FrozenTrailingColumnCount ) || ( si.p_f >= printSheet.ColumnCount - printSheet.FrozenTrailingColumnCount ) )
                        {
                            if ( rightToLeft )
                            {
                                graphics.TranslateTransform ( -hShift, 0 );
                            }
                            else
                            {
                                graphics.TranslateTransform ( hShift, 0 );
                            }
                        }
                    }
                    if ( vShift != 0 )
                    {
                        if ( ( si.p_a >= printSheet.RowCount - printSheet.FrozenTrailingRowCount ) || ( si.p_e >= printSheet.RowCount - printSheet.FrozenTrailingRowCount ) )
                        {
                            graphics.TranslateTransform ( 0, vShift );
                        }
                    }
                    // Exact inverse of the right-to-left translation applied before painting.
                    if ( rightToLeft )
                    {
                        graphics.TranslateTransform ( ( 2 * newBounds.Left ) + newBounds.Width + 1 - ( leftoffset / zoom ), 0 );
                    }
                    // Original bounds and flags are restored only when this iteration changed
                    // them, in the reverse of the order they were set.
                    if ( resetBooks || tempBounds )
                    {
                        shape.SetBounds ( originalBounds );
                        shape.y = doSetBounds;
                        shape._ch = val;
                        base.x = reset;
                    }
                    shape.IsGrayscale = grayscale;
                }
            }
            g.Restore ( gstate );
        }

        #region Verification Methods
        /// <summary>
        /// Leaves the index unchanged when the sheet is null or the index is 0 or less, or RowCount
        /// or more. Any index strictly inside that range is replaced by the result of m_s with
        /// true, and -1 from m_s becomes 0.
        /// </summary>
        private static int NormalizeRowIndex ( int newRow, SheetView SheetView )
        {
            int VerifiedRow = newRow;
            if ( SheetView != null )
            {
                if ( ( VerifiedRow > 0 ) && ( VerifiedRow < SheetView.RowCount ) )
                {
                    VerifiedRow = SheetView.CachedLinearRangeAxisManager.m_s ( VerifiedRow, true );
                    if ( VerifiedRow == -1 )//All the rows are invisible.
                    {
                        VerifiedRow = 0;
                    }
                }
            }
            return VerifiedRow;
        }

        /// <summary>
        /// Column counterpart of NormalizeRowIndex. It applies the same range rule with m_r and
        /// ColumnCount, and turns -1 into 0.
        /// </summary>
        private static int NormalizeColumnIndex ( int newColumn, SheetView SheetView )
        {
            int VerifiedColumn = newColumn;
            if ( SheetView != null )
            {
                if ( ( VerifiedColumn > 0 ) && ( VerifiedColumn < SheetView.ColumnCount ) )
                {
                    VerifiedColumn = SheetView.CachedLinearRangeAxisManager.m_r ( VerifiedColumn, true );
                    if ( VerifiedColumn == -1 )//All the columns are invisible.
                    {
                        VerifiedColumn = 0;
                    }
                }
            }
            return VerifiedColumn;
        }

        private int GetRowPrintOffset ( int row )
        {
            // Parent as RalraNo yields null when the parent is of another type. In that case no
            // SpreadView matches and only the row height is returned.
            return GetExpandedRowOffset ( row, Parent as RalraNo, sheetView );
        }

        /// <summary>
        /// Returns 0 for a null sheet. Otherwise it returns the row height with preview, plus, for
        /// a visible, in-range, expanded row with child relations, the child views measured by the
        /// owner's SpreadView. That measurement is divided by ScaleDimensionX and rounded. Example:
        /// children measuring 120 and 80 with ScaleDimensionX 2 add 100. Math.Round rounds halves
        /// to even, so 101 / 2 adds 50.
        /// </summary>
        private static int GetExpandedRowOffset ( int row, RalraNo spread, SheetView SheetView )
        {
            if ( SheetView == null )
                return 0;

            int rowHeight = SheetView.GetRowHeightWithPreview ( row );
            if ( ( ( rowHeight > 0 )
                && ( row < SheetView.RowCount )
                && ( SheetView.ChildRelationCount > 0 ) )
                && SheetView.IsRowExpanded ( row ) )
            {
                SpreadView targetSpreadView = null;
                // Picks the first SpreadView owned by the given spread. When none matches, the
                // child heights are not added.
                foreach ( SpreadView view2 in SheetView.SpreadViews )
                {
                    if ( view2.Owner == spread )
                    {
                        targetSpreadView = view2;
                        break;
                    }
                }

                if ( targetSpreadView != null )
                {
                    int totalPreferredPrintWidth = 0;

                    for ( int childViewIndex = 0; childViewIndex < SheetView.ChildRelationCount; childViewIndex++ )
                    {
                        SheetView childView = SheetView.FindChildView ( row, childViewIndex );

                        if ( childView != null )
                        {
                            totalPreferredPrintWidth += targetSpreadView.MeasureViewWidth ( childView );
                        }
                    }

                    double scaleFactor = SheetView.ScaleDimensionX;
                    rowHeight += Convert.ToInt32 ( Math.Round ( ( double )totalPreferredPrintWidth / scaleFactor ) );
                }
            }

            return rowHeight;
        }

        private int GetFrozenRowOffset ( SpreadView view )
        {
            int num = 0;

            // Nonzero only when trailing rows are frozen and RowPane is the last row viewport of
            // the view. Only that pane is offset by the frozen height.
            if ( ( sheetView.FrozenTrailingRowCount > 0 ) && ( RowPane == view.GetRowViewportCount () ) )
            {
                num = GetFrozenRowHeight ();
            }
            return num;
        }
        #endregion

        /// <summary>
        /// Column counterpart of GetFrozenRowOffset. It returns the frozen trailing column width
        /// only when trailing columns are frozen and ColumnPane is the view's last column viewport.
        /// </summary>
        [System.ComponentModel.EditorBrowsable ( System.ComponentModel.EditorBrowsableState.Never )]
        public int GetXShift ( SpreadView view )
        {
            int num = 0;
            if ( ( sheetView.FrozenTrailingColumnCount > 0 ) && ( ColumnPane == view.GetColumnViewportCount () ) )
            {
                num = GetFrozenColumnWidth ();
            }
            return num;
        }

        /// <summary>
        /// Returns pendingUpdateCount. PaintElements sets it to 0, or to the face width when the
        /// layout is right-to-left.
        /// </summary>
        internal int ViewportWidth
        {
            get
            {
                return this.pendingUpdateCount;
            }
        }

        /// <summary>
        /// Renders each shape whose anchor range meets clipRange into its own bitmap and draws it
        /// into the printing context. Positions are measured from the clip range's top-left cell
        /// using the paragraph's column and row sizes, then offset by bounds. The shape's bounds
        /// and outline thickness are changed only while it is drawn to its canvas.
        /// </summary>
        internal void DrawShapesToDocument ( GrapeCity.Spreadsheet.Printing.PrintingContext pc, GrapeCity.Spreadsheet.Reference clipRange, GrapeCity.Drawing.Rectangle bounds )
        {
            if ( ContainedObjects.Count <= 0 )
                return;

            SheetView activeSheetView = this.SheetView;
            // Resolution is never below 96. At 300 the factor is 3.125, and it enlarges the canvas
            // pixel size below.
            float resolution = ( float )Math.Max ( pc.Page.Paragraph.Document.Resolution, 96d );
            double resolutionFactor = resolution / 96d;
            double offsetX = bounds.X;
            double offsetY = bounds.Y;

            foreach ( ShapeAnchor shapeInfo in anchorRegistry )
            {
                // Anchors that do not intersect the clip range are skipped before any lookup or
                // drawing happens.
                if ( !clipRange.IsIntersected ( shapeInfo.p_a, shapeInfo.p_b, shapeInfo.p_e, shapeInfo.p_f ) )
                    continue;

                PSObject shape = Find ( Convert.ToInt32 ( shapeInfo.p_i ) );

                if ( shape == null )
                    continue;

                Rectangle originalShapeRange = shapeInfo.p_j;

                if ( originalShapeRange.IsEmpty )
                    continue;

                RectangleF originalShapeBounds = shape.OriginalBounds;
                int width = originalShapeRange.Width;
                int height = originalShapeRange.Height;
                float shapeOutlineThickness = shape.ShapeOutlineThickness;
                // When m_ai returns more than 1, the canvas is enlarged by it. The outline
                // thickness below is scaled by the same value whether or not it exceeds 1.
                double shapeScale = shape.m_ai ( width, height );

                if ( shapeScale > 1d )
                {
                    width = ( int )Math.Round ( width * shapeScale, MidpointRounding.AwayFromZero );
                    height = ( int )Math.Round ( height * shapeScale, MidpointRounding.AwayFromZero );
                }

                GrapeCity.Spreadsheet.Printing.DocumentParagraph paragraph = pc.Page.Paragraph;

                int leftColumn = shapeInfo.p_b;
                double prevColWidth;
                // prevColWidth is the signed paragraph distance from clipRange.Column to the
                // shape's left column. Example: clip column 2 and left column 5 give the widths of
                // columns 2 to 4. If the shape starts left of the clip range, the value is
                // negative.
                if ( leftColumn != clipRange.Column )
                {
                    if ( leftColumn > clipRange.Column )
                    {
                        prevColWidth = paragraph.GetColumnWidth ( clipRange.Column, leftColumn - 1 );
                    }
                    else
                    {
                        prevColWidth = -paragraph.GetColumnWidth ( leftColumn, clipRange.Column - 1 );
                    }
                }
                else
                {
                    prevColWidth = 0d;
                }

                int cellSize = activeSheetView.GetColumnWidth ( leftColumn );
                // Converts the in-cell offset p_d into paragraph units by its share of the sheet
                // column width. Example: p_d 16 of 64 in a 48-wide paragraph column adds 12. A
                // zero-width column adds nothing.
                double shapeLeft = cellSize == 0 ? prevColWidth : prevColWidth + paragraph.GetColumnWidth ( leftColumn ) * ( shapeInfo.p_d * 1f / cellSize );

                int topRow = shapeInfo.p_a;
                double prevRowHeight;
                // Rows work like columns. prevRowHeight is the signed paragraph height between the
                // clip range's first row and the shape's top row.
                if ( topRow != clipRange.Row )
                {
                    if ( topRow > clipRange.Row )
                    {
                        prevRowHeight = paragraph.GetRowHeight ( clipRange.Row, topRow - 1 );
                    }
                    else
                    {
                        prevRowHeight = -paragraph.GetRowHeight ( topRow, clipRange.Row - 1 );
                    }
                }
                else
                {
                    prevRowHeight = 0d;
                }

                cellSize = activeSheetView.GetRowHeight ( topRow );
                double shapeTop = cellSize == 0 ? prevRowHeight : prevRowHeight + paragraph.GetRowHeight ( topRow ) * ( shapeInfo.p_c * 1f / cellSize );

                int rightColumn = shapeInfo.p_f;
                if ( leftColumn != rightColumn )
                {
                    // prevColWidth is extended across the spanned columns, so the right edge is
                    // measured from the same origin as the left.
                    prevColWidth += paragraph.GetColumnWidth ( leftColumn, rightColumn - 1 );
                }

                cellSize = activeSheetView.GetColumnWidth ( rightColumn );
                double shapeRight = cellSize == 0 ? prevColWidth : prevColWidth + paragraph.GetColumnWidth ( rightColumn ) * ( shapeInfo.p_h * 1f / cellSize );

                int bottomRow = shapeInfo.p_e;
                if ( topRow != bottomRow )
                {
                    prevRowHeight += paragraph.GetRowHeight ( topRow, bottomRow - 1 );
                }

                cellSize = activeSheetView.GetRowHeight ( bottomRow );
                double shapeBottom = cellSize == 0 ? prevRowHeight : prevRowHeight + paragraph.GetRowHeight ( bottomRow ) * ( shapeInfo.p_g * 1f / cellSize );

                // The canvas size uses the resolution factor, and it is applied after the
                // positions, which stay in paragraph units.
                width = ( int )Math.Round ( width * resolutionFactor, MidpointRounding.AwayFromZero );
                height = ( int )Math.Round ( height * resolutionFactor, MidpointRounding.AwayFromZero );

                float scaledOutlineThickness = shapeOutlineThickness * ( float )shapeScale;
                float halfShapeOutlineThickness = scaledOutlineThickness / 2f;
                // The shape is drawn inset by half the outline, rounded up, so the stroke centred
                // on its edge stays inside the bitmap. Example: an outline of 3 with scale 1 gives
                // an inset of 2.
                int canvasOffset = ( int )Math.Ceiling ( ( double )halfShapeOutlineThickness );
                Rectangle shapeCanvasRect = new Rectangle ( canvasOffset, canvasOffset, width, height );
                int outlinePixels = ( int )Math.Round ( ( double )( scaledOutlineThickness * DPIUtils.ScaleFactor ), MidpointRounding.AwayFromZero );
                // The bitmap is enlarged by the outline thickness in device pixels, scaled by
                // DPIUtils.ScaleFactor, to leave room for the stroke on the far sides.
                Bitmap shapeCanvasBmp = new Bitmap ( width + outlinePixels, height + outlinePixels );

                shapeCanvasBmp.SetResolution ( resolution, resolution );
                // The shape is temporarily drawn at the origin with the scaled outline. Both
                // values are put back right after drawing so later screen painting uses the
                // originals.
                shape.ShapeOutlineThickness = scaledOutlineThickness;
                shape.SetBounds ( 0, 0, width, height );

                using ( Graphics canvasGraphics = Graphics.FromImage ( shapeCanvasBmp ) )
                {
                    shape.m_p ( canvasGraphics, shapeCanvasRect, false );
                    shape.OnPaint ( canvasGraphics, shapeCanvasRect );
                }

                shape.ShapeOutlineThickness = shapeOutlineThickness;
                shape.SetBounds ( originalShapeBounds );

                GrapeCity.Core.ChunkedMemoryStream imageStream = new GrapeCity.Core.ChunkedMemoryStream ();
                shapeCanvasBmp.Save ( imageStream, ImageFormat.Png );
                // The stream is rewound after Save so the consumer reads the PNG from its first
                // byte.
                imageStream.Position = 0L;
                shapeCanvasBmp.Dispose ();

                // The top-left corner is pulled back by half the outline to match the inset used
                // on the canvas.
                pc.DrawImage ( imageStream,
                    new GrapeCity.Drawing.Rectangle ( shapeLeft - halfShapeOutlineThickness + offsetX, shapeTop - halfShapeOutlineThickness + offsetY, shapeRight + offsetX, shapeBottom + offsetY ),
                    default ( GrapeCity.CalcEngine.SizingMode ),
                    null,
                    GrapeCity.Drawing.RectAlignment.TopLeft );
            }
        }

        /// <summary>
        /// Paints shapes to the specified Graphics object.
        /// </summary>
        /// <param name="g">The Graphics targeted for output.</param>
        /// <param name="faceRect">The clipping rectangle for the output.</param>
        protected override void PaintElements( Graphics g, Rectangle faceRect )
        {
            // No contained objects means nothing to paint.
            if ( ContainedObjects.Count <= 0 )
                return;

            RectangleF clipBoundsF = g.ClipBounds;
            // An empty clip region cannot show any shape, so the method stops before doing any
            // transform work.
            if ( clipBoundsF.IsEmpty ) return;

            RalraNo spread = Parent as RalraNo;

            bool rightToLeft = false;
            // pendingUpdateCount is reset on every paint so a previous right-to-left width never
            // leaks into a left-to-right paint. In right-to-left it holds the mirror width used
            // for every shape.
            this.pendingUpdateCount = 0;

            if ( spread != null && spread.RightToLeft == RightToLeft.Yes )
            {
                rightToLeft = true;
                this.pendingUpdateCount = faceRect.Width;
            }

            int vShift = 0;
            int hShift = 0;

            if ( SheetView != null )
            {
                // Frozen trailing shifts are measured against the root workbook view, and only
                // when a sheet is present.
                SpreadView workbook = spread.GetRootWorkbook ();
                if ( workbook != null )
                {
                    vShift = GetFrozenRowOffset ( workbook );
                    hShift = GetXShift ( workbook );
                }
            }

            Graphics graphics = g;

            if ( g == null )
            {
                return;
            }

            if ( sheetView != null )
            {
                // ZoomFactor is kept equal to the sheet's ScaleDimensionX before any transform is
                // built from it.
                if ( ZoomFactor != sheetView.ScaleDimensionX )
                {
                    ZoomFactor = sheetView.ScaleDimensionX;
                }
            }

            GraphicsState gstate = g.Save ();
            graphics = g;
            // A fractional zoom such as 1.5 uses the precomputed accumulatedX/Y offsets. A whole
            // zoom such as 2 uses ZoomFactor times absoluteX/Y.
            bool transform = ( ( Math.Truncate ( ZoomFactor ) != ZoomFactor ) );

            if ( rightToLeft )
            {
                if ( transform )
                {
                    graphics.TranslateTransform ( accumulatedX + hShift, -accumulatedY - vShift );
                }
                else
                {
                    graphics.TranslateTransform ( ( ZoomFactor * absoluteX ) + hShift, ( -ZoomFactor * absoluteY ) - vShift );
                }
            }
            else if ( transform )
            {
                graphics.TranslateTransform ( -accumulatedX - hShift, -accumulatedY - vShift );
            }
            else
            {
                graphics.TranslateTransform ( -( ZoomFactor * absoluteX ) - hShift, -( ZoomFactor * absoluteY ) - vShift );
            }

            // Scaling is skipped at zoom 1, where it would change nothing.
            if ( ZoomFactor != 1 )
            {
                g.ScaleTransform ( ZoomFactor, ZoomFactor );
            }

            // Each object's TempScaleDimensionX is set to the device DPI over 96 while it paints,
            // for example 1.5 at 144 DPI. The previous value is put back afterwards.
            float scaleFactor = g.DpiX / 96f;

            FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape boundingShape = null;

            PSObject select = spread.windowlessElement as PSObject;

            foreach ( ShapeAnchor shapeInfo in this.anchorRegistry )
            {
                PSObject factoryObject = m_da ( shapeInfo );

                // The chart bounding shape is not painted in the loop. It is painted after
                // everything else, and if several appear, the last one wins.
                if ( factoryObject is FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape )
                {
                    boundingShape = ( FarPoint.Win.Spread.Chart.ChartShape.ChartBoundingShape )factoryObject;
                }
                else
                {
                    // When m_da yields nothing, a lookup by p_i is tried, but only for anchors
                    // that reach into frozen trailing rows or columns.
                    if ( factoryObject == null )
                    {
                        if ( ( ( sheetView.FrozenTrailingRowCount > 0 ) && ( shapeInfo.p_e >= sheetView.RowCount - sheetView.FrozenTrailingRowCount ) )
                            || ( ( sheetView.FrozenTrailingColumnCount > 0 ) && ( shapeInfo.p_f >= sheetView.ColumnCount - sheetView.FrozenTrailingColumnCount ) ) )
                        {
                            factoryObject = Find ( Convert.ToInt32( shapeInfo.p_i) );
                        }
                    }

                    if ( factoryObject != null && factoryObject.Visible )
                    {
                        RectangleF rectangleF = factoryObject.ZoomedRectangle;
                        // The shape's zoomed rectangle gets a 10-unit margin, and the clip is
                        // scaled by ZoomFactor so both are compared in zoomed units. In
                        // right-to-left the test is skipped and every visible shape is painted.
                        rectangleF.Inflate ( 10, 10 );
                        clipBoundsF = g.ClipBounds;
                        float x = clipBoundsF.X * ZoomFactor;
                        clipBoundsF = g.ClipBounds;
                        float y = clipBoundsF.Y * ZoomFactor;
                        clipBoundsF = g.ClipBounds;
                        float width = clipBoundsF.Width * ZoomFactor;
                        clipBoundsF = g.ClipBounds;
                        RectangleF clip = new RectangleF ( x, y, width, clipBoundsF.Height * ZoomFactor );
                        if ( rightToLeft || rectangleF.IntersectsWith ( clip ) )
                        {
                            Rectangle rect = factoryObject.Rectangle;
                            if ( rightToLeft )
                            {
                                // Mirrors about the width stored in pendingUpdateCount, divided by
                                // zoom because the scale transform is already in effect. The same
                                // formula, negated, follows the paint.
                                graphics.TranslateTransform ( ( this.pendingUpdateCount / ZoomFactor ) - ( ( 2 * rect.Left ) + rect.Width + 1 ), 0 );
                            }

                            float scaleFactorTemp = factoryObject.TempScaleDimensionX;
                            factoryObject.TempScaleDimensionX = scaleFactor;

                            // Both line shape types are painted even with zero width or height.
                            // Other shapes are skipped when either dimension is zero.
                            if ( factoryObject is LineShape )
                            {
                                factoryObject.OnPaintBackground ( graphics, rect );
                                factoryObject.OnPaint ( graphics, rect );
                            }
                            else if ( factoryObject is global::LineShape2 )
                            {
                                factoryObject.OnPaintBackground ( graphics, rect );
                                factoryObject.OnPaint ( graphics, rect );
                            }
                            else if ( rect.Width != 0 && rect.Height != 0 )
                            {
                                factoryObject.OnPaintBackground ( graphics, rect );
                                factoryObject.OnPaint ( graphics, rect );
                            }

                            factoryObject.TempScaleDimensionX = scaleFactorTemp;

                            if ( rightToLeft )
                            {
                                graphics.TranslateTransform ( ( 2 * rect.Left ) + rect.Width + 1 - ( this.pendingUpdateCount / ZoomFactor ), 0 );
                            }
                        }
                    }
                }
            }

            // The selected windowless element is painted after all shapes, and only when it
            // belongs to this container and is visible.
            if ( spread.windowlessElement is PSObject && ContainedObjects.Contains ( spread.windowlessElement ) && select.Visible )
            {
                bool paintSelected = select is FarPoint.Win.Spread.Chart.ChartShape;
                if ( !paintSelected )
                {
                    // Chart shapes always get their selection painted. Other shapes get it only
                    // while they are neither rotating nor resizing.
                    paintSelected = select.Rotating == false && select.Resizing == false;
                }

                if ( paintSelected )
                {
                    RectangleF rect;

                    // At a zoom other than 1, a GraphicsPath shape takes its bounds from the path.
                    // Either branch divides by ZoomFactor to return to unzoomed units before
                    // GetClientRectangleF.
                    if ( ZoomFactor != 1 && select.Shape is GraphicsPath )
                    {
                        rect = ( ( System.Drawing.Drawing2D.GraphicsPath )select.Shape ).GetBounds ();
                        rect.X = rect.X / ZoomFactor;
                        rect.Y = rect.Y / ZoomFactor;
                        rect.Width = rect.Width / ZoomFactor;
                        rect.Height = rect.Height / ZoomFactor;
                    }
                    else
                    {
                        rect = select.ZoomedRectangle;
                        rect.X = rect.X / ZoomFactor;
                        rect.Y = rect.Y / ZoomFactor;
                        rect.Width = rect.Width / ZoomFactor;
                        rect.Height = rect.Height / ZoomFactor;
                    }
                    rect = GetClientRectangleF(rect);

                    if ( rightToLeft )
                    {
                        graphics.TranslateTransform ( ( this.pendingUpdateCount / ZoomFactor ) - ( ( 2 * rect.Left ) + rect.Width + 1 ), 0 );
                    }

                    // The graphics state is saved around m_r so any transform or clip it sets does
                    // not affect the bounding shape painted next.
                    GraphicsState state2 = graphics.Save ();
                    select.m_r ( graphics, rect );
                    graphics.Restore ( state2 );

                    if ( rightToLeft )
                    {
                        graphics.TranslateTransform ( ( 2 * rect.Left ) + rect.Width + 1 - ( this.pendingUpdateCount / ZoomFactor ), 0 );
                    }
                }
            }

            // The bounding shape is painted last, on top of the shapes and the selection, with the
            // same right-to-left mirroring.
            if ( boundingShape != null )
            {
                Rectangle rectbounding = boundingShape.Rectangle;

                if ( rightToLeft )
                {
                    graphics.TranslateTransform ( ( this.pendingUpdateCount / ZoomFactor ) - ( ( ( 2 * rectbounding.Left ) + rectbounding.Width ) + 1 ), 0 );
                }

                boundingShape.OnPaintBackground ( graphics, rectbounding );
                boundingShape.OnPaint ( graphics, rectbounding );

                if ( rightToLeft )
                {
                    graphics.TranslateTransform ( ( 2 * rectbounding.Left ) + rectbounding.Width + 1 - ( this.pendingUpdateCount / ZoomFactor ), 0 );
                }
            }

            // Restores the state saved before the translations, undoing scroll, zoom and any
            // mirror remainders.
            g.Restore ( gstate );
        }

        private void OnShapeChanged ( object sender, EventArgs e )
        {
            // The container invalidates itself and raises OnChanged only when it is the sender.
            if ( Parent != null && sender == ( object )this )
            {
                Parent.Invalidate ( Rectangle, false );
                OnChanged ( sender, e );
            }

            PSShape shape = ( PSShape )sender;
            ShapeAnchor anchor = null;

            if ( shape != null )
            {
                anchor = GetShapeAnchorById ( shape.UniqueIdentifier );
            }

            CellRange oldRange = null;

            if ( anchor != null )
            {
                // CellRange takes counts rather than end indices, so p_a = 2 and p_e = 4 give 3
                // rows. This range is captured before the anchor is re-synced.
                oldRange = new CellRange ( anchor.p_a, anchor.p_b, anchor.p_e - anchor.p_a + 1, anchor.p_f - anchor.p_b + 1 );
            }

            // Anchors are re-synced only while base.x is false. PrintElements sets base.x during
            // its temporary SetBounds calls.
            if ( !base.x )
            {
                if ( IsAdjustSizeOnlyShape ( shape ) )
                {
                    SetShapeBounds ( shape, anchor, false );
                }
                else
                {
                    SyncShapeAnchor ( shape, anchor, false );
                }
            }

            if ( anchor != null )
            {
                // The range is read again after the sync, so the event carries both the old and
                // the new cell range.
                CellRange newRange = new CellRange ( anchor.p_a, anchor.p_b, anchor.p_e - anchor.p_a + 1, anchor.p_f - anchor.p_b + 1 );
                ObjectChangedEventArgs changedArgs = new ObjectChangedEventArgs ( oldRange, newRange, shape );
                m_et ( changedArgs );
            }

            if ( Parent != null )
            {
                PaintShapeEventArgs paintArgs = new PaintShapeEventArgs ( Rectangle, Parent, shape );
                // layoutCache is invoked only when a handler is attached, with the container's
                // rectangle and the changed shape.
                if ( layoutCache != null )
                {
                    layoutCache.Invoke ( this, paintArgs );
                }
            }
        }

        /// <summary>
        /// Rejects a PSShape rename to an empty or null name, or to a name another object already
        /// uses. Renaming a shape to its own current name passes because the UniqueIdentifier
        /// values match.
        /// </summary>
        private void ValidateShapeName ( object sender, NameChangingEventArgs e )
        {
            if ( Parent != null && sender is PSShape )
            {
                ResourceManager resources = SpreadResources.p_ah;
                string message = "";

                if ( e.NewName != null && e.NewName.Length > 0 )
                {
                    PSObject existing = ( PSObject )ContainedObjects.Find ( e.NewName );
                    if ( existing != null && ( ( PSShape )sender ).UniqueIdentifier != existing.UniqueIdentifier )
                    {
                        // The message comes from p_ah when that ResourceManager exists, and from
                        // SpreadResources.Strings otherwise. A plain Exception is thrown in both
                        // cases.
                        if ( resources == null )
                        {
                            message = SpreadResources.Strings.GetString ( "RalraNo.DuplicatedShapeName" );
                        }
                        else
                        {
                            message = resources.GetString ( "Shape.UniqueNames" );
                        }
                        throw new Exception ( message );
                    }
                }
                else
                {
                    if ( resources == null )
                    {
                        message = SpreadResources.Strings.GetString ( "RalraNo.EmptyOrNullShapeName" );
                    }
                    else
                    {
                        message = resources.GetString ( "Shape.NonNullNames" );
                    }
                    throw new Exception ( message );
                }
            }
        }

        /// <summary>
        /// Routes property changes once Parent is set. Objects other than the container raise m_ew
        /// with their rounded zoomed rectangle unless their y flag is set. The container's own
        /// changes invalidate its rectangle unless base.y is set. Position and size changes then
        /// re-sync the anchor and rebuild bkd.
        /// </summary>
        private void OnShapePropertyChanged ( object sender, PropertyChangedEventArgs e )
        {
            if ( Parent != null )
            {
                if ( sender != ( object )this && sender is PSObject )
                {
                    PSObject changedObject = ( PSObject )sender;
                    if ( !changedObject.y )
                    {
                        m_ew ( changedObject, new ShapeBoundsChangedEventArgs ( Rectangle.Round ( changedObject.ZoomedRectangle ) ) );
                    }
                }
                else if ( !base.y )
                {
                    Parent.Invalidate ( Rectangle, false );
                }

                if ( sender is SpreadCameraShape && e.PropertyName == "Formula" )
                {
                    // A camera shape whose Formula changes registers its DataSource with
                    // cameraBinder.
                    this.cameraBinder.AddSheetReference ( ( ( SpreadCameraShape )sender ).DataSource );
                }

                OnPropertyChanged ( sender, e );

                if ( sender is PSShape )
                {
                    if ( e.PropertyName == "Top" || e.PropertyName == "Left" || e.PropertyName == "Height" || e.PropertyName == "Width" )
                    {
                        PSShape shape = ( PSShape )sender;
                        // Any Top, Left, Height or Width change clears n, as a RotationAngle
                        // change does further down.
                        shape.n = false;

                        if ( !base.x )
                        {
                            if ( IsAdjustSizeOnlyShape ( shape ) )
                            {
                                SetShapeBounds ( shape, null, false );
                            }
                            else
                            {
                                UpdateShapesCollection ( shape );
                            }
                        }

                        // bkd is rebuilt from the registry anchor unless _ch is set, which
                        // PrintElements does around its temporary SetBounds, or the sheet is still
                        // initializing.
                        if ( !shape._ch && !sheetView.isInitializing )
                        {
                            shape.bkd = null;
                            shape.bkd = CreateShapeInfoAt ( shape, this.anchorRegistry.GetByKey ( shape.UniqueIdentifier.ToString () ), -1, -1, true );
                        }
                    }
                }

                if ( sender is PSShape && e.PropertyName == "RotationAngle" )
                {
                    PSShape rotatedShape = ( PSShape )sender;
                    rotatedShape.n = false;
                }
            }
        }

        /// <summary>
        /// Updates the scroll offsets incrementally as TopRow and LeftColumn change. absoluteY/X is
        /// adjusted from the sheet's axis manager, and accumulatedY/X from axisMapper, mostly only
        /// at fractional zoom. A negative previous index leaves that axis untouched.
        /// </summary>
        private void UpdateViewportOffsets ( int previousTopRow, int previousLeftColumn )
        {
            // Does nothing when there are no shapes, unless needsRefresh is set.
            if ( ContainedObjects.Count == 0 && !this.needsRefresh )
            {
                return;
            }

            bool transform = ( Math.Truncate ( ( double )ZoomFactor ) != ZoomFactor );
            bool hasChildRelations = sheetView.ChildRelationCount > 0;

            if ( previousTopRow >= 0 )
            {
                if ( TopRow > previousTopRow )
                {
                    // Scrolled past the last row: the real rows up to RowCount are summed, then
                    // each row beyond is counted at the height of row RowCount. Example: RowCount
                    // 100, previous top 95 and TopRow 105 add rows 95 to 99 plus 5 times that
                    // height.
                    if ( TopRow > sheetView.RowCount )
                    {
                        int rowCount = sheetView.RowCount - previousTopRow;
                        this.absoluteY += sheetView.CachedLinearRangeAxisManager.m_i ( previousTopRow, rowCount );
                        int extraHeight = sheetView.GetRowHeightWithPreview ( sheetView.RowCount );
                        extraHeight *= TopRow - sheetView.RowCount;
                        this.absoluteY += extraHeight;

                        if ( transform )
                        {
                            this.accumulatedY += axisMapper.m_i ( previousTopRow, rowCount );
                            this.accumulatedY += extraHeight;
                        }
                    }
                    else
                    {
                        // A normal forward scroll adds the heights of the rows from the previous
                        // top row up to the new one.
                        this.absoluteY += sheetView.CachedLinearRangeAxisManager.m_i ( previousTopRow, TopRow - previousTopRow );

                        if ( transform )
                        {
                            this.accumulatedY += axisMapper.m_i ( previousTopRow, TopRow - previousTopRow );
                        }
                    }

                    // Expanded rows with child views add their child heights to the offset.
                    if ( hasChildRelations && Parent != null )
                    {
                        int childHeight = GetChildRowsHeight ( previousTopRow, TopRow );
                        this.absoluteY += childHeight;

                        if ( transform )
                        {
                            this.accumulatedY += childHeight;
                        }
                    }
                }
                else if ( TopRow <= 0 )
                {
                    // At the top the offsets are reset outright rather than adjusted.
                    this.absoluteY = 0;
                    this.accumulatedY = 0;
                }
                else if ( TopRow < previousTopRow - TopRow )
                {
                    // When the new top is closer to 0 than to the previous top, for example
                    // previous 100 and TopRow 30, the offset is recomputed from row 0. Summing 30
                    // rows costs less than subtracting 70.
                    this.absoluteY = 0;
                    this.accumulatedY = 0;

                    if ( TopRow > 0 )
                    {
                        this.absoluteY += sheetView.CachedLinearRangeAxisManager.m_i ( 0, TopRow );
                        this.accumulatedY += axisMapper.m_i ( 0, TopRow );
                    }

                    if ( hasChildRelations && Parent != null )
                    {
                        int childHeight = GetChildRowsHeight ( 0, TopRow );
                        this.absoluteY += childHeight;

                        if ( transform )
                        {
                            this.accumulatedY += childHeight;
                        }
                    }
                }
                else if ( previousTopRow > TopRow )
                {
                    // Otherwise a backward scroll subtracts the rows between the new and the
                    // previous top row, child heights included.
                    this.absoluteY -= sheetView.CachedLinearRangeAxisManager.m_i ( TopRow, previousTopRow - TopRow );

                    if ( transform )
                    {
                        this.accumulatedY -= axisMapper.m_i ( TopRow, previousTopRow - TopRow );
                    }

                    if ( hasChildRelations && Parent != null )
                    {
                        int childHeight = GetChildRowsHeight ( TopRow, previousTopRow );
                        this.absoluteY -= childHeight;

                        if ( transform )
                        {
                            this.accumulatedY -= childHeight;
                        }
                    }
                }
            }

            if ( previousLeftColumn >= 0 )
            {
                if ( LeftColumn > previousLeftColumn )
                {
                    if ( LeftColumn > sheetView.ColumnCount )
                    {
                        int columnCount = sheetView.ColumnCount - previousLeftColumn;
                        // A zero column count is not passed to m_g, and contributes a width of 0
                        // instead.
                        int columnsWidth = columnCount == 0 ? 0 : sheetView.CachedLinearRangeAxisManager.m_g ( previousLeftColumn, columnCount );
                        this.absoluteX += columnsWidth;
                        // Columns past ColumnCount are counted at the width of column ColumnCount,
                        // as rows are. Columns add no child heights.
                        int extraWidth = sheetView.GetColumnWidth ( sheetView.ColumnCount );
                        extraWidth *= LeftColumn - sheetView.ColumnCount;
                        this.absoluteX += extraWidth;

                        if ( transform )
                        {
                            this.accumulatedX += columnsWidth;
                            this.accumulatedX += extraWidth;
                        }
                    }
                    else
                    {
                        this.absoluteX += sheetView.CachedLinearRangeAxisManager.m_g ( previousLeftColumn, LeftColumn - previousLeftColumn );

                        if ( transform )
                        {
                            this.accumulatedX += axisMapper.m_g ( previousLeftColumn, LeftColumn - previousLeftColumn );
                        }
                    }
                }
                else if ( LeftColumn <= 0 )
                {
                    this.absoluteX = 0;
                    this.accumulatedX = 0;
                }
                else if ( LeftColumn < previousLeftColumn - LeftColumn )
                {
                    // The same nearer-to-zero rule as for rows. Here the accumulatedX update stays
                    // behind the fractional-zoom check.
                    this.absoluteX = 0;
                    this.accumulatedX = 0;

                    if ( LeftColumn > 0 )
                    {
                        this.absoluteX += sheetView.CachedLinearRangeAxisManager.m_g ( 0, LeftColumn );

                        if ( transform )
                        {
                            this.accumulatedX += axisMapper.m_g ( 0, LeftColumn );
                        }
                    }
                }
                else if ( LeftColumn < previousLeftColumn )
                {
                    // A backward column scroll subtracts the widths between the new and the
                    // previous left column.
                    this.absoluteX -= sheetView.CachedLinearRangeAxisManager.m_g ( LeftColumn, previousLeftColumn - LeftColumn );

                    if ( transform )
                    {
                        this.accumulatedX -= axisMapper.m_g ( LeftColumn, previousLeftColumn - LeftColumn );
                    }
                }
            }
        }

        /// <summary>
        /// Only visible child views of an expanded row count. The result is 0 when Parent is not an
        /// RalraNo.
        /// </summary>
        private int GetChildRowsHeight ( int row )
        {
            if ( !( Parent is RalraNo ) )
            {
                return 0;
            }

            // Uses the active view's MeasureViewWidth with no division by ScaleDimensionX, unlike
            // GetExpandedRowOffset.
            SpreadView activeView = ( ( RalraNo )Parent ).ActiveView;
            int height = 0;

            if ( this.SheetView.ChildRelationCount > 0 )
            {
                for ( int childViewIndex = 0; childViewIndex < this.SheetView.ChildRelationCount; childViewIndex++ )
                {
                    SheetView childView = this.SheetView.FindChildView ( row, childViewIndex );

                    // The expanded test is repeated per child, so a collapsed row adds 0 however
                    // many child views it has.
                    if ( childView != null && this.SheetView.GetChildVisible ( childView ) && this.SheetView.IsRowExpanded ( row ) )
                    {
                        height += activeView.MeasureViewWidth ( childView );
                    }
                }
            }

            return height;
        }

        /// <summary>
        /// The child view heights of the rows from firstRow up to, but not including, endRow.
        /// </summary>
        private int GetChildRowsHeight ( int firstRow, int endRow )
        {
            // Returns 0 when endRow is not greater than firstRow.
            int height = 0;

            for ( int row = firstRow; row < endRow; row++ )
            {
                height += GetChildRowsHeight ( row );
            }

            return height;
        }

        /// <summary>
        /// Returns early while base.x is set, so printing's temporary bounds never reach the
        /// anchor. A null shape passes a null anchor to SyncShapeAnchor.
        /// </summary>
        [System.ComponentModel.Browsable ( false )]
        [System.ComponentModel.EditorBrowsable ( System.ComponentModel.EditorBrowsableState.Never )]
        public void UpdateShapesCollection ( PSShape shape )
        {
            if ( base.x )
            {
                return;
            }

            ShapeAnchor anchor = null;

            if ( shape != null )
            {
                anchor = this.anchorRegistry.GetByKey ( shape.UniqueIdentifier.ToString () );
            }

            SyncShapeAnchor ( shape, anchor, false );
        }

        private bool IsChartShape ( PSShape shape )
        {
            // Null-tolerant type test, done through object.
            return shape != null && ( object )shape is FarPoint.Win.Spread.Chart.ChartShape;
        }

        private bool IsChartShapeLocked ( PSShape shape )
        {
            // True only for a ChartShape whose x member is true.
            return IsChartShape ( shape ) && ( ( FarPoint.Win.Spread.Chart.ChartShape )( object )shape ).x;
        }
        #endregion
    }
}
