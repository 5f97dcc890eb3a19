/*
 * Records a width change for one or more column spans, of either sheet columns or row header
 * columns, and applies or reverts it. PerformUndoAction first calls SaveUndoState to capture each
 * column's current width, whether its size was explicitly set, and its visibility. It then raises
 * the cancellable ColumnWidthChanging event, applies the new widths and raises ColumnWidthChanged
 * for the spans that changed. Undo writes the captured widths and visibility back and resets sizes
 * that were not explicitly set before. New widths come either as one value for every column or as
 * one value per column, in span order.
 */
namespace FarPoint.Win.Spread.UndoRedo
{
    public class ColumnResizeUndoAction : UndoAction 
    {  
        protected SheetView sheetView;
        protected ColumnWidthChangeExtents[] columns;
        /// <summary>
        /// Reading size gives the first new width. Setting it replaces newSizes with a one-element
        /// array, which later code treats as one width for every column.
        /// </summary>
        protected int size { get { return this.newSizes[0]; } set { this.newSizes = new int[] { value }; } }
        protected bool rowHeader;
        /// <summary>
        /// One int[] per span, indexed by column minus the span's first column; -2 marks a column
        /// that was outside the sheet at capture time.
        /// </summary>
        protected object[] oldsizes;
        /// <summary>
        /// One bool[] per span holding each column's visibility before the change.
        /// </summary>
        protected object[] _visbles;
        /// <summary>
        /// One bool[] per span telling whether each column's size was explicitly set before the
        /// change, so Undo can reset the others.
        /// </summary>
        private object[] sizeOverrides;
        /// <summary>
        /// Either one width for all columns, or one per column across all spans, counting columns
        /// that lie outside the sheet.
        /// </summary>
        private int[] newSizes;

        /// <summary>
        /// The sizes array must list one width for each column of each span, in order.
        /// </summary>
        internal ColumnResizeUndoAction(SheetView sheetView, ColumnWidthChangeExtents[] columns, int[] sizes, bool rowHeader)
            : base(true)
        {
            this.sheetView = sheetView;
            this.columns = columns;
            this.newSizes = sizes;
            this.rowHeader = rowHeader;
        }     
        /// <summary>
        /// -1 means no scroll position was captured, and Undo then leaves the viewport alone.
        /// </summary>
        int oldLeftColumn = -1;
        int activeRowPane;
        SpreadView ownerView;

        public ColumnResizeUndoAction(SheetView sheetView, ColumnWidthChangeExtents[] columns, int size, bool rowHeader)
            :
            base(true)
        {
            this.sheetView = sheetView;
            this.columns = columns;
            this.size = size;
            this.rowHeader = rowHeader;
        }

