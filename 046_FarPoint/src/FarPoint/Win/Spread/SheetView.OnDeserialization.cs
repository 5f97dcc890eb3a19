/*
 * Rebuilds a deserialized sheet's runtime state once the serializer has restored its fields. The
 * saved data, axis, style, span, range-group and conditional-formatting models are either bound to
 * the sheet's worksheet or wrapped in new worksheet-backed models, and each saved* field is
 * cleared after use. A local canAttach flag records whether the data model could be bound, and
 * later conversions check it. Models missing from older streams (serializedVersion below 17) get
 * non-worksheet defaults. After that, event handlers are rewired, formulas are reloaded under R1C1
 * and the invariant culture, and tables, validators, charts and print settings are reconnected.
 * The two error-text handlers at the end push data-model error changes to every view.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;
using static FarPoint.Win.Spread.Model.Parser;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    public partial class SheetView
    {
        /// <summary>
        /// Runs after the whole object graph is deserialized, so worksheet, namedStyles and the
        /// saved* fields are already filled. The order matters: the data model is resolved first
        /// because canAttach and targetModel depend on it. Formula loading is done near the end,
        /// after the models and the reference style it relies on are in place.
        /// </summary>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            // The named-style collection is rebound to the current worksheet's workbook before any
            // style model is built from it below.
            namedStyles?.ReplaceWorkbook(worksheet.WorkbookImpl);

            // Stays true only when the saved data model ends up bound to the worksheet. If it
            // turns false, every later canAttach check keeps the saved default models as they are.
            // For example, a GroupDataModel whose target is some other model type sets it false,
            // and the footer then gets an AggregationDataModel.
            var canAttach = true;
            // A worksheet-backed data model is reused as is and only pointed at the new worksheet.
            if (this.savedDataModel is WorksheetDataModel dataAttachment)
            {
                dataAttachment.AttachWorksheet(worksheet);
                this.dataModel = this.savedDataModel;
            }
            else if (this.savedDataModel.GetType() == typeof(DefaultSheetDataModel))
            {
                // A plain default model is wrapped: a new worksheet data model is created and the
                // saved model is attached into it, so the sheet then works through the
                // worksheet-backed model.
                this.dataModel = new WorksheetDataModel(worksheet);
                ((WorksheetDataModel)this.dataModel).AttachModel(this.savedDataModel, null, true);
            }
            else if (this.savedDataModel is GroupDataModel gm)
            {
                // For a grouped model, only the inner target is rebound or wrapped. The
                // GroupDataModel itself stays the sheet's data model, so grouping survives.
                if (gm.TargetModel is WorksheetDataModel targetAttachment)
                    targetAttachment.AttachWorksheet(worksheet);
                else if (gm.TargetModel is DefaultSheetDataModel)
                {
                    // The default target is wrapped the same way as the ungrouped case, and the
                    // group is then switched to the new wrapper.
                    WorksheetDataModel nm = new WorksheetDataModel(worksheet);
                    nm.AttachModel(gm.TargetModel, null, true);
                    gm.ChangeTargetModel(nm, false);
                }
                else
                    canAttach = false;
                this.dataModel = this.savedDataModel;
            }
            else
            {
                this.dataModel = this.savedDataModel;
                canAttach = false;
            }
            // Clearing the saved field keeps the deserialized model from being processed again and
            // leaves dataModel as the only reference.
            this.savedDataModel = null;

            // Header data models that are sub-models of the worksheet are rebound here. Other
            // header model types are left untouched.
            if (this.rowHeaderDataModel is SubDefaultSheetDataModel cf)
            {
                cf.AttachWorksheet(worksheet);
            }
            if (this.columnHeaderDataModel is SubDefaultSheetDataModel dq)
            {
                dq.AttachWorksheet(worksheet);
            }

            // A missing footer data model means the stream had none. For version 17 or later with
            // a bound data model, a worksheet footer sub-model is sized to ColumnFooterRowCount by
            // the worksheet's column count. Otherwise it is an aggregation over the data model,
            // which is reworked again further down.
            if (this.ColumnFooterDataModel2 == null)
            {
                if (canAttach && this.serializedVersion >= 17)
                {
                    this.ColumnFooterDataModel2 = new SubDefaultSheetDataModel(this.ColumnFooterRowCount, ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount, (GrapeCity.Spreadsheet.Worksheet)worksheet, global::Side.Side1);
                }
                else
                {
                    this.ColumnFooterDataModel2 = new AggregationDataModel(this.dataModel);
                }
            }
            else if (this.ColumnFooterDataModel2 is SubDefaultSheetDataModel footerDataAttachment)
            {
                footerDataAttachment.AttachWorksheet(worksheet);
            }

            // When the data model is grouped, row and column counts come from its target model
            // rather than from the group wrapper.
            ISheetDataModel targetModel = this.dataModel;
            if (this.dataModel is IGroupSupport)
            {
                targetModel = (this.dataModel as IGroupSupport).TargetModel;
            }

            // The saved name is applied only if the data model supports names. It is cleared in
            // either case.
            if (this.savedSheetName != null && this.dataModel is INameSupport)
            {
                ((INameSupport)this.dataModel).Name = this.savedSheetName;
            }
            this.savedSheetName = null;

            if (this.groupFooters == null)
            {
                // Group footers that were not restored are sized from the target model's current
                // row and column counts.
                this.groupFooters = new DefaultGroupFooterCollection(targetModel.RowCount, targetModel.ColumnCount);
            }
            // The footer style model follows the same version-17 rule as the footer data model.
            // The fallback is a standalone default style model parented by a footer style parent
            // and sharing namedStyles.
            if (this.columnFooterStyleModel == null)
            {
                if (canAttach && this.serializedVersion >= 17)
                {
                    this.columnFooterStyleModel = new SubDefaultSheetStyleModel((GrapeCity.Spreadsheet.Worksheet)worksheet, global::Side.Side1);
                }
                else
                {
                    this.columnFooterStyleModel = new DefaultSheetStyleModel(this.ColumnFooterRowCount, this.ColumnCount, (ISheetStyleModel)new SheetView.ColumnFooterStyleParent(), this.namedStyles);
                }
            }
            else if (this.columnFooterStyleModel is SubDefaultSheetStyleModel footerStyleAttachment) footerStyleAttachment.AttachWorksheet(worksheet);
            // Header style sub-models are rebound to the worksheet. Plain default header style
            // models get their parents later, and only for old versions.
            if (this.columnHeaderStyleModel is SubDefaultSheetStyleModel dm)
            {
                dm.AttachWorksheet(worksheet);
            }
            if (this.rowHeaderStyleModel is SubDefaultSheetStyleModel de)
            {
                de.AttachWorksheet(worksheet);
            }

            // The row axis follows the same pattern as the data model. A worksheet axis model is
            // reused and rebound. An exact DefaultSheetAxisModel is copied into a new vertical
            // worksheet axis model. Any other type is kept unchanged. This step does not check
            // canAttach.
            if (savedRowAxisModel != null)
            {
                if (this.savedRowAxisModel is WorksheetAxisModel rowAxisAttachment)
                {
                    this.rowAxisModel = savedRowAxisModel;
                    rowAxisAttachment.ChangeWorksheet(worksheet, true);
                }
                else if (this.savedRowAxisModel.GetType() == typeof(DefaultSheetAxisModel))
                {
                    this.rowAxisModel = new WorksheetAxisModel(SheetAxisOrientation.Vertical, new SheetView.RowAxisModel2(), (GrapeCity.Spreadsheet.Worksheet)worksheet);
                    ((WorksheetAxisModel)this.rowAxisModel).AttachModel(this.savedRowAxisModel, true);
                }
                else
                {
                    this.rowAxisModel = savedRowAxisModel;
                }
                savedRowAxisModel = null;
            }
            // Same handling for the column axis, except the new wrapper is horizontal and uses the
            // column-axis parent.
            if (savedColumnAxisModel != null)
            {
                if (this.savedColumnAxisModel is WorksheetAxisModel columnAxisAttachment)
                {
                    this.columnAxisModel = savedColumnAxisModel;
                    columnAxisAttachment.ChangeWorksheet(worksheet, true);
                }
                else if (this.savedColumnAxisModel.GetType() == typeof(DefaultSheetAxisModel))
                {
                    this.columnAxisModel = new WorksheetAxisModel(SheetAxisOrientation.Horizontal, new SheetView.ColumnAxisModel2(), (GrapeCity.Spreadsheet.Worksheet)worksheet);
                    ((WorksheetAxisModel)this.columnAxisModel).AttachModel(this.savedColumnAxisModel, true);
                }
                else
                {
                    this.columnAxisModel = savedColumnAxisModel;
                }
                savedColumnAxisModel = null;
            }

            // Header axis sub-models are rebound so that header row heights and column widths
            // follow the worksheet.
            if (this.rowHeaderAxisModel is SubWorksheetAxisModel ia)
            {
                ia.ChangeWorksheet(worksheet, true);
            }
            if (this.columnHeaderAxisModel is SubWorksheetAxisModel ib)
            {
                ib.ChangeWorksheet(worksheet, true);
            }

            // The footer axis always holds one row here. It is a worksheet sub-model for version
            // 17 or later when attachable, and otherwise a vertical default axis with a footer
            // parent.
            if (this.columnFooterAxisModel == null)
            {
                if (canAttach && this.serializedVersion >= 17) this.columnFooterAxisModel = new SubWorksheetAxisModel(1, (ISheetAxisModel)null, worksheet, global::Side.Side1);
                else this.columnFooterAxisModel = new DefaultSheetAxisModel(1, SheetAxisOrientation.Vertical, new SheetView.ColumnFooterRowAxisParent());
            }
            else if (this.columnFooterAxisModel is SubWorksheetAxisModel footerAxisAttachment) footerAxisAttachment.ChangeWorksheet(worksheet, true);

            // A saved sheet-level conditional-formatting model is reused directly. A plain
            // ConditionalFormattingModel is converted only when the data model was bound, and any
            // other type is kept as saved.
            if (this.savedConditionalFormattingModel != null)
            {
                if (this.savedConditionalFormattingModel is SheetConditionalFormattingModel)
                {
                    conditionalFormattingModel = this.savedConditionalFormattingModel;
                }
                else if (canAttach && this.savedConditionalFormattingModel.GetType() == typeof(ConditionalFormattingModel))
                {
                    // The conversion runs with the sheet switched to R1C1, presumably because the
                    // saved rules are copied with that reference style in effect. The finally
                    // block restores the caller's style even if ReplaceFrom throws.
                    FarPoint.Win.Spread.Model.ReferenceStyle savedReferenceStyle = this.ReferenceStyle;
                    try
                    {
                        this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                        this.conditionalFormattingModel = new SheetConditionalFormattingModel(this);
                        ((SheetConditionalFormattingModel)conditionalFormattingModel).ReplaceFrom(savedConditionalFormattingModel, true);
                    }
                    finally
                    {
                        this.ReferenceStyle = savedReferenceStyle;
                    }
                }
                else
                {
                    conditionalFormattingModel = savedConditionalFormattingModel;
                }
            }
            else if (this.dataModel is WorksheetDataModel)
            {
                this.conditionalFormattingModel = new SheetConditionalFormattingModel(this);
            }
            savedConditionalFormattingModel = null;

            // For the cell style model, a worksheet style model is rebound together with
            // namedStyles. An exact default model is wrapped only when canAttach holds.
            if (this.savedStyleModel != null)
            {
                if (this.savedStyleModel is WorksheetStyleModel styleAttachment)
                {
                    this.styleModel = savedStyleModel;
                    styleAttachment.AttachWorkSheet(worksheet, namedStyles);
                }
                else if (canAttach && this.savedStyleModel.GetType() == typeof(DefaultSheetStyleModel))
                {
                    DefaultSheetStyleModel im = this.savedStyleModel as DefaultSheetStyleModel;
                    // The new wrapper keeps the saved parent. It shares namedStyles only when the
                    // saved model had none or already used the same collection; otherwise it gets
                    // null.
                    this.styleModel = new WorksheetStyleModel(worksheet, im.Parent, (im.NamedStyles == null || im.NamedStyles == namedStyles) ? namedStyles : null);
                    ((WorksheetStyleModel)this.styleModel).AttachModel(im);
                }
                else if (canAttach && this.savedStyleModel is GroupStyleModel)
                {
                    // For a grouped style model, the inner target is rebound or wrapped, and the
                    // group itself becomes the sheet's style model.
                    GroupStyleModel io = this.savedStyleModel as GroupStyleModel;
                    if (io.Target is WorksheetStyleModel)
                        (io.Target as WorksheetStyleModel).AttachWorkSheet(worksheet, namedStyles);
                    else if (canAttach && io.Target is DefaultSheetStyleModel)
                    {
                        WorksheetStyleModel ip = new WorksheetStyleModel(worksheet, (ISheetStyleModel)null, (NamedStyleCollection)null);
                        ip.AttachModel((DefaultSheetStyleModel)io.Target);
                        io.Target = ip;
                    }
                    this.styleModel = io;
                }
                else
                {
                    this.styleModel = savedStyleModel;
                }
                savedStyleModel = null;
            }
            // Range groups (row and column outlines) follow the same reuse, wrap or keep pattern.
            // Only the exact DefaultRangeGroupModel type is wrapped, and only when canAttach
            // holds.
            if (this.savedRangeGroupModel != null)
            {
                if (this.savedRangeGroupModel is WorkSheetRangeGroupModel model)
                {
                    this.rangeGroupModel = this.savedRangeGroupModel;
                    model.ChangeWorksheet(worksheet, false);
                }
                else if (canAttach && this.savedRangeGroupModel.GetType() == typeof(DefaultRangeGroupModel))
                {
                    WorkSheetRangeGroupModel model2 = new WorkSheetRangeGroupModel(this.worksheet);
                    model2.AttachModel(this.savedRangeGroupModel);
                    this.rangeGroupModel = model2;
                }
                else
                {
                    this.rangeGroupModel = this.savedRangeGroupModel;
                }
                this.savedRangeGroupModel = null;
            }

            // Span models are bound in place rather than wrapped. The cell span model needs its
            // exact default type, while the header span models bind to the worksheet's header
            // sub-sheets.
            if (canAttach && this.spanModel.GetType() == typeof(DefaultSheetSpanModel)) (spanModel as DefaultSheetSpanModel).Attach(worksheet);
            if (canAttach && this.rowHeaderSpanModel is DefaultSheetSpanModel m7)
            {
                m7.Attach(worksheet.RowHeader as GrapeCity.Spreadsheet.Worksheet);
            }
            if (canAttach && this.columnHeaderSpanModel is DefaultSheetSpanModel m6)
            {
                m6.Attach(worksheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet);
            }
            // A missing footer span model is bound to the worksheet's footer sheet for version 17
            // or later. Otherwise it is unbound.
            if (this.columnFooterSpanModel == null)
            {
                if (canAttach && this.serializedVersion >= 17)
                {
                    this.columnFooterSpanModel = new DefaultSheetSpanModel(worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
                }
                else
                {
                    this.columnFooterSpanModel = new DefaultSheetSpanModel();
                }
            }
            else if (canAttach && this.columnFooterSpanModel is DefaultSheetSpanModel m5)
            {
                m5.Attach(worksheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
            }

            // Selection is bound only for the exact default selection model type. After that,
            // document models and the table manager are created and protection is applied, and
            // only then are the loading flags cleared.
            if (canAttach && this.selectionModel.GetType() == typeof(DefaultSheetSelectionModel))
                ((DefaultSheetSelectionModel)this.selectionModel).AttachSheet(this.worksheet);
            this.documentModels = new DocumentModels(this);
            this.TableViewManager = new global::TableManager(this);
            this.TableViewManager.Initialize();
            this.ApplyWorksheetProtection(worksheet, savedProtect, false);
            this.isLoading = false;
            this.deserializing = false;

            // Local support is ignored while handlers are wired and formulas are reloaded. The
            // previous value is restored after child views are relinked, before validators are
            // added.
            bool oldIgnoreLocalSupport = LocalSupport.ignoreLocalSupport;
            LocalSupport.ignoreLocalSupport = true;

            // Each handler is removed before it is added, so it is attached only once even if the
            // deserialized model already held it.
            if (this.dataModel is IMapper map)
            {
                map.MapperUpdating -= new MapperUpdatingEventHandler(this.OnMapperUpdating);
                map.MapperUpdating += new MapperUpdatingEventHandler(this.OnMapperUpdating);
            }
            if (this.dataModel is GroupDataModel groupModel)
            {
                groupModel.GroupingStarting -= new EventHandler(this.OnGroupDataModelEvent);
                groupModel.GroupingStarting += new EventHandler(this.OnGroupDataModelEvent);
                groupModel.AttachHandlers();
            }

            // A grouped style model over a mapping data model is replaced by a new group built on
            // the mapper with the same target. This ties style grouping to the current data model.
            IMapper mm = this.dataModel as IMapper;
            if (mm != null && (styleModel as GroupStyleModel) is GroupStyleModel ig)
            {
                this.StyleModel = new GroupStyleModel(mm, ig.Target as ISheetStyleModel);
            }

            // The direct-style change handlers are detached first, so they are not attached while
            // the four direct styles are refilled from their models. They are attached again below
            // only when styles are not flattened.
            if (this.ColumnHeaderDirectStyle != null)
                this.ColumnHeaderDirectStyle.Changed -= new EventHandler(this.OnColumnHeaderStyleChanged);
            if (this.ColumnFooterDirectStyle != null)
                this.ColumnFooterDirectStyle.Changed -= new EventHandler(this.OnColumnFooterDirectStyleChanged);
            if (this.RowHeaderDirectStyle != null)
                this.RowHeaderDirectStyle.Changed -= new EventHandler(this.OnRowHeaderStyleChanged);
            if (this.StyleDirectStyle != null)
                this.StyleDirectStyle.Changed -= new EventHandler(this.OnStyleDirectStyleChanged);
            this.columnHeaderStyleModel.GetDirectInfo(-1, -1, this.ColumnHeaderDirectStyle);
            this.columnFooterStyleModel.GetDirectInfo(-1, -1, this.ColumnFooterDirectStyle);
            this.rowHeaderStyleModel.GetDirectInfo(-1, -1, this.RowHeaderDirectStyle);
            this.styleModel.GetDirectInfo(-1, -1, this.StyleDirectStyle);

            // When a Spread control owns the sheet, styles are flattened unless its legacy Style
            // behavior is on. Without an owner, the workbook's IsFlattenStyles setting decides. A
            // missing worksheet or workbook, or one that is not a Workbook, gives false.
            var ownerSpread = GetFirstOwnerSpread();
            var flattenStyles = ownerSpread != null
                ? !ownerSpread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style)
                : (worksheet?.WorkbookImpl as GrapeCity.Spreadsheet.Workbook)?.Styles.IsFlattenStyles ?? false;
            if (!flattenStyles)
            {
                this.ColumnHeaderDirectStyle.Changed += new EventHandler(this.OnColumnHeaderStyleChanged);
                this.ColumnFooterDirectStyle.Changed += new EventHandler(this.OnColumnFooterDirectStyleChanged);
                this.RowHeaderDirectStyle.Changed += new EventHandler(this.OnRowHeaderStyleChanged);
                this.StyleDirectStyle.Changed += new EventHandler(this.OnStyleDirectStyleChanged);
            }

            // These handlers are only added, with no removal first. They assume that a freshly
            // deserialized model carries no subscription from this sheet.
            this.dataModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
            if (this.dataModel is IErrorTextSupport errorTextSupport)
            {
                errorTextSupport.CellErrorTextChanged += new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(this.OnCellErrorTextChanged);
                errorTextSupport.RowErrorTextChanged += new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(this.OnRowErrorTextChanged);
            }
            if (this.dataModel is INameSupport)
            {
                ((INameSupport)this.dataModel).NameChanged += new EventHandler(this.HandleSheetNameChanged);
            }
            if (this.dataModel is IEnhancedCustomNameSupport)
            {
                ((IEnhancedCustomNameSupport)this.dataModel).CustomNameChanged += new CustomNameEventHandle(this.HandleCustomNameChanged);
            }
            if (this.dataModel is IEnhancedCustomNameSupport)
            {
                ((IEnhancedCustomNameSupport)this.dataModel).ReferenceStyleChanged += new ReferenceStyleEventHandle(this.HandleReferenceStyleChanged);
            }
            if (this.dataModel is INameSupport2)
            {
                ((INameSupport2)this.dataModel).NameChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.HandleNameChanging);
            }
            if (this.dataModel is DefaultSheetDataModel)
            {
                ((DefaultSheetDataModel)this.dataModel).ModelPropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnDataModelPropertyChanging);
            }

            // Existing child-control, shape and sparkline containers are repointed at this sheet,
            // and missing ones are created for it.
            if (ChildControlContainer == null)
                ChildControlContainer = new SpreadChildControlContainer(this);
            else
                ChildControlContainer.SheetView = this;

            if (drawingShapes == null)
                drawingShapes = new SpreadShapesContainer(this);
            else
                drawingShapes.SheetView = this;

            // R1C1 is in force for sparkline setup, formula reload and the selection refresh. The
            // previous reference style is restored right after RefreshSelectionModel.
            FarPoint.Win.Spread.Model.ReferenceStyle oldReferenceStyle = this.ReferenceStyle;
            this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
            if (this.sparklineContainer == null)
                this.sparklineContainer = new DefaultSparklineContainer(this);
            else
            {
                this.sparklineContainer.Owner = this;
                this.sparklineContainer.Changed += new SparklineModelEventHandler(this.OnSparklineModelUpdated);
            }

            ReloadFormulas();
            RefreshSelectionModel();
            this.ReferenceStyle = oldReferenceStyle;

            // Saved tables are re-registered with the table manager while formula parsing is
            // suspended. Each table is marked as refreshing, with style-name fallback on, only for
            // the duration of its AddRangeObject call. Its positive column ids are cleared before
            // the add.
            if (savedTables != null && savedTables.Length != 0)
            {
                if (this.dataModel is ISuspendFormulaParsing)
                {
                    ((ISuspendFormulaParsing)this.dataModel).SuspendFormulaParsing();
                }
                for (int i = 0, count = this.savedTables.Length; i < count; i++)
                {
                    var table = this.savedTables[i] as TableView;
                    table.StyleNameFallback = true;
                    table.IsRefreshing = true;
                    table.ClearPositiveColumnIds();
                    ((ITableRangeManager)TableViewManager).AddRangeObject(table);
                    table.IsRefreshing = false;
                    table.StyleNameFallback = false;
                }
                if (this.dataModel is ISuspendFormulaParsing)
                {
                    ((ISuspendFormulaParsing)this.dataModel).ResumeFormulaParsing();
                }
                this.savedTables = null;
            }

            if (conditionalFormattingModel != null)
            {
                if (this.dataModel is ISuspendFormulaParsing)
                {
                    ((ISuspendFormulaParsing)this.dataModel).SuspendFormulaParsing();
                }

                // For sheet-level models, the worksheet's static conditional-format parser flag is
                // set while SheetView is assigned, and its prior value is restored afterwards. The
                // sheet's reference style is also switched to R1C1 in this branch.
                bool oldSuspendParser = false;
                if (this.conditionalFormattingModel is SheetConditionalFormattingModel)
                {
                    oldSuspendParser = Worksheet.ConditionalFormattingStore.suspendParser;
                    Worksheet.ConditionalFormattingStore.suspendParser = true;
                    this.SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
                }

                conditionalFormattingModel.SheetView = this;

                if (this.conditionalFormattingModel is SheetConditionalFormattingModel)
                {
                    Worksheet.ConditionalFormattingStore.suspendParser = oldSuspendParser;
                }

                if (this.dataModel is ISuspendFormulaParsing)
                {
                    ((ISuspendFormulaParsing)this.dataModel).ResumeFormulaParsing();
                }
                // Document models were created earlier without this model, so they are given it
                // once it has been linked to the sheet. The sheet then listens for changes, and
                // for sheet-level models the worksheet conditions are refreshed.
                if (documentModels != null)
                {
                    documentModels.ConditionalFormattingModel = conditionalFormattingModel;
                }
                conditionalFormattingModel.Changed += new EventHandler<ConditionalFormattingModelEventArgs>(this.OnConditionalFormattingChanged);

                if (this.conditionalFormattingModel is SheetConditionalFormattingModel)
                {
                    (conditionalFormattingModel as SheetConditionalFormattingModel).RefreshWorksheetConditions();
                }

            }

            // The default row filter is relinked first, and its auto filter is then reapplied
            // against the now-bound data.
            if (rowFilter is DefaultRowFilter)
            {
                ((DefaultRowFilter)rowFilter).SheetView = this;
                (rowFilter as DefaultRowFilter).ApplyAutoFilter();
            }
            // The saved sort is applied through the EnhancedSortInfo setter rather than the field,
            // so that whatever that setter does runs with the models now in place.
            if (this.savedSortInfo != null)
            {
                EnhancedSortInfo = this.savedSortInfo;
                this.savedSortInfo = null;
            }

            // A new notes container gets both the note and the sticky-note handlers for create,
            // move and size. An existing one is repointed, and its root-sheet PropertyChanged
            // handler is removed and re-added so that it is attached only once.
            if (notesContainer == null)
            {
                notesContainer = new SpreadNotesContainer(this);
                notesContainer.NoteCreated += new EventHandler(OnNoteCreated);
                notesContainer.NoteMoved += new EventHandler(OnNoteMoved);
                notesContainer.NoteSized += new EventHandler(OnNoteSized);
                // sticky note event handler
                notesContainer.NoteCreated += new EventHandler(OnStickyNoteCreated);
                notesContainer.NoteMoved += new EventHandler(OnStickyNoteMoved);
                notesContainer.NoteSized += new EventHandler(OnStickyNoteSized);
            }
            else
            {
                notesContainer.SheetView = this;
                notesContainer.SheetView.GetRootSheet().PropertyChanged -= notesContainer.OnSheetPropertyChanged;
                notesContainer.SheetView.GetRootSheet().PropertyChanged += notesContainer.OnSheetPropertyChanged;
            }
            this.dataValidationNote = null;

            // The grouping target is resolved again here, before it is used as the aggregation
            // source for the footer.
            if (this.dataModel is IGroupSupport)
                targetModel = (this.dataModel as IGroupSupport).TargetModel;

            // An aggregation footer is switched to the unwrapped target model, tied to the
            // ColumnFooter holder and attached to the worksheet's footer. Any other non-sub-model
            // footer is replaced by a new aggregation built the same way.
            if (this.ColumnFooterDataModel2 is AggregationDataModel)
            {
                var adm = this.ColumnFooterDataModel2 as AggregationDataModel;
                adm.SwapSourceModel(targetModel, true);
                adm.Holder = this.ColumnFooter;
                adm.AttachFooterSheet(worksheet, global::Enablement.Enabled, true);
            }
            else if (!(this.ColumnFooterDataModel2 is SubDefaultSheetDataModel))
            {
                var adm = new AggregationDataModel(targetModel);
                adm.Holder = this.ColumnFooter;
                adm.AttachFooterSheet(worksheet, global::Enablement.Enabled, true);
                this.ColumnFooterDataModel2 = adm;
            }
            // A default cell style model without a parent gets the built-in style parent. This is
            // skipped only when styles are flattened and the model is worksheet-backed.
            if (!flattenStyles || !(this.styleModel is WorksheetStyleModel))
            {
                if (this.styleModel is DefaultSheetStyleModel && (this.styleModel as DefaultSheetStyleModel).Parent == null)
                {
                    ((DefaultSheetStyleModel)this.styleModel).Parent = new SheetView.BuiltInStyleModel();
                }
            }
            // Streams older than version 17 can leave the header and footer default style models
            // without parents. Each of them gets its matching built-in parent here.
            if (this.serializedVersion < 17)
            {
                if (this.columnHeaderStyleModel is DefaultSheetStyleModel && (this.columnHeaderStyleModel as DefaultSheetStyleModel).Parent == null)
                {
                    ((DefaultSheetStyleModel)this.columnHeaderStyleModel).Parent = new SheetView.ColumnHeaderStyleParent();
                }
                if (this.rowHeaderStyleModel is DefaultSheetStyleModel && (this.rowHeaderStyleModel as DefaultSheetStyleModel).Parent == null)
                {
                    ((DefaultSheetStyleModel)this.rowHeaderStyleModel).Parent = new SheetView.RowHeaderStyleParent();
                }
                if (this.columnFooterStyleModel is DefaultSheetStyleModel && (this.columnFooterStyleModel as DefaultSheetStyleModel).Parent == null)
                {
                    ((DefaultSheetStyleModel)this.columnFooterStyleModel).Parent = new SheetView.ColumnFooterStyleParent();
                }
            }

            // The header, corner and footer data models, the axis, span, style and range-group
            // models are all hooked to the sheet's change handlers. Axis and range-group models
            // that can report pending changes also get Changing handlers.
            this.rowHeaderDataModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
            this.columnHeaderDataModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);

            SheetCornerDataModel2.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
            this.styleModel2.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
            this.SheetCornerSpanModel2.Changed += new SheetSpanModelEventHandler(this.OnSpanModelChanged);
            this.ColumnFooterDataModel2.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
            if (this.rowAxisModel is INotifySheetAxisModelChanging afnsamc)
            {
                afnsamc.Changing += new SheetAxisModelChangingEventHandler(this.HandleRowAxisModelChanging);
            }
            if (this.columnAxisModel is INotifySheetAxisModelChanging afosamc)
            {
                afosamc.Changing += new SheetAxisModelChangingEventHandler(this.HandleColumnAxisModelChanging);
            }
            this.rowAxisModel.Changed += new SheetAxisModelEventHandler(this.OnSheetRowAxisModelChanged);
            this.columnAxisModel.Changed += new SheetAxisModelEventHandler(this.OnSheetColumnAxisModelChanged);
            this.spanModel.Changed += new SheetSpanModelEventHandler(this.OnSpanModelChanged);
            this.styleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
            this.rowHeaderStyleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
            this.columnHeaderStyleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
            this.columnFooterStyleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
            this.rangeGroupModel.Changed += new RangeGroupModelEventHandler(this.OnSheetRangeGroupModelChanged);
            if (this.rangeGroupModel is IRangeGroupModel2 ix)
            {
                ix.Changing += new RangeGroupModelEventHandler(HandleRangeGroupModelEvent);
            }

            // The title, group bar and preview row info objects are created when missing. Existing
            // ones have their handlers removed before they are added again, so that each handler
            // is attached only once.
            if (this.TitleInfo != null) this.TitleData.Changed -= new PropertyChangedHandler(this.HandleChildPropertyChanged);
            else this.TitleData = new TitleInfo();
            this.TitleData.Changed += new PropertyChangedHandler(this.HandleChildPropertyChanged);

            if (GroupBar != null)
                GroupBar.PropertyChanged -= new PropertyChangedEventHandler(this.OnGroupBarInfoChanged);
            else
                GroupBar = new GroupBarInfo();
            GroupBar.PropertyChanged += new PropertyChangedEventHandler(this.OnGroupBarInfoChanged);

            if (PreviewRowData != null)
            {
                PreviewRowData.PropertyChanged -= new PropertyChangedEventHandler(this.OnPreviewRowInfoChanged);
                PreviewRowData.PropertyChanging -= new System.ComponentModel.PropertyChangingEventHandler(this.OnPreviewRowInfoChanging);
            }
            else
                PreviewRowData = new PreviewRowInfo();
            PreviewRowData.PropertyChanged += new PropertyChangedEventHandler(this.OnPreviewRowInfoChanged);
            PreviewRowData.PropertyChanging += new System.ComponentModel.PropertyChangingEventHandler(this.OnPreviewRowInfoChanging);

            // Formulas are loaded with full syntax required and the invariant culture, so that
            // they parse the same way whatever the machine's locale. Both settings are restored
            // afterwards. Loading is skipped when SuspendParseFormula is set.
            var formulaEngine = ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.WorkbookImpl).FormulaEngine;
            var oldFormulasRequireFullSyntax = formulaEngine.GetIsRequiredFullSyntax();
            formulaEngine.SetIsRequiredFullSyntax(true);
            GrapeCity.CalcEngine.FormulaEngine.SetExplicitCulture(CultureInfo.InvariantCulture);
            if (!SuspendParseFormula)
                LoadFormulasCore(false, false);
            formulaEngine.SetIsRequiredFullSyntax(oldFormulasRequireFullSyntax);
            GrapeCity.CalcEngine.FormulaEngine.RestoreDefaultCulture();

            // The row filter, if any, is repointed, and each child view gets this sheet as its
            // Parent.
            if (rowFilter != null)
                rowFilter.SheetView = this;
            if (ChildViews != null)
            {
                foreach (SheetView sheet in ChildViews)
                {
                    sheet.Parent = this;
                }
            }

            LocalSupport.ignoreLocalSupport = oldIgnoreLocalSupport;
            // Validators are added through AddValidators one range array at a time, after local
            // support has been restored. The dictionary is then dropped.
            if (this.savedValidators != null)
            {
                foreach (CellRange[] key in this.savedValidators.Keys)
                {
                    this.AddValidators(key, this.savedValidators[key]);
                }

                this.savedValidators = null;
            }

            // The chart collection and the print info are relinked last. DisplayFormulas is pushed
            // to the worksheet view only when it is true, so a false value leaves the view's
            // setting unchanged.
            if (this.ChartList is FarPoint.Win.Spread.Chart.SpreadChartCollection scl)
                scl.SheetView = this;

            if (this.printInfo != null) this.printInfo.AttachSheet(worksheet, true);

            if (this.displayFormulas) ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.DisplayFormulas = true;
        }

        /// <summary>
        /// Converts the model cell to view coordinates, which can differ when rows or columns are
        /// reordered. It then repaints that single cell and raises the owner's event in every view
        /// showing this sheet. Null arguments are ignored.
        /// </summary>
        private void OnCellErrorTextChanged(object sender, DefaultSheetDataModel.CellEventArgs e)
        {
            if (e == null) return;
            var viewRow = GetViewRowFromModelRow(e.RowIndex);
            var viewColumn = GetViewColumnFromModelColumn(e.ColumnIndex);
            for (int g = 0, viewCount = spreadViews.Count; (g < viewCount); g++)
            {
                var view = ((SpreadView)spreadViews[g]);
                view.InvalidateCells(viewRow, viewColumn, 1, 1);
                var owner = view.Owner;
                if ((owner != null))
                {
                    owner.RaiseCellErrorTextChanged(viewRow, viewColumn, this);
                }
            }
        }

        /// <summary>
        /// Converts only the model row to a view row. It then repaints that row's header cells and
        /// raises the row error event in every view that has an owner.
        /// </summary>
        private void OnRowErrorTextChanged(object sender, DefaultSheetDataModel.RowEventArgs e)
        {
            if (e == null) return;
            var viewRow = this.GetViewRowFromModelRow(e.RowIndex);
            for (int g = 0, viewCount = spreadViews.Count; (g < viewCount); g++)
            {
                var view = ((SpreadView)spreadViews[g]);
                view.InvalidateRowHeaderCells(viewRow, -1, 1, -1);
                var owner = view.Owner;
                if ((owner != null))
                {
                    owner.RaiseRowErrorTextChanged(viewRow, this);
                }
            }
        }

    }
}
