/*
 * Rebinds this sheet view to a worksheet adapter and resets it to a default state, and reacts to
 * sparkline changes. SetSheet first detaches every view and model event and suspends updates on
 * the sheet and its UI manager. It can optionally clear the sheet's data, then rebuilds the shape
 * and note containers and creates a new set of data, style, axis, span and selection models tied
 * to the new sheet. It resets the presentation fields, reattaches the views and resumes updates.
 * AddBarChart is used on one reset path, and OnSparklineModelUpdated listens to the sparkline
 * container created here.
 */
using FarPoint.Win.Spread.Model;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

namespace FarPoint.Win.Spread
{
	/// <summary>Represents a spreadsheet component.</summary>
	public partial class SheetView : System.ComponentModel.Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, FarPoint.Win.Spread.IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
		internal void SetSheet(SpreadWorksheetAdapter sheet, bool initWorkBook, string sheetName = null, bool resetData = false, bool createPrintInfo = true)
		{
#region Block A:SetSheet
			// Diagonal lines are switched off at the start and again near the end, so the flag is
			// false when the method returns.
			this.enableDiagonalLine = false;

			// Views are detached before any model is replaced and reattached only after the new
			// models exist, so a view never paints against half-built models.
			foreach(SpreadView view in this.spreadViews)
			{
				if(view != null)
					view.DetachSheetView();
			}

			DetachModelEvents();

			if(sheet != null)
				sheet.ClearCachedSheetStyle(false);

			// The UI manager is found only when the sheet belongs to a book whose workbook set is
			// an AppWorkbookSet; otherwise it stays null and is neither suspended nor resumed.
			SpreadWinUIManager uiManager = null;
			if(sheet != null)
			{
				uiManager = (sheet.SpreadBook != null)?((AppWorkbookSet)sheet.SpreadBook.WorkbookSet).WinUIManager:null;
				// Sheet updates and UI processing are suspended here and resumed together in the
				// last block of the method.
				sheet.SuspendUpdates();
				if(uiManager != null)
					uiManager.SuspendProcessUIManager();
			}

			columnGridLine = new GridLine();
			gridLine = new GridLine();
			anchorCell = RowCol.Both;

			RalraNo spread = RalraNo;
			// Legacy behaviors come from the owning spread if there is one, else from the sheet's
			// book, else LegacyBehaviors.All; with All every flag is set, so autoRowHeight ends up
			// true.
			LegacyBehaviors legacyBehaviors = (spread != null) ? spread.LegacyBehaviors : ((sheet != null && sheet.SpreadBook != null) ? sheet.SpreadBook.LegacyBehaviors : LegacyBehaviors.All);
			bool autoRowHeight = (legacyBehaviors & LegacyBehaviors.AutoRowHeight) != 0;
			
			// if FlattenSpreadStyles was specified as true then display sheets should be created with Flattened Styles
			bool flatten = (spread != null) ? ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0) : ((sheet != null && sheet.SpreadBook != null) ? sheet.SpreadBook.Styles.IsFlattenStyles : false);

