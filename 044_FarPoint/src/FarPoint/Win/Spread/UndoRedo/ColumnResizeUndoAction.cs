/*
 * Sets new widths on column ranges of the sheet or of the row header, and restores the earlier
 * state on undo. PerformUndoAction first calls SaveUndoState, which stores, for each range, every
 * column's width, its visibility and whether a size was explicitly set. Owner.m_hp can then stop
 * the change; otherwise the widths are applied and ColumnWidthChanged is raised. The sizes array
 * holds either one width for every column or one width per column in range order. Undo writes back
 * visibility and widths, resets sizes that were not set before, and may restore the viewport's
 * left column.
 */
using System;
using System.Collections;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Localization;

namespace FarPoint.Win.Spread.UndoRedo
{

    /// <summary>
    /// Represents the undo/redo action for column width change.
    /// </summary>
    /// <seealso cref="UndoAction"/>
    public class ColumnResizeUndoAction : UndoAction
    {
#pragma warning disable 0169, 0414, 0649
        protected SheetView sheetView;
        /// <summary>
        /// Each extents entry covers FirstColumn through LastColumn inclusive. The saved arrays for
        /// entry i are indexed by column minus FirstColumn.
        /// </summary>
        protected ColumnWidthChangeExtents[] columns;
        protected bool rowHeader;
        /// <summary>
        /// oldsizes, _visbles and sizeSetFlags hold one array per extents entry: int widths, bool
        /// visibility flags and bool size-set flags. A saved width of -2 marks a column outside the
        /// sheet.
        /// </summary>
        protected object[] oldsizes;
        protected object[] _visbles;
        object[] sizeSetFlags;
        /// <summary>
        /// Writing size replaces sizes with a one-element array, which PerformUndoAction applies as
        /// one width to all columns. Reading size returns the first width.
        /// </summary>
        protected int size { set { this.sizes = new int[] { value }; }
                             get { return this.sizes[0]; } }
        int[] sizes;
        /// <summary>
        /// leftColumn stays -1 unless SaveUndoState records the viewport, and in that case Undo
        /// leaves the viewport alone.
        /// </summary>
        int leftColumn = -1;
        int activeRowPane;
        SpreadView ownerView;
#pragma warning restore 0169, 0414, 0649
        /// <summary>
        /// Overloads. Initializes a new instance of the ColumnResizeUndoAction class.
        /// </summary>
        /// <param name="sheetView">SheetView instance that owns the range of columns to be undoable.</param>
        /// <param name="columns">An array that contains the range of columns to be undoable.</param>
        /// <param name="size">The width of the columns.</param>
        /// <param name="rowHeader">Value indicating whether the range of columns belongs to the row header. </param>
        public ColumnResizeUndoAction(SheetView sheetView, ColumnWidthChangeExtents[] columns, int size, bool rowHeader) : base(true)
        {
            this.sheetView = sheetView;
            this.columns = columns;
            this.size = size;
            this.rowHeader = rowHeader;
        }

        /// <summary>
        /// Here sizes is read one entry per column, in order across all extents.
        /// </summary>
        internal ColumnResizeUndoAction(SheetView sheetView, ColumnWidthChangeExtents[] columns, int[] sizes, bool rowHeader) : base(true)
        {
            this.sheetView = sheetView;
            this.columns = columns;
            this.sizes = sizes;
            this.rowHeader = rowHeader;
        }

