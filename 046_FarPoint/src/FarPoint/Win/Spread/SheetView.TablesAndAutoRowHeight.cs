/*
 * Connects a sheet to its table manager, its auto-filter sort state, its formula models and its
 * row-height model. Table lookups go through TableModel and return null when the sheet has no
 * tables. Enhanced sorting lives on the worksheet's AutoFilter.Sort object, and SortApplier
 * converts it to and from ComplexSortInfo arrays. Moves and formula fills act only when the data
 * model is a WorksheetDataModel and do nothing otherwise. ApplyLegacyBehaviors maps legacy
 * behavior bits onto parent axis and style models, protection, filter mode and formula behavior,
 * and may call UpdateAutoRowHeight, which measures a default row height and stores it on the
 * worksheet.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using ICellType = FarPoint.Win.Spread.CellType.ICellType;
using IFormatter = FarPoint.Win.Spread.CellType.IFormatter;
using SS = GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a single sheet in a Spread control.
	/// </summary>
	public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, System.Runtime.Serialization.ISerializable, System.Runtime.Serialization.IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
	{
		/// <summary>
		/// Returns null without searching when the manager holds no tables; TableModel itself must
		/// already be assigned because its Count is read first.
		/// </summary>
		internal FarPoint.Win.Spread.Model.ITableRange GetTableRange(string tableName)
		{
			if (TableModel.Count <= 0)
				return null;
			return TableModel.FindTableByName(tableName);
		}
		
		internal TableStyleCollection TableStyleCollection { get => tableStyles; set => tableStyles = value; }
		
		internal TableManager TableViewManager
		{
			get { return TableModel; }
			// The outgoing manager is detached before the new one is stored and attached, so a
			// replaced manager does not stay attached to this sheet.
			set 
			{
				if (TableModel != null)
				{
					TableModel.Detach();
				}
				TableModel = value;
				if (TableModel != null)
				{
					TableModel.Attach();
				}
			}
		}
        /// <summary>
        /// Gets or sets the sorting mode of AutoSortEnhanced.
        /// </summary>
        [System.ComponentModel.DefaultValue(SortingMode.ViewIndex)]
		[System.ComponentModel.Category("Appearance")]
        [FpDescription("SheetView.SortingMode")]
		public SortingMode AutoSortEnhancedMode
		{
			get { return sortingMode; }

			set 
			{
				// The equality check keeps UpdatePropArray from recording a value that did not
				// change.
				if (sortingMode != value)
				{
					sortingMode = value;
					UpdatePropArray("AutoSortEnhancedMode", AutoSortEnhancedMode);
				}
			}
		}

        /// <summary>
        /// Gets or sets whether automatic sorting uses the enhanced context menu.
        /// </summary>
        [System.ComponentModel.Category("Appearance")]
        [FpDescription("SheetView.AutoSortEnhancedContextMenu")]
        [System.ComponentModel.DefaultValue(false)]
        public bool AutoSortEnhancedContextMenu
        {
            get { return allowEnhancedSort; }
            set
            {
                // Only a real change records the property, raises the change notification and
                // makes every view redraw its column header cells.
                if (allowEnhancedSort != value)
                {
                    allowEnhancedSort = value;
                    UpdatePropArray("AutoSortEnhancedContextMenu", AutoSortEnhancedContextMenu);
                    FirePropertyChanged("AutoSortEnhancedContextMenu");
                    foreach (SpreadView view in SpreadViews)
                    {
                        view.InvalidateColumnHeaderCells(-1, -1, -1, -1);
                    }
                    // Turning the enhanced menu off also drops any auto-filter sort, because
                    // setting EnhancedSortInfo to null clears the Sort object.
                    if (!allowEnhancedSort)
                    {
                        if (HasAutoFilterSort())
                        {
                            this.EnhancedSortInfo = null;
                        }
                    }
                }
            }
        }

		internal EnhancedSortSettings EnhancedSortInfo
		{
			// Yields null when there is no auto filter, when its sort is empty, or when
			// SortApplier returns null; otherwise the sort infos are paired with the auto filter's
			// sort range.
			get
			{
				ComplexSortInfo[] complexSortInfos = null;
				if (HasAutoFilterSort())
				{
					complexSortInfos = SortApplier.GetSortInfos(Worksheet.AutoFilter.Sort);
				}
				if (complexSortInfos == null) return null;
				var sortRange = new CellRange(Worksheet.AutoFilter.Sort.Range);
				return new EnhancedSortSettings(complexSortInfos, sortRange);
			}

			// Existing sorting is always cleared first, so assigning null simply removes all
			// enhanced sorting.
			set
			{
				// Clear all existing enhanced sorting first
				if (Worksheet.AutoFilter != null)
					Worksheet.AutoFilter.Sort.Clear();

				if (value != null)
				{
					// When no auto filter exists yet, one is created over the corners of
					// value.SortRange (Row, Column, Row2, Column2) so there is a Sort object to
					// apply to.
					if (Worksheet.AutoFilter == null)
					{
						var range = value.SortRange;
						Worksheet.CreateAutoFilter(range.Row, range.Column, range.Row2, range.Column2);
					}
					// Set sort
					var sort = Worksheet.AutoFilter.Sort;
					var sortInfos = value.SortInfos;
					SortApplier.ApplySortInfos(sort, sortInfos);
				}
			}

		}

		/// <summary>
		/// True only when an auto filter exists and its sort holds at least one entry.
		/// </summary>
		internal bool HasAutoFilterSort()
		{
			return Worksheet.AutoFilter != null && Worksheet.AutoFilter.Sort.Count != 0;
		}
		/// <summary>
		/// Unlike the EnhancedSortInfo setter, this neither clears the existing sort nor creates an
		/// auto filter, so Worksheet.AutoFilter must already exist.
		/// </summary>
		internal void ApplyEnhancedSortInfo(ComplexSortInfo[] complexSortInfos)
		{
			var sort = Worksheet.AutoFilter.Sort;
			var sortInfos = complexSortInfos;
			SortApplier.ApplySortInfos(sort, sortInfos);
		}

		/// <summary>
		/// Returns null when there are no tables, when no table covers the cell, or when the table
		/// found is not a TableView.
		/// </summary>
		public TableView GetTable(int row, int column)
		{
			if (TableModel != null && TableModel.Count > 0)
				return TableViewManager.GetTableAt(row, column) as TableView;
			return null;
		}

		/// <summary>
		/// True only for a visible header row whose index equals row and whose column span covers
		/// column; for a table over columns 2 to 5 with header row 3, (3, 4) is true and (4, 4) is
		/// false.
		/// </summary>
		internal bool IsTableHeaderCell(int row, int column)
		{
			TableView tv = GetTable(row, column);
			if (tv != null && tv.HeaderRowVisible && tv.HeaderRowIndex == row && tv.FirstColumnIndex <= column && tv.LastColumnIndex >= column)
				return true;
			return false;
		}
		/// <summary>
		/// Same test as IsTableHeaderCell, applied to a visible totals row.
		/// </summary>
		internal bool IsTableTotalCell(int row, int column)
		{
			TableView tv = GetTable(row, column);
			if (tv != null && tv.TotalRowVisible && tv.TotalRowIndex == row && tv.FirstColumnIndex <= column && tv.LastColumnIndex >= column)
				return true;
			return false;
		}

		/// <summary>
		/// A cell inside a table uses that table's own row filter; any other cell falls back to the
		/// sheet-level rowFilter.
		/// </summary>
		internal IRowFilter GetTableRowFilter(int row, int column)
		{
			TableView tv = GetTable(row, column);
			if (tv != null)
			{
				return tv.TableRowFilterInternal;
			}
			return rowFilter;
		}

        /// <summary>
        /// The active cell position is passed along in the event arguments.
        /// </summary>
        public void ConvertTableToRange(string tableName)
		{
            TableViewManager.ConvertTableToRange(tableName, new ConvertTableToRangeEventArgs(this.ActiveRowIndex, this.ActiveColumnIndex));
		}

        /// <summary>
        /// Collects the cells and defined names whose formulas depend on any table intersecting
        /// range, across every sheet of the first owner spread, and snapshots them; returns null
        /// when no table is involved.
        /// </summary>
        internal Dictionary<string, FormulaSnapshot> GetDependentCells(CellRange range)
        {
            if (TableModel.Count > 0)
            {
                List<ITableRange> tables = TableViewManager.GetTablesInRange(range.Row, range.Column, range.RowCount, range.ColumnCount);
                if (tables != null && tables.Count > 0)
                {
                    HashSet<Point> modifiedArrayFormulaBlocks = new HashSet<Point>();
                    HashSet<string> modifiedDefinedNames = new HashSet<string>();
                    HashSet<string> needUpdateDefinedNamesSheetNames = new HashSet<string>();

                    // Each sheet gets an empty set keyed by its name before the tables are
                    // scanned, so the worksheet call can add dependents on any sheet;
                    // Dictionary.Add requires the sheet names to be distinct.
                    Dictionary<string, HashSet<Point>> dependentCells = new Dictionary<string, HashSet<Point>>();
                    foreach (SheetView sheet in GetFirstOwnerSpread().Sheets)
                    {
                        dependentCells.Add(sheet.SheetName, new HashSet<Point>());
                    }
                    
                    foreach (ITableRange tableRange in tables)
                    {
                        TableView tableView = tableRange as TableView;
                        Worksheet.GetDependentCellsAndDefinedNames(tableView.BoundTable, ref dependentCells, ref modifiedDefinedNames, ref needUpdateDefinedNamesSheetNames);
                    }
                    return FormulaSnapshot.CreateFromCells(GetFirstOwnerSpread(), dependentCells, modifiedDefinedNames, needUpdateDefinedNamesSheetNames);
                }
            }
            return null;
        }
        /// <summary>
        /// Raises a cell change for one row starting at the first data row, across all data columns
        /// of the table.
        /// </summary>
        internal void OnTableDataChanged(TableView tableView)
        {
            RaiseCellChanged(tableView.DataRange.Row, tableView.DataRange.Column, 1, tableView.DataRange.ColumnCount);
            // Header redraw happens only when the active cell is inside the table's data, and only
            // in views that report the table's header row at the top.
            if (tableView.DataRange.Contains(ActiveRowIndex, ActiveColumnIndex))
            {
                foreach (SpreadView view in SpreadViews)
                {
                    if (view.IsHeaderRowAtTop(this, tableView))
                    {
                        view.InvalidateColumnHeaderCells(-1, tableView.DataRange.Column, -1, tableView.DataRange.ColumnCount);
                    }
                }
            }
        }

        /// <summary>
        /// Grows a column span outward from viewColumnIndex over neighbors that allow both auto
        /// sort and auto filter; the start column itself is not tested.
        /// </summary>
        internal CellRange GetAutoSortColumnRange(int viewColumnIndex)
        {
            // Right scan: x ends on the last qualifying column to the right. If columns 1 to 4
            // qualify and 0 and 5 do not, starting at 2 stops with c at 5, so x is 4.
            int c = viewColumnIndex + 1;

            while ((c >= 0) &&
                   (c < this.ColumnCount) &&
                   (this.Columns[c].AllowAutoSort == true) &&
                   (this.Columns[c].AllowAutoFilter == true))
            {
                c++;
            }

            int x = c - 1;

            // Left scan stops on the first failing column or at -1, and the c++ below steps back
            // onto the first qualifying one; in the example c stops at 0 and becomes 1, giving
            // column 1 with count 4 - 1 + 1 = 4.
            c = viewColumnIndex - 1;
            while ((c >= 0) &&
                   (c < this.ColumnCount) &&
                   (this.Columns[c].AllowAutoSort == true) &&
                   (this.Columns[c].AllowAutoFilter == true))
            {
                c--;
            }

            c++;

            // Both row arguments are -1, so only the column span is specified.
            return new CellRange(-1, c, -1, x - c + 1);
        }

		[System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		public void CopyScTableStyleTo(SheetView targetSheetView)
		{
			// Table styles are copied between the two sheets' workbooks, so every sheet of the
			// target workbook sees them, not only targetSheetView.
			SpreadWorkbook sourceWorkbook = this.Worksheet.WorkbookImpl;
			SpreadWorkbook cloneWorkbook = targetSheetView.Worksheet.WorkbookImpl;
			sourceWorkbook.CopyTableStylesTo(cloneWorkbook, null);
		}

        /// <summary>
        /// Redraws column header cells for columns startColumn to endColumn inclusive, only in
        /// views where the table's rows cross the first visible row.
        /// </summary>
        internal void InvalidateTableHeaders(GrapeCity.Spreadsheet.Table table, int startColumn, int endColumn)
        {
            if (SpreadViews != null)
            {
                int viewCount;
                if ((viewCount = SpreadViews.Count) > 0)
                {
                    int startViewRow = table.Range.Row;
                    int endViewRow = table.Range.Row2;
                    for (int i = 0; i < viewCount; i++)
                    {
                        SpreadView view = SpreadViews[i] as SpreadView;
                        // Row2 is passed as Row2 + 1, an end bound one past the table's last row.
                        if (view.CrossesFirstVisibleRow(this, startViewRow, endViewRow + 1))
                        {
                            view.InvalidateColumnHeaderCells(-1, startColumn, -1, endColumn - startColumn + 1);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// True when either the row or the column index map has populated entries.
        /// </summary>
        internal bool HasViewIndexes => (RowIndexes != null && RowIndexes.PopulatedEnd > 0) || (this.ColumnIndexes != null && this.ColumnIndexes.PopulatedEnd > 0);

        /// <summary>
        /// Reports whether any index from startIndex to endIndex inclusive maps to a different view
        /// index; a null entry counts as unchanged.
        /// </summary>
        internal bool HasViewIndexInRange(int startIndex, int endIndex, bool row)
        {
            SparseArray2 map = row ? this.RowIndexes : ColumnIndexes;
            // Indices at or past PopulatedEnd are never scanned, so a range starting there returns
            // false at once.
            if (map == null || startIndex >= map.PopulatedEnd)
            {
                return false;
            }

            for (int i = startIndex; i <= endIndex; i++)
            {
                object viewIndex = map[i];
                // For example, map[3] holding 5 means row 3 is shown elsewhere, so the method
                // returns true.
                if (viewIndex != null && (int)viewIndex != i)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Visits each cell of the block only when the container is not empty, stopping at the
        /// first sparkline; the cost is rowCount times columnCount cell reads.
        /// </summary>
        internal bool HasSparklineInRange(int row, int column, int rowCount, int columnCount)
        {
            CellRange range = new CellRange(row, column, rowCount, columnCount) ;
            if (!this.SparklineContainer.IsEmpty)
            {
                var cells = this.Cells;
                for (int r = range.Row; r < range.RowCount + range.Row; r++)
                {
                    for (int c = range.Column; c < range.ColumnCount + range.Column; c++)
                    {
                        if (cells[r, c].Sparkline != null)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;

        }  

        internal void MoveRangeInModels(int sourceRow, int sourceColumn, int destRow, int destColumn, int rowCount, int columnCount)
        {
            // An empty block, or a destination that would run past RowCount or ColumnCount, leaves
            // every model untouched; with RowCount 100, destRow 95 and rowCount 10, 105 exceeds
            // 100 and nothing moves.
            if (rowCount == 0 || columnCount == 0)
                return;
            if (destRow + rowCount > RowCount || destColumn + columnCount > ColumnCount)
                return;

            // Data, sparklines and styles are moved in that order, each only when its model
            // supports a move.
            if (this.dataModel is WorksheetDataModel wdm)
            {
                wdm.MoveNonSCData(sourceRow, sourceColumn, destRow, destColumn, rowCount, columnCount);
            }
            // The default sparkline container is skipped even though the check would otherwise
            // accept it through IRangeSupport.
            if (!(this.sparklineContainer is DefaultSparklineContainer) && this.sparklineContainer is IRangeSupport)
            {
                var rangeSupportContainer = (IRangeSupport)this.sparklineContainer;
                rangeSupportContainer.Move(sourceRow, sourceColumn, destRow, destColumn, rowCount, columnCount);
            }

            // A WorksheetStyleModel moves through ProcessMove; any other style model moves only if
            // it implements IRangeSupport.
            if (Models.StyleModel2 is WorksheetStyleModel worksheetStyleModel)
            {
                worksheetStyleModel.ProcessMove(sourceRow, sourceColumn, destRow, destColumn, rowCount, columnCount, false, -1, -1);
            }
            else if (this.styleModel is IRangeSupport rs)
            {
                rs.Move(sourceRow, sourceColumn, destRow, destColumn, rowCount, columnCount);
            }
        }

        /// <summary>
        /// viewRowCount and viewColumnCount serve as inclusive end indexes here, since loops run
        /// while the index is &lt;= them.
        /// </summary>
        internal void FillFormulaExpressions(int viewRowIndex, int viewRowCount, int viewColumnIndex, int viewColumnCount, bool isSourceColummnFormula)
        {
            WorksheetDataModel wdm = dataModel as WorksheetDataModel;
            if (wdm == null)
                return;

            if (isSourceColummnFormula)
            {
                // Each NextNonEmptyColumnFormulaInternal call is given the last index found and
                // yields the next formula column, or -1 when none remain; starting one before
                // viewColumnIndex lets the first column itself be found.
                int column = viewColumnIndex - 1;
                object value = null;
                while ((column = wdm.NextNonEmptyColumnFormulaInternal(column)) != -1 && column <= viewColumnCount)
                {
                    for (int row = viewRowIndex; row <= viewRowCount; row++)
                    {
                        // Only cells whose expression is a RowColumnFormulaWrapGCExpression are
                        // touched; their current value is read and written back through SetValue.
                        Expression expr = wdm.GetGcExpression(row, column) as GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression;
                        if (expr != null)
                        {
                            value = Worksheet.GetValue(row, column);
                            Worksheet.SetValue(row, column, value);
                        }
                    }
                }
                // Column-formula mode returns here, so row formulas are handled only when
                // isSourceColummnFormula is false.
                return;
            }
            // Walks row formulas the same way as the column branch, then rewrites each wrapped
            // cell in that row within the column bounds.
            int start = viewRowIndex - 1;
            for (int row = wdm.NextNonEmptyRowFormulaInternal(start); row != -1 && row <= viewRowCount; row = wdm.NextNonEmptyRowFormulaInternal(row))
            {
                for (int column = viewColumnIndex; column <= viewColumnCount; column++)
                {
                    Expression expr = wdm.GetGcExpression(row, column) as GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression;
                    if (expr != null)
                    {
                        object value = Worksheet.GetValue(row, column);
                        Worksheet.SetValue(row, column, value);
                    }
                }
            }
        }
        /// <summary>
        /// Copies formulas found on the totals row startRow into targetTable's totals-row
        /// expressions; nothing happens without a WorksheetDataModel or a target table.
        /// </summary>
        internal void ApplyTotalsRowFormulas(int startRow, int startViewColunm, int endViewColumn, TableHandle targetTable)
        {
            WorksheetDataModel wdm = dataModel as WorksheetDataModel;
            if (wdm == null || targetTable == null)
                return;
            GrapeCity.Spreadsheet.Reference range = targetTable.Location;

            // totalsrow set totals row function for table column
            if (wdm.GetGcExpression(startRow, -1) is GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression wrapper)
            {
                GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator enumerator = new GrapeCity.Spreadsheet.Win.WorksheetDataEnumerator(Worksheet, GrapeCity.Spreadsheet.Win.IncludeContents.AllCellContents, startRow, startViewColunm, startRow, endViewColumn);
                while (enumerator.MoveNext())
                {
                    if (enumerator.CurrentExpression is GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression paramWrapper)
                    {

                        // Table column offsets are sheet columns minus the table's first column; a
                        // table starting at column 3 maps sheet column 5 to offset 2.
                        targetTable.SetTotalsRowExpression(enumerator.ColumnIndex - range.Column, wrapper.WrapGCExpression);
                    }
                }
            }
            // Column formulas run second, so for a column holding both, the column formula
            // overwrites the row formula just set.
            int column = startViewColunm - 1;
            while ((column = wdm.NextNonEmptyColumnFormulaInternal(column)) != -1 && column <= endViewColumn)
            {
                GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression colwrapper = wdm.GetGcExpression(-1, column) as GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression;
                GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression cellWrapper = wdm.GetGcExpression(startRow, column) as GrapeCity.Spreadsheet.Win.RowColumnFormulaWrapGCExpression;
                // Only columns whose totals-row cell currently holds a wrapper expression receive
                // the column formula.
                if (cellWrapper != null)
                {
                    targetTable.SetTotalsRowExpression(column - targetTable.Range.Column, colwrapper.WrapGCExpression);
                }
            }
        }
        /// <summary>
        /// Delegates to the data model's column or row formula application; no-op without a
        /// WorksheetDataModel.
        /// </summary>
        internal void ApplyFormulaToRange(int viewRow, int viewColumn, int rowCount, int columnCount, bool isColumnFormula)
        {
            WorksheetDataModel wdm = dataModel as WorksheetDataModel;
            if (wdm == null)
            {
                return;
            }
            if (isColumnFormula)
            {
                wdm.ApplyColumnFormula(viewRow, viewColumn, rowCount, columnCount, true, false);
            }
            else
            {
                wdm.ApplyRowFormula(viewRow, viewColumn, rowCount, columnCount, true);
            }
        }
        internal bool SuspendParseFormula
        {
            get { return suspendParseFormula; }
            set { suspendParseFormula = value; }
        }
		[System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)] 
		public SS.StyleFormat GetCompositedStyleProperties(int viewRowIndex, int viewColumnIndex, out ICellType cellType, out IFormatter formatter, out IRenderer renderer, out IBorder border, out CellPadding cellPadding, out SS.Workbook workbook)
		{
            workbook = worksheet.WorkbookImpl;
			SS.StyleFormat styleFormat = GetStyleFormat(viewRowIndex, viewColumnIndex);
            NumberFormatExtendData nf = StyleUtils.GetNumberFormatExtendData(ref styleFormat) as NumberFormatExtendData;
            StyleExtendData extend = StyleUtils.GetExtendData(ref styleFormat) as StyleExtendData;
			cellType = null;
            formatter = nf?.Formatter;
			renderer = extend?.Renderer;
			if (extend != null && nf != null)
			{
				IEditor editor = extend.Editor;
				if (editor is ICellType)
				{
					if (editor == renderer)
					{
						if (editor == formatter)
						{
							cellType = extend.Editor as ICellType;
						}
					}
				}
			}
			border = CellPainter.GetBorder(ref styleFormat, workbook, false);

            cellPadding = CellPainter.GetCellPadding(ref styleFormat);
			return styleFormat;
        }
        /// <summary>
        /// Creates the note at most once and registers its range-changed handling at creation only.
        /// </summary>
        internal void EnsureDataValidationNote()
        {
            if (dataValidationNote == null)
            {
                dataValidationNote = new FarPoint.Win.Spread.DrawingSpace.DataValidationNote(this);
                dataValidationNote.AddRangeChanged(this);
            }
        }
		/// <summary>
		/// determine the row count or cell range contains array formula with multi cells
		/// </summary>
		/// <param name="row"></param>
		/// <param name="column"></param>
		/// <param name="rowCount"></param>
		/// <param name="columnCount"></param>
		/// <returns>true:contains</returns>
		[System.ComponentModel.Browsable(false), System.ComponentModel.EditorBrowsableAttribute(EditorBrowsableState.Never)]
		public bool ContainMultiCellsArrayFormula(int row, int column, int rowCount, int columnCount)
		{
			// A -1 row means every row, from 0 for the worksheet's RowCount, and a -1 column means
			// every column; (-1, 2, 5, 3) checks all rows over columns 2 to 4.
			if (row == -1)
			{
				row = 0;
				rowCount = worksheet.RowCount;
			}
			if (column == -1)
			{
				column = 0;
				columnCount = worksheet.ColumnCount;
			}
			return worksheet.ContainMultiCellsArrayFormula(row, column, rowCount, columnCount);
		}

		/// <summary>
		/// Applies only to ordinary worksheets; the AutoRowHeight bit attaches a RowAxisModel2
		/// parent to the row model, and clearing the bit removes it.
		/// </summary>
		internal void ApplyLegacyBehaviors(LegacyBehaviors legacyBehaviors, bool updateAutoSortFilter = true)
		{
			if (((ISheet)Worksheet).Type != WorksheetType.Worksheet)
				return;

			var rowModel = this.RowAxisModel as WorksheetAxisModel;
			if (rowModel != null)
			{
				bool autoRowHeight = (legacyBehaviors & LegacyBehaviors.AutoRowHeight) != 0;
				if (autoRowHeight)
				{
					if (rowModel.Parent == null)
						rowModel.Parent = new RowAxisModel2();
				}
				else
				{
					if (rowModel.Parent != null)
						rowModel.Parent = null;
				}
			}

			bool propertyDefaults = (legacyBehaviors & LegacyBehaviors.PropertyDefaults) != 0;
			bool newProtect = (legacyBehaviors & LegacyBehaviors.Protect) != 0;
			// Protection follows the Protect bit only when hasProtectOverride is false, and
			// ApplyWorksheetProtection is called only when the state has to change.
			if (!hasProtectOverride)
			{
				if (newProtect)
				{
					if (!Protect)
						ApplyWorksheetProtection(worksheet, true, true);
				}
				else
				{
					if (Protect)
						ApplyWorksheetProtection(worksheet, false, true);
				}
			}

			// PropertyDefaults clear gives the enhanced context menu with multi-range selection;
			// set gives the filter gadget with single-range selection.
			if (updateAutoSortFilter)
			{
				if (!propertyDefaults)
				{
					this.AutoFilterMode = AutoFilterMode.EnhancedContextMenu;
					this.SelectionPolicy = SelectionPolicy.MultiRange;
				}
				else
				{
					this.AutoFilterMode = AutoFilterMode.FilterGadget;
					this.SelectionPolicy = SelectionPolicy.Range;
				}
			}

			// styles
			bool defaultStyles = (legacyBehaviors & LegacyBehaviors.Style) == 0;
			// With legacy styles and no explicit Locked value, a default Locked equal to
			// newProtect is flipped; with the Protect bit set, an unlocked default is wanted, so a
			// Locked value of true becomes false.
			if (!defaultStyles && !this.DefaultStyle.IsLockedSet() && this.DefaultStyle.Locked == newProtect)
				this.DefaultStyle.Locked = !newProtect;

			var worksheetStyleModel = this.StyleModel as WorksheetStyleModel;
			if (worksheetStyleModel != null)
			{
				// Default styles drop the parent style model and the default named styles, and
				// legacy styles attach a parent; the cached sheet style is cleared in both cases
				// so it is recomputed.
				if (defaultStyles)
				{
					if (worksheetStyleModel.Parent != null)
						worksheetStyleModel.Parent = null;
					Worksheet.ClearDefaultNamedStyles(false);
				}
				else
				{
					if (worksheetStyleModel.Parent == null)
						EnsureParentStyleModel();
				}
                this.Worksheet.ClearCachedSheetStyle(false);
            }

			var columnModel = this.ColumnAxisModel as WorksheetAxisModel;
			if (columnModel != null)
			{
				// The default column width becomes DefaultNormalColumnWidth or 60, and it is set
				// only when the default column size is not custom.
				if (defaultStyles)
				{
					if (columnModel.Parent != null)
						columnModel.Parent = null;

					if (!worksheet.Layout.ColumnAxis.HasCustomSize(-1))
						columnModel.SetSizeInternal(-1, SpreadStyles.DefaultNormalColumnWidth, false, false, true);
				}
				else
				{
					if (columnModel.Parent == null)
						columnModel.Parent = new ColumnAxisModel2();

					if (!worksheet.Layout.ColumnAxis.HasCustomSize(-1))
						columnModel.SetSizeInternal(-1, 60, false, false, true);
				}
			}
			// The row height is recomputed only when the AutoRowHeight bit is clear and the
			// default row has no custom size.
			if ((legacyBehaviors & LegacyBehaviors.AutoRowHeight) == 0 && !worksheet.Layout.RowAxis.HasCustomSize(-1))
			{
				UpdateAutoRowHeight();
			}

			// formula
			if ((legacyBehaviors & LegacyBehaviors.KeepFormulaOnSetValue) != 0)
			{
				Worksheet.Behaviors = Worksheet.Behaviors | Behaviors.KeepFormulaOnSetValue;
			}
			else
			{
				Worksheet.Behaviors = Worksheet.Behaviors & ~Behaviors.KeepFormulaOnSetValue;
			}
		}

		/// <summary>
		/// Uses the root sheet's control, falling back to the workbook's spreadControl, and stops
		/// when neither exists; the control's Style bit decides which measurement path is used.
		/// </summary>
		internal void UpdateAutoRowHeight()
		{
			if (((ISheet)Worksheet).Type != WorksheetType.Worksheet)
				return;

			var spread = GetRootSheet().RalraNo;
			if (spread == null) spread = worksheet.WorkbookImpl.spreadControl;
			if (spread == null) return;
			bool defaultStyles = (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0;
			worksheet.SetAutoRowHeight(-1, CalculateAutoRowHeight(spread, defaultStyles));
		}

		/// <summary>
		/// Returns a default row height in 96-DPI pixels: a text height plus border and grid-line
		/// allowances, raised to at least the row header's height.
		/// </summary>
		internal int CalculateAutoRowHeight(RalraNo ralraNo, bool defaultStyles)
		{
			int rowHeight = 0;
			SS.StyleFormat nf;
            SS.Font font;
			SS.Workbook workbook = worksheet.WorkbookImpl;

			Graphics g;
			Bitmap offscreenBmp = null;
			// A screen Graphics is tried first; if that throws, a 1x1 bitmap supplies one, and
			// only that bitmap is disposed at the end.
			try
			{
				g = Graphics.FromHwndInternal(IntPtr.Zero);
			}
			catch
			{
				offscreenBmp = new Bitmap(1, 1);
				g = Graphics.FromImage(offscreenBmp);
			}

			if (defaultStyles)
			{
				// Default styles take the preferred line height of the workbook's Normal style
				// without measuring text.
				nf = workbook.Styles.NormalStyle;
				rowHeight = SCStyleExtensions.GetPreferredNormalLineHeight(workbook.Styles);
			}
			else
			{
				// Otherwise the sheet's default style is measured by rendering the sample "1Agy"
				// at unbounded width, with GeneralCellType as the fallback renderer and the
				// control's font when the style has none.
				nf = GetStyleFormat(-1, -1);

				font = nf.Font;
				if (font.ThemeFont != GrapeCity.Spreadsheet.ThemeFont.None) // if font is based on global theme font, we have to render it ourselves when computing the preferred height
					workbook.Theme.GetRenderFont(workbook, ref font);

				IRenderer renderer = CellPainter.GetRenderer(ref nf);
                if (renderer == null)
					renderer = new GeneralCellType();

				Appearance appearance = new Appearance();
				CellPainter.ApplyAppearance(ref nf, worksheet.WorkbookImpl, ref appearance, true);
				if (appearance.Font == null)
					appearance.Font = ralraNo.Font;

				rowHeight = renderer.GetPreferredSize(g, new Size(Int32.MaxValue, 0), appearance, "1Agy", 1f).Height;
			}

            SpreadView rootView = ralraNo.GetRootWorkbook();

			// Compute preferred cell height
			bool rtl = ralraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes;
			GridLine gridLineBetweenRows = this.HorizontalGridLine;
			GridLine gridLineBetweenColumns = this.VerticalGridLine;
			IBorder cellBorder = CellPainter.GetBorder(ref nf, worksheet.WorkbookImpl, false);

            rootView.ReadBorderMetrics(this, rtl, cellBorder, gridLineBetweenColumns, gridLineBetweenRows,
                out var borderAbove, out var borderStart, out var borderEnd, out var borderBelow
            );
            rootView.ReadGridLineSizes(this, rtl, gridLineBetweenColumns, gridLineBetweenRows,
                out var gridAbove, out var gridStart, out var gridEnd, out var gridBelow
            );
            rootView.ComputeCollapsedBorders(rtl, gridStart, gridEnd, gridBelow, out _, out _, out var collapsedAbove);

            // Adds the larger of the grid line or uncollapsed border above and the larger of the
            // grid line or border below; with text 15, gridAbove 1, borderAbove 1, collapsedAbove
            // 1, gridBelow 1 and borderBelow 0, the result is 15 + 1 + 1 = 17.
            rowHeight = Math.Max(0, rowHeight + Math.Max(gridAbove, borderAbove - collapsedAbove) + Math.Max(gridBelow, borderBelow));

			int height = MeasureRowHeaderHeight(g, ralraNo);
			float scaleY = g.DpiY;
			if (scaleY != 96f)
				height = (int)Math.Round((double)(height * 96 / scaleY), MidpointRounding.AwayFromZero);
			rowHeight = Math.Max(rowHeight, height);

			if (!defaultStyles)
			{
				// Make sure the model height is at least as big as the parent's.
				DefaultSheetAxisModel defaultAxisModel = RowAxisModel as DefaultSheetAxisModel;
				if (defaultAxisModel != null && defaultAxisModel.Parent != null)
				{
					// Without a parent axis model the floor is 20.
					rowHeight = Math.Max(rowHeight, defaultAxisModel.Parent.GetSize(-1));
				}
				else
				{
					rowHeight = Math.Max(rowHeight, 20);
				}
			}

            offscreenBmp?.Dispose();

			return rowHeight;
		}
		/// <summary>
		/// Measures the default row header cell's preferred height, including its grid lines;
		/// returns 0 when neither the style nor the active skin supplies a renderer.
		/// </summary>
		internal int MeasureRowHeaderHeight(System.Drawing.Graphics graphics, RalraNo ralraNo)
		{
			StyleInfo cell = documentModels.RowHeaderStyle.GetCompositeInfo(-1, -1, -1, null);
			IRenderer renderer = cell.Renderer;
			Appearance apperance = new Appearance();
			cell.GetAppearance(apperance);

			if (renderer == null)
			{
				renderer = ralraNo.ActiveSkin.RowHeaderRenderer;
				if (renderer == null)
					return 0;
			}

			if (apperance.Font == null)
				apperance.Font = ralraNo.Font;
			// The horizontal DPI scale is applied, and fonts are backed up before measuring and
			// restored afterwards only when the scale is not 1.
			float scale = graphics.DpiX / 96f;
			apperance.ScaleDimensionX = scale;
			if (scale != 1f)
				apperance.BackupFonts();

			Size prefSize = renderer.GetPreferredSize(graphics, new Size(int.MaxValue, 0), apperance, "1Agy", 1f);
			int prefHeight = prefSize.Height;

			int preferredWidth;
			int preferredHeight;
			// GetCellPreferredSize adds the header's borders and grid lines to the text height;
			// only preferredHeight is used.
			GetCellPreferredSize(ralraNo.GetRootWorkbook(), ralraNo.RightToLeft == System.Windows.Forms.RightToLeft.Yes, cell, RowHeaderVerticalGridLine, RowHeaderHorizontalGridLine, 0, prefHeight, true, out preferredWidth, out preferredHeight);

			if (scale != 1f)
				apperance.RestoreFonts();

			return preferredHeight;
		}


		/// <summary>
		/// True only when all three header and footer data models and all three of their style
		/// models are SubDefault types.
		/// </summary>
		internal bool HasOnlySubDefaultModels()
		{
			return columnHeaderDataModel is SubDefaultSheetDataModel &&
				rowHeaderDataModel is SubDefaultSheetDataModel &&
				ColumnFooterDataModel2 is SubDefaultSheetDataModel &&
				columnHeaderStyleModel is SubDefaultSheetStyleModel &&
				rowHeaderStyleModel is SubDefaultSheetStyleModel &&
				this.columnFooterStyleModel is SubDefaultSheetStyleModel;
		}

		internal void SetViewRowHeight(int viewRowIndex, int height)
		{
			// Works on the model row behind the view row, and writes the size when it differs or
			// when no size was explicitly set, so an equal height still becomes explicit.
			int modelRow = GetModelRowFromViewRow(viewRowIndex);
			int oldHeight = rowAxisModel.GetSize(modelRow);
			if (oldHeight != height || !rowAxisModel.IsPropertySet(modelRow, Spread.Model.SheetAxisProperty.Size))
			{
				WorksheetAxisModel model = rowAxisModel as WorksheetAxisModel;
				if (model != null)
				{
					// An old height of 0 also makes the row visible, except while loading.
					if (oldHeight == 0)
					{
						if (!isLoading)
						{
							model.SetVisibleInternal(modelRow, true);
						}
						model.SetSizeInternal(modelRow, height, false, false, true);
					}
					else
					{
						model.SetSizeInternal(modelRow, height, false, true, true);
					}
				}
				else
				{
					rowAxisModel.SetSize(modelRow, height);
				}
			}
			// Cached sizes, shapes, notes and hosted controls are updated even when no size was
			// written, using the old and new heights.
			this.CachedLinearRangeAxisManager.ResetRowSizes(viewRowIndex, 1);
			this.DrawingContainer.ShiftShapesForRowChange(viewRowIndex, oldHeight, height);
			this.NotesContainer.UpdateTopByRowSizeChanged(viewRowIndex, oldHeight, height);
			this.ControlContainer.OnRowHeightChanged(viewRowIndex, oldHeight, height);
		}

		/// <summary>
		/// A WorksheetAxisModel answers through HasCustomSize; any other model reports whether its
		/// Size property was set explicitly.
		/// </summary>
		internal bool HasRowCustomSize(int viewRowIndex)
		{
			int modelRow = GetModelRowFromViewRow(viewRowIndex);
			var model = rowAxisModel as WorksheetAxisModel;
			if (model != null)
			{
				return model.HasCustomSize(modelRow);
			}
			else
			{
				return rowAxisModel.IsPropertySet(modelRow, Spread.Model.SheetAxisProperty.Size);
			}
		}
	}
}