			if(resetData)
			{
				if(IsCalculationSuspended)
				{
					// The row height is computed only when styles are flattened and an owner
					// spread exists; otherwise 20 is used. The column width is the style default
					// when flattened, else 60.
					int defaultRowHeight = (flatten && spread != null) ? ComputeRowHeight(spread, flatten) : 20;
					int normalColumnWidth = flatten ? SpreadStyles.DefaultNormalColumnWidth : 60;

					// The sheet is cleared only when it has rows or columns. Expression views on
					// the current style model are cleared first so none refer to cells that are
					// about to be erased.
					if(sheet.RowCount > 0 || sheet.ColumnCount > 0)
					{
						ISheetStyleModel currentStyleModel = this.documentModels.StyleModel2;
						if(currentStyleModel is WorksheetStyleModel)
							(currentStyleModel as WorksheetStyleModel).ClearAllExpressionView();

						sheet.Clear(-1, -1, -1, -1);
					}

					// Reset the column header, column footer and row header.
					var columnHeader = sheet.ColumnHeaderSheet as SubWorksheetAdapter;
					// The column header is cut back to one row and its layout is reset to a row
					// height of 20 and the normal column width.
					if (columnHeader.ColumnCount > 0 || columnHeader.ColumnCount > 0)
					{
						columnHeader.Clear(-1, -1, -1, -1);
					}
					columnHeader.RowCount = 1;
					columnHeader.WinLayoutManager.Reset(20, normalColumnWidth, false, false, true);
					if (flatten)
					{
						columnHeader.InitDefaultStyle();
					}

					// The column footer is reset in the same way as the column header: one row,
					// height 20, normal column width.
					var columnFooter = sheet.ColumnFooterSheet as SubWorksheetAdapter;
					if (columnFooter.ColumnCount > 0 || columnFooter.ColumnCount > 0)
					{
						columnFooter.Clear(-1, -1, -1, -1);
					}
					columnFooter.RowCount = 1;
					columnFooter.WinLayoutManager.Reset(20, normalColumnWidth, false, false, true);
					if (flatten)
					{
						columnFooter.InitDefaultStyle();
					}

					// The row header is cut back to one column 33 wide, using the same default row
					// height as the sheet body.
					var rowHeader = sheet.RowHeaderSheet as SubWorksheetAdapter;
					if (rowHeader.ColumnCount > 0 || rowHeader.ColumnCount > 0)
					{
						rowHeader.Clear(-1, -1, -1, -1);
					}
					rowHeader.ColumnCount = 1;
					rowHeader.WinLayoutManager.Reset(defaultRowHeight, 33, false, false, true);
					if (flatten)
					{
						rowHeader.InitDefaultStyle();
					}
					
					sheet.Styles.AlternatingRows.Count = 0;
					sheet.Styles.AlternatingColumns.Count = 0;
					if(shapesContainer != null)
						shapesContainer.ClearObjects();

					// Both orientations of range groups are removed; the boolean picks which one
					// each call clears.
					if(this.rangeGroupModel != null)
					{
						this.rangeGroupModel.ClearRangeGroup(false);
						this.rangeGroupModel.ClearRangeGroup(true);
					}

					// The layout is reset before the size is set, so the new 500 by 500 grid takes
					// the default row height and column width chosen above.
					sheet.SpreadLayout.Reset(defaultRowHeight, normalColumnWidth, true, false, true);

					sheet.RowCount = 500;
					sheet.ColumnCount = 500;
					
					// Data validation prompts are re-enabled and their window offset is reset to
					// 0, 0.
					if(sheet.DataValidationsInternal != null)
					{
						sheet.DataValidationsInternal.XWindow = 0;
						sheet.DataValidationsInternal.YWindow = 0;
						sheet.DataValidationsInternal.DisablePrompts = false;
					}

					sheet.View.Type = SheetViewType.Normal;
					sheet.View.TopLeftCell = new CellReference(0, 0);
				}
				else
					AddBarChart();

				// Zoom is reset to 1 on both reset paths.
				sheet.ZoomFactor = 1;
			}

			if(rowHeaderCache != null)
			{
				rowHeaderCache.ClearCachedObjects();
				rowHeaderCache.RefreshImages();
			}

			// The old child control container is emptied before it is replaced, so its children
			// are not left behind.
			if(childControlContainer != null)
				childControlContainer.ClearChildren();

			childControlContainer = new FarPoint.Win.Spread.DrawingSpace.SpreadChildControlContainer(this);

            // Objects in the old shapes container are cleared before a new container replaces it.
            if (shapesContainer != null)
                shapesContainer.ClearObjects();

            shapesContainer = new FarPoint.Win.Spread.DrawingSpace.SpreadShapesContainer(this);
			shapesContainer.Name = "spreadShapesContainer";
			shapesContainer.Visible = true;
			shapesContainer.CanMove = FarPoint.Win.Spread.DrawingSpace.Moving.None;
			shapesContainer.CanFocus = false;
			shapesContainer.ResetBackColor();
			shapesContainer.ShapeChanged += new ChangeHandler(this.FireShapeChanged);

			// The parent control is the owner of the first view, or null when there are no views.
			// The containers are initialized against it only if they have no parent yet.
			System.Windows.Forms.Control parent = (this.spreadViews != null && this.spreadViews.Count > 0) ? ((SpreadView)this.spreadViews[0]).Owner : null;
			if(shapesContainer.Parent == null)
				shapesContainer.InitializeSpreadShapesContainer(parent, true, true);

