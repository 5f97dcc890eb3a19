/*
 * Binds a spread view to the models of its current sheet and keeps sheet-collection events wired.
 * AttachSheetViewModels copies the current sheet's header, footer, corner, cell, axis, span and
 * selection models into fields and subscribes to their change events. DetachSheetViewModels
 * removes those subscriptions, gives owned containers back to the sheet's first owner and nulls
 * the fields, so the two are run as a detach-then-attach pair when the current sheet changes.
 * HandleSheetViewCollectionChanged does this after sheets are added, removed or refreshed,
 * whenever the cached activeSheetView no longer matches GetSheetView(). UpdateNotesInRange and
 * UpdateEditorReadOnly refresh cell notes and the formula editor's read-only state after a cell
 * range changes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Runtime.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.UI;

namespace FarPoint.Win.Spread;

public partial class SpreadView : ISerializable, IDisposable, global::IPageLayoutMetrics
{
    /// <summary>
    /// Caches the current sheet's models in fields and hooks their events. Each subscription is
    /// removed before it is added, so calling this twice in a row leaves a single handler per event
    /// rather than two.
    /// </summary>
    internal void AttachSheetViewModels()
    {
        SheetView sheetViewInternal = GetSheetView();
        // Does nothing when there is no current sheet or the sheet belongs to another workbook
        // than the control's; the fields then keep whatever values they had, which is null after a
        // detach.
        if (sheetViewInternal == null || sheetViewInternal.Worksheet.Workbook != spreadControl.Workbook)
        {
            return;
        }
        // The fields must be filled before the subscriptions below, which hook handlers through
        // them. Some field names do not match the model they receive: columnSpanModel holds the
        // sheet corner's span model, rowSpanModel the column header's span model, dataModel and
        // styleModel the column header's models. The handler wiring follows the fields.
        activeSheetView = sheetViewInternal;
        sheetDataModel = sheetViewInternal.RowHeaderDataModel;
        sheetStyleModel = sheetViewInternal.RowHeaderStyleModel;
        sheetAxisModel = sheetViewInternal.RowHeaderColumnAxisModel;
        sheetSpanModel = sheetViewInternal.RowHeaderSpanModel;
        dataModel = sheetViewInternal.ColumnHeaderDataModel;
        styleModel = sheetViewInternal.ColumnHeaderStyleModel;
        filterBarStyleModel = sheetViewInternal.FilterBarInnerStyleModel;
        columnHeaderRowAxisModel = sheetViewInternal.ColumnHeaderRowAxisModel;
        rowSpanModel = sheetViewInternal.ColumnHeaderSpanModel;
        columnFooterDataModel = sheetViewInternal.ColumnFooterDataModel;
        columnFooterStyleModel = sheetViewInternal.ColumnFooterStyleModel;
        columnFooterRowAxisModel = sheetViewInternal.ColumnFooterRowAxisModel;
        columnFooterSpanModel = sheetViewInternal.ColumnFooterSpanModel;
        viewDataModel = sheetViewInternal.DataModel;
        viewStyleModel = sheetViewInternal.StyleModel;
        rowAxisModel = sheetViewInternal.RowAxisModel;
        columnAxisModel = sheetViewInternal.ColumnAxisModel;
        spanModel = sheetViewInternal.SpanModel;
        selectionModel = sheetViewInternal.SelectionModel;
        columnSpanModel = sheetViewInternal.SheetCornerSpanModel;
        sheetCornerDataModel = sheetViewInternal.SheetCornerDataModel;
        sheetCornerStyleModel = sheetViewInternal.SheetCornerStyleModel;
        if (activeSheetView.FilterBar != null)
        {
            // Removing before adding keeps exactly one filter bar subscription even if this method
            // runs again without a detach.
            activeSheetView.FilterBar.PropertyChanged -= OnFilterBarHeightChanged;
            activeSheetView.FilterBar.PropertyChanged += OnFilterBarHeightChanged;
        }
        contentHorizonLayoutEngine = null;
        contentVerticalLayoutEngine = null;
        // These four sheet-level handlers are removed for any sheet but re-added only inside the
        // worksheet branch, so a sheet that is not a worksheet ends up without them.
        activeSheetView.CellChanged -= HandleCellsChanged;
        activeSheetView.ColumnChanged -= HandleColumnsChanged;
        activeSheetView.RowChanged -= HandleRowsChanged;
        activeSheetView.TablePropertyChanged -= InvalidateTableStyleCells;
        bool isWorksheet = activeSheetView.IsWorksheet;
        // For a sheet that is not a worksheet the model fields are still cached, but none of their
        // change events are hooked.
        if (isWorksheet)
        {
            sheetDataModel.Changed -= OnSheetDataModelChanged;
            sheetStyleModel.Changed -= OnSheetStyleModelChanged;
            sheetAxisModel.Changed -= OnSheetAxisModelChanged;
            sheetSpanModel.Changed -= OnSpanModelChanged;
            activeSheetView.ShapeChanged -= OnDrawingShapeRedraw;
            sheetCornerStyleModel.Changed -= OnSheetCornerStyleModelChanged;
            sheetCornerDataModel.Changed -= OnSheetCornerDataModelChanged;
            columnSpanModel.Changed -= OnSheetSpanModelChanged;
            dataModel.Changed -= OnDataModelHeaderChanged;
            styleModel.Changed -= OnColumnHeaderStyleChanged;
            filterBarStyleModel.Changed -= OnFilterBarStyleChanged;
            columnHeaderRowAxisModel.Changed -= OnSimpleAxisChanged;
            rowSpanModel.Changed -= OnSpanModelChangedLayout;
            columnFooterDataModel.Changed -= OnColumnFooterDataChanged;
            columnFooterStyleModel.Changed -= OnColumnFooterStyleChanged;
            columnFooterRowAxisModel.Changed -= OnAxisChanged;
            columnFooterSpanModel.Changed -= OnSpanModelChangedRefresh;
            viewDataModel.Changed -= OnSheetDataModelUpdated;
            viewStyleModel.Changed -= OnCellStyleChanged;
            // The range-level ModelChanged event exists only on DefaultSheetStyleModel, so it is
            // reached through a type check; it feeds OnStyleModelRangeChanged and from there the
            // IME update.
            if (viewStyleModel is FarPoint.Win.Spread.Model.DefaultSheetStyleModel)
            {
                ((FarPoint.Win.Spread.Model.DefaultSheetStyleModel)viewStyleModel).ModelChanged -= OnStyleModelRangeChanged;
            }
            rowAxisModel.Changed -= OnRowAxisAppearanceChanged;
            columnAxisModel.Changed -= OnColumnAxisChanged;
            spanModel.Changed -= OnSpanChanged;
            selectionModel.Changed -= UpdateSelectionInvalidation;
            activeSheetView.CellChanged += HandleCellsChanged;
            activeSheetView.ColumnChanged += HandleColumnsChanged;
            activeSheetView.RowChanged += HandleRowsChanged;
            activeSheetView.TablePropertyChanged += InvalidateTableStyleCells;
            sheetDataModel.Changed += OnSheetDataModelChanged;
            sheetStyleModel.Changed += OnSheetStyleModelChanged;
            sheetAxisModel.Changed += OnSheetAxisModelChanged;
            sheetSpanModel.Changed += OnSpanModelChanged;
            activeSheetView.ShapeChanged += OnDrawingShapeRedraw;
            sheetCornerStyleModel.Changed += OnSheetCornerStyleModelChanged;
            sheetCornerDataModel.Changed += OnSheetCornerDataModelChanged;
            columnSpanModel.Changed += OnSheetSpanModelChanged;
            // A BaseSheetDataModel takes the header handler through AddChangedHandler; any other
            // data model gets it through its Changed event.
            if (dataModel is FarPoint.Win.Spread.Model.BaseSheetDataModel)
            {
                ((FarPoint.Win.Spread.Model.BaseSheetDataModel)dataModel).AddChangedHandler(OnDataModelHeaderChanged);
            }
            else
            {
                dataModel.Changed += OnDataModelHeaderChanged;
            }
            styleModel.Changed += OnColumnHeaderStyleChanged;
            filterBarStyleModel.Changed += OnFilterBarStyleChanged;
            columnHeaderRowAxisModel.Changed += OnSimpleAxisChanged;
            rowSpanModel.Changed += OnSpanModelChangedLayout;
            if (columnFooterDataModel is FarPoint.Win.Spread.Model.BaseSheetDataModel)
            {
                ((FarPoint.Win.Spread.Model.BaseSheetDataModel)columnFooterDataModel).AddChangedHandler(OnColumnFooterDataChanged);
            }
            else
            {
                columnFooterDataModel.Changed += OnColumnFooterDataChanged;
            }
            columnFooterStyleModel.Changed += OnColumnFooterStyleChanged;
            columnFooterRowAxisModel.Changed += OnAxisChanged;
            columnFooterSpanModel.Changed += OnSpanModelChangedRefresh;
            viewDataModel.Changed += OnSheetDataModelUpdated;
            viewStyleModel.Changed += OnCellStyleChanged;
            if (viewStyleModel is FarPoint.Win.Spread.Model.DefaultSheetStyleModel)
            {
                ((FarPoint.Win.Spread.Model.DefaultSheetStyleModel)viewStyleModel).ModelChanged += OnStyleModelRangeChanged;
            }
            rowAxisModel.Changed += OnRowAxisAppearanceChanged;
            columnAxisModel.Changed += OnColumnAxisChanged;
            spanModel.Changed += OnSpanChanged;
            selectionModel.Changed += UpdateSelectionInvalidation;
        }
        if (spreadControl != null)
        {
            // The binding context is read again on each attach, so a context assigned to the
            // control after construction is picked up.
            bindingContext = spreadControl.BindingContext;
        }
        // Position syncing is set up only for a data-bound sheet whose data model implements
        // IDataSourceSupport, and only when this view has no Parent.
        if (bindingContext != null && sheetViewInternal.DataSource != null && sheetViewInternal.DataModel is FarPoint.Win.Spread.Model.IDataSourceSupport && Parent == null)
        {
            FarPoint.Win.Spread.Model.IDataSourceSupport dataSourceSupport = (FarPoint.Win.Spread.Model.IDataSourceSupport)sheetViewInternal.DataModel;
            DataView dataView = dataSourceSupport.GetDataView(false);
            if (sheetViewInternal.DataSource is DataSet)
            {
                // For a DataSet the currency manager is looked up by the data set plus a data
                // member, here the name of the table behind the model's DataView, as the
                // BindingContext indexer expects; DataTable, DataView and IList sources are looked
                // up by the source alone.
                bindingManager = bindingContext[sheetViewInternal.DataSource, dataView.Table.TableName];
            }
            else if (sheetViewInternal.DataSource is DataTable || sheetViewInternal.DataSource is DataView)
            {
                bindingManager = bindingContext[sheetViewInternal.DataSource];
            }
            else if (sheetViewInternal.DataSource is IList)
            {
                bindingManager = bindingContext[sheetViewInternal.DataSource];
            }
            // PositionChanged is unhooked before being hooked so SyncDataSourcePosition runs once
            // per position change.
            if (bindingManager != null)
            {
                bindingManager.PositionChanged -= SyncDataSourcePosition;
                bindingManager.PositionChanged += SyncDataSourcePosition;
            }
        }
        ((Control)toolTip).Click -= ShowTextTipAtMouse;
        ((Control)toolTip).Click += ShowTextTipAtMouse;
        if (spreadControl != null)
        {
            spreadControl.LostFocus -= OnApplicationIdle;
            spreadControl.LostFocus += OnApplicationIdle;
        }
        // The notes and drawing containers are sized to the control's client area and attached to
        // this control, so their objects draw over the sheet now shown.
        if (sheetViewInternal.NotesContainer != null)
        {
            sheetViewInternal.NotesContainer.SetBounds(spreadControl.ClientRectangle);
            sheetViewInternal.NotesContainer.AttachOwner(spreadControl, true, true);
        }
        if (sheetViewInternal.DrawingContainer != null)
        {
            sheetViewInternal.DrawingContainer.SetBounds(spreadControl.ClientRectangle);
            sheetViewInternal.DrawingContainer.AttachOwner(spreadControl, true, true);
        }
        // Charts are attached to the control only when the enhanced shape engine feature is on and
        // the sheet has at least one chart.
        if (spreadControl != null && spreadControl.Features.EnhancedShapeEngine && sheetViewInternal.ChartList != null && sheetViewInternal.ChartList.Count > 0)
        {
            foreach (SpreadChart chart in sheetViewInternal.ChartList)
            {
                chart.AttachOwner(spreadControl, true, false);
            }
        }
        // The data validation note is reset before being attached to this control.
        if (sheetViewInternal.dataValidationNote != null)
        {
            sheetViewInternal.dataValidationNote.Reset();
            sheetViewInternal.dataValidationNote.AttachOwner(spreadControl, true, true);
        }
        if (spreadControl != null)
        {
            // Clearing the active windowless object on attach means none stays active after the
            // sheet is switched.
            spreadControl.ActiveWindowlessObject = null;
            spreadControl.SizeChanged -= OnSpreadSizeChanged;
            spreadControl.SizeChanged += OnSpreadSizeChanged;
            spreadControl.RightToLeftChanged -= OnRefreshTick;
            spreadControl.RightToLeftChanged += OnRefreshTick;
        }
        // Viewport information cached for the previous models is dropped once the new ones are in
        // place.
        ClearViewportInfoCache();
    }

    /// <summary>
    /// Forwards a style model range change to the IME check with the range's row, column and
    /// counts.
    /// </summary>
    private void OnStyleModelRangeChanged(object sender, global::CellRangeEventArgs e)
    {
        HandleActiveRangeChanged(e.Row, e.Column, e.RowCount, e.ColumnCount);
    }

    /// <summary>
    /// Reapplies the IME mode when a changed range reaches the active cell's column or row, or when
    /// both row and column are -1. The upper bound is inclusive: column 3 with columnCount 2 gives
    /// 3 + 2 = 5, so an active column of 5 still matches. Nothing happens while a
    /// DefaultSheetDataModel is updating or while SkipGridLineUpdate is set.
    /// </summary>
    internal void HandleActiveRangeChanged(int row, int column, int rowCount, int columnCount)
    {
        SheetView sheetView = GetSheetView();
        if (sheetView != null && ((column <= sheetView.ActiveColumnIndex && column + columnCount >= sheetView.ActiveColumnIndex) || (row <= sheetView.ActiveRowIndex && row + rowCount >= sheetView.ActiveRowIndex || (row == -1 && column == -1))) && (!(sheetView.DataModel is FarPoint.Win.Spread.Model.DefaultSheetDataModel defaultSheetDataModel) || !defaultSheetDataModel.IsModelUpdating) && !sheetView.SkipGridLineUpdate)
        {
            // SetAutoImeMode runs before ApplyImeMode.
            SetAutoImeMode();
            ApplyImeMode();
        }
    }

    /// <summary>
    /// Reverses AttachSheetViewModels and nulls every cached model field; a call with no active
    /// sheet returns at once, so repeated detaches are harmless.
    /// </summary>
    internal void DetachSheetViewModels()
    {
        if (activeSheetView == null)
        {
            return;
        }
        // The worksheet test is taken before the fields are nulled and matches the branch in
        // AttachSheetViewModels that hooked the model handlers, with an added check that Worksheet
        // is not null.
        bool flag = activeSheetView.Worksheet != null && activeSheetView.IsWorksheet;
        // The sheet metrics object is disposed and cleared on each detach.
        if (sheetMetrics != null)
        {
            sheetMetrics.Dispose();
        }
        sheetMetrics = null;
        // Notes, drawings and the validation note are handed back to the object returned by
        // GetFirstOwnerSpread, reversing the attach to this control.
        RalraNo ralraNo = activeSheetView.GetFirstOwnerSpread();
        if (activeSheetView.NotesContainer != null)
        {
            activeSheetView.NotesContainer.AttachOwner(ralraNo, true, false);
        }
        if (activeSheetView.DrawingContainer != null)
        {
            activeSheetView.DrawingContainer.AttachOwner(ralraNo, true, false);
        }
        if (activeSheetView.dataValidationNote != null)
        {
            activeSheetView.dataValidationNote.AttachOwner(ralraNo, true, false);
        }
        if (spreadControl != null)
        {
            spreadControl.ActiveWindowlessObject = null;
            // Only SizeChanged is unhooked here; the LostFocus and RightToLeftChanged handlers are
            // removed further down.
            spreadControl.SizeChanged -= OnSpreadSizeChanged;
        }
        if (activeSheetView.filterBar != null)
        {
            activeSheetView.filterBar.PropertyChanged -= OnFilterBarHeightChanged;
        }
        // Model handlers are removed only when the sheet passed the worksheet test, the same
        // condition under which attach added them.
        if (flag)
        {
            activeSheetView.CellChanged -= HandleCellsChanged;
            activeSheetView.ColumnChanged -= HandleColumnsChanged;
            activeSheetView.RowChanged -= HandleRowsChanged;
            activeSheetView.TablePropertyChanged -= InvalidateTableStyleCells;
            sheetDataModel.Changed -= OnSheetDataModelChanged;
            sheetStyleModel.Changed -= OnSheetStyleModelChanged;
            sheetAxisModel.Changed -= OnSheetAxisModelChanged;
            sheetSpanModel.Changed -= OnSpanModelChanged;
            dataModel.Changed -= OnDataModelHeaderChanged;
            styleModel.Changed -= OnColumnHeaderStyleChanged;
            filterBarStyleModel.Changed -= OnFilterBarStyleChanged;
            columnHeaderRowAxisModel.Changed -= OnSimpleAxisChanged;
            rowSpanModel.Changed -= OnSpanModelChangedLayout;
            columnFooterDataModel.Changed -= OnColumnFooterDataChanged;
            columnFooterStyleModel.Changed -= OnColumnFooterStyleChanged;
            columnFooterRowAxisModel.Changed -= OnAxisChanged;
            columnFooterSpanModel.Changed -= OnSpanModelChangedRefresh;
            viewDataModel.Changed -= OnSheetDataModelUpdated;
            viewStyleModel.Changed -= OnCellStyleChanged;
            if (viewStyleModel is FarPoint.Win.Spread.Model.DefaultSheetStyleModel)
            {
                ((FarPoint.Win.Spread.Model.DefaultSheetStyleModel)viewStyleModel).ModelChanged -= OnStyleModelRangeChanged;
            }
            rowAxisModel.Changed -= OnRowAxisAppearanceChanged;
            columnAxisModel.Changed -= OnColumnAxisChanged;
            spanModel.Changed -= OnSpanChanged;
            selectionModel.Changed -= UpdateSelectionInvalidation;
            activeSheetView.ShapeChanged -= OnDrawingShapeRedraw;
            sheetCornerStyleModel.Changed -= OnSheetCornerStyleModelChanged;
            sheetCornerDataModel.Changed -= OnSheetCornerDataModelChanged;
            columnSpanModel.Changed -= OnSheetSpanModelChanged;
        }
        // The fields are nulled whatever the worksheet test gave, so nothing may read them until
        // the next AttachSheetViewModels.
        sheetCornerStyleModel = null;
        sheetCornerDataModel = null;
        columnSpanModel = null;
        activeSheetView = null;
        sheetDataModel = null;
        sheetStyleModel = null;
        sheetAxisModel = null;
        sheetSpanModel = null;
        dataModel = null;
        styleModel = null;
        filterBarStyleModel = null;
        columnHeaderRowAxisModel = null;
        rowSpanModel = null;
        columnFooterDataModel = null;
        columnFooterStyleModel = null;
        columnFooterRowAxisModel = null;
        columnFooterSpanModel = null;
        viewDataModel = null;
        viewStyleModel = null;
        rowAxisModel = null;
        columnAxisModel = null;
        spanModel = null;
        selectionModel = null;
        ClearViewportInfoCache();
        if (spreadControl != null)
        {
            bindingContext = spreadControl.BindingContext;
        }
        // The position handler is removed and the manager cleared only when a binding context is
        // present.
        if (bindingContext != null && bindingManager != null)
        {
            bindingManager.PositionChanged -= SyncDataSourcePosition;
            bindingManager = null;
        }
        ((Control)toolTip).Click -= ShowTextTipAtMouse;
        if (spreadControl != null)
        {
            spreadControl.LostFocus -= OnApplicationIdle;
            spreadControl.RightToLeftChanged -= OnRefreshTick;
        }
        // UnhookOwnerClose runs last, after the control-level handlers are gone.
        UnhookOwnerClose();
    }

    /// <summary>
    /// Only Remove and Refresh do work. Remove unhooks the four per-sheet handlers from the removed
    /// sheet; Refresh unhooks them from each sheet currently in sheetViews. Add and any other
    /// action return at once.
    /// </summary>
    private void HandleSheetViewsRemovedOrCleared(object sender, CollectionChangeEventArgs e)
    {
        switch (e.Action)
        {
            case CollectionChangeAction.Add:
                return;
            default:
                return;
            case CollectionChangeAction.Remove:
                ((SheetView)e.Element).PropertyChanged -= OnSheetViewPropertyChanged;
                ((SheetView)e.Element).PropertyChanging -= OnSheetViewPropertyChanging;
                ((SheetView)e.Element).CustomNameChanged -= OnCustomNameChanged;
                ((SheetView)e.Element).TableChanged -= OnSheetTableChanged;
                return;
            case CollectionChangeAction.Refresh:
                {
                    foreach (SheetView sheetView in sheetViews)
                    {
                        sheetView.CustomNameChanged -= OnCustomNameChanged;
                        sheetView.TableChanged -= OnSheetTableChanged;
                        sheetView.PropertyChanged -= OnSheetViewPropertyChanged;
                        sheetView.PropertyChanging -= OnSheetViewPropertyChanging;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Repaints the selection when SelectionPolicy is about to change on the sheet shown by
    /// activeSpreadView; changes on other sheets are ignored, and so is every change while there is
    /// no control or layout is deferred.
    /// </summary>
    internal void OnSheetViewPropertyChanging(object sender, FarPoint.Win.Spread.Model.PropertyChangingEventArgs e)
    {
        if (spreadControl == null || spreadControl.LayoutDeferred)
        {
            return;
        }
        if (activeSpreadView != null)
        {
            SheetView sheetView = activeSpreadView.GetSheetView();
            SheetView sheetView2 = sheetView;
            if (sheetView != null && sheetView2 == sender && e.PropertyName == "SelectionPolicy")
            {
                activeSpreadView.RefreshSelectionPaint();
            }
        }
    }

    /// <summary>
    /// Keeps handlers, the active sheet, layout and cached view state in step with the sheet
    /// collection. After the per-action work, the tail re-runs detach and attach when there is no
    /// active sheet, when the first sheet has just been added, or when the cached activeSheetView
    /// differs from GetSheetView().
    /// </summary>
    private void HandleSheetViewCollectionChanged(object sender, CollectionChangeEventArgs e)
    {
        SheetView sheetView;
        switch (e.Action)
        {
            case CollectionChangeAction.Add:
                // Each hook is removed before being added so that a sheet added more than once
                // still has a single handler per event.
                sheetView = (SheetView)e.Element;
                sheetView.CustomNameChanged -= OnCustomNameChanged;
                sheetView.CustomNameChanged += OnCustomNameChanged;
                sheetView.TableChanged -= OnSheetTableChanged;
                sheetView.TableChanged += OnSheetTableChanged;
                sheetView.PropertyChanged -= OnSheetViewPropertyChanged;
                sheetView.PropertyChanged += OnSheetViewPropertyChanged;
                sheetView.PropertyChanging -= OnSheetViewPropertyChanging;
                sheetView.PropertyChanging += OnSheetViewPropertyChanging;
                // A new sheet becomes active when no sheet was active (index -1) or it is now the
                // only sheet, and only if it is shown.
                if (activeSheet == -1 || sheetViews.Count == 1)
                {
                    if (IsSheetShown(sheetView))
                    {
                        SetActiveSheet(sheetViews.IndexOf(sheetView), true);
                    }
                }
                if (!spreadControl.LayoutDeferred)
                {
                    // A full ResetLayout runs when the tab strip shows only as needed and there
                    // are now two or more sheets, or when the added sheet is the current one;
                    // otherwise the sheet layout is only invalidated.
                    if ((TabStripPolicyInternal == TabStripPolicy.AsNeeded && sheetViews.Count >= 2) || e.Element == GetSheetView())
                    {
                        ResetLayout();
                    }
                    else
                    {
                        InvalidateSheetLayout();
                    }
                    Owner.TabStrip.SyncSheetTabs();
                    SheetView currentSheetView = GetSheetView();
                    if (currentSheetView != null && currentSheetView == sheetView && formulaEditor != null)
                    {
                        UpdateFormulaTextBox(false);
                    }
                }
                IsTouchStatus = false;
                break;
            case CollectionChangeAction.Remove:
                {
                    sheetView = (SheetView)e.Element;
                    // Whether the removed sheet was current is recorded before its handlers are
                    // removed and before the active index is changed.
                    bool wasActive = sheetView == GetSheetView();
                    sheetView.CustomNameChanged -= OnCustomNameChanged;
                    sheetView.TableChanged -= OnSheetTableChanged;
                    sheetView.PropertyChanged -= OnSheetViewPropertyChanged;
                    sheetView.PropertyChanging -= OnSheetViewPropertyChanging;
                    bool reattached = false;
                    // Outside design mode, when no sheet is active and sheets remain, the last one
                    // becomes active; with three sheets left the index becomes 2. Otherwise the
                    // removed sheet, if it was the cached active one, has its models detached and
                    // the current sheet's models attached.
                    if ((Owner.Site == null || !Owner.Site.DesignMode) && ActiveSheetIndex == -1 && sheetViews.Count > 0)
                    {
                        ActiveSheetIndex = sheetViews.Count - 1;
                    }
                    else
                    {
                        if (!spreadControl.LayoutDeferred)
                        {
                            if (sheetView == activeSheetView)
                            {
                                DetachSheetViewModels();
                                AttachSheetViewModels();
                                reattached = true;
                            }
                            ResetLayout();
                        }
                    }
                    // The rest of the removal work is skipped while layout is deferred.
                    if (!spreadControl.LayoutDeferred)
                    {
                        if (reattached)
                        {
                            Owner.RefreshActiveSheet(false);
                        }
                        SheetView sheetView2 = GetSheetView();
                        if (sheetView2 != null)
                        {
                            // Frozen counts and the cached active cell are copied from the sheet
                            // that is current after the removal; with no sheet left they are all
                            // reset to 0.
                            frozenRowCount = sheetView2.FrozenRowCount;
                            frozenColumnCount = sheetView2.FrozenColumnCount;
                            frozenTrailingRowCount = sheetView2.FrozenTrailingRowCount;
                            frozenTrailingColumnCount = sheetView2.FrozenTrailingColumnCount;
                            cachedActiveRow = sheetView2.ActiveRowIndex;
                            cachedActiveColumn = sheetView2.ActiveColumnIndex;
                            if (formulaEditor != null)
                            {
                                ((TextBoxBase)formulaEditor).ReadOnly = sheetView2.OperationModeInternal == OperationMode.ReadOnly && EditingSheetViewIndex == -1;
                            }
                        }
                        else
                        {
                            if (formulaEditor != null)
                            {
                                ((TextBoxBase)formulaEditor).ReadOnly = true;
                            }
                            frozenRowCount = 0;
                            frozenColumnCount = 0;
                            frozenTrailingRowCount = 0;
                            frozenTrailingColumnCount = 0;
                            cachedActiveRow = 0;
                            cachedActiveColumn = 0;
                        }
                        if (wasActive && sheetView2 != null && formulaEditor != null)
                        {
                            UpdateFormulaTextBox(false);
                        }
                        // When the first visible tab index now points past the end, it moves to
                        // the current sheet: with leftTab 3 and three sheets left, it becomes the
                        // index of the sheet GetSheetView() returns.
                        if (leftTab >= sheetViews.Count)
                        {
                            LeftTab = sheetViews.IndexOf(GetSheetView());
                        }
                        // The removed sheet's entry is dropped from sharedState.
                        sharedState.Remove(e.Element);
                        // After the last sheet is removed the tab strip is synced so it shows no
                        // tabs.
                        if (sheetViews.Count == 0 && spreadControl.TabStrip != null)
                        {
                            spreadControl.TabStrip.SyncSheetTabs();
                        }
                    }
                    IsTouchStatus = false;
                    break;
                }
            case CollectionChangeAction.Refresh:
                // A refresh rehooks the per-sheet handlers on each sheet now in the collection and
                // invalidates the layout; state is refreshed only when layout is not deferred and
                // a UI manager exists.
                AttachAllSheetViews();
                InvalidateSheetLayout();
                if (!spreadControl.LayoutDeferred && spreadControl.HasUIManager())
                {
                    spreadControl.RefreshState(default(StateType));
                }
                break;
        }
        // With no active sheet, or when the first sheet has just been added, the models are
        // detached and attached again, with the layout reset and scroll bars refreshed in between.
        if (ActiveSheetIndex == -1 || (e.Action == CollectionChangeAction.Add && ((SheetViewCollection)sender).Count == 1))
        {
            DetachSheetViewModels();
            if (viewportLayout != null)
            {
                ResetLayout();
            }
            if (!spreadControl.LayoutDeferred)
            {
                RefreshHorizontalScrollBars();
                RefreshVerticalScrollBars();
            }
            AttachSheetViewModels();
        }
        // Both cached scroll sheets are cleared when either one refers to the removed sheet.
        if (e.Action == CollectionChangeAction.Remove && (lastHorizontalSheet == e.Element || lastVerticalSheet == e.Element))
        {
            lastHorizontalSheet = null;
            lastVerticalSheet = null;
        }
        // A final check rebinds the models and updates the fill renderer when the cached sheet
        // still differs from the current one, whatever the action was.
        if (activeSheetView != GetSheetView())
        {
            DetachSheetViewModels();
            AttachSheetViewModels();
            fillRenderer.SetParameters();
        }
    }

    /// <summary>
    /// Removes the four per-sheet handlers from each sheet in sheetViews; AttachAllSheetViews is
    /// its counterpart.
    /// </summary>
    internal void DetachAllSheetViews()
    {
        foreach (SheetView sheetView in sheetViews)
        {
            sheetView.PropertyChanged -= OnSheetViewPropertyChanged;
            sheetView.PropertyChanging -= OnSheetViewPropertyChanging;
            sheetView.CustomNameChanged -= OnCustomNameChanged;
            sheetView.TableChanged -= OnSheetTableChanged;
        }
    }

    /// <summary>
    /// Rehooks the four per-sheet handlers on each sheet, removing each first so that sheets
    /// already hooked are not hooked twice.
    /// </summary>
    internal void AttachAllSheetViews()
    {
        foreach (SheetView sheetView in sheetViews)
        {
            sheetView.PropertyChanged -= OnSheetViewPropertyChanged;
            sheetView.PropertyChanged += OnSheetViewPropertyChanged;
            sheetView.PropertyChanging -= OnSheetViewPropertyChanging;
            sheetView.PropertyChanging += OnSheetViewPropertyChanging;
            sheetView.CustomNameChanged -= OnCustomNameChanged;
            sheetView.CustomNameChanged += OnCustomNameChanged;
            sheetView.TableChanged -= OnSheetTableChanged;
            sheetView.TableChanged += OnSheetTableChanged;
        }
    }

    /// <summary>
    /// When a table's range changes, its cached range entry is dropped. With cell overflow on, the
    /// layout state is cleared, because overflow text may now extend into cells the table used to
    /// cover.
    /// </summary>
    internal void OnSheetTableChanged(object sender, TableChangedEventArgs e)
    {
        if (e.Type == TableChangeType.Range)
        {
            if (rangeInfoByTableRange.ContainsKey(e.Table))
            {
                rangeInfoByTableRange.Remove(e.Table);
            }
            if (AllowCellOverflow)
            {
                ClearLayoutState();
            }
        }
        // The table changed event is raised for each change type, not only for range changes.
        spreadControl.RaiseTableChanged(sender, e);
    }

    internal void OnCustomNameChanged(object sender, CustomNameChangedEventArgs e)
    {
        // Passes the custom name change to the control's event with the original sender.
        spreadControl.RaiseCustomNameChanged(sender, e);
    }

    /// <summary>
    /// Updates the notes for the cells in a range given in view coordinates. A negative row or
    /// column stands for all rows or all columns. While layout is suspended it only sets
    /// pendingLayout and returns.
    /// </summary>
    internal void UpdateNotesInRange(int row, int column, int rowCount, int columnCount)
    {
        if (LayoutSuspended)
        {
            pendingLayout = true;
            return;
        }
        // A single cell skips the sheet checks and calls UpdateNoteForCell with view coordinates
        // and a null sheet.
        if (row != -1 && column != -1 && rowCount == 1 && columnCount == 1)
        {
            UpdateNoteForCell(row, column, null);
            return;
        }
        SheetView sheetView = GetSheetView();
        if (sheetView == null || sheetView.NotesContainer == null || !sheetView.AutoUpdateNotes)
        {
            return;
        }
        // Nothing is done when the default style model has no rows or no columns.
        if (sheetView.StyleModel is FarPoint.Win.Spread.Model.DefaultSheetStyleModel defaultSheetStyleModel && (defaultSheetStyleModel.RowCount < 1 || defaultSheetStyleModel.ColumnCount < 1))
        {
            return;
        }
        // Note jiggling is stopped before the moving-range check, so it stops even when that check
        // returns.
        sheetView.NotesContainer.StopJiggling();
        if (sheetView.isMovingRange)
        {
            return;
        }
        int modelRow = row;
        int modelColumn = column;
        int rows = rowCount;
        int columns = columnCount;
        // Row -1 becomes model row 0 with the sheet's full row count; other rows are converted
        // from view to model index, while the count passed in is kept. Columns are handled the
        // same way.
        if (modelRow < 0)
        {
            modelRow = 0;
            rows = sheetView.RowCount;
        }
        else
        {
            modelRow = sheetView.GetModelRowFromViewRow(modelRow);
        }
        if (modelColumn < 0)
        {
            modelColumn = 0;
            columns = sheetView.ColumnCount;
        }
        else
        {
            modelColumn = sheetView.GetModelColumnFromViewColumn(modelColumn);
        }
        // The last row and column are clamped to the sheet: with RowCount 100, modelRow 95 and 10
        // rows, lastRow is Math.Min(99, 104) = 99.
        int lastRow = Math.Min(sheetView.RowCount - 1, modelRow + rows - 1);
        int lastColumn = Math.Min(sheetView.ColumnCount - 1, modelColumn + columns - 1);
        // The optimized path first updates the notes in the container whose model cell lies inside
        // the clamped rectangle, walking the list from the end, then visits the non-empty cells in
        // that rectangle.
        if (sheetView.Models.Data is IOptimizedEnumerationSupport2)
        {
            int noteCount = sheetView.NotesContainer.ContainedObjects.Count;
            for (int i = noteCount - 1; i >= 0; i--)
            {
                CellNote cellNote = (CellNote)sheetView.NotesContainer.ContainedObjects[i];
                if (cellNote.Row >= modelRow && cellNote.Row <= lastRow && cellNote.Column >= modelColumn && cellNote.Column <= lastColumn)
                {
                    UpdateNoteForCell(sheetView.GetViewRowFromModelRow(cellNote.Row), sheetView.GetViewColumnFromModelColumn(cellNote.Column), sheetView);
                }
            }
            // The enumerator is the EnumNotes of a GroupDataModel; otherwise an EnumNotes property
            // whose type implements IOptimizedEnumerationSupport2, matched by interface name;
            // otherwise the data model itself.
            IOptimizedEnumerationSupport2 optimizedEnumerationSupport;
            if (sheetView.Models.Data is GroupDataModel groupDataModel)
            {
                optimizedEnumerationSupport = groupDataModel.EnumNotes;
            }
            else
            {
                PropertyDescriptor enumNotesProperty = TypeDescriptor.GetProperties(sheetView.Models.Data)["EnumNotes"];
                if (enumNotesProperty != null && enumNotesProperty.PropertyType.GetInterface(typeof(IOptimizedEnumerationSupport2).Name, false) != null)
                {
                    optimizedEnumerationSupport = (IOptimizedEnumerationSupport2)enumNotesProperty.GetValue(sheetView.Models.Data);
                }
                else
                {
                    optimizedEnumerationSupport = (IOptimizedEnumerationSupport2)sheetView.Models.Data;
                }
            }
            int firstColumn = modelColumn;
            // Starting the search at modelRow - 1 makes the first row itself eligible: with
            // modelRow 5 the search begins after row 4. A result of -1 or one past lastRow ends
            // the loop.
            for (modelRow = optimizedEnumerationSupport.NextNonEmptyRow(modelRow - 1); modelRow != -1 && modelRow <= lastRow; modelRow = optimizedEnumerationSupport.NextNonEmptyRow(modelRow))
            {
                // Columns are searched the same way, from firstColumn - 1, with -1 or a column
                // past lastColumn ending the row.
                modelColumn = optimizedEnumerationSupport.NextNonEmptyColumnInRow(modelRow, firstColumn - 1);
                while (modelColumn != -1 && modelColumn <= lastColumn)
                {
                    UpdateNoteForCell(sheetView.GetViewRowFromModelRow(modelRow), sheetView.GetViewColumnFromModelColumn(modelColumn), sheetView);
                    modelColumn = optimizedEnumerationSupport.NextNonEmptyColumnInRow(modelRow, modelColumn);
                }
            }
            return;
        }
        // Without optimized enumeration, each cell in the rows by columns block from the model
        // origin is converted back to view coordinates and updated.
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < columns; j++)
            {
                UpdateNoteForCell(sheetView.GetViewRowFromModelRow(modelRow + i), sheetView.GetViewColumnFromModelColumn(modelColumn + j), sheetView);
            }
        }
    }

    /// <summary>
    /// Sets the formula editor's read-only state after a row (byRow true) or a column change. It
    /// does nothing when there is no formula editor.
    /// </summary>
    private void UpdateEditorReadOnly(SheetView sheetView, int row, int column, bool byRow)
    {
        if (formulaEditor == null)
        {
            return;
        }
        // A sheet with no rows or no columns makes the editor read-only.
        if (sheetView.RowCount == 0 || sheetView.ColumnCount == 0)
        {
            ((TextBoxBase)formulaEditor).ReadOnly = true;
            return;
        }
        // The state is recalculated only when no formula is being held, the changed row or column
        // is the active one, and the sheet is editable or a sheet is being edited; then the editor
        // is read-only if the active cell is locked or not editable. In any other case the editor
        // keeps its current state.
        if (!IsFormulaHolding && ((byRow && sheetView.ActiveRowIndex == row) || (!byRow && sheetView.ActiveColumnIndex == column)) && (sheetView.OperationModeInternal != OperationMode.ReadOnly || EditingSheetViewIndex != -1))
        {
            ((TextBoxBase)formulaEditor).ReadOnly = IsActiveCellLocked(sheetView) || !IsActiveCellEditable(sheetView);
        }
    }
}