        /// <summary>
        /// Overwrites the snapshot each time it runs, so it reflects the state just before each
        /// apply. It returns false only when sheetView or columns is null.
        /// </summary>
        protected override bool SaveUndoState()
        {
            bool flag = false;
            object[] array = null;
            object[] array2 = null;
            object[] array3 = null;
            if (sheetView != null && columns != null)
            {
                // num bounds the valid column indices: the row header column count for row header
                // actions, otherwise the sheet column count.
                int num = rowHeader ? sheetView.RowHeaderColumnCount : sheetView.ColumnCount;
                array = new object[columns.Length];
                array2 = new object[columns.Length];
                array3 = new object[columns.Length];
                var t = this.sheetView.GetFirstOwner();
                // Row header widths fall back to the active skin's default row header column
                // width, or to -1 when there is no owner.
                int num2 = t == null ? -1
                    : t.ActiveSkin.DefaultRowHeaderColumnWidth;
                for (int i = 0; i < columns.Length; i++)
                {
                    ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                    // With FirstColumn 3 and LastColumn 5, each array gets length 3, and column 4
                    // is stored at index 1.
                    array[i] = new int[columnWidthChangeExtents.LastColumn - columnWidthChangeExtents.FirstColumn + 1];
                    array2[i] = new bool[columnWidthChangeExtents.LastColumn - columnWidthChangeExtents.FirstColumn + 1];
                    array3[i] = new bool[columnWidthChangeExtents.LastColumn - columnWidthChangeExtents.FirstColumn + 1];
                    for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                    {
                        if (0 <= j && j < num)
                        {
                            // check whether the size of the column already has been set
                            bool flag2 = rowHeader ? sheetView.RowHeaderColumnAxisModel.IsPropertySet(j, SheetAxisProperty.Size) : sheetView.ColumnAxisModel.IsPropertySet(j, SheetAxisProperty.Size);
                            ((bool[])array2[i])[j - columnWidthChangeExtents.FirstColumn] = flag2;
                            ((int[])array[i])[j - columnWidthChangeExtents.FirstColumn] = rowHeader ? sheetView.GetAxisSizeOrDefault(j, num2) : sheetView.GetColumnWidth(j);
                            ((bool[])array3[i])[j - columnWidthChangeExtents.FirstColumn] = rowHeader ? sheetView.RowHeaderColumnAxisModel.GetVisible(j) : sheetView.GetColumnVisible(j);
                        }
                        else
                        {
                            ((int[])array[i])[j - columnWidthChangeExtents.FirstColumn] = -2;
                        }
                    }
                }
                flag = true;
                // The viewport's left column is recorded only when the sheet has viewport info and
                // ownerView is set.
                if (sheetView.ViewportInfo != null && this.ownerView != null)
                {
                    this.activeRowPane = sheetView.ViewportInfo.ActiveRowPane;
                    this.leftColumn = this.ownerView.GetViewportLeftColumn(this.activeRowPane);
                }
            }
            this.oldsizes = array;
            this.sizeSetFlags = array2;
            this._visbles = array3;
            return flag;
        }