            if (notesContainer != null)
                notesContainer.ClearObjects();

            notesContainer = new FarPoint.Win.Spread.DrawingSpace.SpreadNotesContainer(this);
			notesContainer.Name = "spreadNotesContainer";
			notesContainer.Visible = true;
			notesContainer.CanMove = FarPoint.Win.Spread.DrawingSpace.Moving.None;
			notesContainer.CanFocus = false;
			notesContainer.ResetBackColor();
			validationNote = null;

			// Each note event gets two handlers, the plain ones and the sticky-note ones, and both
			// run on every event.
			notesContainer.NoteCreated += new System.EventHandler(this.OnNoteCreated);
            notesContainer.NoteMoved += new System.EventHandler(this.OnNoteMoved);
            notesContainer.NoteSized += new System.EventHandler(this.OnNoteSized);

            notesContainer.NoteCreated += new System.EventHandler(this.OnStickyNoteCreated);
            notesContainer.NoteMoved += new System.EventHandler(this.OnStickyNoteMoved);
            notesContainer.NoteSized += new System.EventHandler(this.OnStickyNoteSized);

            if (notesContainer.Parent == null)
				notesContainer.InitializeSpreadShapesContainer(parent, true, true);

			// Any row filter is removed before the models it would apply to are swapped.
			SetRowFilter(null, true, false);
			autoUpdateNotes = true;
			hasPendingConditionalFormats = false;
			isSelectionLocked = false;
			allowFilter = true;
			var targetModel = this.dataModel as DefaultSheetDataModel;
			// If the data model is a grouping wrapper, its target model is used. The direct cast
			// throws if that target is not a DefaultSheetDataModel.
			if (targetModel == null && this.dataModel is IGroupSupport)
			{
				targetModel = (DefaultSheetDataModel)((IGroupSupport)this.dataModel).TargetModel;
			}

			if (targetModel != null)
			{
				// The flag is set only while UnshareCalculations runs, so dependent formulas are
				// not recalculated during the unshare, and it is cleared again afterwards.
				targetModel.NotRecalculateDependentFormulas = true;
				// reset underlying data model first
				targetModel.UnshareCalculations();
				targetModel.NotRecalculateDependentFormulas = false;
			}

			if (!(this.dataModel is WorksheetDataModel))
			{
				// For models that are not worksheet models, auto-calculation is switched off while
				// the table range manager is removed and then set back to its prior value.
				bool recalc = false;
				if (this.dataModel is ICalculationSupport)
				{
					recalc = ((ICalculationSupport)this.dataModel).AutoCalculation;
					((ICalculationSupport)this.dataModel).AutoCalculation = false;
				}

				if (this.dataModel is ITableModelSupport)
				{
					((ITableModelSupport)this.dataModel).TableRangeManager = null;
				}

				if (this.dataModel is ICalculationSupport)
				{
					((ICalculationSupport)this.dataModel).AutoCalculation = recalc;
				}
			}

			// Worksheet is read before AttachWorksheet2 runs, so prevSheet still refers to the
			// sheet being replaced. Group footers and footer aggregation resources are released
			// from the old models.
			var prevSheet = Worksheet;
			if (prevSheet != null)
			{
				// data model
				if (this.dataModel is GroupDataModel)
				{
					var grouping = (this.dataModel as GroupDataModel);
					grouping.DetachFooters();
				}

				if (columnFooterDataModel is AggregationDataModel)
				{
					(columnFooterDataModel as AggregationDataModel).ReleaseResources();
				}
			}

			actionScopes = new Stack<ChartMode>();

			// The sheet is passed by reference, so the attach step may substitute another adapter.
			// Every model built below uses the resulting value.
			AttachWorksheet2(ref sheet, initWorkBook, sheetName);

			this.dataModel = new WorksheetDataModel(sheet);
			groupFooters = null;
			
			// The previous sheet is deleted only when a different sheet was attached and the old
			// one still belongs to a book.
			if (sheet != prevSheet && prevSheet != null && prevSheet.SpreadBook != null)
			{
				prevSheet.DeleteSheet(true);
			}

