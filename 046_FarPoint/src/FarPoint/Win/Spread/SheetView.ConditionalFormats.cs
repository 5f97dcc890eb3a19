/*
 * Applies auto-filter choices to a column of the sheet and refreshes every view that hosts it. It
 * also offers visible-cell searches, conditional-format accessors and a switch for formula
 * parsing. FilterColumn turns a filter text into a filter on the auto-filter adapter and lets each
 * distinct owner respond before and after the change. It then re-lays out the views, restores the
 * active cell and raises AutoFilteredColumn through a lock-free handler field. Most
 * conditional-format methods convert view coordinates to model coordinates, forward to the style
 * model when it implements the matching interface, and then check the condition by parsing it
 * through the data model; the range forms repeat the single-cell forms cell by cell. Formula
 * parsing is suspended when a site in design mode is assigned.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.CalcEngine;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using System.Threading;

    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Applies filterText to one view column of autoFilter and refreshes the display. With
        /// filterKind -1, unknown text can become a user-specified item; with filterKind 0, the
        /// all-items text clears the column. An itemIndex other than -1 leads to the column's last
        /// filter entry being removed, and limitToColumn restricts ApplyAutoFilterChanges to this
        /// column.
        /// </summary>
        internal void FilterColumn(AutoFilterAdapter autoFilter, int column, string filterText, int filterKind, bool resetScroll, bool limitToColumn, bool includeAllItems = false, int itemIndex = -1, bool removeLastFilter = false)
        {
            // A null adapter or a move in progress ends the call with no effect.
            if ((autoFilter == null) || this.isMoveInProgress)
            {
                return;
            }
            // Each view starts a drag-fill state first. If any view reports IgnorePosChange, the
            // call stops there, and the views before it have already had BeginDragFill called.
            foreach (SpreadView view in this.spreadViews)
            {
                view.BeginDragFill(false, true);
                if (view.IgnorePosChange)
                {
                    return;
                }
            }
            // The auto-filter is indexed by model column minus the filter range's first column, so
            // the view column is mapped to a model column first; -1 means no model column.
            int modelColumn = this.GetModelColumnFromViewColumn(column);
            // filterItems holds the choices listed for this column, and the test below checks
            // filterText against it.
            System.Collections.ArrayList filterItems = this.GetFilterItems(autoFilter, column, includeAllItems, true);
            DefaultRowFilter defaultFilter = autoFilter.GetRowFilter();
            // The text counts as unknown when it is not in that list and is not a usable blanks or
            // non-blanks choice. That is, the model column is -1, the text is neither special
            // text, or it is the blanks (non-blanks) text while the column has no blank
            // (non-blank) item.
            if (((filterItems == null) || (filterItems.IndexOf(filterText) == -1)) && ((((modelColumn == -1) || ((string.Compare(filterText, autoFilter.BlanksText) != 0) && (string.Compare(filterText, autoFilter.NonBlanksText) != 0))) || ((filterText == autoFilter.BlanksText) && !this.HasBlankFilterItem(modelColumn))) || ((filterText == autoFilter.NonBlanksText) && !this.HasNonBlankFilterItem(modelColumn))))
            {
                // An unknown text becomes a user-specified item only for a default filter whose
                // FirstRowIndex is -1 and only when filterKind is -1. Any other unknown text is
                // replaced by the all-items text, which clears the column when filterKind is 0.
                if ((defaultFilter != null) && (defaultFilter.FirstRowIndex == -1) && (filterKind == -1))
                {
                    FilterColumnDefinition columnDefinition = defaultFilter.GetFilterColumnDefinition(column);
                    if (columnDefinition != null)
                    {
                        // The new item keeps its list position rather than going to the top, and
                        // filterText stays unchanged so it is used to build the filter below.
                        UserSpecifiedFilterItem userItem = new UserSpecifiedFilterItem(this, filterText)
                        {
                            DisplayAtTopOfList = false
                        };
                        columnDefinition.Filters.Add(userItem);
                    }
                }
                else
                {
                    filterText = autoFilter.AllText;
                }
            }
            // Every remaining step, including events, redrawing and handler re-attachment, runs
            // only for a view column inside 0..ColumnCount-1.
            if ((0 <= column) && (column < this.ColumnCount))
            {
                // Each RalraNo owner is collected only once, even when it hosts several views of
                // this sheet. This keeps the owner's filtering and filtered events to one per
                // call.
                System.Collections.ArrayList owners = new System.Collections.ArrayList();
                bool filteringProceeded = false;
                GrapeCity.Spreadsheet.Reference range;
                // owners is filled in this loop, and an owner is added only after its filtering
                // event has returned false or was not raised.
                foreach (SpreadView ownerView in this.spreadViews)
                {
                    if ((ownerView.Owner != null) && !owners.Contains(ownerView.Owner))
                    {
                        // Events are raised only when the adapter's filter is this sheet's
                        // RowFilter, so a separate auto-filter changes rows without
                        // AutoFilteringColumn or AutoFilteredColumn.
                        if ((defaultFilter != null) && (defaultFilter == this.RowFilter))
                        {
                            // A true result from the owner stops the call. When itemIndex is set,
                            // that entry is swapped to the end of the column's filter; then, for
                            // itemIndex or removeLastFilter, the last entry is removed. The method
                            // returns before any filter is applied or handlers are detached, and
                            // owners after this one are not asked.
                            if (ownerView.Owner.RaiseAutoFilteringColumn(this, column, filterText))
                            {
                                range = autoFilter.Range;
                                AutoFilterColumn filterColumn = autoFilter[modelColumn - range.Column];
                                // columnPosition is the column's place in the adapter's list of
                                // filtered columns, found from the range-relative index.
                                // RemoveFilterInternal takes it along with the column's own index.
                                int columnPosition = autoFilter.BinarySeachAutoFilterColumnInternal(modelColumn - range.Column);
                                if (itemIndex != -1)
                                {
                                    autoFilter.SwapWithLastItem(itemIndex, filterColumn.ColumnIndex);
                                }
                                if (removeLastFilter || (itemIndex != -1))
                                {
                                    int filterLength = autoFilter.GetFilterLength(filterColumn.ColumnIndex);
                                    if (filterLength > 0)
                                    {
                                        // filterLength - 1 is the index of the last entry: with
                                        // length 3, the entry at index 2 is removed.
                                        autoFilter.RemoveFilterInternal(columnPosition, filterColumn.ColumnIndex, filterLength - 1);
                                    }
                                }
                                return;
                            }
                            // Set only for the sheet's own RowFilter, and only when an owner let
                            // filtering go on.
                            filteringProceeded = true;
                        }
                        owners.Add(ownerView.Owner);
                    }
                }
                // When filtering went on and itemIndex was given, the column's last filter entry
                // is removed here, without the swap done on the stopping path.
                if (filteringProceeded && (itemIndex != -1))
                {
                    range = autoFilter.Range;
                    AutoFilterColumn swappedColumn = autoFilter[modelColumn - range.Column];
                    int swappedPosition = autoFilter.BinarySeachAutoFilterColumnInternal(modelColumn - range.Column);
                    int swappedLength = autoFilter.GetFilterLength(swappedColumn.ColumnIndex);
                    if (swappedLength > 0)
                    {
                        autoFilter.RemoveFilterInternal(swappedPosition, swappedColumn.ColumnIndex, swappedLength - 1);
                    }
                }
                // BeginUpdate is matched by EndUpdate after the viewports are updated. The filter,
                // layout and active-cell changes in between are therefore redrawn together.
                this.DrawingContainer.BeginUpdate();
                if (defaultFilter != null)
                {
                    // The default filter's handlers stay detached while the adapter changes and
                    // are re-attached at the end of this block.
                    defaultFilter.DetachEventHandlers();
                }
                bool columnCleared = false;
                // Clearing happens only for the all-items text with filterKind 0, and only on a
                // column that currently has a filter; otherwise a filter is built from the text
                // below.
                if (filterText.Equals(autoFilter.AllText) && (filterKind == 0))
                {
                    range = autoFilter.Range;
                    // Columns are addressed relative to the filter range: with a range starting at
                    // column 2, model column 5 is index 3.
                    if (autoFilter.IsColumnFiltered(modelColumn - range.Column))
                    {
                        // isSeparateFilter is true when the adapter is not the worksheet's own
                        // AutoFilter, and it is passed on to Clear.
                        bool isSeparateFilter = autoFilter != this.worksheet.AutoFilter;
                        autoFilter.Clear(modelColumn - range.Column, isSeparateFilter, true, false);
                        columnCleared = true;
                    }
                }
                if (!columnCleared)
                {
                    // CreateFilter may return null. In that case no active filter is set, but the
                    // changes are still applied and the views still refreshed.
                    GrapeCity.Spreadsheet.Filter filter = autoFilter.CreateFilter(modelColumn, filterText);
                    if (filter != null)
                    {
                        range = autoFilter.Range;
                        autoFilter.SetActiveFilter(modelColumn - range.Column, filter, false);
                    }
                }
                // Passing -1 applies the changes without limiting them to one column; otherwise
                // only the given view column is passed.
                this.ApplyAutoFilterChanges(autoFilter, true, false, limitToColumn ? column : -1);
                // firstView is null when there are no views, and then a missing active row or
                // column falls back to index 0.
                SpreadView firstView = (this.spreadViews == null) || (this.spreadViews.Count == 0) ? null : ((SpreadView)this.spreadViews[0]);
                int row = this.activeRow;
                int activeCol = this.activeColumn;
                bool activeCellChanged = false;
                // Filtering can leave the active row or column at a negative index. Each one is
                // moved to the first visible index found from 0 forward, and the active cell is
                // set once if either moved.
                if (this.IsRowVisibleAvailable && (row < 0))
                {
                    row = (firstView == null) ? 0 : firstView.FindVisibleRow(0, false);
                    activeCellChanged = true;
                }
                if (this.IsColumnVisibleAvailable && (activeCol < 0))
                {
                    activeCol = (firstView == null) ? 0 : firstView.GetVisibleColumn(0, false, false);
                    activeCellChanged = true;
                }
                if (activeCellChanged)
                {
                    this.worksheet.View.SetActiveCell(row, activeCol, false, false);
                }
                // Each distinct owner is re-laid out through its root view and gets
                // AutoFilteredColumn once, before the sheet's own event is raised.
                foreach (RalraNo spread in owners)
                {
                    SpreadView rootView = spread.GetRootWorkbook();
                    int viewportIndex = rootView.GetActiveRowViewportIndex();
                    // lastVisibleRow and topRow are read before ResetLayoutCaches. Example: with
                    // 100 rows and rows 60 to 99 filtered out, lastVisibleRow is 59, so a viewport
                    // whose top row was 80 is moved to 59.
                    int lastVisibleRow = rootView.FindPreviousVisibleRow(this.RowCount - 1, false);
                    int topRow = rootView.GetViewportTopRow(viewportIndex);
                    rootView.ResetLayoutCaches(resetScroll, true);
                    if (topRow > lastVisibleRow)
                    {
                        rootView.SetViewportTopRow(viewportIndex, lastVisibleRow, false);
                    }
                    if ((defaultFilter != null) && (defaultFilter == this.RowFilter))
                    {
                        spread.RaiseAutoFilteredColumn(this, column, filterText);
                    }
                }
                if ((defaultFilter != null) && (defaultFilter == this.RowFilter))
                {
                    // After a filter is applied through the sheet's RowFilter, the filter bar's
                    // item for this column is set to null.
                    this.FilterBar.SetFilterItem(null, column);
                }
                foreach (SpreadView sheetView in this.spreadViews)
                {
                    // Only views that currently show this sheet get their active viewport redrawn.
                    if (sheetView.GetSheetView() == this)
                    {
                        this.DrawingContainer.UpdateViewport(sheetView, sheetView.GetActiveRowViewportIndex(), sheetView.GetActiveColumnViewportIndex(), true, true);
                    }
                }
                // Closes the BeginUpdate above; the sheet event, chart refresh and handler
                // re-attachment all run after it.
                this.DrawingContainer.EndUpdate(false);
                if ((defaultFilter != null) && (defaultFilter == this.RowFilter))
                {
                    // The sheet-level event is raised after EndUpdate and after every owner's
                    // event.
                    this.OnAutoFilteredColumn(new AutoFilteredColumnEventArgs(this, column, filterText));
                }
                // Charts are refreshed only when the sheet holds at least one.
                if ((this.ChartList != null) && (this.ChartList.Count > 0))
                {
                    this.RefreshCharts();
                }
                if (defaultFilter != null)
                {
                    defaultFilter.SetupEventHandlers();
                }
            }
        }

        /// <summary>
        /// Subscriptions use a compare-exchange loop instead of a lock. A new delegate list is
        /// built from the value read and stored only if the field still holds that value; otherwise
        /// the loop retries with the newer value.
        /// </summary>
        internal event AutoFilteredColumnEventHandler AutoFilteredColumn
        {
            add
            {
                AutoFilteredColumnEventHandler original;
                AutoFilteredColumnEventHandler current = this.autoFilteredColumnHandler;
                do
                {
                    original = current;
                    AutoFilteredColumnEventHandler combined = (AutoFilteredColumnEventHandler)Delegate.Combine(original, value);
                    current = Interlocked.CompareExchange<AutoFilteredColumnEventHandler>(ref this.autoFilteredColumnHandler, combined, original);
                }
                while (current != original);
            }
            remove
            {
                AutoFilteredColumnEventHandler original;
                AutoFilteredColumnEventHandler current = this.autoFilteredColumnHandler;
                do
                {
                    original = current;
                    // Removing a handler that is not subscribed leaves the list unchanged, and
                    // removing the last one leaves the field null.
                    AutoFilteredColumnEventHandler remaining = (AutoFilteredColumnEventHandler)Delegate.Remove(original, value);
                    current = Interlocked.CompareExchange<AutoFilteredColumnEventHandler>(ref this.autoFilteredColumnHandler, remaining, original);
                }
                while (current != original);
            }
        }

        /// <summary>
        /// Raises AutoFilteredColumn with this sheet as sender; nothing is invoked when no handler
        /// is subscribed.
        /// </summary>
        private void OnAutoFilteredColumn(AutoFilteredColumnEventArgs e)
        {
            if (this.autoFilteredColumnHandler != null)
            {
                this.autoFilteredColumnHandler(this, e);
            }
        }

        /// <summary>
        /// Resets the filter on one column and re-lays out each view's owner through its root
        /// workbook. Nothing happens when the sheet has no row filter, and an owner that hosts
        /// several views of the sheet is reset once per view.
        /// </summary>
        public void AutoFilterReset(int column)
        {
            if (this.rowFilter != null)
            {
                this.ResetFilteredColumn(column);
                this.InvalidateRowFilter(true, false);
                foreach (SpreadView view in this.spreadViews)
                {
                    if (view.Owner != null)
                    {
                        view.Owner.GetRootWorkbook().ResetLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the largest visible row index that the worksheet layout reports for RowCount
        /// rows.
        /// </summary>
        internal int GetMaximumVisibleRowIndex()
        {
            this.LastSelectedRow = this.Worksheet.Layout.GetMaximumVisibleRow(this.RowCount);
            return this.LastSelectedRow;
        }

        /// <summary>
        /// Returns -1 when the layout's smallest visible row lies past the last row, for example 10
        /// with RowCount 10, meaning no row is visible.
        /// </summary>
        internal int GetMinimumVisibleRowIndex()
        {
            this.LastSelectedColumn = this.Worksheet.Layout.GetMinimumVisibleRow(this.RowCount);
            if (this.LastSelectedColumn > (this.RowCount - 1))
            {
                return -1;
            }
            return this.LastSelectedColumn;
        }

        /// <summary>
        /// Returns the largest visible column index that the worksheet layout reports for
        /// ColumnCount columns.
        /// </summary>
        internal int GetMaximumVisibleColumnIndex()
        {
            this.ViewportTopRow = this.Worksheet.Layout.GetMaximumVisibleColumn(this.ColumnCount);
            return this.ViewportTopRow;
        }

        /// <summary>
        /// Same rule for columns: a result past ColumnCount - 1 means there is no visible column
        /// and becomes -1.
        /// </summary>
        internal int GetMinimumVisibleColumnIndex()
        {
            this.ViewportLeftColumn = this.Worksheet.Layout.GetMinimumVisibleColumn(this.ColumnCount);
            if (this.ViewportLeftColumn > (this.ColumnCount - 1))
            {
                return -1;
            }
            return this.ViewportLeftColumn;
        }

        /// <summary>
        /// Searches from a cell along one axis for the next visible cell, excluding the start cell.
        /// searchRows picks the axis and forward the direction. The result is a row index when
        /// searching rows and a column index otherwise, or -1 at the edge. Example: going forward
        /// from row 3 with row 4 hidden and row 5 visible gives 5.
        /// </summary>
        internal int FindNextVisibleCell(int row, int column, bool searchRows, bool forward)
        {
            if (searchRows)
            {
                if (forward)
                {
                    int rowCount = this.RowCount;
                    for (int nextRow = row + 1; nextRow < rowCount; nextRow++)
                    {
                        if (this.IsCellVisible(nextRow, column))
                        {
                            return nextRow;
                        }
                    }
                }
                else
                {
                    for (int previousRow = row - 1; previousRow >= 0; previousRow--)
                    {
                        if (this.IsCellVisible(previousRow, column))
                        {
                            return previousRow;
                        }
                    }
                }
            }
            else if (forward)
            {
                int columnCount = this.ColumnCount;
                for (int nextColumn = column + 1; nextColumn < columnCount; nextColumn++)
                {
                    if (this.IsCellVisible(row, nextColumn))
                    {
                        return nextColumn;
                    }
                }
            }
            else
            {
                for (int previousColumn = column - 1; previousColumn >= 0; previousColumn--)
                {
                    if (this.IsCellVisible(row, previousColumn))
                    {
                        return previousColumn;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A cell counts as visible only when its row and column are both marked visible and both
        /// have a size above zero, so a zero-height row is skipped even when marked visible.
        /// </summary>
        internal bool IsCellVisible(int row, int column)
        {
            return (((this.GetRowVisible(row) && this.GetColumnVisible(column)) && (this.GetColumnWidth(column) > 0)) && (this.GetRowHeight(row) > 0));
        }

        /// <summary>
        /// Walks an expression tree depth first and gathers reference and multi-range nodes in
        /// left-to-right order. It searches function arguments, both binary operands, unary
        /// operands and parenthesised expressions; other nodes add nothing. Returns null instead of
        /// an empty array when nothing is found. Example: SUM(A1, B2+1) yields A1, then B2.
        /// </summary>
        private FarPoint.CalcEngine.Expression[] CollectReferenceExpressions(FarPoint.CalcEngine.Expression expression)
        {
            FarPoint.CalcEngine.Expression[] result = null;
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            // Reference nodes are kept whole and not searched further.
            if (expression is ReferenceExpression)
            {
                list.Add(expression);
            }
            else if (expression is FunctionExpression)
            {
                FunctionExpression function = (FunctionExpression)expression;
                for (int i = 0; i < function.ArgCount; i++)
                {
                    FarPoint.CalcEngine.Expression[] argReferences = this.CollectReferenceExpressions(function.GetArg(i));
                    if (argReferences != null)
                    {
                        foreach (FarPoint.CalcEngine.Expression reference in argReferences)
                        {
                            list.Add(reference);
                        }
                    }
                }
            }
            else if (expression is BinaryOperatorExpression)
            {
                BinaryOperatorExpression binary = (BinaryOperatorExpression)expression;
                FarPoint.CalcEngine.Expression[] operandReferences = this.CollectReferenceExpressions(binary.Arg0);
                if (operandReferences != null)
                {
                    foreach (FarPoint.CalcEngine.Expression reference in operandReferences)
                    {
                        list.Add(reference);
                    }
                }
                operandReferences = this.CollectReferenceExpressions(binary.Arg1);
                if (operandReferences != null)
                {
                    foreach (FarPoint.CalcEngine.Expression reference in operandReferences)
                    {
                        list.Add(reference);
                    }
                }
            }
            else if (expression is MultiRangeExpression)
            {
                list.Add(expression);
            }
            else if (expression is UnaryOperatorExpression)
            {
                UnaryOperatorExpression unary = (UnaryOperatorExpression)expression;
                FarPoint.CalcEngine.Expression[] unaryReferences = this.CollectReferenceExpressions(unary.Arg);
                if (unaryReferences != null)
                {
                    foreach (FarPoint.CalcEngine.Expression reference in unaryReferences)
                    {
                        list.Add(reference);
                    }
                }
            }
            else if (expression is ParenthesesExpression)
            {
                ParenthesesExpression parentheses = (ParenthesesExpression)expression;
                FarPoint.CalcEngine.Expression[] innerReferences = this.CollectReferenceExpressions(parentheses.Arg);
                if (innerReferences != null)
                {
                    foreach (FarPoint.CalcEngine.Expression reference in innerReferences)
                    {
                        list.Add(reference);
                    }
                }
            }
            if (list.Count > 0)
            {
                result = (FarPoint.CalcEngine.Expression[])list.ToArray(typeof(FarPoint.CalcEngine.Expression));
            }
            return result;
        }

        /// <summary>
        /// Parses the formula at the given cell through the data model and checks the result with
        /// ValidateExpression. Returns false when the data model is not a DefaultSheetDataModel or
        /// when parsing or checking throws; a null or empty formula is checked as a null
        /// expression.
        /// </summary>
        private bool ValidateFormula(int row, int column, string formula)
        {
            FarPoint.CalcEngine.Expression condition;
            if (!(this.dataModel is DefaultSheetDataModel))
            {
                return false;
            }
            DefaultSheetDataModel model = (DefaultSheetDataModel)this.dataModel;
            try
            {
                condition = null;
                if ((formula != null) && (formula.Length > 0))
                {
                    condition = model.ParseFormula(row, column, formula);
                }
                return this.ValidateExpression(row, column, condition);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores a formula condition for the view cell in the style model, then checks that the
        /// formula parses. A false result from that check comes after the format is already stored.
        /// Also returns false when the style model lacks IConditionalFormatSupport.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public bool SetFormulaConditionalFormat(int row, int column, NamedStyle style, string formula)
        {
            if (!(this.StyleModel is IConditionalFormatSupport))
            {
                return false;
            }
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            bool flag = ((IConditionalFormatSupport)this.styleModel).SetFormulaConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, formula);
            if (flag)
            {
                flag = this.ValidateFormula(row, column, formula);
            }
            return flag;
        }

        /// <summary>
        /// Accepts only the operators that take no operand, IsEmpty, IsTrue and IsFalse; any other
        /// returns false before the style model is touched. The follow-up check runs on an empty
        /// formula, which means a null expression.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op)
        {
            if ((((op != ComparisonOperator.IsEmpty) && (op != ComparisonOperator.IsTrue)) && (op != ComparisonOperator.IsFalse)) || !(this.StyleModel is IConditionalFormatSupport))
            {
                return false;
            }
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, (string)null);
            if (flag)
            {
                flag = this.ValidateFormula(row, column, string.Empty);
            }
            return flag;
        }

        /// <summary>
        /// The value is stored as the condition and then checked as a formula at the view cell.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string value)
        {
            if (!(this.StyleModel is IConditionalFormatSupport))
            {
                return false;
            }
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, value);
            if (flag)
            {
                flag = this.ValidateFormula(row, column, value);
            }
            return flag;
        }

        /// <summary>
        /// firstCondition is always checked after storing. lastCondition is checked only when the
        /// first passed and it is neither null nor empty.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
        {
            if (!(this.StyleModel is IConditionalFormatSupport))
            {
                return false;
            }
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, firstCondition, lastCondition);
            if (flag)
            {
                flag = this.ValidateFormula(row, column, firstCondition);
                if ((flag && (lastCondition != null)) && (lastCondition.Length > 0))
                {
                    flag = this.ValidateFormula(row, column, lastCondition);
                }
            }
            return flag;
        }

        /// <summary>
        /// The expressions are stored as given with no follow-up check, so the result is just the
        /// style model's.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, FarPoint.CalcEngine.Expression firstCondition, FarPoint.CalcEngine.Expression lastCondition)
        {
            if (!(this.StyleModel is IConditionalFormatSupport))
            {
                return false;
            }
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            return ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, firstCondition, lastCondition);
        }

        /// <summary>
        /// Stores a single expression with a null last condition, then checks that expression with
        /// ValidateExpression at the view cell.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public bool SetConditionalFormat(int row, int column, NamedStyle style, ComparisonOperator op, FarPoint.CalcEngine.Expression condition)
        {
            if (!(this.StyleModel is IConditionalFormatSupport))
            {
                return false;
            }
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            bool flag = ((IConditionalFormatSupport)this.styleModel).SetConditionalFormat(modelRowFromViewRow, modelColumnFromViewColumn, style, op, condition, (FarPoint.CalcEngine.Expression)null);
            if (flag)
            {
                flag = this.ValidateExpression(row, column, condition);
            }
            return flag;
        }

        /// <summary>
        /// Applies the single-cell form to each cell of the rowCount by columnCount block starting
        /// at row, column. Because &amp;= does not stop on a failing cell, every cell is attempted
        /// and the result is true only if all succeed. A zero or negative count sets nothing and
        /// returns true. Other operators are rejected before any cell is touched.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op)
        {
            bool flag = true;
            if ((((op != ComparisonOperator.IsEmpty) && (op != ComparisonOperator.IsTrue)) && (op != ComparisonOperator.IsFalse)))
            {
                return false;
            }
            for (int i = row; i < (row + rowCount); i++)
            {
                for (int j = column; j < (column + columnCount); j++)
                {
                    flag &= this.SetConditionalFormat(i, j, style, op);
                }
            }
            return flag;
        }

        /// <summary>
        /// Same block walk with a value: row 2 with rowCount 3 covers rows 2, 3 and 4. Each cell
        /// stores and checks the value separately, and the operator is not checked up front.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, string value)
        {
            bool flag = true;
            for (int i = row; i < (row + rowCount); i++)
            {
                for (int j = column; j < (column + columnCount); j++)
                {
                    flag &= this.SetConditionalFormat(i, j, style, op, value);
                }
            }
            return flag;
        }

        /// <summary>
        /// Block form of the two-condition string overload; a failing cell does not stop the
        /// remaining cells.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, string firstCondition, string lastCondition)
        {
            bool flag = true;
            for (int i = row; i < (row + rowCount); i++)
            {
                for (int j = column; j < (column + columnCount); j++)
                {
                    flag &= this.SetConditionalFormat(i, j, style, op, firstCondition, lastCondition);
                }
            }
            return flag;
        }

        /// <summary>
        /// Each cell goes through the single-expression overload, so the expression is checked
        /// after storing at every cell.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, FarPoint.CalcEngine.Expression firstCondition)
        {
            bool flag = true;
            for (int i = row; i < (row + rowCount); i++)
            {
                for (int j = column; j < (column + columnCount); j++)
                {
                    flag &= this.SetConditionalFormat(i, j, style, op, firstCondition);
                }
            }
            return flag;
        }

        /// <summary>
        /// Each cell goes through the two-expression overload, which stores without checking.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public bool SetConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, ComparisonOperator op, FarPoint.CalcEngine.Expression firstCondition, FarPoint.CalcEngine.Expression lastCondition)
        {
            bool flag = true;
            for (int i = row; i < (row + rowCount); i++)
            {
                for (int j = column; j < (column + columnCount); j++)
                {
                    flag &= this.SetConditionalFormat(i, j, style, op, firstCondition, lastCondition);
                }
            }
            return flag;
        }

        /// <summary>
        /// Block form of SetFormulaConditionalFormat; the formula text is stored and parsed again
        /// for each cell.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetFormulaConditionalFormat(int row, int column, int rowCount, int columnCount, NamedStyle style, string formula)
        {
            bool flag = true;
            for (int i = row; i < (row + rowCount); i++)
            {
                for (int j = column; j < (column + columnCount); j++)
                {
                    flag &= this.SetFormulaConditionalFormat(i, j, style, formula);
                }
            }
            return flag;
        }

        /// <summary>
        /// Hands the array to IConditionalFormatSupport2 and returns its result, or false when the
        /// style model lacks that interface; no check follows.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public bool SetConditionalFormat(int row, int column, ConditionalFormat[] conditionalFormats)
        {
            IConditionalFormatSupport2 support = this.styleModel as IConditionalFormatSupport2;
            return ((support != null) && support.SetConditionalFormat(row, column, conditionalFormats));
        }

        /// <summary>
        /// Reads the formats of a view cell and fills in missing condition text from each stored
        /// expression. The text is unparsed at the cell's model coordinates, in R1C1 notation only
        /// when the data model's reference style is R1C1, and written onto the returned format
        /// objects. Text already present is left alone. Returns null when the style model lacks
        /// IConditionalFormatSupport.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete]
        public ConditionalFormat[] GetConditionalFormats(int row, int column)
        {
            if (this.StyleModel is IConditionalFormatSupport)
            {
                int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
                int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
                ConditionalFormat[] conditionalFormats = ((IConditionalFormatSupport)this.styleModel).GetConditionalFormats(modelRowFromViewRow, modelColumnFromViewColumn);
                // Without an IExpressionSupport data model, the formats are returned with their
                // condition text as it was.
                if ((conditionalFormats != null) && (this.dataModel is IExpressionSupport))
                {
                    FarPoint.Win.Spread.Model.Parser localSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport;
                    FarPoint.Win.Spread.Model.ReferenceStyle rs = ((IExpressionSupport)this.dataModel).ReferenceStyle;
                    foreach (ConditionalFormat format in conditionalFormats)
                    {
                        if ((format.FirstCondition == null) && (format.FirstConditionExpression != null))
                        {
                            format.FirstCondition = localSupport.Unparse(format.FirstConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, rs == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                        }
                        if ((format.LastCondition == null) && (format.LastConditionExpression != null))
                        {
                            format.LastCondition = localSupport.Unparse(format.LastConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, rs == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                        }
                    }
                }
                return conditionalFormats;
            }
            return null;
        }

        /// <summary>
        /// Finds formats from a starting view cell, passing findNext through to the style model.
        /// The cell the lookup lands on is written back into row and column.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public ConditionalFormat[] GetConditionalFormats(ref int row, ref int column, bool findNext)
        {
            if (this.StyleModel is IConditionalFormatSupport)
            {
                int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
                int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
                ConditionalFormat[] conditionalFormats = null;
                // A row of -1 selects the style model's cell-level search.
                if (row == -1)
                {
                    conditionalFormats = ((IConditionalFormatSupport)this.styleModel).GetCellConditionalFormats(ref modelRowFromViewRow, ref modelColumnFromViewColumn, findNext);
                }
                else
                {
                    // Otherwise the general lookup is used.
                    conditionalFormats = ((IConditionalFormatSupport)this.styleModel).GetConditionalFormats(ref modelRowFromViewRow, ref modelColumnFromViewColumn, findNext);
                }
                // Condition text is unparsed at the model coordinates the lookup returned, not at
                // the starting ones.
                if ((conditionalFormats != null) && (this.dataModel is IExpressionSupport))
                {
                    FarPoint.Win.Spread.Model.Parser localSupport = FarPoint.Win.Spread.Model.Parser.LocalSupport;
                    FarPoint.Win.Spread.Model.ReferenceStyle rs = ((IExpressionSupport)this.dataModel).ReferenceStyle;
                    foreach (ConditionalFormat format in conditionalFormats)
                    {
                        if ((format.FirstCondition == null) && (format.FirstConditionExpression != null))
                        {
                            format.FirstCondition = localSupport.Unparse(format.FirstConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, rs == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                        }
                        if ((format.LastCondition == null) && (format.LastConditionExpression != null))
                        {
                            format.LastCondition = localSupport.Unparse(format.LastConditionExpression, modelRowFromViewRow, modelColumnFromViewColumn, rs == FarPoint.Win.Spread.Model.ReferenceStyle.R1C1);
                        }
                    }
                }
                // The model coordinates set by the lookup are mapped back, so the caller receives
                // view coordinates, the same kind it passed in.
                row = this.GetViewRowFromModelRow(modelRowFromViewRow);
                column = this.GetViewColumnFromModelColumn(modelColumnFromViewColumn);
                return conditionalFormats;
            }
            return null;
        }

        /// <summary>
        /// Clears the formats of a view cell at its model coordinates; nothing happens when the
        /// style model lacks IConditionalFormatSupport.
        /// </summary>
        [Obsolete, EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearConditionalFormats(int row, int column)
        {
            if (this.StyleModel is IConditionalFormatSupport)
            {
                int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
                int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
                ((IConditionalFormatSupport)this.styleModel).ClearConditionalFormats(modelRowFromViewRow, modelColumnFromViewColumn);
            }
        }

        /// <summary>
        /// Suspends formula parsing on the cell data model and on the column header, column footer
        /// and row header models, each only when it implements ISuspendFormulaParsing.
        /// ResumeFormulaParsing reverses this on the same four models.
        /// </summary>
        public void SuspendFormulaParsing()
        {
            if (this.DataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.DataModel).SuspendFormulaParsing();
            }
            if (this.ColumnHeaderDataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.ColumnHeaderDataModel).SuspendFormulaParsing();
            }
            if (this.ColumnFooterDataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.ColumnFooterDataModel).SuspendFormulaParsing();
            }
            if (this.RowHeaderDataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.RowHeaderDataModel).SuspendFormulaParsing();
            }
        }

        /// <summary>
        /// Resumes the same four models in the same order in which they were suspended.
        /// </summary>
        public void ResumeFormulaParsing()
        {
            if (this.DataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.DataModel).ResumeFormulaParsing();
            }
            if (this.ColumnHeaderDataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.ColumnHeaderDataModel).ResumeFormulaParsing();
            }
            if (this.ColumnFooterDataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.ColumnFooterDataModel).ResumeFormulaParsing();
            }
            if (this.RowHeaderDataModel is ISuspendFormulaParsing)
            {
                ((ISuspendFormulaParsing)this.RowHeaderDataModel).ResumeFormulaParsing();
            }
        }

        /// <summary>
        /// Assigning a site in design mode suspends formula parsing. Clearing the site or leaving
        /// design mode does not resume it here.
        /// </summary>
        public override System.ComponentModel.ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                // The base site is set before the check, so the component is already sited when
                // parsing is suspended.
                base.Site = value;
                if ((value != null) && value.DesignMode)
                {
                    this.SuspendFormulaParsing();
                }
            }
        }
    }
}
