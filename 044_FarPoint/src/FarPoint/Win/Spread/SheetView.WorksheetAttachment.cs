/*
 * Binds a sheet view to its backing worksheet adapter and keeps each dependent model pointed at
 * that same sheet. The constructors and AttachWorksheet2 set up the first worksheet.
 * ReplaceWorksheet swaps it and rewires the data, style, axis, span, selection, filter,
 * formatting, sparkline and chart state to the new sheet, and DetachWorksheet deletes it.
 * DuplicateSheet copies the current sheet into a book, hands the copy and its style id mapping to
 * ReplaceWorksheet, then rebinds table views through InitializeTables. Most members share the
 * worksheet field and assume it is already set.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet.Win;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.Serialization;

    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Builds a child view over a model from its parent. The worksheet is taken from the model
        /// only when the model is a WorksheetDataModel; any other model gives a null sheet to
        /// SetSheet.
        /// </summary>
        private SheetView(SheetView parent, ISheetDataModel model, Spread.NamedStyleCollection styles)
        {
            this.parentSheet = parent;
            this.spreadViews = new ArrayList();
            WorksheetDataModel worksheetModel = model as WorksheetDataModel;
            global::SpreadWorksheetAdapter sheet = worksheetModel == null ? null : worksheetModel._worksheet;
            SetSheet(sheet, false, null, false, true);

            // Legacy flags map to protection state as follows: the first argument is true when
            // PropertyDefaults is set, the second when Style is clear, and the third when Protect
            // is set.
            if (parent != null && parent.RalraNo != null)
            {
                var legacy = parent.RalraNo.LegacyBehaviors;
                ApplyProtectionState((legacy & LegacyBehaviors.PropertyDefaults) != 0,
                    (legacy & LegacyBehaviors.Style) == 0,
                    (legacy & LegacyBehaviors.Protect) != 0, 0);
            }
            // Protection is inherited from the parent only while the parent is exporting;
            // otherwise it keeps whatever the steps above produced.
            if (parent.isExporting)
            {
                this.Protect = parent.Protect;
            }
            this.DataAutoCellTypes = parent.dataAutoCellTypes;
            this.NamedStyles = styles;
            // A null model leaves the data model that SetSheet created in place.
            if (model != null)
            {
                this.DataModel = model;
            }
            // Links the sheet back to the same model object, so the model and the sheet refer to
            // each other.
            if (sheet != null)
            {
                sheet.BoundDataModel = worksheetModel;
            }
            // Copies the parent book's named styles into this view's book, so style names used by
            // the parent also resolve here.
            if (parent != null && parent.worksheet != null && parent.worksheet.SpreadBook != null)
            {
                parent.worksheet.SpreadBook.CopyNamedStyles(this.worksheet.SpreadBook);
            }
        }

        /// <summary>
        /// Makes sure the view has a worksheet and makes it current. The sheet is passed by ref so
        /// that a sheet created here goes back to the caller. The old worksheet is deleted whenever
        /// it is replaced.
        /// </summary>
        private void AttachWorksheet2(ref global::SpreadWorksheetAdapter sheet, bool keepPosition, string name = null)
        {
            if (sheet == null)
            {
                if (this.worksheet == null)
                {
                    sheet = global::WorksheetFactory.CreateDefaultWorksheet(name);
                }
                else if (keepPosition)
                {
                    global::RalraNoWorkbook book = this.worksheet.SpreadBook;
                    int index = this.worksheet.WorksheetIndex;
                    this.worksheet.DeleteSheet(false);
                    sheet = global::WorksheetFactory.CreateWorksheetInBook(book, name);
                    sheet.Move(index, true);
                }
                else
                {
                    sheet = global::WorksheetFactory.CreateDefaultWorksheet(name);
                    this.worksheet.DeleteSheet(false);
                }
            }
            else if (sheet != this.worksheet && this.worksheet != null)
            {
                this.worksheet.DeleteSheet(false);
            }
            sheet.ActiveView = this;
            this.worksheet = sheet;
            // Print settings are rebound only outside initialization. During initialization the
            // old binding is left alone.
            if (!this.isInitializing)
            {
                this.PrintInfo?.DetachSheet();
                this.PrintInfo?.AttachSheet(sheet, false);
            }
        }

        internal global::SpreadWorksheetAdapter Worksheet => this.worksheet;

        /// <summary>
        /// Returns true when the attached worksheet's type is Normal. It reads the worksheet
        /// without a null check, so a sheet must be attached.
        /// </summary>
        internal bool IsCalculationSuspended => this.worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.Normal;

        /// <summary>
        /// Returns true only for Macro4 worksheets, and it also needs an attached sheet.
        /// </summary>
        internal bool HasDefaultStyle => this.worksheet.Type == GrapeCity.Spreadsheet.WorksheetType.Macro4;

        /// <summary>
        /// Moves the view and all of its models from the current worksheet to newSheet. With
        /// keepStyleIds the models and named styles only switch workbook. Without it, existing
        /// style ids are translated through styleIds, which is the mapping produced when the sheet
        /// was copied.
        /// </summary>
        internal void ReplaceWorksheet(global::SpreadWorksheetAdapter newSheet, int[] styleIds, bool keepStyleIds = false)
        {
            global::SpreadWorksheetAdapter previous = this.worksheet;
            if (this.dataModel is WorksheetDataModel)
            {
                ((WorksheetDataModel)this.dataModel).ChangeWorksheet(newSheet);
            }
            else if (this.dataModel is GroupDataModel)
            {
                ((GroupDataModel)this.dataModel).SetWorksheet(newSheet);
            }
            // Style models wrapped in a group are unwrapped to reach the worksheet style model
            // they target.
            WorksheetStyleModel worksheetStyleModel = null;
            if (this.styleModel is WorksheetStyleModel)
            {
                worksheetStyleModel = this.styleModel as WorksheetStyleModel;
            }
            else if (this.styleModel is GroupStyleModel)
            {
                worksheetStyleModel = ((GroupStyleModel)this.styleModel).Target as WorksheetStyleModel;
            }
            if (keepStyleIds)
            {
                if (worksheetStyleModel != null)
                {
                    worksheetStyleModel.ChangeWorksheet(newSheet);
                    if (worksheetStyleModel.NamedStyles != null)
                    {
                        worksheetStyleModel.NamedStyles.SetWorkbook(newSheet.SpreadBook);
                    }
                }
                if (this.namedStyles != null)
                {
                    this.namedStyles.SetWorkbook(newSheet.SpreadBook);
                }
            }
            else
            {
                if (worksheetStyleModel != null)
                {
                    worksheetStyleModel.ChangeWorksheet(newSheet);
                    Spread.RalraNo spread = this.RalraNo;
                    Spread.NamedStyleCollection spreadStyles = spread != null ? spread.NamedStyles : null;
                    worksheetStyleModel.RemapStyleIds(styleIds, spreadStyles);
                }
                if (this.namedStyles != null)
                {
                    this.namedStyles.RemapWorkbook(newSheet.SpreadBook, styleIds);
                }
            }
            if (this.rowAxisModel is WorksheetAxisModel)
            {
                ((WorksheetAxisModel)this.rowAxisModel).ChangeWorksheet(newSheet, false);
            }
            if (this.rowAxisModel2 is WorksheetAxisModel)
            {
                ((WorksheetAxisModel)this.rowAxisModel2).ChangeWorksheet(newSheet, false);
            }
            // The worksheet field is switched before the remaining models are rewired, so later
            // reads of Worksheet already see newSheet.
            newSheet.View = this;
            this.worksheet = newSheet;
            if (!this.isInitializing)
            {
                this.PrintInfo?.DetachSheet();
                this.PrintInfo?.AttachSheet(newSheet, false);
            }
            // The old sheet is released as the active view only after the new one is registered.
            previous.ActiveView = null;
            DefaultRowFilter defaultFilter = this.rowFilter as DefaultRowFilter;
            if (defaultFilter != null)
            {
                defaultFilter.m_p();
            }
            // The aggregation footer is reattached only when style ids are remapped. With
            // keepStyleIds it stays as it is.
            if (!keepStyleIds && this.columnFooterDataModel is AggregationDataModel)
            {
                ((AggregationDataModel)this.columnFooterDataModel).AttachWorksheet(newSheet);
            }
            // An exact type check is used, so subclasses of DefaultSheetSelectionModel are not
            // rebound here.
            if (this.selectionModel != null && this.selectionModel.GetType() == typeof(DefaultSheetSelectionModel))
            {
                ((DefaultSheetSelectionModel)this.selectionModel).AttachSheet(newSheet);
            }
            if (this.columnHeaderModel is SubDefaultSheetDataModel)
            {
                ((SubDefaultSheetDataModel)this.columnHeaderModel).ChangeWorksheet(newSheet);
            }
            if (this.columnFooterDataModel is SubDefaultSheetDataModel)
            {
                ((SubDefaultSheetDataModel)this.columnFooterDataModel).ChangeWorksheet(newSheet);
            }
            if (this.rowHeaderModel is SubDefaultSheetDataModel)
            {
                ((SubDefaultSheetDataModel)this.rowHeaderModel).ChangeWorksheet(newSheet);
            }
            SubDefaultSheetStyleModel subStyleModel;
            if ((subStyleModel = this.columnHeaderStyleModel as SubDefaultSheetStyleModel) != null)
            {
                subStyleModel.ChangeWorksheet(newSheet);
            }
            if ((subStyleModel = this.columnFooterStyleModel as SubDefaultSheetStyleModel) != null)
            {
                subStyleModel.ChangeWorksheet(newSheet);
            }
            if ((subStyleModel = this.rowHeaderStyleModel as SubDefaultSheetStyleModel) != null)
            {
                subStyleModel.ChangeWorksheet(newSheet);
            }
            if (this.columnAxisModel is SubWorksheetAxisModel)
            {
                ((SubWorksheetAxisModel)this.columnAxisModel).ChangeWorksheet(newSheet, false);
            }
            if (this.columnFooterAxisModel is SubWorksheetAxisModel)
            {
                ((SubWorksheetAxisModel)this.columnFooterAxisModel).ChangeWorksheet(newSheet, false);
            }
            if (this.rowHeaderAxisModel is SubWorksheetAxisModel)
            {
                ((SubWorksheetAxisModel)this.rowHeaderAxisModel).ChangeWorksheet(newSheet, false);
            }
            if (this.spanModel is DefaultSheetSpanModel)
            {
                ((DefaultSheetSpanModel)this.spanModel).Attach(newSheet);
            }
            // Header and footer span models attach to the matching sub-sheet of newSheet. A
            // sub-sheet that is not a Worksheet gives null.
            if (this.columnHeaderSpanModel is DefaultSheetSpanModel)
            {
                ((DefaultSheetSpanModel)this.columnHeaderSpanModel).Attach(newSheet.ColumnHeaderSheet as GrapeCity.Spreadsheet.Worksheet);
            }
            if (this.columnFooterSpanModel is DefaultSheetSpanModel)
            {
                ((DefaultSheetSpanModel)this.columnFooterSpanModel).Attach(newSheet.ColumnFooterSheet as GrapeCity.Spreadsheet.Worksheet);
            }
            if (this.rowHeaderSpanModel is DefaultSheetSpanModel)
            {
                ((DefaultSheetSpanModel)this.rowHeaderSpanModel).Attach(newSheet.RowHeaderSheet as GrapeCity.Spreadsheet.Worksheet);
            }
            // The corner takes its row count from the column header sheet, for example 3 header
            // rows give 3 corner rows, or 1 when there is no header sheet. The IsSettingRowCount
            // flag is raised around the assignment and lowered right after it.
            if (this.columnHeaderModel is SubDefaultSheetDataModel)
            {
                this.IsSettingRowCount = true;
                this.SheetCorner.RowCount = newSheet.ColumnHeaderSheet != null ? newSheet.ColumnHeaderSheet.RowCount : 1;
                this.IsSettingRowCount = false;
            }
            // Likewise, the corner's column count follows the row header sheet's column count,
            // with 1 as the fallback.
            if (this.rowHeaderModel is SubDefaultSheetDataModel)
            {
                this.IsSettingColumnCount = true;
                this.SheetCorner.ColumnCount = newSheet.RowHeaderSheet != null ? newSheet.RowHeaderSheet.ColumnCount : 1;
                this.IsSettingColumnCount = false;
            }
            if (conditionalFormatting is global::ConditionalFormattingHost)
            {
                var formattingHost = conditionalFormatting as global::ConditionalFormattingHost;
                // The calculation engine is switched to R1C1 reference style only for the call on
                // a host bound to a different view, and the previous style is put back right
                // after.
                if (formattingHost != null && formattingHost.jhj != this)
                {
                    var savedStyle = Worksheet.BookSet.CalculationEngine.ReferenceStyle;
                    Worksheet.BookSet.CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
                    formattingHost.m_c(this, true, false);
                    Worksheet.BookSet.CalculationEngine.ReferenceStyle = savedStyle;
                }
                formattingHost.m_b();
            }
            if (this.rangeGroupModel is WorkSheetRangeGroupModel)
            {
                ((WorkSheetRangeGroupModel)this.rangeGroupModel).ChangeWorksheet(newSheet, true);
            }
            DefaultSparklineContainer sparklines = SparklineContainer as DefaultSparklineContainer;
            if (sparklines != null)
            {
                sparklines.BindWorksheet(newSheet);
            }
            var spreadControl = this.RalraNo;
            // Charts are rebuilt only with the enhanced shape engine. Each drawing object is
            // treated as a chart object, and its associated chart, when there is one, is handed to
            // the collection.
            if (spreadControl != null && spreadControl.Features.EnhancedShapeEngine)
            {
                var chartCollection = Charts;
                chartCollection.m_c();
                var objs = this.worksheet.Drawing;
                var countObjs = objs != null ? objs.Count : 0;
                if (countObjs > 0)
                {
                    for (int index = 0; index < countObjs; index++)
                    {
                        var chart = (FarPoint.Win.Spread.Chart.SpreadChart)((GrapeCity.Spreadsheet.Charts.ChartObject)objs[index]).AssociatedObject;
                        if (chart != null)
                        {
                            chartCollection.m_b(chart);
                        }
                    }
                }
            }
            var axisCache = CachedLinearRangeAxisManager;
            axisCache.m_ak(true, true);
        }

        /// <summary>
        /// Order matters here: the footer sheet is released before the worksheet is deleted.
        /// Deletion happens only while the sheet still has both a book and a book set. The print
        /// binding and field are cleared in every case.
        /// </summary>
        internal void DetachWorksheet()
        {
            AggregationDataModel footerModel = this.columnFooterDataModel as AggregationDataModel;
            if (footerModel != null)
            {
                footerModel.ReleaseFooterSheet();
            }
            if (this.worksheet != null && this.worksheet.SpreadBook != null && this.worksheet.BookSet != null)
            {
                this.worksheet.DeleteSheet(true);
            }
            this.PrintInfo?.DetachSheet();
            this.worksheet = null;
        }

        /// <summary>
        /// Hidden from editor member lists. A worksheet that is not a SpreadWorksheetAdapter
        /// reaches SetSheet as null through the as cast.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public SheetView(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            this.InitializeFromWorksheet(worksheet);
        }

        internal void InitializeFromWorksheet(GrapeCity.Spreadsheet.Worksheet sheet)
        {
            this.spreadViews = new ArrayList();
            this.SetSheet(sheet as global::SpreadWorksheetAdapter, false, null, false, true);
        }

        /// <summary>
        /// Copies the worksheet into book, or into a new workbook created with all legacy
        /// behaviors, and then switches this view to the copy. Worksheets whose type is not Normal
        /// are left untouched. index defaults to -1 and is passed unchanged to AddSheet.
        /// </summary>
        internal void DuplicateSheet(global::RalraNoWorkbook book = null, int index = -1)
        {
            global::SpreadWorksheetAdapter previous = this.worksheet;
            if (previous.Type != GrapeCity.Spreadsheet.WorksheetType.Normal)
            {
                return;
            }
            SpreadWinUIManager uiManager = null;
            if (book == null)
            {
                book = global::LegacyWorkbookFactory.CreateWorkbook(null, LegacyBehaviors.All);
            }
            global::SpreadWorksheetAdapter copy = book.AddSheet(this.SheetName, index, this.worksheet.Type, false);
            // The UI manager is reached through the copy's workbook set and exists only when the
            // copy has a book.
            uiManager = copy.SpreadBook != null ? ((global::AppWorkbookSet)copy.SpreadBook.WorkbookSet).WinUIManager : null;
            // Updates and UI processing stay suspended across copying, rebinding, releasing the
            // old sheet and table setup, and resume in the same order.
            copy.SuspendUpdates();
            if (uiManager != null)
            {
                uiManager.SuspendProcessUIManager();
            }
            int[] styleIds, otherIds;
            // The copy produces the style id mapping that ReplaceWorksheet uses to remap styles,
            // because keepStyleIds is false.
            this.worksheet.SpreadWinCopyTo(copy, out styleIds, out otherIds, false);
            this.ReplaceWorksheet(copy, styleIds, false);
            previous.ReleaseResources();
            // Runs after ReplaceWorksheet, so it walks the copy's tables and pushes each view's
            // state into them.
            this.InitializeTables(false);
            copy.ResumeUpdates();
            if (uiManager != null)
            {
                uiManager.ResumeProcessUIManager();
            }

            // Row heights are recalculated only when the AutoRowHeight legacy flag is clear and
            // the copy's row axis has no custom default size.
            if (this.RalraNo != null
                && (this.RalraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0
                && !worksheet.SpreadLayout.RowAxis.HasCustomSize(-1))
            {
                UpdateAutoRowHeight();
            }
        }

        /// <summary>
        /// Binds each table's view to this sheet. attachToTable chooses Attach rather than
        /// PushToTable. Every table must be a ViewBoundTable, and IsRefreshing stays true while the
        /// view is reconfigured.
        /// </summary>
        internal void InitializeTables(bool attachToTable = false)
        {
            global::SpreadWorksheetAdapter sheet = this.worksheet;
            if (sheet.ContainsTables())
            {
                GrapeCity.Spreadsheet.Tables tables = sheet.Tables;
                {
                    for (int index = 0, count = tables.Count; index < count; ++index)
                    {
                        global::ViewBoundTable boundTable = tables[index] as global::ViewBoundTable;
                        FarPoint.Win.Spread.TableView view = boundTable.View;
                        view.TableRowFilterInternal = new HideRowFilter();
                        view.IsRefreshing = true;
                        string styleName = view.HeaderStyleNameCache;
                        // A cached header style name is applied once, and only when a spread is
                        // present. The cache is then cleared so the name is not applied again.
                        if (this.RalraNo != null && !string.IsNullOrEmpty(styleName))
                        {
                            view.StyleNameInternal = styleName;
                            view.HeaderStyleNameCache = null;
                        }
                        view.Owner = this;
                        if (attachToTable)
                        {
                            view.Attach(tables[index]);
                        }
                        else
                        {
                            view.PushToTable(tables[index]);
                        }
                        view.PropertyChanged += new TablePropertyChangedEventHandler(this.OnTablePropertyChanged);
                        this.TableViewManager.SubscribeTableEvents(view);
                        view.IsRefreshing = false;
                    }
                }
            }
        }

        /// <summary>
        /// Checks a replacement data model against the current one. Models without a parent accept
        /// any replacement. A child model may be replaced only by another IChildModelSupport with
        /// the same parent, relation name and parent row index; otherwise NotSupportedException is
        /// thrown.
        /// </summary>
        private void ValidateChildModels(ISheetDataModel current, ISheetDataModel replacement)
        {
            IChildModelSupport currentChild = current as IChildModelSupport;
            IChildModelSupport replacementChild = replacement as IChildModelSupport;
            if (currentChild != null && currentChild.Parent != null)
            {
                if (replacementChild == null)
                {
                    throw new NotSupportedException(global::SpreadResources.FolderErrorStrings.GetString("SheetView.NotSupportedUnChildModelSupportAsModelForChildView"));
                }
                if (currentChild.Parent != replacementChild.Parent || currentChild.ParentRelationName != replacementChild.ParentRelationName || currentChild.ParentRowIndex != replacementChild.ParentRowIndex)
                {
                    throw new NotSupportedException(global::SpreadResources.FolderErrorStrings.GetString("SheetView.NotSupportedUnequalParamettersForChildModel"));
                }
            }
        }

        /// <summary>
        /// Only stores the dirty flag and the reference style. No formulas are recalculated here.
        /// </summary>
        internal void SetReferenceStyle(bool dirty, GrapeCity.Spreadsheet.ReferenceStyle style)
        {
            this.formulaDirty = dirty;
            this.referenceStyle = style;
        }
    }
}