			// Handlers are added only to the new data model; each optional interface is tested
			// before its events are subscribed.
			dataModel.Changed += new SheetDataModelEventHandler(this.OnDataModelChanged);
			var errorTextModel = this.dataModel as IErrorTextSupport;
			if (errorTextModel != null)
			{
				errorTextModel.CellErrorTextChanged += OnCellErrorTextChanged;
				errorTextModel.RowErrorTextChanged += OnRowErrorTextChanged;
			}

			dataTag = null;
			this.dataKey = null;

			if (this.dataModel is INameSupport)
				((INameSupport)this.dataModel).NameChanged += OnSheetNameChanged;

			if (this.dataModel is IEnhancedCustomNameSupport)
				((IEnhancedCustomNameSupport)this.dataModel).CustomNameChanged += HandleCustomNameChanged;

			if (this.dataModel is IEnhancedCustomNameSupport)
				((IEnhancedCustomNameSupport)this.dataModel).ReferenceStyleChanged += HandleReferenceStyleChanged;

			if (this.dataModel is INameSupport2)
				((INameSupport2)this.dataModel).NameChanging += OnModelNameChanging;

			if (this.dataModel is DefaultSheetDataModel)
				((DefaultSheetDataModel)this.dataModel).InternalPropertyChanging += OnDataModelPropertyChanging;

			// Named styles come from the owner of the first view, or are null when there are no
			// views. They are passed on to the style models and the filter bar built below.
			if (this.spreadViews != null && this.spreadViews.Count > 0)
			{
				namedStyles = ((SpreadView)this.spreadViews[0]).Owner.NamedStyles;
			}
			else
			{
				namedStyles = null;
			}
			// With flattened styles there is no DataAreaStyleModel parent, so cell styles resolve
			// without that extra layer.
			this.styleModel = new WorksheetStyleModel(sheet, flatten? (ISheetStyleModel) null: new DataAreaStyleModel(), this.namedStyles);
			this.styleModel.Changed += new SheetStyleModelEventHandler(this.OnStyleModelChanged);