        /// <summary>
        /// Captures the pre-change state of every column in every span, and runs at each
        /// PerformUndoAction so a redo records the state it replaces. For a span of columns 3 to 5,
        /// each array has length 3 and column 4 sits at index 1. Returns false only when sheetView
        /// or columns is null.
        /// </summary>
        protected override bool SaveUndoState()
        {
            bool ok = false;
            object[] sizes = null;
            object[] overflags = null;
            object[] visibles = null;

            if (sheetView != null && columns != null)
            {
                int columnCount = rowHeader ? sheetView.RowHeaderColumnCount : sheetView.ColumnCount;
                sizes = new object[columns.Length];
                overflags = new object[columns.Length];
                visibles = new object[columns.Length];

                RalraNo spread = sheetView.GetFirstOwnerSpread();
                // Row header widths fall back to the skin default, or to -1 when there is no owner
                // spread.
                int headerdefault = spread == null ? -1 : spread.ActiveSkin.DefaultRowHeaderColumnWidth;
                for (int i = 0; i < columns.Length; i++)
                {
                    ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                    sizes[i] = new int[(columnWidthChangeExtents.LastColumn - columnWidthChangeExtents.FirstColumn) + 1];
                    overflags[i] = new bool[(columnWidthChangeExtents.LastColumn - columnWidthChangeExtents.FirstColumn) + 1];
                    visibles[i] = new bool[(columnWidthChangeExtents.LastColumn - columnWidthChangeExtents.FirstColumn) + 1];
                    for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                    {
                        // Out-of-range columns keep false flags and a -2 width, which Undo skips.
                        if ((0 <= j) && (j < columnCount))
                        {
                            bool flag2 = rowHeader ? sheetView.RowHeaderColumnAxisModel.IsPropertySet(j, FarPoint.Win.Spread.Model.SheetAxisProperty.Size) : sheetView.ColumnAxisModel.IsPropertySet(j, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                            ((bool[])overflags[i])[j - columnWidthChangeExtents.FirstColumn] = flag2;
                            ((int[])sizes[i])[j - columnWidthChangeExtents.FirstColumn] = rowHeader ? sheetView.GetRowHeaderColumnWidthOrDefault(j, headerdefault) : sheetView.GetColumnWidth(j);
                            ((bool[])visibles[i])[j - columnWidthChangeExtents.FirstColumn] = rowHeader ? sheetView.RowHeaderColumnAxisModel.GetVisible(j) : sheetView.GetColumnVisible(j);
                        }
                        else
                            ((int[])sizes[i])[j - columnWidthChangeExtents.FirstColumn] = -2;
                    }
                }
                ok = true;
                // The viewport's left column is recorded only when viewport info and ownerView are
                // both present.
                if (sheetView.ViewportInfo != null && this.ownerView != null)
                {
                    activeRowPane = sheetView.ViewportInfo.ActiveRowPane;
                    this.oldLeftColumn = this.ownerView.GetViewportLeftColumn(activeRowPane);
                }
            }

            oldsizes = sizes;
            sizeOverrides = overflags;
            _visbles = visibles;

            return ok;
        }

        /// <summary>
        /// Applies the new widths and returns true when at least one column changed. A cancelled
        /// Changing event returns false with nothing applied.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView spread = sender as SpreadView;
            bool changed = false;
            if (SaveUndoState() && sheetView != null && columns != null)
            {
                int columnCount = rowHeader ? sheetView.RowHeaderColumnCount : sheetView.ColumnCount;
                System.Collections.ArrayList colsChanged = new System.Collections.ArrayList();
                if (spread != null)
                {
                    spread.Owner.SuspendLayout();
                    // A single width raises one Changing event for all spans, while per-column
                    // widths raise one event per column carrying that column's width.
                    if (this.newSizes.Length == 1)
                    {
                        if (spread.Owner.RaiseColumnWidthChanging(spread, new System.Collections.ArrayList(columns), size, rowHeader))
                        {
                            // Layout is resumed before each early return, so a cancel does not
                            // leave it suspended.
                            spread.Owner.ResumeLayout();
                            return false;
                        }
                    }
                    else
                    {
                        int n = 0;
                        for (int i = 0; i < columns.Length; i++)
                        {
                            ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                            for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                            {
                                var al = new System.Collections.ArrayList();
                                al.Add(j);
                                if (spread.Owner.RaiseColumnWidthChanging(spread, al, this.newSizes[n++], rowHeader))
                                {
                                    spread.Owner.ResumeLayout();
                                    return false;
                                }
                            }
                        }
                    }
                }

                bool flattenStyle = spread != null && spread.Owner.AsWorkbook().Styles.IsFlattenStyles;
                var enhancedZeroIndicator = spread != null && spread.Owner.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced;
                int headerdefault = spread == null ? -1 : spread.Owner.ActiveSkin.DefaultRowHeaderColumnWidth;
                int index = 0;
                for (int i = 0; i < columns.Length; i++)
                {
                    ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                    bool colchanged = false;
                    for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                    {
                        // index advances for every column, in range or not, so it stays aligned
                        // with the per-column list. For example, spans 3 to 4 and 7 to 7 with
                        // widths 50, 60 and 70 give column 3 width 50, column 4 width 60 and
                        // column 7 width 70.
                        var currentColWidth = (this.newSizes.Length == 1) ? this.newSizes[0] : this.newSizes[index++];
                        if ((0 <= j) && (j < columnCount))
                        {
                            // A row header column changes only when it is resizable or designer
                            // mode is on, and the new width differs from its current or default
                            // width.
                            if (rowHeader == true && (sheetView.GetRowHeaderColumnResizable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled)
                                && currentColWidth != sheetView.GetRowHeaderColumnWidthOrDefault(j, headerdefault))
                            {
                                sheetView.SetHeaderSize(j, currentColWidth);
                                colchanged = true;
                            }
                            else if (sheetView.GetColumnSizeable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled)
                            {
                                // With flattened styles, a hidden column counts as changed even
                                // when the width is the same.
                                if (currentColWidth != sheetView.GetColumnWidth(j)
                                    || (flattenStyle && !sheetView.GetColumnVisible(j))) // if it's hidden
                                {
                                    // Under flattened styles with the enhanced zero indicator,
                                    // width 0 hides the column instead of storing 0, and any other
                                    // width is set and the column shown.
                                    if (flattenStyle && enhancedZeroIndicator)
                                    {
                                        if (currentColWidth == 0)
                                        {
                                            sheetView.SetColumnVisible(j, false);
                                        }
                                        else
                                        {
                                            sheetView.SetColumnWidth(j, currentColWidth);
                                            sheetView.SetColumnVisible(j, true);
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise, a column inside a collapsed group has its
                                        // group expanded before the width is set.
                                        if (sheetView.RangeGroupModel.IsCollapsed(j, false))
                                            sheetView.RangeGroupModel.Expands(j, false, true);
                                        sheetView.SetColumnWidth(j, currentColWidth);
                                    }
                                    colchanged = true;
                                }
                            }
                        }
                    }
                    // Only spans with at least one changed column are reported in
                    // ColumnWidthChanged.
                    if (colchanged)
                    {
                        changed = true;
                        colsChanged.Add(columnWidthChangeExtents);                        
                    }
                }
                if (changed && spread != null)
                {
                    spread.Owner.RaiseColumnWidthChanged(spread, colsChanged, rowHeader);
                }
                if (spread != null)
                    spread.Owner.ResumeLayout(true);
                if (changed && rowHeader && sheetView.DrawingContainer != null)
                {
                    sheetView.DrawingContainer.RestoreAllShapeAnchors();
                }
            }
            return changed;
        }

        /// <summary>
        /// Reverts to the captured state and returns true when any column was written. The Changing
        /// event receives the first captured width of the first span as its size.
        /// </summary>
        public override bool Undo(object sender)
        {
            SpreadView spread = sender as SpreadView;
            bool changed = false;
            if (sheetView != null && columns != null)
            {
                int columnCount = rowHeader ? sheetView.RowHeaderColumnCount : sheetView.ColumnCount;
                if (spread != null)
                {
                    spread.Owner.SuspendLayout();
                    if (spread.Owner.RaiseColumnWidthChanging(spread, new System.Collections.ArrayList(columns), ((int[])oldsizes[0])[0], rowHeader))
                    {
                        spread.Owner.ResumeLayout();
                        return false;
                    }
                }

                object[] oldOverrides = this.sizeOverrides;
                // nowOverrides holds the captured visibility arrays, and oldOverrides the
                // explicit-size flags.
                object[] nowOverrides = this._visbles;
                for (int i = 0; i < columns.Length; i++)
                {
                    ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                    for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                    {
                        var x = ((int[])oldsizes[i])[j - columnWidthChangeExtents.FirstColumn];

                        if ((0 <= j) && (j < columnCount) && (x != -2))
                        {
                            var V = ((bool[])nowOverrides[i])[j - columnWidthChangeExtents.FirstColumn];
                            // Visibility is restored before the width.
                            if (rowHeader == true) sheetView.RowHeaderColumnAxisModel.SetVisible(j, V);
                            else sheetView.SetColumnVisible(j, V);

                            if (rowHeader == true && (sheetView.GetRowHeaderColumnResizable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled))
                            {
                                sheetView.SetHeaderSize(j, x);
                                changed = true;
                            }
                            else if (sheetView.GetColumnSizeable(j))
                            {
                                sheetView.SetColumnWidth(j, x);
                                changed = true;
                            }

                            // A size that was not explicitly set before is reset after the width
                            // is written, so the column does not keep the captured value as an
                            // explicit setting.
                            var n = ((bool[])oldOverrides[i])[j - columnWidthChangeExtents.FirstColumn];
                            if (!n)
                            {
                                if (rowHeader == true && (sheetView.GetRowHeaderColumnResizable(j) || sheetView.RalraNo.IsDesignerBehaviorEnabled))
                                {
                                    sheetView.RowHeaderColumnAxisModel.ResetProperty(j, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                    changed = true;
                                }
                                else if (sheetView.GetColumnSizeable(j))
                                {
                                    sheetView.ColumnAxisModel.ResetProperty(j, FarPoint.Win.Spread.Model.SheetAxisProperty.Size);
                                    changed = true;
                                }
                            }
                        }
                    }
                }

                if (changed && spread != null)
                {
                    // The left column is scrolled back only when one was captured and it differs
                    // from the current one.
                    if (this.activeRowPane != -1 && this.oldLeftColumn != -1 && sheetView.ViewportInfo != null && this.oldLeftColumn != spread.GetViewportLeftColumn(this.activeRowPane))
                    {
                        spread.SetViewportLeftColumn(this.activeRowPane, this.oldLeftColumn, false);
                    }
                    // Unlike PerformUndoAction, this reports every span as changed, not only those
                    // that changed.
                    spread.Owner.RaiseColumnWidthChanged(spread, new System.Collections.ArrayList(columns), rowHeader);
                }
                if (spread != null)
                    spread.Owner.ResumeLayout(true);
                if (changed && rowHeader && sheetView.DrawingContainer != null)
                {
                    sheetView.DrawingContainer.RestoreAllShapeAnchors();
                }
            }
            return changed;
        }

        internal override bool CanPerformInView(SpreadView spread)
        {
            return false;
        }

        public override string ToString()
        {
            return GrapeCity.Spreadsheet.Localization.Localizer.ResourceStrings.GetLocalizedText("Action.Description.ColumnWidth", null);
        }
    }
}