        /// <summary>
        /// Returns true when at least one column's width or visibility changed.
        /// </summary>
        public override bool PerformUndoAction(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            bool result = false;
            if (SaveUndoState() && sheetView != null && columns != null)
            {
                int num = rowHeader ? sheetView.RowHeaderColumnCount : sheetView.ColumnCount;
                ArrayList arrayList = new ArrayList();

                if (spreadView != null)
                {
                    spreadView.Owner.SuspendLayout();
                    // With one width, m_hp is called once for all extents; with several widths, it
                    // is called once per column with that column's width. A true result resumes
                    // layout and cancels with false.
                    if (this.sizes.Length == 1)
                    {
                        if (spreadView.Owner.m_hp(spreadView, new ArrayList(columns), size, rowHeader))
                        {
                            spreadView.Owner.ResumeLayout();
                            return false;
                        }
                    }
                    else
                    {
                        for (int m = 0, i = 0; i < columns.Length; i++)
                        {
                            ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                            for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                            {
                                ArrayList colToResize = new ArrayList();
                                colToResize.Add(j);
                                if (spreadView.Owner.m_hp(spreadView, colToResize, this.sizes[m++], rowHeader))
                                {
                                    spreadView.Owner.ResumeLayout();
                                    return false;
                                }
                            }
                        }
                    }
                }

                // spreadView may be null here, in which case flattened styles and the enhanced
                // zero-resize mode are treated as off.
                var flatten = spreadView != null && ((GrapeCity.Spreadsheet.Styles)spreadView.Owner.AsWorkbook().Styles).IsFlattenStyles;
                var enhanced = spreadView != null && spreadView.Owner.ResizeZeroIndicator == ResizeZeroIndicator.Enhanced;
                var t = spreadView == null ? -1 : spreadView.Owner.ActiveSkin.DefaultRowHeaderColumnWidth;
                // s walks the flattened sizes. Extents 2-3 and 7-7 with sizes {80, 90, 100} give
                // column 2 width 80, column 3 width 90 and column 7 width 100.
                var s = 0;
                for (int i = 0; i < columns.Length; i++)
                {
                    ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                    bool flag = false;
                    for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                    {
                        int n = this.sizes.Length == 1 ? this.sizes[0] : this.sizes[s++];
                        if (0 <= j && j < num)
                        {
                            // For a row header column that is sizeable, or when designer behavior
                            // is on, the axis size is set if it differs, and the loop moves to the
                            // next column.
                            if (rowHeader)
                            {
                                if ((sheetView.GetRowHeaderSizeable(j) || sheetView.RalraNo.HasDesignerBehavior) && n != sheetView.GetAxisSizeOrDefault(j, t))
                                {
                                    sheetView.SetAxisSize(j, n);
                                    flag = true;
                                    continue;
                                }
                            }

                            if (sheetView.GetColumnSizeable(j) || sheetView.RalraNo.HasDesignerBehavior)
                            {
                                // A column whose width already matches is still handled when
                                // flattened styles are on and the column is hidden.
                                if (n != sheetView.GetColumnWidth(j) || (flatten && !sheetView.GetColumnVisible(j)))
                                {
                                    // With flattened styles and the enhanced zero indicator, width
                                    // 0 hides the column and leaves its width unchanged. Any other
                                    // width is set and the column is shown.
                                    if (flatten && enhanced)
                                    {
                                        if (n == 0)
                                        {
                                            sheetView.SetColumnVisible(j, false);
                                        }
                                        else
                                        {
                                            sheetView.SetColumnWidth(j, n);
                                            sheetView.SetColumnVisible(j, true);
                                        }
                                    }
                                    else
                                    {
                                        // Otherwise a collapsed range group over the column is
                                        // expanded before the width is set.
                                        if (sheetView.RangeGroupModel.IsCollapsed(j, false))
                                        {
                                            sheetView.RangeGroupModel.Expands(j, false, true);
                                        }
                                        sheetView.SetColumnWidth(j, n);
                                    }
                                    flag = true;
                                }
                            }
                        }
                    }
                    // Only extents with at least one change are passed to ColumnWidthChanged.
                    if (flag)
                    {
                        result = true;
                        arrayList.Add(columnWidthChangeExtents);
                    }
                }

                if (result && spreadView != null)
                {
                    spreadView.Owner.RaiseColumnWidthChanged(spreadView, arrayList, rowHeader);
                }
                if (spreadView != null)
                {
                    spreadView.Owner.ResumeLayout(true);
                }
                // For row header changes with a drawing container, DrawingContainer.m_ba is called
                // after layout resumes.
                if (result && rowHeader && sheetView.DrawingContainer != null)
                {
                    sheetView.DrawingContainer.m_ba();
                }
            }
            return result;
        }