			RalraNo ralraNo = RalraNo;
			// Header, footer, axis, span and selection models, and the presentation defaults, are
			// rebuilt only for the worksheet type. Other sheet types keep their previous instances
			// of these fields.
			bool isWorksheet = ((ISheet)sheet).Type == WorksheetType.Worksheet;
			if (isWorksheet)
			{
				// The sub-models are sized from the header sheets: the row header's column count,
				// the column header's row count and the footer's row count.
				int columnCount = sheet.RowHeaderSheet.ColumnCount;
				int rowCount = sheet.ColumnHeaderSheet.RowCount;
				int footerRowCount = sheet.ColumnFooterSheet.RowCount;
				// Each area keeps its own selection mode across its data, style, axis and span
				// models: row header Multiple, column header None, column footer Single.
				this.rowHeaderModel = new SubDefaultSheetDataModel(sheet.RowCount, columnCount, sheet, SelectionMode2.Multiple);
				this.rowHeaderModel.Changed += OnDataModelChanged;
				this.columnHeaderModel = new SubDefaultSheetDataModel(rowCount, sheet.ColumnCount, sheet, SelectionMode2.None);
				this.columnHeaderModel.Changed += OnDataModelChanged;
				this.columnFooterDataModel = new SubDefaultSheetDataModel(footerRowCount, sheet.ColumnCount, sheet, SelectionMode2.Single);
				this.rowHeaderStyleModel = new SubDefaultSheetStyleModel(sheet, SelectionMode2.Multiple);
				this.columnHeaderStyleModel = new SubDefaultSheetStyleModel(sheet, SelectionMode2.None);
				FilterBar = new FilterBar(this, sheet.ColumnCount, this.namedStyles);
				this.columnFooterStyleModel = new SubDefaultSheetStyleModel(sheet, SelectionMode2.Single);
				if (groupInfos == null) 
				{
					groupInfos = new GroupInfoCollection();
				}
				
				groupInfos.Changed += this.OnStyleModelChanged;
				this.cornerModel = new DefaultSheetDataModel(1, 1);
				this.cornerModel.Changed += OnDataModelChanged;
				this.FilterStyleModel = new DefaultSheetStyleModel(1, 1, null, this.namedStyles);
				this.FilterStyleModel.Changed += OnStyleModelChanged;
				this.extraSpanModelD = new DefaultSheetSpanModel();

				// sheet axis
				this.rowHeaderAxisModel = new SubWorksheetAxisModel(columnCount, null, sheet, SelectionMode2.Multiple);
				this.columnAxisModel = new SubWorksheetAxisModel(rowCount, null, sheet, SelectionMode2.None);
				this.rowHeaderSpanModel = new SubDefaultSheetSpanModel(SelectionMode2.Multiple, sheet.RowHeaderSheet as Worksheet);
				this.columnHeaderSpanModel = new SubDefaultSheetSpanModel(SelectionMode2.None, sheet.ColumnHeaderSheet as Worksheet);

				// model event
				this.rowHeaderStyleModel.Changed += OnStyleModelChanged;
				this.columnHeaderStyleModel.Changed += OnStyleModelChanged;
				this.rangeGroupModel = new WorkSheetRangeGroupModel(sheet);
				rangeGroupButtonStyle = RangeGroupButtonStyle.System;
				rangeGroupBackgroundColor = SystemColors.Control;
				rangeGroupModel.Changed += OnSheetRangeGroupModelChanged;
				if (this.rangeGroupModel is IRangeGroupModel2)
				    ((IRangeGroupModel2)this.rangeGroupModel).Changing += HandleRangeGroupModelEvent;

				// unsubscribed on second init
				if(this.columnFooterDefaultStyle != null)
					this.columnFooterDefaultStyle.Changed -= OnColumnFooterStyleChanged;

				// The vertical axis gets a RowAxisParent only when the AutoRowHeight legacy flag
				// is set. The horizontal axis gets a ColumnAxisParent only when styles are not
				// flattened.
				this.rowAxisModel = new WorksheetAxisModel(SheetAxisOrientation.Vertical, (autoRowHeight)? new RowAxisParent(): null, sheet);
				this.rowAxisModel.Changed += OnSheetRowAxisModelChanged;
				this.rowAxisModel2 = new WorksheetAxisModel(SheetAxisOrientation.Horizontal, (flatten)? (ISheetAxisModel)null : new ColumnAxisParent(), sheet);
				this.rowAxisModel2.Changed += OnSheetColumnAxisModelChanged;

				((INotifySheetAxisModelChanging)this.rowAxisModel).Changing += this.OnSheetRowAxisModelChanging;
				((INotifySheetAxisModelChanging)this.rowAxisModel2).Changing += this.OnSheetColumnAxisModelChanging;

				this.spanModel = new FarPoint.Win.Spread.Model.DefaultSheetSpanModel(sheet);
				this.spanModel.Changed += this.OnSpanModelChanged;
				// The sparkline container is recreated for each sheet, and its changes are routed
				// to OnSparklineModelUpdated.
				sparklineContainer = new DefaultSparklineContainer(this);
				sparklineContainer.Changed += OnSparklineModelUpdated;
				selectionModel = new FarPoint.Win.Spread.Model.DefaultSheetSelectionModel(sheet);
				selectionModel.Changed += this.OnSelectionModelChanged;
				
				// These sparse arrays are sized to the new sheet's row and column counts. The
				// sparkline handler checks whether rowLayout and columnLayout are empty to decide
				// how it raises change events.
				rowLayout = new SparseArray2(sheet.RowCount);
				columnLayout = new SparseArray2(sheet.ColumnCount);
				rowAxisState = new SparseArray2(sheet.RowCount);
				columnAxisState = new SparseArray2(sheet.ColumnCount);
				primaryPainter = new SheetNamedStyle(this, null, "");
				columnHeaderDefaultStyle = new SheetNamedStyle(this, null, "");

				// Without flattening, the default header named styles are hooked to change
				// handlers and installed as direct info at (-1, -1) on the header style models.
				if (!flatten)
				{
					primaryPainter.Changed += OnRowHeaderStyleChanged;
					this.rowHeaderStyleModel.SetDirectInfo(-1, -1, this.primaryPainter);
					columnHeaderDefaultStyle.Changed += OnColumnHeaderStyleChanged;
					this.columnHeaderStyleModel.SetDirectInfo(-1, -1, this.columnHeaderDefaultStyle);
				}

				this.ApplyDefaultStyle(null, "", null);

				// Without flattening, the cell default style is installed the same way on the main
				// style model. The footer default style is only hooked to its handler.
				this.painterCache = new SheetNamedStyle(this, null, "");
				this.columnFooterDefaultStyle = new SheetNamedStyle(this, null, "");
				if (!flatten)
				{
					this.painterCache.Changed += OnStyleModelChanged2;
					this.styleModel.SetDirectInfo(-1, -1, this.painterCache);
					this.columnFooterDefaultStyle.Changed += OnColumnFooterStyleChanged;
				}

				this.ApplyCellStyle(null, "", null, true);
				this.ApplyNamedStyle(null, "", true, null);

				if (this.columnFooterDataModel != null)
				{
					this.columnFooterDataModel.Changed -= this.OnDataModelChanged;
				}

				if (this.columnFooterSpanModel != null)
				{
					this.columnFooterSpanModel.Changed -= this.OnSpanModelChanged;
				}

				if (this.columnFooterStyleModel != null)
				{
					this.columnFooterStyleModel.Changed -= this.OnStyleModelChanged;
				}

				// The footer axis and span models are built from the same footer row count used
				// for the footer data model.
				this.columnFooterAxisModel = new SubWorksheetAxisModel(footerRowCount, null, sheet, SelectionMode2.Single);
				this.columnFooterSpanModel = new SubDefaultSheetSpanModel(SelectionMode2.Single, sheet.ColumnFooterSheet as Worksheet);

				this.columnFooterDataModel.Changed += new SheetDataModelEventHandler(OnDataModelChanged);
				this.columnFooterStyleModel.Changed += new SheetStyleModelEventHandler(OnStyleModelChanged);

				// Selections are cleared and the active cell is moved to 0, 0 unless the owner has
				// touch focus.
				if (ralraNo == null || !ralraNo.hasTouchFocus)
				{
					WorksheetView worksheetView = sheet.View;
					worksheetView.ClearSelections(false);
					worksheetView.SetActiveCell(0, 0, false, false);
				}

				// From here on, the worksheet presentation fields return to defaults: no frozen
				// trailing rows or columns, empty colors, raised grid lines, one header row and
				// column, numeric row and lettered column header text, and a default group level
				// of 4.
				frozenTrailingRowCount = 0;
				this.frozenTrailingColumnCount = 0;
				this.backColor = SystemColors.Control;
				selectionStyle = SelectionStyles.SelectionRenderer;
				selectionBackColor = Color.Empty;
				selectionForeColor = Color.Empty;
				lockBackColor = Color.Empty;
				this.lockForeColor = Color.Empty;
				this.horizontalGridLine = new GridLine(GridLineType.Raised);
				cornerVerticalGridLine = new GridLine(GridLineType.Raised);
				columnFooterCornerVerticalLine = new GridLine(GridLineType.Raised);
				columnFooterCornerHorizontalLine = new GridLine(GridLineType.Raised);
				frozenHorizontalGridLine = new GridLine(GridLineType.Raised);
				this.frozenVerticalGridLine = new GridLine(GridLineType.Raised);
				columnHeaderHorizontalGridLine = new GridLine(GridLineType.Raised);
				columnHeaderVerticalGridLine = new GridLine(GridLineType.Raised);
				filterBarHeaderHorizontalGridLine = new GridLine(GridLineType.Raised);
				filterBarHeaderVerticalGridLine = new GridLine(GridLineType.Raised);
				filterBarHorizontalGridLine = new GridLine(GridLineType.Raised);
				filterBarVerticalGridLine = new GridLine(GridLineType.Raised);
				this.columnFooterHorizontalGridLine = new GridLine(GridLineType.Raised);
				this.columnFooterVerticalGridLine = new GridLine(GridLineType.Raised);
				nullBackColor = Color.Empty;
				this.nullForeColor = Color.Empty;
				nullFont = null;
				this.lockFont = null;
				selectionFont = null;
				hasPendingConditionalFormats = false;
				this.isSelectionLocked = false;
				this.tag = null;
				this.dataAutoCellTypes = true;
				dataAutoHeadings = true;
				dataAutoSizeColumns = true;
				columnHeaderRows = 1;
				rowHeaderColumns = 1;
				rowHeaderAutoText = HeaderAutoText.Numbers;
				this.columnHeaderAutoText = HeaderAutoText.Letters;
				rowHeaderAutoTextIndex = -1;
				((SubWorksheetAdapter)sheet.ColumnHeaderSheet).AutoTextIndex = -1;
				((IColumnHeader)sheet.ColumnHeaderSheet).Visible = true;
				((IRowHeader)sheet.RowHeaderSheet).Visible = true;
				this.autoFilterMode = AutoFilterMode.FilterGadget;
				((IColumnFooter)sheet.ColumnFooterSheet).Visible = false;
				sheetSkin = null;
				this.rowFlags = new SparseArray2(RowCount);
				childViews.Clear();
				this.ConditionalFormatting = new ConditionalFormattingHost(this);
				autoSortIndex = -1;
				activeSpreadViewIndex = -1;
				this.allowAutoSort = new SparseArray2(sheet.ColumnCount);
				this.columnIndexBackup = new SparseArray2(sheet.ColumnCount);
				autoFilterIndex = -1;
				allowGroup = false;
				groupBarInfo = null;
				this.groupingPolicy = GroupingPolicy.NotSet;
				defaultGroupLevel = 4;
				groupInfos.Clear();
				visualStyle = VisualStyles.Auto;
				isModelsChanged = false;
				isStateChanged = false;
				operationMode = OperationMode.Normal;
			}

