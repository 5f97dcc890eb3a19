/*
 * Rebuilds a sheet from a SerializationInfo stream inside the serialization constructor. It reads
 * a saved version number first, resolves the target worksheet by the saved sheet name, and then
 * reads, in a fixed order, the cell, header, footer, style, axis, selection and span models,
 * appearance settings, sort and filter state, drawing containers, named styles, tables and data
 * validation. The version number decides which keys exist, and try/catch blocks around
 * SerializationException let optional keys be absent. Some values are kept in saved* fields rather
 * than applied at once. Missing parts get default gridlines, styles and models after the reads.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
	public partial class SheetView
	{

		#region Serialization
        protected SheetView(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Set before any property is assigned. Nothing in this constructor clears it, so it
            // stays true for every setter called below.
            deserializing = true;
                // Every version gate below compares against this value. A test written as "> 6" is
                // the same as ">= 7", so for example a stream saved at version 6 gets the sheet
                // corner models but no column footer keys.
                serializedVersion = info.GetInt32("SheetView_saveVersion");

            	// The name has to be read before the models, because SwitchWorksheetTarget uses it
            	// to pick the worksheet. Later lines such as worksheet.View.SetActiveCell and
            	// worksheet.ZoomFactor then act on that worksheet.
            	sheetName = (string)info.GetValue("name", typeof(string));
                SwitchWorksheetTarget(ref worksheet, false, sheetName);
                dataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)info.GetValue("dataModel", typeof(FarPoint.Win.Spread.Model.ISheetDataModel));


                // SerializationInfo throws SerializationException when a key is missing, and this
                // catch swallows it. If "allowGroup" is absent, "maxGroupingLevel" is never read
                // either, because both sit in one try.
                try
                {
                    AllowGroup2 = info.GetBoolean("allowGroup");
                    GroupIndentLevel = (int)info.GetValue("maxGroupingLevel", typeof(int));
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                }

                // Own try block, so a missing "displayFormulas" key leaves the field at its prior
                // value without affecting the grouping reads above.
                try
                {
                    displayFormulas = info.GetBoolean("displayFormulas");
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                }

                // Corner models exist from version 6 on. All four reads share one try, so the
                // first missing key leaves the remaining corner settings unassigned.
                if (serializedVersion >= 6)
                {
                    try
                    {
                        // The corner style model is stored in styleModel2, while the main sheet
                        // styleModel is only read much later, after the named styles are restored.
                        SheetCornerDataModel2 = (FarPoint.Win.Spread.Model.ISheetDataModel)info.GetValue("sheetCornerDataModel", typeof(FarPoint.Win.Spread.Model.ISheetDataModel));
                        SheetCornerSpanModel2 = (FarPoint.Win.Spread.Model.ISheetSpanModel)info.GetValue("sheetCornerSpanModel", typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));
                        styleModel2 = (FarPoint.Win.Spread.Model.ISheetStyleModel)info.GetValue("sheetCornerStyleModel", typeof(FarPoint.Win.Spread.Model.ISheetStyleModel));
                        AllowTableCorner2 = info.GetBoolean("allowTableCorner");
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                    }
                }


        	// Unguarded reads like this one throw out of the constructor if the key is absent, so
        	// these header models are required in every supported version.
        	rowHeaderDataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)info.GetValue("rowHeaderDataModel", typeof(FarPoint.Win.Spread.Model.ISheetDataModel));
			columnHeaderDataModel = (FarPoint.Win.Spread.Model.ISheetDataModel)info.GetValue("columnHeaderDataModel", typeof(FarPoint.Win.Spread.Model.ISheetDataModel));

			// Column footer models, styles, axes and spans only exist from version 7 on. For older
			// streams these fields stay unassigned here.
			if (serializedVersion > 6)
			{
				ColumnFooterDataModel2 = (FarPoint.Win.Spread.Model.ISheetDataModel)info.GetValue("columnFooterDataModel", typeof(FarPoint.Win.Spread.Model.ISheetDataModel));
			}


            if (serializedVersion > 6)
            {
                // The flag is written alongside the collection, so the collection key is only read
                // when the flag says it was saved.
                bool saveFooter = info.GetBoolean("saveDefaultGroupFooter");
                if(saveFooter == true)
                    groupFooters = (DefaultGroupFooterCollection) info.GetValue("defaultGroupFooter", typeof(DefaultGroupFooterCollection));                
            }


			rowHeaderStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)info.GetValue("rowHeaderStyleModel", typeof(FarPoint.Win.Spread.Model.ISheetStyleModel));
			columnHeaderStyleModel = ( FarPoint.Win.Spread.Model.ISheetStyleModel)info.GetValue("columnHeaderStyleModel", typeof(FarPoint.Win.Spread.Model.ISheetStyleModel));
			if (serializedVersion > 6)
			{
				columnFooterStyleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)info.GetValue("columnFooterStyleModel", typeof(FarPoint.Win.Spread.Model.ISheetStyleModel));
			}

            rowAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)info.GetValue("rowAxisModel", typeof(FarPoint.Win.Spread.Model.ISheetAxisModel));
            // Two statements share this line: the main column axis model and the row header axis
            // model, which is stored under the key "rowHeaderColumnAxisModel".
            columnAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)info.GetValue("columnAxisModel", typeof(FarPoint.Win.Spread.Model.ISheetAxisModel));		rowHeaderAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)info.GetValue("rowHeaderColumnAxisModel", typeof(FarPoint.Win.Spread.Model.ISheetAxisModel));		
            columnHeaderAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)info.GetValue("columnHeaderRowAxisModel", typeof(FarPoint.Win.Spread.Model.ISheetAxisModel));			
            if (serializedVersion > 6)
            {
                columnFooterAxisModel = (FarPoint.Win.Spread.Model.ISheetAxisModel)info.GetValue("columnFooterRowAxisModel", typeof(FarPoint.Win.Spread.Model.ISheetAxisModel));            }

			

            // The selection model read here is changed later by the operation-mode switch, so it
            // must be assigned before that switch runs.
            selectionModel = (FarPoint.Win.Spread.Model.ISheetSelectionModel)info.GetValue("selectionModel", typeof(FarPoint.Win.Spread.Model.ISheetSelectionModel));

            // Three span models are assigned on this one line: the main span model, the row header
            // span model and the column header span model.
            spanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)info.GetValue("spanModel", typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));			            rowHeaderSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)info.GetValue("rowHeaderSpanModel", typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));			            columnHeaderSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)info.GetValue("columnHeaderSpanModel", typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));
            if (serializedVersion > 6)
            {
                columnFooterSpanModel = (FarPoint.Win.Spread.Model.ISheetSpanModel)info.GetValue("columnFooterSpanModel", typeof(FarPoint.Win.Spread.Model.ISheetSpanModel));            }

			
			
			// The active cell goes straight to the worksheet view, which relies on the worksheet
			// having been resolved from the sheet name above.
			int activeRow = info.GetInt32("activeRow");
			int activeColumn = info.GetInt32("activeColumn");
			worksheet.View.SetActiveCell(activeRow, activeColumn, false, false);

			// Frozen leading row and column counts are stored as the view's split row and column.
			worksheet.View.SplitRow = info.GetInt32("frozenRowCount");
			worksheet.View.SplitColumn = info.GetInt32("frozenColumnCount");

            // Background image and layout exist from version 10 on. Each sits in its own try, so a
            // missing image key still lets the layout be read.
            if (serializedVersion >= 10)
            {
                try
                {
                    SetBackgroundImage((Image)info.GetValue("backgroundImage", typeof(Image)));
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                }

                try
                {
                    BackgroundLayout = (SheetView.ImageLayout)info.GetValue("backgroundImageLayout", typeof(SheetView.ImageLayout));
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                }

            }


			// Trailing frozen counts exist from version 4 on. If the row count is missing, the
			// column count is skipped too.
			if (serializedVersion >= 4)
			{
				try
				{
					FrozenTrailingRowCount2 = info.GetInt32("frozenTrailingRowCount");
					FrozenTrailingColumnCount2 = info.GetInt32("frozenTrailingColumnCount");
				}
				catch (System.Runtime.Serialization.SerializationException)
				{
				}
			}

			// Zero display and visual style share one try, so a missing "displayZero" key also
			// skips the visual style.
			if (serializedVersion >= 5)
			{
				try
				{
					worksheet.View.DisplayZeros = info.GetBoolean("displayZero");
					this.VisualStyleSetting = (VisualStyles)info.GetValue("visualStyles", typeof(VisualStyles));
				}
				catch (System.Runtime.Serialization.SerializationException)
				{
				}
			}

			// Gray area back color and selection back color are read on the same line. All of
			// these colors, and the selection style, are required keys.
			GrayAreaBackColor2 = (Color)info.GetValue("grayAreaBackColor", typeof(Color));			SelectionBackColor2 = (Color)info.GetValue("selBackColor", typeof(Color));
            SelectionForeColor2 = (Color)info.GetValue("selForeColor", typeof(Color));
			SelectionStyle2 = (FarPoint.Win.Spread.SelectionStyles)info.GetValue("selectionStyle", typeof(FarPoint.Win.Spread.SelectionStyles));

			LockBackColor2 = (Color)info.GetValue("lockBackColor", typeof(Color));
            LockForeColor2 = (Color)info.GetValue("lockForeColor", typeof(Color));

			// The corner horizontal gridline goes to the field gridLine, while the vertical one
			// goes through the CornerVerticalGridLine property.
			gridLine = (FarPoint.Win.Spread.GridLine)info.GetValue("cornerHorizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
			CornerVerticalGridLine = (FarPoint.Win.Spread.GridLine)info.GetValue("cornerVerticalGridLine", typeof(FarPoint.Win.Spread.GridLine));

			// Footer corner gridlines exist from version 7 on.
			if(serializedVersion > 6)
			{
                FooterCornerHorizontalGridLine = (FarPoint.Win.Spread.GridLine) info.GetValue("footerCornerHorizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
				FooterCornerVerticalGridLine = (FarPoint.Win.Spread.GridLine)info.GetValue("footerCornerVerticalGridLine", typeof(FarPoint.Win.Spread.GridLine));
			}
			// When the stream had no footer corner gridlines (version 6 or earlier) or held null,
			// both default to a Raised gridline, so later code never sees null here.
			if(FooterCornerVerticalGridLine == null)
				FooterCornerVerticalGridLine = new GridLine(GridLineType.Raised);
			if(FooterCornerHorizontalGridLine == null)
				FooterCornerHorizontalGridLine = new GridLine(GridLineType.Raised);

			RowHeaderHorizontalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("rowHeaderHorizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
			RowHeaderVerticalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("rowHeaderVerticalGridLine", typeof(FarPoint.Win.Spread.GridLine));

			ColumnHeaderHorizontalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("columnHeaderHorizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
			ColumnHeaderVerticalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("columnHeaderVerticalGridLine", typeof(FarPoint.Win.Spread.GridLine));
			// Besides the footer gridlines, the null-cell and locked-cell colors and fonts and the
			// selection font are read in this block, so they exist only from version 7 on.
			if (serializedVersion > 6)
			{
				ColumnFooterHorizontalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("columnFooterHorizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
				ColumnFooterVerticalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("columnFooterVerticalGridLine", typeof(FarPoint.Win.Spread.GridLine));
				NullBackColor2 = (Color)info.GetValue("nullBackColor", typeof(Color));
				NullForeColor2 = (Color)info.GetValue("nullForeColor", typeof(Color));
				NullFont2 = (System.Drawing.Font)info.GetValue("nullFont", typeof(System.Drawing.Font));
				LockFont2 = (System.Drawing.Font)info.GetValue("lockFont", typeof(System.Drawing.Font));
				SelectionFont2 = (System.Drawing.Font)info.GetValue("selectionFont", typeof(System.Drawing.Font));
			}
			// Same defaulting as the footer corner: a missing or null column footer gridline
			// becomes Raised.
			if(ColumnFooterHorizontalGridLine2 == null)
				ColumnFooterHorizontalGridLine2 = new GridLine(GridLineType.Raised);
			if(ColumnFooterVerticalGridLine2 == null)
				ColumnFooterVerticalGridLine2 = new GridLine(GridLineType.Raised);


			HorizontalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("horizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
			VerticalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("verticalGridLine", typeof(FarPoint.Win.Spread.GridLine));
			

			// Protection is kept in savedProtect rather than applied here.
			this.savedProtect = info.GetBoolean("protect");

            // Diagonal line support is read only from version 13 on.
            if (serializedVersion > 12)
            {
                EnableDiagonalLine2 = info.GetBoolean("enableDiagonalLine");
            }

			// RestrictCols is assigned through a different property than RestrictRows2. Both are
			// required booleans.
			RestrictCols = info.GetBoolean("restrictCols");
			RestrictRows2 = info.GetBoolean("restrictRows");

			Tag2 = info.GetValue("tag", typeof(object));
			// The keys "startingRowNumber" and "startingColumnNumber" feed the header row and
			// column counts. The key strings must match what was written, so renaming a property
			// must not change them.
			this.ColumnHeaderRowCount2 = info.GetInt32("startingRowNumber");
			this.RowHeaderColumnCount2 = info.GetInt32("startingColumnNumber");

			// Header auto text settings and indexes are read here. The column header index is set
			// directly on the worksheet's column header on the following line.
			RowHeaderAutoText2 = (FarPoint.Win.Spread.HeaderAutoText)info.GetValue("rowHeaderAutoText", typeof(FarPoint.Win.Spread.HeaderAutoText));
			this.ColumnHeaderAutoText2 = (FarPoint.Win.Spread.HeaderAutoText)info.GetValue("columnHeaderAutoText", typeof(FarPoint.Win.Spread.HeaderAutoText));
			this.RowHeaderAutoTextIndex2 = info.GetInt32("rowHeaderAutoTextIndex");
			((global::AutoTextSettings)worksheet.ColumnHeader).AutoTextIndex = info.GetInt32("columnHeaderAutoTextIndex");

			// The print settings are attached to the worksheet resolved at the top, so they refer
			// to this sheet rather than to whatever they held when saved.
			printInfo = (PrintInfo)info.GetValue("printInfo", typeof(PrintInfo));
            printInfo.AttachSheet(Worksheet, true);

			// Model-to-view index maps. The view index arrays read below decide hasCustomRowOrder
			// near the end of the constructor.
			RowIndexes = (global::SparseArray2)info.GetValue("rowIndexes", typeof(global::SparseArray2));
			ColumnIndexes = (global::SparseArray2)info.GetValue("columnIndexes", typeof(global::SparseArray2));

            RowViewIndexes = (global::SparseArray2)info.GetValue("rowViewIndexes", typeof(global::SparseArray2));
            ColumnViewIndexes = (global::SparseArray2)info.GetValue("columnViewIndexes", typeof(global::SparseArray2));

			DataAutoCellTypes2 = info.GetBoolean("dataAutoCellTypes");
			DataAutoHeadings2 = info.GetBoolean("dataAutoHeadings");
			DataAutoSizeColumns2 = info.GetBoolean("dataAutoSizeColumns");

			// Per-row state is read as a SparseArray2, the same storage type as the index maps.
			RowState = (global::SparseArray2)info.GetValue("rowState", typeof(global::SparseArray2));

			// The operation mode is stored now but applied to the selection model only after all
			// reads, in the switch further down.
			CurrentOperationMode = (FarPoint.Win.Spread.OperationMode)info.GetValue("operationMode", typeof(FarPoint.Win.Spread.OperationMode));


			// The add-new flag exists from version 6 on and is written directly into the
			// worksheet's data binding manager.
			if (serializedVersion >= 6)
            {
				((global::DataBindingManager)((GrapeCity.Spreadsheet.Worksheet)worksheet).DataManager).DataAddNewInternal = info.GetBoolean("allowAddNew");
			}

			// Visibility of group footers exists from version 7 on.
			if (serializedVersion > 6)
			{
				GroupFooterVisible2 = info.GetBoolean("groupFooterVisible");			
			}
			
			// The group bar key exists from version 7 on. For older streams GroupBar stays null
			// and the check below supplies a default.
			if (serializedVersion > 6)
			{
				GroupBar = (GroupBarInfo)info.GetValue("groupBarInfo", typeof(GroupBarInfo));
			}
			
			// If GroupBar is still null, GroupBarInfo is given a new default instance.
			if (GroupBar == null)
				this.GroupBarInfo = new GroupBarInfo();

			// Filter bar, its gridlines, the auto filter mode, the filter bar header style and the
			// conditional formatting model all exist from version 9 on.
			if (serializedVersion > 8)
			{
				FilterBar = (FilterBar)info.GetValue("filterBar", typeof(FilterBar));

				FilterBarHeaderHorizontalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("filterBarHeaderHorizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
				FilterBarHeaderVerticalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("filterBarHeaderVerticalGridLine", typeof(FarPoint.Win.Spread.GridLine));
				FilterBarHorizontalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("filterBarHorizontalGridLine", typeof(FarPoint.Win.Spread.GridLine));
				FilterBarVerticalGridLine2 = (FarPoint.Win.Spread.GridLine)info.GetValue("filterBarVerticalGridLine", typeof(FarPoint.Win.Spread.GridLine));
				this.AutoFilterState = (AutoFilterMode)info.GetValue("autoFilterMode", typeof(AutoFilterMode));
				
				// A named style read from the stream may or may not already be a SheetNamedStyle.
				// If it is, it is reused and its sheet back-reference is pointed at this sheet.
				// Otherwise a new SheetNamedStyle is built from its Name and Parent, wrapping the
				// read style.
				NamedStyle tempStyle = (NamedStyle)info.GetValue("filterBarHeaderStyle", typeof(NamedStyle));
				if (tempStyle is global::SheetNamedStyle)
				{
					this.FilterBarHeaderStyle2 = (global::SheetNamedStyle)(object)tempStyle;
					FilterBarHeaderStyle2.sheet = this;
				}
				else
				{
					this.FilterBarHeaderStyle2 = new global::SheetNamedStyle(this, tempStyle.Name, tempStyle.Parent, tempStyle);
				}

                // Kept in savedConditionalFormattingModel rather than conditionalFormattingModel.
                // The default below fills the live field when it is still null.
                this.savedConditionalFormattingModel = (IConditionalFormattingModel)info.GetValue("cfModel", typeof(IConditionalFormattingModel));
			}

            // Enhanced filter sorting mode is read only from version 11 on.
            if (serializedVersion > 10)
            {
                EnhancedFilterSorting = (EnhancedFilterSortingMode)info.GetValue("enhancedFilterSortingMode", typeof(EnhancedFilterSortingMode));
            }

            // Filter bar gridlines not present in the stream (version 8 or earlier, or null)
            // default to Raised, just as the footer gridlines do.
            if (FilterBarHeaderHorizontalGridLine2 == null)
                FilterBarHeaderHorizontalGridLine2 = new GridLine(GridLineType.Raised);
            if (FilterBarHeaderVerticalGridLine2 == null)
                FilterBarHeaderVerticalGridLine2 = new GridLine(GridLineType.Raised);
            if (FilterBarHorizontalGridLine2 == null)
                FilterBarHorizontalGridLine2 = new GridLine(GridLineType.Raised);
            if (FilterBarVerticalGridLine2 == null)
                FilterBarVerticalGridLine2 = new GridLine(GridLineType.Raised);

            // Guarantees a conditional formatting model exists even when none was read.
            if (conditionalFormattingModel == null)
            {
                conditionalFormattingModel = new ConditionalFormattingModel();
            }

			// Scrolling content, preview row data and the row selector settings exist from version
			// 7 on.
			if (serializedVersion > 6)
			{
				ScrollingContent = (ScrollingContentInfo)info.GetValue("scrollingContentInfo", typeof(ScrollingContentInfo));
			}


			if (serializedVersion > 6)
			{
				PreviewRowData = (PreviewRowInfo)info.GetValue("previewRowInfo", typeof(PreviewRowInfo));
			}

			if (serializedVersion > 6)
			{
				// The row header selector index is kept in CachedRowIndex.
				ShowRowSelector2 = info.GetBoolean("showRowSelector");
				CachedRowIndex = info.GetInt32("rowHeaderSelectorIndex");
			}


            // Editing row selector visibility is read only from version 13 on.
            if (serializedVersion > 12)
            {
                ShowEditingRowSelector2 = info.GetBoolean("showEditingRowSelector");
            }


            // Enhanced sort settings: the context menu flag, the sort info and the sorting mode,
            // all from version 14 on.
            if (serializedVersion >= 14)
            {
                allowEnhancedSort = info.GetBoolean("AutoSortEnhancedContextMenu");
                EnhancedSortInfo = (global::EnhancedSortSettings)info.GetValue("SortInfo", typeof(global::EnhancedSortSettings));
                sortingMode = (SortingMode)info.GetValue("AutoSortEnhancedMode", typeof(SortingMode));
            }

            // The sheet view type exists from version 15 on.
            if (serializedVersion >= 15)
            {
                this.View = (GrapeCity.Spreadsheet.SheetViewType)info.GetValue("View", typeof(GrapeCity.Spreadsheet.SheetViewType));
            }


            // The sheet corner style is required, and it is normalized to a SheetNamedStyle bound
            // to this sheet by the same pattern used for the filter bar header style.
            NamedStyle sheetCornerStyle = (NamedStyle)info.GetValue("sheetCornerStyle", typeof(NamedStyle));
            if (sheetCornerStyle is global::SheetNamedStyle)
            {
                this.SheetCornerStyle2 = (global::SheetNamedStyle)(object)sheetCornerStyle;
                SheetCornerStyle2.sheet = this;
            }
            else
            {
                this.SheetCornerStyle2 = new global::SheetNamedStyle(this, sheetCornerStyle.Name, sheetCornerStyle.Parent, sheetCornerStyle);
            }


            // Starts null so that a stream of version 6 or earlier falls through both branches. A
            // null value also fails the "is" test.
            NamedStyle tempFooterCornerStyle = null;
            if (serializedVersion > 6)
            {
                tempFooterCornerStyle = (NamedStyle)info.GetValue("columnFooterSheetCornerStyle", typeof(NamedStyle));
            }
            if (tempFooterCornerStyle is global::SheetNamedStyle)
            {
                ColumnFooterSheetCornerStyle2 = (global::SheetNamedStyle)(object)tempFooterCornerStyle;
                ColumnFooterSheetCornerStyle2.sheet = this;
            }
            else if (tempFooterCornerStyle != null)
            {
                ColumnFooterSheetCornerStyle2 = new global::SheetNamedStyle(this, tempFooterCornerStyle.Name, tempFooterCornerStyle.Parent, tempFooterCornerStyle);
            }
            // Covers both a missing footer corner style and an older stream: the default style is
            // built from the skin's footer corner style name.
            if (ColumnFooterSheetCornerStyle2 == null)
            {
                ColumnFooterSheetCornerStyle2 = new global::SheetNamedStyle(this, null, DefaultStyleCollection.SkinCornerFooterStyle.Name);
            }

			// The zoom factor is applied to the worksheet, not kept on this object.
			worksheet.ZoomFactor = info.GetSingle("zoomFactor");


			// The saved auto-sort column index is kept in autoSortColumnIndex. The
			// autoSortedColumn field is reset to -1 near the end.
			autoSortColumnIndex = info.GetInt32("columnHeaderAutoSortIndex");

            // Version 0 stored the auto-sort and indicator flags as BitArrays, and every later
            // version stores SparseArray2. For example, a BitArray of length 3 holding true,
            // false, true becomes an object[3] of boxed bools, passed to new SparseArray2(3,
            // temp). A null BitArray leaves the property unassigned.
            if (serializedVersion == 0)
            {
                System.Collections.BitArray allowAutoSortTemp = (System.Collections.BitArray)info.GetValue("allowAutoSort", typeof(System.Collections.BitArray));
                if (allowAutoSortTemp != null)
                {
                    object[] temp = new object[allowAutoSortTemp.Length];
                    if (allowAutoSortTemp.Length > 0)
                        for (int i = 0; i < allowAutoSortTemp.Length; i++) temp[i] = allowAutoSortTemp[i];
                    AllowAutoSort2 = new global::SparseArray2(allowAutoSortTemp.Length, temp);
                }
                System.Collections.BitArray showIndicatorTemp = (System.Collections.BitArray)info.GetValue("showIndicator", typeof(System.Collections.BitArray));
                if (showIndicatorTemp != null)
                {
                    object[] temp = new object[showIndicatorTemp.Length];
                    if (showIndicatorTemp.Length > 0)
                        for (int i = 0; i < showIndicatorTemp.Length; i++) temp[i] = showIndicatorTemp[i];
                    ShowIndicator2 = new global::SparseArray2(showIndicatorTemp.Length, temp);
                }
            }
            else
            {
                // Covers every version from 1 up, reading the SparseArray2 values directly.
                AllowAutoSort2 = (global::SparseArray2)info.GetValue("allowAutoSort", typeof(global::SparseArray2));            
                ShowIndicator2 = (global::SparseArray2)info.GetValue("showIndicator", typeof(global::SparseArray2));
            }

			// Auto-sort of frozen and trailing frozen rows exists from version 7 on.
			if (serializedVersion >= 7)
			{
				SetFrozenRowsAutoSort(info.GetBoolean("autoSortFrozenRows"),false);
				AutoSortTrailingFrozenRows2 = info.GetBoolean("autoSortTrailingFrozenRows");
			}
            // Version 1 has no row filter key. If any read in this block is missing, the rest are
            // skipped and the auto filter column falls back to -1.
            if (serializedVersion == 1)
            {
                try
                {
                    autoFilterColumnIndex = info.GetInt32("columnHeaderAutoFilterIndex");
                    drawingShapes = (DrawingSpace.SpreadShapesContainer)info.GetValue("drawingContainer", typeof(DrawingSpace.SpreadShapesContainer));
                    notesContainer = (DrawingSpace.SpreadNotesContainer)info.GetValue("noteContainer", typeof(DrawingSpace.SpreadNotesContainer));
                    ChildControlContainer = (DrawingSpace.SpreadChildControlContainer)info.GetValue("controlContainer", typeof(DrawingSpace.SpreadChildControlContainer));

                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                    this.autoFilterColumnIndex = -1;
                }
            }
            else if (serializedVersion >= 2)
            {
                // From version 2 on the same containers are read. From version 3 on a row filter
                // sits between the filter index and the drawing containers.
                try
                {
                    autoFilterColumnIndex = info.GetInt32("columnHeaderAutoFilterIndex");
                    if (serializedVersion >= 3)
                    {
                        rowFilter = (IRowFilter)info.GetValue("rowFilter", typeof(IRowFilter));
                        // For a DefaultRowFilter saved before version 15, the filter columns are
                        // sorted after loading. Later versions skip this step.
                        if (rowFilter != null && serializedVersion < 15 && rowFilter as DefaultRowFilter != null)
                        {
                            ((DefaultRowFilter)rowFilter).SortFilterColumns();
                        }
                    }
                    // Shapes, notes and child controls are read inside the try, so a missing key
                    // here also resets autoFilterColumnIndex to -1, even if it was already read.
                    drawingShapes = (DrawingSpace.SpreadShapesContainer)info.GetValue("drawingContainer", typeof(DrawingSpace.SpreadShapesContainer));
                    notesContainer = (DrawingSpace.SpreadNotesContainer)info.GetValue("noteContainer", typeof(DrawingSpace.SpreadNotesContainer));
                    ChildControlContainer = (DrawingSpace.SpreadChildControlContainer)info.GetValue("controlContainer", typeof(DrawingSpace.SpreadChildControlContainer));
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                    this.autoFilterColumnIndex = -1;
                }
            }

            // The column header visibility key is required in all versions. Footer visibility
            // exists from version 7 on.
            ColumnHeaderVisible = info.GetBoolean("columnHeaderVisible");
			if (serializedVersion > 6)
			{
				ColumnFooterVisible = info.GetBoolean("columnFooterVisible");
			}

            // The sparkline container exists from version 8 on.
            if (serializedVersion >= 8)
            {
                this.sparklineContainer = (ISparklineContainer)(info.GetValue("sparklineContainer", typeof(ISparklineContainer)));
            }

			RowHeaderVisible = info.GetBoolean("rowHeaderVisible");

			// Named styles exist from version 4 on.
			if (serializedVersion >= 4)
			{
				this.namedStyles = (NamedStyleCollection)info.GetValue("namedStyles", typeof(NamedStyleCollection));
			}

            // For streams older than version 15, the collection's indexByName lookup is replaced
            // with a new empty dictionary.
            if (serializedVersion < 15)
            {
                namedStyles.indexByName = new System.Collections.Generic.Dictionary<string, int>();
                
            }
            // The header, filter-button and footer direct styles are not read from the stream but
            // rebuilt from default style names. The footer style is created only if none is set
            // yet.
            RowHeaderDirectStyle = new global::SheetNamedStyle(this, null, DefaultStyleCollection.SkinRowHeaderStyle.Name);
			ColumnHeaderDirectStyle = new global::SheetNamedStyle(this, null, DefaultStyleCollection.SkinColumnHeaderStyle.Name);
			if(ColumnFooterDirectStyle == null)
				ColumnFooterDirectStyle = new global::SheetNamedStyle(this, null, DefaultStyleCollection.SkinColumnFooterStyle.Name);
			StyleDirectStyle = new global::SheetNamedStyle(this, null, filterButtonStyleID);



			// The main style model is read after the named styles are restored.
			styleModel = (FarPoint.Win.Spread.Model.ISheetStyleModel)info.GetValue("styleModel", typeof(FarPoint.Win.Spread.Model.ISheetStyleModel));

            // The range group model is kept in savedRangeGroupModel. Its background color and
            // button style are required keys.
            savedRangeGroupModel = (IRangeGroupModel)info.GetValue("RangeGroupModel", typeof(IRangeGroupModel));
            GridBackColor = (System.Drawing.Color)info.GetValue("RangeGroupBackgroundColor", typeof(System.Drawing.Color));
            GroupButtonLook = (RangeGroupButtonStyle)info.GetValue("RangeGroupButtonStyle", typeof(RangeGroupButtonStyle));


            // Title data exists from version 7 on. Child views and group infos share a try, so a
            // missing "childViews" key also skips "giList".
            if (serializedVersion > 6)
            {
                TitleData = (TitleInfo)info.GetValue("StyleInfo", typeof(TitleInfo));

                try
                {
                    childViews = (System.Collections.ArrayList)info.GetValue("childViews", typeof(System.Collections.ArrayList));
                    GroupInfos2 = (GroupInfoCollection)info.GetValue("giList", typeof(GroupInfoCollection));
                }
                catch (System.Runtime.Serialization.SerializationException)
                {
                }

            }

			// Charts, note auto-update and the "expandable" flag all exist from version 7 on. Note
			// that "expandable" is the key that feeds AllowSort.
			if ( serializedVersion > 6 )
			{
				ChartList = (FarPoint.Win.Spread.Chart.SpreadChartCollection)info.GetValue("Charts",
					typeof(FarPoint.Win.Spread.Chart.SpreadChartCollection));
			}

			if ( serializedVersion > 6 )
			{
				AutoUpdateNotes2 = info.GetBoolean("autoUpdateNotes");
			}

			if ( serializedVersion > 6 )
			{
				AllowSort = info.GetBoolean("expandable");
			}
            // Transient state that is not serialized: the view list starts empty and no column is
            // marked as auto-sorted.
            spreadViews = new System.Collections.ArrayList();
            autoSortedColumn = -1;
 
			// Maps the restored operation mode onto the selection model. Normal, ReadOnly and
			// RowMode select by cell and leave the policy as read. SingleSelect uses Single policy
			// by row. MultiSelect and ExtendedSelect use MultiRange policy by row. Any other value
			// leaves the selection model as read.
			switch (this.CurrentOperationMode)
			{
				case FarPoint.Win.Spread.OperationMode.Normal:
					{
						this.selectionModel.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Cell;
					}
					break;
				case FarPoint.Win.Spread.OperationMode.ReadOnly:
					{
						this.selectionModel.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Cell;
					}
					break;

				case FarPoint.Win.Spread.OperationMode.RowMode:
					{
						this.selectionModel.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Cell;
					}
					break;
				case FarPoint.Win.Spread.OperationMode.SingleSelect:
					{
						this.selectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.Single;
						this.selectionModel.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
					}
					break;
				case FarPoint.Win.Spread.OperationMode.MultiSelect:
					{
						this.selectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
						this.selectionModel.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
					}
					break;
				case FarPoint.Win.Spread.OperationMode.ExtendedSelect:
					{
						this.selectionModel.SelectionPolicy = FarPoint.Win.Spread.Model.SelectionPolicy.MultiRange;
						this.selectionModel.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;
					}
					break;
			}

			// The table manager is created before any saved tables are read. The tables themselves
			// are only kept in savedTables.
			TableViewManager = new global::TableManager(this);

            // From version 12 on, a flag says whether a table array follows. The array is read
            // only when that flag is true.
            if (serializedVersion > 11)
            {
                bool containTables = info.GetBoolean("IsContainTables");
                if (containTables == true)
                {
                    savedTables = info.GetValue("TableViews", typeof(FarPoint.Win.Spread.Model.ITableRange[])) as FarPoint.Win.Spread.Model.ITableRange[];
                }
            }


            // Validation exists from version 15 on and only when the "saveValidation" flag is
            // true. Two formats are handled: the try reads the newer element-by-element XML, and
            // any exception there falls back to a count plus one XML string.
            if (serializedVersion >= 15)
            {
                    bool _saveValidation = info.GetBoolean("saveValidation");
                    if (_saveValidation == true)
                    {
                        {
                            string validations;
                            bool has_builtInDataValidation = false;
                            int has_limitedList = 0;
                            try
                            {
                                validations = null;
                                has_builtInDataValidation = info.GetBoolean("hasBuiltInDataValidation");
                                // The XML is read as a fragment. Reading stops at the first node
                                // not named "Validation", and each matching element is loaded into
                                // the worksheet's data validations.
                                if (has_builtInDataValidation)
                                {
                                    string data = info.GetString("BuiltInDataValidations");
                                    if (!string.IsNullOrEmpty(data))
                                    {
                                        var settings = new System.Xml.XmlReaderSettings
                                        {
                                            IgnoreComments = true,
                                            IgnoreWhitespace = true,
                                            CloseInput = true,
                                            ConformanceLevel = System.Xml.ConformanceLevel.Fragment
                                        };

#pragma warning disable CS0618 // Type or member is obsolete
                                        var manager = (DataValidationManager)Validations;
#pragma warning restore CS0618 // Type or member is obsolete

                                        using (var r = System.Xml.XmlReader.Create(new System.IO.StringReader(data), settings))
                                        {
                                            while (r.Read() && r.Name == "Validation")
                                            {
                                                GrapeCity.Spreadsheet.Win.DataValidationExtensions.ReadElements(r, worksheet.DataValidations);
                                            }
                                        }
                                    }

                                    // Marks the sheet as validating once the built-in validations
                                    // were read, even when the data string was empty.
                                    isValidating = true;
                                }
                            }
                            catch
                            {
                                // The fallback reads the older keys. A nonzero count counts as
                                // having built-in validation, and the whole XML string is parsed
                                // further down.
                                has_limitedList = info.GetInt32("builtInDatavalidation_count");
                                if (has_limitedList != 0)
                                    has_builtInDataValidation = true;
                                validations = info.GetString("BuiltInDataValidation");
                            }
                            // A data validation note is created once if any built-in validation
                            // was found.
                            if (has_builtInDataValidation && dataValidationNote == null)
                            {
                                dataValidationNote = new FarPoint.Win.Spread.DrawingSpace.DataValidationNote(this);
                            }

                            // Only the fallback path sets validations, because the try path sets
                            // it to null before reading, so this block runs only for the older
                            // format.
                            if (validations != null)
                            {
                                var settings = new System.Xml.XmlReaderSettings
                                {
                                    IgnoreComments = true,
                                    IgnoreWhitespace = true,
                                    CloseInput = true,
                                    ConformanceLevel = System.Xml.ConformanceLevel.Fragment
                                };

#pragma warning disable CS0618 // Type or member is obsolete
                                var manager = (DataValidationManager)Validations;
#pragma warning restore CS0618 // Type or member is obsolete

                                using (var r = System.Xml.XmlReader.Create(new System.IO.StringReader(validations), settings))
                                {
                                    if (r.Read())
                                    {
                                        GrapeCity.Spreadsheet.Win.DataValidationExtensions.ReadDataValidations(r, worksheet);
                                    }
                                }
                                isValidating = true;
                            }
                        }

                        // Cell validators are stored as count-indexed pairs. For example, with a
                        // count of 2, the keys read are cellValidators[0].Key,
                        // cellValidators[0].Value, cellValidators[1].Key and
                        // cellValidators[1].Value. Each key is an array, so the dictionary tells
                        // keys apart by reference.
                        this.savedValidators = new System.Collections.Generic.Dictionary<FarPoint.Win.Spread.Model.CellRange[], BaseDataValidator[]>();
                        {
                            int _cellValidators_count = (int)info.GetValue("cellValidators_count", typeof(int));
                            for (int i = 0; i < _cellValidators_count; i++)
                            {
                                FarPoint.Win.Spread.Model.CellRange[] key = (FarPoint.Win.Spread.Model.CellRange[])info.GetValue("cellValidators[" + i.ToString() + "].Key", typeof(FarPoint.Win.Spread.Model.CellRange[]));
                                BaseDataValidator[] value = (BaseDataValidator[])info.GetValue("cellValidators[" + i.ToString() + "].Value", typeof(BaseDataValidator[]));
                                savedValidators[key] = value;
                            }
                        }
                    }
            }


            // A non-empty view index map on either axis means rows or columns are shown in an
            // order that differs from the model order.
            if ((this.RowViewIndexes != null && !this.RowViewIndexes.IsEmpty) ||
                (this.ColumnViewIndexes != null && !this.ColumnViewIndexes.IsEmpty))
                hasCustomRowOrder = true;


            // The move context stack starts empty on every load.
            moveContextStack = new System.Collections.Generic.Stack<global::Quality>();
            // Formula parse suspension exists from version 16 on. The tab color exists from
            // version 18 on, and an empty color leaves the worksheet's tab color unchanged.
            if (this.serializedVersion >= 16)
            {
                this.SuspendParseFormula = info.GetBoolean("SuspendParseFormula");
                if (this.serializedVersion > 17)
                {
                    var tabColor = (Color)info.GetValue("TabColor", typeof(Color)); ;
                    if (!tabColor.IsEmpty)
                        worksheet.TabColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(tabColor);
                }
            }
            // Frozen line color and trailing stick-to-edge exist from version 19 on. As with the
            // tab color, an empty color is not applied.
            if (this.serializedVersion >= 19)
            {
                Color c = (Color)info.GetValue("FrozenLineColor", typeof(Color));
                if (!c.IsEmpty)
                    worksheet.Options.FrozenLineColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(c);
                this.FrozenTrailingStickToEdge = (RowCol)info.GetValue("FrozenTrailingStickToEdge", typeof(RowCol));
            }
            // Frozen line thickness is read only from version 20 on and is written straight to the
            // worksheet options.
            if (this.serializedVersion >= 20)
            {
                worksheet.Options.FrozenLineThickness = info.GetInt32("frozenLineThickness");
            }

		}
		#endregion
	}
}