        /// <summary>
        /// Restores each in-sheet column's saved visibility and width, skipping columns marked -2.
        /// Columns that had no explicit size get their Size property reset, so it is unset again as
        /// before. Returns true when any width was restored or reset.
        /// </summary>
        public override bool Undo(object sender)
        {
            SpreadView spreadView = sender as SpreadView;
            bool result = false;
            if (sheetView != null && columns != null)
            {
                int num = rowHeader ? sheetView.RowHeaderColumnCount : sheetView.ColumnCount;
                if (spreadView != null)
                {
                    spreadView.Owner.SuspendLayout();
                    // m_hp is called once for all extents with the first saved width, and a true
                    // result cancels the undo.
                    if (spreadView.Owner.m_hp(spreadView, new ArrayList(columns), ((int[])oldsizes[0])[0], rowHeader))
                    {
                        spreadView.Owner.ResumeLayout();
                        return false;
                    }
                }
                int num2;
                object[] sizeSet = this.sizeSetFlags;
                object[] array = this._visbles;
                for (int i = 0; i < columns.Length; i++)
                {
                    ColumnWidthChangeExtents columnWidthChangeExtents = columns[i];
                    for (int j = columnWidthChangeExtents.FirstColumn; j <= columnWidthChangeExtents.LastColumn; j++)
                    {
                        num2 = ((int[])oldsizes[i])[j - columnWidthChangeExtents.FirstColumn];
                        if (0 <= j && j < num && num2 != -2)
                        {
                            bool flag = ((bool[])array[i])[j - columnWidthChangeExtents.FirstColumn];
                            if (rowHeader)
                            {
                                // Visibility is restored before the width for every in-sheet
                                // column, whether or not the column is sizeable.
                                sheetView.RowHeaderColumnAxisModel.SetVisible(j, flag);
                            }
                            else
                            {
                                sheetView.SetColumnVisible(j, flag);
                            }
                            if (rowHeader && (sheetView.GetRowHeaderSizeable(j) || sheetView.RalraNo.HasDesignerBehavior))
                            {
                                sheetView.SetAxisSize(j, num2);
                                result = true;
                            }
                            else if (sheetView.GetColumnSizeable(j))
                            {
                                sheetView.SetColumnWidth(j, num2);
                                result = true;
                            }
                            bool flag2 = ((bool[])sizeSet[i])[j - columnWidthChangeExtents.FirstColumn];
                            if (!flag2)
                            {
                                if (rowHeader)
                                {
                                    if (sheetView.GetRowHeaderSizeable(j) || sheetView.RalraNo.HasDesignerBehavior)
                                    {
                                        sheetView.RowHeaderColumnAxisModel.ResetProperty(j, SheetAxisProperty.Size);
                                        result = true;
                                        continue;
                                    }
                                }
                                if (sheetView.GetColumnSizeable(j))
                                {
                                    sheetView.ColumnAxisModel.ResetProperty(j, SheetAxisProperty.Size);
                                    result = true;
                                }
                            }
                        }
                    }
                }
                if (result && spreadView != null)
                {
                    // The left column is put back only when it was recorded and differs from the
                    // current one.
                    if (this.activeRowPane != -1 && this.leftColumn != -1 && sheetView.ViewportInfo != null
                        && this.leftColumn != spreadView.GetViewportLeftColumn(this.activeRowPane))
                    {
                        spreadView.SetViewportLeftColumn(this.activeRowPane, this.leftColumn, false);
                    }
                    // ColumnWidthChanged is raised with all extents, not only the changed ones.
                    spreadView.Owner.RaiseColumnWidthChanged(spreadView, new ArrayList(columns), rowHeader);
                }
                if (spreadView != null)
                {
                    spreadView.Owner.ResumeLayout(true);
                }
                if (result && rowHeader && sheetView.DrawingContainer != null)
                {
                    sheetView.DrawingContainer.m_ba();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns false for every view.
        /// </summary>
        internal override bool IsEnabledForView(SpreadView view)
        {
            return false;
        }

        /// <summary>
        /// Returns a String that represents the current Object (Read Only). 
        /// </summary>
        /// <returns>A String that represents the current Object (Read Only).</returns>
        public override string ToString()
        {
            // The description is a localized resource string.
            return Localizer.ResourceStrings.GetLocalizedText("Action.Description.ColumnWidth");
        }


    }

}