			// The handler is removed from the old title info before it is replaced, so the old
			// instance stops raising into this view.
			if(this.TitleInfo != null)
				this.titleInfo.Changed -= new PropertyChangeHandler(this.OnModelPropertyChanged);
			this.titleInfo = new TitleInfo();
			this.titleInfo.Changed += new PropertyChangeHandler(this.OnModelPropertyChanged);
          
			if(createPrintInfo)
			{
                // The print info is attached with the flag set to true when there is no owning
                // spread or Excel-compatible printing is off. This line reads sheet.SpreadBook, so
                // the sheet must not be null here.
                this.printInfo = new FarPoint.Win.Spread.PrintInfo();
                RalraNo ralraNo2 = (sheet.SpreadBook != null)?sheet.SpreadBook.OwnerSpread: null;
                printInfo.AttachSheet(sheet, ralraNo2 == null || !ralraNo2.FeatureSet.ExcelCompatiblePrinting);
			}

			// Document models are rebuilt only after every model field has been assigned.
			documentModels = new DocumentModels(this);
			// The row dirty flag is cleared only outside initialization. The initializing flag
			// itself is cleared a few steps later.
			if (!isInitializing)
				this.isRowDirty = false;

			// An empty property name signals that every property may have changed; listeners are
			// also told that custom names were removed.
			FirePropertyChanged(string.Empty);
			RaiseCustomNameChanged(new CustomNameChangedEventArgs(CustomNameChangeAction.Remove));

