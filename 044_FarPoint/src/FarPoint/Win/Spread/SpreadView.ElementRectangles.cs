/*
 * Computes screen rectangles for the view's viewports, split bars, split boxes, scroll bars and
 * tab strip, all read from the same GridLayout that GetRowHeaderPane(true) returns. It also finds
 * merged and floating cell ranges in each pane's span cache and gives cell bounds for data and
 * header cells. It exposes the renderer, scroll-bar and zoom settings, with fallbacks to the
 * parent view or the active skin. It keeps the indicator images: recolored bitmaps, per-id DPI
 * managers and an id-keyed image cache. It also handles layout-suspension counting that spreads to
 * child views, mouse-state reset, table-change invalidation and disposal, where a shared counter
 * decides when the resources shared by all instances are released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Reflection.Emit;
using System.Resources;
using System.Numerics;
using System.Drawing.Imaging;
using System.Linq;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The SpreadView class represents the worksheet and its visual components.
    /// </summary>
    public partial class SpreadView : ISerializable, IDisposable, IFormulaContext
    {

        /// <summary>
        /// Returns the rectangle for the viewport specified.
        /// </summary>
        /// <param name="rowViewportIndex">The row viewport index.</param>
        /// <param name="columnViewportIndex">The column viewport index.</param>
        /// <param name="includeGrayArea">if set to <c>true</c> [include gray area].</param>
        /// <returns>the rectangle for the specified viewport</returns>
        public Rectangle GetViewportRectangle(int rowViewportIndex, int columnViewportIndex, bool includeGrayArea = true)
        {
            // Every rectangle getter in this file starts from this one layout object, so a change
            // to how GetRowHeaderPane builds it moves every returned rectangle at once.
            GridLayout vpLayout = GetRowHeaderPane(true);
            int x, y, width, height;
            // Without the gray area, right-to-left views may move x so that the rectangle starts
            // where the pane's cells start rather than at the pane's left edge.
            if (!includeGrayArea)
            {
                // The x origin comes from the layout's GetRowStart, indexed by the column
                // viewport, in both branches.
                x = vpLayout.GetRowStart(columnViewportIndex);
                if (IsRightToLeft())
                {
                    SheetView activeSheet = GetSheetView();
                    SpreadViewportInfo vpInfo = GetViewportInfo(activeSheet);
                    // The index -1 and indices at or beyond the pane count are skipped here, so
                    // only real column panes have their smallest band looked up.
                    if (columnViewportIndex < vpInfo.ColumnPaneCount && columnViewportIndex != -1)
                    {
                        AxisBandList columnBands = GetColumnPane(columnViewportIndex, true);
                        AxisBand columnBand = columnBands.GetSmallestBand(true);
                        if (columnBand != null)
                        {
                            // Max keeps x from moving left of the pane start. For example, a pane
                            // starting at 40 whose smallest band starts at 55 gives x = 55, while
                            // a band starting at 30 leaves x at 40.
                            x = System.Math.Max(columnBand.Start, vpLayout.GetRowStart(columnViewportIndex));
                        }
                    }
                }
            }
            else
            {
                x = vpLayout.GetRowStart(columnViewportIndex);
            }
            // Width and height are computed separately and also honor includeGrayArea, so the flag
            // affects size even when x is unchanged.
            y = vpLayout.GetColumnStart(rowViewportIndex);
            width = GetViewportWidth(columnViewportIndex, includeGrayArea);
            height = GetViewportHeight(rowViewportIndex, includeGrayArea);
            return new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Returns the row split bar rectangle.
        /// </summary>
        /// <param name="rowViewportIndex">The row viewport index.</param>
        /// <returns>the row split bar rectangle</returns>
        public Rectangle GetRowSplitBarRectangle(int rowViewportIndex)
        {
            // Each of these one-line getters builds its Rectangle straight from layout fields and
            // per-index start/size lookups, with no bounds check on the index, so an out-of-range
            // index goes to the GridLayout methods unchanged.
            GridLayout vpLayout = GetRowHeaderPane(true);
            // X comes from FrozenRows, Y and height from the column span for the row viewport, and
            // width from ViewportRows.
            return new Rectangle(vpLayout.FrozenRows, vpLayout.GetColumnSpanStart(rowViewportIndex), vpLayout.ViewportRows, vpLayout.GetColumnSpanSize(rowViewportIndex));
        }

        /// <summary>
        /// Returns the column split bar rectangle.
        /// </summary>
        /// <param name="columnViewportIndex">The column viewport index.</param>
        /// <returns>the column split bar rectangle</returns>
        public Rectangle GetColumnSplitBarRectangle(int columnViewportIndex)
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // X and width come from the row span for the column viewport, Y from FrozenColumns,
            // and height from ViewportColumns.
            return new Rectangle(vpLayout.GetRowSpanStart(columnViewportIndex), vpLayout.FrozenColumns, vpLayout.GetRowSpanSize(columnViewportIndex), vpLayout.ViewportColumns);
        }

        /// <summary>
        /// Returns the row split box rectangle.
        /// </summary>
        /// <param name="rowViewportIndex">The row viewport index.</param>
        /// <returns>the row split box rectangle</returns>
        public Rectangle GetRowSplitBoxRectangle(int rowViewportIndex)
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // Shares its X and width (RowAreaHeight, FrameY) with the vertical scroll bar
            // rectangle. Only the vertical position and size, taken from the column band for this
            // viewport, differ.
            return new Rectangle(vpLayout.RowAreaHeight, vpLayout.GetColumnBandStart(rowViewportIndex), vpLayout.FrameY, vpLayout.GetColumnBandSize(rowViewportIndex));
        }

        /// <summary>
        /// Returns the column split box rectangle.
        /// </summary>
        /// <param name="columnViewportIndex">The column viewport index.</param>
        /// <returns>the column split box rectangle</returns>
        public Rectangle GetColumnSplitBoxRectangle(int columnViewportIndex)
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // Shares its Y and height (FrameX, FrameWidth) with the horizontal scroll bar and tab
            // split box rectangles, and takes its horizontal extent from the row band for this
            // viewport.
            return new Rectangle(vpLayout.GetRowBandStart(columnViewportIndex), vpLayout.FrameX, vpLayout.GetRowBandSize(columnViewportIndex), vpLayout.FrameWidth);
        }

        /// <summary>
        /// Returns the horizontal scroll bar rectangle.
        /// </summary>
        /// <param name="columnViewportIndex">The column viewport index.</param>
        /// <returns>the horizontal scroll bar rectangle</returns>
        public Rectangle GetHorizontalScrollBarRectangle(int columnViewportIndex)
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // The horizontal extent comes from the layout's row "alt" start and size for the
            // column viewport.
            return new Rectangle(vpLayout.GetRowAltStart(columnViewportIndex), vpLayout.FrameX, vpLayout.GetRowAltSize(columnViewportIndex), vpLayout.FrameWidth);
        }

        /// <summary>
        /// Returns the vertical scroll bar rectangle.
        /// </summary>
        /// <param name="rowViewportIndex">The row viewport index.</param>
        /// <returns>the vertical scroll bar rectangle</returns>
        public Rectangle GetVerticalScrollBarRectangle(int rowViewportIndex)
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // The vertical extent comes from the layout's column "alt" start and size for the row
            // viewport.
            return new Rectangle(vpLayout.RowAreaHeight, vpLayout.GetColumnAltStart(rowViewportIndex), vpLayout.FrameY, vpLayout.GetColumnAltSize(rowViewportIndex));
        }

        /// <summary>
        /// Returns the tab strip rectangle.
        /// </summary>
        /// <returns>the tab strip rectangle</returns>
        public Rectangle GetTabStripRectangle()
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // RightEdge and BottomEdge are passed as the width and height arguments of the
            // Rectangle constructor, not as far-edge coordinates.
            return new Rectangle(vpLayout.LeftEdge, vpLayout.TopEdge, vpLayout.RightEdge, vpLayout.BottomEdge);
        }

        /// <summary>
        /// Returns the tab split box rectangle.
        /// </summary>
        /// <returns>the tab split box rectangle</returns>
        public Rectangle GetTabSplitBoxRectangle()
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // HitWidth becomes X and HitHeight becomes the width, with the same Y and height as
            // the horizontal scroll bar.
            return new Rectangle(vpLayout.HitWidth, vpLayout.FrameX, vpLayout.HitHeight, vpLayout.FrameWidth);
        }

        /// <summary>
        /// Returns the merged range that contains the specified cell.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>the merged range, or null</returns>
        public CellRange GetMergeCell(int row, int column)
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            // With no layout yet there are no panes to search, so the method reports no merge
            // rather than throwing.
            if (vpLayout == null)
            {
                return null;
            }
            // Pane indices run from -1 through ColumnCount and RowCount inclusive, so each column
            // pane pairs with each row pane. The first span found wins, with column panes in the
            // outer loop.
            for (int columnPane = -1; columnPane <= vpLayout.ColumnCount; columnPane++)
            {
                for (int rowPane = -1; rowPane <= vpLayout.RowCount; rowPane++)
                {
                    CellSpan span = GetCellStart(columnPane, rowPane, row, column);
                    // Kind 1 marks a merged span. GetFloatCell uses the same loop with Kind 2 to
                    // find floating spans.
                    if (span != null && span.Kind == 1)
                    {
                        // A new CellRange is built from the span's anchor and extent. The caller
                        // gets a fresh object, not the span itself.
                        CellRange range = new CellRange(span.Row, span.Column, span.RowCount, span.ColumnCount);
                        return range;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the floating range that contains the specified cell.
        /// </summary>
        /// <param name="row">The row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>the floating range, or null</returns>
        public CellRange GetFloatCell(int row, int column)
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            if (vpLayout == null)
            {
                return null;
            }
            // Uses the same pane scan as GetMergeCell, so a cell that lies in several panes is
            // reported from the first pane, in scan order, that holds a floating span for it.
            for (int columnPane = -1; columnPane <= vpLayout.ColumnCount; columnPane++)
            {
                for (int rowPane = -1; rowPane <= vpLayout.RowCount; rowPane++)
                {
                    CellSpan span = GetCellStart(columnPane, rowPane, row, column);
                    if (span != null && span.Kind == 2)
                    {
                        CellRange range = new CellRange(span.Row, span.Column, span.RowCount, span.ColumnCount);
                        return range;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns all floating ranges of the displayed cells.
        /// </summary>
        /// <returns>the list of floating ranges</returns>
        public ArrayList GetFloatCells()
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            if (vpLayout == null)
            {
                // Returns null, not an empty list, when there is no layout, so callers must check
                // for null before counting.
                return null;
            }
            ArrayList ranges = new ArrayList();
            for (int columnPane = -1; columnPane <= vpLayout.ColumnCount; columnPane++)
            {
                for (int rowPane = -1; rowPane <= vpLayout.RowCount; rowPane++)
                {
                    // Reads each pane's span cache as a whole instead of asking per cell, so the
                    // result lists only spans that are currently cached for display.
                    SpanList2 spans = GetCellCache(columnPane, rowPane, true);
                    if (spans != null)
                    {
                        for (int count = spans.Count, i = 0; i < count; i++)
                        {
                            CellSpan span = spans[i];
                            if (span.Kind == 2)
                            {
                                CellRange range = new CellRange(span.Row, span.Column, span.RowCount, span.ColumnCount);
                                // The same span can appear in several panes' caches.
                                // ArrayList.Contains compares with Equals, so a range already
                                // added is skipped only if CellRange equality treats it as the
                                // same.
                                if (!ranges.Contains(range))
                                {
                                    ranges.Add(range);
                                }
                            }
                        }
                    }
                }
            }
            return ranges;
        }

        /// <summary>
        /// Returns all merged ranges of the displayed cells.
        /// </summary>
        /// <returns>the list of merged ranges</returns>
        public ArrayList GetMergeCells()
        {
            GridLayout vpLayout = GetRowHeaderPane(true);
            if (vpLayout == null)
            {
                // With no layout this also returns null, unlike the empty list it returns when the
                // layout has no merged spans.
                return null;
            }
            ArrayList ranges = new ArrayList();
            for (int columnPane = -1; columnPane <= vpLayout.ColumnCount; columnPane++)
            {
                for (int rowPane = -1; rowPane <= vpLayout.RowCount; rowPane++)
                {
                    SpanList2 spans = GetCellCache(columnPane, rowPane, true);
                    if (spans != null)
                    {
                        for (int count = spans.Count, i = 0; i < count; i++)
                        {
                            CellSpan span = spans[i];
                            // This is the same collection as GetFloatCells, filtering on Kind 1
                            // instead of Kind 2.
                            if (span.Kind == 1)
                            {
                                CellRange range = new CellRange(span.Row, span.Column, span.RowCount, span.ColumnCount);
                                if (!ranges.Contains(range))
                                {
                                    ranges.Add(range);
                                }
                            }
                        }
                    }
                }
            }
            return ranges;
        }

        /// <summary>
        /// Gives the pixel bounds of a data cell. A span from the corner rectangles takes priority.
        /// Otherwise the row segment's origin and size are paired with the column band's start and
        /// size. Rectangle.Empty is returned when either is missing.
        /// </summary>
        private Rectangle GetCellBounds(int row, int column)
        {
            SheetSegment rowSegment = GetRowLayouts().FindByIndex(row);
            AxisBand columnBand = GetColumnLayouts().FindByIndex(column);
            // The span is checked first so that a cell inside a span reports the span's full
            // rectangle, not its own row and column slot.
            CellSpan span = GetCornerRectangles().FindFirstSpan(row, column);
            if (span != null)
            {
                return new Rectangle(span.Left, span.Top, span.Width, span.Height);
            }
            if (rowSegment != null && columnBand != null)
            {
                return new Rectangle(columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the rectangle of the specified column header cell.
        /// </summary>
        /// <param name="columnViewportIndex">The column viewport index.</param>
        /// <param name="row">The header row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>the cell rectangle</returns>
        public Rectangle GetColumnHeaderCellRectangle(int columnViewportIndex, int row, int column)
        {
            // The header row position comes from GetRowSegmentStart, and the column position is
            // limited to the given column viewport. A header span found by
            // GetColumnHeaderCellStart overrides both.
            SheetSegment rowSegment = GetRowSegmentStart(row);
            AxisBand columnBand = GetColumnSegmentInPane(columnViewportIndex, column);
            CellSpan span = GetColumnHeaderCellStart(columnViewportIndex, row, column);
            if (span != null)
            {
                return new Rectangle(span.Left, span.Top, span.Width, span.Height);
            }
            if (rowSegment != null && columnBand != null)
            {
                return new Rectangle(columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size);
            }
            // Rectangle.Empty (all zeros) means the header cell is not laid out in that viewport.
            // Callers can test for it with IsEmpty.
            return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the rectangle of the specified column footer cell.
        /// </summary>
        /// <param name="columnViewportIndex">The column viewport index.</param>
        /// <param name="row">The footer row index.</param>
        /// <param name="column">The column index.</param>
        /// <returns>the cell rectangle</returns>
        public Rectangle GetColumnFooterCellRectangle(int columnViewportIndex, int row, int column)
        {
            // Uses the same fallback order as the column header version, but reads the row segment
            // and span through the row-header lookup methods with the column viewport index.
            SheetSegment rowSegment = GetRowHeaderSegmentStart(row);
            AxisBand columnBand = GetColumnSegmentInPane(columnViewportIndex, column);
            CellSpan span = GetRowHeaderCellRowStart(columnViewportIndex, row, column);
            if (span != null)
            {
                return new Rectangle(span.Left, span.Top, span.Width, span.Height);
            }
            if (rowSegment != null && columnBand != null)
            {
                return new Rectangle(columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Returns the rectangle of the specified row header cell.
        /// </summary>
        /// <param name="rowViewportIndex">The row viewport index.</param>
        /// <param name="row">The row index.</param>
        /// <param name="column">The header column index.</param>
        /// <returns>the cell rectangle</returns>
        public Rectangle GetRowHeaderCellRectangle(int rowViewportIndex, int row, int column)
        {
            // The row is resolved inside the row viewport and the header column by its global
            // start. Spans from GetRowHeaderCellStart take priority.
            SheetSegment rowSegment = GetRowSegmentInPane(rowViewportIndex, row);
            AxisBand columnBand = GetColumnSegmentStart(column);
            CellSpan span = GetRowHeaderCellStart(rowViewportIndex, row, column);
            if (span != null)
            {
                return new Rectangle(span.Left, span.Top, span.Width, span.Height);
            }
            if (rowSegment != null && columnBand != null)
            {
                return new Rectangle(columnBand.Start, rowSegment.Origin, columnBand.Size, rowSegment.Size);
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Gets or sets the selection renderer.
        /// </summary>
        /// <value>The selection renderer.</value>
        public ISelectionRenderer SelectionRenderer
        {
            get
            {
                // A null local renderer means "use the active skin's", so assigning null returns
                // this view to skin-driven selection drawing.
                return selectionRenderer != null ? selectionRenderer : spreadControl.ActiveSkin.SelectionRenderer;
            }
            // Invalidate repaints with the new renderer. Without it, the old drawing stays until
            // the next unrelated repaint.
            set { selectionRenderer = value; Invalidate(); }
        }

        /// <summary>
        /// Gets or sets the interface renderer.
        /// </summary>
        /// <value>The interface renderer.</value>
        public IInterfaceRenderer InterfaceRenderer
        {
            get
            {
                // Uses the same fallback as SelectionRenderer: InterfaceRenderer2 when set,
                // otherwise the active skin's renderer.
                return InterfaceRenderer2 != null ? InterfaceRenderer2 : spreadControl.ActiveSkin.InterfaceRenderer;
            }
            set
            {
                InterfaceRenderer2 = value;
                Invalidate();
            }
        }

        /// <summary>Gets or sets the cell note indicator renderer.</summary>
        /// <value>The cell note indicator renderer.</value>
        public INoteIndicatorRenderer2 CellNoteIndicatorRenderer
        {
            // The setter replaces null with a new DefaultNoteIndicatorRenderer, so after any set
            // this getter returns a non-null renderer.
            get { return (INoteIndicatorRenderer2)defaultNoteRenderer; }
            set
            {
                // Before swapping, the change handler is removed from whatever Enabled yields when
                // it implements INotifyPropertyChanged. It is added again afterwards, so the
                // handler is attached at most once per set.
                INotifyPropertyChanged oldData = (object)this.Enabled as INotifyPropertyChanged;
                if (oldData != null) oldData.PropertyChanged -= new PropertyChangedEventHandler(OnNotifyPropertyChanged);
                defaultNoteRenderer = value;
                if (defaultNoteRenderer == null) defaultNoteRenderer = new DefaultNoteIndicatorRenderer();
                INotifyPropertyChanged newData = (object)this.Enabled as INotifyPropertyChanged;
                if (newData != null) newData.PropertyChanged += new PropertyChangedEventHandler(OnNotifyPropertyChanged);
                Invalidate();
            }
        }

        /// <summary>
        /// Any property change reported through the subscribed INotifyPropertyChanged repaints the
        /// whole view, whatever the property name.
        /// </summary>
        private void OnNotifyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Invalidate();
        }

        /// <summary>
        /// Gets or sets the focus render on cell navigation style.
        /// </summary>
        /// <value>The focus render.</value>
        public IFocusIndicatorRenderer FocusRenderer
        {
            get
            {
                IFocusIndicatorRenderer renderer = null;
                // A child view with the default renderer inherits its parent's renderer. A view
                // with no parent, or one given its own renderer, uses ActiveFocusRenderer. A null
                // result then falls back to the skin.
                if (parentView == null || ActiveFocusRenderer != DefaultFocusRenderer)
                {
                    renderer = ActiveFocusRenderer;
                }
                else
                {
                    renderer = parentView.FocusRenderer;
                }
                return renderer != null ? renderer : spreadControl.ActiveSkin.FocusRenderer;
            }
            set
            {

                // An animated renderer repaints on a timer, so the timer is stopped before the old
                // renderer is replaced and restarted only if the new one is also animated.
                if (ActiveFocusRenderer is IAnimatedFocusIndicatorRenderer)
                {
                    StopPaintTimer();
                }
                ActiveFocusRenderer = value;
                if (value is IAnimatedFocusIndicatorRenderer)
                {
                    StartPaintTimer();
                }
                else
                {
                    // Any non-animated value, including null, leaves the paint timer stopped, so
                    // no timer ticks continue after leaving an animated renderer.
                    StopPaintTimer();
                }
                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the height of the horizontal scroll bar.
        /// </summary>
        /// <exception cref="System.ArgumentException">The value is larger than the height of the control.</exception>
        [Browsable(false)]
        [DefaultValue(-1)]
        public int HorizontalScrollBarHeight
        {
            get { return ScrollOffsetX; }
            set
            {
                // Only -1 and positive values are stored. Zero and anything below -1 are ignored
                // without error, so the getter keeps its previous value.
                if (-1 <= value && value != 0)
                {
                    // The height check runs only when a control exists and IsInitialized2 is
                    // false. Otherwise values taller than the control are accepted.
                    if (spreadControl != null && !spreadControl.IsInitialized2 && value > spreadControl.Height)
                    {
                        throw new System.ArgumentException(SpreadResources.Strings.GetString("RalraNo.ScrollBarHeightTooLarge"), "HorizontalScrollBarHeight");
                    }
                    ScrollOffsetX = value;
                    // The value is stored in ScrollOffsetX, and ResetLayout recomputes the layout
                    // from it.
                    ResetLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal small change.
        /// </summary>
        /// <value>The horizontal small change.</value>
        [Browsable(false)]
        [DefaultValue(1)]
        public int HorizontalScrollBarSmallChange
        {
            get { return ViewportHeight; }
            set
            {
                // Zero or negative steps are ignored. The value is stored in ViewportHeight.
                if (value > 0)
                {
                    ViewportHeight = value;
                    // Without a root container there are no horizontal scroll bars to rebuild yet,
                    // so the value is only stored and used later.
                    if (RootContainer != null)
                    {
                        ResetHorizontalScrollBars();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical small change.
        /// </summary>
        /// <value>The vertical small change.</value>
        [Browsable(false)]
        [DefaultValue(1)]
        public int VerticalScrollBarSmallChange
        {
            get { return ViewportWidth; }
            set
            {
                // Uses the same rule as the horizontal small change: only positive values are
                // kept, here in ViewportWidth, and the vertical bars are rebuilt only once a root
                // container exists.
                if (value > 0)
                {
                    ViewportWidth = value;
                    if (RootContainer != null)
                    {
                        ResetVerticalScrollBars();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of the vertical scroll bar.
        /// </summary>
        /// <exception cref="System.ArgumentException">The value is larger than the width of the control.</exception>
        [Browsable(false)]
        [DefaultValue(-1)]
        public int VerticalScrollBarWidth
        {
            get { return ScrollOffsetY; }
            set
            {
                // Has the same -1-or-positive rule and initialization-time width check as
                // HorizontalScrollBarHeight, storing into ScrollOffsetY.
                if (-1 <= value && value != 0)
                {
                    if (spreadControl != null && !spreadControl.IsInitialized2 && value > spreadControl.Width)
                    {
                        throw new System.ArgumentException(SpreadResources.Strings.GetString("RalraNo.ScrollBarWidthTooLarge"), "VerticalScrollBarWidth");
                    }
                    ScrollOffsetY = value;
                    ResetLayout();
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [user can zoom].
        /// </summary>
        /// <value><c>true</c> if [user can zoom]; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool AllowUserZoom
        {
            // The zoom permission is stored in and read from IsHandlingEvent.
            get { return IsHandlingEvent; }
            set { IsHandlingEvent = value; }
        }


        /// <summary>
        /// Reports whether the active cell holds a formula and would be edited as one. It returns
        /// false for a missing sheet, a sheet with no rows or columns, or an active index past the
        /// sheet's bounds.
        /// </summary>
        internal bool IsFormulaEditing3()
        {
            SheetView sheet = GetSheetView();
            if (sheet == null)
            {
                return false;
            }
            if (sheet.RowCount == 0 || sheet.ColumnCount == 0)
            {
                return false;
            }
            int row = sheet.ActiveRowIndex;
            int column = sheet.ActiveColumnIndex;
            if (row >= sheet.RowCount || column >= sheet.ColumnCount)
            {
                return false;
            }
            // Style lookup works on model coordinates, so view indices are mapped first. The
            // formula is still read with the view indices.
            int realRow = sheet.GetModelRowFromViewRow(row);
            int realColumn = sheet.GetModelColumnFromViewColumn(column);
            // The alternating-row slot is the view row modulo AltRowCount. For example, view row 5
            // with AltRowCount 2 uses slot 1.
            StyleInfo si = sheet.StyleModel.GetCompositeInfo(realRow, realColumn, row % sheet.StyleModel.AltRowCount, null);
            string form = sheet.GetFormula(row, column);
            IEditor cellType = si.Editor;
            // A cell with no editor is treated as UniversalCellType unless the Style legacy
            // behavior flag is set, in which case a null editor fails the IEditFormula test.
            if (cellType == null && (spreadControl.LegacyBehaviors & LegacyBehaviors.Style) == 0)
                cellType = UniversalCellType.Instance;
            // All three must hold: the view is interactive, the editor supports formula editing,
            // and the formula text is non-empty.
            return IsInteractive && (cellType is IEditFormula)
                && form != null && form.Length > 0;
        }

        /// <summary>
        /// Suspends the layout
        /// </summary>
        internal bool LayoutSuspended
        {
            // The view counts as suspended while its own PaintGeneration counter is positive or
            // while any ancestor is suspended.
            get { return PaintGeneration > 0 || (parentView != null && parentView.LayoutSuspended); }
            set
            {
                // PaintGeneration acts as a nesting counter. Setting true twice needs false twice
                // to resume, and an extra false stops at zero instead of going negative.
                if (value)
                {
                    PaintGeneration++;
                }
                else if (PaintGeneration > 0)
                {
                    PaintGeneration--;
                }

                // The same true or false is passed to every non-null child view, so each child's
                // counter moves with its parent's.
                for (int i = 0; i < childViews.Count; i++)
                {
                    SpreadView view = GetChildSpreadView(i);
                    if (view != null)
                    {
                        view.LayoutSuspended = value;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the suspension count on this view and, recursively, on all child views, whatever
        /// number of nested suspensions is outstanding.
        /// </summary>
        internal void ResetLayoutSuspension()
        {
            PaintGeneration = 0;
            for (int i = 0; i < childViews.Count; i++)
            {
                SpreadView view = GetChildSpreadView(i);
                if (view != null)
                {
                    view.ResetLayoutSuspension();
                }
            }
        }


        /// <summary>
        /// Rebuilds the recolored indicator bitmaps at OwnerScaleDimension. Each old bitmap is
        /// disposed before being replaced so repeated calls do not pile up GDI handles.
        /// </summary>
        private void UpdateBitmapCache(StyleInfo si)
        {
            SheetView sheet = GetSheetView();
            Color foreColor;
            if (sheet != null)
            {
                // The style's ForeColor is used only when the view has a sheet and the color is
                // set. Otherwise ControlText is used.
                if (!si.ForeColor.IsEmpty)
                {
                    foreColor = si.ForeColor;
                }
                else foreColor = SystemColors.ControlText;
            }
            else foreColor = SystemColors.ControlText;

            if (cachedSelectionBitmap != null) cachedSelectionBitmap.Dispose();
            // Black pixels in the source bitmap are mapped to the chosen fore color, so the
            // indicator follows the cell's text color.
            cachedSelectionBitmap = minusBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(Color.Black, foreColor), null);

            if (cachedHeaderBitmap != null) cachedHeaderBitmap.Dispose();
            // This and the later disabled/arrow variants map the opaque gray
            // FromArgb(0xFF,0xAA,0xAA,0xAA) and white to ControlDark and ControlLightLight, so
            // they follow system colors rather than the style.
            cachedHeaderBitmap = minusDisabledBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(new Color[] { Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA), Color.White }, new Color[] { SystemColors.ControlDark, SystemColors.ControlLightLight }), null);

            if (this.cachedCollapseBitmap != null) this.cachedCollapseBitmap.Dispose();
            // The collapse bitmap comes from plusBitmaps, recolored like the selection bitmap.
            this.cachedCollapseBitmap = plusBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(Color.Black, foreColor), null);

            if (cachedSortBitmap != null) cachedSortBitmap.Dispose();
            cachedSortBitmap = plusDisabledBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(new Color[] { Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA), Color.White }, new Color[] { SystemColors.ControlDark, SystemColors.ControlLightLight }), null);

            if (cachedFilterBitmap != null) cachedFilterBitmap.Dispose();
            cachedFilterBitmap = upArrowBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(new Color[] { Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA), Color.White }, new Color[] { SystemColors.ControlDark, SystemColors.ControlLightLight }), null);

            if (this.backgroundImage != null) this.backgroundImage.Dispose();
            // backgroundImage is filled from the disabled up-arrow bitmaps and later returned for
            // image id 5.
            this.backgroundImage = upArrowDisabledBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(new Color[] { Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA), Color.White }, new Color[] { SystemColors.ControlDark, SystemColors.ControlLightLight }), null);

            if (cachedFilterSortBitmap != null) cachedFilterSortBitmap.Dispose();
            cachedFilterSortBitmap = downArrowBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(new Color[] { Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA), Color.White }, new Color[] { SystemColors.ControlDark, SystemColors.ControlLightLight }), null);

            if (cachedSortOrderBitmap != null) cachedSortOrderBitmap.Dispose();
            cachedSortOrderBitmap = downArrowDisabledBitmaps.GetBitmap(OwnerScaleDimension, new ColorPaletteProcessor(new Color[] { Color.FromArgb(0xFF, 0xAA, 0xAA, 0xAA), Color.White }, new Color[] { SystemColors.ControlDark, SystemColors.ControlLightLight }), null);
        }

        /// <summary>
        /// The fixed number of image ids GetAllImages walks: 0x20, that is ids 0 through 31.
        /// </summary>
        private static int ImageCount
        {
            get
            {
                return 0x20;
            }
        }

        /// <summary>
        /// Sets an image with the specified ID to the specified resource url.
        /// </summary>
        /// <param name="id">The ImageID of the image.</param>
        /// <param name="url">The URL of the image file.</param>
        public void SetImage(int id, Image url)
        {
            // A copy of the given image becomes the only entry, at scale 1, of a new manager. A
            // null image is stored as a null bitmap, and GetScaledImage then falls back to the
            // built-in image for that id.
            Dictionary<float, Bitmap> images = new Dictionary<float, Bitmap>();
            images.Add(1, url == null ? null : new Bitmap(url));
            SetImageDPISupport(id, new MultiScalingBitmapManager(images));
        }

        public void SetImageDPISupport(int id, MultiScalingBitmapManager imageManager)
        {
            MultiScalingBitmapManager holder = null;
            // An earlier manager for the same id is disposed before being replaced, so replacing
            // an image releases the previous bitmaps.
            if (scaledBitmapCache.TryGetValue(id, out holder))
                holder.Dispose();

            // The indexer adds or overwrites, so setting an id that was never registered does not
            // throw.
            scaledBitmapCache[id] = imageManager;
            Invalidate();
        }


        /// <summary>
        /// Returns a per-id image kept in imageCache. A hit returns the stored instance itself, not
        /// a clone, so callers must not dispose or modify it.
        /// </summary>
        private Image GetCachedImage(int id)
        {
            Image image = null;
            if (this.imageCache != null && this.imageCache.ContainsKey(id))
            {
                image = (Image)this.imageCache[id];
            }
            else
            {
                // The miss path first asks for scale 1. If that gives nothing, it rebuilds the
                // recolored bitmaps with a blank style and tries again at the owner's scale.
                image = GetScaledImage(id, 1);
                if (image == null)
                {
                    StyleInfo info = new StyleInfo();
                    UpdateBitmapCache(info);
                    image = GetImage(id);
                }
                // The stored image is a clone of what GetScaledImage returned, which is itself
                // already a clone.
                image = image != null ? (Image)image.Clone() : null;
                if (image != null)
                {
                    if (this.imageCache == null)
                    {
                        // The hashtable is created on first store, so imageCache stays null until
                        // some id yields a non-null image.
                        this.imageCache = new Hashtable();
                    }
                    this.imageCache.Add(id, image);
                }
            }
            return image;
        }

        /// <summary>
        /// Returns the image that is identified by the specified name.
        /// </summary>
        /// <param name="id">The image ID.</param>
        /// <returns>the image</returns>
        public Image GetImage(int id)
        {
            // Returns a clone at the owner's current scale, which the caller owns and may dispose.
            return GetScaledImage(id, OwnerScaleDimension);
        }

        /// <summary>
        /// A manager registered through SetImageDPISupport wins over built-in images. If it yields
        /// no bitmap at this scale, the built-in switch below is used instead.
        /// </summary>
        private Image GetScaledImage(int id, float scaleDim)
        {
            Image image = null;
            MultiScalingBitmapManager holder = null;
            if (scaledBitmapCache.TryGetValue(id, out holder))
            {

                image = holder.GetBitmap(scaleDim);
                if (image != null)
                    return (Image)image.Clone();
            }
            switch (id)
            {
                // Ids 0, 2 to 7 prefer the recolored cached bitmap when present. That bitmap was
                // built at OwnerScaleDimension, so scaleDim is used only when the cache is empty.
                // Id 1 always reads plusDisabledBitmaps at scaleDim.
                case 0:
                    image = (this.cachedCollapseBitmap == null ? this.plusBitmaps.GetBitmap(scaleDim) : this.cachedCollapseBitmap);
                    break;
                case 1:
                    image = this.plusDisabledBitmaps.GetBitmap(scaleDim);
                    break;
                case 2:
                    image = (this.cachedSelectionBitmap == null ? this.minusBitmaps.GetBitmap(scaleDim) : this.cachedSelectionBitmap);
                    break;
                case 3:
                    image = (this.cachedHeaderBitmap == null ? this.minusDisabledBitmaps.GetBitmap(scaleDim) : this.cachedHeaderBitmap);
                    break;
                case 4:
                    image = this.cachedFilterBitmap == null ? this.upArrowBitmaps.GetBitmap(scaleDim) : this.cachedFilterBitmap;
                    break;
                case 5:
                    image = this.backgroundImage == null ? this.upArrowDisabledBitmaps.GetBitmap(scaleDim) : this.backgroundImage;
                    break;
                case 6:
                    image = this.cachedFilterSortBitmap == null ? this.downArrowBitmaps.GetBitmap(scaleDim) : this.cachedFilterSortBitmap;
                    break;
                case 7:
                    image = this.cachedSortOrderBitmap == null ? this.downArrowDisabledBitmaps.GetBitmap(scaleDim) : this.cachedSortOrderBitmap;
                    break;
                // Ids 20 to 31 load embedded resources in pairs, with each even/odd pair using the
                // same resource. Ids 8 to 19 and any other unregistered id fall through with a
                // null image.
                case 20:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortAsc.png", scaleDim);
                    break;
                case 21:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortAsc.png", scaleDim);
                    break;
                case 22:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortAsc.png", scaleDim);
                    break;
                case 23:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortAsc.png", scaleDim);
                    break;
                case 24:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortDesc.png", scaleDim);
                    break;
                case 25:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFilteringSortDesc.png", scaleDim);
                    break;

                case 26:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortDesc.png", scaleDim);
                    break;
                case 27:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblSortDesc.png", scaleDim);
                    break;
                case 28:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFiltering.png", scaleDim);
                    break;
                case 29:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblFiltering.png", scaleDim);
                    break;
                case 30:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblDropdown.png", scaleDim);
                    break;
                case 31:
                    image = DPIUtils.GetBitmap(typeof(SpreadView).Assembly, "FarPoint.Win.Spread.SpreadResources.Table.tblDropdown.png", scaleDim);
                    break;
            }
            if (image != null)
            {
                // Whatever was chosen is cloned so the caller can dispose it without affecting the
                // cached bitmaps or managers.
                image = (Image)image.Clone();
            }
            return image;
        }

        /// <summary>
        /// Returns the registered manager itself, not a copy, or null when none is registered for
        /// the id. Disposing it would leave a disposed entry in scaledBitmapCache.
        /// </summary>
        internal MultiScalingBitmapManager GetImageManager(int id)
        {
            MultiScalingBitmapManager holder = null;
            if (scaledBitmapCache.TryGetValue(id, out holder))
                return holder;
            return null;
        }

        /// <summary>
        /// Returns one fresh image per id from 0 to ImageCount minus 1. Entries for ids with no
        /// image are null.
        /// </summary>
        private Image[] GetAllImages()
        {
            int imageCount = ImageCount;
            Image[] imgList = new Image[ImageCount];
            for (int i = 0; i < imageCount; i++)
            {
                imgList[i] = GetImage(i);
            }
            return imgList;
        }

        /// <summary>
        /// Brings interaction state back to idle: releases mouse capture, ends pending split or
        /// selection tracking, clears note and drag-fill flags and drops BackgroundImage.
        /// </summary>
        internal void ResetMouseState()
        {
            if (spreadControl.Capture)
            {
                spreadControl.Capture = false;
            }
            // A set ColumnSplitIndex with row selection in progress commits the selection first,
            // so the selection change made so far is kept rather than dropped.
            if (ColumnSplitIndex != -1)
            {
                if (isRowSelecting2)
                {
                    InvalidateHoveredHeader();
                    CommitSelectionChange();
                }
                ColumnSplitIndex = -1;
                pendingColumn = -1;
            }
            if (RowSplitIndex != -1)
            {
                // The row-split path ends column selection through StopColumnSelecting instead of
                // committing.
                if (isColumnSelecting)
                {
                    InvalidateHoveredHeader();
                    StopColumnSelecting();
                }
                RowSplitIndex = -1;
            }
            // The repaint is requested before the flags are cleared, so a visible note or
            // drag-fill preview is erased on the next paint.
            if (IsNoteVisible || IsDragFilling2)
            {
                Invalidate();
            }
            IsNoteVisible = IsDragFilling2 = forceClassicStyle = false;
            if (BackgroundImage != null)
                BackgroundImage = null;
        }

        internal void ResetInputState()
        {
            // Only the active note renderer's state is reset. Mouse state is cleared separately by
            // ResetMouseState.
            ActiveNoteRenderer.Reset();
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Dispose()
        {
            // Passes true, so the managed-resource branch runs and SuppressFinalize is called
            // inside it.
            Dispose(true);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Dispose(bool disposing)
        {
            // invalidationDeferred is set at the end of this method, so a second call skips the
            // whole guarded block, including the counter decrement. The palette disposals after
            // the block run on every call.
            if (!invalidationDeferred)
            {

                // The instance counter is changed only while holding the lock on
                // SelectedShapePlaceholder, the same lock used for the zero check below.
                lock (SelectedShapePlaceholder)
                {
                    InstanceCount--;
                }
                if (disposing)
                {
                    // dispose managed resources
                    DisposeCachedFonts();

                    if (cachedSelectionBitmap != null)
                        cachedSelectionBitmap.Dispose();

                    if (cachedHeaderBitmap != null)
                        cachedHeaderBitmap.Dispose();

                    if (cachedCollapseBitmap != null)
                        this.cachedCollapseBitmap.Dispose();

                    if (cachedSortBitmap != null)
                        cachedSortBitmap.Dispose();

                    if (CommandFactory != null)
                        CommandFactory.Dispose();

                    if (auxiliaryComponent != null)
                        auxiliaryComponent.Dispose();

                    ClearTouchResources();

                    if (touchChildView != null)
                        touchChildView.ClearTouchResources();

                    StopPaintTimer();

                    // buttonTheme and ActiveNoteRenderer are disposed without a null check, so
                    // disposal expects both to be set.
                    buttonTheme.Dispose();
                    ActiveNoteRenderer.Dispose();

                    // The filter handler is removed before the form is disposed, so a late
                    // FilterChanged does not reach this view.
                    if (ModelessForm != null)
                    {
                        ModelessForm.FilterChanged -= new FilterDropDown.FilterChangedHandler(OnFilterMenuClosed);
                        ModelessForm.Dispose();
                    }

                    tabTheme.Dispose();
                    tabButtonTheme.Dispose();

                    // Each child view is disposed, and so decrements the shared counter, before
                    // the child list is cleared.
                    ArrayList children = GetChildWorkbooks();
                    foreach (SpreadView child in children)
                    {
                        child.Dispose();
                    }
                    childViews.Clear();

                    ((Component)columnHeaderRenderer).Dispose();
                    DetachHorizontalScrollBars();
                    DetachVerticalScrollBars();

                    if (formulaTextBox != null)
                        formulaTextBox.Detach();

                    formulaTextBox = null;

                    if (this.nameBoxControl != null)
                        this.nameBoxControl.Detach();

                    this.nameBoxControl = null;

                    // The sheet collection handlers are removed before DetachSheetView, and each
                    // sheet's event handlers are removed next, so sheets kept alive elsewhere stop
                    // calling into this view.
                    sheetViews.Changing -= new CollectionChangeEventHandler(DetachRemovedSheetViews);
                    sheetViews.Changed -= new CollectionChangeEventHandler(HandleSheetViewsChanged);
                    DetachSheetView();

                    foreach (SheetView sheet in Sheets)
                    {
                        sheet.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
                        sheet.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(HandleSheetViewPropertyChanging);
                        sheet.CustomNameChanged -= new CustomNameEventHandle(HandleCustomNameChanged);
                        sheet.TableChanged -= new FarPoint.Win.Spread.Model.TableChangedEventHandler(HandleTableChanged);
                    }
                    ReleaseFilterBarEditor();
                    ReleaseResources(true);
                    activeEditor = null;
                    defaultCellType = null;

                    // Finalization is suppressed only on the disposing path, so a call with false
                    // leaves the finalizer registered.
                    GC.SuppressFinalize(this);

                    if (clipRegion != null)
                    {
                        clipRegion.Dispose();
                    }

                }
                // The skin is detached and its Changed handler removed whether or not disposing is
                // true.
                if (Skin3 != null)
                {
                    Skin3.Detach(this);
                    Skin3.Changed -= new EventHandler(OnSkinChanged);
                }
                lock (SelectedShapePlaceholder)
                {
                    // Cursors, menu-item handlers, drag-fill state and the error icon renderer are
                    // released only when the counter reaches zero, that is, when the last counted
                    // instance is disposed. Each field is set to null so a later instance does not
                    // reuse a disposed object.
                    if (InstanceCount == 0)
                    {
                        if (sharedNativeCursor != null)
                        {
                            sharedNativeCursor.Dispose();
                            sharedNativeCursor = null;
                        }
                        if (DefaultDragCursor != null)
                        {
                            DefaultDragCursor.Dispose();
                            DefaultDragCursor = null;
                        }
                        if (ArrowCursorSource != null)
                        {
                            ArrowCursorSource.Dispose();
                            ArrowCursorSource = null;
                        }
                        if (FillNativeCursor != null)
                        {
                            FillNativeCursor.Dispose();
                            FillNativeCursor = null;
                        }
                        if (CachedCursor != null)
                        {
                            CachedCursor.Dispose();
                            CachedCursor = null;
                        }
                        if (DragNativeCursor != null)
                        {
                            DragNativeCursor.Dispose();
                            DragNativeCursor = null;
                        }
                        if (copyCellMenuItem != null)
                        {
                            copyCellMenuItem.Click -= new EventHandler(this.OnCopyCellClick);
                        }
                        if (fillSeriesMenuItem != null)
                        {
                            fillSeriesMenuItem.Click -= new EventHandler(this.OnFillSeriesClick);
                        }
                        if (fillFormattingMenuItem != null)
                        {
                            fillFormattingMenuItem.Click -= new EventHandler(this.OnFillFormattingClick);
                        }
                        if (fillWithoutFormattingMenuItem != null)
                        {
                            fillWithoutFormattingMenuItem.Click -= new EventHandler(this.OnFillWithoutFormattingClick);
                        }
                        if (dragFillState != null)
                        {
                            dragFillState.Dispose();
                            dragFillState = null;
                        }
                        if (ErrorIconRenderer2 != null)
                        {
                            ErrorIconRenderer2.Dispose();
                            ErrorIconRenderer2 = null;
                        }
                    }
                }
            }
            // These palette and 2D bitmap disposals sit outside the invalidationDeferred guard, so
            // they run on every Dispose call.
            if (this.m_bitmap2D != null)
                this.m_bitmap2D.Dispose();

            if (m_palettes != null)
                m_palettes.Dispose();

            if (m_palette2d != null)
                m_palette2d.Dispose();

            if (this.m_linePalette != null)
                this.m_linePalette.Dispose();

            if (m_fillPalette != null)
                m_fillPalette.Dispose();

            invalidationDeferred = true;
        }


        /// <summary>
        /// Converts a table property change into the cell block to repaint. Property names not
        /// listed leave range null, and nothing is invalidated.
        /// </summary>
        internal void InvalidateTableChange(object sender, TableChangeInfo e)
        {
            SheetView sheet = sender as SheetView;
            CellRange range = null;
            TableView view = e.View;
            switch (e.PropertyName)
            {
                case "StyleName":
                case "BandedRows":
                case "BandedColumns":
                    // Style and banding changes affect every data cell, so the whole data range is
                    // repainted.
                    range = new CellRange(view.DataRange.Row, view.DataRange.Column, view.DataRange.RowCount, view.DataRange.ColumnCount);
                    break;
                case "TotalRowVisible":
                    {
                        if (view.TotalRowVisible)
                        {
                            int toColumn = (view.DataRange.Column + view.DataRange.ColumnCount) - 1;
                            // When the total row appears while the active cell sits on its last
                            // column, one extra column to the right is included. This happens only
                            // if that column exists and the table does not end on the last frozen
                            // column. A row or column index of 0 never meets the test because of
                            // the > 0 checks.
                            if ((((this.cachedActiveRow > 0) && (this.cachedActiveColumn > 0)) && (this.cachedActiveRow == view.TotalRowIndex)) && (toColumn == this.cachedActiveColumn) && (toColumn < view.Owner.ColumnCount - 1))
                            {
                                if ((view.Owner.FrozenColumnCount == 0) || (toColumn != (view.Owner.FrozenColumnCount - 1)))
                                {
                                    toColumn++;
                                }
                            }
                            // The range covers the total row and the row above it. For example,
                            // data columns 2 to 4 (Column 2, ColumnCount 3) give toColumn 4. With
                            // the active cell at (TotalRowIndex, 4), 10 columns and no frozen
                            // columns, toColumn becomes 5, so 2 rows by 4 columns starting at
                            // column 2.
                            range = new CellRange(view.TotalRowIndex - 1, view.DataRange.Column, 2, (toColumn - view.DataRange.Column) + 1);
                        }
                        else
                        {
                            // When the total row is hidden, two rows starting at LastRowIndex are
                            // repainted across the table's columns.
                            range = new CellRange(view.LastRowIndex, view.DataRange.Column, 2, view.DataRange.ColumnCount);
                        }
                        break;
                    }
                case "FirstColumn":
                    range = new CellRange(view.DataRange.Row, view.DataRange.Column, view.DataRange.RowCount, 1);
                    break;
                case "LastColumn":
                    range = new CellRange(view.DataRange.Row, view.DataRange.Column + view.DataRange.ColumnCount - 1, view.DataRange.RowCount, 1);
                    break;
            }
            // Only changes to the sheet currently cached as displayed are repainted. Events from
            // other sheets are ignored.
            if (this.cachedSheetView != null && this.cachedSheetView == sheet && range != null)
            {
                InvalidateCells(range.Row, range.Column, range.RowCount, range.ColumnCount);
            }
        }

        /// <summary>
        /// Disposes each non-null horizontal scroll bar but leaves the collection and its entries
        /// in place.
        /// </summary>
        private void DisposeHorizontalScrollBars()
        {
            if (horizontalScrollBars != null)
            {
                foreach (SpreadHScrollBar scrollBar in horizontalScrollBars)
                {
                    if (scrollBar != null)
                        scrollBar.Dispose();
                }
            }
        }
        /// <summary>
        /// Applies the same null-skipping disposal to the vertical scroll bars, reached through the
        /// VerticalScrollBars property rather than a field.
        /// </summary>
        private void DisposeVerticalScrollBars()
        {
            if (VerticalScrollBars != null)
            {
                foreach (SpreadVScrollBar scrollBar in VerticalScrollBars)
                {
                    if (scrollBar != null)
                        scrollBar.Dispose();
                }
            }
        }

        #endregion
    }




}
