/*
 * Binds a sheet view to its underlying worksheet and keeps the view's models pointed at that
 * worksheet when it is created, replaced, copied or released. The constructors funnel into
 * InitializeSheet. SwitchWorksheetTarget swaps the target worksheet and deletes the old one.
 * ChangeWorksheet retargets each data, style, axis, span, filter, formatting, sparkline and chart
 * model to a new worksheet, either keeping style ids or translating them through a map.
 * CopyWorksheet copies the sheet into another workbook, hands the produced style id map to
 * ChangeWorksheet and then calls AttachTables. Shared state is the worksheet field, which is
 * linked back to this view, plus isLoading, which decides whether print settings follow the new
 * sheet.
 */
using System;

using System.ComponentModel;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Collections;

using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Chart;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
	#region ctors
		/// <summary>
		/// Finalizer half of the dispose pattern: passes false so Dispose knows it was not called
		/// explicitly.
		/// </summary>
		~SheetView()
        {
            Dispose(false);
        }

        /// <summary>
        /// Constructor. Initializes a new instance with <paramref name="name"/> as the sheet name.
        /// </summary>
        /// <param name="name">Name of the sheet.</param>
		public SheetView(string name)
		{		
			cornerStyleCache=new SheetNamedStyle(this);
			spreadViews=new ArrayList();
			// Starts with no existing worksheet and uses the given name. The data model is named
			// only after initialization has created it.
			InitializeSheet(null,false,name,false,true);

            // Pushes the sheet name into the data model only when that model supports naming, so
            // both report the same name.
            if (this.dataModel is INameSupport)
            {
                (this.dataModel as INameSupport).Name = name;
            }
		}
		
        /// <summary>
        /// Constructor. Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetView"/> class that represents the specified data model.
        /// </summary>
        /// <param name="dataModel">Contains the data for a sheet.</param>
		public SheetView(ISheetDataModel dataModel):this(dataModel,(NamedStyleCollection)null)
		{
		}

        /// <summary>
        /// Constructor. Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetView"/> class that represents the specified data model.
        /// </summary>
        /// <param name="dataModel">Contains the data for a sheet.</param>
        /// <param name="namedStyles">Contains the named styles used in the sheet.</param>
		public SheetView(ISheetDataModel dataModel,NamedStyleCollection namedStyles)
		{
			spreadViews=new ArrayList();
			// NamedStyles is assigned before DataModel, and a null dataModel leaves the model that
			// InitializeSheet created in place.
			InitializeSheet(null,false,null,false,true);
			NamedStyles=namedStyles;
			if (dataModel!=null) DataModel=dataModel;

		}

		/// <summary>
		/// Builds a child view of parent. When the data model is a WorksheetDataModel, the view
		/// wraps that model's own worksheet instead of creating a new one.
		/// </summary>
		private SheetView(SheetView parent,ISheetDataModel dataModel,NamedStyleCollection namedStyles)
		{
			parentSheet = parent;
			spreadViews=new ArrayList();

            WorksheetDataModel wdm=dataModel as WorksheetDataModel;  
            var w=wdm==null? null : wdm._worksheet;
            InitializeSheet(w ,false,null,false,true);
			
			if( parent !=null && parent.RalraNo!=null)
			{
				LegacyBehaviors b=parent.RalraNo.LegacyBehaviors;
                // Edit mode comes from the parent's LegacyBehaviors flags. For example, flags of
                // Style|Protect give (false, false, true), because PropertyDefaults is clear,
                // Style is set and Protect is set.
                ApplyEditMode((b&LegacyBehaviors.PropertyDefaults)!=0,(b&LegacyBehaviors.Style)==0,(b&LegacyBehaviors.Protect)!=0,0);
			}
			// Protection is inherited only when the parent explicitly overrides it; otherwise the
			// child keeps its initialized default.
			if (parent.hasProtectOverride) Protect=parent.Protect;
			DataAutoCellTypes=parent.DataAutoCellTypes2;
			NamedStyles=namedStyles;
			if (dataModel!=null) DataModel=dataModel;
		    // After DataModel is assigned, the worksheet is pointed back at the same
		    // WorksheetDataModel so the link runs both ways.
		    if(w!=null)
		    {
		        w.DataModel = wdm;
		    }

		    // Copies the parent workbook's named styles into this view's workbook so style names
		    // used by the child resolve there.
		    if(parent!=null && parent.worksheet!=null && parent.worksheet.WorkbookImpl!=null )
		    {
		       parent.worksheet.WorkbookImpl.CopyNamedStyles((GrapeCity.Spreadsheet.Workbook)worksheet.WorkbookImpl);
		    }
		}

        /// <summary>
        /// Makes sheet the view's worksheet. With a null sheet: if there is no current worksheet, a
        /// standalone one is created; with replaceInPlace, the new sheet is created in the old
        /// sheet's workbook at its position; otherwise a standalone sheet is created and the old
        /// one deleted. A supplied sheet replaces the old one, which is deleted unless it is the
        /// same object. The chosen sheet is returned through ref.
        /// </summary>
        void SwitchWorksheetTarget(ref SpreadWorksheet2 sheet,bool replaceInPlace,string sheetName=null)
        {
            if (sheet == null)
            {
                if (worksheet==null)
                    sheet = WorksheetFactory.CreateWorksheet(sheetName);
                else
                if (replaceInPlace)
                {
                    SpreadWorkbookImpl w=worksheet.WorkbookImpl;
                    // Captured before DeleteSheet, because the index has to be read while the old sheet is
                    // still in its workbook so the new sheet can be moved into the same slot.
                    int idx=worksheet.WorksheetIndex;
                    worksheet.DeleteSheet(false);
                    sheet = WorksheetFactory.CreateWorksheetInBook(w, sheetName);
                    // Example: if the old sheet sat at index 2, the new sheet is moved to index 2
                    // so workbook order is unchanged.
                    sheet.Move(idx, true);
                }
                else
                {
                    // The replacement is standalone, not in the old sheet's workbook, and it is
                    // created before the old sheet is deleted.
                    sheet = WorksheetFactory.CreateWorksheet(sheetName);
                    worksheet.DeleteSheet(false);
                }
            }
            else
            {
                if (sheet != worksheet && worksheet!=null)
                    worksheet.DeleteSheet(false);
            }
            sheet.SheetView = this;
            worksheet = sheet;
            // While loading, print settings are not cleared or moved to the new sheet.
            if(!isLoading)
            {
                this.PrintInfo?.ClearSheet();
                this.PrintInfo?.AttachSheet(sheet, false);                
            }
        }
	#endregion


    #region public properties

        internal SpreadWorksheet2 Worksheet
        {
            get { return worksheet;}
        }

        internal bool IsWorksheet 
        {            
            // Reads the sheet kind through ISheet; a view is either a worksheet or a chart sheet
            // by this test.
            get { return ((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet; }
        }
		internal bool IsChartsheet 
        {
            get { return ((GrapeCity.Spreadsheet.ISheet)worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.ChartSheet; }
        }

        /// <summary>
        /// Retargets every model this view owns from the current worksheet to sheet. With
        /// keepStyleIds, style ids stay as they are and named styles are attached to the new
        /// workbook. Otherwise ids are translated through styleIdMap, as produced by
        /// SpreadWinCopyTo in CopyWorksheet. The old worksheet is unlinked from this view only
        /// after the new one is linked.
        /// </summary>
        internal void ChangeWorksheet(SpreadWorksheet2 sheet,int[] styleIdMap,bool keepStyleIds=false)
        {
            var originalWorksheet = worksheet;
            if (this.dataModel is WorksheetDataModel) (dataModel as WorksheetDataModel).ChangeWorksheet(sheet);
            else
           if(this.dataModel is GroupDataModel) (dataModel as GroupDataModel).ChangeWorksheet(sheet);
            // A GroupStyleModel is unwrapped to its target, so the style retargeting below reaches
            // the worksheet style model behind the group.
            WorksheetStyleModel worksheetStyleModel = null;
            if (styleModel is WorksheetStyleModel) worksheetStyleModel = styleModel as WorksheetStyleModel;
            else if (styleModel is GroupStyleModel) worksheetStyleModel = (styleModel as GroupStyleModel).Target as WorksheetStyleModel;
            if (keepStyleIds)
            {
                if (worksheetStyleModel != null)
                {
                    worksheetStyleModel.ChangeWorksheet(sheet);

                    if (worksheetStyleModel.NamedStyles != null)
                        worksheetStyleModel.NamedStyles.AttachWorkbook(sheet.WorkbookImpl);
                }

                // As in the remap branch, a view without named styles has none to attach.
                if (namedStyles != null)
                    namedStyles.AttachWorkbook(sheet.WorkbookImpl);
                
            }
            else
            {


                if (worksheetStyleModel != null)
                {
                    worksheetStyleModel.ChangeWorksheet(sheet);
                    // Remapping uses the named styles of RalraNo when it is set and none
                    // otherwise.
                    worksheetStyleModel.RemapStyleIds(styleIdMap, RalraNo!=null? RalraNo.NamedStyles : null);
                }

                if (namedStyles != null)
                    namedStyles.RemapStyleIds(sheet.WorkbookImpl, styleIdMap);
            }

            // Axis models are retargeted with false as the second argument, the same value used
            // for the header and footer axis models below.
            if (rowAxisModel is Model.WorksheetAxisModel) (rowAxisModel as Model.WorksheetAxisModel).ChangeWorksheet(sheet,false);
            if (columnAxisModel is Model.WorksheetAxisModel) (columnAxisModel as Model.WorksheetAxisModel).ChangeWorksheet(sheet,false);
            sheet.SheetView = this;
            worksheet = sheet;
            if(!isLoading)
            {
                this.PrintInfo?.ClearSheet();
                this.PrintInfo?.AttachSheet(sheet, false);                
            }

            // originalWorksheet was captured before any retargeting, so this clears the back link
            // of the sheet being left.
            originalWorksheet.SheetView = null;

            var defaultRowFilter = rowFilter as DefaultRowFilter;
            if (defaultRowFilter != null)
            {
                defaultRowFilter.RestoreExtendData();
            }
            // The footer aggregation model is re-attached only when ids are remapped, that is,
            // when the sheet was copied.
            if (!keepStyleIds && ColumnFooterDataModel2 is Model.AggregationDataModel) (ColumnFooterDataModel2 as Model.AggregationDataModel).AttachToWorksheet(sheet);
            // The exact type comparison means subclasses of DefaultSheetSelectionModel are not
            // re-attached here.
            if (selectionModel != null && selectionModel.GetType() == typeof(Model.DefaultSheetSelectionModel)) (selectionModel as Model.DefaultSheetSelectionModel).AttachSheet(sheet);
		
		    // Header and footer data, style and axis models are sub-sheet models and are each
		    // moved to the new worksheet separately.
		    if (columnHeaderDataModel is Model.SubDefaultSheetDataModel ) (columnHeaderDataModel as Model.SubDefaultSheetDataModel).ChangeWorksheet(sheet);
            if (ColumnFooterDataModel2 is Model.SubDefaultSheetDataModel ) (ColumnFooterDataModel2 as Model.SubDefaultSheetDataModel).ChangeWorksheet(sheet);
            if (rowHeaderDataModel is Model.SubDefaultSheetDataModel ) (rowHeaderDataModel as Model.SubDefaultSheetDataModel).ChangeWorksheet(sheet);
		
		    if (columnHeaderStyleModel is Model.SubDefaultSheetStyleModel ) (columnHeaderStyleModel as Model.SubDefaultSheetStyleModel).ChangeWorksheet(sheet);
            if (columnFooterStyleModel is Model.SubDefaultSheetStyleModel ) (columnFooterStyleModel as Model.SubDefaultSheetStyleModel).ChangeWorksheet(sheet);
            if (rowHeaderStyleModel is Model.SubDefaultSheetStyleModel ) (rowHeaderStyleModel as Model.SubDefaultSheetStyleModel).ChangeWorksheet(sheet);
		
			if (columnHeaderAxisModel is Model.SubWorksheetAxisModel) (columnHeaderAxisModel as Model.SubWorksheetAxisModel).ChangeWorksheet(sheet,false);
			if (columnFooterAxisModel is Model.SubWorksheetAxisModel) (columnFooterAxisModel as Model.SubWorksheetAxisModel).ChangeWorksheet(sheet,false);
			if (rowHeaderAxisModel is Model.SubWorksheetAxisModel) (rowHeaderAxisModel as Model.SubWorksheetAxisModel).ChangeWorksheet(sheet,false);		
		
		    // The main span model attaches to the sheet, and the header and footer span models
		    // attach to the matching sub-sheets of the new worksheet.
		    if(spanModel is Model.DefaultSheetSpanModel ) (spanModel as Model.DefaultSheetSpanModel).Attach(sheet);
            if (this.columnHeaderSpanModel is Model.DefaultSheetSpanModel ) (this.columnHeaderSpanModel as Model.DefaultSheetSpanModel).Attach(sheet.ColumnHeader as GrapeCity.Spreadsheet.Worksheet);
            if (columnFooterSpanModel is Model.DefaultSheetSpanModel ) (columnFooterSpanModel as Model.DefaultSheetSpanModel).Attach(sheet.ColumnFooter as GrapeCity.Spreadsheet.Worksheet);
            if (rowHeaderSpanModel is Model.DefaultSheetSpanModel ) (rowHeaderSpanModel as Model.DefaultSheetSpanModel).Attach(sheet.RowHeader as GrapeCity.Spreadsheet.Worksheet);
		
		    // Corner row count follows the new column header's row count, or 1 when there is no
		    // column header. The updating flag is raised only for the duration of this assignment.
		    if (columnHeaderDataModel is Model.SubDefaultSheetDataModel) {isColumnHeaderRowUpdating=true;SheetCorner.RowCount=sheet.ColumnHeader!=null?sheet.ColumnHeader.RowCount:1; isColumnHeaderRowUpdating=false;}
            if (rowHeaderDataModel is Model.SubDefaultSheetDataModel) {isRowHeaderColumnUpdating=true;SheetCorner.ColumnCount= sheet.RowHeader!=null ? sheet.RowHeader.ColumnCount : 1 ;isRowHeaderColumnUpdating=false;}

            if (conditionalFormattingModel is SheetConditionalFormattingModel)
            {
                var cd = conditionalFormattingModel as SheetConditionalFormattingModel;
                if (cd != null && cd.ModelSheetView != this)
                {
                    // Only when the formatting model belongs to another view: the reference style
                    // is saved, forced to R1C1 for AttachView and then restored to the saved
                    // value.
                    var originalRefStyle = ((GrapeCity.Spreadsheet.WorkbookSet)Worksheet.OwnerWorkbookSet).CalculationEngine.ReferenceStyle;
                    ((GrapeCity.Spreadsheet.WorkbookSet)Worksheet.OwnerWorkbookSet).CalculationEngine.ReferenceStyle = GrapeCity.Spreadsheet.ReferenceStyle.R1C1;
                    cd.AttachView(this, true, false);
                    ((GrapeCity.Spreadsheet.WorkbookSet)Worksheet.OwnerWorkbookSet).CalculationEngine.ReferenceStyle = originalRefStyle;
                }

                // Rules are refreshed whenever the model is a SheetConditionalFormattingModel,
                // whether or not it was re-attached.
                cd.RefreshAll();
            }
            if (rangeGroupModel is WorkSheetRangeGroupModel) 
                (rangeGroupModel as WorkSheetRangeGroupModel).ChangeWorksheet(sheet, true);

            var dsm = this.SparklineContainer as DefaultSparklineContainer;
            dsm?.BindSheet(sheet);
            
            var spread = this.RalraNo;
            // With the enhanced shape engine, the chart collection is rebuilt from the new
            // worksheet's chart objects. A null ChartObjects counts as zero, and objects without
            // an associated chart are skipped.
            if (spread != null && spread.Features.EnhancedShapeEngine)
            {
                var collection = this.Charts;
                collection.ClearInternal();
                var chartObjects = ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).ChartObjects;
                var chartCount = chartObjects == null ? 0 : chartObjects.Count;
                if (chartCount > 0)
                {
                    for (int i = 0; i < chartCount; i++)
                    {
                        var spreadChart = (Chart.SpreadChart)((GrapeCity.Spreadsheet.Charts.ChartObject)chartObjects[i]).AssociatedObject;
                        if (spreadChart != null)
                        {
                            collection.AddInternal(spreadChart);
                        }
                    }
                }
            }

            // Cached range axis data is invalidated last, after all models point at the new
            // worksheet.
            CachedLinearRangeAxisManager.InvalidateCachesFor(true, true);
        }

		/// <summary>
		/// Detaches the footer sheet and deletes the worksheet only when it still belongs to a
		/// workbook and a workbook set. Print settings are cleared and the field is nulled in every
		/// case.
		/// </summary>
		internal void ReleaseWorksheet() {
			var dm=ColumnFooterDataModel2 as Model.AggregationDataModel;
		    dm?.ReleaseFooterSheet();
		    if (worksheet!=null && worksheet.WorkbookImpl!=null && worksheet.OwnerWorkbookSet!=null)
                    worksheet.DeleteSheet(true);
                this.PrintInfo?.ClearSheet();
		    worksheet = null;
		}
		/// <summary>
		/// Moves the view onto a copy of its worksheet in wb, or in a new workbook with all legacy
		/// behaviors when wb is null. Chart sheets and other non-worksheet types return without
		/// change.
		/// </summary>
		internal void CopyWorksheet(SpreadWorkbookImpl wb=null,int ordinalPositionInWorkbook=-1) {
			var sheet1 = worksheet;
			if (((GrapeCity.Spreadsheet.ISheet)sheet1).Type != GrapeCity.Spreadsheet.WorksheetType.Worksheet) return;
			SpreadWinUIManager sp = null;
			if (wb==null) wb = LegacyWorkbookFactory.CreateWorkbook(null,LegacyBehaviors.All);
			var sheet2 = wb.AddSheet(this.SheetName,ordinalPositionInWorkbook ,((GrapeCity.Spreadsheet.ISheet)worksheet).Type,false);
			sp =sheet2.WorkbookImpl!=null? (sheet2.WorkbookImpl.WorkbookSet as CustomWorkbookSet).WinUIManager : null;
			// Updates and UI processing stay suspended through the copy, retargeting and table
			// attach, and are resumed only afterwards.
			sheet2.SuspendUpdates();
			if (sp !=null) sp.SuspendProcessUIManager();
			int[] styleIdMap;int[] extraMap;
			sheet1.SpreadWinCopyTo(sheet2,out styleIdMap, out extraMap, false);
			// The style id map produced by the copy must reach ChangeWorksheet so style
			// references match the target workbook.
			ChangeWorksheet(sheet2, styleIdMap, false);
			// The source sheet's resources are released only after the view has moved to the copy.
			sheet1.ReleaseResources();
            AttachTables(false);
		    sheet2.ResumeUpdates();
			if (sp!=null) sp.ResumeProcessUIManager();
            // Row heights are recalculated only when the AutoRowHeight legacy flag is clear and
            // HasCustomSize(-1) on the row axis is false.
            if (this.RalraNo != null && (this.RalraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 
              && !worksheet.Layout.RowAxis.HasCustomSize(-1))
            {
                UpdateAutoRowHeight();
             }
		}

        /// <summary>
        /// Connects each table on the worksheet to its table view. Each view gets a fresh
        /// HideRowFilter, takes this sheet as owner, and is bound by Attach when restored is true
        /// or by PushToTable otherwise. IsRefreshing is true only during this setup. A cached
        /// header style name becomes the style name only when RalraNo is set, and the cache is then
        /// cleared.
        /// </summary>
        internal void AttachTables(bool restored=false)
        {            
            if (worksheet.ContainsTables())
            {
                var tables = this.worksheet.Tables;
                for (int i = 0, c = tables.Count; i < c; i++)
                {
                    var tableViewInternal = (tables[i] as TableHandle).TableView;
                    tableViewInternal.TableRowFilterInternal = new HideRowFilter();
                    tableViewInternal.IsRefreshing = true;
                    var id=tableViewInternal.HeaderStyleNameCache;
                    if (this.RalraNo != null && !string.IsNullOrEmpty(id))
                    {
                        tableViewInternal.StyleNameInternal = id;
                        tableViewInternal.HeaderStyleNameCache = null;
                    }
                    tableViewInternal.Owner = this;
                    if (restored)
                    {
                        tableViewInternal.Attach(tables[i]);
                    }
                    else
                    {
                        tableViewInternal.PushToTable(tables[i]);
                    }
                    // Event handlers are added on every call, for each table found.
                    tableViewInternal.PropertyChanged += new TablePropertyChangedEventHandler(OnTablePropertyChanged);
                    TableViewManager.SubscribeTableEvents(tableViewInternal);
                    tableViewInternal.IsRefreshing = false;
                }
            }
        }
        
        /// <summary>
        /// Creates and Initializes a new instance of the <see cref="FarPoint.Win.Spread.SheetView"/> class that represents the specified worksheet.
        /// </summary>
        /// <param name="worksheet">The worksheet associated with the instance of <see cref="FarPoint.Win.Spread.SheetView"/> class.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public SheetView(GrapeCity.Spreadsheet.Worksheet worksheet)
		{
            InitializeFromWorksheet(worksheet);
        }
        internal void InitializeFromWorksheet(GrapeCity.Spreadsheet.Worksheet worksheet)
        {
            spreadViews=new ArrayList();
            // A worksheet that is not a SpreadWorksheet2 reaches InitializeSheet as null.
            InitializeSheet(worksheet as SpreadWorksheet2,false,null,false,true);
        }

		/// <summary>
		/// Checks only when a is a child model with a parent. b must then also support child models
		/// and share the same parent, relation name and parent row index, or NotSupportedException
		/// is thrown. A non-child a passes without checks.
		/// </summary>
		void ValidateChildModels(ISheetDataModel a,ISheetDataModel b)
		{
			IChildModelSupport ch1=a as IChildModelSupport;
			IChildModelSupport ch2=b as IChildModelSupport;
			if (ch1!=null && ch1.Parent!=null)
			{
				if (ch2==null) throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.NotSupportedUnChildModelSupportAsModelForChildView"));
				if (ch1.Parent!=ch2.Parent || ch1.ParentRelationName!=ch2.ParentRelationName || ch1.ParentRowIndex!=ch2.ParentRowIndex)                    
                    throw new NotSupportedException(SpreadResources.ResourceStrings2.GetString("SheetView.NotSupportedUnequalParamettersForChildModel"));
			}
		}

		/// <summary>
		/// Sets the calculation engine reference style.
		/// </summary>
		/// <param name="style">Reference style</param>
		internal void SetReferenceStyle(bool autoSync,GrapeCity.Spreadsheet.ReferenceStyle style)
		{
			// Only records the values: the pending flag takes autoSync and the style is stored for
			// later use.
			expressionEcfPending=autoSync;
            referenceStyle = style;
		}
	#endregion

	}
}