			if (isWorksheet)
			{
				// Table views are created only for worksheets, after the new models and views
				// exist.
				this.TableViewManager = new SheetTableManager(this);
				this.TableViewManager.CreateTableViews();
			}

			isInitializing = false;

			foreach (SpreadView view in this.spreadViews)
			{
				if (view != null)
					view.AttachSheetView();
			}

			((CustomDataManager)sheet.DataManager).DataAddNewInternal = false;
			this.ScrollingContentInfo = null;
			this.previewRowInfo = null;
			this.ShowRowSelector = false;
			this.dragStartColumn = -1;
			groupFooterVisible = false;
			expandable = true;
			enableDiagonalLine = false;

			// Protection defaults are applied only when the component is sited and the owner does
			// not have touch focus. The three flags come from the PropertyDefaults, Style and
			// Protect legacy bits.
			if (ralraNo == null || !ralraNo.hasTouchFocus)
				if (Site != null)
					this.ApplyProtectionState((legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0,  (legacyBehaviors & LegacyBehaviors.Style) == 0,  (legacyBehaviors & LegacyBehaviors.Protect) != 0, 0);

			// Automatic row heights are recomputed only for worksheets whose owner has the
			// AutoRowHeight legacy flag cleared and no custom default row size.
			if (isWorksheet && ralraNo != null && (ralraNo.LegacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 && !sheet.SpreadLayout.RowAxis.HasCustomSize(-1))
				this.UpdateAutoRowHeight();

			// Restore default event state
			if (sheet != null)
			{
				// The resume calls match the suspend calls made at the start, using the same sheet
				// and UI manager.
				sheet.ResumeUpdates();
				if (uiManager != null)
					uiManager.ResumeProcessUIManager();
			}
#endregion
		}
		#region Block A:methods
		/// <summary>
		/// Creates a bar chart sized from the drawing layout at a factor of 1 and adds it to
		/// Charts. Rounding is away from zero, so a width of 120.5 becomes 121 and 120.4 becomes
		/// 120. The chart is returned after it has been added.
		/// </summary>
		internal FarPoint.Win.Spread.Chart.SpreadChart AddBarChart()
		{
			FarPoint.Win.Spread.Chart.SpreadChart ch = new FarPoint.Win.Spread.Chart.SpreadChart(typeof(FarPoint.Win.Chart.BarSeries));

			double dx, dy;
			((DrawingLayoutEngine)((Worksheet)worksheet).Drawing).GetShapeDimension(1F, out dx, out dy);
			ch.Size = new System.Drawing.Size((int)System.Math.Round(dx, System.MidpointRounding.AwayFromZero), (int)System.Math.Round(dy, System.MidpointRounding.AwayFromZero));
			Charts.Add(ch);

			return ch;
		}

#region Append Event (Sparkline)

		/// <summary>
		/// Handles sparkline changes. For every updated range, each view repaints the cells and
		/// refreshes the sparkline at each cell, converted from model to view coordinates. A change
		/// event is then raised whose kind depends on which of Row and Column is -1.
		/// </summary>
		private void OnSparklineModelUpdated(object sender, SparklineModelUpdateEventArgs e)
		{
			foreach (CellRange range in e.UpdatedCellRanges)
			{
				foreach (SpreadView view in SpreadViews)
				{
					// Cells are invalidated before the sparkline at each cell is processed, so the
					// repaint covers the whole range.
					view.InvalidateCells(range.Row, range.Column, range.RowCount, range.ColumnCount);
					for (int r = range.Row; r < range.Row + range.RowCount; r++)
					{
						for (int c = range.Column; c < range.Column + range.ColumnCount; c++)
						{
							view.ProcessSparklineClick(GetViewRowFromModelRow(r), GetViewColumnFromModelColumn(c), true);
						}
					}
				}

				// When both Row and Column are -1, one cell-changed event is raised at -1, -1 for
				// the whole sheet.
				if (range.Row == -1 && range.Column == -1)
				{
					this.FireCellChanged(-1, -1);
				}
				else if (range.Column == -1)
				{
					// Row range
					if (rowLayout.Length == 0)
					{
						FireRowChangedDetail(range.Row, range.RowCount);
					}
					else
					{
						for (int i = 0; i < range.RowCount; i++)
							this.FireRowChanged(GetViewRowFromModelRow(range.Row + i));
					}
				}
				else if (range.Row == -1)
				{
					if (columnLayout.Length == 0)
					{
						// Columns follow the same pattern as rows: a single detailed event when
						// columnLayout is empty, else one mapped event per column.
						FireColumnChangedDetail(range.Column, range.ColumnCount);
					}
					else
					{
						for (int i = 0; i < range.ColumnCount; i++)
							this.FireColumnChanged(GetViewColumnFromModelColumn(range.Column + i));
					}
				}
				else
				{
					// Only when both layouts are empty is a single detailed cell event raised.
					// Otherwise each cell gets its own event, so Row 2, Column 1, RowCount 2,
					// ColumnCount 3 raises six events.
					if (rowLayout.Length == 0 && columnLayout.Length == 0)
					{
						FireCellChangedDetail(range.Row, range.Column, range.RowCount, range.ColumnCount);
					}
					else
					{
						for (int i = 0; i < range.RowCount; i++)
						{
							for (int j = 0; j < range.ColumnCount; j++)
							{
								this.FireCellChanged(GetViewRowFromModelRow(range.Row + i), GetViewColumnFromModelColumn(range.Column + j));
							}
						}
					}
				}
			}
		}

#endregion
#endregion
	}
}
