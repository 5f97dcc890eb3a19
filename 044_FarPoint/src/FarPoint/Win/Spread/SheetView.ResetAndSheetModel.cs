/*
 * Rebinds a sheet to a worksheet adapter and rebuilds its model state, and swaps worksheet-backed
 * models for standalone default models. Reset calls SetSheetModel with the current adapter.
 * SetSheetModel closes modeless forms, clears sparklines, charts, custom names, table ranges,
 * conditional formats and validation marks, and raises SheetViewReset. It then installs the
 * adapter, wipes its view, options, margins and shapes, and binds it through SetSheet. After
 * binding it derives a unique default sheet name across the attached views, loads formulas for
 * data models that are not worksheet-backed, and fires change notifications. ResizeModels replaces
 * each sub-model or worksheet-backed model with a default model of the given size, moving its
 * Changed subscription and its documentModels slot to the new instance; DetachModelEvents removes
 * these subscriptions, and the isInitializing and isRangeChanging flags are saved and restored
 * around the reset steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Backing delegate for SheetViewReset; SetSheetModel invokes it after charts and custom
        /// names are cleared and before any attached view is touched.
        /// </summary>
        private EventHandler onTableChanged;

        /// <summary>
        /// Unsubscribes this sheet from the change events of its style, data, axis, span,
        /// range-group, shape and note models. Each field is null-checked because it may never have
        /// been assigned. C# delegate removal of a handler that was never added has no effect, so
        /// calling this when nothing is attached is harmless.
        /// </summary>
        private void DetachModelEvents()
        {
            if (titleInfo != null)
            {
                titleInfo.Changed -= OnModelPropertyChanged;
            }
            if (painterCache != null)
            {
                // The parent link is broken before the Changed handler is removed, and the same
                // order is used for every style object in this method.
                painterCache.DetachParent();
                painterCache.Changed -= OnStyleModelChanged2;
            }
            if (columnHeaderDefaultStyle != null)
            {
                columnHeaderDefaultStyle.DetachParent();
                columnHeaderDefaultStyle.Changed -= OnColumnHeaderStyleChanged;
            }
            if (defaultCellStyle != null)
            {
                defaultCellStyle.DetachParent();
                defaultCellStyle.Changed -= SyncFilterBarHeaderStyle;
            }
            if (primaryPainter != null)
            {
                primaryPainter.DetachParent();
                primaryPainter.Changed -= OnRowHeaderStyleChanged;
            }
            if (footerCellStyle != null)
            {
                footerCellStyle.DetachParent();
                footerCellStyle.Changed -= OnSheetCornerStyleChanged;
            }
            if (groupInfos != null)
            {
                groupInfos.Changed -= OnStyleModelChanged;
            }
            if (cachedCellStyle != null)
            {
                cachedCellStyle.DetachParent();
                cachedCellStyle.Changed -= OnCornerStyleChanged;
            }
            if (dataModel != null)
            {
                dataModel.Changed -= OnDataModelChanged;
            }
            // The as-cast yields null both when dataModel is null and when it lacks error-text
            // support, so no separate null check is needed.
            IErrorTextSupport errorTextSupport = dataModel as IErrorTextSupport;
            if (errorTextSupport != null)
            {
                errorTextSupport.CellErrorTextChanged -= new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
                errorTextSupport.RowErrorTextChanged -= new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
            }
            if (rowHeaderModel != null)
            {
                rowHeaderModel.Changed -= OnDataModelChanged;
            }
            if (columnHeaderModel != null)
            {
                columnHeaderModel.Changed -= OnDataModelChanged;
            }
            if (columnFooterDataModel != null)
            {
                columnFooterDataModel.Changed -= OnDataModelChanged;
            }
            if (rowAxisModel != null)
            {
                // The Changing event exists only on axis models that implement
                // INotifySheetAxisModelChanging, while Changed is on every axis model, so the two
                // removals are guarded differently.
                INotifySheetAxisModelChanging rowChanging = rowAxisModel as INotifySheetAxisModelChanging;
                if (rowChanging != null)
                {
                    rowChanging.Changing -= OnSheetRowAxisModelChanging;
                }
                rowAxisModel.Changed -= OnSheetRowAxisModelChanged;
            }
            // rowAxisModel2 is wired to the column-axis handlers, here and in ResizeModels where
            // it is built as the horizontal axis.
            if (rowAxisModel2 != null)
            {
                INotifySheetAxisModelChanging columnChanging = rowAxisModel2 as INotifySheetAxisModelChanging;
                if (columnChanging != null)
                {
                    columnChanging.Changing -= OnSheetColumnAxisModelChanging;
                }
                rowAxisModel2.Changed -= OnSheetColumnAxisModelChanged;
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
            // An is-test is false for null, so these interface checks also cover an unset
            // dataModel.
            if (dataModel is INameSupport)
            {
                ((INameSupport)dataModel).NameChanged -= OnSheetNameChanged;
            }
            if (dataModel is INameSupport2)
            {
                ((INameSupport2)dataModel).NameChanging -= OnModelNameChanging;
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
                ((DefaultSheetDataModel)dataModel).InternalPropertyChanging -= OnDataModelPropertyChanging;
            }
            // The container's own event detachment runs before this sheet's ShapeChanged handler
            // is removed.
            if (shapesContainer != null)
            {
                shapesContainer.DetachEvents();
            }
            if (shapesContainer != null)
            {
                shapesContainer.ShapeChanged -= FireShapeChanged;
            }
            if (notesContainer != null)
            {
                notesContainer.DetachEvents();
            }
            if (validationNote != null)
            {
                validationNote.Detach();
            }
            // Both the sticky-note handlers and the note handlers are removed; whichever set was
            // attached is cleared, and removing the other set has no effect.
            if (notesContainer != null)
            {
                notesContainer.NoteCreated -= OnStickyNoteCreated;
                notesContainer.NoteMoved -= OnStickyNoteMoved;
                notesContainer.NoteSized -= OnStickyNoteSized;
                notesContainer.NoteCreated -= OnNoteCreated;
                notesContainer.NoteMoved -= OnNoteMoved;
                notesContainer.NoteSized -= OnNoteSized;
            }
            if (childControlContainer != null)
            {
                childControlContainer.DetachEvents();
            }
            if (rangeGroupModel != null)
            {
                rangeGroupModel.Changed -= OnSheetRangeGroupModelChanged;
                IRangeGroupModel2 rangeGroupModel2 = rangeGroupModel as IRangeGroupModel2;
                if (rangeGroupModel2 != null)
                {
                    rangeGroupModel2.Changing -= HandleRangeGroupModelEvent;
                }
            }
            if (cornerModel != null)
            {
                cornerModel.Changed -= OnDataModelChanged;
            }
            if (FilterStyleModel != null)
            {
                FilterStyleModel.Changed -= OnStyleModelChanged;
            }
        }

        /// <summary>
        /// For each attached view that shows a modeless form, clears the form flag and then
        /// notifies the view's owner exactly once for that view. SetSheetModel calls this first so
        /// no form stays open against models that are about to be replaced.
        /// </summary>
        internal void CloseModelessForms()
        {
            foreach (SpreadView view in spreadViews)
            {
                if (view.IsModelessFormShowing)
                {
                    while (view.IsModelessFormShowing)
                    {
                        view.IsModelessFormShowing = false;
                    }
                    view.Owner.OnModelessFormClosed();
                }
            }
        }

        /// <summary>
        /// Raised by SetSheetModel during a reset; the accessors forward to onTableChanged so
        /// subscribers are held in that single delegate field.
        /// </summary>
        internal event EventHandler SheetViewReset
        {
            add { onTableChanged += value; }
            remove { onTableChanged -= value; }
        }

        /// <summary>
        /// True only when the data model is a WorksheetDataModel; SetSheetModel skips
        /// LoadSheetFormulas in that case.
        /// </summary>
        internal bool IsWorksheetDataModel
        {
            get { return dataModel is WorksheetDataModel; }
        }

        /// <summary>
        /// Passes the current adapter back in, so the full clearing and renaming path of
        /// SetSheetModel runs while the backing worksheet stays the same object.
        /// </summary>
        public void Reset()
        {
            SetSheetModel(worksheet);
        }

        /// <summary>
        /// Scans the workbook's sheets in order for one whose Name equals name with String.Equals,
        /// which is ordinal and case-sensitive. The first match is renamed with GenerateUniqueName
        /// and the method returns, so at most one sheet is renamed. Outside initialization, an
        /// adapter whose name is not hidden is skipped and the scan continues. Example: when called
        /// with a name that a workbook sheet already has during initialization, that sheet takes
        /// GenerateUniqueName of that name and the caller's name is then free to use.
        /// </summary>
        private void ApplyUniqueSheetName(string name)
        {
            GrapeCity.Spreadsheet.Workbook book = (GrapeCity.Spreadsheet.Workbook)worksheet.SpreadBook;
            for (int count = book.Sheets.Count, index = 0; index < count; index++)
            {
                GrapeCity.Spreadsheet.Worksheet sheet = book.Sheets[index] as GrapeCity.Spreadsheet.Worksheet;
                if (sheet != null && sheet.Name.Equals(name))
                {
                    if (!isInitializing)
                    {
                        SpreadWorksheetAdapter adapter = sheet as SpreadWorksheetAdapter;
                        if (adapter != null && !adapter.NameHidden)
                        {
                            continue;
                        }
                    }
                    sheet.Name = worksheet.GenerateUniqueName(name);
                    return;
                }
            }
        }

        /// <summary>
        /// Resets this sheet onto adapter. The order matters: view-bound state such as forms,
        /// charts, edits and formula-tracing marks is cleared while the old worksheet is still
        /// installed, then the adapter is swapped in and wiped, bound through SetSheet, renamed and
        /// finally announced with change events.
        /// </summary>
        internal void SetSheetModel(SpreadWorksheetAdapter adapter)
        {
            RalraNo spread = this.RalraNo;
            SpreadWorksheetAdapter oldWorksheet = worksheet;
            // A LegacyBehaviors bit that is clear selects the newer default. When no RalraNo is
            // reachable both flags are false, giving Range selection and ApplyProtect with true.
            bool defaultProperties = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) == 0;
            bool defaultProtect = spread != null && (spread.LegacyBehaviors & LegacyBehaviors.Protect) == 0;
            if (defaultProperties)
            {
                SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
            }
            else
            {
                SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Range;
            }
            if (defaultProtect)
            {
                ApplyProtect(adapter, false, false);
            }
            else
            {
                ApplyProtect(adapter, true, false);
            }
            // Entry value of isInitializing; it is restored after the shape delete and decides
            // below whether print info is reset, formula parsing is suspended and viewports are
            // rebuilt.
            bool wasInitializing = isInitializing;
            CloseModelessForms();
            if (sparklineContainer != null)
            {
                ((ICollection<ISparklineGroup>)sparklineContainer).Clear();
            }
            if (chartList != null && chartList.Count > 0 && CanRemoveCharts())
            {
                RemoveAllCharts();
            }
            ClearCustomNames(true);
            // Subscribers of SheetViewReset run here, after sparklines, charts and custom names
            // are gone and before the views are changed.
            if (onTableChanged != null)
            {
                onTableChanged(this, EventArgs.Empty);
            }
            bool wasRangeChanging = isRangeChanging;
            // Held true for the whole view and model reset and restored to its entry value only
            // after EnsureActiveCell.
            isRangeChanging = true;
            foreach (SpreadView view in spreadViews)
            {
                if (view != null && view.Sheets != null)
                {
                    // IndexOf returns -1 when this sheet is not in the view's collection; tracing
                    // is then skipped, and editing is cancelled only if the view's
                    // ActiveSheetIndex equals that same index.
                    view.MinColumnIndex = -1;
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
            if (tableRanges3 != null)
            {
                tableRanges3.Clear();
            }
            ClearConditionalFormatings();
            ValidationsInternal?.InvalidDataMarker?.Clear();
            ((GrapeCity.Spreadsheet.DataValidations)ValidationsInternal)?.ClearCircles();
            validationNote = null;
            SetBackgroundImage(null);
            backgroundImageLayout = SheetView.ImageLayout.Tile;
            // oldWorksheet was captured at entry, so the DataManager disposed next belongs to the
            // previous adapter, which in the Reset path is adapter itself.
            worksheet = adapter;
            ((GrapeCity.Spreadsheet.Data.DataManagerBase)oldWorksheet.DataManager).Dispose();
            // Returns the worksheet to a plain state: visible, no selection, no split panes,
            // options removed, all six page margins zero and formulas shown as values.
            worksheet.Visible = GrapeCity.Spreadsheet.SheetVisibility.Visible;
            worksheet.View.ClearSelections(false);
            worksheet.View.SplitRow = 0;
            worksheet.View.SplitColumn = 0;
            worksheet.Options.Delete();
            GrapeCity.Spreadsheet.Printing.IPageSetup pageSetup = worksheet.PageSetup;
            pageSetup.RightMargin = 0d;
            pageSetup.BottomMargin = 0d;
            pageSetup.TopMargin = 0d;
            pageSetup.LeftMargin = 0d;
            pageSetup.FooterMargin = 0d;
            pageSetup.HeaderMargin = 0d;
            worksheet.View.DisplayFormulas = false;
            // isInitializing is forced true only around the shape delete and then put back to the
            // entry value, not to whatever it held just before.
            isInitializing = true;
            ((GrapeCity.Spreadsheet.IWorksheet)adapter).Shapes.Delete();
            isInitializing = wasInitializing;
            SetSheet(worksheet, true, null, true, true);
            // When the call began during initialization, isInitializing stays true from here on,
            // print info is reset, formula parsing is suspended and LoadSheetFormulas later
            // receives false.
            bool loadFormulas = true;
            if (wasInitializing)
            {
                isInitializing = true;
                if (printInfo != null)
                {
                    printInfo.Reset();
                }
                SuspendFormulaParsing();
                loadFormulas = false;
            }
            // Naming, viewport setup and formula loading need at least one attached view, since
            // the sheet's position is read from the first view's collection.
            if (spreadViews.Count > 0)
            {
                // Viewport info is rebuilt for each view only outside initialization.
                if (!wasInitializing)
                {
                    foreach (SpreadView view in spreadViews)
                    {
                        view.SetViewportInfo(this, new SpreadViewportInfo(this), true);
                    }
                }
                documentModels.ViewportInfo2 = ViewportInfo;
                // The base name is DefaultSheetName plus the sheet's one-based position in the
                // first view. Example: at index 2 the base is DefaultSheetName followed by "3"; if
                // this sheet is absent, IndexOf gives -1 and the suffix is "0".
                string sheetName = DefaultSheetName + (((SpreadView)spreadViews[0]).Sheets.IndexOf(this) + 1).ToString();
                // Names of all other sheets in every view; a name seen in several views is listed
                // more than once, which is harmless since only Contains is used.
                ArrayList otherNames = new ArrayList();
                string candidate = sheetName;
                int suffix = 1;
                foreach (SpreadView view in spreadViews)
                {
                    foreach (SheetView sheet in view.Sheets)
                    {
                        if (sheet != this)
                        {
                            otherNames.Add(sheet.SheetName);
                        }
                    }
                }
                // suffix is incremented before its first use, so the first alternative is " (2)".
                // Example: if the base and base + " (2)" are both taken, the result is base + "
                // (3)".
                while (otherNames.Contains(candidate))
                {
                    suffix++;
                    candidate = sheetName + " (" + suffix.ToString() + ")";
                }
                sheetName = candidate;
                // Setting isInitializing makes ApplyUniqueSheetName rename any workbook sheet
                // already using the name, including ones whose name is not hidden; the finally
                // block restores the flag even if renaming or setting the data model name throws.
                bool oldInitializing = isInitializing;
                try
                {
                    isInitializing = true;
                    ApplyUniqueSheetName(sheetName);
                    if (dataModel is INameSupport)
                    {
                        ((INameSupport)dataModel).Name = sheetName;
                    }
                }
                finally
                {
                    isInitializing = oldInitializing;
                }
                // At design time with isPrinting set, the site is renamed to the control's site
                // name, an underscore and the sheet name, but only if the name creation service
                // accepts it; the same value goes to cultureName, and isPrinting is cleared, which
                // this condition requires.
                if (Site != null && Site.DesignMode && isPrinting)
                {
                    string siteName = spread.Site.Name + "_" + sheetName;
                    INameCreationService nameService = (INameCreationService)Site.GetService(typeof(INameCreationService));
                    if (nameService != null && nameService.IsValidName(siteName))
                    {
                        Site.Name = cultureName = siteName;
                        isPrinting = false;
                    }
                }
                // Formulas are loaded only for data models that are not worksheet-backed; the
                // index passed is the last position in the first view's collection, and
                // loadFormulas is false when the call started during initialization.
                if (!IsWorksheetDataModel)
                {
                    SheetViewCollection sheets = ((SpreadView)spreadViews[0]).Sheets;
                    sheets.LoadSheetFormulas(sheets.Count - 1, this, loadFormulas);
                }
            }
            // With the new model bound, the active cell is validated, and lastDesignIndex and
            // UnBoundNewRowIndex go back to -1 before isRangeChanging gets its entry value.
            EnsureActiveCell();
            lastDesignIndex = -1;
            UnBoundNewRowIndex = -1;
            isRangeChanging = wasRangeChanging;
            // Each view drops its skin renderer, and a view with a name box refreshes its text to
            // show the new sheet name.
            foreach (SpreadView view in spreadViews)
            {
                view.SkinRenderer = null;
                if (view != null && view.Sheets != null && view.NameTextBox != null)
                {
                    view.NameTextBox.UpdateText();
                }
            }
            enhancedFilterSortingMode = FarPoint.Win.Spread.EnhancedFilterSortingMode.Default;
            minZoomFactor = 0.1f;
            // Change notifications fire once the model and name are in place; FirePropertyChanged
            // is passed an empty name instead of a single property.
            FireChanged();
            FirePropertyChanged(string.Empty);
            // deserializedHandler runs after the change notifications, with the sheet fully
            // rebound.
            if (deserializedHandler != null)
            {
                deserializedHandler(this, EventArgs.Empty);
            }
            isScrollPending = false;
            AutoSortEnhancedContextMenu = false;
            AutoSortEnhancedMode = SortingMode.ViewIndex;
            EnhancedSortInfo = null;
            // The previous adapter releases its resources only when a different adapter replaced
            // it, so Reset, which passes the same adapter, skips this.
            if (oldWorksheet != null && oldWorksheet != worksheet)
            {
                oldWorksheet.ReleaseResources();
            }
            // Protection state is reapplied only when a RalraNo is reachable and calculation is
            // suspended; each flag is read from its own LegacyBehaviors bit.
            if (spread != null && IsCalculationSuspended)
            {
                ApplyProtectionState((spread.LegacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0, (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0, (spread.LegacyBehaviors & LegacyBehaviors.Protect) != 0, 0);
            }
            isExporting = false;
        }

        /// <summary>
        /// Replaces each model that is a sub-model or worksheet-backed type with a default model
        /// sized from rowCount and columnCount. For each replaced model the Changed handler comes
        /// off the old instance, the new one is stored in the field and in documentModels, and the
        /// handler is reattached, so events never reach this sheet from a model it no longer holds.
        /// Models of other types are left untouched. Header and footer models keep their own band
        /// size: a column header with 2 rows and columnCount 20 becomes a 2 by 20 model.
        /// </summary>
        internal void ResizeModels(int rowCount, int columnCount)
        {
            // The row filter is cleared before the row axis it works on is swapped.
            SetRowFilter(null, true, false);
            if (rowAxisModel is WorksheetAxisModel)
            {
                rowAxisModel.Changed -= OnSheetRowAxisModelChanged;
                INotifySheetAxisModelChanging oldRowChanging = rowAxisModel as INotifySheetAxisModelChanging;
                if (oldRowChanging != null)
                {
                    oldRowChanging.Changing -= OnSheetRowAxisModelChanging;
                }
                // The new row axis is vertical, holds rowCount entries and is given a fresh
                // RowAxisParent.
                rowAxisModel = new DefaultSheetAxisModel(rowCount, SheetAxisOrientation.Vertical, new RowAxisParent());
                documentModels.RowAxisModel2 = rowAxisModel;
                INotifySheetAxisModelChanging newRowChanging = rowAxisModel as INotifySheetAxisModelChanging;
                if (newRowChanging != null)
                {
                    newRowChanging.Changing += OnSheetRowAxisModelChanging;
                }
                rowAxisModel.Changed += OnSheetRowAxisModelChanged;
            }
            if (rowAxisModel2 is WorksheetAxisModel)
            {
                rowAxisModel2.Changed -= OnSheetColumnAxisModelChanged;
                INotifySheetAxisModelChanging oldColumnChanging = rowAxisModel2 as INotifySheetAxisModelChanging;
                if (oldColumnChanging != null)
                {
                    oldColumnChanging.Changing -= OnSheetColumnAxisModelChanging;
                }
                rowAxisModel2 = new DefaultSheetAxisModel(columnCount, SheetAxisOrientation.Horizontal, new ColumnAxisParent());
                documentModels.ColumnAxisModel2 = rowAxisModel2;
                INotifySheetAxisModelChanging newColumnChanging = rowAxisModel2 as INotifySheetAxisModelChanging;
                if (newColumnChanging != null)
                {
                    newColumnChanging.Changing += OnSheetColumnAxisModelChanging;
                }
                rowAxisModel2.Changed += OnSheetColumnAxisModelChanged;
            }
            // GroupStyleModel events are detached as well as Changed before the style model is
            // dropped.
            if (styleModel is WorksheetStyleModel)
            {
                styleModel.Changed -= OnStyleModelChanged;
                GroupStyleModel groupStyleModel = styleModel as GroupStyleModel;
                if (groupStyleModel != null)
                {
                    groupStyleModel.DettachEvent();
                }
                // The new data-area style model shares this sheet's namedStyles, and painterCache
                // is installed through SetDirectInfo at (-1, -1), the same pairing the header and
                // footer models below use with their own default styles.
                styleModel = new DefaultSheetStyleModel(rowCount, columnCount, new DataAreaStyleModel(), namedStyles);
                documentModels.StyleModel2 = styleModel;
                styleModel.SetDirectInfo(-1, -1, painterCache);
                // Named styles are copied only when the new model has none, so an existing
                // collection is never overwritten.
                if (NamedStyles != null && styleModel is INamedStyleSupport && namedStyles != null)
                {
                    INamedStyleSupport namedStyleSupport = (INamedStyleSupport)styleModel;
                    NamedStyleCollection existingStyles = namedStyleSupport.NamedStyles;
                    if (existingStyles == null || existingStyles.Count == 0)
                    {
                        namedStyleSupport.NamedStyles = NamedStyles;
                    }
                }
                // RefreshDefaultStyle runs before Changed is reattached, so changes it makes are
                // not delivered to OnStyleModelChanged.
                RefreshDefaultStyle();
                styleModel.Changed += OnStyleModelChanged;
            }
            // The conditional formatting host is replaced with a model bound to this sheet, both
            // through the constructor and through the SheetView property.
            if (conditionalFormatting is ConditionalFormattingHost)
            {
                conditionalFormatting.Changed -= OnConditionalFormattingChanged;
                conditionalFormatting = new ConditionalFormattingModel(this);
                conditionalFormatting.SheetView = this;
                documentModels.ConditionalFormattingModel = conditionalFormatting;
                conditionalFormatting.Changed += OnConditionalFormattingChanged;
            }
            if (rangeGroupModel is WorkSheetRangeGroupModel)
            {
                rangeGroupModel.Changed -= OnSheetRangeGroupModelChanged;
                rangeGroupModel = new DefaultRangeGroupModel();
                documentModels.RangeGroups = rangeGroupModel;
                IRangeGroupModel2 rangeGroupModel2 = rangeGroupModel as IRangeGroupModel2;
                if (rangeGroupModel2 != null)
                {
                    rangeGroupModel2.Changing += HandleRangeGroupModelEvent;
                }
                rangeGroupModel.Changed += OnSheetRangeGroupModelChanged;
            }
            if (columnHeaderModel is SubDefaultSheetDataModel)
            {
                columnHeaderModel.Changed -= OnDataModelChanged;
                // The column header keeps its own row count and takes the new column count.
                documentModels.ColumnHeaderDataModel2 = columnHeaderModel = new DefaultSheetDataModel(columnHeaderModel.RowCount, columnCount);
                columnHeaderModel.Changed += OnDataModelChanged;
            }
            if (rowHeaderModel is SubDefaultSheetDataModel)
            {
                rowHeaderModel.Changed -= OnDataModelChanged;
                // The row header keeps its own column count and takes the new row count.
                documentModels.RowHeaderDataModel2 = rowHeaderModel = new DefaultSheetDataModel(rowCount, rowHeaderModel.ColumnCount);
                rowHeaderModel.Changed += OnDataModelChanged;
            }
            if (columnFooterDataModel is SubDefaultSheetDataModel)
            {
                columnFooterDataModel.Changed -= OnDataModelChanged;
                documentModels.ColumnFooterDataModel2 = columnFooterDataModel = new DefaultSheetDataModel(columnFooterDataModel.RowCount, columnCount);
                columnFooterDataModel.Changed += OnDataModelChanged;
            }
            if (columnHeaderStyleModel is SubDefaultSheetStyleModel)
            {
                columnHeaderStyleModel.Changed -= OnStyleModelChanged;
                documentModels.ColumnHeaderStyleModel2 = columnHeaderStyleModel = new DefaultSheetStyleModel(ColumnHeaderRowCount, columnCount);
                columnHeaderStyleModel.SetDirectInfo(-1, -1, columnHeaderDefaultStyle);
                RefreshColumnHeaderStyle();
                columnHeaderStyleModel.Changed += OnStyleModelChanged;
            }
            if (rowHeaderStyleModel is SubDefaultSheetStyleModel)
            {
                rowHeaderStyleModel.Changed -= OnStyleModelChanged;
                documentModels.RowHeaderStyleModel2 = rowHeaderStyleModel = new DefaultSheetStyleModel(rowCount, RowHeaderDataModel.ColumnCount);
                rowHeaderStyleModel.SetDirectInfo(-1, -1, primaryPainter);
                RefreshRowHeaderStyle();
                rowHeaderStyleModel.Changed += OnStyleModelChanged;
            }
            if (columnFooterStyleModel is SubDefaultSheetStyleModel)
            {
                columnFooterStyleModel.Changed -= OnStyleModelChanged;
                documentModels.ColumnFooterStyleModel2 = columnFooterStyleModel = new DefaultSheetStyleModel(ColumnFooterRowCount, columnCount);
                columnFooterStyleModel.SetDirectInfo(-1, -1, columnFooterDefaultStyle);
                RefreshColumnFooterStyle();
                columnFooterStyleModel.Changed += OnStyleModelChanged;
            }
            // A header span model is replaced when it is a sub-model, or when its exact type is
            // DefaultSheetSpanModel and it has an OwnerSheet; the GetType equality excludes
            // subclasses. The column footer span model is replaced only when it is a sub-model.
            if (columnHeaderSpanModel is SubDefaultSheetSpanModel || columnHeaderSpanModel != null && columnHeaderSpanModel.GetType() == typeof(DefaultSheetSpanModel) && ((DefaultSheetSpanModel)columnHeaderSpanModel).OwnerSheet != null)
            {
                columnHeaderSpanModel.Changed -= OnSpanModelChanged;
                documentModels.ColumnHeaderSpanModel2 = columnHeaderSpanModel = new DefaultSheetSpanModel();
                columnHeaderSpanModel.Changed += OnSpanModelChanged;
            }
            if (rowHeaderSpanModel is SubDefaultSheetSpanModel || rowHeaderSpanModel != null && rowHeaderSpanModel.GetType() == typeof(DefaultSheetSpanModel) && ((DefaultSheetSpanModel)rowHeaderSpanModel).OwnerSheet != null)
            {
                rowHeaderSpanModel.Changed -= OnSpanModelChanged;
                documentModels.RowHeaderSpanModel2 = rowHeaderSpanModel = new DefaultSheetSpanModel();
                rowHeaderSpanModel.Changed += OnSpanModelChanged;
            }
            if (columnFooterSpanModel is SubDefaultSheetSpanModel)
            {
                columnFooterSpanModel.Changed -= OnSpanModelChanged;
                documentModels.ColumnFooterSpanModel2 = columnFooterSpanModel = new DefaultSheetSpanModel();
                columnFooterSpanModel.Changed += OnSpanModelChanged;
            }
            // The header and footer axis models have no handlers to move; each new axis is sized
            // from the current header or footer count.
            if (columnAxisModel is SubWorksheetAxisModel)
            {
                columnAxisModel = new DefaultSheetAxisModel(ColumnHeaderRowCount, SheetAxisOrientation.Vertical, new ColumnHeaderRowAxisParent());
                documentModels.ColumnHeaderRowAxisModel2 = columnAxisModel;
            }
            if (rowHeaderAxisModel is SubWorksheetAxisModel)
            {
                rowHeaderAxisModel = new DefaultSheetAxisModel(RowHeaderColumnCount, SheetAxisOrientation.Horizontal, new RowHeaderColumnAxisParent());
                documentModels.RowHeaderColumnAxisModel2 = rowHeaderAxisModel;
            }
            if (columnFooterAxisModel is SubWorksheetAxisModel)
            {
                columnFooterAxisModel = new DefaultSheetAxisModel(ColumnFooterRowCount, SheetAxisOrientation.Vertical, new ColumnFooterRowAxisParent());
                documentModels.ColumnFooterRowAxisModel2 = columnFooterAxisModel;
            }
            RalraNo spread = this.RalraNo;
            // Behaviors come from RalraNo when reachable, else from the worksheet's book, else
            // fall back to LegacyBehaviors.All; locked styles use the new style default when the
            // Style bit is clear and the legacy protect setting when the Protect bit is set.
            LegacyBehaviors behaviors = spread != null ? spread.LegacyBehaviors : worksheet != null && worksheet.SpreadBook != null ? worksheet.SpreadBook.LegacyBehaviors : LegacyBehaviors.All;
            SetLockedStyles((behaviors & LegacyBehaviors.Style) == 0, (behaviors & LegacyBehaviors.Protect) != 0, false);
        }

        /// <summary>
        /// DefaultValue(true) is designer metadata only. The setter raises FirePropertyChanged with
        /// an empty name on each assignment, even when the value does not change.
        /// </summary>
        [DefaultValue(true)]
        [Browsable(false)]
        public virtual bool Expandable
        {
            get
            {
                return expandable;
            }
            set
            {
                expandable = value;
                FirePropertyChanged(string.Empty);
            }
        }
    }
}
