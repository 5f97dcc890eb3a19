/*
 * Resolves the effective style and display text of sheet cells, derives cell types and widths for
 * columns bound to a data source, and keeps per-column autosort and autofilter settings. Style
 * lookups always turn view row and column indexes into model indexes first. Table header rows, and
 * table total rows without a formula, have their linked cell type turned into a text cell type.
 * UpdateColumnLayout runs ApplyColumnAutoFormat on each column in its range, then sets
 * isModelsChanged, and later calls return early until ResetColumnsInitialized clears it. Autosort
 * state lives in two sparse stores (allowAutoSort, and columnIndexBackup for sort indicators), in
 * activeSpreadViewIndex as the last sorted column and in isActivationPending as its last
 * direction.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Drawing;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread 
{
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
        /// <summary>
        /// The flag bit that AutoSortFrozenRows tests and SetFrozenRowsAutoSort sets or clears in
        /// the worksheet's Behaviors, so the getter and the setter always work on the same bit.
        /// </summary>
        private const GrapeCity.Spreadsheet.Behaviors SortFrozenRowsBehavior = (GrapeCity.Spreadsheet.Behaviors)8;

        /// <summary>
        /// The alternating-row slot comes from the view row, not the model row: row 7 with
        /// AltRowCount 3 gives slot 1. inherit reaches only the worksheet and group style model
        /// branches.
        /// </summary>
        internal GrapeCity.Spreadsheet.StyleFormat GetCellStyleFormat(int row, int column, bool inherit = true)
        {
            int validRow, validColumn;
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            ValidateCellIndexes(modelRow, modelColumn, out validRow, out validColumn);

            GrapeCity.Spreadsheet.StyleFormat format;
            if (StyleModel is WorksheetStyleModel)
            {
                // A worksheet style model returns a format directly, with no StyleInfo round trip.
                format = ((WorksheetStyleModel)StyleModel).GetCompositeStyleFormat(modelRow, modelColumn, row % StyleModel.AltRowCount, inherit, false);
            }
            else if (StyleModel is GroupStyleModel)
            {
                // A group style model also needs the worksheet to build its composite.
                format = ((GroupStyleModel)StyleModel).GetCompositeStyleFormat(modelRow, modelColumn, row % StyleModel.AltRowCount, worksheet, inherit, false);
                IGroupFooterSupport footerSupport = dataModel as IGroupFooterSupport;
                // For a group footer row, the footer's own style for this column is merged into
                // the composite after it is built.
                if (footerSupport != null && footerSupport.IsGroupFooter(modelRow))
                {
                    GroupFooter footer = footerSupport.GetGroupFooter(modelRow);
                    StyleInfo footerStyle = footer.StyleManager.GetColumnStyle(modelColumn);
                    if (footerStyle != null)
                    {
                        GrapeCity.Spreadsheet.StyleFormat footerFormat = Worksheet.Workbook.ConvertToStyleFormatFromStyleInfo((GrapeCity.Spreadsheet.Win.BaseStyleInfo)footerStyle);
                        // The merge works by ref on format, so the returned value includes the
                        // footer column style.
                        GrapeCity.Spreadsheet.Styles.Composite(ref format, ref footerFormat);
                    }
                }
            }
            else
            {
                // Any other style model gives only a StyleInfo, which the workbook then converts
                // into a format.
                StyleInfo info = new StyleInfo();
                info = StyleModel.GetCompositeInfo(modelRow, modelColumn, row % StyleModel.AltRowCount, info);
                format = worksheet.Workbook.ConvertStyleInfoToStyleFormat(info);
            }

            // The table check runs only when the format links a cell type, and only when the sheet
            // has table ranges.
            if (StyleBridge.IsCellTypeLinked(ref format))
            {
                ICellType cellType = StyleBridge.GetCellType(ref format);
                if (tableRanges3.Count > 0)
                {
                    TableView table = GetTable(row, column);
                    if (table != null)
                    {
                        // && binds tighter than ||, so a visible header row matches whatever its
                        // formula, while a visible total row matches only when the cell has no
                        // formula. row is a view row compared to the table's indexes.
                        bool isHeaderOrTotal = table.HeaderRowVisible && table.HeaderRowIndex == row || table.TotalRowVisible && table.TotalRowIndex == row && string.IsNullOrEmpty(GetFormula(row, column));
                        if (isHeaderOrTotal)
                            StyleBridge.SetCellType(ref format, TableUtils.ConvertToTextCellType(cellType, isHeaderOrTotal));
                    }
                }
            }
            return format;
        }

        /// <summary>
        /// Applies the same header and total row conversion as GetCellStyleFormat, but to a
        /// StyleInfo. It returns the extended data cast with as, so the result is null when that
        /// data is not a CellStyleInfo.
        /// </summary>
        internal CellStyleInfo GetCellExtendData(int row, int column)
        {
            int validRow, validColumn;
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);
            ValidateCellIndexes(modelRow, modelColumn, out validRow, out validColumn);

            StyleInfo info = new StyleInfo(false);
            info = StyleModel.GetCompositeInfo(modelRow, modelColumn, row % StyleModel.AltRowCount, info);
            if (info.IsCellTypeSet())
            {
                ICellType cellType = info.CellType;
                if (tableRanges3.Count > 0)
                {
                    TableView table = GetTable(row, column);
                    if (table != null)
                    {
                        bool isHeaderOrTotal = table.HeaderRowVisible && table.HeaderRowIndex == row || table.TotalRowVisible && table.TotalRowIndex == row && string.IsNullOrEmpty(GetFormula(row, column));
                        if (isHeaderOrTotal)
                            info.CellType = TableUtils.ConvertToTextCellType(cellType, isHeaderOrTotal);
                    }
                }
            }
            return info.GetExtendData() as CellStyleInfo;
        }

        /// <summary>
        /// Returns the worksheet style model directly or through a group model's target. The result
        /// is null when a group model has no target or the model is of another kind.
        /// </summary>
        private WorksheetStyleModel GetWorksheetStyleModel()
        {
            if (styleModel is GroupStyleModel)
            {
                GroupStyleModel groupModel = styleModel as GroupStyleModel;
                if (!groupModel.IsTargetted())
                    return null;
                return groupModel.Target as WorksheetStyleModel;
            }
            return styleModel as WorksheetStyleModel;
        }

        /// <summary>
        /// A null value gives null. Otherwise the formatter taken from the cell's inherited
        /// composite format is used, falling back to ToString when the format has none.
        /// </summary>
        internal string FormatCellValue(int row, int column, object value)
        {
            if (value != null)
            {
                GrapeCity.Spreadsheet.StyleFormat format = GetCellStyleFormat(row, column, true);
                IFormatter formatter = StyleBridge.GetFormatter(ref format);
                if (formatter == null)
                    return value.ToString();
                return formatter.Format(value);
            }
            return null;
        }

        /// <summary>
        /// Writes direct style at the model position mapped from the view position. With no style
        /// model, nothing happens.
        /// </summary>
        public virtual void SetStyleInfo(int row, int column, StyleInfo info)
        {
            int modelRow = GetModelRowFromViewRow(row);
            int modelColumn = GetModelColumnFromViewColumn(column);

            if (StyleModel != null)
                StyleModel.SetDirectInfo(modelRow, modelColumn, info);
        }
		
		/// <summary>
		/// Reports isModelsChanged. UpdateColumnLayout sets it and then returns early while it is
		/// true, so ResetColumnsInitialized must run before columns can be laid out again.
		/// </summary>
		internal bool ColumnsInitialized {
			get { return isModelsChanged; }
		}
		
		internal void ResetColumnsInitialized() {
            isModelsChanged = false;
		}
		
		/// <summary>
		/// Lays out every column in one pass. A sheet with no columns is skipped.
		/// </summary>
		internal void InitializeColumnsLayout() {
			int colCount = this.ColumnCount;
			if (colCount > 0)
			    UpdateColumnLayout(0, colCount);
				
		}
		
		/// <summary>
		/// Returns early while initializing or freezing, after a previous layout, or when the root
		/// sheet has no views. Layout is computed only once the sheet is shown and settled.
		/// </summary>
		internal void UpdateColumnLayout(int i, int count) {
			
		    SheetView baseSheet = GetRootSheet();
		    
			if (isInitializing || isModelsChanged || baseSheet.SpreadViews.Count == 0
			    || isFreezing) return;

			// A negative start means every column: (-1, 5) on a 12-column sheet becomes start 0,
			// count 12, so the count passed in is ignored.
			if (i < 0) 
			{
				i =0;
				count = this.ColumnCount;
			}

			StyleInfo info = new StyleInfo();

			// find column widths needed for all new columns added
			if (dataModel is IDataSourceSupport) {
    			int j;
                object dataSource = DataSource;
    			int end = i+count;
	    		// Each view column is mapped to its model column before formatting: start 2 with
	    		// count 3 formats view columns 2, 3 and 4.
	    		for (j = i; j < end; j++)
		    		ApplyColumnAutoFormat(GetModelColumnFromViewColumn(j));

                // The row header width pass needs a data source, at least one view and autosizing
                // of data columns turned on.
                if ( dataSource != null
                  && baseSheet.SpreadViews.Count > 0
                  && this.dataAutoSizeColumns)
                {
                    Image image = null, imageLeaf = null;
                    // With child relations, the minus and plus bitmaps, scaled by ScaleDimensionX
                    // divided by zoom, are included in the row header measurement.
                    if (ChildRelationCount > 0)
                    {
                        float zoomFactor = worksheet.ZoomFactor;
                        image = SpreadView.minusBitmaps.GetBitmap(ScaleDimensionX / zoomFactor);
                        imageLeaf = SpreadView.plusBitmaps.GetBitmap(ScaleDimensionX / zoomFactor);
                    }
                    RalraNo spread = ((SpreadView)baseSheet.SpreadViews[0]).Owner;
                    Graphics g = spread.CreateGraphics();

                    Appearance app = new Appearance();
                    int width = GetAxisSizeOrDefault(-1, spread.ActiveSkin.DefaultRowHeaderColumnWidth);

                    int rowCountSave = this.RowCount;

                    Size size = new Size(100, 100);

                    j = -1;
                    // Column -1 is the row header column, and the last row's header cell supplies
                    // the style and renderer. With no rows this asks for row -1, but the measuring
                    // branch below is skipped because it needs rowCountSave > 0.
                    this.rowHeaderStyleModel.GetCompositeInfo(rowCountSave - 1, j, (rowCountSave - 1) % this.rowHeaderStyleModel.AltRowCount, info);
                    IRenderer renderer = info.Renderer;
                    if (renderer == null)
                        renderer = spread.ActiveSkin.RowHeaderRenderer;

					// Only renderers of type ColumnHeaderRenderer are measured. Others leave the
					// row header width unchanged.
					if (renderer != null 
						&& renderer is ColumnHeaderRenderer
                        && rowCountSave > 0)
                    {
                        info.GetAppearance(app);
                        if (app.Font == null)
                            app.Font = ((SpreadView)baseSheet.SpreadViews[0]).Owner.Font;

                        // Measures the last row's label with both bitmaps, starting from a 100 by
                        // 100 size.
                        size = FpButton.GetPreferredSize(
                            g,
                            size,
                            app.Font,
                            this.GetRowLabel(rowCountSave - 1, j),
                            null,
                            ButtonTextAlign.TextLeftPictureRight,
                            false,
                            0,
                            imageLeaf,
                            image);

                        // Adds 6 pixels of padding, so a measured width of 34 sets the row header
                        // column to 40.
                        this.RowHeaderColumnAxisModel.SetSize(j, size.Width + 6);
                    }

                    // dispose these two because we dont need them anymore
                    if (image != null)
                        image.Dispose();
                    if (imageLeaf != null)
                        imageLeaf.Dispose();
                }
                // Set whether or not the autosize pass ran, so later calls return early until
                // reset.
                isModelsChanged = true;
			}
		}

        /// <summary>
        /// With flattened styles, the cell type is applied through Column.ApplyCellTypeToRange over
        /// the single column i..i. Otherwise the column's direct style at row -1 is read, its cell
        /// type replaced and the style written back, keeping the column's other direct settings. A
        /// null ct clears the column's own cell type.
        /// </summary>
        void ApplyColumnCellType(ICellType ct, int i, bool flattenStyle, StyleInfo info)
		{
            if (flattenStyle)
				Column.ApplyCellTypeToRange(this.Worksheet, this.StyleModel, false, ct, i, i);
			else
            {
				// The shared info is reset first, so values left from an earlier use are not
				// written back into the column style.
				info.Reset();
                styleModel.GetDirectInfo(-1, i, info);
				info.CellType = ct;
                styleModel.SetDirectInfo(-1, i, info);
            }
		}


		/// <summary>
		/// Sets the cell type and width of one model column from the data type of the field it is
		/// bound to, then raises DataColumnConfigure once per distinct owner.
		/// </summary>
		void ApplyColumnAutoFormat(int col)
		{
            SheetView baseSheet = GetRootSheet();
            RalraNo spread = GetFirstOwner();
            // With an owner, styles are flattened unless its Style legacy behavior bit is set.
            // Without one, the workbook's IsFlattenStyles decides, and the result is false when
            // there is no worksheet or workbook.
            bool flattenStyle = spread != null ? (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0 : this.worksheet != null && this.worksheet.Workbook != null ? ((GrapeCity.Spreadsheet.Workbook)this.worksheet.Workbook).Styles.IsFlattenStyles : false;

			int viewCol = GetViewColumnFromModelColumn(col);
			IDataSourceSupport ds = dataModel as IDataSourceSupport;
            // Defaults to string, so a column whose type cannot be found is treated as text for
            // both the cell type and the width sample.
            Type type = typeof(string);

			if (ds == null)
				return;

			int dataCol = ds.GetDataColumnFromModelColumn(col);

			// A model column with no data column (-1) is left unchanged and raises no event.
			if (dataCol == -1)
				return;

			DataView dataView = ds.GetDataView(false);
					
			// The type comes from the first source that applies: the default data model's own
			// column type, then the DataView table column, then the item type's property at the
			// same index.
			if (dataModel is DefaultSheetDataModel)
 				type = ((DefaultSheetDataModel)dataModel).GetDataColumnType(col);
			else if (dataView != null) 
			{
				DataColumn dataColumn = dataView.Table.Columns[dataCol];
				type = dataColumn.DataType;
			}
			else if (dataModel is IItemTypeSupport)
			{
				Type itemType = ((IItemTypeSupport)dataModel).ItemType;
				if (itemType != null)
				{                
					PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(itemType);

					// An index outside the item type's property list keeps the string default.
					if (properties != null && 0 <= dataCol && dataCol < properties.Count)
					{
						type = properties[dataCol].PropertyType;
					}
				}
			}        
			
                        
			StyleInfo info = new StyleInfo();

			Graphics g = null;
			ICellType ct;

			//autolayout related
			int width;
			Appearance app = new Appearance();

			bool restoreScaleDimensionX = false;
			// Measures the autofilter header row, or else the last header row: with 3 header rows
			// and an index of -1, row 2 is used.
			int colHeaderAutoTextIndex = ColumnHeaderAutoFilterIndex;
			if (colHeaderAutoTextIndex == -1)
				colHeaderAutoTextIndex = columnHeaderModel.RowCount - 1;

			// UpdateColumnLayout reaches here only when the root sheet has a view, so
			// SpreadViews[0] is available. The Graphics is disposed at the end of the method.
			if (dataAutoSizeColumns)
				g = ((SpreadView)baseSheet.SpreadViews[0]).Owner.CreateGraphics();

			// For an unbound column, the width goes back to the default and the auto cell type is
			// cleared.
			if (!ds.IsColumnBound(col))
            {
				if (dataAutoSizeColumns)
					this.rowAxisModel2.ResetProperty(col, SheetAxisProperty.Size);

                if (dataAutoCellTypes)
                {
                    ApplyColumnCellType(null, col, flattenStyle, info);
                }
            }
            else
            {
                // determine cell type
			    if (dataAutoCellTypes)
			    {
				    // Maps the data type to a cell type. Bool becomes a check box, DateTime a
				    // date-time cell and string a text cell.
				    if (type == typeof(bool))
				    {				
                        ct = new CheckBoxCellType();
                        ApplyColumnCellType(ct, col, flattenStyle, info);
				    }
				    else if (type == typeof(DateTime))
				    {
                        ct = new DateTimeCellType();
                        ApplyColumnCellType(ct, col, flattenStyle, info);
				    }
				    else if (type == typeof(decimal) || type == typeof(double) || type == typeof(float))
				    {
                        // Floating-point types are limited to the cell type's safe range rather
                        // than the range of the .NET type.
                        ct = new NumberCellType();
                        ((NumberCellType)ct).MaximumValue = NumberCellType.MaxSafeValue;
                        ((NumberCellType)ct).MinimumValue = NumberCellType.MinSafeValue;
                        ApplyColumnCellType(ct, col, flattenStyle, info);

				    }
				    else if (type == typeof(Int16) || type == typeof(Int32) || type == typeof(Int64) || type == typeof(UInt16) || type == typeof(UInt32) || type == typeof(UInt64))
				    {
                        // Integer types get their type's bounds, with 0 as the minimum for
                        // unsigned types. Int64 and UInt64 use the safe maximum instead of their
                        // full range.
                        ct = new NumberCellType();

                        if (type == typeof(Int16))
                        {
                            ((NumberCellType)ct).MaximumValue = Int16.MaxValue;
                            ((NumberCellType)ct).MinimumValue = Int16.MinValue;
                        }
                        else if (type == typeof(Int32))
                        {
                            ((NumberCellType)ct).MaximumValue = Int32.MaxValue;
                            ((NumberCellType)ct).MinimumValue = Int32.MinValue;
                        }
                        else if (type == typeof(Int64))
                        {
                            ((NumberCellType)ct).MaximumValue = NumberCellType.MaxSafeValue;
                            ((NumberCellType)ct).MinimumValue = NumberCellType.MinSafeValue;
                        }
                        else if (type == typeof(UInt16))
                        {
                            ((NumberCellType)ct).MaximumValue = UInt16.MaxValue;
                            ((NumberCellType)ct).MinimumValue = 0.0;
                        }
                        else if (type == typeof(UInt32))
                        {
                            ((NumberCellType)ct).MaximumValue = UInt32.MaxValue;
                            ((NumberCellType)ct).MinimumValue = 0.0;
                        }
                        else if (type == typeof(UInt64))
                        {
                            ((NumberCellType)ct).MaximumValue = NumberCellType.MaxSafeValue;
                            ((NumberCellType)ct).MinimumValue = 0.0;
                        }
                        ((NumberCellType)ct).DecimalPlaces = 0;
                        ((NumberCellType)ct).LeadingZero = LeadingZero.Yes;
                        ApplyColumnCellType(ct, col, flattenStyle, info);
				    }
				    else if (type == typeof(String))
				    {
                        ct = new TextCellType();
                        ApplyColumnCellType(ct, col, flattenStyle, info);
				    }
				    else
				    {
                        // For any other type, the sheet-wide default cell type at (-1, -1) is
                        // checked. If it is already General, null clears the column's own type so
                        // it inherits; otherwise an explicit General cell type is set.
                        styleModel.GetCompositeInfo(-1, -1, -1, info);
                        if (info.CellType is GeneralCellType)
                            ct = null;
                        else
                            ct = new GeneralCellType();
                        ApplyColumnCellType(ct, col, flattenStyle, info);
				    }
			    }

			    // AutoLayout Column 
			    if (dataAutoSizeColumns && 0 < baseSheet.SpreadViews.Count)
			    {
                    // The final width is the larger of the header label width and a sample-value
                    // width, each measured with the sheet scale divided by zoom.
                    float oldZoomFactor = this.worksheet.ZoomFactor;
                    int defaultColumnSize = this.rowAxisModel2.GetSize(-1);
                    // Measures within the default column width and the header row's height, or a
                    // height of 0 when that header row is hidden.
                    Size size = new Size(defaultColumnSize, this.columnAxisModel.GetVisible(colHeaderAutoTextIndex) ? this.columnAxisModel.GetSize(colHeaderAutoTextIndex) : 0);
				    columnHeaderStyleModel.GetCompositeInfo(colHeaderAutoTextIndex, col, colHeaderAutoTextIndex % this.columnHeaderStyleModel.AltRowCount, info);
                    // The header contributes a width only when column headers are visible and the
                    // header cell has a renderer. Otherwise width starts at 0.
                    if (ColumnHeaderVisible && info.Renderer != null)
				    {
					    info.GetAppearance(app);

					    if (app.Font == null)
					    {
						    if (baseSheet.SpreadViews.Count > 0)
						    {
							    app.ScaleDimensionX = ((SpreadView)baseSheet.SpreadViews[0]).Owner.ScaleFactor;
							    app.Font = ((SpreadView)baseSheet.SpreadViews[0]).Owner.Font;
						    }
						    else
						    {
                                app.ScaleDimensionX = this.ScaleDimensionX / oldZoomFactor;
                                app.Font = System.Windows.Forms.Control.DefaultFont;
						    }
					    }
					    // Whatever was set above, ScaleDimensionX ends as the sheet scale divided
					    // by zoom: a scale of 1.5 at zoom 1.5 gives 1.0.
					    app.ScaleDimensionX = ScaleDimensionX / oldZoomFactor;

					    // When the scale differs from the zoom factor (for example, scale 2 at
					    // zoom 1), fonts are scaled for DPI before measuring and reset afterward.
					    restoreScaleDimensionX = app.ScaleDimensionX != oldZoomFactor;
					    if (restoreScaleDimensionX) app.ApplyDpiScaling();
					    // A word-wrapping ColumnHeaderRenderer adds 0, leaving the width to the
					    // data sample. ColumnHeaderRenderer measures the column label, while other
					    // renderers measure the raw header value.
					    if (!(info.Renderer is ColumnHeaderRenderer) || !((ColumnHeaderRenderer)info.Renderer).WordWrap) 
					    {
						    width = info.Renderer.GetPreferredSize(g, size, app, 
							    info.Renderer is ColumnHeaderRenderer ? 
								    this.GetColumnLabel(colHeaderAutoTextIndex, viewCol) : 
								    this.GetColumnHeaderValue<object>(colHeaderAutoTextIndex, viewCol), 
							    1.0f
							    ).Width;
					    }
					    else 
						    width = 0;
					    if (restoreScaleDimensionX) app.ResetFonts();
				    }
				    else
					    width = 0;
                    
                    // The data sample is measured against the default row height.
                    size = new Size(defaultColumnSize, this.rowAxisModel.GetSize(-1));

                    this.styleModel.GetCompositeInfo(-1, col, -1, info);
                    // Only visible columns, or columns whose stored width is 0, are resized. A
                    // hidden column with a nonzero width keeps it.
                    if (this.rowAxisModel2.GetVisible(col) || this.rowAxisModel2.GetSize(col) == 0)
				    {
                        if (info.Renderer != null)
					    {
						    info.GetAppearance(app);

						    if (app.Font == null)
						    {
							    if (baseSheet.SpreadViews.Count > 0)
							    {
								    app.ScaleDimensionX = ((SpreadView)baseSheet.SpreadViews[0]).Owner.ScaleFactor;
								    app.Font = ((SpreadView)baseSheet.SpreadViews[0]).Owner.Font;
							    }
							    else
							    {
                                    app.ScaleDimensionX = this.ScaleDimensionX / oldZoomFactor;
								    app.Font = System.Windows.Forms.Control.DefaultFont;
							    }
						    } 
						    else
						        app.ScaleDimensionX = ScaleDimensionX / oldZoomFactor;

						    restoreScaleDimensionX = app.ScaleDimensionX != oldZoomFactor;
						    if (restoreScaleDimensionX) app.ApplyDpiScaling();
						    // Each type measures a wide sample value plus 6 pixels of padding. The
						    // decimal sample is -9999999.99, and Int16 measures -32768.
						    if (type == typeof(DateTime)) {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, new DateTime(1993,2,22,22,22,22), 1.0f).Width);
						    }
						    else if (type == typeof(String))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, "ssssssssssssssssssss", 1.0f).Width);					
					
						    }
						    else if (type == typeof(Decimal))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, new Decimal(999999999, 0, 0, true, (byte)2), 1.0f).Width);
						    }
						    else if (type == typeof(Double))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, -9.99999999E+06, 1.0f).Width);
						    }
						    else if (type == typeof(Single))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, -9.99999999E+06, 1.0f).Width);
						    }
						    else if (type == typeof(Int16))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, Int16.MinValue, 1.0f).Width);
						    }
						    else if (type == typeof(UInt16))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, UInt16.MaxValue, 1.0f).Width);
						    }
						    else if (type == typeof(Int32) || type == typeof(Int64))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, Int32.MinValue, 1.0f).Width);
						    }
						    else if (type == typeof(UInt32) || type == typeof(UInt64))
						    {
							    width = Math.Max(width, 6+info.Renderer.GetPreferredSize(g, size, app, Int32.MaxValue, 1.0f).Width);
						    }
						    else
						    {
							    // Types with no sample get a width of at least 60.
							    width = Math.Max(width, 60);
						    }
						    if (restoreScaleDimensionX) app.ResetFonts();

                            // The width is stored only when the data cell has a renderer.
                            // Otherwise the measured header width is not applied.
                            this.rowAxisModel2.SetSize(col, width);                                                                      
					    }
				    }
			    }
            }

			// make byte array columns locked so it's not editable
			if (type == typeof(byte[])) 
			{
				info.Reset();
                styleModel.GetDirectInfo(-1, col, info);
				info.Locked = true;
                styleModel.SetDirectInfo(-1, col, info);
			}
            
            // Each distinct owner gets one DataColumnConfigure event with the view column. For
            // WorksheetDataModel sheets the event fires only while actionShouldFireCellChange is
            // set.
            ArrayList list = new ArrayList();
            foreach(SpreadView v in SpreadViews)
                if (v.Owner != null && !list.Contains(v.Owner)) 
				{
					if (worksheet.actionShouldFireCellChange || !(dataModel is WorksheetDataModel))
						v.Owner.RaiseDataColumnConfigure(this, viewCol);

                    list.Add(v.Owner);
                }

			if (g != null) g.Dispose();
		}

		/// <summary>
		/// Returns the sheet's own view list, which the methods here iterate.
		/// </summary>
		internal ArrayList SpreadViews {
			get { return this.spreadViews; }
		}

		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList AllowAutoSortIndexes 
		{ 
			get 
			{
				// NextChangedPosition advances i to the next set position and returns its value,
				// with i = -1 ending the walk. True at 1 and 4 and false at 2 gives [1, 4].
				ArrayList list = new ArrayList();
				int i = -1;
				object value = this.allowAutoSort.NextChangedPosition(ref i);
				while (i > -1)
				{
					if (value is bool && (bool)value == true)
						list.Add(i);
					value = this.allowAutoSort.NextChangedPosition(ref i);
				}
				return list;
			} 
		}

		[Browsable(false),EditorBrowsable(EditorBrowsableState.Never)]
		public ArrayList ShowIndicatorIndexes 
		{ 
			get 
			{
				// Same walk over columnIndexBackup, which holds the per-column show-indicator
				// flags that GetColumnShowSortIndicator reads.
				ArrayList list = new ArrayList();
				int i = -1;
				object value = this.columnIndexBackup.NextChangedPosition(ref i);
				while (i > -1)
				{
					if (value is bool && (bool)value == true)
						list.Add(i);
					value = this.columnIndexBackup.NextChangedPosition(ref i);
				}
				return list;
			} 
		}
		
		/// <summary>
		/// Gets or sets which columns the spread will autosort when it sorts.
		/// This is only a property so that it can serialized.
		/// </summary>
		[Browsable(false), Description("")]
		public SaveAutoSortColumns AutoSortColumns
		{
			get 
			{ 
				// Wraps both stores, the allow-autosort flags and the show-indicator flags, for
				// serialization, and gives null when there is no allow-autosort store.
				if (this.allowAutoSort != null)
					return new SaveAutoSortColumns(this.allowAutoSort, this.columnIndexBackup);
				else
					return null;
			}
			set 
			{
				// Adopts both stores from the value and sizes them to the current column count.
				this.allowAutoSort = value.AllowAutoSortStore;
				this.columnIndexBackup = value.ShowIndicatorStore;
				this.allowAutoSort.ArrayLength = this.columnIndexBackup.ArrayLength = this.ColumnCount;
			}
		}


		internal bool ShouldSerializeAutoSortColumns()
		{
			// Nothing is serialized unless isRowDirty is set. After that, a header autosort index,
			// or any non-default column flag, is enough.
			if (!isRowDirty)
				return false;
			
			// if column header is sorted then serialize
            if (ColumnHeaderAutoSortIndex != -1)
				return true;
            
            return InternalShouldSerializeAutoSortColumns();
        }

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]        
        public bool InternalShouldSerializeAutoSortColumns()
        {
			// if a column within the sheet view is sorted then serialize
			if (this.allowAutoSort != null)
			{
				int i = -1;
				object value = this.allowAutoSort.NextChangedPosition(ref i);
				while (i > -1)
				{
					if (value is bool && (bool)value == true)
						return true;
					value = this.allowAutoSort.NextChangedPosition(ref i);
				}

				i = -1;
				value = this.columnIndexBackup.NextChangedPosition(ref i);
				while (i > -1)
				{
					if (value is bool && (bool)value == false)
						return true;
					value = this.columnIndexBackup.NextChangedPosition(ref i);
				}
			}
			return false;
        }

		/// <summary>
		/// Gets which column is currently autosorted. This property is used to serialize autosorted columns.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("SheetView.ColumnAutoSorted")]
		public int ColumnAutoSorted 
		{ 
			// Returns activeSpreadViewIndex, the column last sorted through AutoSortColumn(int,
			// bool, bool).
			get { return activeSpreadViewIndex; }
		}
		
		[Browsable(false), DefaultValue(-1), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), FpDescription("SheetView.ColumnHeaderAutoSortIndex")]
		public int ColumnHeaderAutoSortIndex 
		{ 
			get
			{
				// When the axis model supports autosort indexes, its value at -1 takes priority
				// over the field.
				if (rowAxisModel2 is IAutoSortIndexSupport)
				{
					 return ((IAutoSortIndexSupport)rowAxisModel2).GetAutoSortIndex( -1 ) ;
				}
				else
					return autoSortIndex; 
			}
			set 
			{
				// Values outside -1..RowCount-1 of the column header are silently ignored: with 2
				// header rows, 2 is rejected. The field is stored either way, but the
				// property-changed event fires only when the axis model lacks that support.
				if (columnHeaderModel != null && 
					(-1 <= value && value < columnHeaderModel.RowCount))
				{
					autoSortIndex = value;
					UpdatePropArray("ColumnHeaderAutoSortIndex", ColumnHeaderAutoSortIndex);
                    if (rowAxisModel2 is IAutoSortIndexSupport )
                    {
                        ((IAutoSortIndexSupport)rowAxisModel2).SetAutoSortIndex( -1 , value ) ;
                    }
                    else
                        FirePropertyChanged("ColumnHeaderAutoSortIndex");
                }                    
			}
		}

		/// <summary>
		/// Will autosort the selected column in the direction it was last autosorted. If no autosort has ever been performed
		/// then the column will be sorted ascending. If AutoSortColumnHeader is not set or AllowAutoSortIndexes is set to false
		/// for the column this will do nothing.
		/// </summary>
		/// <param name="column">specify which column to autosort. If no autosort has been performed this will sort ascending otherwise it will alternate. if autosort has been performed this will sort in the last sorted direction</param>
		public void AutoSortColumn(int column)
		{	
			// Out-of-range columns, or a missing indicator store, do nothing.
			if (this.columnIndexBackup != null && 0 <= column && column < ColumnCount) 
            {			
				// if not autosorted then we sort ascending
				// if sorted then we toggle desending or ascending
				if (activeSpreadViewIndex != column) {
					isActivationPending = true;
				} else {
					isActivationPending = !isActivationPending;
				}

				object value = this.columnIndexBackup[column];
				// An unset indicator flag counts as shown.
				bool showIndicator = true;
				if (value is bool)
					showIndicator = (bool) value;
				this.AutoSortColumn(column, isActivationPending, showIndicator);
			}
		}

		/// <summary>
		/// autosort the column with specified search algorithm. If AutoSortColumnHeader is not set or AllowAutoSortIndexes
		/// is set to false for the column this will do nothing.  This will use the last shown sort indicator.
		/// </summary>
		/// <param name="column">specify which column to autosort.</param>
		/// <param name="ascending">specify sort to be ascending</param>
		public void AutoSortColumn(int column, bool ascending)
		{
			// Uses the given direction without storing it in isActivationPending, so a later
			// one-argument call on the same column flips the earlier stored direction, not this
			// one.
			if (this.columnIndexBackup != null && 0 <= column && column < ColumnCount) 
			{
				bool showIndicator = true;
				object value = this.columnIndexBackup[column];
				if (value is bool)
					showIndicator = (bool) value;
				this.AutoSortColumn(column, ascending, showIndicator);
			}
		}

		/// <summary>
		///  Indicates whether frozen rows are sorted.
		/// </summary>
		[Category("Behavior"), FpDescription("SheetView.AutoSortFrozenRows"), DefaultValue(true)]
		public bool AutoSortFrozenRows
		{
			get 
			{
				// True when the frozen-rows sort bit is set in the worksheet's Behaviors.
				return (((GrapeCity.Spreadsheet.Worksheet)worksheet).Behaviors & SortFrozenRowsBehavior) != 0;
			}
			set
			{
				// Only an actual change updates the bit and re-sorts the last sorted column in its
				// stored direction.
				if (AutoSortFrozenRows != value)
				{
					SetFrozenRowsAutoSort(value, true);
				}
			}
		}

		/// <summary>
		/// Sets or clears the bit. When autoSortColumn is true, the last sorted column is sorted
		/// again. If none has been sorted (-1), the three-argument overload ignores the call as out
		/// of range.
		/// </summary>
		internal void SetFrozenRowsAutoSort(bool v, bool autoSortColumn)
		{
			if (v)
				((GrapeCity.Spreadsheet.Worksheet)worksheet).Behaviors |= SortFrozenRowsBehavior;
			else
				((GrapeCity.Spreadsheet.Worksheet)worksheet).Behaviors &= ~SortFrozenRowsBehavior;
            
            if (autoSortColumn)
                AutoSortColumn(activeSpreadViewIndex, this.isActivationPending);
        }

		/// <summary>
		///  Indicates whether trailing frozen rows in ModelData are sorted.
		///  In design time, trailing frozen rows are sorted if true, or trailing frozen rows are not sorted if false.
		///  In run time, trailing frozen rows are sorted if both this property and RalraNo.TrailingFrozenRowsCount are nonzero.
		/// </summary>
		[Category("Behavior"), FpDescription("SheetView.AutoSortTrailingFrozenRows"), DefaultValue(true)]
		public bool AutoSortTrailingFrozenRows
		{
			// Backed by allowFilter, the same field that AutoSortColumn reads for trailing frozen
			// rows. A change re-sorts the last sorted column.
			get { return this.allowFilter; }
			set
			{
				if (this.allowFilter != value)
				{
					this.allowFilter = value;
					AutoSortColumn(activeSpreadViewIndex, this.isActivationPending);
				}
			}
		}
		
		/// <summary>
		/// autosort the column with the specified search algorithm and display the specified sort indicator
		/// </summary>
		/// <param name="column">the column to autosort</param>
		/// <param name="ascending">ascending or descending sort</param>
		/// <param name="showIndicator">show the sort indicator if a sort is performed otherwise show no sort indicator</param>
		public void AutoSortColumn(int column, bool ascending, bool showIndicator) 
		{
			// Out-of-range columns are ignored without an exception. Both frozen-row flags start
			// from the properties and may be changed by handlers through ref.
			if (0 <= column && column < ColumnCount)
			{
				bool autoSortFromTopFrozenRows = false;
				bool autoSortFromBottomFrozenRows = false;
				autoSortFromTopFrozenRows = AutoSortFrozenRows;
				autoSortFromBottomFrozenRows = this.allowFilter;

				ArrayList ownersList = new ArrayList();
                // A view that is showing a modeless form stops the whole sort before anything
                // changes. Each distinct owner is asked once, and a true return from its
                // AutoSortingColumn cancels, even after earlier owners have been notified.
                foreach(SpreadView v in SpreadViews) 
				{
				    if (v.IsModelessFormShowing)
					    return;
                    if (v.Owner != null && !ownersList.Contains( v.Owner )) 
					{
                        if (v.Owner.RaiseAutoSortingColumn(this, column, ascending, showIndicator, ref autoSortFromTopFrozenRows, ref autoSortFromBottomFrozenRows))
                           return;
                        ownersList.Add(v.Owner);
                    }
				}

				// An unset indicator flag for the previous column counts as shown.
				bool autoSortColumn = true;
				object val = null;
				if (activeSpreadViewIndex != -1 ) val = this.columnIndexBackup[activeSpreadViewIndex];
				if (val is bool)
					autoSortColumn = (bool) val;
				// Grouped as (previous column exists, shows its indicator and differs from this
				// one) or (same column sorted again with an indicator). In either case, the old
				// indicator is cleared before sorting.
				if ((activeSpreadViewIndex != -1) && autoSortColumn && (activeSpreadViewIndex != column) || ((activeSpreadViewIndex == column) && showIndicator))
				{
					SetColumnSortIndicator(activeSpreadViewIndex, SortIndicator.None);
				}

                SortRowsCore(column, ascending, showIndicator, null, autoSortFromTopFrozenRows, autoSortFromBottomFrozenRows, false, true);

				// Recorded after the sort even when no indicator is shown, so the one-argument
				// overload toggles direction from this column.
				activeSpreadViewIndex = column;
				
				// AutoSortedColumn is raised only on owners that already passed the
				// AutoSortingColumn check.
				foreach (RalraNo spread in ownersList)
					spread.RaiseAutoSortedColumn(this, column, ascending, showIndicator);
			}

		}

		/// <summary>
		/// Returns if the column will autosort when autosort is called the column will be eligible for sorting.
		/// </summary>
		/// <param name="column">the column to set as Sortable or not</param>
		public bool GetColumnAllowAutoSort(int column)
		{
			if (this.allowAutoSort != null && 0 <= column && column < ColumnCount && column < this.allowAutoSort.ArrayLength)
			{
				object val = this.allowAutoSort[column];
				if (val is bool)
					return (bool) val;

			}
			return false;
		}
		/// <summary>
		/// Allow autofilter on a speced column. Pass -1 to affect all columns, include headers
		/// </summary>
		/// <param name="column">to be autofiltered</param>
		/// <param name="allowFilter">allow column to be autofiltered</param>
		public void SetColumnAllowFilter(int column, bool allowFilter)
		{
			SetColumnFilterAllowed(column, allowFilter, false);
		}

        /// <summary>
        /// An in-range column sets one filter column, -1 covers every column and any other value is
        /// ignored.
        /// </summary>
        internal void SetColumnFilterAllowed(int column, bool allowFilter, bool fDefaultRowFilter)
        {
			if(0 <= column && column < ColumnCount)
				SetRowFilterColumn(column, allowFilter, fDefaultRowFilter);
			else if(column == -1)
				SetColumnRangeFilterAllowed(-1,-1,allowFilter, fDefaultRowFilter);
		}

        /// <summary>
        /// Turning a filter on creates a HideRowFilter the first time it is needed. Turning it off
        /// does nothing without a filter; otherwise the column is removed and every view refreshes
        /// that column's editor.
        /// </summary>
        void SetRowFilterColumn(int column, bool allowFilter, bool fDefaultRowFilter)
        {
            if (allowFilter)
			{
                if (this.rowFilter == null)
                {
                    this.rowFilter = new HideRowFilter(this);
                    this.rowFilter.SheetView = this;
                }
				rowFilter.AddColumn(column);
			}
			else
			{
				// turn off filter
				if (rowFilter != null)
				{
					if (this.rowFilter is DefaultRowFilter)
					{
						((DefaultRowFilter)this.rowFilter).RemoveColumn(column, fDefaultRowFilter);
                    }
                    else
                    {
                        rowFilter.RemoveColumn(column);
                    }

					foreach (SpreadView v in SpreadViews)
						v.RefreshSheetEditor(this, column);
				}
			}
        }

		/// <summary>
		/// Allow autofilter on specified columns. Pass -1 for column to affect all columns. If column is not -1 then include headers.
		/// </summary>
		/// <param name="column">the first column in which to set the autofilter</param>
		/// <param name="count">the number of columns after column in which to turn on the autofilter</param>
		/// <param name="allowFilter">allow column(s) to be autofiltered</param>
		public void SetColumnAllowFilter(int column, int count, bool allowFilter)
		{
			SetColumnRangeFilterAllowed(column, count, allowFilter, false);
		}

		internal void SetColumnRangeFilterAllowed(int column, int count, bool allowFilter, bool fDefaultRowFilter)
		{
			
			int colCount = ColumnCount;
			// -1 covers every column and its count is ignored; other negative values throw.
			if (column == -1) {
				column = 0;
				count = ColumnCount;
			} 
			else if (column < 0)
				throw new System.ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex7"), column, (colCount - 1).ToString()));

            // Every column in the range is handled with the default-row-filter flag set, whatever
            // the caller passed.
            fDefaultRowFilter = true;

			// The range is clipped to the sheet: column 8 with count 5 on 10 columns touches only
			// 8 and 9.
			for (int i = column; i < (column + count) && i < colCount; i++) {
                this.SetRowFilterColumn(i, allowFilter, fDefaultRowFilter);
			}
		}

		/// <summary>
		/// Allow autosort on a speced column
		/// </summary>
		/// <param name="column">to be autosorted</param>
		/// <param name="allowAutoSort">allow column to be autosorted</param>
		public void SetColumnAllowAutoSort(int column, bool allowAutoSort)
		{
			SetColumnAutoSortAllowed(column, allowAutoSort, false);
		}
		/// <summary>
		/// An in-range column sets one flag, -1 covers every column and any other value is ignored.
		/// </summary>
		internal void SetColumnAutoSortAllowed(int column, bool allow, bool speedOperations)
		{
			if(0 <= column && column < ColumnCount)
				SetColumnAutoSortFlag(column, allow);
			else if(column == -1)
				SetColumnRangeAutoSortAllowed(-1,-1,allow, speedOperations);
		}
		
		void SetColumnAutoSortFlag(int column, bool allow)
		{
			// An unset flag counts as false. A cell-changed event for header row -1 fires only
			// when the value actually changes.
			object oldValue = this.allowAutoSort[column];
			bool old = oldValue != null ? (bool)oldValue : false;
			this.allowAutoSort[column] = allow;
  			if (old != allow)
				FireCellChanged(-1, column);
		}

		/// <summary>
		/// Allow autoSort on specified columns
		/// </summary>
		/// <param name="column">the first column in which to set the autosort</param>
		/// <param name="count">the number of columns after column in which to turn on the autosort</param>
		/// <param name="allowAutoSort">allow column(s) to be autosorted</param>
		public void SetColumnAllowAutoSort(int column, int count, bool allowAutoSort)
		{
			SetColumnRangeAutoSortAllowed(column, count, allowAutoSort, false);
		}
		
		internal void SetColumnRangeAutoSortAllowed(int column, int count, bool allow, bool speedOperations)
		{
			int colCount = ColumnCount;
			// -1 covers every column and its count is ignored; other negative values throw. The
			// loop is clipped to the column count the same way as the filter range.
			if (column == -1) {
				column = 0;
				count = ColumnCount;
			} 
			else if (column < 0)
				throw new System.ArgumentOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex7"), column, (colCount - 1).ToString()));

			for (int i = column; i < (column + count) && i < colCount; i++) {
				this.SetColumnAutoSortFlag(i, allow);
			}
		}

        /// <summary>
        /// Returns if the column will show as sorted when it is sorted
        /// </summary>
        /// <param name="column">the column to check</param>
        public bool GetColumnShowSortIndicator(int column)
        {
            // Out-of-range columns and unset or non-bool flags both give true, so an indicator is
            // shown unless it was turned off explicitly.
            if (this.columnIndexBackup != null && 0 <= column && column < ColumnCount)
            {
                object val = this.columnIndexBackup[column];
                return !(val is bool) || (bool)val;
            }
            return true;
        }		
	}
}
