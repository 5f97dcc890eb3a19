/*
 * Rebuilds a SheetView around a worksheet, and reports sparkline updates to its views.
 * InitializeSheet first detaches every view and suspends the workbook's UI manager. When asked, it
 * clears the template sheet's cells, headers and layout back to defaults. It then switches to the
 * template, builds fresh data, style, axis, span and selection models wired to this sheet's
 * handlers, resets many presentation properties, reattaches the views and resumes the UI manager,
 * so the detach and attach steps must stay at the two ends. CreateChart gives a non-worksheet
 * sheet its default bar chart. OnSparklineModelUpdated turns each updated model range into view
 * invalidations and row, column or cell change notifications.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using FarPoint.Win.Spread.Chart;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.Model;

    public partial class SheetView
    {
        /// <summary>
        /// Resets the content to the default state.
        /// </summary>
        /// <param name="TemplateSheet">Template sheet to use.</param>
        /// <param name="parseFormula">Indicates whether to parse the formula for this sheet.</param>
        /// <param name="name">New name for the sheet.</param>
        /// <param name="resetContent">Indicates whether to clear the cells and headers of the sheet.</param>
        /// <param name="createPrintInfo">Indicates whether to create new print settings.</param>
        internal void InitializeSheet(SpreadWorksheet2 TemplateSheet, bool parseFormula, string name = null, bool resetContent = false, bool createPrintInfo = true)
        {
            // Set false here and again near the end, after the views are reattached, so the
            // property ends false whatever the steps in between do.
            this.EnableDiagonalLine2 = false;
            // Views let go of the current models before any of them is replaced; the matching
            // AttachSheetViewModels loop near the end runs once the new models exist. Null entries
            // are skipped in both loops.
            foreach (SpreadView sv in spreadViews)
            {
                if (sv != null)
                    sv.DetachSheetViewModels();
            }
            // Runs after the views are detached and before any model below is replaced.
            DetachModelEvents();
            if (TemplateSheet is not null)
                TemplateSheet.ClearCachedSheetStyle(false);
            // uiManager stays null unless the template belongs to a workbook; then it is suspended
            // here and resumed in the last step, so the pair brackets the whole rebuild.
            SpreadWinUIManager uiManager = null;
            if (TemplateSheet != null)
            {
                uiManager = TemplateSheet.WorkbookImpl != null ? ((CustomWorkbookSet)TemplateSheet.WorkbookImpl.WorkbookSet).WinUIManager : null;
                TemplateSheet.ClearArrayConstantList();
                uiManager?.SuspendProcessUIManager();
            }

            HorizontalGridLine2 = new GridLine();
            VerticalGridLine2 = new GridLine();
            frozenTrailingStickToEdge = RowCol.Both;

            // s is read before the worksheet switch; the same property is read again into spread
            // after the switch.
            var s = this.RalraNo;
            // Legacy flags come from RalraNo when present, else from the template's workbook, else
            // LegacyBehaviors.All, so with neither source every legacy behavior counts as set.
            var legacy = s != null ? s.LegacyBehaviors :
                TemplateSheet != null && TemplateSheet.WorkbookImpl != null ? TemplateSheet.WorkbookImpl.LegacyBehaviors : LegacyBehaviors.All;
            // When the AutoRowHeight bit is set, the row axis below gets a RowAxisModel2; when it
            // is clear, UpdateAutoRowHeight may run at the end instead.
            var autoRowHeight = (legacy & LegacyBehaviors.AutoRowHeight) != 0;
            // appearance is true when RalraNo's Style legacy bit is clear, or, without RalraNo,
            // when the template workbook's styles are flattened. It picks the header and column
            // sizes, the default header styles, whether a BuiltInStyleModel and ColumnAxisModel2
            // are used, and whether the direct styles are hooked up.
            var appearance = s != null ? (s.LegacyBehaviors & LegacyBehaviors.Style) == 0 : TemplateSheet != null && TemplateSheet.WorkbookImpl != null && ((GrapeCity.Spreadsheet.Workbook)TemplateSheet.WorkbookImpl).Styles.IsFlattenStyles;
            // Content is cleared only on request; the models and containers below are rebuilt
            // either way.
            if (resetContent)
            {
                if (IsWorksheet)
                {
                    // With appearance and RalraNo, CalculateAutoRowHeight supplies the value;
                    // otherwise it is 20. It becomes the first argument of the row header and
                    // sheet layout Reset calls.
                    int rowHeaderWidth = appearance && s != null ? CalculateAutoRowHeight(s, appearance) : 20;
                    // For example, without appearance every default column becomes 60 wide in both
                    // header layouts and the sheet layout.
                    int defColumnWidth = appearance ? GrapeCity.Spreadsheet.Win.SpreadStyles.DefaultNormalColumnWidth : 60;

                    // delete previously defined cell styles
                    if (TemplateSheet.RowCount > 0 || TemplateSheet.ColumnCount > 0)
                    {
                        // documentModels still holds the previous models here; it is rebuilt after
                        // all new models exist.
                        var style = documentModels.StyleModel2;
                        if (style is WorksheetStyleModel)
                        {
                            ((WorksheetStyleModel)style).ClearAllExpressionView();
                        }
                        // Runs only when the template already has rows or columns, and after the
                        // style model's expression views are cleared.
                        TemplateSheet.Clear(-1, -1, -1, -1, GrapeCity.Spreadsheet.ManipulationOptions.All);
                    }

                    // column header
                    var colHeader = TemplateSheet.ColumnHeader as AutoTextSettings;
                    if (colHeader.ColumnCount > 0 || colHeader.ColumnCount > 0)
                        colHeader.Clear(-1, -1, -1, -1, GrapeCity.Spreadsheet.ManipulationOptions.All);
                    // Each header collection is cleared, cut back to one row (or one column for
                    // the row header), given a fresh layout, and styled by default only when
                    // appearance is true.
                    colHeader.RowCount = 1;
                    colHeader.WinLayoutManager.Reset(20, defColumnWidth, false, false, true);
                    if (appearance)
                        colHeader.InitDefaultStyle();

                    // column footer
                    var colFooter = TemplateSheet.ColumnFooter as AutoTextSettings;
                    if (colFooter.ColumnCount > 0 || colFooter.ColumnCount > 0)
                        colFooter.Clear(-1, -1, -1, -1, GrapeCity.Spreadsheet.ManipulationOptions.All);
                    colFooter.RowCount = 1;
                    colFooter.WinLayoutManager.Reset(20, defColumnWidth, false, false, true);
                    if (appearance)
                        colFooter.InitDefaultStyle();

                    // row header
                    var rowHeader = TemplateSheet.RowHeader as AutoTextSettings;
                    if (rowHeader.ColumnCount > 0 || rowHeader.ColumnCount > 0)
                        rowHeader.Clear(-1, -1, -1, -1, GrapeCity.Spreadsheet.ManipulationOptions.All);
                    rowHeader.ColumnCount = 1;
                    rowHeader.WinLayoutManager.Reset(rowHeaderWidth, 31, false, false, true);
                    if (appearance)
                        rowHeader.InitDefaultStyle();

                    // clear alternate colors
                    ((GrapeCity.Spreadsheet.IWorksheet)TemplateSheet).Styles.AlternatingRows.Count = 0;
                    ((GrapeCity.Spreadsheet.IWorksheet)TemplateSheet).Styles.AlternatingColumns.Count = 0;

                    // Only the shapes are cleared here; the container itself is replaced further
                    // down for every call.
                    if (this.drawingShapes != null)
                        this.drawingShapes.ClearObjects();

                    if (rangeGroupModel != null)
                    {
                        // Called once with false and once with true so groups of both kinds are
                        // removed.
                        rangeGroupModel.ClearRangeGroup(false);
                        rangeGroupModel.ClearRangeGroup(true);
                    }

                    // The layout is reset before the counts are set, so the 500 rows and 500
                    // columns take the default sizes just passed in.
                    TemplateSheet.Layout.Reset(rowHeaderWidth, defColumnWidth, true, false, true);
                    TemplateSheet.RowCount = 500;
                    TemplateSheet.ColumnCount = 500;

                    // Prompt window offsets and prompt display are reset only when the sheet has a
                    // validation collection.
                    if (TemplateSheet.DataValidationsInternal != null)
                    {
                        TemplateSheet.DataValidationsInternal.XWindow = 0;
                        TemplateSheet.DataValidationsInternal.YWindow = 0;
                        TemplateSheet.DataValidationsInternal.DisablePrompts = false;
                    }

                    // The view returns to normal mode and scrolls back to the first row and
                    // column.
                    TemplateSheet.View.Type = GrapeCity.Spreadsheet.SheetViewType.Normal;
                    TemplateSheet.View.ScrollRow = 0;
                    TemplateSheet.View.ScrollColumn = 0;
                }
                else
                {
                    // Any sheet that is not a worksheet gets a fresh default chart instead of the
                    // header and layout reset.
                    CreateChart();
                }
                // The zoom is reset for both kinds of sheet.
                TemplateSheet.ZoomFactor = 1f;
            }

            if (axisManager != null)
            {
                axisManager.InvalidateCaches();
                axisManager.Invalidate();
            }

            if (ChildControlContainer != null)
                ChildControlContainer.ClearChildren();
            // The old container's children are cleared before a new container replaces it.
            ChildControlContainer = new SpreadChildControlContainer(this);

            if (this.drawingShapes != null)
                this.drawingShapes.ClearObjects();

            this.drawingShapes = new SpreadShapesContainer(this);
            this.drawingShapes.Name = "spreadShapesContainer";
            this.drawingShapes.Visible = true;
            this.drawingShapes.CanMove = Moving.None;
            this.drawingShapes.CanFocus = false;
            this.drawingShapes.ResetBackColor();
            // ShapeChanged is hooked on the new container only; the previous instance is simply
            // dropped.
            this.drawingShapes.ShapeChanged += new StateChangedHandler(RaiseShapeChanged);
            // The owner is the first view's Owner, or null when no view exists; it is used for
            // both the shapes and notes containers.
            var owner = spreadViews != null && spreadViews.Count > 0 ? ((SpreadView)spreadViews[0]).Owner : null;
            // A container is attached to the owner only when it has no parent yet.
            if (this.drawingShapes.Parent == null)
                drawingShapes.AttachOwner(owner, true, true);

            if (this.notesContainer != null)
                this.notesContainer.ClearObjects();
            this.notesContainer = new SpreadNotesContainer(this);
            this.notesContainer.Name = "spreadNotesContainer";
            this.notesContainer.Visible = true;
            this.notesContainer.CanMove = Moving.None;
            this.notesContainer.CanFocus = false;
            this.notesContainer.ResetBackColor();

            // dataValidationNote is dropped because the notes container it lived in is being
            // replaced.
            dataValidationNote = null;
            // Each note event gets two handlers, the plain one and the sticky one, and both run on
            // every event in the order they were added.
            notesContainer.NoteCreated += this.OnNoteCreated;
            notesContainer.NoteMoved += this.OnNoteMoved;
            notesContainer.NoteSized += this.OnNoteSized;
            notesContainer.NoteCreated += this.OnStickyNoteCreated;
            notesContainer.NoteMoved += this.OnStickyNoteMoved;
            notesContainer.NoteSized += this.OnStickyNoteSized;
            if (this.notesContainer.Parent == null)
                notesContainer.AttachOwner(owner, true, true);

            this.SetRowFilter(null, true, false);

            AutoUpdateNotes2 = true;
            RestrictCols = false;
            RestrictRows2 = false;

            AutoSortTrailingFrozenRows2 = true;

            // The default data model is used directly or reached through the TargetModel of a
            // grouping wrapper.
            var gm = dataModel as DefaultSheetDataModel;
            if (gm == null && dataModel is IGroupSupport)
                gm = (DefaultSheetDataModel)((IGroupSupport)dataModel).TargetModel;
            if (gm != null)
            {
                // Dependent recalculation is turned off only for the duration of
                // UnshareCalculations and turned back on right after.
                gm.NotRecalculateDependentFormulas = true;
                gm.UnshareCalculations();
                gm.NotRecalculateDependentFormulas = false;
            }

            // This block runs only when the current model is not already a WorksheetDataModel.
            if (!(dataModel is WorksheetDataModel))
            {

                // prev is only used when the model supports calculation, so its false start value
                // is never written back on its own.
                bool prev = false;
                if (dataModel is ICalculationSupport)
                {
                    // Automatic calculation is off while the table range manager is removed, then
                    // put back to its earlier value.
                    prev = ((ICalculationSupport)dataModel).AutoCalculation;
                    ((ICalculationSupport)dataModel).AutoCalculation = false;
                }

                if (dataModel is ITableModelSupport)
                    ((ITableModelSupport)dataModel).TableRangeManager = null;

                if (dataModel is ICalculationSupport)
                    ((ICalculationSupport)dataModel).AutoCalculation = prev;

            }

            // The current worksheet is captured before the switch so it can be compared with the
            // new one and deleted afterwards.
            var oldSheet = this.Worksheet;

            if (oldSheet != null)
            {
                // The old group model's handlers and the old footer aggregation are released
                // before the models are replaced.
                if (dataModel is GroupDataModel)
                    (dataModel as GroupDataModel).DetachHandlers();
                if (this.ColumnFooterDataModel2 is AggregationDataModel)
                    ((AggregationDataModel)ColumnFooterDataModel2).DisposeInternal();
            }

            this.moveContextStack = new Stack<Quality>();
            // TemplateSheet is passed by ref, so it may be replaced here; every later step uses
            // the value it holds after this call.
            SwitchWorksheetTarget(ref TemplateSheet, parseFormula, name);
            dataModel = new WorksheetDataModel(TemplateSheet);
            groupFooters = null;
            // The previous sheet is deleted only when it differs from the new one and still
            // belongs to a workbook.
            if ((TemplateSheet != oldSheet) && (oldSheet != null) && (oldSheet.WorkbookImpl != null))
                oldSheet.DeleteSheet(true);
            #region fire model changed
            // Which handlers get attached depends on the interfaces the new WorksheetDataModel
            // implements.
            this.dataModel.Changed += this.OnDataModelChanged;
            var errorModel = this.dataModel as IErrorTextSupport;
            if (errorModel != null)
            {
                errorModel.CellErrorTextChanged += this.OnCellErrorTextChanged;
                errorModel.RowErrorTextChanged += this.OnRowErrorTextChanged;
            }
            designDataSource = null;
            designDataMember = null;
            if (dataModel is INameSupport)
                ((INameSupport)dataModel).NameChanged += HandleSheetNameChanged;
            if (dataModel is IEnhancedCustomNameSupport)
                ((IEnhancedCustomNameSupport)dataModel).CustomNameChanged += HandleCustomNameChanged;
            if (dataModel is IEnhancedCustomNameSupport)
                ((IEnhancedCustomNameSupport)dataModel).ReferenceStyleChanged += HandleReferenceStyleChanged;

            if (dataModel is INameSupport2)
                ((INameSupport2)dataModel).NameChanging += HandleNameChanging;
            if (dataModel is DefaultSheetDataModel)
                ((DefaultSheetDataModel)dataModel).ModelPropertyChanging += OnDataModelPropertyChanging;

            // Named styles come from the first view's owner, or are null without a view; they feed
            // the style model, the filter bar and the corner style model.
            if (spreadViews != null && spreadViews.Count > 0)
            {
                this.namedStyles = ((SpreadView)spreadViews[0]).Owner.NamedStyles;
            }
            else
            {
                this.namedStyles = null;
            }
            // With appearance, no BuiltInStyleModel is passed and null is used in its place.
            styleModel = new WorksheetStyleModel(TemplateSheet, appearance ? null : new BuiltInStyleModel(), this.namedStyles);
            styleModel.Changed += this.OnStyleModelChanged;
            #endregion

            // Read after the switch; spread decides below whether selection and edit mode are
            // reset and whether auto row height runs.
            var spread = this.RalraNo;

            // Decided from the template after the switch; the non-worksheet branch skips all
            // header, axis and property resets below.
            bool isWorkSheet = TemplateSheet.Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet;
            if (isWorkSheet)
            {
                int rowHeaderColumnCount = TemplateSheet.RowHeader.ColumnCount;
                int columnHeaderRowCount = TemplateSheet.ColumnHeader.RowCount;
                int columnFooterRowCount = TemplateSheet.ColumnFooter.RowCount;
                // Side2 marks the row header, Side0 the column header and Side1 the column footer,
                // consistently across the data, style, axis and span models built here.
                rowHeaderDataModel = new SubDefaultSheetDataModel(TemplateSheet.RowCount, rowHeaderColumnCount, TemplateSheet, Side.Side2);
                rowHeaderDataModel.Changed += this.OnDataModelChanged;
                columnHeaderDataModel = new SubDefaultSheetDataModel(columnHeaderRowCount, TemplateSheet.ColumnCount, TemplateSheet, Side.Side0);
                columnHeaderDataModel.Changed += this.OnDataModelChanged;
                ColumnFooterDataModel2 = new SubDefaultSheetDataModel(columnFooterRowCount, TemplateSheet.ColumnCount, TemplateSheet, Side.Side1);
                rowHeaderStyleModel = new SubDefaultSheetStyleModel(TemplateSheet, Side.Side2);
                columnHeaderStyleModel = new SubDefaultSheetStyleModel(TemplateSheet, Side.Side0);

                // sheet filter bar
                this.FilterBar = new FilterBar(this, TemplateSheet.ColumnCount, this.namedStyles);

                columnFooterStyleModel = new SubDefaultSheetStyleModel(TemplateSheet, Side.Side1);
                // An existing GroupInfos2 is reused rather than replaced; it is cleared further
                // down.
                if (this.GroupInfos2 == null)
                    GroupInfos2 = new GroupInfoCollection();
                GroupInfos2.Changed += this.OnStyleModelChanged;

                // corner model
                SheetCornerDataModel2 = new DefaultSheetDataModel(1, 1);
                SheetCornerDataModel2.Changed += this.OnDataModelChanged;
                styleModel2 = new DefaultSheetStyleModel(1, 1, null, namedStyles);
                styleModel2.Changed += this.OnStyleModelChanged;
                this.SheetCornerSpanModel2 = new DefaultSheetSpanModel();

                // axis
                rowHeaderAxisModel = new SubWorksheetAxisModel(rowHeaderColumnCount, null, TemplateSheet, Side.Side2);
                columnHeaderAxisModel = new SubWorksheetAxisModel(columnHeaderRowCount, null, TemplateSheet, Side.Side0);

                // span
                rowHeaderSpanModel = new SubDefaultSheetSpanModel(Side.Side2, TemplateSheet.RowHeader as GrapeCity.Spreadsheet.Worksheet);
                columnHeaderSpanModel = new SubDefaultSheetSpanModel(Side.Side0, TemplateSheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet);

                rowHeaderStyleModel.Changed += this.OnStyleModelChanged;
                columnHeaderStyleModel.Changed += this.OnStyleModelChanged;

                #region struecture
                // The range group model is built on the new template and hooked to its change
                // events.
                this.rangeGroupModel = new WorkSheetRangeGroupModel(TemplateSheet);

                this.GroupButtonLook = RangeGroupButtonStyle.System;
                this.GridBackColor = SystemColors.Control;

                this.rangeGroupModel.Changed += this.OnSheetRangeGroupModelChanged;
                if (this.rangeGroupModel is IRangeGroupModel2)
                    ((IRangeGroupModel2)this.rangeGroupModel).Changing += HandleRangeGroupModelEvent;

                // Unhooks the old footer direct style before a new one is assigned below.
                if (this.ColumnFooterDirectStyle != null)
                    this.ColumnFooterDirectStyle.Changed -= new EventHandler(OnColumnFooterDirectStyleChanged);

                // The row axis gets RowAxisModel2 only when the AutoRowHeight legacy bit is set,
                // and the column axis gets ColumnAxisModel2 only without appearance.
                rowAxisModel = new WorksheetAxisModel(SheetAxisOrientation.Vertical, autoRowHeight ? new RowAxisModel2() : null, TemplateSheet);
                rowAxisModel.Changed += this.OnSheetRowAxisModelChanged;
                columnAxisModel = new WorksheetAxisModel(SheetAxisOrientation.Horizontal, appearance ? null : new ColumnAxisModel2(), TemplateSheet);
                columnAxisModel.Changed += this.OnSheetColumnAxisModelChanged;
                ((INotifySheetAxisModelChanging)rowAxisModel).Changing += HandleRowAxisModelChanging;
                ((INotifySheetAxisModelChanging)columnAxisModel).Changing += HandleColumnAxisModelChanging;
                spanModel = new DefaultSheetSpanModel(TemplateSheet);
                spanModel.Changed += this.OnSpanModelChanged;
                this.sparklineContainer = new DefaultSparklineContainer(this);
                this.sparklineContainer.Changed += OnSparklineModelUpdated;
                selectionModel = new DefaultSheetSelectionModel(TemplateSheet);
                selectionModel.Changed += this.OnSelectionModelChanged;
                // Index arrays are sized from the template's counts, for example 500 each after a
                // content reset.
                RowIndexes = new SparseArray2(TemplateSheet.RowCount);
                this.ColumnIndexes = new SparseArray2(TemplateSheet.ColumnCount);
                this.RowViewIndexes = new SparseArray2(TemplateSheet.RowCount);
                ColumnViewIndexes = new SparseArray2(TemplateSheet.ColumnCount);

                RowHeaderDirectStyle = new SheetNamedStyle(this, null, "");
                ColumnHeaderDirectStyle = new SheetNamedStyle(this, null, "");
                // The header direct styles are hooked up and applied to the header style models
                // only when appearance is false.
                if (!appearance)
                {
                    RowHeaderDirectStyle.Changed += this.OnRowHeaderStyleChanged;
                    rowHeaderStyleModel.SetDirectInfo(-1, -1, RowHeaderDirectStyle);
                    ColumnHeaderDirectStyle.Changed += this.OnColumnHeaderStyleChanged;
                    columnHeaderStyleModel.SetDirectInfo(-1, -1, ColumnHeaderDirectStyle);
                }

                // Runs after the header direct styles exist and before the sheet and footer direct
                // styles are created.
                ApplyDefaultStyle(null, "", null);


                StyleDirectStyle = new SheetNamedStyle(this, null, "");
                ColumnFooterDirectStyle = new SheetNamedStyle(this, null, "");
                // As with the headers, the sheet and footer direct styles are attached only when
                // appearance is false.
                if (!appearance)
                {
                    StyleDirectStyle.Changed += this.OnStyleDirectStyleChanged;
                    styleModel.SetDirectInfo(-1, -1, StyleDirectStyle);
                    ColumnFooterDirectStyle.Changed += this.OnColumnFooterDirectStyleChanged;
                }


                ApplySheetStyle(null, "", null, true);
                ApplyCellStyle(null, "", true, null);
                #endregion

                // These footer handlers are removed and then added again, so a handler already
                // present is not left hooked twice.
                if (ColumnFooterDataModel2 != null)
                    ColumnFooterDataModel2.Changed -= this.OnDataModelChanged;
                if (columnFooterSpanModel != null)
                    columnFooterSpanModel.Changed -= this.OnSpanModelChanged;
                if (this.columnFooterStyleModel != null)
                    this.columnFooterStyleModel.Changed -= this.OnStyleModelChanged;
                columnFooterAxisModel = new SubWorksheetAxisModel(columnFooterRowCount, null, TemplateSheet, Side.Side1);
                columnFooterSpanModel = new SubDefaultSheetSpanModel(Side.Side1, TemplateSheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
                ColumnFooterDataModel2.Changed += this.OnDataModelChanged;
                this.columnFooterStyleModel.Changed += this.OnStyleModelChanged;

                // reset view
                if ((spread == null) || (!spread.LayoutDeferred))
                {
                    var view = TemplateSheet.View;
                    // clear selection
                    view.ClearSelections(false);
                    // set active cell to the begining cell
                    view.SetActiveCell(0, 0, false, false);
                }

                // From here the sheet's display properties go back to fixed defaults: no trailing
                // frozen rows or columns, empty selection, lock and null colors, and default
                // fonts.
                FrozenTrailingRowCount2 = 0;
                FrozenTrailingColumnCount2 = 0;
                GrayAreaBackColor2 = SystemColors.Control;
                SelectionStyle2 = SelectionStyles.SelectionRenderer;
                this.SelectionBackColor2 = Color.Empty;
                this.SelectionForeColor2 = Color.Empty;
                LockBackColor2 = Color.Empty;
                this.LockForeColor2 = Color.Empty;
                // Header, corner, filter bar and footer grid lines all use the raised style.
                gridLine = new GridLine(GridLineType.Raised);
                CornerVerticalGridLine = new GridLine(GridLineType.Raised);
                FooterCornerVerticalGridLine = new GridLine(GridLineType.Raised);
                FooterCornerHorizontalGridLine = new GridLine(GridLineType.Raised);
                RowHeaderHorizontalGridLine2 = new GridLine(GridLineType.Raised);
                RowHeaderVerticalGridLine2 = new GridLine(GridLineType.Raised);
                this.ColumnHeaderHorizontalGridLine2 = new GridLine(GridLineType.Raised);
                ColumnHeaderVerticalGridLine2 = new GridLine(GridLineType.Raised);
                this.FilterBarHeaderHorizontalGridLine2 = new GridLine(GridLineType.Raised);
                FilterBarHeaderVerticalGridLine2 = new GridLine(GridLineType.Raised);
                FilterBarHorizontalGridLine2 = new GridLine(GridLineType.Raised);
                this.FilterBarVerticalGridLine2 = new GridLine(GridLineType.Raised);
                ColumnFooterHorizontalGridLine2 = new GridLine(GridLineType.Raised);
                ColumnFooterVerticalGridLine2 = new GridLine(GridLineType.Raised);
                NullBackColor2 = Color.Empty;
                NullForeColor2 = Color.Empty;
                this.NullFont2 = null;
                LockFont2 = null;
                SelectionFont2 = null;
                RestrictCols = false;
                RestrictRows2 = false;
                this.Tag2 = null;
                DataAutoCellTypes2 = true;
                DataAutoHeadings2 = true;
                DataAutoSizeColumns2 = true;
                // One header row and one header column; rows are labeled with numbers and columns
                // with letters.
                ColumnHeaderRowCount2 = 1;
                this.RowHeaderColumnCount2 = 1;
                RowHeaderAutoText2 = HeaderAutoText.Numbers;
                this.ColumnHeaderAutoText2 = HeaderAutoText.Letters;
                this.RowHeaderAutoTextIndex2 = -1;
                ((AutoTextSettings)TemplateSheet.ColumnHeader).AutoTextIndex = -1;
                TemplateSheet.ColumnHeaderInternal.Visible = true;
                TemplateSheet.RowHeaderInternal.Visible = true;
                this.AutoFilterState = AutoFilterMode.FilterGadget;
                // Column headers and row headers stay visible while the column footer is hidden.
                TemplateSheet.ColumnFooterInternal.Visible = false;

                dataColumnViews = null;
                // Sized from this sheet's RowCount rather than the template's.
                this.RowState = new SparseArray2(this.RowCount);
                // clear child container
                childViews.Clear();
                // recreate condtional formatting list
                this.ConditionalFormatting = new SheetConditionalFormattingModel(this);
                autoSortColumnIndex = -1;
                autoSortedColumn = -1;
                AllowAutoSort2 = new SparseArray2(TemplateSheet.ColumnCount);
                this.ShowIndicator2 = new SparseArray2(TemplateSheet.ColumnCount);
                autoFilterColumnIndex = -1;
                this.AllowGroup2 = false;
                GroupBar = null;
                this.groupingPolicy = GroupingPolicy.NotSet;
                // Grouping is turned off and its policy is unset, and the group infos kept above
                // are emptied.
                GroupIndentLevel = 4;
                this.GroupInfos2.Clear();
                VisualStyleSetting = VisualStyles.Auto;
                this.columnsReady = false;
                this.hasCustomRowOrder = false;
                this.CurrentOperationMode = OperationMode.Normal;
            }
            // The old title data loses its handler before a new TitleInfo replaces it.
            if (this.TitleInfo != null)
                this.TitleData.Changed -= new PropertyChangedHandler(this.HandleChildPropertyChanged);
            this.TitleData = new TitleInfo();
            this.TitleData.Changed += new PropertyChangedHandler(this.HandleChildPropertyChanged);
            // Without createPrintInfo the existing print settings are kept.
            if (createPrintInfo)
            {
                printInfo = new PrintInfo();
                RalraNo designerSpread = TemplateSheet.WorkbookImpl?.spreadControl;
                // The second argument is true when there is no designer spread control or it lacks
                // ExcelCompatiblePrinting.
                printInfo.AttachSheet(TemplateSheet, designerSpread == null || !designerSpread.FeatureSet.ExcelCompatiblePrinting);
            }

            // Rebuilt only now, so it wraps the models created above.
            documentModels = new DocumentModels(this);
            // filterBarStyleLocked is reset only when the sheet is not loading; isLoading itself
            // is cleared a few steps later.
            if (isLoading == false)
                this.filterBarStyleLocked = false;

            FirePropertyChanged(string.Empty);
            // Listeners get a custom name Remove notice after the new data model is in place.
            OnCustomNameChanged(new CustomNameChangedEventArgs(CustomNameChangeAction.Remove));
            if (isWorkSheet)
            {
                // Only worksheets get a table manager, and it is initialized right after it is
                // created.
                TableViewManager = new TableManager(this);
                TableViewManager.Initialize();
            }
            isLoading = false;
            // Views bind to the new models only now, after all of them exist.
            foreach (SpreadView sv in spreadViews)
            {
                if (sv != null)
                    sv.AttachSheetViewModels();
            }
            ((DataBindingManager)TemplateSheet.DataManager).DataAddNewInternal = false;

            this.ScrollingContentInfo = null;
            this.PreviewRowData = null;
            ShowRowSelector = false;
            this.CachedRowIndex = -1;
            this.GroupFooterVisible2 = false;
            AllowSort = true;
            this.EnableDiagonalLine2 = false;
            // Edit mode is applied only when layout is not deferred and the sheet has a Site.
            if (spread == null || !spread.LayoutDeferred)
            {
                if (this.Site != null)
                {
                    // For example, with LegacyBehaviors.All the arguments are true, false, true
                    // and 0.
                    this.ApplyEditMode((legacy & LegacyBehaviors.PropertyDefaults) != 0, (legacy & LegacyBehaviors.Style) == 0, (legacy & LegacyBehaviors.Protect) != 0, 0);
                }

            }

            // Runs only for worksheets with RalraNo whose AutoRowHeight legacy bit is clear, and
            // only when the row axis has no custom default size.
            if (isWorkSheet && spread is not null && (spread.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 && !TemplateSheet.Layout.RowAxis.HasCustomSize(-1))
                UpdateAutoRowHeight();

            if (TemplateSheet != null)
            {
                // Default styles load last, just before the UI manager suspended at the start is
                // resumed.
                TemplateSheet.LoadDefaultStyle();
                if (uiManager != null)
                {
                    uiManager.ResumeProcessUIManager();
                }
            }
        }

        /// <summary>
        /// Creates the default chart for a chart sheet.
        /// </summary>
        internal SpreadChart CreateChart()
        {
            // The default chart uses a bar series.
            var chart = new SpreadChart(typeof(FarPoint.Win.Chart.BarSeries));
            ((DrawingLayoutEngine)this.worksheet.Drawing).GetDefaultChartSize(1f, out double w, out double h);
            // The width and height from the drawing engine at a zoom of 1 are rounded away from
            // zero, so 120.5 becomes 121.
            chart.Size = new Size((int)Math.Round(w, MidpointRounding.AwayFromZero), (int)Math.Round(h, MidpointRounding.AwayFromZero));
            // The chart is added to Charts before it is returned.
            this.Charts.Add(chart);
            return chart;
        }

        void OnSparklineModelUpdated(object sender, SparklineModelUpdateEventArgs args)
        {
            // Each updated range is invalidated in every view, then reported once as a
            // notification.
            foreach (CellRange range in args.UpdatedCellRanges)
            {
                foreach (SpreadView v in SpreadViews)
                {
                    // Cells are invalidated by model range, while each sparkline is invalidated
                    // cell by cell at its view row and column.
                    v.InvalidateCells(range.Row, range.Column, range.RowCount, range.ColumnCount);
                    for(var r = range.Row; r < range.Row + range.RowCount; r++)
                    {
                        for(var c = range.Column; c < range.Column + range.ColumnCount; c++)
                            v.InvalidateSparklineRange(GetViewRowFromModelRow(r), GetViewColumnFromModelColumn(c), true);
                    }
                }
                // Row and column both -1 report the whole sheet; column -1 alone reports rows; row
                // -1 alone reports columns.
                if (range.Row == -1 && range.Column == -1)
                {
                    NotifyCellChanged(-1, -1);
                }
                else if (range.Column == -1)
                {
                    // With no row index mapping the block is reported in one call; otherwise each
                    // row is mapped to its view row, for example model rows 3 and 4 give two
                    // single row changes.
                    if (this.RowIndexes.Length == 0)
                    {
                        RaiseRowChanged(range.Row, range.RowCount);
                    }
                    else
                    {
                        for (int i = 0; i < range.RowCount; i++)
                        {
                            RaiseSingleRowChanged(GetViewRowFromModelRow(range.Row + i));
                        }
                    }
                }
                else if (range.Row == -1)
                {
                    // Columns follow the same rule as rows, using ColumnIndexes.
                    if (this.ColumnIndexes.Length == 0)
                    {
                        RaiseColumnChanged(range.Column, range.ColumnCount);
                    }
                    else
                    {
                        for (int i = 0; i < range.ColumnCount; i++)
                        {
                            RaiseSingleColumnChanged(GetViewColumnFromModelColumn(range.Column + i));
                        }
                    }
                }
                else if (this.RowIndexes.Length == 0 && this.ColumnIndexes.Length == 0)
                {
                    NotifyCellRangeChanged(range.Row, range.Column, range.RowCount, range.ColumnCount);
                }
                else
                {
                    // Otherwise every cell is mapped to view coordinates and reported one at a
                    // time.
                    for (int i = 0; i < range.RowCount; i++)
                    {
                        for (int j = 0; j < range.ColumnCount; j++)
                        {
                            NotifyCellChanged(GetViewRowFromModelRow(range.Row + i), GetViewColumnFromModelColumn(range.Column + j));
                        }
                    }
                }
            }
        }
    }
}
