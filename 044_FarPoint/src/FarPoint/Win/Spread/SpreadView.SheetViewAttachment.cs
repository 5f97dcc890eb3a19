/*
 * Connects a SpreadView to the sheet it shows and disconnects it again. AttachSheetView copies the
 * sheet's header, footer, corner, cell, axis, span and selection models into fields and subscribes
 * handlers to them. It also hooks the binding manager, the control's events and the note, drawing
 * and chart containers. DetachSheetView reverses those hooks and nulls the fields, and
 * HandleSheetViewsChanged runs detach then attach whenever sheets are added, removed or refreshed
 * and the cached sheet no longer matches GetSheetView. The remaining members forward table and
 * custom-name events, refresh cell notes over a range, and keep IME mode and the formula box's
 * read-only state in step with the active cell.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.PropertyGridInternal;
using System.Runtime.Serialization;
using System.Resources;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System.Data;
using Buffer = System.Buffer;

namespace FarPoint.Win.Spread
{
    public partial class SpreadView : ISerializable, IDisposable, global::IFormulaContext
    {
        /// <summary>
        /// Overwrites the cached model fields without unhooking the previous models, because the -=
        /// lines below act on the new sheet's models. Callers in this file therefore run
        /// DetachSheetView first when switching sheets, so that handlers never stay attached to an
        /// old sheet.
        /// </summary>
        internal void AttachSheetView()
        {
            SheetView sheetView = GetSheetView();
            // Returns when there is no sheet, or when the sheet's Worksheet.p_f is not the
            // control's Workbook. In that case nothing is cached, so after a detach
            // cachedSheetView stays null.
            if (sheetView == null || sheetView.Worksheet.p_f != spreadControl.Workbook)
            {
                return;
            }
            // All fields are filled before any subscription, so the handlers wired below and the
            // later unsubscriptions in DetachSheetView refer to the same model instances.
            cachedSheetView = sheetView;
            rowHeaderDataModel = sheetView.RowHeaderDataModel;
            sheetStyleModel = sheetView.RowHeaderStyleModel;
            axisModel = sheetView.RowHeaderColumnAxisModel;
            spanModel2 = sheetView.RowHeaderSpanModel;
            columnHeaderDataModel = sheetView.ColumnHeaderDataModel;
            styleModel2 = sheetView.ColumnHeaderStyleModel;
            filterBarStyleModel = sheetView.FilterBarInnerStyleModel;
            columnHeaderRowAxisModel = sheetView.ColumnHeaderRowAxisModel;
            columnHeaderSpanModel = sheetView.ColumnHeaderSpanModel;
            columnFooterDataModel = sheetView.ColumnFooterDataModel;
            columnFooterStyleModel = sheetView.ColumnFooterStyleModel;
            columnFooterRowAxisModel = sheetView.ColumnFooterRowAxisModel;
            columnFooterSpanModel = sheetView.ColumnFooterSpanModel;
            dataModel = sheetView.DataModel;
            styleModel = sheetView.StyleModel;
            rowAxisModel = sheetView.RowAxisModel;
            columnAxisModel = sheetView.ColumnAxisModel;
            spanModel = sheetView.SpanModel;
            selectionModel = sheetView.SelectionModel;
            sheetCornerSpanModel = sheetView.SheetCornerSpanModel;
            sheetCornerDataModel = sheetView.SheetCornerDataModel;
            sheetCornerStyleModel = sheetView.SheetCornerStyleModel;
            if (cachedSheetView.FilterBar != null)
            {
                // Removing a handler before adding it leaves exactly one subscription even if
                // attach runs twice for the same sheet. In C#, -= for a delegate that was never
                // added does nothing.
                cachedSheetView.FilterBar.PropertyChanged -= OnFilterBarPropertyChanged;
                cachedSheetView.FilterBar.PropertyChanged += OnFilterBarPropertyChanged;
            }
            // Both layout engine fields are nulled on every attach, so no engine built for the
            // previous sheet survives the switch.
            contentHorizonLayoutEngine = null;
            contentVerticalLayoutEngine = null;
            // These four sheet-level handlers are removed unconditionally but added back only
            // inside the branch below. When IsCalculationSuspended is false, the sheet ends attach
            // with none of them subscribed.
            cachedSheetView.CellChanged -= new SheetViewEventHandler(OnSheetCellsChanged);
            cachedSheetView.ColumnChanged -= new SheetViewEventHandler(OnSheetColumnsChanged);
            sheetView.RowChanged -= new SheetViewEventHandler(OnSheetRowsChanged);
            sheetView.TablePropertyChanged -= new global::WorkbookEventHandler(InvalidateTableChange);
            // The local is named designMode but holds IsCalculationSuspended. Every model
            // subscription below depends on it, and DetachSheetView re-reads the same property to
            // decide whether to unsubscribe.
            bool designMode = sheetView.IsCalculationSuspended;
            if (designMode)
            {
                // Each handler is removed before the matching += further down, so attaching to the
                // same models twice does not make one change fire a handler twice.
                rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnSheetDataModelChanged);
                sheetStyleModel.Changed -= new SheetStyleModelEventHandler(OnRowStyleModelChanged);
                axisModel.Changed -= new SheetAxisModelEventHandler(OnRowAxisModelChanged);
                spanModel2.Changed -= new SheetSpanModelEventHandler(OnRowSpanModelChanged);
                cachedSheetView.ShapeChanged -= new global::ChangeHandler(OnShapeInvalidated);
                sheetCornerStyleModel.Changed -= new SheetStyleModelEventHandler(HandleStyleModelChanged);
                sheetCornerDataModel.Changed -= new SheetDataModelEventHandler(HandleDataModelChanged);
                sheetCornerSpanModel.Changed -= new SheetSpanModelEventHandler(HandleSpanModelChanged);
                columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelHeaderChanged);
                styleModel2.Changed -= new SheetStyleModelEventHandler(OnColumnHeaderStyleChanged);
                filterBarStyleModel.Changed -= new SheetStyleModelEventHandler(OnFilterBarStyleChanged);
                columnHeaderRowAxisModel.Changed -= new SheetAxisModelEventHandler(OnColumnAxisModelChanged);
                columnHeaderSpanModel.Changed -= new SheetSpanModelEventHandler(OnColumnSpanModelChanged);
                columnFooterDataModel.Changed -= new SheetDataModelEventHandler(OnColumnFooterDataChanged);
                columnFooterStyleModel.Changed -= new SheetStyleModelEventHandler(OnColumnFooterStyleChanged);
                columnFooterRowAxisModel.Changed -= new SheetAxisModelEventHandler(OnFilterAxisModelChanged);
                columnFooterSpanModel.Changed -= new SheetSpanModelEventHandler(OnFooterSpanModelChanged);
                dataModel.Changed -= new SheetDataModelEventHandler(OnSheetDataModelUpdated);
                styleModel.Changed -= new SheetStyleModelEventHandler(OnCellStyleModelChanged);
                // A DefaultSheetStyleModel also raises StyleChanged with the affected range, which
                // HandleStyleModelRangeChange turns into an IME update for the active cell.
                if (styleModel is DefaultSheetStyleModel)
                {
                    ((DefaultSheetStyleModel)styleModel).StyleChanged -= new DefaultSheetStyleModel.StyleChangedHandler(HandleStyleModelRangeChange);
                }
                rowAxisModel.Changed -= new SheetAxisModelEventHandler(OnRowAxisChanged);
                columnAxisModel.Changed -= new SheetAxisModelEventHandler(OnColumnAxisChanged);
                spanModel.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
                selectionModel.Changed -= new SheetSelectionModelEventHandler(InvalidateSelection);
                cachedSheetView.CellChanged += new SheetViewEventHandler(OnSheetCellsChanged);
                cachedSheetView.ColumnChanged += new SheetViewEventHandler(OnSheetColumnsChanged);
                sheetView.RowChanged += new SheetViewEventHandler(OnSheetRowsChanged);
                sheetView.TablePropertyChanged += new global::WorkbookEventHandler(InvalidateTableChange);
                rowHeaderDataModel.Changed += new SheetDataModelEventHandler(OnSheetDataModelChanged);
                sheetStyleModel.Changed += new SheetStyleModelEventHandler(OnRowStyleModelChanged);
                axisModel.Changed += new SheetAxisModelEventHandler(OnRowAxisModelChanged);
                spanModel2.Changed += new SheetSpanModelEventHandler(OnRowSpanModelChanged);
                cachedSheetView.ShapeChanged += new global::ChangeHandler(OnShapeInvalidated);
                sheetCornerStyleModel.Changed += new SheetStyleModelEventHandler(HandleStyleModelChanged);
                sheetCornerDataModel.Changed += new SheetDataModelEventHandler(HandleDataModelChanged);
                sheetCornerSpanModel.Changed += new SheetSpanModelEventHandler(HandleSpanModelChanged);
                // A BaseSheetDataModel takes this handler through InsertChangedHandler rather than
                // the Changed accessor. The -= above and the one in DetachSheetView still go
                // through Changed.
                if (columnHeaderDataModel is BaseSheetDataModel)
                {
                    ((BaseSheetDataModel)columnHeaderDataModel).InsertChangedHandler(new SheetDataModelEventHandler(OnDataModelHeaderChanged));
                }
                else
                {
                    columnHeaderDataModel.Changed += new SheetDataModelEventHandler(OnDataModelHeaderChanged);
                }
                styleModel2.Changed += new SheetStyleModelEventHandler(OnColumnHeaderStyleChanged);
                filterBarStyleModel.Changed += new SheetStyleModelEventHandler(OnFilterBarStyleChanged);
                columnHeaderRowAxisModel.Changed += new SheetAxisModelEventHandler(OnColumnAxisModelChanged);
                columnHeaderSpanModel.Changed += new SheetSpanModelEventHandler(OnColumnSpanModelChanged);
                if (columnFooterDataModel is BaseSheetDataModel)
                {
                    ((BaseSheetDataModel)columnFooterDataModel).InsertChangedHandler(new SheetDataModelEventHandler(OnColumnFooterDataChanged));
                }
                else
                {
                    columnFooterDataModel.Changed += new SheetDataModelEventHandler(OnColumnFooterDataChanged);
                }
                columnFooterStyleModel.Changed += new SheetStyleModelEventHandler(OnColumnFooterStyleChanged);
                columnFooterRowAxisModel.Changed += new SheetAxisModelEventHandler(OnFilterAxisModelChanged);
                columnFooterSpanModel.Changed += new SheetSpanModelEventHandler(OnFooterSpanModelChanged);
                dataModel.Changed += new SheetDataModelEventHandler(OnSheetDataModelUpdated);
                styleModel.Changed += new SheetStyleModelEventHandler(OnCellStyleModelChanged);
                if (styleModel is DefaultSheetStyleModel)
                {
                    ((DefaultSheetStyleModel)styleModel).StyleChanged += new DefaultSheetStyleModel.StyleChangedHandler(HandleStyleModelRangeChange);
                }
                rowAxisModel.Changed += new SheetAxisModelEventHandler(OnRowAxisChanged);
                columnAxisModel.Changed += new SheetAxisModelEventHandler(OnColumnAxisChanged);
                spanModel.Changed += new SheetSpanModelEventHandler(OnSpanModelChanged);
                selectionModel.Changed += new SheetSelectionModelEventHandler(InvalidateSelection);
            }

            // The binding context is re-read from the control on every attach, so a context that
            // changed since the last attach is picked up.
            if (spreadControl != null) this.bindingContext = spreadControl.BindingContext;
            // A binding manager is looked up only when there is a context and a data source, the
            // data model implements IDataSourceSupport, and Parent is null. A DataSet is indexed
            // by the data view's table name. A DataTable, DataView or IList is indexed by the
            // source alone. Any other source type leaves bindingManager as it was.
            if (this.bindingContext != null && sheetView.DataSource != null && sheetView.DataModel is IDataSourceSupport && Parent == null)
            {
                IDataSourceSupport dataSourceSupport = (IDataSourceSupport)sheetView.DataModel;
                DataView dataView = dataSourceSupport.GetDataView(false);
                if (sheetView.DataSource is DataSet)
                {
                    this.bindingManager = this.bindingContext[sheetView.DataSource, dataView.Table.TableName];
                }
                else if (sheetView.DataSource is DataTable || sheetView.DataSource is DataView)
                {
                    this.bindingManager = this.bindingContext[sheetView.DataSource];
                }
                else if (sheetView.DataSource is System.Collections.IList)
                {
                    this.bindingManager = this.bindingContext[sheetView.DataSource];
                }
                if (this.bindingManager != null)
                {
                    this.bindingManager.PositionChanged -= new EventHandler(OnDataSourcePositionChanged);
                    this.bindingManager.PositionChanged += new EventHandler(OnDataSourcePositionChanged);
                }
            }

            // Handlers on ActionButton and the control use the same remove-then-add pattern, so
            // repeated attaches keep a single subscription.
            ActionButton.Click -= new EventHandler(OnTextTipTick);
            ActionButton.Click += new EventHandler(OnTextTipTick);
            if (spreadControl != null)
            {
                spreadControl.LostFocus -= new EventHandler(OnApplicationIdle);
                spreadControl.LostFocus += new EventHandler(OnApplicationIdle);
            }
            // Notes, drawings and the validation note are sized to the control's client area and
            // attached to spreadControl. DetachSheetView hands them back to the sheet's first
            // owner, passing false as the third argument where this passes true.
            if (sheetView.NotesContainer != null)
            {
                sheetView.NotesContainer.SetBounds(spreadControl.ClientRectangle);
                sheetView.NotesContainer.AttachOwner(spreadControl, true, true);
            }
            if (sheetView.DrawingContainer != null)
            {
                sheetView.DrawingContainer.SetBounds(spreadControl.ClientRectangle);
                sheetView.DrawingContainer.AttachOwner(spreadControl, true, true);
            }
            // Charts are attached only when the enhanced shape engine is on and the sheet has at
            // least one chart. Unlike the containers, they get false as the third argument.
            if (spreadControl != null && spreadControl.Features.EnhancedShapeEngine && sheetView.chartList != null && sheetView.chartList.Count > 0)
            {
                foreach (FarPoint.Win.Spread.Chart.SpreadChart chart in sheetView.chartList)
                {
                    chart.AttachOwner(spreadControl, true, false);
                }
            }
            if (sheetView.validationNote != null)
            {
                // The validation note is reset before it is attached to this control.
                sheetView.validationNote.Reset();
                sheetView.validationNote.AttachOwner(spreadControl, true, true);
            }
            if (spreadControl != null)
            {
                // ActiveWindowlessObject is cleared on both attach and detach, so no object from
                // the previous sheet stays active. The resize and right-to-left handlers are
                // re-registered once each.
                spreadControl.ActiveWindowlessObject = null;
                spreadControl.SizeChanged -= new EventHandler(OnSheetViewResize);
                spreadControl.SizeChanged += new EventHandler(OnSheetViewResize);
                spreadControl.RightToLeftChanged -= new EventHandler(OnSpreadRefresh);
                spreadControl.RightToLeftChanged += new EventHandler(OnSpreadRefresh);
            }
            // Runs after every model field is set, matching the same call near the end of
            // DetachSheetView.
            ClearActiveViewportInfo();
        }

        /// <summary>
        /// The event arguments carry the changed range, which is passed unchanged to the
        /// active-cell IME check.
        /// </summary>
        private void HandleStyleModelRangeChange(object sender, global::StyleChangedEventArgs e)
        {
            UpdateImeForActiveCell(e.Row, e.Column, e.RowCount, e.ColumnCount);
        }
        /// <summary>
        /// Reapplies IME mode only when the changed range touches the active cell's row or column,
        /// or when both row and column are -1.
        /// </summary>
        internal void UpdateImeForActiveCell(int row, int column, int rowCount, int columnCount)
        {
            SheetView sheetView = GetSheetView();
            if (sheetView == null)
            {
                return;
            }
            // The column test counts column + columnCount itself as inside the range. For example,
            // column 2 with columnCount 3 and active column 5 gives 2 <= 5 and 5 >= 5, so it
            // matches. Either the column test or the row test alone is enough.
            if (column <= sheetView.ActiveColumnIndex && column + columnCount >= sheetView.ActiveColumnIndex || (row <= sheetView.ActiveRowIndex && row + rowCount >= sheetView.ActiveRowIndex || row == -1 && column == -1))
            {
                // Skipped while a DefaultSheetDataModel has change events suspended, or while the
                // sheet's layout is dirty. Otherwise SetAutoImeMode runs before ApplyImeMode.
                if (!(sheetView.DataModel is DefaultSheetDataModel) || !((DefaultSheetDataModel)sheetView.DataModel).ChangeEventsSuspended)
                {
                    if (!sheetView.isLayoutDirty)
                    {
                        SetAutoImeMode();
                        ApplyImeMode();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when no sheet is cached, so calling it twice in a row is harmless.
        /// </summary>
        internal void DetachSheetView()
        {
            if (cachedSheetView == null)
            {
                return;
            }
            // Model handlers are removed only when Worksheet is non-null and
            // IsCalculationSuspended is true. The property has to read as it did at attach time
            // for those subscriptions to be undone.
            bool designMode = cachedSheetView.Worksheet != null && cachedSheetView.IsCalculationSuspended;
            // The pane is disposed and then nulled on every detach.
            if (this.pane != null)
            {
                this.pane.Dispose();
            }
            this.pane = null;
            // The note, drawing and validation containers are given back to the sheet's first
            // owner, undoing their attachment to this control.
            RalraNo spread = cachedSheetView.GetFirstOwner();
            if (cachedSheetView.NotesContainer != null)
            {
                cachedSheetView.NotesContainer.AttachOwner(spread, true, false);
            }
            if (cachedSheetView.DrawingContainer != null)
            {
                cachedSheetView.DrawingContainer.AttachOwner(spread, true, false);
            }
            if (cachedSheetView.validationNote != null)
            {
                cachedSheetView.validationNote.AttachOwner(spread, true, false);
            }
            if (spreadControl != null)
            {
                spreadControl.ActiveWindowlessObject = null;
                spreadControl.SizeChanged -= new EventHandler(OnSheetViewResize);
            }
            // Unhooks the filter-bar handler through the filterBar field, while attach went
            // through the FilterBar property.
            if (cachedSheetView.filterBar != null)
            {
                cachedSheetView.filterBar.PropertyChanged -= OnFilterBarPropertyChanged;
            }

            // Removes every handler that AttachSheetView added inside its IsCalculationSuspended
            // branch. This needs the model fields still set, so it must stay before the nulling
            // below.
            if (designMode)
            {
                cachedSheetView.CellChanged -= new SheetViewEventHandler(OnSheetCellsChanged);
                cachedSheetView.ColumnChanged -= new SheetViewEventHandler(OnSheetColumnsChanged);
                cachedSheetView.RowChanged -= new SheetViewEventHandler(OnSheetRowsChanged);
                cachedSheetView.TablePropertyChanged -= new global::WorkbookEventHandler(InvalidateTableChange);
                rowHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnSheetDataModelChanged);
                sheetStyleModel.Changed -= new SheetStyleModelEventHandler(OnRowStyleModelChanged);
                axisModel.Changed -= new SheetAxisModelEventHandler(OnRowAxisModelChanged);
                spanModel2.Changed -= new SheetSpanModelEventHandler(OnRowSpanModelChanged);
                columnHeaderDataModel.Changed -= new SheetDataModelEventHandler(OnDataModelHeaderChanged);
                styleModel2.Changed -= new SheetStyleModelEventHandler(OnColumnHeaderStyleChanged);
                filterBarStyleModel.Changed -= new SheetStyleModelEventHandler(OnFilterBarStyleChanged);
                columnHeaderRowAxisModel.Changed -= new SheetAxisModelEventHandler(OnColumnAxisModelChanged);
                columnHeaderSpanModel.Changed -= new SheetSpanModelEventHandler(OnColumnSpanModelChanged);
                columnFooterDataModel.Changed -= new SheetDataModelEventHandler(OnColumnFooterDataChanged);
                columnFooterStyleModel.Changed -= new SheetStyleModelEventHandler(OnColumnFooterStyleChanged);
                columnFooterRowAxisModel.Changed -= new SheetAxisModelEventHandler(OnFilterAxisModelChanged);
                columnFooterSpanModel.Changed -= new SheetSpanModelEventHandler(OnFooterSpanModelChanged);
                dataModel.Changed -= new SheetDataModelEventHandler(OnSheetDataModelUpdated);
                styleModel.Changed -= new SheetStyleModelEventHandler(OnCellStyleModelChanged);
                if (styleModel is DefaultSheetStyleModel)
                {
                    ((DefaultSheetStyleModel)styleModel).StyleChanged -= new DefaultSheetStyleModel.StyleChangedHandler(HandleStyleModelRangeChange);
                }
                rowAxisModel.Changed -= new SheetAxisModelEventHandler(OnRowAxisChanged);
                columnAxisModel.Changed -= new SheetAxisModelEventHandler(OnColumnAxisChanged);
                spanModel.Changed -= new SheetSpanModelEventHandler(OnSpanModelChanged);
                selectionModel.Changed -= new SheetSelectionModelEventHandler(InvalidateSelection);
                cachedSheetView.ShapeChanged -= new global::ChangeHandler(OnShapeInvalidated);
                sheetCornerStyleModel.Changed -= new SheetStyleModelEventHandler(HandleStyleModelChanged);
                sheetCornerDataModel.Changed -= new SheetDataModelEventHandler(HandleDataModelChanged);
                sheetCornerSpanModel.Changed -= new SheetSpanModelEventHandler(HandleSpanModelChanged);
            }

            // The fields are cleared only after unsubscribing, since each -= above reads them.
            // After this, cachedSheetView is null, which makes the next AttachSheetView start from
            // scratch.
            sheetCornerStyleModel = null;
            sheetCornerDataModel = null;
            sheetCornerSpanModel = null;

            cachedSheetView = null;
            rowHeaderDataModel = null;
            sheetStyleModel = null;
            axisModel = null;
            spanModel2 = null;
            columnHeaderDataModel = null;
            styleModel2 = null;
            filterBarStyleModel = null;
            columnHeaderRowAxisModel = null;
            columnHeaderSpanModel = null;
            columnFooterDataModel = null;
            columnFooterStyleModel = null;
            columnFooterRowAxisModel = null;
            columnFooterSpanModel = null;
            dataModel = null;
            styleModel = null;
            rowAxisModel = null;
            columnAxisModel = null;
            spanModel = null;
            selectionModel = null;

            ClearActiveViewportInfo();

            // The binding context is refreshed, then the PositionChanged handler is removed and
            // bindingManager is cleared, so the next attach looks the manager up again.
            if (spreadControl != null)
            {
                this.bindingContext = spreadControl.BindingContext;
            }
            SheetView sheetView = GetSheetView();
            if (this.bindingContext != null && this.bindingManager != null)
            {
                this.bindingManager.PositionChanged -= new EventHandler(OnDataSourcePositionChanged);
                this.bindingManager = null;
            }
            // SizeChanged was already removed above, so only the click, focus and right-to-left
            // handlers remain to be unhooked here.
            ActionButton.Click -= new EventHandler(OnTextTipTick);
            if (spreadControl != null)
            {
                spreadControl.LostFocus -= new EventHandler(OnApplicationIdle);
                spreadControl.RightToLeftChanged -= new EventHandler(OnSpreadRefresh);
            }
            UnhookParentFormEvents();
        }

        /// <summary>
        /// On Remove, the four per-sheet handlers are removed from the removed sheet only. On
        /// Refresh, they are removed from every sheet now in sheetViews. Any other action does
        /// nothing.
        /// </summary>
        private void DetachRemovedSheetViews(object sender, CollectionChangeEventArgs e)
        {
            switch (e.Action)
            {
                case CollectionChangeAction.Remove:
                    ((SheetView)e.Element).PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
                    ((SheetView)e.Element).PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(HandleSheetViewPropertyChanging);
                    ((SheetView)e.Element).CustomNameChanged -= new CustomNameEventHandle(HandleCustomNameChanged);
                    ((SheetView)e.Element).TableChanged -= new TableChangedEventHandler(HandleTableChanged);
                    break;
                case CollectionChangeAction.Refresh:
                    foreach (SheetView sheetView in sheetViews)
                    {
                        sheetView.CustomNameChanged -= new CustomNameEventHandle(HandleCustomNameChanged);
                        sheetView.TableChanged -= new TableChangedEventHandler(HandleTableChanged);
                        sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
                        sheetView.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(HandleSheetViewPropertyChanging);
                    }
                    break;
            }
        }

        /// <summary>
        /// Does nothing when there is no control or it has touch focus. Otherwise it redraws
        /// selection borders only when the sender is activeSpreadView's own sheet and the property
        /// is SelectionPolicy.
        /// </summary>
        internal void HandleSheetViewPropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
        {
            if (spreadControl == null || spreadControl.hasTouchFocus)
            {
                return;
            }
            SpreadView workbook = GetActiveWorkbook();
            if (activeSpreadView != null)
            {
                SheetView sheetView = activeSpreadView.GetSheetView();
                SheetView sheetView2 = sheetView;
                if (sheetView != null && sheetView2 == sender && e.PropertyName == "SelectionPolicy")
                {
                    activeSpreadView.UpdateSelectionBorders();
                }
            }
        }

        /// <summary>
        /// Rewires per-sheet events for added or removed sheets and chooses an active sheet. It
        /// then makes sure the cached models belong to the sheet GetSheetView now returns,
        /// reattaching when they differ.
        /// </summary>
        private void HandleSheetViewsChanged(object sender, CollectionChangeEventArgs e)
        {
            SheetView sheetView;
            switch (e.Action)
            {
                case CollectionChangeAction.Add:

                    sheetView = (SheetView)e.Element;
                    // The remove-then-add pairs keep exactly one subscription per handler, even if
                    // the same sheet is added again.
                    sheetView.CustomNameChanged -= HandleCustomNameChanged;
                    sheetView.CustomNameChanged += HandleCustomNameChanged;
                    sheetView.TableChanged -= HandleTableChanged;
                    sheetView.TableChanged += HandleTableChanged;
                    sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
                    sheetView.PropertyChanged += new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
                    sheetView.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(HandleSheetViewPropertyChanging);
                    sheetView.PropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(HandleSheetViewPropertyChanging);
                    // An added sheet becomes active only when it is visible and either no sheet is
                    // active or it is the only sheet in the collection.
                    if (activeSheet == -1 || sheetViews.Count == 1)
                    {
                        if (IsSheetVisible(sheetView))
                        {
                            SetActiveSheetIndexInternal(sheetViews.IndexOf(sheetView), true);
                        }
                    }
                    if (!spreadControl.hasTouchFocus)
                    {
                        // A full layout reset happens when the tab strip is AsNeeded with two or
                        // more sheets, or when the added sheet is the one shown. Otherwise only
                        // the left tab is notified. The tabs are refreshed in both cases.
                        if (this.TabStripVisibility3 == TabStripPolicy.AsNeeded && sheetViews.Count >= 2 || e.Element == GetSheetView())
                        {
                            ResetLayout();
                        }
                        else
                        {
                            NotifyLeftTabChanged();
                        }
                        Owner.TabStrip.RefreshTabs();
                        SheetView sheetView2 = this.GetSheetView();
                        if (sheetView2 != null && sheetView2 == sheetView && formulaTextBox != null)
                        {
                            RefreshFormulaTextBox(false);
                        }
                    }
                    // IsTouchStatus is cleared at the end of Add and Remove, whether or not touch
                    // focus skipped the work above.
                    IsTouchStatus = false;
                    break;

                case CollectionChangeAction.Remove:
                    {
                        sheetView = (SheetView)e.Element;
                        // Captured before any reattach, so the formula box is refreshed later only
                        // if the removed sheet was the one being shown.
                        bool wasActiveSheet = sheetView == GetSheetView();

                        sheetView.CustomNameChanged -= HandleCustomNameChanged;
                        sheetView.TableChanged -= HandleTableChanged;
                        sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(OnSheetViewPropertyChanged);
                        sheetView.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(HandleSheetViewPropertyChanging);

                        bool sheetReattached = false;
                        bool activeSheetReset = false;
                        // Outside design mode, when no sheet is active the last remaining one is
                        // chosen. For example, with 3 sheets left the index becomes 2. When that
                        // happens, the reattach and layout reset just below are skipped.
                        if (((Owner.Site == null) || !Owner.Site.DesignMode) && (ActiveSheetIndex == -1))
                        {
                            if (sheetViews.Count > 0)
                            {
                                ActiveSheetIndex = sheetViews.Count - 1;
                                activeSheetReset = true;
                            }
                        }
                        if (!activeSheetReset && !spreadControl.hasTouchFocus)
                        {
                            // When the removed sheet is still the cached one, its models are
                            // released and the view attaches to whatever GetSheetView now returns.
                            if (sheetView == cachedSheetView)
                            {
                                DetachSheetView();
                                AttachSheetView();
                                sheetReattached = true;
                            }
                            ResetLayout();
                        }
                        if (!spreadControl.hasTouchFocus)
                        {
                            if (sheetReattached)
                            {
                                Owner.RefreshActiveSheet(false);
                            }
                            // The frozen counts and cached active cell are copied from the new
                            // active sheet. With no sheet left, they all become 0 and the formula
                            // box is made read-only.
                            SheetView newActiveSheetView = GetSheetView();
                            if (newActiveSheetView != null)
                            {
                                this.frozenRowCount = newActiveSheetView.FrozenRowCount;
                                this.frozenColumnCount = newActiveSheetView.FrozenColumnCount;
                                this.frozenTrailingRowCount = newActiveSheetView.FrozenTrailingRowCount;
                                this.frozenTrailingColumnCount = newActiveSheetView.FrozenTrailingColumnCount;
                                this.cachedActiveRow = newActiveSheetView.ActiveRowIndex;
                                this.cachedActiveColumn = newActiveSheetView.ActiveColumnIndex;
                                if (formulaTextBox != null)
                                {
                                    // The box is read-only only when the sheet is in ReadOnly mode
                                    // and no sheet is being edited (EditingSheetViewIndex is -1).
                                    formulaTextBox.ReadOnly = newActiveSheetView.EffectiveOperationMode == OperationMode.ReadOnly && EditingSheetViewIndex == -1;
                                }
                            }
                            else
                            {
                                if (formulaTextBox != null)
                                {
                                    formulaTextBox.ReadOnly = true;
                                }
                                this.frozenRowCount = 0;
                                this.frozenColumnCount = 0;
                                this.frozenTrailingRowCount = 0;
                                this.frozenTrailingColumnCount = 0;
                                this.cachedActiveRow = 0;
                                this.cachedActiveColumn = 0;
                            }
                            if (wasActiveSheet && newActiveSheetView != null && formulaTextBox != null)
                            {
                                RefreshFormulaTextBox(false);
                            }
                            // When ScrollOffset is at or past the new sheet count, LeftTab moves
                            // to the active sheet's index. For example, if 3 sheets remain and
                            // ScrollOffset is 3, LeftTab becomes that index.
                            if (this.ScrollOffset >= this.sheetViews.Count)
                            {
                                this.LeftTab = this.sheetViews.IndexOf(GetSheetView());
                            }
                            // Drops the removed sheet's entry from ExtraProperties. When the last
                            // sheet is gone, the tab strip is refreshed to show no tabs.
                            this.ExtraProperties.Remove(e.Element);
                            if (this.sheetViews.Count == 0 && spreadControl.TabStrip != null)
                            {
                                spreadControl.TabStrip.RefreshTabs();
                            }
                        }
                        IsTouchStatus = false;
                    }
                    break;

                // Refresh re-subscribes handlers on every sheet and notifies the left tab. When
                // state notification is enabled, it also raises a state change with the default
                // StateType.
                case CollectionChangeAction.Refresh:
                    AttachSheetViewEvents();
                    NotifyLeftTabChanged();
                    if (!spreadControl.hasTouchFocus && spreadControl.IsStateNotificationEnabled())
                    {
                        spreadControl.NotifyStateChanged(default(GrapeCity.Spreadsheet.UI.StateType));
                    }
                    break;
            }
            // With no active sheet, or when the first sheet has just been added, the view fully
            // reattaches. Layout is reset only if RootContainer exists, and scroll bars only
            // without touch focus.
            if ((this.ActiveSheetIndex == -1) || ((e.Action == CollectionChangeAction.Add) && (((SheetViewCollection)sender).Count == 1)))
            {
                DetachSheetView();
                if (this.RootContainer != null)
                {
                    this.ResetLayout();
                }

                if (!spreadControl.hasTouchFocus)
                {
                    ResetHorizontalScrollBars();
                    ResetVerticalScrollBars();
                }

                AttachSheetView();
            }
            // A removed sheet must not stay referenced as the focused item or element.
            if (e.Action == CollectionChangeAction.Remove && (this.focusedItem == e.Element || this.focusedElement == e.Element))
            {
                this.focusedItem = null;
                this.focusedElement = null;
            }
            // Final guard for every action: if the cache still differs from the current sheet, the
            // view reattaches and reloads scrolling content info. When the block above already
            // reattached successfully, the two match and this is skipped.
            if (this.cachedSheetView != this.GetSheetView())
            {
                DetachSheetView();
                AttachSheetView();
                RenderContext.LoadScrollingContentInfo();
            }
            return;
        }

        /// <summary>
        /// Removes the four per-sheet handlers from every sheet currently in sheetViews. A sheet
        /// removed earlier is not reached here.
        /// </summary>
        internal void DetachSheetViewEvents()
        {
            foreach (SheetView sheetView in this.sheetViews)
            {
                sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(this.OnSheetViewPropertyChanged);
                sheetView.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.HandleSheetViewPropertyChanging);
                sheetView.CustomNameChanged -= new CustomNameEventHandle(this.HandleCustomNameChanged);
                sheetView.TableChanged -= new TableChangedEventHandler(this.HandleTableChanged);
            }
        }

        /// <summary>
        /// Re-subscribes the same four handlers on every sheet. Each is removed first, so calling
        /// this repeatedly never doubles a subscription.
        /// </summary>
        internal void AttachSheetViewEvents()
        {
            foreach (SheetView sheetView in this.sheetViews)
            {
                sheetView.PropertyChanged -= new SheetViewPropertyChangeEventHandler(this.OnSheetViewPropertyChanged);
                sheetView.PropertyChanged += new SheetViewPropertyChangeEventHandler(this.OnSheetViewPropertyChanged);
                sheetView.PropertyChanging -= new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.HandleSheetViewPropertyChanging);
                sheetView.PropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.HandleSheetViewPropertyChanging);
                sheetView.CustomNameChanged -= new CustomNameEventHandle(this.HandleCustomNameChanged);
                sheetView.CustomNameChanged += new CustomNameEventHandle(this.HandleCustomNameChanged);
                sheetView.TableChanged -= new TableChangedEventHandler(this.HandleTableChanged);
                sheetView.TableChanged += new TableChangedEventHandler(this.HandleTableChanged);
            }
        }
        /// <summary>
        /// On table removal, drops the table's cached range and, when cell overflow is allowed,
        /// resets the span cache. Every change, removal or not, is then forwarded to the control.
        /// </summary>
        internal void HandleTableChanged(object sender, TableChangedEventArgs e)
        {
            if (e.Type == TableChangeType.Remove)
            {
                if (tableRangeCache.ContainsKey(e.Table))
                {
                    tableRangeCache.Remove(e.Table);
                }
                if (AllowCellOverflow)
                {
                    ResetSpanCache();
                }
            }
            spreadControl.InvokeTableChanged(sender, e);
        }

        /// <summary>
        /// Forwards custom-name changes to the control with the original sender and arguments.
        /// </summary>
        internal void HandleCustomNameChanged(object sender, CustomNameChangedEventArgs e)
        {
            spreadControl.InvokeCustomNameChanged(sender, e);
        }
        /// <summary>
        /// While layout is suspended, this only sets hasPendingNoteUpdate. A single cell with
        /// non-negative indices goes straight to UpdateCellNote with a null sheet. Larger ranges
        /// need a notes container with AutoUpdateNotes on, and a DefaultSheetStyleModel with at
        /// least one row and one column.
        /// </summary>
        internal void RefreshNotesInRange(int row, int column, int rowCount, int columnCount)
        {
            if (LayoutSuspended)
            {
                hasPendingNoteUpdate = true;
                return;
            }
            if (row != -1 && column != -1 && rowCount == 1 && columnCount == 1)
            {
                UpdateCellNote(row, column, null);
                return;
            }
            SheetView sheetView = GetSheetView();
            if (sheetView == null || sheetView.NotesContainer == null || !sheetView.AutoUpdateNotes)
            {
                return;
            }
            DefaultSheetStyleModel defaultSheetStyleModel = sheetView.StyleModel as DefaultSheetStyleModel;
            if (defaultSheetStyleModel != null)
            {
                if (defaultSheetStyleModel.RowCount < 1 || defaultSheetStyleModel.ColumnCount < 1)
                {
                    return;
                }
            }
            // The container is refreshed before the isBusy check, so it refreshes even when
            // per-cell updates are skipped.
            sheetView.NotesContainer.RefreshNotes();
            if (sheetView.isBusy)
            {
                return;
            }
            // A negative row or column means the whole axis: start at 0 with the sheet's full
            // count. Otherwise the view index is converted to a model index, while the count is
            // left as given.
            int firstRow = row;
            int firstColumn = column;
            int rows = rowCount;
            int columns = columnCount;
            if (firstRow < 0)
            {
                firstRow = 0;
                rows = sheetView.RowCount;
            }
            else
            {
                firstRow = sheetView.GetModelRowFromViewRow(firstRow);
            }
            if (firstColumn < 0)
            {
                firstColumn = 0;
                columns = sheetView.ColumnCount;
            }
            else
            {
                firstColumn = sheetView.GetModelColumnFromViewColumn(firstColumn);
            }
            // The last index is clamped to the sheet. For example, row -1 on a 100-row sheet gives
            // firstRow 0, rows 100 and lastRow min(99, 99) = 99. Row 10 with rowCount 5, mapping
            // to model row 10, gives lastRow 14.
            int lastRow = Math.Min(sheetView.RowCount - 1, firstRow + rows - 1);
            int lastColumn = Math.Min(sheetView.ColumnCount - 1, firstColumn + columns - 1);
            // Existing notes are walked from the last index down to 0. If UpdateCellNote removes
            // the current note, indices still to be visited do not shift. Each note inside the
            // model range is updated at its view position.
            if (sheetView.Models.Data is IOptimizedEnumerationSupport2)
            {
                int count = sheetView.NotesContainer.ContainedObjects.Count;
                for (int i = count - 1; i >= 0; i--)
                {
                    DrawingSpace.Internal.CellNote cellNote = (DrawingSpace.Internal.CellNote)sheetView.NotesContainer.ContainedObjects[i];
                    if (cellNote.Row >= firstRow && cellNote.Row <= lastRow && cellNote.Column >= firstColumn && cellNote.Column <= lastColumn)
                    {
                        UpdateCellNote(sheetView.GetViewRowFromModelRow(cellNote.Row), sheetView.GetViewColumnFromModelColumn(cellNote.Column), sheetView);
                    }
                }

                // The non-empty-cell enumerator is a GroupDataModel's EnumNotes, or else an
                // EnumNotes property whose type implements the interface, matched by name. Failing
                // both, it is the data model itself, which the enclosing is-check guarantees.
                IOptimizedEnumerationSupport2 optimizedEnumerationSupport;
                GroupDataModel groupDataModel = sheetView.Models.Data as GroupDataModel;
                if (groupDataModel != null)
                {
                    optimizedEnumerationSupport = groupDataModel.EnumNotes;
                }
                else
                {
                    PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(sheetView.Models.Data)["EnumNotes"];
                    if (propertyDescriptor != null && propertyDescriptor.PropertyType.GetInterface(typeof(IOptimizedEnumerationSupport2).Name, false) != null)
                    {
                        optimizedEnumerationSupport = (IOptimizedEnumerationSupport2)propertyDescriptor.GetValue(sheetView.Models.Data);
                    }
                    else
                    {
                        optimizedEnumerationSupport = (IOptimizedEnumerationSupport2)sheetView.Models.Data;
                    }
                }

                // Searching from firstRow - 1 lets firstRow itself be found, and -1 ends the walk.
                // For example, firstRow 0 starts the search at -1. Columns are scanned the same
                // way from firstColumn - 1.
                int nextRow = optimizedEnumerationSupport.NextNonEmptyRow(firstRow - 1);
                while (nextRow != -1 && nextRow <= lastRow)
                {
                    int nextColumn = optimizedEnumerationSupport.NextNonEmptyColumnInRow(nextRow, firstColumn - 1);
                    while (nextColumn != -1 && nextColumn <= lastColumn)
                    {
                        UpdateCellNote(sheetView.GetViewRowFromModelRow(nextRow), sheetView.GetViewColumnFromModelColumn(nextColumn), sheetView);
                        nextColumn = optimizedEnumerationSupport.NextNonEmptyColumnInRow(nextRow, nextColumn);
                    }
                    nextRow = optimizedEnumerationSupport.NextNonEmptyRow(nextRow);
                }
            }
            else
            {
                // Without the optimized interface, every cell in the rows by columns block is
                // visited, with model indices mapped back to view indices.
                for (int k = 0; k < rows; k++)
                {
                    for (int l = 0; l < columns; l++)
                    {
                        UpdateCellNote(sheetView.GetViewRowFromModelRow(firstRow + k), sheetView.GetViewColumnFromModelColumn(firstColumn + l), sheetView);
                    }
                }
            }
        }
        /// <summary>
        /// Does nothing without a formula box, and forces it read-only when the sheet has no rows
        /// or no columns. Otherwise it acts only when no formula is held and the changed row
        /// (byRow) or column is the active one. For example, with byRow, rowIndex 4 and active row
        /// 5, the box is untouched.
        /// </summary>
        private void UpdateFormulaReadOnly(SheetView sheetView, int rowIndex, int columnIndex, bool byRow)
        {
            if (this.formulaTextBox == null)
            {
                return;
            }
            if (sheetView.RowCount == 0 || sheetView.ColumnCount == 0)
            {
                this.formulaTextBox.ReadOnly = true;
                return;
            }
            // The same condition as in the removal path also applies here: a ReadOnly sheet is
            // skipped unless a sheet is being edited. When it passes, the box becomes read-only if
            // the active cell is locked or not editable.
            if (!this.IsFormulaHolding && (byRow && sheetView.ActiveRowIndex == rowIndex || !byRow && sheetView.ActiveColumnIndex == columnIndex) && (sheetView.EffectiveOperationMode != OperationMode.ReadOnly || this.EditingSheetViewIndex != -1))
            {
                this.formulaTextBox.ReadOnly = IsActiveCellLocked(sheetView) || !IsActiveCellEditable(sheetView);
            }
        }
    }
}
