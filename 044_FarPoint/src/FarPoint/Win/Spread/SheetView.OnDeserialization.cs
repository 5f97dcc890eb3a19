/*
 * Finishes restoring a sheet after binary deserialization. The IDeserializationCallback handler
 * takes the models left in holding fields (dataModelCore, styleModelCore, rowAxis, columnAxis,
 * rangeGroupModelCore, conditionalFormattingModel), then wraps them or rebinds them to the current
 * worksheet. It moves each one into its live field and nulls the holding field. It then creates
 * any missing footer models, rebuilds document models and table views, and rewires event handlers.
 * Formulas, sparklines, tables and conditional formats are reloaded under R1C1 reference style and
 * invariant culture, and the earlier settings are put back afterwards. Two handlers at the end map
 * model error-text changes to view coordinates and repaint every attached view.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using System.ComponentModel;
    using System.Security;
	using System.Runtime.Serialization;
	using System.Xml.Serialization;
	using System.Drawing.Design;
	using System.Globalization;
	using System.Windows.Forms;
	using FarPoint.Win;
	using FarPoint.Win.Spread;
	using FarPoint.Win.Spread.CellType;
	using FarPoint.Win.Spread.Model;
	using FarPoint.Win.Spread.Design;
	using FarPoint.Win.Spread.Keyboard;
	using FarPoint.Win.Spread.Chart;
	using FarPoint.Win.Spread.DrawingSpace;

	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
		#region ISerializable -- IDeserializationCallback

		#region Private Methods

		/// <summary>
		/// Order matters here: the data model is resolved first, because dataModel and
		/// isWorksheetModel are read by the footer, style, range group, span and selection steps
		/// that follow. Handlers are wired only after every model field has its final instance.
		/// </summary>
		void IDeserializationCallback.OnDeserialization(object sender)
		{
			// The named styles are swapped to worksheet.p_f before any style model is attached,
			// because later AttachWorkSheet calls and the WorksheetStyleModel constructor receive
			// namedStyles.
			if (namedStyles != null)
				namedStyles.SwapWorkbook(worksheet.p_f);
			// isWorksheetModel stays true only when the data model is, or wraps, a
			// WorksheetDataModel or DefaultSheetDataModel. It turns false for a GroupDataModel
			// whose target is neither of these, and for any other model type.
			bool isWorksheetModel = true;
			if (this.dataModelCore is WorksheetDataModel)
			{
				((WorksheetDataModel)this.dataModelCore).AttachWorksheet(this.worksheet);
				// A deserialized WorksheetDataModel is reused as it is, after being reattached to
				// this sheet's worksheet.
				this.dataModel = this.dataModelCore;
			} else if (this.dataModelCore.GetType() == typeof(DefaultSheetDataModel))
			{
				// The exact-type test means only a plain DefaultSheetDataModel gets wrapped; its
				// contents move into a new WorksheetDataModel through AttachModel. Other
				// subclasses that match no branch are kept unwrapped, with isWorksheetModel false.
				dataModel = new WorksheetDataModel(worksheet);
				((WorksheetDataModel)dataModel).AttachModel(this.dataModelCore, null, true);
			} else if (this.dataModelCore is GroupDataModel)
			{
				// For a grouping model the wrapper itself is kept, and only its target is rebound
				// or replaced, so the grouping layer survives the conversion.
				GroupDataModel model = this.dataModelCore as GroupDataModel;
				if (model.TargetModel is WorksheetDataModel)
					((model.TargetModel as WorksheetDataModel)).AttachWorksheet(this.worksheet);
				else if (model.TargetModel is DefaultSheetDataModel)
				{
					WorksheetDataModel nmodel = new WorksheetDataModel(worksheet);
					nmodel.AttachModel(model.TargetModel, null, true);
					// ReplaceModel swaps the new worksheet-backed model in as the group's target.
					model.ReplaceModel(nmodel, false);
				}
				else
					isWorksheetModel = false;
				// In all three GroupDataModel cases, dataModel ends up as the group wrapper, not
				// its target.
				dataModel = this.dataModelCore;
			} else
			{
				dataModel = this.dataModelCore;
				isWorksheetModel = false;
			}
			// Clearing the holding field leaves dataModel as the only field referring to the
			// deserialized model.
			dataModelCore = null;

			// Header data models are rebound only when they are SubDefaultSheetDataModel; any
			// other type is left untouched.
			if (this.rowHeaderModel is SubDefaultSheetDataModel)
			{
				((SubDefaultSheetDataModel)rowHeaderModel).AttachWorksheet(worksheet);
			}
			if (this.columnHeaderModel is SubDefaultSheetDataModel)
			{
				((SubDefaultSheetDataModel)columnHeaderModel).AttachWorksheet(worksheet);
			}
			
			// A missing footer data model is created. When the sheet is worksheet-based and
			// zoomLevel is 17 or more, it is a worksheet-backed model sized ColumnFooterRowCount
			// by the worksheet's ColumnCount; otherwise it is an AggregationDataModel over
			// dataModel. An existing SubDefaultSheetDataModel is rebound instead.
			if (this.columnFooterDataModel == null) {
                if (isWorksheetModel && zoomLevel >= 17)
                    this.columnFooterDataModel = new SubDefaultSheetDataModel(ColumnFooterRowCount, ((GrapeCity.Spreadsheet.WorksheetBase)this.worksheet).ColumnCount, (GrapeCity.Spreadsheet.Worksheet)worksheet, global::SelectionMode2.Single);
                else 
				    this.columnFooterDataModel = new AggregationDataModel(dataModel);
			}
            else if (this.columnFooterDataModel is SubDefaultSheetDataModel)
            {
                ((SubDefaultSheetDataModel)columnFooterDataModel).AttachWorksheet(worksheet);
            }

			// targetModel is the innermost model when dataModel groups another one. The group
			// footers are sized from its RowCount and ColumnCount rather than from the wrapper.
			ISheetDataModel targetModel = dataModel;
			if (dataModel is IGroupSupport) {
				 targetModel = (dataModel as IGroupSupport).TargetModel;
			}
			// A sheet name held from deserialization is pushed into the model only if the model
			// supports names; it is cleared in either case.
			if (sheetName != null && dataModel is INameSupport) {
				((INameSupport)dataModel).Name = sheetName;
			}
			sheetName = null;

			if (this.groupFooters == null) {
				this.groupFooters = new DefaultGroupFooterCollection(targetModel.RowCount
					, targetModel.ColumnCount);
			}

			// This follows the same rule as the footer data model: with a worksheet-based sheet at
			// zoomLevel 17 or more, the style model is worksheet-backed; otherwise it is a
			// DefaultSheetStyleModel sized ColumnFooterRowCount by ColumnCount.
			if (this.columnFooterStyleModel == null) {
				if (isWorksheetModel && zoomLevel >= 17)
					this.columnFooterStyleModel = new SubDefaultSheetStyleModel((GrapeCity.Spreadsheet.Worksheet)this.worksheet, global::SelectionMode2.Single);
				else
					this.columnFooterStyleModel = new DefaultSheetStyleModel(this.ColumnFooterRowCount
					, this.ColumnCount, new SheetView.ColumnFooterStyleParent(), namedStyles);
			}
			else if (this.columnFooterStyleModel is SubDefaultSheetStyleModel)
			{
				((SubDefaultSheetStyleModel)columnFooterStyleModel).AttachWorksheet(worksheet);
			}
			// Header style models are rebound only when they are SubDefaultSheetStyleModel.
			if (columnHeaderStyleModel is SubDefaultSheetStyleModel)
			{
				((SubDefaultSheetStyleModel)columnHeaderStyleModel).AttachWorksheet(worksheet);
			}
			if (rowHeaderStyleModel is SubDefaultSheetStyleModel)
			{
				((SubDefaultSheetStyleModel)rowHeaderStyleModel).AttachWorksheet(worksheet);
			}
			// rowAxis holds the deserialized vertical axis and rowAxisModel is the live one. A
			// WorksheetAxisModel is rebound, a plain DefaultSheetAxisModel is wrapped, and
			// anything else is kept. Unlike the style steps, this does not depend on
			// isWorksheetModel.
			if (rowAxis != null) {
				if (rowAxis is WorksheetAxisModel)
				{
					rowAxisModel = rowAxis;
					((WorksheetAxisModel)rowAxisModel).ChangeWorksheet(worksheet, true);
				}
				else if (rowAxis.GetType() == typeof(DefaultSheetAxisModel))
				{
					rowAxisModel = new WorksheetAxisModel(SheetAxisOrientation.Vertical, new SheetView.RowAxisParent(), (GrapeCity.Spreadsheet.Worksheet)worksheet);
					((WorksheetAxisModel)rowAxisModel).AttachModel(rowAxis, true);
				}
				else
				{
					rowAxisModel = rowAxis;
				}
				rowAxis = null;
			}
			// rowAxisModel2 receives the horizontal axis, as the Horizontal orientation and
			// ColumnAxisParent show. The same three-way rule applies as for rows.
			if (columnAxis != null) {
				if (columnAxis is WorksheetAxisModel)
				{
					rowAxisModel2 = columnAxis;
					((WorksheetAxisModel)rowAxisModel2).ChangeWorksheet(worksheet, true);
				}
				else if (columnAxis.GetType() == typeof(DefaultSheetAxisModel))
				{
					rowAxisModel2 = new WorksheetAxisModel(SheetAxisOrientation.Horizontal, new SheetView.ColumnAxisParent(), (GrapeCity.Spreadsheet.Worksheet)worksheet);
					((WorksheetAxisModel)rowAxisModel2).AttachModel(columnAxis, true);
				}
				else
				{
					rowAxisModel2 = columnAxis;
				}
				columnAxis = null;
			}
			// Only SubWorksheetAxisModel instances in rowHeaderAxisModel and columnAxisModel are
			// moved to the current worksheet.
			if (rowHeaderAxisModel is SubWorksheetAxisModel)
			{
				((SubWorksheetAxisModel)rowHeaderAxisModel).ChangeWorksheet(worksheet, true);
			}
			if (columnAxisModel is SubWorksheetAxisModel)
			{
				((SubWorksheetAxisModel)columnAxisModel).ChangeWorksheet(worksheet, true);
			}
			// A missing footer axis is created with a count of 1. It is worksheet-backed under the
			// same isWorksheetModel and zoomLevel test used for the footer data and style models.
			if (this.columnFooterAxisModel == null) {
                if (isWorksheetModel && zoomLevel >= 17)
					this.columnFooterAxisModel = new SubWorksheetAxisModel(1, null, worksheet, global::SelectionMode2.Single);
				else
					this.columnFooterAxisModel = new DefaultSheetAxisModel(1, SheetAxisOrientation.Vertical, new SheetView.ColumnFooterRowAxisParent());
			}
			else if (this.columnFooterAxisModel is SubWorksheetAxisModel)
			{
				((SubWorksheetAxisModel)columnFooterAxisModel).ChangeWorksheet(worksheet, true);
			}

			// Conditional formats: an existing ConditionalFormattingHost is reused. A plain
			// ConditionalFormattingModel on a worksheet-based sheet is converted into a new host,
			// and any other model is kept as it is.
			if (conditionalFormattingModel != null) {
				if (conditionalFormattingModel is ConditionalFormattingHost)
					conditionalFormatting = conditionalFormattingModel;
                else if(isWorksheetModel && conditionalFormattingModel.GetType() == typeof(ConditionalFormattingModel))
                {
                    // ReferenceStyle is R1C1 while the host is built and m_a runs. The finally
                    // block restores the old style even if either call throws.
                    FarPoint.Win.Spread.Model.ReferenceStyle old = this.ReferenceStyle;
                    try
                    {
                        this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
                        this.conditionalFormatting = new ConditionalFormattingHost(this);
                        ((ConditionalFormattingHost)conditionalFormatting).m_a(conditionalFormattingModel, true);
                    }
                    finally
                    {
                        this.ReferenceStyle = old;
                    }
                }
				else
					conditionalFormatting = conditionalFormattingModel;
			} else if (dataModel is WorksheetDataModel)
			{
				// With no deserialized formats but a worksheet data model, an empty host is
				// created, so the restore block further down still runs.
				conditionalFormatting = new ConditionalFormattingHost(this);
			}
			conditionalFormattingModel = null;

			// styles, DataModel, Axis, Span, Selection
			if (styleModelCore != null) {
				// Style model: a WorksheetStyleModel is rebound; on a worksheet-based sheet, a
				// plain DefaultSheetStyleModel or a GroupStyleModel is converted; anything else is
				// kept.
				if (styleModelCore is WorksheetStyleModel)
				{
					styleModel = styleModelCore;
					((WorksheetStyleModel)styleModel).AttachWorkSheet(worksheet, namedStyles);
				}
				else if (isWorksheetModel && (styleModelCore.GetType() == typeof(DefaultSheetStyleModel)))
				{
					DefaultSheetStyleModel model = styleModelCore as DefaultSheetStyleModel;

					// The new model shares this sheet's namedStyles only when the old model had
					// none or had the same collection. A different collection makes it receive
					// null.
					styleModel
						= new WorksheetStyleModel(worksheet, model.Parent, (model.NamedStyles == null || model.NamedStyles == namedStyles) ? namedStyles : null);
					((WorksheetStyleModel)styleModel).AttachModel(model);
					
				}
				else if (isWorksheetModel && (styleModelCore is GroupStyleModel))
				{
					// The group wrapper is kept; its Target is either rebound, or replaced by a
					// new WorksheetStyleModel filled from the old DefaultSheetStyleModel.
					GroupStyleModel gsmodel = styleModelCore as GroupStyleModel;
					if (gsmodel.Target is WorksheetStyleModel)
						((gsmodel.Target as WorksheetStyleModel)).AttachWorkSheet(worksheet, namedStyles);
					else if (isWorksheetModel && (gsmodel.Target is DefaultSheetStyleModel))
					{
						WorksheetStyleModel nmodel = new WorksheetStyleModel(this.worksheet, null, null);
						nmodel.AttachModel((DefaultSheetStyleModel)gsmodel.Target);
						gsmodel.Target = nmodel;
					}
			
					styleModel = gsmodel;
				}
				else
				{
					styleModel = styleModelCore;
				}
				styleModelCore = null;
			}

			
			// Range group models follow the same rebind, wrap or keep rule. The exact-type wrap
			// happens only on a worksheet-based sheet.
			if (this.rangeGroupModelCore != null) {
				if (this.rangeGroupModelCore is WorkSheetRangeGroupModel)
				{
					rangeGroupModel = this.rangeGroupModelCore;
					((WorkSheetRangeGroupModel)rangeGroupModel).ChangeWorksheet(worksheet, false);
				}
                else if (isWorksheetModel && this.rangeGroupModelCore.GetType() == typeof(DefaultRangeGroupModel))
				{
					WorkSheetRangeGroupModel nGroupModel = new WorkSheetRangeGroupModel(worksheet);
					nGroupModel.AttachModel(this.rangeGroupModelCore);
					rangeGroupModel = nGroupModel;
				}
				else
				{
					rangeGroupModel = this.rangeGroupModelCore;
				}
				this.rangeGroupModelCore = null;
			}

			// Span models are attached only on a worksheet-based sheet. The data span needs the
			// exact DefaultSheetSpanModel type, while the header spans accept subclasses and
			// attach to worksheet.p_d and worksheet.p_b.
			if (isWorksheetModel && spanModel.GetType() == typeof(DefaultSheetSpanModel))
			{
				((DefaultSheetSpanModel)spanModel).Attach(worksheet);
			}
			if (isWorksheetModel && rowHeaderSpanModel is DefaultSheetSpanModel)
			{
				((DefaultSheetSpanModel)rowHeaderSpanModel).Attach(worksheet.p_d as GrapeCity.Spreadsheet.Worksheet);
			}
			if (isWorksheetModel && columnHeaderSpanModel is DefaultSheetSpanModel)
			{
				((DefaultSheetSpanModel)columnHeaderSpanModel).Attach(worksheet.p_b as GrapeCity.Spreadsheet.Worksheet);
			}
			// A missing footer span model is bound to worksheet.p_c under the zoomLevel 17 rule;
			// otherwise it is unbound. An existing one is attached only on a worksheet-based
			// sheet.
			if (this.columnFooterSpanModel == null) {
                if (isWorksheetModel && zoomLevel >= 17)
                    this.columnFooterSpanModel = new DefaultSheetSpanModel(worksheet.p_c as GrapeCity.Spreadsheet.Worksheet);
                else 
				    this.columnFooterSpanModel = new DefaultSheetSpanModel();
			}
			else if (isWorksheetModel && this.columnFooterSpanModel is DefaultSheetSpanModel)
			{
				((DefaultSheetSpanModel)columnFooterSpanModel).Attach(this.worksheet.p_c as GrapeCity.Spreadsheet.Worksheet);
			}
			if (isWorksheetModel && selectionModel.GetType() == typeof(DefaultSheetSelectionModel))
			{
				((DefaultSheetSelectionModel)selectionModel).AttachSheet(this.worksheet);
			}

			// The document models and table manager are built from this sheet once the data, axis,
			// span and selection models have been settled.
			documentModels = new SheetView.DocumentModels(this);

			TableViewManager = new SheetTableManager(this);

			TableViewManager.CreateTableViews();

			// Protection is reapplied to the worksheet using the deserialized isCellTypeDirty
			// flag.
			this.ApplyProtect(this.worksheet, this.isCellTypeDirty, false);

			// Both flags are cleared before handlers are wired and formulas reloaded.
			isInitializing = false;
			isFreezing = false;

			// set fields in IMapper interfaces
			bool ignoreLocalsBefore = FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport;
			// Local support stays ignored from here until near the end, where the saved value is
			// put back.
			FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = true;
			// Removing the handler before adding it keeps a subscription made earlier from being
			// doubled.
			if (dataModel is IMapper) {
				((IMapper)dataModel).MapperUpdating -= new MapperUpdatingEventHandler(this.OnMapperUpdating);
				((IMapper)dataModel).MapperUpdating += new MapperUpdatingEventHandler(this.OnMapperUpdating);
			}
			GroupDataModel gdm = dataModel as GroupDataModel;
			if (gdm != null) {
				gdm.GroupingStarted -= new EventHandler(this.OnGroupDataModelUpdated);
				gdm.GroupingStarted += new EventHandler(this.OnGroupDataModelUpdated);
				// RestoreAfterDeserialize is called only after GroupingStarted is hooked, so any
				// grouping it raises reaches OnGroupDataModelUpdated.
				gdm.RestoreAfterDeserialize();
			}
			IMapper dmap = dataModel as IMapper;
			// When the data model is a mapper and the style model is a GroupStyleModel, a fresh
			// GroupStyleModel is built over that mapper and the old target. It is set through the
			// StyleModel property, not the field.
			IMapperSupport mapperSupport = styleModel as GroupStyleModel;
			if (dmap != null && mapperSupport != null) {
				StyleModel = new GroupStyleModel(dmap, mapperSupport.Target as ISheetStyleModel);
			}
			// The four default-style Changed handlers are detached before GetDirectInfo(-1, -1,
			// ...) is called on them. They are reattached below only when legacyStyle is false.
			if (columnHeaderDefaultStyle != null) columnHeaderDefaultStyle.Changed -= new EventHandler(this.OnColumnHeaderStyleChanged);
			if (columnFooterDefaultStyle != null) columnFooterDefaultStyle.Changed -= new EventHandler(this.OnColumnFooterStyleChanged);
			if (primaryPainter != null) primaryPainter.Changed -= new EventHandler(this.OnRowHeaderStyleChanged);
			if (painterCache != null) painterCache.Changed -= new EventHandler(this.OnStyleModelChanged2);
			this.columnHeaderStyleModel.GetDirectInfo(-1, -1, columnHeaderDefaultStyle);
			this.columnFooterStyleModel.GetDirectInfo(-1, -1, columnFooterDefaultStyle);
			this.rowHeaderStyleModel.GetDirectInfo(-1, -1, primaryPainter);
			this.styleModel.GetDirectInfo(-1, -1, painterCache);

			RalraNo owner = GetFirstOwner();
			// With an owner, legacyStyle is true when its LegacyBehaviors lacks the Style flag.
			// For example, if Style is set, the mask is nonzero, legacyStyle is false and the
			// handlers return. Without an owner it is the workbook's IsFlattenStyles, or false
			// when worksheet or p_f is null.
			bool legacyStyle = owner != null ? (owner.LegacyBehaviors & LegacyBehaviors.Style) == 0 : (worksheet != null && worksheet.p_f != null ? ((GrapeCity.Spreadsheet.Workbook)worksheet.p_f).Styles.IsFlattenStyles : false);
			if (!legacyStyle)
			{
				columnHeaderDefaultStyle.Changed += new EventHandler(this.OnColumnHeaderStyleChanged);
				columnFooterDefaultStyle.Changed += new EventHandler(this.OnColumnFooterStyleChanged);
				primaryPainter.Changed += new EventHandler(this.OnRowHeaderStyleChanged);
				painterCache.Changed += new EventHandler(this.OnStyleModelChanged2);
			}

			// Data model change, error-text and naming events are hooked only where the model
			// implements the matching interface.
			dataModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);

			IErrorTextSupport errorTextSupport = dataModel as IErrorTextSupport;
			if (errorTextSupport != null) {
				errorTextSupport.CellErrorTextChanged += new DefaultSheetDataModel.DataModelCellErrorTextEventHandler(OnCellErrorTextChanged);
				errorTextSupport.RowErrorTextChanged += new DefaultSheetDataModel.DataModelRowErrorTextEventHandler(OnRowErrorTextChanged);
			}

			if (dataModel is INameSupport) {
				((INameSupport)dataModel).NameChanged += new EventHandler(OnSheetNameChanged);
			}

			if (dataModel is IEnhancedCustomNameSupport) {
				((IEnhancedCustomNameSupport)dataModel).CustomNameChanged += new CustomNameEventHandle(this.HandleCustomNameChanged);
			}

			if (dataModel is IEnhancedCustomNameSupport) {
				((IEnhancedCustomNameSupport)dataModel).ReferenceStyleChanged += new ReferenceStyleEventHandle(this.HandleReferenceStyleChanged);
			}

			if (dataModel is INameSupport2) {
				((INameSupport2)dataModel).NameChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnModelNameChanging);
			}

			if (dataModel is DefaultSheetDataModel) {
				((DefaultSheetDataModel)dataModel).InternalPropertyChanging += new FarPoint.Win.Spread.Model.PropertyChangingEventHandler(this.OnDataModelPropertyChanging);
			}

			// Existing child-control and shape containers are repointed to this sheet; missing
			// ones are created for it.
			if (childControlContainer == null)
			{
				childControlContainer = new SpreadChildControlContainer(this);
			}
            else
            {
                childControlContainer.SheetView = this;
            }
            if (shapesContainer == null)
            {
                shapesContainer = new SpreadShapesContainer(this);
            }
            else
            {
                shapesContainer.SheetView = this;
            }
			// Sparkline formulas are reloaded and the selection handler refreshed while
			// ReferenceStyle is R1C1; the cached style is restored afterwards. Only a reused
			// container gets the Changed handler here.
			FarPoint.Win.Spread.Model.ReferenceStyle refStyleCache = this.ReferenceStyle;
			this.ReferenceStyle = FarPoint.Win.Spread.Model.ReferenceStyle.R1C1;
			if (sparklineContainer == null)
			{
				sparklineContainer = new DefaultSparklineContainer(this);
			}
			else
			{
				sparklineContainer.Owner = this;
				sparklineContainer.Changed += new SparklineModelEventHandler(OnSparklineModelUpdated);
			}
			ReloadSparklineFormulas();
			RefreshSelectionHandler();
			this.ReferenceStyle = refStyleCache;


			// restore tableViews
			if (tableRanges2 != null && tableRanges2.Length != 0)
			{
				// Formula parsing is suspended while the stored tables are added. Each TableView
				// has StyleNameFallback and IsRefreshing set only for the duration of its
				// AddRangeObject call.
				if (dataModel is ISuspendFormulaParsing)
				{
					((ISuspendFormulaParsing)dataModel).SuspendFormulaParsing();
				}
				for (int i = 0, n = tableRanges2.Length; i < n; i++)
				{
					TableView tableView = tableRanges2[i] as TableView;
					tableView.StyleNameFallback = true;
					tableView.IsRefreshing = true;
					tableView.ClearPositiveColumnIds();
					((ITableRangeManager)TableViewManager).AddRangeObject(tableView);
					tableView.IsRefreshing = false;
					tableView.StyleNameFallback = false;
				}
				if (dataModel is ISuspendFormulaParsing)
				{
					((ISuspendFormulaParsing)dataModel).ResumeFormulaParsing();
				}
				// Clearing tableRanges2 lets the tables live only in TableViewManager.
				tableRanges2 = null;
			}

			// restore conditional formatting
			if (conditionalFormatting != null)
			{
				// For a host, the worksheet's suspendParser is forced on and the sheet reference
				// style set to R1C1 while SheetView is assigned. suspendParser then returns to its
				// saved value.
				if (dataModel is ISuspendFormulaParsing)
				{
					((ISuspendFormulaParsing)dataModel).SuspendFormulaParsing();
				}

				bool suspend = false;
				if (conditionalFormatting is ConditionalFormattingHost)
				{
					suspend = Worksheet.p_l.suspendParser;
					Worksheet.p_l.suspendParser = true;
					this.SetReferenceStyle(true, GrapeCity.Spreadsheet.ReferenceStyle.R1C1);
				}

				conditionalFormatting.SheetView = this;

				if (conditionalFormatting is ConditionalFormattingHost)
				{
					Worksheet.p_l.suspendParser = suspend;
				}

				if (dataModel is ISuspendFormulaParsing)
				{
					((ISuspendFormulaParsing)dataModel).ResumeFormulaParsing();
				}
				if (documentModels != null)
				{
					// The restored formats are registered with the document models, hooked for
					// changes, and, for a host, m_f is called last.
					documentModels.ConditionalFormattingModel = conditionalFormatting;
				}
				conditionalFormatting.Changed += new EventHandler<ConditionalFormattingModelEventArgs>(this.OnConditionalFormattingChanged);
				if (conditionalFormatting is ConditionalFormattingHost)
				{
					((ConditionalFormattingHost)conditionalFormatting).m_f();
				}
			}

			// restore RowFilter
			if (rowFilter is DefaultRowFilter)
			{
				((DefaultRowFilter)rowFilter).SheetView = this;
				((DefaultRowFilter)rowFilter).m_b();
			}

			// restore sortinfo settings
			if (headerTypeManager != null)
			{
				// The stored sort settings are applied through the EnhancedSortInfo property and
				// the holding field is cleared.
				EnhancedSortInfo = headerTypeManager;
				headerTypeManager = null;
			}

			// A new notes container gets two handlers for each note event. A reused one is
			// repointed to this sheet and has its handler on the root sheet's PropertyChanged
			// removed and re-added.
			if (notesContainer == null)
			{
				notesContainer = new SpreadNotesContainer(this);
				notesContainer.NoteCreated += new EventHandler(this.OnNoteCreated);
				notesContainer.NoteMoved += new EventHandler(this.OnNoteMoved);
				notesContainer.NoteSized += new EventHandler(this.OnNoteSized);
				notesContainer.NoteCreated += new EventHandler(OnStickyNoteCreated);
				notesContainer.NoteMoved += new EventHandler(OnStickyNoteMoved);
				notesContainer.NoteSized += new EventHandler(OnStickyNoteSized);
			} else
			{
				notesContainer.SheetView = this;
				notesContainer.SheetView.GetRootSheet().PropertyChanged -= new SheetViewPropertyChangeEventHandler(notesContainer.OnSheetViewPropertyChanged);
				notesContainer.SheetView.GetRootSheet().PropertyChanged += new SheetViewPropertyChangeEventHandler(notesContainer.OnSheetViewPropertyChanged);
			}
			validationNote = null;

			if (dataModel is IGroupSupport)
			{
				targetModel = (dataModel as IGroupSupport).TargetModel;
			}
			// An AggregationDataModel footer, including one created above over the group wrapper,
			// is retargeted to the innermost model. Any footer that is neither this type nor
			// SubDefaultSheetDataModel is replaced by a new aggregation model. Both kinds attach
			// to the footer sheet in Compact mode.
			if (columnFooterDataModel is AggregationDataModel) {
				AggregationDataModel agg = columnFooterDataModel as AggregationDataModel;
				agg.SetTargetModel(targetModel, true);
				agg.Holder = this.ColumnFooter;
				agg.AttachFooterSheet(worksheet, global::DisplayMode.Compact, true);
			} else if (!(columnFooterDataModel is SubDefaultSheetDataModel))
			{
				AggregationDataModel agg = new AggregationDataModel(targetModel);
				agg.Holder = this.ColumnFooter;
				agg.AttachFooterSheet(worksheet, global::DisplayMode.Compact, true);
				columnFooterDataModel = agg;
			}

            // A parentless DefaultSheetStyleModel gets a DataAreaStyleModel parent, unless
            // legacyStyle is true and the style model is a WorksheetStyleModel.
            if (!legacyStyle || !(styleModel is WorksheetStyleModel))
			{
				if (styleModel is DefaultSheetStyleModel && ((DefaultSheetStyleModel)styleModel).Parent == null)
				{
					((DefaultSheetStyleModel)styleModel).Parent = new SheetView.DataAreaStyleModel();
				}
			}
            // Header and footer style parents are filled only when zoomLevel is below 17, the
            // opposite of the worksheet-backed branches above.
            if (zoomLevel < 17)
            {
                if (columnHeaderStyleModel is DefaultSheetStyleModel && ((DefaultSheetStyleModel)columnHeaderStyleModel).Parent == null)
                {
                    ((DefaultSheetStyleModel)columnHeaderStyleModel).Parent = new SheetView.ColumnHeaderStyleParent();
                }
                if (rowHeaderStyleModel is DefaultSheetStyleModel && ((DefaultSheetStyleModel)rowHeaderStyleModel).Parent == null)
                {
                    ((DefaultSheetStyleModel)rowHeaderStyleModel).Parent = new SheetView.RowHeaderStyleParent();
                }
                if (columnFooterStyleModel is DefaultSheetStyleModel && ((DefaultSheetStyleModel)columnFooterStyleModel).Parent == null)
                {
                    ((DefaultSheetStyleModel)columnFooterStyleModel).Parent = new SheetView.ColumnFooterStyleParent();
                }
            }
			// These handlers are added without a prior removal, unlike the info objects below.
			rowHeaderModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
			columnHeaderModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
			cornerModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
			FilterStyleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
			extraSpanModelD.Changed += new SheetSpanModelEventHandler(this.OnSpanModelChanged);
			columnFooterDataModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
			if (rowAxisModel is INotifySheetAxisModelChanging) {
				((INotifySheetAxisModelChanging) rowAxisModel).Changing += new SheetAxisModelChangingEventHandler(OnSheetRowAxisModelChanging);
			}
			if (rowAxisModel2 is INotifySheetAxisModelChanging) {
				((INotifySheetAxisModelChanging) rowAxisModel2).Changing += new SheetAxisModelChangingEventHandler(OnSheetColumnAxisModelChanging);
			}
			rowAxisModel.Changed += new SheetAxisModelEventHandler(this.OnSheetRowAxisModelChanged);
			rowAxisModel2.Changed += new SheetAxisModelEventHandler(this.OnSheetColumnAxisModelChanged);
			spanModel.Changed += new SheetSpanModelEventHandler(this.OnSpanModelChanged);
			styleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
			rowHeaderStyleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
			columnHeaderStyleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);
			columnFooterStyleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);

			// Changing is hooked only when the range group model implements IRangeGroupModel2.
			rangeGroupModel.Changed += new RangeGroupModelEventHandler(this.OnSheetRangeGroupModelChanged);
			if (rangeGroupModel is IRangeGroupModel2) {
				((IRangeGroupModel2)rangeGroupModel).Changing += new RangeGroupModelEventHandler(HandleRangeGroupModelEvent);
			}

			// Each info object is created if missing; otherwise its handler is removed first, so
			// this method does not add a second subscription.
			if (TitleInfo != null) {
				titleInfo.Changed -= new PropertyChangeHandler(OnModelPropertyChanged);
			} else {
				titleInfo = new TitleInfo();
			}
			titleInfo.Changed += new PropertyChangeHandler(OnModelPropertyChanged);

			if (groupBarInfo != null) {
				groupBarInfo.PropertyChanged -= new PropertyChangedEventHandler(OnGroupBarInfoChanged);
			} else {
				groupBarInfo = new GroupBarInfo();
			}
			groupBarInfo.PropertyChanged += new PropertyChangedEventHandler(OnGroupBarInfoChanged);

			// PreviewRowInfo
			if (previewRowInfo != null) {
				previewRowInfo.PropertyChanged -= new PropertyChangedEventHandler(OnPreviewRowInfoChanged);
				previewRowInfo.PropertyChanging -= new System.ComponentModel.PropertyChangingEventHandler(OnPreviewRowInfoChanging);
			} else {
				previewRowInfo = new PreviewRowInfo();
			}
			previewRowInfo.PropertyChanged += new PropertyChangedEventHandler(OnPreviewRowInfoChanged);
			previewRowInfo.PropertyChanging += new System.ComponentModel.PropertyChangingEventHandler(OnPreviewRowInfoChanging);
            
			// The formula engine requires full syntax and uses the invariant culture while
			// ReloadFormulas runs, then gets its saved setting and default culture back. The
			// reload is skipped when SuspendParseFormula is set.
			GrapeCity.CalcEngine.FormulaEngine engine = ((GrapeCity.Spreadsheet.WorkbookBase)worksheet.p_f).FormulaEngine;
			bool backup = GrapeCity.Spreadsheet.Win.FormulaEngineExtension.GetIsRequiredFullSyntax(engine);
			GrapeCity.Spreadsheet.Win.FormulaEngineExtension.SetIsRequiredFullSyntax(engine, true);
			engine.SetExplicitCulture(CultureInfo.InvariantCulture);

			if (!SuspendParseFormula)
			{
				this.ReloadFormulas(false, false);
			}
            GrapeCity.Spreadsheet.Win.FormulaEngineExtension.SetIsRequiredFullSyntax(engine, backup);
            engine.RestoreDefaultCulture();

			if (rowFilter != null) {
				rowFilter.SheetView = this;
			}

			// Each child view is pointed back at this sheet as its parent.
			if (ChildViews != null)
			{
				foreach (SheetView sheet in ChildViews)
				{
					sheet.Parent = this;
				}
			}

			FarPoint.Win.Spread.Model.Parser.LocalSupport.ignoreLocalSupport = ignoreLocalsBefore;

			// The stored validators are re-added for each range array key, and then the dictionary
			// is dropped.
			if (validatorsByRange != null) {
				foreach(CellRange[] cr in validatorsByRange.Keys) {
					this.AddValidators(cr, validatorsByRange[cr]);
				}
				validatorsByRange = null;
			}

			// ajp is set to this sheet only when chartList is a SpreadChartCollection.
			if (chartList is SpreadChartCollection)
			{
				((SpreadChartCollection)chartList).ajp = this;
			}

			// printInfo.m_d receives this sheet's worksheet when print settings were restored.
			if (printInfo != null) printInfo.m_d(this.worksheet, true);

            // When isSaved is set, the worksheet view is switched to show formulas.
            if (isSaved)
            {
                ((GrapeCity.Spreadsheet.Worksheet)this.worksheet).View.DisplayFormulas = true;
            }
		}

		/// <summary>
		/// The model cell is mapped to view coordinates, then that single cell is repainted in
		/// every view in spreadViews, and each view's owner, when present, is notified. A null
		/// argument does nothing.
		/// </summary>
		private void OnCellErrorTextChanged(object sender, DefaultSheetDataModel.CellEventArgs e)
		{
			if(e != null) {
				int viewRow = GetViewRowFromModelRow(e.RowIndex);
				int viewColumn = GetViewColumnFromModelColumn(e.ColumnIndex);
				for(int x = 0, n = spreadViews.Count; x < n; x ++) {
					SpreadView sv = (SpreadView)spreadViews[x];
					sv.InvalidateCells(viewRow, viewColumn, 1, 1);
					RalraNo fp = sv.Owner;
					if (fp != null)
					{
						fp.NotifyCellErrorTextChanged(viewRow, viewColumn, this);
					}
				}
			}
		}

		/// <summary>
		/// The model row is mapped to a view row, then its row header cells are repainted in every
		/// view, passing -1 for the column index and count. Each owner, when present, is notified.
		/// </summary>
		private void OnRowErrorTextChanged(object sender, DefaultSheetDataModel.RowEventArgs e)
		{
			if(e != null) {
				int viewRow = GetViewRowFromModelRow(e.RowIndex);
				for(int x = 0, n = spreadViews.Count; x < n; x ++) {
					SpreadView sv = (SpreadView)spreadViews[x];
					sv.InvalidateRowHeaderCells(viewRow, -1, 1, -1);
					RalraNo fp = sv.Owner;
					if (fp != null)
					{
						fp.NotifyRowErrorTextChanged(viewRow, this);
					}
				}
			}
		}

		#endregion

		#endregion
	}
}
