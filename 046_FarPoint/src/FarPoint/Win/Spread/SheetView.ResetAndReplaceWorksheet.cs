/*
 * Returns a sheet to its defaults by putting a worksheet in place, and rebuilds worksheet-backed
 * models as plain default models. Reset passes the current worksheet to ReplaceWorksheet. That
 * method first clears dependent state: modeless forms, sparklines, charts, custom names, tables,
 * conditional formats, validation results and per-view editing state. Next it raises
 * SheetViewReset, swaps in the worksheet, restores its defaults and re-runs InitializeSheet. After
 * that it gives the sheet a unique default name, raises change notifications, and deletes the old
 * worksheet only when a different one replaced it. DetachModelEvents removes this sheet's handlers
 * from every attached model and disposes shapes and notes. ResizeAxisAndStyleModels moves event
 * subscriptions onto new default models sized to the given counts, and registers each new model in
 * documentModels.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread.Model;
    using System;
    using GrapeCity.Spreadsheet;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Threading;
    using System.Windows.Forms;
    using System.Runtime.Serialization;
    using FarPoint.Win.Chart;
    using System.Security.Permissions;

    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation,
        ISerializable, IDeserializationCallback, System.ComponentModel.ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable,
        IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, System.ComponentModel.ICustomTypeDescriptor
    {
        #region property
        /// <summary>
        /// Unsubscribes this sheet's handlers from each model, style and container that is
        /// currently non-null, so it can run before models exist or after some are gone. It does
        /// more than detach: it disposes drawing shapes and sticky notes, closes the data
        /// validation note and clears child controls. Optional model events (axis Changing, name
        /// and custom-name events, range group Changing, property changing) are detached only when
        /// the runtime type implements the matching interface.
        /// </summary>
        private void DetachModelEvents()
        {
            if (TitleData != null)
            {
                TitleData.Changed -= HandleChildPropertyChanged;
            }
            // The cast to object makes this a reference null test, which skips any == operator the
            // style type may overload.
            if ((object)StyleDirectStyle != null)
            {
                // The style is detached from its source before its Changed handler is removed.
                StyleDirectStyle.DetachSource();
                StyleDirectStyle.Changed -= OnStyleDirectStyleChanged;
            }
            if ((object)ColumnHeaderDirectStyle != null)
            {
                ColumnHeaderDirectStyle.DetachSource();
                ColumnHeaderDirectStyle.Changed -= OnColumnHeaderStyleChanged;
            }
            if ((object)FilterBarHeaderStyle2 != null)
            {
                FilterBarHeaderStyle2.DetachSource();
                FilterBarHeaderStyle2.Changed -= OnFilterBarStyleChanged;
            }
            if ((object)RowHeaderDirectStyle != null)
            {
                RowHeaderDirectStyle.DetachSource();
                RowHeaderDirectStyle.Changed -= OnRowHeaderStyleChanged;
            }
            if ((object)SheetCornerStyle2 != null)
            {
                SheetCornerStyle2.DetachSource();
                SheetCornerStyle2.Changed -= OnSheetCornerStyleChanged;
            }
            if (GroupInfos2 != null)
            {
                GroupInfos2.Changed -= OnStyleModelChanged;
            }
            if ((object)ColumnFooterSheetCornerStyle2 != null)
            {
                ColumnFooterSheetCornerStyle2.DetachSource();
                ColumnFooterSheetCornerStyle2.Changed -= OnColumnFooterStyleChanged;
            }
            if (dataModel != null)
            {
                dataModel.Changed -= OnDataModelChanged;
            }
            // `as` yields null both when dataModel is null and when it does not implement
            // IErrorTextSupport, so the block covers both cases.
            IErrorTextSupport errorTextSupport = dataModel as IErrorTextSupport;
            if (errorTextSupport != null)
            {
                errorTextSupport.CellErrorTextChanged -= OnCellErrorTextChanged;
                errorTextSupport.RowErrorTextChanged -= OnRowErrorTextChanged;
            }
            if (rowHeaderDataModel != null)
            {
                rowHeaderDataModel.Changed -= OnDataModelChanged;
            }
            if (columnHeaderDataModel != null)
            {
                columnHeaderDataModel.Changed -= OnDataModelChanged;
            }
            if (ColumnFooterDataModel2 != null)
            {
                ColumnFooterDataModel2.Changed -= OnDataModelChanged;
            }
            if (rowAxisModel != null)
            {
                // Only axis models that implement INotifySheetAxisModelChanging carry a Changing
                // handler; Changed is removed from every non-null axis model.
                if (rowAxisModel is INotifySheetAxisModelChanging)
                {
                    ((INotifySheetAxisModelChanging)rowAxisModel).Changing -= HandleRowAxisModelChanging;
                }
                rowAxisModel.Changed -= OnSheetRowAxisModelChanged;
            }
            if (columnAxisModel != null)
            {
                if (columnAxisModel is INotifySheetAxisModelChanging)
                {
                    ((INotifySheetAxisModelChanging)columnAxisModel).Changing -= HandleColumnAxisModelChanging;
                }
                columnAxisModel.Changed -= OnSheetColumnAxisModelChanged;
            }
            if (spanModel != null)
            {
                spanModel.Changed -= OnSpanModelChanged;
            }
            if (sparklineContainer != null)
            {
                sparklineContainer.Changed -= OnSparklineModelUpdated;
            }
            if (rowHeaderSpanModel != null)
            {
                rowHeaderSpanModel.Changed -= OnSpanModelChanged;
            }
            if (columnHeaderSpanModel != null)
            {
                columnHeaderSpanModel.Changed -= OnSpanModelChanged;
            }
            if (columnFooterSpanModel != null)
            {
                columnFooterSpanModel.Changed -= OnSpanModelChanged;
            }
            if (styleModel != null)
            {
                styleModel.Changed -= OnStyleModelChanged;
            }
            if (rowHeaderStyleModel != null)
            {
                rowHeaderStyleModel.Changed -= OnStyleModelChanged;
            }
            if (columnHeaderStyleModel != null)
            {
                columnHeaderStyleModel.Changed -= OnStyleModelChanged;
            }
            if (columnFooterStyleModel != null)
            {
                columnFooterStyleModel.Changed -= OnStyleModelChanged;
            }
            // Each name-related event is removed only when dataModel implements the interface that
            // declares it; a null dataModel fails every `is` test here.
            if (dataModel is INameSupport)
            {
                ((INameSupport)dataModel).NameChanged -= HandleSheetNameChanged;
            }
            if (dataModel is INameSupport2)
            {
                ((INameSupport2)dataModel).NameChanging -= HandleNameChanging;
            }
            if (dataModel is IEnhancedCustomNameSupport)
            {
                ((IEnhancedCustomNameSupport)dataModel).CustomNameChanged -= HandleCustomNameChanged;
            }
            if (dataModel is IEnhancedCustomNameSupport)
            {
                ((IEnhancedCustomNameSupport)dataModel).ReferenceStyleChanged -= HandleReferenceStyleChanged;
            }
            if (dataModel is DefaultSheetDataModel)
            {
                ((DefaultSheetDataModel)dataModel).ModelPropertyChanging -= OnDataModelPropertyChanging;
            }

            // Shapes are disposed first, and then the ShapeChanged handler is removed.
            if ((object)drawingShapes != null)
            {
                drawingShapes.DisposeShapes();
            }
            if ((object)drawingShapes != null)
            {
                drawingShapes.ShapeChanged -= RaiseShapeChanged;
            }
            // Notes are disposed before their handlers are removed. Both pairs of handlers (the
            // sticky-note ones and the plain ones) are detached from the same three events.
            if ((object)notesContainer != null)
            {
                notesContainer.DisposeNotes();
            }
            if ((object)dataValidationNote != null)
            {
                dataValidationNote.Close();
            }
            if ((object)notesContainer != null)
            {
                notesContainer.NoteCreated -= OnStickyNoteCreated;
                notesContainer.NoteMoved -= OnStickyNoteMoved;
                notesContainer.NoteSized -= OnStickyNoteSized;
                notesContainer.NoteCreated -= OnNoteCreated;
                notesContainer.NoteMoved -= OnNoteMoved;
                notesContainer.NoteSized -= OnNoteSized;
            }
            if (ChildControlContainer != null)
            {
                ChildControlContainer.ClearChildren();
            }
            // The Changing handler is removed only when the range group model also implements
            // IRangeGroupModel2.
            if (rangeGroupModel != null)
            {
                rangeGroupModel.Changed -= OnSheetRangeGroupModelChanged;
                if (null != (rangeGroupModel as IRangeGroupModel2))
                {
                    (rangeGroupModel as IRangeGroupModel2).Changing -= HandleRangeGroupModelEvent;
                }
            }
            if (SheetCornerDataModel2 != null)
            {
                SheetCornerDataModel2.Changed -= OnDataModelChanged;
            }
            if (styleModel2 != null)
            {
                styleModel2.Changed -= OnStyleModelChanged;
            }
        }

        /// <summary>
        /// Walks every attached view. Where a view reports a modeless form showing, it clears the
        /// flag and then asks the view's owner to close its owned modeless forms. ReplaceWorksheet
        /// calls this before any models are cleared.
        /// </summary>
        internal void CloseModelessForms()
        {
            foreach (SpreadView view in spreadViews)
            {
                if (view.IsModelessFormShowing)
                {
                    // The assignment is repeated until the getter reads false.
                    while (view.IsModelessFormShowing)
                    {
                        view.IsModelessFormShowing = false;
                    }
                    view.Owner.CloseOwnedModelessForms();
                }
            }
        }

        /// <summary>
        /// Subscribers are stored in deserializationCompleteHandler, and ReplaceWorksheet invokes
        /// them partway through a reset. Add and remove run without locks: each reads the current
        /// delegate, builds the combined or reduced delegate, and swaps it in with CompareExchange.
        /// If another thread changed the field in between, the swap fails and the loop retries with
        /// the fresh value.
        /// </summary>
        internal event EventHandler SheetViewReset
        {
            add
            {
                EventHandler combined, current;
                do
                {
                    current = this.deserializationCompleteHandler; combined = (EventHandler)Delegate.Combine(current, value);
                } while ((object)Interlocked.CompareExchange(ref this.deserializationCompleteHandler, combined, current) != (object)current);
            }
            remove
            {
                EventHandler combined, current;
                do
                {
                    current = this.deserializationCompleteHandler; combined = (EventHandler)Delegate.Remove(current, value);
                } while ((object)Interlocked.CompareExchange(ref this.deserializationCompleteHandler, combined, current) != (object)current);
            }
        }

        /// <summary>
        /// True only when dataModel is a WorksheetDataModel; false when it is null or any other
        /// model type. ReplaceWorksheet shares calculations only when this is false.
        /// </summary>
        internal bool IsWorksheetDataModel
        {
            get
            {
                return (this.dataModel is FarPoint.Win.Spread.Model.WorksheetDataModel);
            }
        }

        /// <summary>
        /// Resets the sheet to its default state.
        /// </summary>
        public void Reset()
        {
            // The current worksheet is passed in, so old and new worksheets are the same object.
            // ReplaceWorksheet therefore resets it in place and skips deleting it at the end.
            ReplaceWorksheet(worksheet);
        }
        /// <summary>
        /// Searches the workbook's sheets in order and renames the first worksheet whose name
        /// equals the given one (String.Equals, so case-sensitive) to a unique name from
        /// GetUniqueSheetName, then stops. This frees the name for this sheet. When not loading, a
        /// SpreadWorksheet2 with AllowAutoRename false is skipped and the search goes on.
        /// ReplaceWorksheet sets isLoading before calling, so that skip never applies on that path.
        /// </summary>
        private void RenameWorksheetByName(string name)
        {
            int count = ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Sheets.Count;
            for (int index = 0; index < count; index++)
            {
                GrapeCity.Spreadsheet.Worksheet sheet = ((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl).Sheets[index] as GrapeCity.Spreadsheet.Worksheet;
                if (sheet != null && sheet.Name.Equals(name))
                {
                    if (!isLoading)
                    {
                        SpreadWorksheet2 spreadSheet = sheet as SpreadWorksheet2;
                        if (spreadSheet != null && !spreadSheet.AllowAutoRename)
                        {
                            continue;
                        }
                    }
                    sheet.Name = worksheet.GetUniqueSheetName(name);
                    return;
                }
            }
        }
        /// <summary>
        /// Puts newWorksheet in place of the current worksheet and returns the sheet's settings to
        /// defaults. The order matters: dependent state is cleared and SheetViewReset raised before
        /// the swap, InitializeSheet runs after it, and renaming and notifications follow. The old
        /// worksheet is deleted last, and only if it differs from the new one.
        /// </summary>
        internal void ReplaceWorksheet(SpreadWorksheet2 newWorksheet)
        {
            RalraNo spread = this.RalraNo;
            SpreadWorksheet2 oldWorksheet = worksheet;
            // Both flags are false when spread is null. In that case the selection policy falls to
            // Range and protection is applied with the legacy argument true.
            bool useMultiRange = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) == 0;
            bool useNewProtect = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Protect) == 0;
            if (useMultiRange)
                SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
            else
                SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Range;
            if (useNewProtect)
                ApplyWorksheetProtection(newWorksheet, false, false); 
            else
                ApplyWorksheetProtection(newWorksheet, true, false);
            // The caller's loading state is captured here. isLoading is changed temporarily later,
            // and this value decides the loading-specific branch.
            bool wasLoading = isLoading;
            CloseModelessForms();

            if (sparklineContainer != null)
            {
                ((ICollection<ISparklineGroup>)sparklineContainer).Clear();
            }
            // Charts are disposed only when some exist and ClearChartsInDesignMode agrees.
            if (ChartList != null && ChartList.Count > 0 && ClearChartsInDesignMode())
            {
                DisposeCharts();
            }
            ClearCustomNames(true);
            // Invokes the SheetViewReset subscribers while the old worksheet is still in place.
            if (null != this.deserializationCompleteHandler)
            {
                deserializationCompleteHandler(this, EventArgs.Empty);
            }
            // Chart data source updates are held off while the views are reset, and the previous
            // setting is restored after the sheet is re-initialized.
            bool wasUpdateStopped = this.chartDataSourceUpdateStopped;
            this.chartDataSourceUpdateStopped = true;
            foreach (SpreadView view in this.spreadViews)
            {
                if (view != null && view.Sheets != null)
                {
                    // Each view loses its active column. Dependents, precedents and touch status
                    // are reset only in views whose Sheets collection contains this sheet.
                    view.activeColumn = -1;
                    int sheetIndex = view.Sheets.IndexOf(this);
                    if (sheetIndex > -1)
                    {
                        view.IsTouchStatus = false;
                        view.HideDependents(sheetIndex);
                        view.HidePrecedents(sheetIndex);
                    }
                    if (view.FormulaTextBox != null)
                    {
                        view.FormulaTextBox.Text = "";
                    }
                    // Cell and filter-bar editing are cancelled only in a view where this sheet is
                    // active, so an edit in progress does not outlive the worksheet swap.
                    if (view.ActiveSheetIndex == sheetIndex)
                    {
                        if (view.EditMode)
                        {
                            view.CancelCellEditing();
                        }
                        if (view.FilterBarEditMode)
                        {
                            view.CancelFilterBarEditing();
                        }
                    }
                }
            }
            if (null != TableModel)
            {
                TableModel.ClearTables();
            }
            // 重置条件格式
            ClearConditionalFormatings();
            // 重置数据有效性
            // The validation results of the cells (invalid-cell styles and messages) are forgotten;
            // the manager makes its result grid again on the next validation.
            if (ValidationsInternal != null)
                ValidationsInternal.validationGrid = null;
            (ValidationsInternal as DataValidations)?.ClearCircles();
            // The reference is dropped here without calling Close on it.
            this.dataValidationNote = null;
            SetBackgroundImage(null);
            this.BackgroundLayout = ImageLayout.Tile;
            // From here on, worksheet refers to the new worksheet; oldWorksheet keeps the earlier
            // one for cleanup.
            worksheet = newWorksheet;
            ((GrapeCity.Spreadsheet.Data.DataManagerBase)((GrapeCity.Spreadsheet.Worksheet)oldWorksheet).DataManager).Dispose(); // DataManager
            worksheet.Visible = SheetVisibility.Visible; // Visible
            worksheet.View.ClearSelections(false);
            worksheet.View.SplitRow = 0; // split row
            worksheet.View.SplitColumn = 0; // split column
            // Worksheet options are deleted, leaving the worksheet's defaults.
            worksheet.Options.Delete();
            GrapeCity.Spreadsheet.Printing.IPageSetup ps = worksheet.PageSetup;
            // A chained assignment sets all six page margins to 0.
            ps.HeaderMargin = ps.FooterMargin = ps.LeftMargin = ps.TopMargin = ps.RightMargin = ps.BottomMargin = 0; // page setup
            worksheet.View.DisplayFormulas = false;
            // isLoading is forced true only while the shapes are deleted, then set back to the
            // caller's state before InitializeSheet runs.
            this.isLoading = true;
            ((GrapeCity.Spreadsheet.IWorksheet)newWorksheet).Shapes.Delete();
            this.isLoading = wasLoading;
            InitializeSheet(worksheet, true, null, true, true);
            // Calculations are shared by default. When the caller was loading, isLoading is set
            // true and left that way past the end of this method, print info is reset, formula
            // parsing is suspended, and sharing is turned off.
            bool shareCalculations = true;
            if (wasLoading)
            {
                this.isLoading = true;
                if (printInfo != null)
                {
                    printInfo.ResetPrintInfo();
                }
                SuspendFormulaParsing();
                shareCalculations = false;
            }
            // Naming and viewport work need at least one attached view; with none, the sheet keeps
            // whatever name InitializeSheet gave it.
            if (this.spreadViews.Count > 0)
            {
                // Fresh viewport info is pushed to every view only outside loading; a load
                // supplies its own.
                if (!wasLoading)
                {
                    foreach (SpreadView targetView in spreadViews)
                    {
                        targetView.SetViewportInfo(this, new SpreadViewportInfo(this), true);
                    }
                }
                this.documentModels.ViewportInfo2 = ViewportInfo;
                // The default name is DefaultSheetName followed by this sheet's 1-based position
                // in the first view. For example, a sheet at index 2 gets DefaultSheetName + "3".
                string defaultName = DefaultSheetName + (((SpreadView)this.spreadViews[0]).Sheets.IndexOf(this) + 1).ToString();
                ArrayList sheetNames = new ArrayList();
                string candidate = defaultName;
                int suffix = 1;
                // Collects the names of every other sheet in every attached view, so the default
                // name is unique across all of them.
                foreach (SpreadView ownerView in spreadViews)
                {
                    foreach (SheetView sheet in ownerView.Sheets)
                    {
                        if ((object)sheet != this)
                            sheetNames.Add(sheet.SheetName);
                    }
                }
                // The suffix starts at 1 and is raised before first use, so the first alternative
                // is " (2)". If DefaultSheetName + "3" and DefaultSheetName + "3 (2)" are both
                // taken, the candidate becomes DefaultSheetName + "3 (3)".
                while (sheetNames.Contains(candidate))
                {
                    suffix++;
                    candidate = defaultName + " (" + suffix.ToString() + ")";
                }
                defaultName = candidate;
                // isLoading is held true during the rename and restored in finally, even if
                // renaming throws.
                bool restoreLoading = this.isLoading;
                try
                {
                    this.isLoading = true;
                    // First renames any workbook worksheet already using the name, then sets the
                    // name on the data model when it supports INameSupport.
                    this.RenameWorksheetByName(defaultName);
                    if (null != this.dataModel as INameSupport)
                    {
                        ((INameSupport)this.dataModel).Name = defaultName;
                    }
                }
                finally
                {
                    this.isLoading = restoreLoading;
                }
                // In design mode the component's site name becomes the spread's site name, an
                // underscore and the default name, but only if the name service accepts it.
                // renameEnabled is then cleared, so this happens once.
                if (null != this.Site && this.Site.DesignMode && this.renameEnabled == true)
                {
                    INameCreationService nameService = (INameCreationService)this.Site.GetService(typeof(INameCreationService));
                    string componentName = spread.Site.Name + "_" + defaultName;
                    if (null != nameService && nameService.IsValidName(componentName))
                    {
                        this.Site.Name = this.sheetName = componentName;
                        this.renameEnabled = false;
                    }
                }
                // Only non-worksheet data models share calculations. The sheet is passed with the
                // last index of the first view's collection, and the sharing flag is false when
                // loading.
                if (!this.IsWorksheetDataModel)
                {
                    FarPoint.Win.Spread.SheetViewCollection sheets = ((FarPoint.Win.Spread.SpreadView)this.spreadViews[0]).Sheets;
                    sheets.ShareSheetCalculations(sheets.Count - 1, this, shareCalculations);
                }
            }
            EnsureActiveCell();
            // Both new-row indices are reset to -1.
            this.AutoAddNewRowIndex = -1;
            this.UnBoundNewRowIndex = -1;
            this.chartDataSourceUpdateStopped = wasUpdateStopped;
            // Each view drops its active drag-fill and, when it has a name box, reloads the name
            // list so the new sheet name shows.
            foreach (FarPoint.Win.Spread.SpreadView spreadView in this.spreadViews)
            {
                spreadView.activeDragFill = null;
                if (spreadView != null && spreadView.Sheets != null && spreadView.NameTextBox != null)
                {
                    spreadView.NameTextBox.RefreshNameList();
                }
            }
            this.EnhancedFilterSorting = FarPoint.Win.Spread.EnhancedFilterSortingMode.Default;
            this.MinZoomStep = 0.1f;
            // Change notifications are raised after the swap and renaming. The empty property name
            // covers all properties, and deserializedHandler subscribers are then invoked.
            RaiseChanged();
            FirePropertyChanged(String.Empty);
            if (null != deserializedHandler)
            {
                deserializedHandler(this, EventArgs.Empty);
            }
            this.ShowEditingRowSelector2 = false;
            this.AutoSortEnhancedContextMenu = false;
            this.AutoSortEnhancedMode = SortingMode.ViewIndex;
            this.EnhancedSortInfo = null;
            // The old worksheet is deleted only when a different worksheet replaced it. On Reset
            // both are the same object, so nothing is deleted.
            if (oldWorksheet != null)
            {
                if (oldWorksheet != worksheet)
                    oldWorksheet.DeleteSheet();
            }
            // Edit mode is applied from the legacy flags only for worksheet sheets with a non-null
            // spread. The arguments are: PropertyDefaults set, Style not set, Protect set.
            if (spread != null && this.IsWorksheet)
            {
                ApplyEditMode((spread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0,
                    (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0,
                    (spread.LegacyBehaviors & LegacyBehaviors.Protect) != 0, 0);
            }
            hasProtectOverride = false;
        }
        /// <summary>
        /// For each model that is currently worksheet-backed (or a sub-model of one), the old
        /// model's handlers are removed. A default model sized to rowCount and columnCount replaces
        /// it and is registered in documentModels, and the same handlers are attached to the new
        /// instance. Models of other types are left untouched. The row filter is cleared first, and
        /// style locking is reapplied last.
        /// </summary>
        internal void ResizeAxisAndStyleModels(int rowCount, int columnCount)
        {
            SetRowFilter(null, true, false);
            if (rowAxisModel is WorksheetAxisModel && null != (object)rowAxisModel)
            {
                rowAxisModel.Changed -= new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(this.OnSheetRowAxisModelChanged);
                if (rowAxisModel is INotifySheetAxisModelChanging)
                {
                    ((INotifySheetAxisModelChanging)rowAxisModel).Changing -= HandleRowAxisModelChanging;
                }
                // The new row axis model has rowCount entries. Handlers were removed from the old
                // instance above, so it no longer notifies this sheet.
                this.rowAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(rowCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new RowAxisModel2());
                documentModels.RowAxisModel2 = rowAxisModel;
                if (rowAxisModel is INotifySheetAxisModelChanging)
                {
                    ((INotifySheetAxisModelChanging)rowAxisModel).Changing += HandleRowAxisModelChanging;
                }
                rowAxisModel.Changed += new SheetAxisModelEventHandler(OnSheetRowAxisModelChanged);
            }
            if (columnAxisModel is WorksheetAxisModel && null != (object)columnAxisModel)
            {
                columnAxisModel.Changed -= new FarPoint.Win.Spread.Model.SheetAxisModelEventHandler(this.OnSheetColumnAxisModelChanged);
                if (columnAxisModel is INotifySheetAxisModelChanging)
                {
                    ((INotifySheetAxisModelChanging)columnAxisModel).Changing -= HandleColumnAxisModelChanging;
                }
                this.columnAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(columnCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Horizontal, new ColumnAxisModel2());
                documentModels.ColumnAxisModel2 = columnAxisModel;
                if (columnAxisModel is INotifySheetAxisModelChanging)
                {
                    ((INotifySheetAxisModelChanging)columnAxisModel).Changing += HandleColumnAxisModelChanging;
                }
                columnAxisModel.Changed += new SheetAxisModelEventHandler(OnSheetColumnAxisModelChanged);
            }
            if (styleModel is WorksheetStyleModel && null != (object)styleModel)
            {
                styleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
                GroupStyleModel groupStyleModel = styleModel as GroupStyleModel;
                if (groupStyleModel != null)
                    groupStyleModel.DettachEvent();
                // The new style model takes the sheet's namedStyles and gets the same
                // StyleDirectStyle object as its direct info.
                styleModel = new DefaultSheetStyleModel(rowCount, columnCount, new BuiltInStyleModel(), namedStyles);
                documentModels.StyleModel2 = styleModel;
                styleModel.SetDirectInfo(-1, -1, StyleDirectStyle);
                // Named styles are copied onto the new model only when it has none of its own, so
                // an existing collection is not overwritten.
                if (NamedStyles != null && styleModel is INamedStyleSupport && namedStyles != null)
                {
                    INamedStyleSupport namedStyleSupport = (INamedStyleSupport)styleModel;
                    NamedStyleCollection styleCollection = namedStyleSupport.NamedStyles;
                    if (styleCollection == null || styleCollection.Count == 0)
                    {
                        namedStyleSupport.NamedStyles = NamedStyles;
                    }
                }
                // The default style is bound before Changed is attached, so the binding raises no
                // change handling here.
                BindDefaultStyle();
                styleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
            }
            if (conditionalFormattingModel is SheetConditionalFormattingModel && null != (object)conditionalFormattingModel)
            {
                conditionalFormattingModel.Changed -= OnConditionalFormattingChanged;
                // The new conditional formatting model is constructed for this sheet and also has
                // SheetView set explicitly before registration.
                conditionalFormattingModel = new ConditionalFormattingModel(this);
                conditionalFormattingModel.SheetView = this;
                documentModels.ConditionalFormattingModel = conditionalFormattingModel;
                conditionalFormattingModel.Changed += new EventHandler<ConditionalFormattingModelEventArgs>(this.OnConditionalFormattingChanged);
            }
            if (rangeGroupModel is WorkSheetRangeGroupModel && null != (object)rangeGroupModel)
            {
                rangeGroupModel.Changed -= OnSheetRangeGroupModelChanged;
                rangeGroupModel = new DefaultRangeGroupModel();
                documentModels.RangeGroupModelPart = rangeGroupModel;
                if (rangeGroupModel is IRangeGroupModel2)
                {
                    (rangeGroupModel as IRangeGroupModel2).Changing += HandleRangeGroupModelEvent;
                }
                rangeGroupModel.Changed += OnSheetRangeGroupModelChanged;
            }
            if (columnHeaderDataModel is SubDefaultSheetDataModel && null != (object)columnHeaderDataModel)
            {
                columnHeaderDataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                // The right-hand side is evaluated first, so the new column header model keeps the
                // old model's row count. For example, 2 header rows and columnCount 10 give a 2 by
                // 10 model.
                documentModels.ColumnHeaderDataModel2 = columnHeaderDataModel = new DefaultSheetDataModel(columnHeaderDataModel.RowCount, columnCount);
                columnHeaderDataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
            }
            if (rowHeaderDataModel is SubDefaultSheetDataModel && null != (object)rowHeaderDataModel)
            {
                rowHeaderDataModel.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                // Likewise, the row header model keeps its old column count and takes the new
                // rowCount.
                documentModels.RowHeaderDataModel2 = rowHeaderDataModel = new DefaultSheetDataModel(rowCount, rowHeaderDataModel.ColumnCount);
                rowHeaderDataModel.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
            }
            if (ColumnFooterDataModel2 is SubDefaultSheetDataModel && null != (object)ColumnFooterDataModel2)
            {
                ColumnFooterDataModel2.Changed -= new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
                documentModels.ColumnFooterDataModel3 = ColumnFooterDataModel2 = new DefaultSheetDataModel(ColumnFooterDataModel2.RowCount, columnCount);
                ColumnFooterDataModel2.Changed += new FarPoint.Win.Spread.Model.SheetDataModelEventHandler(this.OnDataModelChanged);
            }
            if (columnHeaderStyleModel is SubDefaultSheetStyleModel && null != (object)columnHeaderStyleModel)
            {
                columnHeaderStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
                documentModels.ColumnHeaderStyleModel2 = columnHeaderStyleModel = new DefaultSheetStyleModel(ColumnHeaderRowCount, columnCount);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, ColumnHeaderDirectStyle);
                BindColumnHeaderStyle();
                columnHeaderStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
            }
            if (rowHeaderStyleModel is SubDefaultSheetStyleModel && null != (object)rowHeaderStyleModel)
            {
                rowHeaderStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
                // RowHeaderDataModel is read after the assignment above, so the style model gets
                // the new row header model's column count.
                documentModels.RowHeaderStyleModel2 = rowHeaderStyleModel = new DefaultSheetStyleModel(rowCount, RowHeaderDataModel.ColumnCount);
                rowHeaderStyleModel.SetDirectInfo(-1, -1, RowHeaderDirectStyle);
                BindRowHeaderStyle();
                rowHeaderStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
            }
            if (columnFooterStyleModel is SubDefaultSheetStyleModel && null != (object)columnFooterStyleModel)
            {
                columnFooterStyleModel.Changed -= new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
                documentModels.ColumnFooterStyleModel2 = columnFooterStyleModel = new DefaultSheetStyleModel(ColumnFooterRowCount, columnCount);
                columnFooterStyleModel.SetDirectInfo(-1, -1, ColumnFooterDirectStyle);
                BindColumnFooterStyle();
                columnFooterStyleModel.Changed += new FarPoint.Win.Spread.Model.SheetStyleModelEventHandler(this.OnStyleModelChanged);
            }
            // Replaced when it is a SubDefaultSheetSpanModel, or exactly a DefaultSheetSpanModel
            // (the GetType test excludes subclasses) whose Sheet is non-null. Replacement gives a
            // new span model with no spans.
            if (columnHeaderSpanModel is SubDefaultSheetSpanModel || (null != columnHeaderSpanModel && columnHeaderSpanModel.GetType() == typeof(DefaultSheetSpanModel) &&
                null != (columnHeaderSpanModel as DefaultSheetSpanModel).Sheet))
            {
                columnHeaderSpanModel.Changed -= OnSpanModelChanged;
                documentModels.ColumnHeaderSpanModel2 = columnHeaderSpanModel = new DefaultSheetSpanModel();
                columnHeaderSpanModel.Changed += OnSpanModelChanged;
            }

            if (rowHeaderSpanModel is SubDefaultSheetSpanModel || (rowHeaderSpanModel != null && rowHeaderSpanModel.GetType() == typeof(DefaultSheetSpanModel) &&
                null != (rowHeaderSpanModel as DefaultSheetSpanModel).Sheet))
            {
                rowHeaderSpanModel.Changed -= new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(this.OnSpanModelChanged);
                documentModels.RowHeaderSpanModel2 = rowHeaderSpanModel = new DefaultSheetSpanModel();
                rowHeaderSpanModel.Changed += new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(this.OnSpanModelChanged);
            }

            if (columnFooterSpanModel is SubDefaultSheetSpanModel && null != (object)columnFooterSpanModel)
            {
                columnFooterSpanModel.Changed -= new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(this.OnSpanModelChanged);
                documentModels.ColumnFooterSpanModel2 = columnFooterSpanModel = new DefaultSheetSpanModel();
                columnFooterSpanModel.Changed += new FarPoint.Win.Spread.Model.SheetSpanModelEventHandler(this.OnSpanModelChanged);
            }

            // Header and footer axis models are replaced with new default ones sized from the
            // current header and footer counts; no handlers are moved for these.
            if (columnHeaderAxisModel is SubWorksheetAxisModel)
                documentModels.ColumnHeaderRowAxisModel2 = columnHeaderAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(ColumnHeaderRowCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new ColumnHeaderRowAxisParent());
            if (rowHeaderAxisModel is SubWorksheetAxisModel)
                documentModels.RowHeaderColumnAxisModel2 = rowHeaderAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(RowHeaderColumnCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Horizontal, new RowHeaderColumnAxisParent());
            if (columnFooterAxisModel is SubWorksheetAxisModel)
                documentModels.ColumnFooterRowAxisModel2 = columnFooterAxisModel = new FarPoint.Win.Spread.Model.DefaultSheetAxisModel(ColumnFooterRowCount, FarPoint.Win.Spread.Model.SheetAxisOrientation.Vertical, new ColumnFooterRowAxisParent());

            var fpSheetView = this.RalraNo;

            // The legacy flags come from RalraNo when it is set, otherwise from the worksheet's
            // workbook, and otherwise fall back to All. With All, the Style bit is set and the
            // Protect bit is set, so SetStylesLocked gets false and true.
            var legacyBehaviors = fpSheetView != null ? fpSheetView.LegacyBehaviors
                : (this.worksheet != null && this.worksheet.WorkbookImpl != null ? this.worksheet.WorkbookImpl.LegacyBehaviors : LegacyBehaviors.All);

            SetStylesLocked((legacyBehaviors & LegacyBehaviors.Style) == 0,
                (legacyBehaviors & LegacyBehaviors.Protect) != 0,
                false);
        }
        /// <summary>
        /// Reads and writes AllowSort. Setting it also fires a property change with an empty
        /// property name.
        /// </summary>
        [DefaultValue(true), Browsable(false)]
        public virtual bool Expandable
        {
            get
            {
                return AllowSort;
            }
            set
            {
                AllowSort = value;
                FirePropertyChanged(string.Empty);
            }
        }
        #endregion
    }
}
