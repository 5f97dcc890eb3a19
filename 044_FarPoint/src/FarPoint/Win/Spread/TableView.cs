/*
 * Keeps one sheet table in one of two modes. In bound mode BoundTable points at a core spreadsheet
 * Table and most members read or write that table directly. In detached mode a private
 * TableViewState holds a TableData model, the row and column styles, the style flags, the
 * filter-button flag, the style name and the comment. Detach snapshots a bound table into that
 * state and clears BoundTable. Attach and PushToTable bind a table again, copy the detached
 * settings onto it and then drop the state, so most members branch on BoundTable and only touch
 * state while it is null. Styles are composed per column and painted into the sheet's StyleModel,
 * column names are kept unique by SyncColumnNames and GenerateColumnName, and the same data is
 * written and read through XML presentation and data serialization, binary serialization and a
 * binary Clone round trip.
 */
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Describes the table range within a sheet.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(TableViewConverter))]
	[DesignerSerializer(typeof(TableViewCodeDomSerializer), typeof(CodeDomSerializer))]
	public partial class TableView: ITableRange, ISerializeData, ISerializePresentation, ISerializable, ICloneable
	{
		// Fields
		[NonSerialized]
		private TableViewState state;
		/// <summary>
		/// The core table this view forwards to. Non-null means bound mode, and nearly every member
		/// tests it first. Detach clears it, while Attach, PushToTable and the binding constructor
		/// set it; the detached state is dropped whenever it is set, so state and BoundTable are
		/// not expected to be in use together.
		/// </summary>
		[NonSerialized]
		internal GrapeCity.Spreadsheet.Table BoundTable;
		/// <summary>
		/// When true, PushToTable skips repainting the column styles onto the sheet after binding.
		/// </summary>
		[NonSerialized]
		internal bool IsRefreshing;
		/// <summary>
		/// Set only from the enableCommand argument of the internal constructor.
		/// </summary>
		private bool enableCommands;
		/// <summary>
		/// Sort keys kept while detached. TableSortInfo returns and stores this array while
		/// BoundTable is null, PushToTable applies it to the newly bound table and then clears it,
		/// and MoveToInternal shifts its column indexes when the model moves.
		/// </summary>
		private ComplexSortInfo[] pendingSortInfo;
		/// <summary>
		/// The sheet that holds the table. While it is null, Attach and PushToTable return at once,
		/// and none of the style painters write to a sheet.
		/// </summary>
		private SheetView owner;
		/// <summary>
		/// The table's own row filter. It exists only while a header row is shown: Attach,
		/// PushToTable and the HeaderRowVisible setter create or attach it when headers are shown
		/// and detach and drop it when they are hidden.
		/// </summary>
		private HideRowFilter rowFilter;
		/// <summary>
		/// When a table style name cannot be found in the target workbook, this flag makes Attach
		/// and PushToTable keep the name in HeaderStyleNameCache instead of losing it.
		/// </summary>
		[NonSerialized]
		internal bool StyleNameFallback;
		/// <summary>
		/// Holds a table style name that could not be applied on binding. It is not serialized, so
		/// CloneTable copies it to the clone by hand.
		/// </summary>
		[NonSerialized]
		internal string HeaderStyleNameCache;
		[NonSerialized]
		internal string TotalStyleNameCache;
		/// <summary>
		/// Backing delegate of the PropertyChanging event; the event accessors update it with a
		/// compare-and-swap loop.
		/// </summary>
		private TablePropertyChangingEventHandler propertyChangingHandler;
		private TablePropertyChangedEventHandler propertyChangedHandler;
		private TableRangeChangedEventHandler rangeChangedHandler;
		private TableRangeChangingEventHandler rangeChangingHandler;
		/// <summary>
		/// Guard used while names are set in bulk. While true, SyncColumnNames returns at once and
		/// GetUniqueColumnName returns the proposed name unchanged, so renaming several columns
		/// does not trigger uniqueness fixes half way through.
		/// </summary>
		private bool ignoreColumnNameCheck;
		private TableNameChangingEventHandler nameChangingHandler;
		private TableNameChangedEventHandler nameChangedHandler;
		/// <summary>
		/// Version number read from binary data. A value below 1 makes the deserializing
		/// constructor re-sort the row filter's columns; GetObjectData writes 1.
		/// </summary>
		private int saveVersion;
		/// <summary>
		/// Filled only from the RowFilterExtend entry of binary data.
		/// </summary>
		private HideRowFilter extendedRowFilter;

		/// <summary>
		/// Null while the view has no owner sheet; otherwise the workbook of the owner's worksheet.
		/// The style conversions in bound mode call through it.
		/// </summary>
		internal SpreadWorkbookImpl Workbook 
		{
			get
			{
				if (owner == null)
					return null;
				return owner.Worksheet.WorkbookImpl;
			}
		}

		/// <summary>
		/// Binds a new view to an existing core table. The chained constructor first builds a
		/// detached model from the table's name, style name and range; row count is Row2 - Row + 1,
		/// so rows 3..7 give 5, and the column count is worked out the same way. The body then
		/// binds the view and throws that detached state away.
		/// </summary>
		internal TableView(SheetView owner, GrapeCity.Spreadsheet.Table table) : this(table.Name, GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTableStyleName(table), table.Range.Row, table.Range.Column, table.Range.Row2 - table.Range.Row + 1, table.Range.Column2 - table.Range.Column + 1, table.ShowHeaders, table.ShowTotals)
		{
			this.owner = owner;
			this.BoundTable = table;
			((TableHandle)(object)table).TableView = this;

			// A shown header row needs both a sheet-level filter on the owner and a filter of the
			// table's own.
			if (table.ShowHeaders)
			{
				if (this.owner.RowFilter == null)
					this.owner.RowFilter = new HideRowFilter(this.owner, false);
				this.rowFilter = new HideRowFilter((TableHandle)(object)table, true);
			}
			// BoundTable is already set here, so the setter compares against the table's own
			// drop-down flag; the two are equal, so no property events are raised.
			FilterButtonVisible = table.ShowAutoFilterDropDown;
			// Clearing state leaves the view fully bound; from here every member reads the core
			// table.
			state = null;
		}

		/// <summary>
		/// Drops the detached state without touching BoundTable.
		/// </summary>
		internal void ClearDetachedState()
		{
			this.state = null;
		}

		/// <summary>
		/// Snapshots the bound table into a new TableViewState so the view keeps working on its
		/// own: range and header and totals flags, then per column the data formula, totals
		/// formula, totals function, totals label and name, then the three table-wide row styles,
		/// each column's composed header, data and totals styles and the table style name. Runs
		/// only while the table still belongs to a worksheet; a table without one leaves the view
		/// unchanged. BoundTable is cleared only at the very end.
		/// </summary>
		internal void Detach()
		{
			if (this.BoundTable != null && GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(this.BoundTable) != null)
			{
				((TableHandle)(object)this.BoundTable).TableView = null;

				// The new state is created before any style is read; the style getters still see
				// BoundTable, because it is only cleared at the end.
				this.state = new TableViewState();
				var data = this.state;
				// Row count and column count are derived from the range: Row 4, Row2 9 gives 6
				// rows.
				data.DataModel = new TableData(this.BoundTable.Name, this.BoundTable.Range.Row, this.BoundTable.Range.Row2 - this.BoundTable.Range.Row + 1,
						this.BoundTable.Range.Column, this.BoundTable.Range.Column2 - this.BoundTable.Range.Column + 1, this.BoundTable.ShowHeaders, this.BoundTable.ShowTotals,
						GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTotalRowShown(this.BoundTable));

				// Copies each column's formulas, totals function, label and name into the model's
				// matching column.
				for (int i = 0; i < this.state.DataModel.ColCount; i++)
				{
					FarPoint.Win.Spread.Model.TableColumn mcolumn = this.state.DataModel.Columns[i];
					mcolumn.DataFormula = this.BoundTable[i].Formula;
					mcolumn.TotalFormula = this.BoundTable[i].TotalsRowFormula;
					mcolumn._totalsRowFunction = this.BoundTable[i].TotalsRowFunction;
					mcolumn.TotalLabel = this.BoundTable[i].TotalsRowLabel;
					mcolumn._name = this.BoundTable[i].Name;
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsAutoGeneratedColumnName(this.BoundTable, i))
						mcolumn.Id = i + 1;
					else
						mcolumn.Id = 0;
				}

				// A NamedStyle is stored by name, to be looked up again through the owner's
				// NamedStyles; any other style is kept as an object.
				var style = TableHeaderRowStyle;
				if (style is NamedStyle)
					this.state.HeaderRowStyleName = ((NamedStyle)style).Name;
				else
					this.state.HeaderRowStyle = style;

				style = TableDataRowStyle;
				if (style is NamedStyle)
					this.state.DataRowStyleName = ((NamedStyle)style).Name;
				else
					this.state.DataRowStyle = style;

				style = TableTotalRowStyle;
				if (style is NamedStyle)
					this.state.TotalRowStyleName = ((NamedStyle)style).Name;
				else
					this.state.TotalRowStyle = style;

				// table column style info
				this.state.ColumnStyles = new SparseArray2(this.state.DataModel.ColCount);

				// Per-column styles are composed while BoundTable is still set, so they include
				// the column's own formatting from the core table merged with its named style.
				StyleInfo dataRowStyle2 = null;
				StyleInfo headerRowStyle2 = null;
				StyleInfo totalRowStyle2 = null;
				ColumnStyleSet colStyleInfo = null;

				// The workbook is looked up once for the whole loop.
				var wb = Workbook;
				for (int i = 0; i < this.state.DataModel.ColCount; i++)
				{
					dataRowStyle2 = this.ComposeDataRowStyle(i, wb);
					colStyleInfo = new ColumnStyleSet();
					this.state.ColumnStyles[i] = colStyleInfo;

					// The ColumnStyleSet entry holds either a style name or a style object, and
					// the detached Compose methods read it back either way.
					if (dataRowStyle2 is NamedStyle)
						colStyleInfo.DataStyle = ((NamedStyle)dataRowStyle2).Name;
					else
						colStyleInfo.DataStyle = dataRowStyle2;

					headerRowStyle2 = ComposeHeaderRowStyle(i, wb);
					if (headerRowStyle2 is NamedStyle)
						colStyleInfo.HeaderStyle = ((NamedStyle)headerRowStyle2).Name;
					else
						colStyleInfo.HeaderStyle = headerRowStyle2;

					totalRowStyle2 = ComposeTotalRowStyle(i, wb);
					if (totalRowStyle2 is NamedStyle)
						colStyleInfo.TotalStyle = ((NamedStyle)totalRowStyle2).Name;
					else
						colStyleInfo.TotalStyle = totalRowStyle2;

				}
				// Taken before BoundTable is cleared, because StyleNameInternal reads the core
				// table while bound.
				this.state.StyleName2 = GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTableStyleName(this.BoundTable);

				// From here on the view is detached and reads only the state.
				this.BoundTable = null;
			}
		}

		/// <summary>
		/// Rebinds the view to a core table: applies the stored table style when the table is a
		/// different one, creates or restores the totals row, drops the detached state and sets up
		/// or removes the row filter. Returns at once without an owner. Unlike PushToTable it
		/// copies no names, formulas, labels or styles, so it suits a table that already carries
		/// them.
		/// </summary>
		internal void Attach(GrapeCity.Spreadsheet.Table table)
		{
			if (owner == null)
				return;

			FarPoint.Win.Spread.Model.CellRange oldRange = this.DataRange;
			// Read before binding, while it may still come from the detached model that is about
			// to be dropped.
			bool hasTotalsRowBeenShown = this.HasTotalsRowEverBeenVisible;

			((TableHandle)(object)table).TableView = this;

			// Read before BoundTable changes: detached it comes from the state, bound from the
			// current table.
			string style = this.StyleName;

			bool apply = false;
			// The style is reapplied only when the view moves to a different table object.
			if (this.BoundTable != table)
			{
				if (!string.IsNullOrEmpty(style))
				{
					// The name is applied only if the table's workbook has such a table style;
					// otherwise, with StyleNameFallback, it is parked in HeaderStyleNameCache.
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(table).Workbook.TableStyles[style] != null)
					{
						apply = true;
						table.ApplyTableStyle(style);
					}
					if (!apply && StyleNameFallback)
						this.HeaderStyleNameCache = style;
				}
				else if ("".Equals(style))
				{
					table.ApplyTableStyle(style);
				}
				this.BoundTable = table;
			}

			// A totals row shown now but never shown before gets a generated label and function.
			// One shown before only gets its shown flag restored, so its existing totals are kept.
			if (this.TotalRowVisible == true && hasTotalsRowBeenShown == false)
				CreateTotalsRow();
			if (hasTotalsRowBeenShown == true)
				GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetTotalRowShown(table, true);
			// Drops detached state; every member now reads the bound table.
			state = null;
			// The row filter exists only while a header row is shown.
			if (table.ShowHeaders)
				EnsureRowFilter();
			else if (this.rowFilter != null)
			{
				this.rowFilter.DetachFromSheetView();
				this.rowFilter = null;
			}
		}

		/// <summary>
		/// Copies the text of each totals cell whose column has no total formula into that column's
		/// TotalLabel, so labels typed into the sheet are kept. Only string values count; numbers
		/// and empty cells leave the label as it is. Does nothing while the totals row is hidden.
		/// </summary>
		internal void RefreshTotalRowLabels()
		{
			if (this.TotalRowVisible)
			{
				var range = this.DataRange;
				var worksheet = this.owner;
				var totalIndex = this.TotalRowIndex;
				var col = this.DataRange.Column;

				// col is the table's first sheet column, so column i of the table is read at col +
				// i.
				for (int i=0;i<range.ColumnCount;i++)
				{
					var mcol = this.TableColumns[i];
					if (string.IsNullOrEmpty(mcol.TotalFormula))
					{
						var v = worksheet.GetValue(totalIndex, col + i);
						if (v != null && v is string)
							mcol.TotalLabel = (string)v;
					}
				}
			}
		}

		/// <summary>
		/// Copies the whole detached state onto a newly created core table and then binds the view
		/// to it: column names, style flags, filter button, table-wide row formatting, per-column
		/// formulas, totals and styles, the table style and pending sort keys. Needs state to be
		/// non-null and BoundTable to be null on entry, since every getter used before binding must
		/// read the state; the state is dropped near the end. Returns at once without an owner.
		/// </summary>
		internal void PushToTable(GrapeCity.Spreadsheet.Table table)
		{
			if (owner == null)
				return;
			// BoundTable is still null, so this is the model's range.
			var range = DataRange;

			// With a header row, explicit names (Id 0) are written into the header cells;
			// auto-named columns are left for the table to name.
			if (this.HeaderRowVisible)
			{
				for (int i = 0, cols = range.ColumnCount; i < cols; i++)
				{
					var c = Model.Columns[i];
					if (c.Id == 0)
						((GrapeCity.Spreadsheet.Worksheet)owner.Worksheet).SetValue(HeaderRowIndex, FirstColumnIndex + i, c.Name);
				}

			}
			else
			{
				string columnName2;
				int columnCount1 = state.DataModel.ColCount;
				var tableColumnNameList = new string[columnCount1];
				var columnNameUseAutoGenerated = new bool[columnCount1];
				for (int i = 0; i < columnCount1; i++)
				{
					FarPoint.Win.Spread.Model.TableColumn tableColumn = state.DataModel.Columns[i];
					// An empty name becomes ColumnNamePrefix followed by the 1-based position, so
					// the third column gets the prefix with 3.
					if (string.IsNullOrEmpty(columnName2 = (tableColumn._name)))
						columnName2 = ColumnNamePrefix + (i + 1).ToString();
					tableColumnNameList[i] = columnName2;
					columnNameUseAutoGenerated[i] = ((tableColumn.Id == -1) || (tableColumn.Id > 0));
				}
				((TableHandle)(object)table).GenerateTableColumnNames(tableColumnNameList, columnNameUseAutoGenerated, null);
			}

			// Read before BoundTable is set, so it still comes from the model.
			bool hasTotalsRowBeenShown = this.HasTotalsRowEverBeenVisible;

			((TableHandle)(object)table).TableView = this;

			// Style flags such as banded rows and first or last column come from the state.
			table.TableStyleSetting = state.StyleSettings;

			// The drop-down flag only matters when the table shows headers.
			if (table.ShowHeaders)
				table.ShowAutoFilterDropDown = state.ShowFilterButton;

			var wb = Workbook;

			// The table-wide data, header and totals formatting are copied only when the state has
			// a non-empty style for them.
			StyleInfo style = null;
			var dataStyle = TableDataRowStyle;
			style = dataStyle;
			if (dataStyle != null && style.IsEmpty == false)
				GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(table.DataRowFormatting, style, wb);
			var headerStyle = TableHeaderRowStyle;
			style = headerStyle;
			if (headerStyle != null && style.IsEmpty == false)
				GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(table.HeaderRowFormatting, style, wb);
			var totalStyle = TableTotalRowStyle;
			style = totalStyle;
			if (totalStyle != null && style.IsEmpty == false)
				GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(table.TotalsRowFormatting, (StyleInfo)TableTotalRowStyle, wb);
			// Per column: data formula, then totals, then label, then the three per-column styles.
			for (int i = 0, cols = range.ColumnCount; i < cols; i++)
			{
				var col = Model.Columns[i];

				// copy formula
				if (!string.IsNullOrEmpty(col.DataFormula))
				{
					table.SetColumnFormula(i, col.DataFormula, false, true);
				}

				// A real totals function wins over a stored formula. A backing value of -1 is
				// treated like no function, and the stored total formula is used instead.
				if (col.TotalsRowFunction != GrapeCity.Spreadsheet.TotalsCalculation.None && (int)col._totalsRowFunction != -1)
				{
					table.SetTotalsRowFormula(i, col.TotalsRowFunction);
				}
				else if (!string.IsNullOrEmpty(col.TotalFormula))
				{
					table.SetTotalsRowFormula(i, col.TotalFormula);
				}

				// copy totals label
				if (!string.IsNullOrEmpty(col.TotalLabel))
				{
					table.SetTotalsRowLabel(i, col.TotalLabel);
				}

				// These getters read the state, because BoundTable is still null here.
				StyleInfo dataStyle1 = GetDataRowStyleInfo(i);
				if (dataStyle1 != null)
				{
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetDataFormatting(table, i, dataStyle1, wb);
				}

				StyleInfo headerStyle1 = this.GetHeaderRowStyleInfo(i);
				if (headerStyle1 != null)
				{
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetHeaderFormatting(table, i, headerStyle1, wb);
				}

				StyleInfo totalStyle1 = this.GetTotalRowStyleInfo(i);
				if (totalStyle1 != null)
				{
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetTotalsFormatting(table, i, totalStyle1, wb);
				}
			}
			// copy named style
			var style1 = this.StyleName;
			bool apply = false;
			// With RalraNo set the table style is applied as in Attach; without it the name is
			// only parked in HeaderStyleNameCache.
			if (owner.RalraNo != null)
			{
				if (!string.IsNullOrEmpty(style1))
				{
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(table).Workbook.TableStyles[style1] != null)
					{
						apply = true;
						table.ApplyTableStyle(style1);
					}
					if (!apply && StyleNameFallback)
						HeaderStyleNameCache = style1;
				}
				else if ("".Equals(style1))
				{
					table.ApplyTableStyle(style1);
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(style1))
					HeaderStyleNameCache = style1;
			}

			// The view is bound only after everything is copied, because the getters above
			// depended on BoundTable being null.
			BoundTable = table;

			// A totals row never shown before is generated only outside loading and deserializing,
			// so totals that come with loaded data are not overwritten.
			if (this.TotalRowVisible && hasTotalsRowBeenShown == false && owner.isLoading == false && owner.deserializing == false)
				CreateTotalsRow();
			if (hasTotalsRowBeenShown == true)
				GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetTotalRowShown(table, true);
			// Drops detached state; members now read the bound table.
			state = null;

			// Column styles are painted onto the sheet only for an interactive push, not while
			// refreshing, filtering, deserializing or loading.
			if (IsRefreshing == false && owner.isFiltering == false && owner.deserializing == false && owner.isLoading == false)
				ApplyColumnStyles();

			// Creates or attaches the table filter when headers are shown, and detaches and drops
			// it when they are not.
			if (BoundTable.ShowHeaders)
				this.EnsureRowFilter();
			else if (this.rowFilter != null)
			{
				rowFilter.DetachFromSheetView();
				rowFilter = null;
			}

			// Sort keys stored while detached are applied to the table's sort and then cleared.
			if (pendingSortInfo != null)
			{
				this.TableSortInfo = pendingSortInfo;
				pendingSortInfo = null;
			}
		}

		// Properties
		internal int ColumnCount
		{
			// Bound: the width of the table's range, so columns 4..9 give 6. Detached: the model's
			// column count.
			get
			{
				if (this.BoundTable != null)
					return this.BoundTable.Range.Column2 - this.BoundTable.Range.Column + 1;
				return this.state.DataModel.ColCount;
			}
		}

		internal int RowCount
		{
			// Counts every row of the table, header and totals rows included.
			get
			{
				if (this.BoundTable != null)
					return this.BoundTable.Range.Row2 - this.BoundTable.Range.Row + 1;
				return this.state.DataModel.RowCount;
			}
		}

		/// <summary>
		/// Skips the header row when it is shown: a table starting at row 10 with headers has its
		/// first data row at 11.
		/// </summary>
		internal int FirstDataRowIndex
		{
			get
			{
				return this.HeaderRowVisible ? this.FirstRowIndex + 1 : this.FirstRowIndex;
			}
		}

		/// <summary>
		/// Excludes the totals row when it is shown.
		/// </summary>
		internal int LastDataRowIndex
		{
			get
			{
				return this.TotalRowVisible ? this.LastRowIndex - 1 : this.LastRowIndex;
			}
		}

		/// <summary>
		/// With rows 10..19 and both header and totals shown, this gives 18 - 11 + 1 = 8.
		/// </summary>
		internal int DataRowCount
		{
			get
			{
				return this.LastDataRowIndex - this.FirstDataRowIndex + 1;
			}
		}

		/// <summary>
		/// Empty: the ITableRange column-insert notification does nothing for this view, and the
		/// other three row and column notifications below are empty too.
		/// </summary>
		private void OnColumnsAdded(int index, int count)
		{
		}

		private void OnRowsAdded(int index, int count)
		{
		}

		private void OnRowsRemoved(int index, int count)
		{
		}

		private void OnColumnsRemoved(int index, int count)
		{
		}

		/// <summary>
		/// Fills a newly shown totals row. It asks for a generated label and totals function, puts
		/// the function on the last column and the label in the first column unless the first
		/// totals cell already holds text, and then marks the totals row as having been shown. Does
		/// nothing while detached.
		/// </summary>
		internal void CreateTotalsRow()
		{
			if (this.BoundTable != null)
			{
				// The last column's zero-based position within the table: columns 2..6 give 4.
				int i = BoundTable.Range.Column2 - BoundTable.Range.Column;
				string label;
				GrapeCity.Spreadsheet.TotalsCalculation func;
				string formula = GrapeCity.Spreadsheet.Win.TableCommonExtensions.GenerateTotalsRowLabelAndFormula(this.BoundTable, out label, out func);
				BoundTable.SetTotalsRowFormula(i, func);
				// Reads the first cell of the totals row (Row2, first column) so a label already
				// typed there is kept.
				object value = ((GrapeCity.Spreadsheet.WorksheetBase)GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(this.BoundTable)).GetValue(this.BoundTable.Range.Row2, this.BoundTable.Range.Column);
				if (value == null || string.IsNullOrEmpty(value.ToString()))
				{
					BoundTable.SetTotalsRowLabel(0, label);
				}
				GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetTotalRowShown(BoundTable, true);
			}
		}

		/// <summary>
		/// Clears every column's totals formula and label. If the totals row is visible and the
		/// view is bound, it then regenerates the default totals through CreateTotalsRow; visible
		/// and detached, it only clears the column values and the ever-shown flag. If the totals
		/// row is hidden, a bound table only loses its totals and shown flag, and a detached model
		/// has its totals row removed.
		/// </summary>
		public void ResetTotalRow()
		{
			if (TotalRowVisible)
			{
				if (this.BoundTable != null)
				{
					// reset table column's total formula and total label
					int colCount = this.ColumnCount;
					for (int i = 0; i < colCount; i++)
					{
						this.BoundTable.SetTotalsRowFormula(i, (string)null);
						this.BoundTable.SetTotalsRowLabel(i, "");
					}
					// The shown flag is cleared before CreateTotalsRow, which sets it again.
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetTotalRowShown(BoundTable, false);

					CreateTotalsRow();	
				}
				else
				{
					// reset table column's total formula and total label
					int colCount = this.Model.ColCount;
					for (int i = 0; i < colCount; i++)
					{
						TableViewColumn tvc = this.TableColumns[i];
						tvc.TotalFormula = null;
						tvc.TotalLabel = null;

						this.Model.HasTotalsRowEverBeenVisible = false;
					}
				}
			}
			else
			{
				if (this.BoundTable != null)
				{
					// reset table column's total formula and total label
					int colCount = this.ColumnCount;
					for (int i = 0; i < colCount; i++)
					{
						this.BoundTable.SetTotalsRowFormula(i, (string)null);
						this.BoundTable.SetTotalsRowLabel(i, "");
					}
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetTotalRowShown(BoundTable, false);
				}
				else
				{
					// Detached and hidden: the model drops its totals row, and the flag is cleared
					// so a later show generates fresh totals.
					this.Model.RemoveTotalRowInternal();
					this.Model.HasTotalsRowEverBeenVisible = false;
				}
			}
		}

		/// <summary>
		/// Turns a failed MoveRows or MoveColumns result into an exception. A result with details
		/// is handed to ActionResultThrower first; otherwise the arguments are checked to pick a
		/// message: range, header row, totals row, then active filter. Rows are checked when
		/// fromRow is true, columns otherwise. Returns without throwing when no check fails.
		/// </summary>
		private void ThrowMoveError(int startRow, int startCol, int rowCount, int columnCount, int destRow, int destCol, bool fromRow, ref GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result)
		{
			if (!string.IsNullOrEmpty(result.Details))
				ActionResultThrower.ThrowIfFailed<GrapeCity.Spreadsheet.Table>(ref result);

			if (fromRow == true)
			{
				// Rejects moves outside the table or into the moved block itself: startRow 2 with
				// rowCount 3 covers 2..4, so a destRow of 3 fails.
				if (startRow < 0 || destRow < 0 || rowCount < 1 || startRow + rowCount > this.RowCount || destRow >= this.RowCount || (startRow <= destRow && destRow < (startRow + rowCount)))
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
				
				// startRow is relative to the first row; offset 0 is the header row when one is
				// shown.
				if (startRow + this.FirstRowIndex == this.HeaderRowIndex)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.MoveHeaderRow"));

				// A block whose last row is the totals row cannot be moved.
				if (startRow + rowCount + this.FirstRowIndex - 1 == this.TotalRowIndex)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.MoveTotalRow"));
				// Rows cannot be moved while any filter of the table is applied.
				if (this.rowFilter != null)
				{
					if (this.rowFilter.IsAnyFilterApplied())
					{
						throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableCanNotShiftCellInFilterRange"));
					}
				}

				// The destination may not be at or past the totals row.
				if (this.TotalRowVisible && destRow + this.FirstRowIndex >= this.TotalRowIndex)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.MoveTotalRow"));

				// Destination 0 is the header row when one is shown.
				if (this.HeaderRowVisible && destRow == 0)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.MoveHeaderRow"));


				int moveRow = startRow + this.FirstRowIndex;
				int destRow1 = destRow + this.FirstRowIndex;

				return;
			}

			// Columns use the same range and overlap rule as rows, then the same active-filter
			// check.
			if (startCol < 0 || destCol < 0 || columnCount < 1 || startCol + columnCount > this.ColumnCount || destCol >= this.ColumnCount || (startCol <= destCol && destCol < (startCol + columnCount)))
				throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
			
			if (this.rowFilter != null)
			{
				if (this.rowFilter.IsAnyFilterApplied())
				{
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableCanNotShiftCellInFilterRange"));
				}
			}
		}

		/// <summary>
		/// Picks the exception for a failed column insert or remove; every path ends in an
		/// exception. After the details check, an index outside 0..ColumnCount or a bad count gives
		/// ArgumentOutOfRangeException, and anything else gives a generic cannot-add or
		/// cannot-remove InvalidOperationException.
		/// </summary>
		private void ThrowColumnChangeError(int z_col, int z_count, bool z_add, ref GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result)
		{
			if (!string.IsNullOrEmpty(result.Details))
				ActionResultThrower.ThrowIfFailed<GrapeCity.Spreadsheet.Table>(ref result);

			if (z_col < 0 || z_col > this.ColumnCount)
				throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.ColumnOutOfRangeIndex1"));

			// The count must be positive and fit the sheet: a table ending at column 20 with count
			// 5 needs 20 + 5 + 1 = 26 to be at most the sheet's column count.
			if (z_count <= 0 || this.BoundTable.Range.Column2 + z_count + 1 > this.owner.ColumnCount)
				throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.CountOutOfRange"));

			if (z_add)
				throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("Table.CannotAddColumn"));

			throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("Table.CannotRemoveColumn"));	
		}

		/// <summary>
		/// Picks the exception for a failed row insert or remove, checking index, active filter,
		/// position and count before the generic message; every path ends in an exception.
		/// </summary>
		private void ThrowRowChangeError(int z_row, int z_count, bool z_add, ref GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result)
		{
			if (!string.IsNullOrEmpty(result.Details))
				ActionResultThrower.ThrowIfFailed<GrapeCity.Spreadsheet.Table>(ref result);

			if (z_row < 0)
				throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.RowOutOfRangeIndex"));

			if (rowFilter != null)
			{
				if (rowFilter.IsAnyFilterApplied())
				{
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableCanNotShiftCellInFilterRange"));
				}
			}

			// z_row is compared with Row2 when a totals row is shown and with Row2 + 1 otherwise.
			if (z_row > (BoundTable.ShowTotals ? BoundTable.Range.Row2 : BoundTable.Range.Row2 + 1))
				throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.CountOutOfRange"));

			// The count must be positive and the grown table must fit the sheet's row count.
			if (z_count <= 0 || this.BoundTable.Range.Row2 + z_count + 1 > this.owner.RowCount)
				throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.CountOutOfRange"));

			if (z_add)
				throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("Table.CannotAddRow"));

			throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("Table.CannotRemoveRow"));
		}

		/// <summary>
		/// Explains a failed resize. Column changes are checked against a minimum of 1, the sheet
		/// width and formula overlap; row changes against the minimum row count and the sheet
		/// height; any size change against other tables in the new area. If no check fails, the
		/// worksheet's stored exception message and type are used, or a generic cannot-resize
		/// InvalidOperationException.
		/// </summary>
		private void ThrowResizeError(int newColCount, int oldColCount, int newRowCount, int oldRowCount, bool adjustFormulas, ref GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result)
		{
			if (!string.IsNullOrEmpty(result.Details))
				ActionResultThrower.ThrowIfFailed<GrapeCity.Spreadsheet.Table>(ref result);

			int firstColindex = this.FirstColumnIndex;
			int firstRowIndex = this.FirstRowIndex;
			if (oldColCount != newColCount)
			{
				int minColCount = 1;
				if (newColCount < minColCount)
				{
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
				}
				if ((firstColindex + newColCount) > this.owner.ColumnCount)
				{
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
				}
				// The header row index passed is -1 when no header is shown.
				if (this.owner.TableViewManager.IsInSheetRange((this.HeaderRowVisible ? firstRowIndex : -1), -1, firstColindex, (firstColindex + newColCount) - 1) == false)
				{
					throw new System.Exception(global::SpreadResources.ResourceStrings2.GetString("ITableModelSupport.SheetRowColumnFormulaRangeOverLap"));
				}
			}
			if (oldRowCount != newRowCount)
			{
				// Minimum rows: one data row plus the header and totals rows when shown, so a
				// table with both needs 3.
				int minRowCount = 1;
				if (this.HeaderRowVisible)
					minRowCount++;
				if (this.TotalRowVisible)
					minRowCount++;
				if (newRowCount < minRowCount)
				{
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
				}
				if ((firstRowIndex + newRowCount) > this.owner.RowCount)
				{
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
				}
			}
			if (((oldColCount != newColCount) || (oldRowCount != newRowCount)))
			{
				List<ITableRange> tableList = null;
				// More than one table found in the new area is rejected.
				var z_tableList = this.owner.TableViewManager.Find(firstRowIndex, firstColindex, newRowCount, newColCount);
				tableList = z_tableList;
				if ((z_tableList != null) && (tableList.Count > 1))
				{
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.ExistTableInRange"));
				}

			}

			// Message and type come from the worksheet when it recorded them, else the generic
			// defaults.
			var exMsg = this.owner.Worksheet.exceptionString ?? global::SpreadResources.ResourceStrings2.GetString("Table.CannotResize");
			var exType = this.owner.Worksheet.exceptionType ?? typeof(InvalidOperationException);
			ActionResultThrower.ThrowException(exMsg, exType);
		}

		/// <summary>
		/// Every path ends in an exception: through the result's details or with the
		/// cannot-show-header message.
		/// </summary>
		private void ThrowHeaderToggleError(ref GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result)
		{
			if (!string.IsNullOrEmpty(result.Details))
				ActionResultThrower.ThrowIfFailed<GrapeCity.Spreadsheet.Table>(ref result);

			throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("Table.CannotShowHeaderRow"));
		}

		/// <summary>
		/// Every path ends in an exception: through the result's details or with the
		/// cannot-show-totals message.
		/// </summary>
		private void ThrowTotalsToggleError(ref GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result)
		{
			if (!string.IsNullOrEmpty(result.Details))
				ActionResultThrower.ThrowIfFailed<GrapeCity.Spreadsheet.Table>(ref result);

			throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("Table.CannotShowTotalsRow")); 
		}

		/// <summary>
		/// Adds new columns at the specified location.
		/// </summary>
		/// <param name="column">The zero-based column index of the new column(s) location.</param>
		/// <param name="count">Number of columns to add.</param>
		public void AddColumns(int column, int count)
		{
			// Bound: the core table inserts the columns and a failed result is turned into an
			// exception. Listeners then get the absolute sheet column of the insert point and the
			// count.
			if (this.BoundTable != null)
			{
				// Absolute column: relative 2 in a table starting at column 5 is 7.
				var oldFirstColumnIndex = column + FirstColumnIndex;
				var result = this.BoundTable.InsertColumns(column, count);
				if (!result.Success)
				{
					ThrowColumnChangeError(column, count, true, ref result);
				}

				var newRange = this.BoundTable.Range;
				RaiseRangeChanged(-1, oldFirstColumnIndex, -1, count, TableChangeEventType.AddColumn);
			}
			else
			{
				// Detached: column may equal ColCount, which appends at the right edge.
				if (column < 0 || column > this.Model.ColCount)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.ColumnOutOfRangeIndex1"));

				// With an owner, the new right edge must stay inside the sheet: a model at column
				// 3 with 4 columns and count 2 needs at most 9 sheet columns.
				if (count <= 0 || this.owner != null && this.Model.Col + this.Model.ColCount + count > this.owner.ColumnCount)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.CountOutOfRange"));

				this.Model.AddTableColumns(column, count);
				// New columns take the table-wide header, data and totals styles.
				for (int i = column; i < column + count; i++)
				{
					this.SetHeaderRowStyle(i, this.TableHeaderRowStyle, null);
					this.SetDataRowStyle(i, this.TableDataRowStyle, null);
					this.SetTotalRowStyle(i, this.TableTotalRowStyle, null);
				}
			}
		}

		/// <summary>
		/// Removes the columns at the specified location.
		/// </summary>
		/// <param name="column">The zero-based column index of the start of removing columns.</param>
		/// <param name="count">Number of columns to remove. </param>
		public void RemoveColumns(int column, int count)
		{
			// Bound: the core table removes the columns, a failure becomes an exception, and
			// listeners get the absolute start column and count. Detached: the model removes them.
			if (this.BoundTable != null)
			{
				var oldFirstColumnIndex = column + FirstColumnIndex;
				var result = this.BoundTable.RemoveColumns(column, count);
				if (!result.Success)
				{
					ThrowColumnChangeError(column, count, false, ref result);
				}

				var newRange = this.BoundTable.Range;
				RaiseRangeChanged(-1, oldFirstColumnIndex, -1, count, TableChangeEventType.RemoveColumn);
			}
			else
			{
				this.Model.RemoveTableColumns(column, count);
			}
		}

		/// <summary>
		/// Adds the rows at the specified location.
		/// </summary>
		/// <param name="row">The zero-based row index of the new row(s) location. The index does not include the table header row.</param>
		/// <param name="count">Numbers of rows to add.</param>
		public void AddDataRows(int row, int count)
		{
			// row counts data rows only, so the absolute insert row skips the header: row 0 in a
			// table at row 10 with headers is 11.
			if (this.BoundTable != null)
			{
				var oldFirstRowIndex = row + FirstRowIndex + (HeaderRowVisible? 1 : 0);
				// The core table inserts the rows; a failed result becomes an exception before
				// listeners are told.
				var result = this.BoundTable.InsertRows(row, count);
				if (!result.Success)
				{
					ThrowRowChangeError(row, count, true, ref result);
				}

				var newRange = this.BoundTable.Range;
				RaiseRangeChanged(oldFirstRowIndex, -1, count, -1, TableChangeEventType.AddRow);
			}
			else
			{
				// Detached: inserting below the totals row is refused, so with totals shown in a
				// 6-row model row may be at most 5.
				int maxRowIndex = this.Model.IsTotalsRowVisible ? this.Model.RowCount - 1 : this.Model.RowCount;
				if (row > maxRowIndex)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.CountOutOfRange"));

				// The count must be positive and, with an owner, the grown table must fit the
				// sheet's row count.
				if (count <= 0 || this.owner != null && this.Model.Row + this.Model.RowCount + count > this.owner.RowCount)
					throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.CountOutOfRange"));
				
				this.Model.AddTableRows(row, count);
				int colCount = this.DataRange.ColumnCount;

				// BoundTable is null in this branch, so wb is null; ComposeDataRowStyle reads the
				// state branch and does not use it.
				var wb = this.BoundTable != null ? GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(this.BoundTable).Workbook as GrapeCity.Spreadsheet.Win.SpreadWorkbook : null;
				for (int i = 0; i < colCount; i++)
				{
					// Paints each inserted column block with that column's data style, composed
					// over the cells' existing styles.
					this.ApplyStyleToRange(new FarPoint.Win.Spread.Model.CellRange(this.FirstRowIndex + row, this.FirstColumnIndex + i, count, 1), this.ComposeDataRowStyle(i, wb), false);
				}
			}
		}

		/// <summary>
		/// Removes count data rows starting at row, which counts data rows only. Bound: the core
		/// table removes them, a failure becomes an exception and listeners get the absolute start
		/// row. Detached: the index is moved past the header row before the model removes the rows.
		/// </summary>
		public void RemoveDataRows(int row, int count)
		{
			if (this.BoundTable != null)
			{
				var oldFirstRowIndex = row + FirstRowIndex + (HeaderRowVisible ? 1 : 0);
				var result = this.BoundTable.RemoveRows(row, count);
				if (!result.Success)
				{
					ThrowRowChangeError(row, count, false, ref result);
				}

				var newRange = this.BoundTable.Range;
				RaiseRangeChanged(oldFirstRowIndex, -1, count, -1, TableChangeEventType.RemoveRow);
			}
			else
			{
				if(this.HeaderRowVisible)
					row++;
				this.Model.RemoveTableRows(row, count);
			}
		}

		/// <summary>
		/// Indexes outside 0..ColumnCount - 1 are ignored. With an owner and a visible totals row,
		/// the formula is written into the totals cell and the column's label is cleared. Otherwise
		/// it is stored on the column with one leading '=' removed, so '=SUM(x)' is kept as
		/// 'SUM(x)'.
		/// </summary>
		internal void SetColumnTotalFormula(int index, string formula)
		{
			if (index < 0)
				return ;
			if (index >= ColumnCount)
				return ;
			var worksheet = Owner;
			if (worksheet != null && TotalRowVisible)
			{
				var mcolumn = TableColumns[index];

				worksheet.SetFormula(this.TotalRowIndex, index + FirstColumnIndex, formula);
				mcolumn.TotalLabel = string.Empty;
			}
			else
			{
				var mcolumn = GetColumn(index);

				// remove = if has.
				if (!string.IsNullOrEmpty(formula) && formula[0] == '=')
					formula = formula.Substring(1);
				mcolumn.TotalFormula = formula;
			}
		}

		/// <summary>
		/// Bound: the core table sets the totals function. Detached: the parser builds a subtotal
		/// formula for the column's name and the function, which is stored as the total formula.
		/// </summary>
		internal void SetColumnTotalsFunction(int column, GrapeCity.Spreadsheet.TotalsCalculation func)
		{
			if (BoundTable != null)
			{
				BoundTable.SetTotalsRowFormula(column, func);
				return;
			}
			SetColumnTotalFormula(column, FarPoint.Win.Spread.Model.Parser.Default.FormatSubtotal(TableColumns[column].Name, func));
		}

		/// <summary>
		/// Bound: reads the function from the core table. Detached: the parser works it out again
		/// from the stored total formula, the table name and the escaped column name.
		/// </summary>
		internal GrapeCity.Spreadsheet.TotalsCalculation GetColumnTotalsFunction(int column)
		{
			if (BoundTable != null)
			{
				return BoundTable[column].TotalsRowFunction;
			}
			return FarPoint.Win.Spread.Model.Parser.Default.ParseSubtotalCalculation(Name, FarPoint.Win.Spread.Model.Parser.TableReferenceFormatter.EscapeColumnNameOnly(TableColumns[column].Name, false), TableColumns[column].TotalFormula);
		}

		/// <summary>
		/// An explicit style wins. Otherwise a name is looked up in the owner's NamedStyles and
		/// wrapped in a new StyleInfo, so callers never change the named style itself. Returns null
		/// when there is neither a style nor a usable name.
		/// </summary>
		private StyleInfo ResolveStyle(StyleInfo style, string styleName)
		{
			if (style != null)
				return style;
			if (!string.IsNullOrEmpty(styleName) && Owner != null && Owner.NamedStyles != null)
			{
				var namedStyle = Owner.NamedStyles.Find(styleName);
				return new StyleInfo(namedStyle) as StyleInfo;
			}
			return null;
		}

		/// <summary>
		/// Passes the bound table's workbook, or null while detached, to ComposeDataRowStyle.
		/// </summary>
		internal StyleInfo GetDataRowStyleInfo(int column)
		{
			var spWb = BoundTable != null ? GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(BoundTable).Workbook as GrapeCity.Spreadsheet.Win.SpreadWorkbook : null;
			return ComposeDataRowStyle(column, spWb);
		}

		/// <summary>
		/// Bound: starts from the column's named data-row style. If the column also has direct
		/// formatting, that formatting is converted into a new StyleInfo and the named style is
		/// merged into it. Without direct formatting the named style alone is returned, which may
		/// be null. Detached: the stored ColumnStyleSet entry is resolved.
		/// </summary>
		private StyleInfo ComposeDataRowStyle(int column, GrapeCity.Spreadsheet.Win.SpreadWorkbook wb)
		{
			if (BoundTable != null)
			{
				var styleName = BoundTable[column].DataRowStyle;
				StyleInfo style = null;
				if (!string.IsNullOrEmpty(styleName))
				{
					style = ResolveStyle(null, styleName);
				}
				var formatting = BoundTable[column].DataRowFormatting;
				if (GrapeCity.Spreadsheet.Win.SCStyleExtensions.IsEmpty(formatting))
					return style;
				var ret = new StyleInfo();
				// wb is used whenever the column has direct formatting, so callers pass the bound
				// table's workbook.
				wb.ConvertToStyleInfo(formatting.StyleFormat, ret);
				string formatStr = null;
				// The named style's format string is saved before the merge, so it can be put back
				// if the merged general cell type has none.
				if (style != null)
				{
					GeneralCellType type;
					if ((type = (style.CellType as GeneralCellType)) != null)
						formatStr = type.FormatString;
				}
				ret.Merge(style);
				GeneralCellType type2;
				if ((type2 = (ret.CellType as GeneralCellType)) != null)
				{
					if (string.IsNullOrEmpty(type2.FormatString))
						type2.FormatString = formatStr;
				}
				return ret;
			}
			// Detached: the entry holds either a style object or a style name, and ResolveStyle
			// accepts either.
			var data = state.ColumnStyles[column] as ColumnStyleSet;
			if (data != null)
			{
				return ResolveStyle(data.DataStyle as StyleInfo, data.DataStyle as string);
			}
			return null;
		}

		/// <summary>
		/// Returns only a name; a detached entry that holds a style object gives null.
		/// </summary>
		internal string GetDataRowStyleName(int column)
		{
			if (BoundTable != null)
			{
				return BoundTable[column].DataRowStyle;
			}
			var data = state.ColumnStyles[column] as ColumnStyleSet;
			if (data != null)
			{
				return data.DataStyle as string;
			}
			return null;
		}

		/// <summary>
		/// Passes the bound table's workbook, or null while detached, to ComposeHeaderRowStyle.
		/// </summary>
		internal StyleInfo GetHeaderRowStyleInfo(int column)
		{
			var wb = BoundTable != null ? GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(BoundTable).Workbook as GrapeCity.Spreadsheet.Win.SpreadWorkbook : null;
			return ComposeHeaderRowStyle(column, wb);
		}

		/// <summary>
		/// Same scheme as ComposeDataRowStyle, using the column's header-row style name and header
		/// formatting.
		/// </summary>
		private StyleInfo ComposeHeaderRowStyle(int column, GrapeCity.Spreadsheet.Win.SpreadWorkbook wb)
		{
			if (BoundTable != null)
			{
				var styleName = BoundTable[column].HeaderRowStyle;
				StyleInfo style = null;
				if (!string.IsNullOrEmpty(styleName))
				{
					style = ResolveStyle(null, styleName);
				}
				var formatting = BoundTable[column].HeaderRowFormatting;
				if (GrapeCity.Spreadsheet.Win.SCStyleExtensions.IsEmpty(formatting))
					return style;
				var ret = new StyleInfo();
				wb.ConvertToStyleInfo(formatting.StyleFormat, ret);
				string formatStr = null;
				if (style != null)
				{
					GeneralCellType type;
					if ((type = (style.CellType as GeneralCellType)) != null)
						formatStr = type.FormatString;
				}
				ret.Merge(style);
				GeneralCellType type2;
				if ((type2 = (ret.CellType as GeneralCellType)) != null)
				{
					if (string.IsNullOrEmpty(type2.FormatString))
						type2.FormatString = formatStr;
				}
				return ret;
			}
			var data = state.ColumnStyles[column] as ColumnStyleSet;
			if (data != null)
			{
				return ResolveStyle(data.HeaderStyle as StyleInfo, data.HeaderStyle as string);
			}
			return null;
		}

		/// <summary>
		/// Returns only a name; a detached entry that holds a style object gives null.
		/// </summary>
		internal string GetHeaderRowStyleName(int colIndex)
		{
			if (BoundTable != null)
			{
				return BoundTable[colIndex].HeaderRowStyle;
			}
			var data = state.ColumnStyles[colIndex] as ColumnStyleSet;
			if (data != null)
			{
				return data.HeaderStyle as string;
			}
			return null;
		}

		/// <summary>
		/// Passes the bound table's workbook, or null while detached, to ComposeTotalRowStyle.
		/// </summary>
		internal StyleInfo GetTotalRowStyleInfo(int column)
		{
			var wb = BoundTable != null ? GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(BoundTable).Workbook as GrapeCity.Spreadsheet.Win.SpreadWorkbook : null;
			return ComposeTotalRowStyle(column, wb);
		}

		/// <summary>
		/// Same scheme as ComposeDataRowStyle, using the column's totals-row style name and totals
		/// formatting.
		/// </summary>
		private StyleInfo ComposeTotalRowStyle(int column, GrapeCity.Spreadsheet.Win.SpreadWorkbook wb = null)
		{
			if (BoundTable != null)
			{
				var styleName = BoundTable[column].TotalsRowStyle;
				StyleInfo style = null;
				if (!string.IsNullOrEmpty(styleName))
				{
					style = ResolveStyle(null, styleName);
				}
				var formatting = BoundTable[column].TotalsRowFormatting;
				if (GrapeCity.Spreadsheet.Win.SCStyleExtensions.IsEmpty(formatting))
					return style;
				var ret = new StyleInfo();
				wb.ConvertToStyleInfo(formatting.StyleFormat, ret);
				string formatStr = null;
				if (style != null)
				{
					GeneralCellType type;
					if ((type = (style.CellType as GeneralCellType)) != null)
						formatStr = type.FormatString;
				}
				ret.Merge(style);
				GeneralCellType type2;
				if ((type2 = (ret.CellType as GeneralCellType)) != null)
				{
					if (string.IsNullOrEmpty(type2.FormatString))
						type2.FormatString = formatStr;
				}
				return ret;
			}
			var data = state.ColumnStyles[column] as ColumnStyleSet;
			if (data != null)
			{
				return ResolveStyle(data.TotalStyle as StyleInfo, data.TotalStyle as string);
			}
			return null;
		}

		/// <summary>
		/// Returns only a name; a detached entry that holds a style object gives null.
		/// </summary>
		internal string GetTotalRowStyleName(int column)
		{
			if (BoundTable != null)
			{
				return BoundTable[column].TotalsRowStyle;
			}
			var data = state.ColumnStyles[column] as ColumnStyleSet;
			if (data != null)
			{
				return data.TotalStyle as string;
			}
			return null;
		}

		/// <summary>
		/// Detached only, since it reads state.ColumnStyles. The column's entry is created on
		/// demand only when create is true, so clearing a style on a column that never had one
		/// stores nothing and returns null.
		/// </summary>
		private ColumnStyleSet GetColumnStyleSet(int column, bool create)
		{
			var obj = state.ColumnStyles[column];
			if (obj == null && create)
			{
				obj = new ColumnStyleSet();
				state.ColumnStyles[column] = obj;
			}
			return obj as ColumnStyleSet;
		}

		/// <summary>
		/// Bound: copies css into the column's header formatting and records a style name, either
		/// the one given or the name of a NamedStyle; a null css clears any header formatting.
		/// Detached: stores a NamedStyle by name and any other style as an object. Both paths then
		/// paint the header cell.
		/// </summary>
		internal void SetHeaderRowStyle(int column, StyleInfo css, string style = null)
		{
			if (this.BoundTable != null)
			{
				if (css != null)
				{
					GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable[column].HeaderRowFormatting, css, Workbook);
					if (string.IsNullOrEmpty(style))
					{
						NamedStyle ns;
						if ((ns = (css as NamedStyle)) != null)
							style = ns.Name;
					}
					BoundTable.SetHeaderRowStyle(column, style);
				}
				else
				{
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasHeaderRowFormatting(BoundTable[column]))
						BoundTable[column].HeaderRowFormatting.Clear();
				}
				ApplyHeaderCellStyle(column, css);
			}
			else
			{
				// create is css != null, so a null style on a column without an entry is a no-op.
				var data = GetColumnStyleSet(column, css != null);
				if (data != null)
				{
					if (css is NamedStyle)
						data.HeaderStyle = ((NamedStyle)css).Name;
					else
						data.HeaderStyle = css;
					ApplyHeaderCellStyle(column, css);
				}
			}
		}

		/// <summary>
		/// Bound: resolves the name into a copied StyleInfo and goes through SetHeaderRowStyle with
		/// the name kept. Detached: stores only the name and paints the header cell with the
		/// resolved style.
		/// </summary>
		internal void SetHeaderRowStyleName(int column, string styleName)
		{
			if (this.BoundTable != null)
			{
				StyleInfo css = null;
				if (!string.IsNullOrEmpty(styleName) && Owner.NamedStyles != null)
				{
					var style = Owner.NamedStyles.Find(styleName) as StyleInfo;
					css = new StyleInfo(style) as StyleInfo;
				}
				this.SetHeaderRowStyle(column, css, styleName);
			}
			else
			{
				var data = this.GetColumnStyleSet(column, !string.IsNullOrEmpty(styleName));

				if (data != null)
				{
					data.HeaderStyle = styleName;
					ApplyHeaderCellStyle(column, (StyleInfo)ResolveStyle(null, styleName));
				}
			}
		}

		/// <summary>
		/// Paints one header cell. Skipped without an owner, while the sheet is loading, or when no
		/// header row is shown. It passes apply = false, so a null style changes nothing and a
		/// non-null one is composed over the cell's own style.
		/// </summary>
		private void ApplyHeaderCellStyle(int column, StyleInfo style)
		{
			if (owner == null)
				return;
			if (owner.isLoading)
				return;
			if (this.HeaderRowVisible)
				this.ApplyStyleToRange(new FarPoint.Win.Spread.Model.CellRange(this.HeaderRowIndex, this.FirstColumnIndex + column, 1, 1), style, false);
		}

		/// <summary>
		/// Writes styles into the sheet's StyleModel cell by cell, giving each cell its own copy of
		/// css; a NamedStyle is copied into a plain StyleInfo. With apply false the cell's existing
		/// direct style is composed into the copy, and a null css returns at once. With apply true
		/// the copy replaces the cell's direct style, and a null css clears it.
		/// </summary>
		private void ApplyStyleToRange(FarPoint.Win.Spread.Model.CellRange range, StyleInfo css, bool apply)
		{
			if (owner == null)
				return;
			var styleModel = owner.StyleModel;
			if (owner != null && range != null)
			{
				if (apply == false && css == null)
					return;
				for (int i = range.Row; i < range.Row + range.RowCount; i++)
				{
					for (int j = range.Column; j < range.Column + range.ColumnCount; j++)
					{
						StyleInfo css1 = null;
						NamedStyle ns = css as NamedStyle;
						if(ns != null)
						{
							css1 = new StyleInfo();
							ns.CopyTo(css1);
						}
						else if (css != null)
						{
							css1 = new StyleInfo(css);
						}
						// css1 is non-null here, because a null css with apply false returned
						// earlier.
						if (apply == false)
							css1.Compose(styleModel.GetDirectInfo(i, j, null), true);
						styleModel.SetDirectInfo(i, j, css1);
					}
				}
			}
		}

		/// <summary>
		/// Repaints the header, data and totals cells of every column from the composed styles;
		/// PushToTable calls it after binding.
		/// </summary>
		private void ApplyColumnStyles()
		{
			int colCount = this.DataRange.ColumnCount;
			var wb = BoundTable != null ? GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(BoundTable).Workbook as GrapeCity.Spreadsheet.Win.SpreadWorkbook : null;
			for (int i = 0; i < colCount; i++)
			{
				ApplyHeaderCellStyle(i, ComposeHeaderRowStyle(i, wb));
				ApplyDataColumnStyle(i, ComposeDataRowStyle(i, wb));
				ApplyTotalCellStyle(i, ComposeTotalRowStyle(i, wb));
			}
		}

		/// <summary>
		/// Bound: copies css into the column's data formatting and records a style name; a null css
		/// clears it. Detached: stores a name or an object. Both paths then paint the column's data
		/// cells.
		/// </summary>
		internal void SetDataRowStyle(int column, StyleInfo css, string style = null)
		{
			if (this.BoundTable != null)
			{
				if (css != null)
				{
					GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable[column].DataRowFormatting, css, Workbook);
					if (string.IsNullOrEmpty(style))
					{
						NamedStyle ns;
						if ((ns = (css as NamedStyle)) != null)
							style = ns.Name;
					}
					BoundTable.SetDataRowStyle(column, style);
				}
				else
				{
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasDataRowFormatting(BoundTable[column]))
						BoundTable[column].DataRowFormatting.Clear();
				}
				ApplyDataColumnStyle(column, css);
			}
			else
			{
				// create is css != null, so a null style on a column without an entry is a no-op.
				var data = GetColumnStyleSet(column, css != null);
				if (data != null)
				{
					if (css is NamedStyle)
						data.DataStyle = ((NamedStyle)css).Name;
					else
						data.DataStyle = css;
					ApplyDataColumnStyle(column, css);
				}
			}
		}

		/// <summary>
		/// Bound: resolves the name and goes through SetDataRowStyle. Detached: stores only the
		/// name and paints with the resolved style.
		/// </summary>
		internal void SetDataRowStyleName(int column, string styleName)
		{
			if (this.BoundTable != null)
			{
				StyleInfo css = null;
				if (!string.IsNullOrEmpty(styleName) && Owner.NamedStyles != null)
				{
					var style = Owner.NamedStyles.Find(styleName) as StyleInfo;
					css = new StyleInfo(style) as StyleInfo;
				}
				this.SetDataRowStyle(column, css, styleName);
			}
			else
			{
				var data = this.GetColumnStyleSet(column, !string.IsNullOrEmpty(styleName));
				if (data != null)
				{
					data.DataStyle = styleName;
					ApplyDataColumnStyle(column, (StyleInfo)ResolveStyle(null, styleName));
				}
			}
		}

		/// <summary>
		/// Bound tables paint data cells only when the owner's UseSpreadCommonStyle is set. Skipped
		/// without an owner or while loading. Uses apply = false, so a null style leaves the cells
		/// alone.
		/// </summary>
		private void ApplyDataColumnStyle(int column, StyleInfo style)
		{
			if (BoundTable != null && !owner.UseSpreadCommonStyle)
				return;
			if (owner == null)
				return;
			if (owner.isLoading)
				return;
			var range = this.GetDataRowRange(column);
			ApplyStyleToRange(range, style, false);
		}

		/// <summary>
		/// Reads the bound table or the detached model. Excludes the header and totals rows: rows 10..19 with both shown
		/// give rows 11..18 (8 rows) of the given column.
		/// </summary>
		internal FarPoint.Win.Spread.Model.CellRange GetDataRowRange(int column)
		{
			var firstRowIndex = FirstRowIndex;
			var firstColumnIndex = FirstColumnIndex;
			var rowCount = LastRowIndex - firstRowIndex + 1;
			var colCount = LastColumnIndex - firstColumnIndex + 1;
			if (HeaderRowVisible)
			{
				firstRowIndex++;
				rowCount--;
			}
			if (TotalRowVisible)
				rowCount--;
			return new FarPoint.Win.Spread.Model.CellRange(firstRowIndex, column + firstColumnIndex, rowCount, 1);
		}

		/// <summary>
		/// Bound: copies css into the column's totals formatting and records a style name; a null
		/// css clears it. Detached: stores a name or an object. Both paths then paint the totals
		/// cell.
		/// </summary>
		internal void SetTotalRowStyle(int column, StyleInfo css, string style = null)
		{
			if (this.BoundTable != null)
			{
				if (css != null)
				{
					GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable[column].TotalsRowFormatting, css, Workbook);
					if (string.IsNullOrEmpty(style))
					{
						NamedStyle ns;
						if ((ns = (css as NamedStyle)) != null)
							style = ns.Name;
					}
					BoundTable.SetTotalsRowStyle(column, style);
				}
				else
				{
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasTotalsRowFormatting(BoundTable[column]))
						BoundTable[column].TotalsRowFormatting.Clear();
				}
				ApplyTotalCellStyle(column, css);
			}
			else
			{
				var data = GetColumnStyleSet(column, css != null);
				if (data != null)
				{
					if (css is NamedStyle)
						data.TotalStyle = ((NamedStyle)css).Name;
					else
						data.TotalStyle = css;
					ApplyTotalCellStyle(column, css);
				}
			}
		}

		/// <summary>
		/// Bound: resolves the name and goes through SetTotalRowStyle. Detached: stores only the
		/// name and paints with the resolved style.
		/// </summary>
		internal void SetTotalRowStyleName(int column, string styleName)
		{
			if (this.BoundTable != null)
			{
				StyleInfo css = null;
				if (!string.IsNullOrEmpty(styleName) && Owner.NamedStyles != null)
				{
					var style = Owner.NamedStyles.Find(styleName) as StyleInfo;
					css = new StyleInfo(style) as StyleInfo;
				}
				this.SetTotalRowStyle(column, css, styleName);
			}
			else
			{
				var data = this.GetColumnStyleSet(column, !string.IsNullOrEmpty(styleName));

				if (data != null)
				{
					data.TotalStyle = styleName;
					ApplyTotalCellStyle(column, (StyleInfo)ResolveStyle(null, styleName));
				}
			}
		}

		/// <summary>
		/// Unlike the header and data painters this passes apply = true, so the totals cell's
		/// direct style is replaced, and a null style clears it. Skipped without an owner, while
		/// loading, or when the totals row is hidden.
		/// </summary>
		private void ApplyTotalCellStyle(int column, StyleInfo style)
		{
			if (owner == null)
				return;
			if (owner.isLoading)
				return;
			if (TotalRowVisible)
				this.ApplyStyleToRange(new FarPoint.Win.Spread.Model.CellRange(TotalRowIndex, FirstColumnIndex + column, 1, 1), style, true);
		}

		/// <summary>
		/// Renames every column at once. It returns false and changes nothing when the count
		/// differs from the column count or the names are not unique.
		/// </summary>
		public bool SetColumnNames(string[] names)
		{
			return SetColumnNamesInternal(names, null);
		}

		/// <summary>
		/// ignoreColumnNameCheck stays true across the whole rename, and every return path resets
		/// it.
		/// </summary>
		internal bool SetColumnNamesInternal(string[] names, int[] ids)
		{
			ignoreColumnNameCheck = true;
			if (names == null || names.Length != TableColumns.Count)
			{
				ignoreColumnNameCheck = false;
				return false;
			}
			// Uniqueness is case-insensitive and empty names are skipped, so ['A','a'] or ['A','']
			// leave the dictionary smaller than the array and fail.
			var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (var name in names)
			{
				if (!string.IsNullOrEmpty(name))
					dict[name] = name;
			}
			if (dict.Count != names.Length)
			{
				ignoreColumnNameCheck = false;
				return false;
			}
			for (int i = 0; i < names.Length; i++)
			{
				if (BoundTable != null)
				{
					BoundTable.SetColumnName(i, names[i]);
					// With headers shown, the header cells are invalidated after each rename so
					// the new names are redrawn.
					if (BoundTable.ShowHeaders)
					{
						var range = BoundTable.Range;
						owner.InvalidateTableHeaders(BoundTable, range.Column, range.Column2);
					}
				}
				else
				{
					if (ids != null)
					{
						var c = Model.Columns[i];
						c.Id = ids[i];
						c._name = names[i];
					}
					else
					{
						var c = Model.Columns[i];
						c.Id = 0;
						c._name = names[i];
					}
				}
			}
			ignoreColumnNameCheck = false;
			// Detached: SyncColumnNames then writes the names into the header cells without
			// reading them back from the sheet.
			if (BoundTable == null)
				SyncColumnNames(false, true, false, false);
			return true;
		}

		internal object CaptureColumnNames()
		{
			string[] names = new string[TableColumns.Count];
			var k = names.Length;
			var autoGenerated = new bool[k];
			var ids = new uint[k];
			if (this.BoundTable != null)
			{
				for (int i = k - 1; i >= 0; i--)
				{
					string name;
					bool auto;
					uint id;
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetColumnNameAndAutoGenerated(this.BoundTable, i, out name, out auto, out id);
					names[i] = name;
					ids[i] = id;
					autoGenerated[i] = auto;
				}
				return new TableViewSnapshot(names, autoGenerated, ids);
			}

			for (int i = names.Length - 1; i >= 0; i--)
			{
				var c = Model.Columns[i];
				names[i] = c.Name;
				autoGenerated[i] = c.Id == -1 || c.Id > 0;
				ids[i] = (uint)c.Id;
			}
			return new TableViewSnapshot(names, autoGenerated, ids);
		}

		/// <summary>
		/// Bound: replays the snapshot only when all three arrays exist, have equal lengths and
		/// match the column count; otherwise it silently does nothing. Detached: only the names are
		/// reapplied through SetColumnNames, which may refuse them.
		/// </summary>
		internal void RestoreColumnNames(object names)
		{
			var data = names as TableViewSnapshot;
			if (data != null)
			{
				if (BoundTable != null)
				{
					string[] columnNames = data.Names;
					bool[] autoGen = data.AutoGenerated;
					uint[] ids = data.ColumnIds;
					if (columnNames == null || autoGen == null || ids == null)
						return;
					if (autoGen.Length != columnNames.Length || ids.Length != columnNames.Length)
						return;
					if (ColumnCount != columnNames.Length)
						return;
					((TableHandle)(object)BoundTable).GenerateTableColumnNames(columnNames, autoGen, ids);
				}
				else
				{
					this.SetColumnNames(data.Names as string[]);
				}
			}
		}

		/// <summary>
		/// Gets the formatting of the data rows in this TableView.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleInfo TableDataRowStyle
		{
			// Bound: converts the table's data-row formatting into a new StyleInfo, taking the
			// border from the table-wide border formatting when one is set; null when there is no
			// data-row formatting. Detached: resolves the stored style object, then the stored
			// name.
			get
			{
				if (this.BoundTable != null)
				{
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasDataRowFormatting(BoundTable))
					{
						var formatting = this.BoundTable.DataRowFormatting;
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasTableBorderFormatting(this.BoundTable))
							formatting.Border = this.BoundTable.BorderFormatting.Border;
						var dataStyle = new StyleInfo();
						Workbook.ConvertToStyleInfo(formatting.StyleFormat, dataStyle);
						return dataStyle;
					}
					return null;
				}
				return ResolveStyle(state.DataRowStyle, state.DataRowStyleName);
			}
			// Stores the value table-wide and then pushes it to every column through
			// SetDataRowStyle, which also paints the cells, so setting it overwrites each column's
			// own data style. A NamedStyle keeps its name; any other style clears the stored name.
			set
			{
				if (this.BoundTable != null)
				{
					if (value != null)
					{
						GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable.DataRowFormatting, value, Workbook);
						if (value is NamedStyle)
						{
							DifferentialFormatExtensions.SetStyleName(this.BoundTable.DataRowFormatting, ((NamedStyle)value).Name);
						}
						else
						{
							DifferentialFormatExtensions.SetStyleName(this.BoundTable.DataRowFormatting, null);
						}

					}
					else
					{
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasDataRowFormatting(BoundTable))
							BoundTable.DataRowFormatting.Clear();
					}
				}
				else
				{
					if (value is NamedStyle)
						state.DataRowStyleName = ((NamedStyle)value).Name;
					else
						state.DataRowStyle = value;
				}
				var count = DataRange.ColumnCount;
				for (int i = 0; i < count; i++)
				{
					SetDataRowStyle(i, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the TableDataRowStyle.
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TableDataRowStyleName
		{
			// Bound: the style name stored on the table's data-row formatting. Detached: the
			// stored name.
			get
			{
				if (BoundTable != null)
					return DifferentialFormatExtensions.GetStyleName(BoundTable.DataRowFormatting);
				return state.DataRowStyleName;
			}
			// Bound: an empty or unknown name leaves css null, which clears the table-wide
			// formatting and every column's data formatting. Detached: only the name is stored and
			// pushed to each column.
			set
			{
				StyleInfo css = null;
				var count = this.DataRange.ColumnCount;
				if (this.BoundTable != null)
				{
					if (!string.IsNullOrEmpty(value) && Owner.NamedStyles != null)
					{
						var style = Owner.NamedStyles.Find(value) as StyleInfo;
						css = new StyleInfo(style) as StyleInfo;
					}

					if (css != null)
					{
						GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable.DataRowFormatting, css, Workbook);
						DifferentialFormatExtensions.SetStyleName(BoundTable.DataRowFormatting, value);
					}
					else
					{
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasDataRowFormatting(BoundTable))
							BoundTable.DataRowFormatting.Clear();
					}

					for (int i = 0; i < count; i++)
					{
						SetDataRowStyle(i, css, value);
					}

				}
				else
				{
					state.DataRowStyleName = value;
					for (int i = 0; i < count; i++)
					{
						SetDataRowStyleName(i, value);
					}
				}
			}
		}


		/// <summary>
		/// Gets the formatting of the header rows in this TableView.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleInfo TableHeaderRowStyle
		{
			// Same as the data-row getter, with the header-row formatting and its header border
			// formatting.
			get
			{
				if (this.BoundTable != null)
				{
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasHeaderRowFormatting(BoundTable))
					{
						var formatting = this.BoundTable.HeaderRowFormatting;
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasHeaderRowBorderFormatting(this.BoundTable))
							formatting.Border = this.BoundTable.HeaderRowBorderFormatting.Border;
						var stlye = new StyleInfo();
						Workbook.ConvertToStyleInfo(formatting.StyleFormat, stlye);
						return stlye;
					}
					return null;
				}
				return ResolveStyle(state.HeaderRowStyle, state.HeaderRowStyleName);
			}
			// Stores the value table-wide and pushes it to every column through SetHeaderRowStyle,
			// which paints the header cells.
			set
			{
				if (this.BoundTable != null)
				{
					if (value != null)
					{
						GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable.HeaderRowFormatting, value, Workbook);
						if (value is NamedStyle)
						{
							DifferentialFormatExtensions.SetStyleName(this.BoundTable.HeaderRowFormatting, ((NamedStyle)value).Name);
						}
						else
						{
							DifferentialFormatExtensions.SetStyleName(this.BoundTable.HeaderRowFormatting, null);
						}
					}
					else
					{
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasHeaderRowFormatting(BoundTable))
							BoundTable.HeaderRowFormatting.Clear();
					}
				}
				else
				{
					if (value is NamedStyle)
						state.HeaderRowStyleName = ((NamedStyle)value).Name;
					else
						state.HeaderRowStyle = value;
				}
				var count = DataRange.ColumnCount;
				for (int i = 0; i < count; i++)
				{
					SetHeaderRowStyle(i, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the TableHeaderRowStyle.
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TableHeaderRowStyleName
		{
			// Bound: the style name stored on the header-row formatting. Detached: the stored
			// name.
			get
			{
				if (this.BoundTable != null)
					return DifferentialFormatExtensions.GetStyleName(BoundTable.HeaderRowFormatting);
				return state.HeaderRowStyleName;
			}
			// Bound: the name is resolved into a copied style, which is copied to the table and to
			// each column. Detached: only the name is stored and pushed to each column.
			set
			{
				StyleInfo css = null;
				var count = DataRange.ColumnCount;

				if (this.BoundTable != null)
				{
					if (Owner != null && Owner.NamedStyles != null)
					{
						var style = Owner.NamedStyles.Find(value) as StyleInfo;
						css = new StyleInfo(style) as StyleInfo;
					}
					if (css != null)
					{
						GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable.HeaderRowFormatting, css, Workbook);
						DifferentialFormatExtensions.SetStyleName(this.BoundTable.HeaderRowFormatting, value);
					}
					else
					{
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasHeaderRowFormatting(BoundTable))
							BoundTable.HeaderRowFormatting.Clear();
					}

					for (int i = 0; i < count; i++)
					{
						SetHeaderRowStyle(i, css, value);
					}
				}
				else
				{
					state.HeaderRowStyleName = value;
					for (int i = 0; i < count; i++)
					{
						SetHeaderRowStyleName(i, value);
					}
				}
			}
		}

		/// <summary>
		/// Gets the formatting of the total rows in this TableView.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public StyleInfo TableTotalRowStyle
		{
			// Same as the data-row getter, with the totals-row formatting and its totals border
			// formatting.
			get
			{
				if (this.BoundTable != null)
				{
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasTotalsRowFormatting(this.BoundTable))
					{
						var formatting = this.BoundTable.TotalsRowFormatting;
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasTotalsRowBorderFormatting(this.BoundTable))
							formatting.Border = this.BoundTable.TotalsRowBorderFormatting.Border;
						var stlye = new StyleInfo();
						Workbook.ConvertToStyleInfo(formatting.StyleFormat, stlye);
						return stlye;
					}
					return null;
				}
				return ResolveStyle(state.TotalRowStyle, state.TotalRowStyleName);
			}
			// Stores the value table-wide and pushes it to every column through SetTotalRowStyle,
			// which replaces the totals cells' styles.
			set
			{
				if (this.BoundTable != null)
				{
					if (value != null)
					{
						GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable.TotalsRowFormatting, value, Workbook);
						if (value is NamedStyle)
						{
							DifferentialFormatExtensions.SetStyleName(this.BoundTable.TotalsRowFormatting, ((NamedStyle)value).Name);
						}
						else
						{
							DifferentialFormatExtensions.SetStyleName(this.BoundTable.TotalsRowFormatting, null);
						}

					}
					else
					{
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasTotalsRowFormatting(BoundTable))
							BoundTable.TotalsRowFormatting.Clear();
					}
				}
				else
				{
					if (value is NamedStyle)
						state.TotalRowStyleName = ((NamedStyle)value).Name;
					else
						state.TotalRowStyle = value;
				}
				var count = DataRange.ColumnCount;
				for (int i = 0; i < count; i++)
				{
					SetTotalRowStyle(i, value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the TableTotalRowStyle.
		/// </summary>
		[DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string TableTotalRowStyleName
		{
			// Bound: the style name stored on the totals-row formatting. Detached: the stored
			// name.
			get
			{
				if (BoundTable != null)
					return DifferentialFormatExtensions.GetStyleName(BoundTable.TotalsRowFormatting);
				return state.TotalRowStyleName;
			}
			// Bound: the name is resolved into a copied style, which is copied to the table and to
			// each column. Detached: only the name is stored and pushed to each column.
			set
			{
				StyleInfo css = null;
				var count = DataRange.ColumnCount;

				if (BoundTable != null)
				{
					if (Owner != null && Owner.NamedStyles != null)
					{
						var style = Owner.NamedStyles.Find(value) as StyleInfo;
						css = new StyleInfo(style) as StyleInfo;
					}
					if (css != null)
					{
						GrapeCity.Spreadsheet.Win.SCStyleExtensions.CopyFrom(BoundTable.TotalsRowFormatting, css, Workbook);
						DifferentialFormatExtensions.SetStyleName(this.BoundTable.TotalsRowFormatting, value);
					}
					else
					{
						if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.HasTotalsRowFormatting(BoundTable))
							BoundTable.TotalsRowFormatting.Clear();
					}

					for (int i = 0; i < count; i++)
					{
						SetTotalRowStyle(i, css, value);
					}
				}
				else
				{
					state.TotalRowStyleName = value;
					for (int i = 0; i < count; i++)
					{
						SetTotalRowStyleName(i, value);
					}
				}
			}
		}

		/// <summary>
		/// Set the formula of the specified column in the table data.
		/// </summary>
		/// <param name="columnIndex">The column index.</param>
		/// <param name="formula">The column calculate formula</param>
		public void SetDataColumnFormula(int columnIndex, string formula)
		{
			// Bound: the core table sets the formula. Detached: it is stored on the model's
			// column.
			if (columnIndex < 0 || columnIndex > this.ColumnCount)
				throw new ArgumentOutOfRangeException("Exp_ColumnIndexOutOfRange");
			if (BoundTable != null)
			{
				BoundTable.SetColumnFormula(columnIndex, formula, false, true);
			}
			else
			{
				var Model = this.Model;
				Model.Columns[columnIndex].DataFormula = formula;
			}
		}

		/// <summary>
		/// Gets the specified column calculate formula.
		/// </summary>
		/// <param name="columnIndex">The column index.</param>
		/// <returns>The table column formula</returns>
		public string GetDataColumnFormula(int columnIndex)
		{
			// Bound: read from the core table. Detached: the model column's stored formula.
			if (columnIndex < 0 || columnIndex > this.ColumnCount)
				throw new ArgumentOutOfRangeException("Exp_ColumnIndexOutOfRange");
			if (BoundTable != null)
			{
				return BoundTable.GetColumnFormula(columnIndex);
			}
			return Model.Columns[columnIndex].DataFormula;
		}

		/// <summary>
		/// Bound: built from the table's sort on each read. Detached: the pending array itself, so
		/// writing into the returned array changes the pending keys. Setting it while bound applies
		/// the keys to the table's sort.
		/// </summary>
		internal ComplexSortInfo[] TableSortInfo
		{
			get
			{
				if (BoundTable != null)
				{
					return SortApplier.GetSortInfos(BoundTable.Sort);
				}
				return pendingSortInfo;
			}
			set
			{
				if (BoundTable != null)
				{
					SortApplier.ApplySortInfos(BoundTable.Sort, value);
				}
				else
				{
					pendingSortInfo = value;
				}
			}
		}

		/// <summary>
		/// Gets the column settings that belongs to this table.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public TableViewColumnCollection TableColumns
		{
			// A new wrapper over this view is created on each read.
			get
			{
				return new TableViewColumnCollection(this);
			}
		}

		/// <summary>
		/// Sorts the table using the specified sort information.
		/// </summary>
		/// <param name="tblsSortInfo">The ComplexSortInfo array.</param>
		public void Sort(ComplexSortInfo[] tblsSortInfo)
		{
			// Only bound tables sort; a detached view or a null array does nothing. Each key is
			// checked against the column count, then against every other key for a clash, then
			// copied with its index made absolute before the table's sort is set and applied.
			if (this.BoundTable != null && tblsSortInfo != null)
			{
				int length = tblsSortInfo.Length;
				ComplexSortInfo[] sortInfoLst = new ComplexSortInfo[length];
				for (int i = 0; i < length; i++)
				{
					// Null entries fail this test and leave null slots in the copy.
					if (tblsSortInfo[i] is ComplexSortInfo)
					{
						if (tblsSortInfo[i].Index < 0 || tblsSortInfo[i].Index >= this.ColumnCount)
						{
							throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("Table.SortInfoOutOfRangeMessage"), i.ToString(CultureInfo.InvariantCulture), tblsSortInfo[i].Index.ToString(CultureInfo.InvariantCulture)));
						}
						// Two keys on the same column with the same SortBy clash as follows: a
						// value sort (SortBy.Values) always clashes, color sorts clash only with the
						// same color, and icon sorts clash only with the same icon index.
						for (int j = 0; j < length; j++)
						{
							if (tblsSortInfo[j] != null && i != j && tblsSortInfo[i].Index == tblsSortInfo[j].Index && tblsSortInfo[i].SortBy == tblsSortInfo[j].SortBy)
							{
								if (tblsSortInfo[i].SortBy == SortBy.Values || ((tblsSortInfo[i].SortBy == SortBy.CellColor || tblsSortInfo[i].SortBy == SortBy.FontColor) && tblsSortInfo[i].Color == tblsSortInfo[j].Color) || (tblsSortInfo[i].SortBy == SortBy.CellIcon && tblsSortInfo[i].IconSetIndex == tblsSortInfo[j].IconSetIndex))
								{
									throw new NotSupportedException(string.Format(global::SpreadResources.ResourceStrings2.GetString("Table.SortInfoDuplicate"), this.TableColumns[tblsSortInfo[i].Index].Name));
								}
							}
						}
						// Index 2 in a table starting at column 5 becomes 7.
						ComplexSortInfo info = new ComplexSortInfo(tblsSortInfo[i].Index + this.FirstColumnIndex, tblsSortInfo[i].Ascending);
						info.Color = tblsSortInfo[i].Color;
						info.IconSetIndex = tblsSortInfo[i].IconSetIndex;
						info.SortBy = tblsSortInfo[i].SortBy;
						sortInfoLst[i] = info;
					}
				}
				SortApplier.ApplySortInfos(this.BoundTable.Sort, sortInfoLst);
				this.BoundTable.Sort.Apply(true, true);
			}
		}

		/// <summary>
		/// Bound only. Copies the given sort into the table. With indices it replays a saved row
		/// order, as an undo needs; without, it applies the sort and returns the new order.
		/// SuppressTableRangeCheck is raised around the work and restored in the finally block,
		/// even on failure. Returns indices unchanged while detached.
		/// </summary>
		internal int[] ApplySort(GrapeCity.Spreadsheet.Sort sort, int[] indices, bool calcOnly)
		{
			if (this.BoundTable != null)
			{
				// Data rows exclude the header and totals rows: a range of rows 10..19 with both
				// gives 11..18.
				int firstDataRowIndex = HeaderRowVisible ? (this.DataRange.Row + 1) : this.DataRange.Row;
				int lastDataRowIndex = (this.DataRange.Row + this.DataRange.RowCount) - (TotalRowVisible ? 2 : 1);

				SortApplier.CopySort(this.BoundTable.Sort, sort, calcOnly);
				var cs = SortApplier.GetSortInfos(this.BoundTable.Sort);
				var modePhase2 = owner.SuppressTableRangeCheck;
				owner.SuppressTableRangeCheck = true;
				try
				{
					if (indices != null)
					{
						var undoRange = new GrapeCity.Spreadsheet.Reference(firstDataRowIndex, this.BoundTable.Range.Column, lastDataRowIndex, this.BoundTable.Range.Column2);
						RestoreSortOrder(undoRange, indices);
					}
					else
						indices = (int[])this.BoundTable.Sort.Apply(true, true);
				}
				finally
				{
					owner.SuppressTableRangeCheck = modePhase2;
				}

				// The owner is told of the data change only when a header row is shown.
				if (this.HeaderRowVisible)
					owner.OnTableDataRangeChanged(this);
			}
			return indices;
		}

		/// <summary>
		/// Sort the table data
		/// </summary>
		/// <seealso cref="FarPoint.Win.Spread.TableView.Sort(ComplexSortInfo[])"/>
		public void Sort()
		{
			// Reapplies the current keys; while detached Sort ignores them.
			this.Sort(this.TableSortInfo);
		}

		/// <summary>
		/// Bound: clears the table's sort keys; detached: drops the pending keys.
		/// </summary>
		internal void ClearSort()
		{
			this.TableSortInfo = null;
		}

		/// <summary>
		/// Gets the column's sort information.
		/// </summary>
		/// <param name="index">The column index.</param>
		/// <returns>The ComplexSortInfo array containing the column sort information.</returns>
		internal ComplexSortInfo[] GetSortInfosForColumn(int index)
		{
			// Collects the keys whose column equals index; null while detached or when none match.
			if (this.BoundTable == null)
				return null;
			var sort = this.BoundTable.Sort;
			List<ComplexSortInfo> info = new List<ComplexSortInfo>();
			for (int i = 0; i < sort.Count; i++)
			{
				var key = ((GrapeCity.Spreadsheet.ISort)sort).SortFields[i];
				if (key.Key.Column == index)
					info.Add(new ComplexSortInfo(sort, key));
			}
			if (info.Count == 0)
				return null;
			return info.ToArray();
		}

		internal TableData Model
		{
			// Null while bound, since the state is dropped on binding.
			get
			{
				if (this.state != null )
					return this.state.DataModel;
				return null;
			}
			// Moves the name, property and range subscriptions from the old model to the new one,
			// so model events keep reaching this view's listeners. Needs a non-null state.
			set
			{
				var oldModel = this.state.DataModel;

				if (oldModel != null)
				{
					oldModel.NameChanged -= this.RaiseNameChanged;
					oldModel.NameChanging -= this.RaiseNameChanging;

					oldModel.PropertyChanging -= this.OnModelPropertyChanging;
					oldModel.PropertyChanged -= this.OnModelPropertyChanged;
					oldModel.tableModelRangeChanged -= this.OnModelRangeChanged;
					oldModel.tableModelRangeChanging -= this.OnModelRangeChanging;
				}

				var model = value;
				this.state.DataModel = model;
				if (model != null)
				{
					model.NameChanged += this.RaiseNameChanged;
					model.NameChanging += this.RaiseNameChanging;

					model.PropertyChanging += this.OnModelPropertyChanging;
					model.PropertyChanged += this.OnModelPropertyChanged;
					model.tableModelRangeChanged += this.OnModelRangeChanged;
					model.tableModelRangeChanging += this.OnModelRangeChanging;
				}
			}
		}

		/// <summary>
		/// Bound: the core table's name. Detached: the model's name.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Name
		{
			get
			{
				if(this.BoundTable != null)
				{
					return this.BoundTable.Name;
				}
				else
				{
					return this.Model.Name;
				}
			}
			// An equal name does nothing. Bound renames go to the core table; detached ones go to
			// the model, whose NameChanging and NameChanged events are forwarded to this view's
			// listeners.
			set
			{
				if (value != this.Name)
				{
					if (BoundTable != null)
					{
						var oldName = Name;
						BoundTable.Name = value;
					}
					else
					{
						this.Model.Name = value;
					}
				}
			}
		}

		/// <summary>
		/// Assigning a sheet checks that the table fits it: its last row and column must be below
		/// the sheet's row and column counts, so a table ending at row 99 needs at least 100 rows.
		/// Clearing the owner detaches a bound table first, or drops the detached model's
		/// DataSource.
		/// </summary>
		internal SheetView Owner
		{
			get
			{
				return this.owner;
			}
			set
			{
				if (value != owner)
				{
					if (value != null)
					{
						if (LastRowIndex >= value.RowCount)
						{
							throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
						}
						if (LastColumnIndex >= value.ColumnCount)
						{
							throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
						}
					}
					else if (BoundTable != null)
					{
						Detach();
					}
					else
					{
						Model.DataSource = null;
					}
					owner = value;
				}
			}
		}

		/// <summary>
		/// Makes sure the sheet has a sheet-level filter and the table has its own. A table filter
		/// still tied to another view is retargeted to this one, reinitialized, moved to the owner
		/// sheet, given its event handlers and re-applied. Does nothing without an owner.
		/// </summary>
		internal void EnsureRowFilter(bool applyFilter = true)
		{
			if (owner == null)
				return;

			if (owner.RowFilter == null)
				owner.RowFilter = new HideRowFilter(owner, false);

			if (this.rowFilter == null)
				this.rowFilter = new HideRowFilter(this, true, applyFilter);
			else
			{
				if (this.rowFilter.AttachedTableView != this)
				{
					this.rowFilter.AttachedTableView = this;
					this.rowFilter.InitializeFilters(true, false);
					this.rowFilter.SetSheetView(owner);
					this.rowFilter.UpdateFilterItemSheetViews(owner, false);
					this.rowFilter.SetupEventHandlers();
					this.rowFilter.ApplyAutoFilter();
				}
			}
		}

		/// <summary>
		/// Gets the range that includes the data range in the table.
		/// </summary>
		public FarPoint.Win.Spread.Model.CellRange DataRange
		{
			// The whole table, header and totals rows included. Bound: a new CellRange from the
			// table's range.
			get
			{
				if (this.BoundTable != null)
					return new FarPoint.Win.Spread.Model.CellRange(BoundTable.Range);
				else
					return Model.Range;
			}
		}

		/// <summary>
		/// Direct access to the table filter field, with no attaching or detaching.
		/// </summary>
		internal HideRowFilter TableRowFilterInternal
		{
			get => this.rowFilter;
			set => this.rowFilter = value;
		}

		/// <summary>
		/// Accepts only a HideRowFilter whose column definitions lie inside the table and that is
		/// attached to no sheet or view. The current filter's results are cleared first, then the
		/// new filter is installed and attached.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public IRowFilter TableRowFilter
		{
			get
			{
				return this.rowFilter;
			}
			set
			{
				if (!(value is HideRowFilter))
				{
					throw new InvalidOperationException();
				}
				foreach (FilterColumnDefinition c in value.ColumnDefinitions)
				{
					if (c.ColumnIndex < 0 || c.ColumnIndex >= (this.DataRange.ColumnCount))
						throw new InvalidOperationException();
				}
				var filter = (HideRowFilter)value;

				// The old filter's results are shown again before the attachment check, so a
				// rejected filter still clears them.
				if (this.rowFilter != null && this.rowFilter.SpreadCommonAutoFilter != null)
					((GrapeCity.Spreadsheet.AutoFilter)this.rowFilter.SpreadCommonAutoFilter).ShowAllData(true);

				if (filter.SheetView != null || filter.AttachedTableView != null)
					throw new InvalidOperationException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.Table.RowFilterAlreadyAttached"));
				this.rowFilter = filter;
				EnsureRowFilter();
			}
		}

		/// <summary>
		/// Gets the name of the style applied to the specified TableView.
		/// </summary>
		internal string StyleNameInternal
		{
			// Bound: the table's style name. Detached: the stored name.
			get
			{
				if (this.BoundTable != null)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTableStyleName(BoundTable);
				}
				return state.StyleName2;
			}
			// Bound: applies the style to the table at once. Detached: only stores the name.
			set
			{
				if (this.BoundTable != null)
				{
					BoundTable.ApplyTableStyle(value);
				}
				else
				{
					state.StyleName2 = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the style applied to the specified TableView.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string StyleName
		{
			get
			{
				return this.StyleNameInternal;
			}
			// Events fire only on a real change, and the changing event runs before the value is
			// stored.
			set
			{
				if (this.StyleNameInternal != value)
				{
					this.RaisePropertyChanging("StyleName", value);
					this.StyleNameInternal = value;
					this.RaisePropertyChanged("StyleName");
				}
			}
		}

		/// <summary>
		/// Replaces the active filter of the table column with the new filter data.
		/// </summary>
		/// <param name="activeFilter">The new active filter.</param>
		/// <param name="column">The column Index.</param>
		public void Filter(int column, IFilterItem activeFilter)
		{
			// column is table-relative: it is made absolute, so column 1 in a table starting at
			// column 4 becomes 5. A BaseFilterItem has its state reset before ApplyCustomFilter
			// does the rest.
			column += this.DataRange.Column;
			if(activeFilter is BaseFilterItem)
				((BaseFilterItem)activeFilter).ResetItemState();
			this.ApplyCustomFilter(column, activeFilter);
		}

		/// <summary>
		/// Takes an absolute column. It registers a custom definition at the table-relative index
		/// unless the filter item is null, then applies the item through the owner when the filter
		/// has a common auto filter. Without a table filter nothing happens.
		/// </summary>
		internal void ApplyCustomFilter(int column, IFilterItem activeFilter)
		{
			if (rowFilter != null)
			{
				if(activeFilter != null)
					rowFilter.AddColumnDefinition(new FilterColumnDefinition(column - DataRange.Column, FilterListBehavior.Custom), false);
				if (rowFilter.SpreadCommonAutoFilter != null)
					this.owner.ApplyColumnFilter(rowFilter.SpreadCommonAutoFilter, column, activeFilter, false, false, true);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether header row is shown.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool HeaderRowVisible
		{
			// Bound: the table's ShowHeaders. Detached: the model's flag.
			get
			{
				if (this.BoundTable != null)
				{
					return this.BoundTable.ShowHeaders;
				}
				return this.Model.IsHeaderRowVisible;
			}
			// When hiding, the header cells' direct styles are saved first, because the detached
			// branch turns them back into the columns' header styles afterwards.
			set
			{
				if (this.HeaderRowVisible != value)
				{
					int temprow = -1;
					int firstColumnIndex = this.FirstColumnIndex;
					List<object> lst2 = null;

					if (value == false && this.owner != null)
					{
						var sm = this.owner.StyleModel;
						temprow = this.HeaderRowIndex;
						lst2 = new List<object>();
						for (int i = 0; i < this.TableColumns.Count; i++)
						{
							lst2.Add(sm.GetDirectInfo(temprow, firstColumnIndex + i, null));
						}
					}
					if (BoundTable != null)
					{
						if (this.BoundTable.ShowHeaders != value)
						{
							// Listeners are warned and the header cells invalidated before the
							// toggle when hiding, or when showing with a row free above the table.
							if (value == false || this.FirstRowIndex > 0)
							{
								RaiseRangeChanging(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);

								var range = this.BoundTable.Range;
								owner.InvalidateTableHeaders(this.BoundTable, range.Column, range.Column2);
							}
							// The core table toggles the header row; a failed result becomes an
							// exception.
							var result = this.BoundTable.ToggleHeaders();
							if (!result.Success)
							{
								ThrowHeaderToggleError(ref result);
							}
							// After hiding, ApplyFormulaToRange is called for the former header
							// row.
							if (!this.BoundTable.ShowHeaders)
							{
								owner.ApplyFormulaToRange(temprow, temprow, BoundTable.Range.Column, BoundTable.Range.Column2, false);
							}

							RaiseRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideHeader);
							// Showing creates or attaches the table filter; hiding detaches and
							// drops it.
							if (value)
							{
								this.EnsureRowFilter();
							}
							else
							{
								if (value == false && this.rowFilter != null)
								{
									this.rowFilter.DetachFromSheetView();
									this.rowFilter = null;
								}
							}
						}
					}
					else
					{
						// Detached: showing paints the composed header styles onto the new header
						// row, replacing the cells' styles; hiding clears the former header cells
						// and stores their saved styles as the columns' header styles.
						this.Model.IsHeaderRowVisible = value;
						if (this.owner != null)
						{
							if (value)
							{
								// Read after the model flag changes, so it points at the new
								// header row.
								temprow = this.HeaderRowIndex;
								var spWb = this.Workbook;
								for (int i = 0; i < this.TableColumns.Count; i++)
								{
									this.ApplyStyleToRange(new FarPoint.Win.Spread.Model.CellRange(temprow, firstColumnIndex + i, 1, 1), this.ComposeHeaderRowStyle(i, spWb), true);
								}
							}
							else
							{
								// temprow still holds the header row from before the change.
								for (int i = 0; i < this.TableColumns.Count; i++)
								{
									this.ApplyStyleToRange(new FarPoint.Win.Spread.Model.CellRange(temprow, firstColumnIndex + i, 1, 1), null, true);
									this.SetHeaderRowStyle(i, (StyleInfo)lst2[i]);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Bound: the table's first column. Detached: the model's first column.
		/// </summary>
		internal int FirstColumnIndex
		{
			get
			{
				if (BoundTable != null)
				{
					return BoundTable.Range.Column;
				}
				return this.Model.FirstColumnIndex;
			}
		}

		internal int LastColumnIndex
		{
			get
			{
				if (this.BoundTable != null)
				{
					return this.BoundTable.Range.Column2;
				}
				return this.Model.LastColumnIndex;
			}
		}

		internal int FirstRowIndex
		{
			get
			{
				if (this.BoundTable != null)
				{
					return this.BoundTable.Range.Row;
				}
				return this.Model.FirstRowIndex;
			}
		}

		internal int LastRowIndex
		{
			get
			{
				if (this.BoundTable != null)
				{
					return this.BoundTable.Range.Row2;
				}
				return this.Model.LastRowIndex;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether columns in total row are shown.
		/// </summary>
		public bool TotalRowVisible
		{
			// Bound: the table's ShowTotals. Detached: the model's flag.
			get
			{
				if (this.BoundTable != null)
					return this.BoundTable.ShowTotals;
				return this.Model.IsTotalsRowVisible;
			}
			// When hiding, the totals cells' direct styles are saved first for the detached branch
			// to restore as the columns' totals styles.
			set
			{
				bool oldShowTotal = this.TotalRowVisible;
				if (this.TotalRowVisible != value)
				{
					int temprow = -1;
					int firstColumnIndex = this.FirstColumnIndex;
					List<object> lst2 = null;

					if (value == false && this.owner != null)
					{
						var sm = this.owner.StyleModel;
						temprow = this.TotalRowIndex;
						lst2 = new List<object>();
						for (int i = 0; i < this.TableColumns.Count; i++)
						{
							lst2.Add(sm.GetDirectInfo(temprow, firstColumnIndex + i, null));
						}
					}

					if (BoundTable != null)
					{
						if (BoundTable.ShowTotals != value)
						{
							var col_count = this.TableColumns.Count;
							// The core table toggles the totals row; a failed result becomes an
							// exception.
							var result = BoundTable.ToggleTotals();
							if (!result.Success)
							{
								ThrowTotalsToggleError(ref result);
							}
							// After the toggle, ApplyFormulaToRange runs from the table's new last
							// row to the sheet's row count.
							owner.ApplyFormulaToRange(BoundTable.Range.Row2, this.owner.RowCount, BoundTable.Range.Column, BoundTable.Range.Column2, false);

							RaiseRangeChanged(-1, -1, -1, -1, TableChangeEventType.ShowHideTotal);
						}
						// The bound path returns here, so the ever-shown flag below is set only
						// for detached models.
						return;
					}
					else
					{
						// Detached: showing paints the composed totals styles onto the new totals
						// row; hiding clears the former totals cells and stores their saved styles
						// as the columns' totals styles.
						this.Model.IsTotalsRowVisible = value;
						if (this.owner != null)
						{
							var sm = this.owner.StyleModel;
							if (value)
							{
								temprow = this.TotalRowIndex;
								var spWb = this.Workbook;
								for (int i = 0; i < this.TableColumns.Count; i++)
								{
									this.ApplyStyleToRange(new FarPoint.Win.Spread.Model.CellRange(temprow, firstColumnIndex + i, 1, 1), this.ComposeTotalRowStyle(i, spWb), true);
								}
							}
							else
							{
								for (int i = 0; i < this.TableColumns.Count; i++)
								{
									this.ApplyStyleToRange(new FarPoint.Win.Spread.Model.CellRange(temprow, firstColumnIndex + i, 1, 1), null, true);
									SetTotalRowStyle(i, (StyleInfo)lst2[i]);
								}
							}
						}
					}
				}
				// Hiding a detached totals row records that it was shown, so a later show keeps
				// its totals instead of generating new ones.
				if (oldShowTotal == true && value == false)
				{
					this.Model.HasTotalsRowEverBeenVisible = true;
				}
			}
		}

		/// <summary>
		/// Bound: the table's shown flag. Detached: the model's flag.
		/// </summary>
		internal bool HasTotalsRowEverBeenVisible
		{
			get
			{
				if(this.BoundTable != null)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTotalRowShown(BoundTable);
				}
				return this.Model.HasTotalsRowEverBeenVisible;
			}
			set
			{
				if(this.BoundTable != null)
				{
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetTotalRowShown(BoundTable, value);
				}
				else
				{
					this.Model.HasTotalsRowEverBeenVisible = value;
				}
			}
		}

		private bool ShouldSerializeTotalRowVisible()
		{
			// Should not serialize the total row if it is currently hidden *and* it has been shown before
			return !this.TotalRowVisible && this.HasTotalsRowEverBeenVisible;
		}

		/// <summary>
		/// Model events are forwarded only while detached; receiving one while bound throws
		/// InvalidOperationException.
		/// </summary>
		private void OnModelPropertyChanging(object sender, TablePropertyChangingEventArgs e)
		{
			if (this.BoundTable != null)
			{
				throw new InvalidOperationException();
			}
			this.RaisePropertyChanging(e.PropertyName, e.NewValue);
		}

		/// <summary>
		/// Model events are forwarded only while detached; receiving one while bound throws
		/// InvalidOperationException.
		/// </summary>
		private void OnModelPropertyChanged(object sender, TablePropertyChangedEventArgs e)
		{
			if (this.BoundTable != null)
			{
				throw new InvalidOperationException();
			}
			this.RaisePropertyChanged(e.PropertyName);
		}

		/// <summary>
		/// Subscription uses a compare-and-swap loop: the handler is combined with the current
		/// delegate, and the swap is retried whenever another thread changed the field in between.
		/// </summary>
		public event TablePropertyChangingEventHandler PropertyChanging
		{
			add
			{
				TablePropertyChangingEventHandler handler2;
				TablePropertyChangingEventHandler q = this.propertyChangingHandler;
				do
				{
					handler2 = q;
					TablePropertyChangingEventHandler handler3 = (TablePropertyChangingEventHandler)Delegate.Combine(handler2, value);
					q = Interlocked.CompareExchange<TablePropertyChangingEventHandler>(ref this.propertyChangingHandler, handler3, handler2);
				}
				while (q != handler2);
			}
			remove
			{
				TablePropertyChangingEventHandler handler2;
				TablePropertyChangingEventHandler q = this.propertyChangingHandler;
				do
				{
					handler2 = q;
					TablePropertyChangingEventHandler handler3 = (TablePropertyChangingEventHandler)Delegate.Remove(handler2, value);
					q = Interlocked.CompareExchange<TablePropertyChangingEventHandler>(ref this.propertyChangingHandler, handler3, handler2);
				}
				while (q != handler2);
			}
		}

		/// <summary>
		/// Does nothing without subscribers; the view itself is passed as the sender.
		/// </summary>
		internal void RaisePropertyChanging(string propertyName, object newValue)
		{
			if(this.propertyChangingHandler != null)
			{
				this.propertyChangingHandler(this, new TablePropertyChangingEventArgs(propertyName, newValue));
			}
		}

		/// <summary>
		/// Same compare-and-swap subscription as PropertyChanging.
		/// </summary>
		public event TablePropertyChangedEventHandler PropertyChanged
		{
			add
			{
				TablePropertyChangedEventHandler handler2;
				TablePropertyChangedEventHandler q = this.propertyChangedHandler;
				do
				{
					handler2 = q;
					TablePropertyChangedEventHandler handler3 = (TablePropertyChangedEventHandler)Delegate.Combine(handler2, value);
					q = Interlocked.CompareExchange<TablePropertyChangedEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
				}
				while (q != handler2);
			}
			remove
			{
				TablePropertyChangedEventHandler handler2;
				TablePropertyChangedEventHandler q = this.propertyChangedHandler;
				do
				{
					handler2 = q;
					TablePropertyChangedEventHandler handler3 = (TablePropertyChangedEventHandler)Delegate.Remove(handler2, value);
					q = Interlocked.CompareExchange<TablePropertyChangedEventHandler>(ref this.propertyChangedHandler, handler3, handler2);
				}
				while (q != handler2);
			}
		}

		/// <summary>
		/// Does nothing without subscribers; the view itself is passed as the sender.
		/// </summary>
		internal void RaisePropertyChanged(string propertyName)
		{
			if(this.propertyChangedHandler != null)
			{
				this.propertyChangedHandler(this, new TablePropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// The IsRowEnabled bit of the style settings, kept on the table while bound and on the
		/// state while detached. The setter sets or clears only that bit.
		/// </summary>
		private bool BandedRowsInternal
		{
			get
			{
				if (this.BoundTable != null)
				{
					return (this.BoundTable.TableStyleSetting & GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled) == GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled;
				}
				return (this.state.StyleSettings & GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled) == GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled;
			}
			set
			{
				if (this.BoundTable != null)
				{
					if (value)
					{
						this.BoundTable.TableStyleSetting |= GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled;
					}
					else
					{
						this.BoundTable.TableStyleSetting &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled;
					}
				}
				else
				{
					if (value)
					{
						this.state.StyleSettings |= GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled;
					}
					else
					{
						this.state.StyleSettings &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether odd numbered row are banded with alternating colors.
		/// </summary>
		[DefaultValue(true)]
		public bool BandedRows
		{
			get
			{
				return this.BandedRowsInternal;
			}
			// Changing and changed events surround a real change; an equal value does nothing.
			set
			{
				if (this.BandedRowsInternal != value)
				{
					this.RaisePropertyChanging("BandedRows", value);
					this.BandedRowsInternal = value;
					this.RaisePropertyChanged("BandedRows");
				}
			}
		}

		/// <summary>
		/// The IsFirstColumnFormatted bit, on the table or the state, set or cleared alone.
		/// </summary>
		private bool FirstColumnInternal
		{
			get
			{
				if (this.BoundTable != null)
				{
					return (this.BoundTable.TableStyleSetting & GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted) == GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted;
				}
				return (this.state.StyleSettings & GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted) == GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted;
			}
			set
			{
				if (this.BoundTable != null)
				{
					if (value)
					{
						this.BoundTable.TableStyleSetting |= GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted;
					}
					else
					{
						this.BoundTable.TableStyleSetting &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted;
					}
				}
				else
				{
					if (value)
					{
						this.state.StyleSettings |= GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted;
					}
					else
					{
						this.state.StyleSettings &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsFirstColumnFormatted;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether first column is formatted differently.
		/// </summary>
		[DefaultValue(false)]
		public bool FirstColumn
		{
			get
			{
				return this.FirstColumnInternal;
			}
			// Changing and changed events surround a real change; an equal value does nothing.
			set
			{
				if(this.FirstColumnInternal != value)
				{
					this.RaisePropertyChanging("FirstColumn", value);
					this.FirstColumnInternal = value;
					this.RaisePropertyChanged("FirstColumn");
				}
			}
		}

		/// <summary>
		/// The IsLastColumnFormatted bit, on the table or the state, set or cleared alone.
		/// </summary>
		private bool LastColumnInternal
		{
			get
			{
				if (this.BoundTable != null)
				{
					return (this.BoundTable.TableStyleSetting & GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted) == GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted;
				}
				return (this.state.StyleSettings & GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted) == GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted;
			}
			set
			{
				if (this.BoundTable != null)
				{
					if (value)
					{
						this.BoundTable.TableStyleSetting |= GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted;
					}
					else
					{
						this.BoundTable.TableStyleSetting &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted;
					}
				}
				else
				{
					if (value)
					{
						this.state.StyleSettings |= GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted;
					}
					else
					{
						this.state.StyleSettings &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsLastColumnFormatted;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets whether last column is formatted differently.
		/// </summary>
		[DefaultValue(false)]
		public bool LastColumn
		{
			get
			{
				return this.LastColumnInternal;
			}
			// Changing and changed events surround a real change; an equal value does nothing.
			set
			{
				if(this.LastColumnInternal != value)
				{
					this.RaisePropertyChanging("LastColumn", value);
					this.LastColumnInternal = value;
					this.RaisePropertyChanged("LastColumn");
				}
			}
		}

		/// <summary>
		/// The IsColumnEnabled bit, on the table or the state, set or cleared alone.
		/// </summary>
		private bool BandedColumnsInternal
		{
			get
			{
				if (this.BoundTable != null)
				{
					return (this.BoundTable.TableStyleSetting & GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled) == GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled;
				}
				return (this.state.StyleSettings & GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled) == GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled;
			}
			set
			{
				if (this.BoundTable != null)
				{
					if (value)
					{
						this.BoundTable.TableStyleSetting |= GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled;
					}
					else
					{
						this.BoundTable.TableStyleSetting &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled;
					}
				}
				else
				{
					if (value)
					{
						this.state.StyleSettings |= GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled;
					}
					else
					{
						this.state.StyleSettings &= ~GrapeCity.Spreadsheet.TableStyleSettings.IsColumnEnabled;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether odd columns are banded with alternate colors.
		/// </summary>
		[DefaultValue(false)]
		public bool BandedColumns
		{
			get
			{
				return this.BandedColumnsInternal;
			}
			// Changing and changed events surround a real change; an equal value does nothing.
			set
			{
				if(this.BandedColumnsInternal != value)
				{
					this.RaisePropertyChanging("BandedColumns", value);
					this.BandedColumnsInternal = value;
					this.RaisePropertyChanged("BandedColumns");
				}
			}
		}

		/// <summary>
		/// Bound: the table's ShowAutoFilterDropDown. Detached: the state's flag.
		/// </summary>
		private bool FilterButtonVisibleInternal
		{
			get
			{
				if (BoundTable != null)
				{
					return BoundTable.ShowAutoFilterDropDown;
				}
				return state.ShowFilterButton;
			}
			set
			{
				if (BoundTable != null)
				{
					BoundTable.ShowAutoFilterDropDown = value;
				}
				else
				{
					state.ShowFilterButton = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the dropdown button is visible in the header row of the table.
		/// </summary>
		[DefaultValue(true)]
		public bool FilterButtonVisible
		{
			get
			{
				return this.FilterButtonVisibleInternal;
			}
			// Changing and changed events surround a real change; an equal value does nothing.
			set
			{
				if (this.FilterButtonVisibleInternal != value)
				{
					this.RaisePropertyChanging("FilterButtonVisible", value);
					this.FilterButtonVisibleInternal = value;
					this.RaisePropertyChanged("FilterButtonVisible");
				}
			}
		}

		#region Constructors & Destructor

		/// <summary>
		/// Initializes a new instance of the <see cref="TableView"/> class.
		/// </summary>
		internal TableView()
		{
			// Starts detached, with a fresh state whose style settings have only banded rows
			// enabled.
			state = new TableViewState();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableView"/> class.
		/// </summary>
		/// <param name="name">The name of the TableView.</param>
		/// <param name="tableStyleName">The name of the style applied to the specified TableView.</param>
		/// <param name="row">The start row index of TableView.</param>
		/// <param name="column">The start column index of TableView.</param>
		/// <param name="rowCount">The row display count of the TableView.</param>
		/// <param name="columnCount">The column display count of the TableView.</param>
		public TableView(string name, string tableStyleName, int row, int column, int rowCount, int columnCount) : this(name, tableStyleName, row, column, rowCount, columnCount, true, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="TableView"/> class.
		/// </summary>
		/// <param name="name">The name of the TableView.</param>
		/// <param name="tableStyleName">The name of the style applied to the specified TableView.</param>
		/// <param name="row">The start row index of TableView.</param>
		/// <param name="column">The start column index of TableView.</param>
		/// <param name="rowCount">The row display count of the TableView.</param>
		/// <param name="columnCount">The column display count of the TableView.</param>
		/// <param name="visibleHeaderRow">Indicates whether the table's header row is visible.</param>
		/// <param name="visibleTotalRow">Indicates whether the table's total row is visible.</param>
		public TableView(string name, string tableStyleName, int row, int column, int rowCount, int columnCount, bool visibleHeaderRow, bool visibleTotalRow) : this(name, tableStyleName, row, column, rowCount, columnCount, visibleHeaderRow, visibleTotalRow, true, false, false)
		{
		}

		/// <summary>
		/// Checks the size, validates the name unless skipNameValidation is set, and sets up the
		/// detached state: the style name, one ColumnStyles slot per column and a new model, which
		/// the Model setter subscribes to.
		/// </summary>
		internal TableView(string name, string tableStyleName, int row, int column, int rowCount, int columnCount, bool visibleHeaderRow, bool visibleTotalRow, bool countHeaderRow, bool skipNameValidation, bool enableCommand = false) : this()
		{
			// Minimum rows: 1, plus the header row only when countHeaderRow, plus the totals row;
			// header and totals both counted need rowCount 3.
			int num = (1 + ((visibleHeaderRow && countHeaderRow) ? 1 : 0)) + ((visibleTotalRow) ? 1 : 0);
			if (row < 0 || column < 0 || rowCount < num || columnCount < 1)
			{
				throw new ArgumentOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeOutOfRange"));
			}
			if (!skipNameValidation)
			{
				if (!GrapeCity.Spreadsheet.Names.IsValidName(name))
				{
					throw new Exception(global::SpreadResources.ResourceStrings2.GetString("Message.InvalidName"));
				}
			}
			enableCommands = enableCommand;
			// BoundTable is null during construction, so the name goes to the state.
			StyleNameInternal = tableStyleName;
			state.ColumnStyles = new SparseArray2(columnCount);
			Model = new TableData(name, row, rowCount, column, columnCount, visibleHeaderRow, visibleTotalRow, false);
		}

		/// <summary>
		/// Occurs after the range of a table changed.
		/// </summary>
		public event TableRangeChangedEventHandler TableRangeChanged
		{
			// Same compare-and-swap subscription as PropertyChanging.
			add
			{
				TableRangeChangedEventHandler handler2;
				TableRangeChangedEventHandler x = this.rangeChangedHandler;
				do
				{
					handler2 = x;
					TableRangeChangedEventHandler handler3 = (TableRangeChangedEventHandler)Delegate.Combine(handler2, value);
					x = Interlocked.CompareExchange<TableRangeChangedEventHandler>(ref this.rangeChangedHandler, handler3, handler2);
				}
				while (x != handler2);
			}
			remove
			{
				TableRangeChangedEventHandler handler2;
				TableRangeChangedEventHandler x = this.rangeChangedHandler;
				do
				{
					handler2 = x;
					TableRangeChangedEventHandler handler3 = (TableRangeChangedEventHandler)Delegate.Remove(handler2, value);
					x = Interlocked.CompareExchange<TableRangeChangedEventHandler>(ref this.rangeChangedHandler, handler3, handler2);
				}
				while (x != handler2);
			}
		}

		/// <summary>
		/// Occurs before the range of a table changed.
		/// </summary>
		public event TableRangeChangingEventHandler TableRangeChanging
		{
			// Same compare-and-swap subscription as PropertyChanging.
			add
			{
				TableRangeChangingEventHandler handler2;
				TableRangeChangingEventHandler y = this.rangeChangingHandler;
				do
				{
					handler2 = y;
					TableRangeChangingEventHandler handler3 = (TableRangeChangingEventHandler)Delegate.Combine(handler2, value);
					y = Interlocked.CompareExchange<TableRangeChangingEventHandler>(ref this.rangeChangingHandler, handler3, handler2);
				}
				while (y != handler2);
			}
			remove
			{
				TableRangeChangingEventHandler handler2;
				TableRangeChangingEventHandler y = this.rangeChangingHandler;
				do
				{
					handler2 = y;
					TableRangeChangingEventHandler handler3 = (TableRangeChangingEventHandler)Delegate.Remove(handler2, value);
					y = Interlocked.CompareExchange<TableRangeChangingEventHandler>(ref this.rangeChangingHandler, handler3, handler2);
				}
				while (y != handler2);
			}
		}

		/// <summary>
		/// A value of -1 in any position means that part does not apply; the show and hide toggles
		/// pass -1 everywhere.
		/// </summary>
		internal void RaiseRangeChanged(int startRow, int startCol, int rowCount, int columnCount, TableChangeEventType type)
		{
			TableRangeChangedEventArgs args = new TableRangeChangedEventArgs(startRow, startCol, rowCount, columnCount, type);
			if (this.rangeChangedHandler != null)
			{
				this.rangeChangedHandler(this, args);
			}
		}

		/// <summary>
		/// Does nothing without subscribers.
		/// </summary>
		internal void RaiseRangeChanging(int startRow, int startCol, int rowCount, int columnCount, TableChangeEventType type)
		{
			if (this.rangeChangingHandler != null)
			{
				this.rangeChangingHandler(this, new TableRangeChangingEventArgs(startRow, startCol, rowCount, columnCount, type));
			}
		}

		/// <summary>
		/// Re-raises the model's range events with this view as the sender.
		/// </summary>
		private void OnModelRangeChanging(object sender, TableRangeChangingEventArgs e)
		{
			this.RaiseRangeChanging(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
		}

		private void OnModelRangeChanged(object sender, TableRangeChangedEventArgs e)
		{
			this.RaiseRangeChanged(e.Row, e.Column, e.RowCount, e.ColumnCount, e.Type);
		}

		/// <summary>
		/// Re-raises the model's name events with this view as the sender.
		/// </summary>
		internal void RaiseNameChanging(object sender, TableNameChangingEventArgs e)
		{
			if (this.nameChangingHandler != null)
			{
				this.nameChangingHandler(this, e);
			}
		}

		internal void RaiseNameChanged(object sender, TableNameChangedEventArgs e)
		{
			if (this.nameChangedHandler != null)
			{
				this.nameChangedHandler(this, e);
			}
		}

		/// <summary>
		/// Keeps detached column names unique and, when asked, in step with the header cells. With
		/// overlayHeaderRow, header cell contents first replace the column names and the cells'
		/// formulas are cleared. Next, the first column with each name keeps it, while repeats,
		/// auto-named columns (Id -1) and names read from display text are set aside. Finally,
		/// set-aside columns get generated names and the header cells are rewritten when
		/// updateHeaderRowValues. Bound tables and calls made while ignoreColumnNameCheck is set
		/// return at once; the finally block always resets the flag.
		/// </summary>
		internal void SyncColumnNames(bool overlayHeaderRow, bool updateHeaderRowValues, bool headerTextMode, bool ignoreNullCellsInHeaderRow)
		{
			if (this.BoundTable != null)
				return;
			if (ignoreColumnNameCheck == true)
				return;
			try
			{
				ignoreColumnNameCheck = true;
				int autoNameIndex = 0;

				var columns = this.TableColumns;
				var model = this.Model;
				int colsACount = model.Columns.Count;
				var headerRowIndex = model.HeaderRowIndex;
				var firstColumnIndex = model.Col;
				bool[] flags = new bool[colsACount];
				// Reading the header row needs an owner and a shown header row.
				if (overlayHeaderRow && this.owner != null && this.HeaderRowVisible)
				{
					string headerText = string.Empty;
					bool flag2 = false;
					for (int j = 0; j < colsACount; j++)
					{
						var mcol2 = model.Columns[j];
						flag2 = false;
						// The cell value is preferred; an empty value falls back to the displayed
						// text, and such columns are marked in flags.
						headerText = owner.GetValue(headerRowIndex, firstColumnIndex + j) as string;
						if (string.IsNullOrEmpty(headerText))
						{
							headerText = owner.GetText(headerRowIndex, firstColumnIndex + j);
							flag2 = true;
						}
						// The header cell's formula is cleared whether or not any text was found.
						owner.SetFormula(headerRowIndex, firstColumnIndex + j, null);
						if (string.IsNullOrEmpty(headerText))
						{
							// An empty header cell turns the column into an auto-named one (Id -1,
							// no name) only with ignoreNullCellsInHeaderRow; otherwise its old
							// name stays.
							if (ignoreNullCellsInHeaderRow)
							{
								mcol2.Id = -1;
								mcol2._name = null;
							}
						}
						else
						{
							// True for header-text mode, text taken from display text, a name that
							// differs from the cell, or an auto-named column; each makes the
							// header text the column's explicit name (Id 0).
							if (headerTextMode || flag2 || (headerTextMode == false && ((mcol2.Name != headerText) || (mcol2.Id == -1))))
							{
								mcol2.Id = 0;
								mcol2._name = headerText;
								if (flag2)
									flags[j] = true;
							}
						}
					}
				}

				// build order
				List<int> pendingColumns = new List<int>();
				List<int> pendingStartIds = new List<int>();
				int[] colNamesCounter = new int[colsACount];
				string[] colNames = new string[colsACount];
				Dictionary<string, int> dict = new Dictionary<string, int>();
				List<int> exps = new List<int>();
				int startId;

				for (int i = 0; i < colsACount; i++)
				{
					var mcolumn = model.Columns[i];
					string mcolumnName = mcolumn.Name;
					// Carriage returns are removed, and the cleaned name counts as explicit.
					if (mcolumnName.IndexOf("\r") != -1)
					{
						mcolumnName = mcolumnName.Replace("\r", string.Empty);
						mcolumn._name = mcolumnName;
						mcolumn.Id = 0;
					}
					if (flags[i] == false)
					{
						// This dictionary uses the default, case-sensitive comparer, unlike
						// SetColumnNamesInternal.
						if (mcolumn.Id != -1 && dict.TryGetValue(mcolumnName, out startId) == false)
						{
							if (updateHeaderRowValues && this.owner != null && this.HeaderRowVisible)
							{
								if (overlayHeaderRow == false)
								{
									// Without overlay the cell's formula is cleared before the
									// name is written.
									owner.SetFormula(headerRowIndex, firstColumnIndex + i, null);
								}
								owner.SetValue(headerRowIndex, firstColumnIndex + i, mcolumnName, false);
							}

							// The first column with a name owns it; its counter starts at 1, so
							// the first repeat becomes the name followed by 2.
							dict.Add(mcolumnName, i);
							colNamesCounter[i] = 1;
							colNames[i] = mcolumnName;
						}
						else
						{
							exps.Add(i);
						}
					}
					else
					{
						exps.Add(i);
					}
				}
				int cntExps = exps.Count;
				// Columns set aside: auto-named ones wait for a generated name, repeats wait for a
				// numbered name, and text-derived names that do not clash are kept as they are.
				for (int i = 0; i < cntExps; i++)
				{
					int colIndex = exps[i];
					var mcolumn = model.Columns[colIndex];
					string key = mcolumn.Name;

					if (mcolumn.Id == -1)
					{
						pendingColumns.Add(colIndex);
						pendingStartIds.Add(-1);
					}
					else if (dict.TryGetValue(key, out startId) == true)
					{
						pendingColumns.Add(colIndex);
						pendingStartIds.Add(startId);
					}
					else
					{
						if (updateHeaderRowValues && this.owner != null && this.HeaderRowVisible)
						{
							if (overlayHeaderRow == false)
							{
								owner.SetFormula(headerRowIndex, firstColumnIndex + colIndex, null);
							}
							owner.SetValue(headerRowIndex, firstColumnIndex + colIndex, key, false);
						}

						dict.Add(key, colIndex);
						colNamesCounter[colIndex] = 1;
						colNames[colIndex] = key;
					}
				}

				// Names are generated in column order, and each new name goes into dict so later
				// columns cannot reuse it. Columns named A, A, A end as A, A2, A3, because the
				// counter of the first A is advanced to the last number used.
				for (int i = 0, cnt = pendingColumns.Count; i < cnt; i++)
				{
					int colIndex = pendingColumns[i];
					startId = pendingStartIds[i];
					var pair = GenerateColumnName(startId, colNamesCounter, colNames, dict, autoNameIndex);

					string newColumnName = pair.Key;
					int num = pair.Value;

					var mcolumn = model.Columns[colIndex];
					// Auto names advance autoNameIndex and store their number as the Id; names
					// derived from a repeat are explicit (Id 0).
					if (startId == -1)
					{
						autoNameIndex = num;
						mcolumn.Id = num;
					}
					else
					{
						colNamesCounter[startId] = num;
						mcolumn.Id = 0;
					}
					mcolumn._name = newColumnName;
					if (updateHeaderRowValues && this.owner != null && this.HeaderRowVisible)
					{
						if (overlayHeaderRow == false)
						{
							owner.SetFormula(headerRowIndex, firstColumnIndex + colIndex, null);
						}
						owner.SetValue(headerRowIndex, firstColumnIndex + colIndex, newColumnName, false);
					}
					dict.Add(newColumnName, colIndex);
				}
			}
			finally
			{
				ignoreColumnNameCheck = false;
			}
		}

		/// <summary>
		/// Counts up from the starting number until the base plus the number is free in keys. For
		/// an auto name the base is ColumnNamePrefix and the start is autoNameIndex; for a repeat
		/// it is the first column's name and its counter. With base P, start 0 and P1 taken, the
		/// result is (P2, 2).
		/// </summary>
		private KeyValuePair<string, int> GenerateColumnName(int startID, int[] colNamesCounter, string[] colNames, Dictionary<string, int> keys, int autoNameIndex)
		{
			string originalColumnName;
			string newColumnName;
			int index;
			if (startID == -1)
			{
				originalColumnName = ColumnNamePrefix;
				index = autoNameIndex;
			}
			else
			{
				index = colNamesCounter[startID];
				originalColumnName = colNames[startID];
			}
			do
			{
				index++;
				newColumnName = originalColumnName + index.ToString();
			} while (keys.ContainsKey(newColumnName));
			return new KeyValuePair<string, int>(newColumnName, index);
		}

		/// <summary>
		/// Bound: a new TableColumn wrapper over the table on each call. Detached: the model's own
		/// column object.
		/// </summary>
		internal FarPoint.Win.Spread.Model.TableColumn GetColumn(int index)
		{
			if(this.BoundTable != null)
			{
				return new FarPoint.Win.Spread.Model.TableColumn(this.BoundTable, index);
			}
			return this.Model.Columns[index];
		}

		/// <summary>
		/// Moves the TableView cells in a table to the specified location.
		/// </summary>
		/// <param name="fromRow">The zero-based row index of the row to be moved.</param>
		/// <param name="toRow">The zero-based row index of the new location.</param>
		/// <param name="count">The numbers of rows to be moved.</param>
		public void MoveTableRows(int fromRow, int toRow, int count)
		{
			// Bound: the indexes are adjusted before MoveRows; fromRow drops by one when a header
			// row is shown, and toRow drops by one when moving up. With a header, fromRow 3 and
			// toRow 1 call MoveRows(2, 0, count). Detached, no rows move and only the changing and
			// changed events are raised.
			if (this.owner != null && this.BoundTable != null)
			{
				var rowHeaderVisible = HeaderRowVisible ? fromRow - 1 : fromRow;
				var row2 = toRow < fromRow ? toRow - 1 : toRow;
				var result = this.BoundTable.MoveRows(rowHeaderVisible, row2, count);
				if (!result.Success)
				{
					ThrowMoveError(fromRow, -1, count, -1, toRow, -1, true, ref result);
				}
				// The event carries the table's range after the move.
				var oldRange = new FarPoint.Win.Spread.Model.CellRange(this.FirstRowIndex, this.FirstColumnIndex, this.RowCount, this.ColumnCount);
				this.RaiseRangeChanged(oldRange.Row, oldRange.Column, oldRange.RowCount, oldRange.ColumnCount, TableChangeEventType.MoveRow);
			}
			else
			{
				FarPoint.Win.Spread.Model.CellRange oldRange = new FarPoint.Win.Spread.Model.CellRange(this.FirstRowIndex, this.FirstColumnIndex, this.RowCount, this.ColumnCount);
				this.RaiseRangeChanging(oldRange.Row, oldRange.Column, oldRange.RowCount, oldRange.ColumnCount, TableChangeEventType.MoveRow);
				this.RaiseRangeChanged(oldRange.Row, oldRange.Column, oldRange.RowCount, oldRange.ColumnCount, TableChangeEventType.MoveRow);
			}
		}

		/// <summary>
		/// Bound: a move to the right targets toColumn + 1 in MoveColumns, so moving from 1 to 3
		/// calls MoveColumns(1, 4, count), and the sort is cleared afterwards. Detached: the block
		/// is taken out of the model and reinserted so that it ends at toColumn when moving right
		/// or starts at it when moving left.
		/// </summary>
		public void MoveTableColumns(int fromColumn, int toColumn, int count)
		{
			List<FarPoint.Win.Spread.Model.TableColumn> list;
			if (this.BoundTable != null)
			{
				var destination = (toColumn > fromColumn) ? (toColumn + 1) : toColumn;
				var result = BoundTable.MoveColumns(fromColumn, destination, count);
				if (!result.Success)
				{
					ThrowMoveError(-1, fromColumn, -1, count, -1, toColumn, false, ref result);
				}

				TableSortInfo = null;
				FarPoint.Win.Spread.Model.CellRange oldRange = new FarPoint.Win.Spread.Model.CellRange(this.FirstRowIndex, this.FirstColumnIndex, this.RowCount, this.ColumnCount);
				this.RaiseRangeChanged(oldRange.Row, oldRange.Column, oldRange.RowCount, oldRange.ColumnCount, TableChangeEventType.MoveColumn);
			}
			else
			{
				FarPoint.Win.Spread.Model.CellRange oldRange = new FarPoint.Win.Spread.Model.CellRange(this.FirstRowIndex, this.FirstColumnIndex, this.RowCount, this.ColumnCount);
				this.RaiseRangeChanging(oldRange.Row, oldRange.Column, oldRange.RowCount, oldRange.ColumnCount, TableChangeEventType.MoveColumn);
				list = new List<FarPoint.Win.Spread.Model.TableColumn>();
				for (int i = fromColumn; i < (fromColumn + count); i++)
				{
					list.Add(this.Model.Columns[i]);
				}
				foreach (FarPoint.Win.Spread.Model.TableColumn column in list)
				{
					this.Model.Columns.InternalRemoveAt(column);
				}
				int index = toColumn;
				if (fromColumn < toColumn)
				{
					// Moving right, from 1 with count 2 to 4, gives index 4 - 2 + 1 = 3, so the
					// block lands at 3..4.
					index = (toColumn - count) + 1;
				}
				int num2 = list.Count;
				// Inserting from the last item backwards at one index keeps the block in its
				// original order.
				for (int j = num2 - 1; j >= 0; j--)
				{
					this.Model.Columns.InternalInsert(index, list[j]);
				}

				this.RaiseRangeChanged(oldRange.Row, oldRange.Column, oldRange.RowCount, oldRange.ColumnCount, TableChangeEventType.MoveColumn);
			}
		}

		/// <summary>
		/// Detached only: moves the model and shifts the pending sort columns by the column offset,
		/// so a move from column 2 to 5 adds 3 to each key.
		/// </summary>
		internal void MoveToInternal(int index, int column, bool setDataRange = true)
		{
			if (this.BoundTable != null)
				return;
			var oldRange = Model.Range;
			Model.MoveToInternal(index, column);
			ShiftSortInfoColumns(column - oldRange.Column);
		}

		/// <summary>
		/// Null entries are skipped; the keys are changed in place.
		/// </summary>
		private void ShiftSortInfoColumns(int offset)
		{
			var tmp = this.pendingSortInfo;
			if (tmp != null && tmp.Length > 0)
			{
				foreach (var info in tmp)
				{
					if (info != null)
						info.Index += offset;
				}
			}
		}

		/// <summary>
		/// Changes the DataRange property of the specified table to the specified rowCount and columnCount.
		/// </summary>
		/// <param name="rowCount">The row count of this table data range.</param>
		/// <param name="columnCount">The column count of this table data range.</param>
		/// <param name="newFirstColumnIndex">The new first column Index.</param>
		public void Resize(int rowCount, int columnCount, int newFirstColumnIndex = -1)
		{
			// Adjusts formulas and may move the first column; -1 keeps it where it is.
			ResizeInternal(rowCount, columnCount, true, newFirstColumnIndex);
		}

		/// <summary>
		/// Columns change first, in width or start, and rows only if that step returned true. With
		/// adjustFormulas, a new last column or row that is hidden (width or height 0) is refused
		/// with NotSupportedException.
		/// </summary>
		internal void ResizeInternal(int rowCount, int columnCount, bool adjustFormulas, int newFirstColumnIndex = -1, GrapeCity.Spreadsheet.Commands.TableActionsCommand command = null)
		{
			var worksheet = this.Owner;
			newFirstColumnIndex = newFirstColumnIndex == -1 ? FirstColumnIndex : newFirstColumnIndex;
			var oldFirstColIndex = FirstColumnIndex;
			var oldColCount = LastColumnIndex - oldFirstColIndex + 1;
			var oldRowCount = LastRowIndex - FirstRowIndex + 1;

			var ret = true;
			if ((columnCount != oldColCount) || (newFirstColumnIndex != oldFirstColIndex))
			{
				if (adjustFormulas && owner != null && owner.GetColumnWidth((oldFirstColIndex + columnCount) - 1) == 0)
				{
					throw new NotSupportedException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeToHiddenRowColumn"));
				}
				ret = this.ResizeCore(columnCount, oldColCount, false, adjustFormulas, newFirstColumnIndex, command);
			}
			if (ret && (rowCount != oldRowCount))
			{
				if (adjustFormulas && owner != null && owner.GetRowHeight((this.FirstRowIndex + rowCount) - 1) == 0)
				{
					throw new NotSupportedException(global::SpreadResources.ResourceStrings2.GetString("Table.Exp_TableSizeToHiddenRowColumn"));
				}
				this.ResizeCore(rowCount, oldRowCount, true, adjustFormulas);
			}
		}

		/// <summary>
		/// Resizes one dimension. For rows it resizes the table, or the model's RowCount, and
		/// raises one AddRow or RemoveRow event. For columns either edge may grow or shrink, and
		/// one AddColumn or RemoveColumn event is raised per edge that moved. The owner's
		/// isApplyingSkin flag is held true during the work and restored in the finally block.
		/// </summary>
		private bool ResizeCore(int newCount, int oldCount, bool isRow, bool adjustFormulas, int newFirstColumnIndex = -1, GrapeCity.Spreadsheet.Commands.TableActionsCommand command = null)
		{
			int i;
			bool ret = true;
			if (newFirstColumnIndex == -1)
				newFirstColumnIndex = FirstColumnIndex;

			var oldFirstColumnIndex = FirstColumnIndex;
			var worksheet = owner;
			if (isRow)
			{
				var sortingDirty = false;
				if (worksheet != null)
				{
					sortingDirty = worksheet.isApplyingSkin;
					worksheet.isApplyingSkin = true;
				}
				try
				{
					bool flag2 = false;
					// Shrinking also raises the sheet's Changed notification at the end.
					if (oldCount > newCount)
						flag2 = true;
					if (this.BoundTable != null)
					{
						var grow = oldCount < newCount;

						// The event starts at the last row kept: first row 10 and 5 rows growing
						// to 8 gives 10 + 5 - 1 = 14, with a count of 3.
						int oldStartRowIndex = this.FirstRowIndex + Math.Min(newCount, oldCount) - 1;
						int num6 = grow ? (newCount - oldCount) : (oldCount - newCount);
						var changeType = grow ? TableChangeEventType.AddRow : TableChangeEventType.RemoveRow;
						// The column span stays as it is; only the row count changes.
						var result = this.BoundTable.Resize(FirstColumnIndex, LastColumnIndex, newCount, true);
						if (!result.Success)
						{
							ThrowResizeError(ColumnCount, ColumnCount, newCount, oldCount, adjustFormulas, ref result);
						}
						RaiseRangeChanged(oldStartRowIndex, FirstColumnIndex, num6, ColumnCount, changeType);
					}
					else
					{
						this.Model.RowCount = newCount;
					}
					if (worksheet != null && flag2)
					{
						worksheet.RaiseChanged();
					}
				}
				finally
				{
					if (worksheet != null)
					{
						worksheet.isApplyingSkin = sortingDirty;
					}
				}
				return ret;
			}
			bool hm2 = false;
			if (worksheet != null)
			{
				hm2 = worksheet.isApplyingSkin;
				worksheet.isApplyingSkin = true;
			}
			try
			{
				if (BoundTable != null)
				{
					int oldSIndex = 0;
					int oldEIndex = 0;
					int endColumn = 0;
					int addStart = 0;
					int newSIndex = 0;
					int removeStart = 0;
					int newEIndex = 0;
					int addEnd = 0;
					// Left edge: moving the start from 5 to 3 adds 2 columns at 3; moving it from
					// 5 to 7 removes 2 columns starting at 5.
					if (newFirstColumnIndex < FirstColumnIndex)
					{
						addStart = newFirstColumnIndex;
						addEnd = FirstColumnIndex - newFirstColumnIndex;
					}
					else if (FirstColumnIndex < newFirstColumnIndex)
					{
						removeStart = FirstColumnIndex;
						endColumn = newFirstColumnIndex - FirstColumnIndex;
					}

					// Right edge: the new end is the new start plus newCount - 1. A last column of
					// 10 with a new end of 8 gives oldSIndex 8 and oldEIndex 2; a larger end gives
					// the columns added past the old end.
					int endNewIndex = (newFirstColumnIndex + newCount) - 1;
					if (endNewIndex < LastColumnIndex)
					{
						oldSIndex = endNewIndex;
						oldEIndex = LastColumnIndex - endNewIndex;
					}
					else if (LastColumnIndex < endNewIndex)
					{
						newSIndex = LastColumnIndex;
						newEIndex = endNewIndex - LastColumnIndex;
					}

					GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table> result;
					// A supplied command runs against the workbook in place of a direct Resize,
					// and its outcome is mapped to an ActionResult.
					if (command != null)
					{
						var cmdResult = ((GrapeCity.Spreadsheet.Commands.Command)command).Execute(GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(this.BoundTable).Workbook);
						result = cmdResult.Success ? new GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>(this.BoundTable) : GrapeCity.Spreadsheet.ActionResult<GrapeCity.Spreadsheet.Table>.Failed(null, cmdResult.ActionCategory, default(GrapeCity.Spreadsheet.Reference), cmdResult.CustomData?.ToString());
					}
					else
					{
						result = this.BoundTable.Resize(newFirstColumnIndex, newFirstColumnIndex + newCount - 1, -1, true);
					}
					if (!result.Success)
					{
						ret = false;
						// UI commands with details show a warning box and do not throw; the method
						// then returns false, though the edge events below still run.
						if (command == null || !((GrapeCity.Spreadsheet.Commands.Command)command).IsUIAction || string.IsNullOrEmpty(result.Details))
						{
							ThrowResizeError(newCount, oldCount, RowCount, RowCount, adjustFormulas, ref result);
						}
						else
						{
							System.Windows.Forms.MessageBox.Show(result.Details, worksheet.RalraNo.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
						}
					}

					if (addEnd > 0)
					{
						RaiseRangeChanged(FirstRowIndex, addStart, RowCount, addEnd, TableChangeEventType.AddColumn);
					}
					if (newEIndex > 0)
					{
						RaiseRangeChanged(FirstRowIndex, newSIndex, RowCount, newEIndex, TableChangeEventType.AddColumn);
					}
					if (endColumn > 0)
					{
						RaiseRangeChanged(FirstRowIndex, removeStart, RowCount, endColumn, TableChangeEventType.RemoveColumn);
					}
					if (oldEIndex > 0)
					{
						RaiseRangeChanged(FirstRowIndex, oldSIndex, RowCount, oldEIndex, TableChangeEventType.RemoveColumn);
					}
				}
				else
				{
					// fromResizing is raised around the model's ColCount change.
					this.Model.fromResizing = true;
					if (newCount > oldCount)
					{
						var newValue = newCount - oldCount;
						this.Model.ColCount = newCount;
					}
					else if (newCount < oldCount)
					{
						List<int> deleteNotExistRowList = new List<int>();
						var deleteCount = oldCount - newCount;
						for (i = 0; i < deleteCount; i++)
						{
							if (Model.Columns[i + newCount].IsDefaultName())
							{
								deleteNotExistRowList.Add(i + newCount);
							}
						}

						this.Model.ColCount = newCount;
					}
					this.Model.fromResizing = false;
				}
				// Bound with UseSpreadCommonStyle off, the columns added on the left and those
				// added on the right are repainted; old 5..9 resized to 3..10 repaints relative
				// columns 0, 1 and 7. Detached, new trailing columns get the table-wide styles.
				if (oldCount < newCount || newFirstColumnIndex != oldFirstColumnIndex)
				{
					if (this.BoundTable != null)
					{
						if (owner.UseSpreadCommonStyle == false)
						{
							var spWb = this.Workbook;
							for (i = oldFirstColumnIndex - newFirstColumnIndex - 1; i >= 0; i--)
							{
								ApplyHeaderCellStyle(i, ComposeHeaderRowStyle(i, spWb));
								ApplyDataColumnStyle(i, ComposeDataRowStyle(i, spWb));
								ApplyTotalCellStyle(i, ComposeTotalRowStyle(i, spWb));
							}
							for (i = oldFirstColumnIndex + oldCount - newFirstColumnIndex; i < newCount; i++)
							{
								ApplyHeaderCellStyle(i, ComposeHeaderRowStyle(i, spWb));
								ApplyDataColumnStyle(i, ComposeDataRowStyle(i, spWb));
								ApplyTotalCellStyle(i, ComposeTotalRowStyle(i, spWb));
							}
						}
						return ret;
					}
					for (i = oldCount; i < newCount; i++)
					{
						this.SetHeaderRowStyle(i, this.TableHeaderRowStyle, null);
						this.SetDataRowStyle(i, this.TableDataRowStyle, null);
						this.SetTotalRowStyle(i, this.TableTotalRowStyle, null);
					}
				}
			}
			finally
			{
				if (worksheet != null)
				{
					worksheet.isApplyingSkin = hm2;
				}
			}
			return ret;
		}

		/// <summary>
		/// Gets the zero-based index of the column with the specified name within this TableView.
		/// </summary>
		/// <param name="name">The name of the column to find.</param>
		/// <returns>The zero-based index of the column with the specified name within the collection or –1 if there is no column with that name.</returns>
		/// <seealso cref="FarPoint.Win.Spread.TableView.GetColumnName(int)"/>
		public int GetColumnIndex(string name)
		{
			// Bound: an empty name gives -1; otherwise the name is mapped to a column id and then
			// to an index through the calc engine's structured-object interface. Detached: the
			// model looks it up.
			if (this.BoundTable != null)
			{
				if (string.IsNullOrEmpty(name))
					return -1;
				var sobj = BoundTable as GrapeCity.CalcEngine.IStructuredObject;
				return sobj.GetColumnIndex(sobj.GetColumnId(name));
			}
			return this.Model.GetColumnIndexInTable(name);
		}

		/// <summary>
		/// Lets callers set the same guard that SetColumnNamesInternal and SyncColumnNames use.
		/// </summary>
		internal bool IgnoreCheckColumnName
		{
			get { return ignoreColumnNameCheck; }
			set { ignoreColumnNameCheck = value; }
		}

		/// <summary>
		/// Generates a unique column name for a new column with the specified proposed name.
		/// </summary>
		/// <param name="name">The proposed column name.</param>
		/// <param name="baseTableColumnIndex">The index of the column to ignore when generating a unique name.</param>
		/// <returns>A unique column name for a new column.</returns>
		public string GetUniqueColumnName(string name, int baseTableColumnIndex)
		{
			// Returns name when no other column uses it, with baseTableColumnIndex left out of the
			// check. A taken name gets the first free number after it, and an empty one the first
			// free auto name. Carriage returns are removed first. While ignoreColumnNameCheck is
			// set the name comes back untouched.
			if (ignoreColumnNameCheck)
			{
				return name;
			}
			if (!string.IsNullOrEmpty(name))
			{
				name = name.Replace("\r", string.Empty);
			}
			int startID = 0;
			int num2 = this.ColumnCount;
			var owner = this.Owner;
			List<int> exps = new List<int>();
			List<int> b = new List<int>();
			int[] colNamesCounter = new int[num2];
			string[] colNames = new string[num2];
			Dictionary<string, int> dict = new Dictionary<string, int>();
			int z_idStart = -1;
			{
				// Only first occurrences go into dict, and their counters start at 1, so a clash
				// with A yields A2 or a higher number.
				for (int i = 0; i < num2; i++)
				{
					if (i != baseTableColumnIndex)
					{
						string key = this.GetColumn(i).Name;
						if (string.IsNullOrEmpty(key))
						{
							exps.Add(i);
							b.Add(-1);
						}
						else if (dict.TryGetValue(key, out z_idStart) == true)
						{
							exps.Add(i);
							b.Add(z_idStart);
						}
						else
						{
							dict.Add(key, i);
							colNamesCounter[i] = 1;
							colNames[i] = key;
						}
					}
				}
			}

			if (string.IsNullOrEmpty(name))
			{

				// The auto count starts at 0, so auto names are tried from the prefix with 1
				// upward.
				var pair2 = GenerateColumnName(-1, colNamesCounter, colNames, dict, startID);
				return pair2.Key;

			}
			else
			{
				// Uses the default, case-sensitive comparer, so A and a do not clash here.
				if (dict.TryGetValue(name, out z_idStart) == true)
				{
					var pair = GenerateColumnName(z_idStart, colNamesCounter, colNames, dict, startID);
					return pair.Key;
				}

				return name;
			}
		}


		/// <summary>
		/// Returns the column name associated with the specified column index.
		/// </summary>
		/// <param name="index">The column index.</param>
		/// <returns>The column name.</returns>
		/// <seealso cref="GetColumnIndex(string)"/>
		public string GetColumnName(int index)
		{
			// Bound: null for an index outside the table. Detached: the model answers.
			if (this.BoundTable != null)
			{
				if (index < 0 || index >= this.ColumnCount)
				{
					return null;
				}
				return this.BoundTable[index].Name;
			}
			return this.Model.GetColumnName(index);
		}

		/// <summary>
		/// Gets the zero-based row index of the first row of this TableView.
		/// </summary>
		public int HeaderRowIndex
		{
			// Bound: -1 when no header row is shown, else the table's first row.
			get
			{
				if (this.BoundTable != null)
				{
					if (!BoundTable.ShowHeaders)
						return -1;
					return this.BoundTable.Range.Row;
				}
				return this.Model.HeaderRowIndex;
			}
		}

		/// <summary>
		/// Gets the zero-based row index of the first total row of this TableView.
		/// </summary>
		public int TotalRowIndex
		{
			// Bound: -1 when no totals row is shown, else the table's last row.
			get
			{
				if (this.BoundTable != null)
				{
					if (!BoundTable.ShowTotals)
						return -1;
					return this.BoundTable.Range.Row2;
				}
				return this.Model.TotalRowIndex;
			}
		}

		/// <summary>
		/// Same compare-and-swap subscription as PropertyChanging; NameChanging wraps it.
		/// </summary>
		private event TableNameChangingEventHandler InternalNameChanging
		{
			add
			{
				TableNameChangingEventHandler handler2;
				TableNameChangingEventHandler ad = this.nameChangingHandler;
				do
				{
					handler2 = ad;
					TableNameChangingEventHandler handler3 = (TableNameChangingEventHandler)Delegate.Combine(handler2, value);
					ad = Interlocked.CompareExchange<TableNameChangingEventHandler>(ref this.nameChangingHandler, handler3, handler2);
				}
				while (ad != handler2);
			}
			remove
			{
				TableNameChangingEventHandler handler2;
				TableNameChangingEventHandler ad = this.nameChangingHandler;
				do
				{
					handler2 = ad;
					TableNameChangingEventHandler handler3 = (TableNameChangingEventHandler)Delegate.Remove(handler2, value);
					ad = Interlocked.CompareExchange<TableNameChangingEventHandler>(ref this.nameChangingHandler, handler3, handler2);
				}
				while (ad != handler2);
			}
		}

		/// <summary>
		/// Occurs when changing the table object's name.
		/// </summary>
		public event TableNameChangingEventHandler NameChanging
		{
			add
			{
				this.InternalNameChanging += value;
			}
			remove
			{
				this.InternalNameChanging -= value;
			}
		}

		/// <summary>
		/// Same compare-and-swap subscription as PropertyChanging; NameChanged wraps it.
		/// </summary>
		private event TableNameChangedEventHandler InternalNameChanged
		{
			add
			{
				TableNameChangedEventHandler handler2;
				TableNameChangedEventHandler ae = this.nameChangedHandler;
				do
				{
					handler2 = ae;
					TableNameChangedEventHandler handler3 = (TableNameChangedEventHandler)Delegate.Combine(handler2, value);
					ae = Interlocked.CompareExchange<TableNameChangedEventHandler>(ref this.nameChangedHandler, handler3, handler2);
				}
				while (ae != handler2);
			}
			remove
			{
				TableNameChangedEventHandler handler2;
				TableNameChangedEventHandler ae = this.nameChangedHandler;
				do
				{
					handler2 = ae;
					TableNameChangedEventHandler handler3 = (TableNameChangedEventHandler)Delegate.Remove(handler2, value);
					ae = Interlocked.CompareExchange<TableNameChangedEventHandler>(ref this.nameChangedHandler, handler3, handler2);
				}
				while (ae != handler2);
			}
		}

		/// <summary>
		/// Occurs when the name of the table object is changed.
		/// </summary>
		public event TableNameChangedEventHandler NameChanged
		{
			add
			{
				this.InternalNameChanged += value;
			}
			remove
			{
				this.InternalNameChanged -= value;
			}
		}

		/// <summary>
		/// The ITableRange members pass straight through to the view's own properties and empty
		/// hooks.
		/// </summary>
		int ITableRange.FirstRowIndex
		{
			get
			{
				return this.FirstRowIndex;
			}
		}

		int ITableRange.FirstColumnIndex
		{
			get
			{
				return this.FirstColumnIndex;
			}
		}

		int ITableRange.LastRowIndex
		{
			get
			{
				return this.LastRowIndex;
			}
		}

		int ITableRange.LastColumnIndex
		{
			get
			{
				return this.LastColumnIndex;
			}
		}

		void ITableRange.OnAddColumns(int index, int count)
		{
			this.OnColumnsAdded(index, count);
		}

		void ITableRange.OnAddRows(int index, int count)
		{
			this.OnRowsAdded(index, count);
		}

		void ITableRange.OnRemoveColumns(int index, int count)
		{
			this.OnColumnsRemoved(index, count);
		}

		void ITableRange.OnRemoveRows(int index, int count)
		{
			this.OnRowsRemoved(index, count);
		}

		/// <summary>
		/// Gets the data model associated with this TableView.
		/// </summary>
		public ISheetDataModel DataSource
		{
			// The owner's data model, or null without an owner.
			get
			{
				if (this.owner != null)
					return this.owner.DataModel;
				return null;
			}
		}

		ITableColumnCollection ITableRange.Columns
		{
			get
			{
				return this.TableColumns;
			}
		}

		/// <summary>
		/// Writes the data including its values.
		/// </summary>
		bool ISerializeData.Serialize(XmlTextWriter writer)
		{
			return ((ISerializeData)this).Serialize(writer, true);
		}

		/// <summary>
		/// Bound tables are copied into a temporary TableData with cloned column data, so the same
		/// Model element is written in both modes; the comment follows when it is not empty.
		/// Returns false when the model cannot be written.
		/// </summary>
		bool ISerializeData.Serialize(XmlTextWriter writer, bool includeData)
		{
			TableData model = null;
			if (BoundTable != null)
			{
				model = new TableData(BoundTable.Name, BoundTable.Range.Row, BoundTable.Range.Row2 - BoundTable.Range.Row + 1,
						BoundTable.Range.Column, BoundTable.Range.Column2 - BoundTable.Range.Column + 1, BoundTable.ShowHeaders, BoundTable.ShowTotals,
						GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTotalRowShown(BoundTable));
				var count = this.ColumnCount;
				for(int i=0;i<count;i++)
				{
					var mcol = new FarPoint.Win.Spread.Model.TableColumn(BoundTable, i).CloneData();
					model.Columns[i] = mcol;
				}
			}
			else
			{
				model = Model;
			}
			if (!Serializer.SerializeObject(model, "Model", writer, Assembly.GetExecutingAssembly()))
			{
				return false;
			}
			if (!string.IsNullOrEmpty(CommentInternal))
			{
				writer.WriteElementString("Comment", CommentInternal);
			}
			return true;
		}

		/// <summary>
		/// Reads until the reader runs out. A Model element is read into a new model, whose events
		/// are hooked through the Model setter, and Comment text is taken between its start and end
		/// tags. An empty element loads nothing and returns true.
		/// </summary>
		bool ISerializeData.Deserialize(XmlNodeReader reader)
		{
			if (reader.IsEmptyElement)
				return true;

			bool readNext = true;
			bool parsingComment = false;

			// Normally reads the next node; after a nested deserialize it looks at the current
			// node once instead and resets readNext, so the node the nested read stopped on is not
			// skipped.
			while (readNext ? reader.Read() : (readNext = true))
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							if (reader.Name.Equals("Model"))
							{
								this.Model = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(TableData)) as TableData;
								// A Model element that cannot be read fails the whole load.
								if (this.Model == null)
									return false;
								readNext = false;
							}
							else if (reader.Name.Equals("Comment"))
							{
								parsingComment = true;
							}
							break;
						}
					case XmlNodeType.Text:
						{
							if (parsingComment)
							{
								this.CommentInternal = reader.Value;
							}
							break;
						}
					case XmlNodeType.EndElement:
						{
							if (parsingComment == true &&
								reader.Name.Equals("Comment"))
							{
								parsingComment = false;
							}
							break;
						}
				}
			}
			// Creates one column style slot per column when none came with the data.
			if (state.ColumnStyles == null && this.Model != null)
			{
				state.ColumnStyles = new SparseArray2(this.Model.DataRange.ColumnCount);
			}
			return true;
		}

		/// <summary>
		/// Writes only values that differ from the defaults: banded columns and first or last
		/// column when true, banded rows and the filter button when false, and a non-empty style
		/// name. Then come the row styles, the sort keys, the row filter and the per-column style
		/// sets. Bound tables compose fresh column styles for this; detached ones write the state's
		/// styles directly.
		/// </summary>
		bool ISerializePresentation.Serialize(XmlTextWriter writer)
		{
			var tableSortInfo = TableSortInfo;
			if (!string.IsNullOrEmpty(StyleNameInternal))
			{
				writer.WriteElementString("StyleName", StyleNameInternal);
			}
			if (BandedColumnsInternal)
			{
				writer.WriteElementString("BandedColumns", BandedColumnsInternal.ToString(CultureInfo.InvariantCulture));
			}
			if (!BandedRowsInternal)
			{
				writer.WriteElementString("BandedRows", BandedRowsInternal.ToString(CultureInfo.InvariantCulture));
			}
			if (!FilterButtonVisibleInternal)
			{
				writer.WriteElementString("FilterButtonVisible", FilterButtonVisibleInternal.ToString(CultureInfo.InvariantCulture));
			}
			if (FirstColumnInternal)
			{
				writer.WriteElementString("FirstColumn", FirstColumnInternal.ToString(CultureInfo.InvariantCulture));
			}
			if (LastColumnInternal)
			{
				writer.WriteElementString("LastColumn", LastColumnInternal.ToString(CultureInfo.InvariantCulture));
			}

			object tableHeaderRowStyle = null;
			object tableDataRowStyle = null;
			object tableTotalRowStyle = null;
			if(this.BoundTable != null)
			{
				tableHeaderRowStyle = TableHeaderRowStyle;
				tableDataRowStyle = TableDataRowStyle;
				tableTotalRowStyle = TableTotalRowStyle;
			}
			else
			{
				tableHeaderRowStyle = state.HeaderRowStyle;
				tableDataRowStyle = state.DataRowStyle;
				tableTotalRowStyle = state.TotalRowStyle;
			}
			if (tableHeaderRowStyle is string)
			{
				writer.WriteStartElement("TableHeaderRowStyle");
				writer.WriteAttributeString("Name", (string)tableDataRowStyle);
				writer.WriteEndElement();
			}
			else if (tableHeaderRowStyle is StyleInfo && ((StyleInfo)tableHeaderRowStyle).IsEmpty == false)
			{
				Serializer.SerializeObject(tableHeaderRowStyle, "TableHeaderRowStyle", writer, Assembly.GetExecutingAssembly());
			}

			if (tableDataRowStyle is string)
			{
				writer.WriteStartElement("TableDataRowStyle");
				writer.WriteAttributeString("Name", (string)tableDataRowStyle);
				writer.WriteEndElement();
			}
			else if (tableDataRowStyle is StyleInfo && ((StyleInfo)tableDataRowStyle).IsEmpty == false)
			{
				Serializer.SerializeObject(tableDataRowStyle, "TableDataRowStyle", writer, Assembly.GetExecutingAssembly());
			}

			if (tableTotalRowStyle is string)
			{
				writer.WriteStartElement("TableTotalRowStyle");
				writer.WriteAttributeString("Name", (string)tableDataRowStyle);
				writer.WriteEndElement();
			}
			else if (tableTotalRowStyle is StyleInfo && ((StyleInfo)tableTotalRowStyle).IsEmpty == false)
			{
				Serializer.SerializeObject(tableTotalRowStyle, "TableTotalRowStyle", writer, Assembly.GetExecutingAssembly());
			}

			// The count attribute lets the reader size its array before the keys arrive.
			if (tableSortInfo != null && tableSortInfo.Length > 0)
			{
				writer.WriteStartElement("SortInfos");
				var length = tableSortInfo.Length;
				writer.WriteAttributeString("SortInfoCount", length.ToString(CultureInfo.InvariantCulture));
				for (int i = 0; i < length; i++)
					Serializer.SerializeObject(tableSortInfo[i], "SortInfo", writer, Assembly.GetExecutingAssembly());
				writer.WriteEndElement();
			}

			if(this.rowFilter != null)
			{
				Serializer.SerializeObject(this.rowFilter, "RowFilter", writer, Assembly.GetExecutingAssembly());
			}

			// Bound: a column gets an entry only when at least one of its three composed styles is
			// non-null.
			SparseArray2 ht = null;
			if (BoundTable != null)
			{
				var wb = GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetWorksheet(BoundTable).Workbook as GrapeCity.Spreadsheet.Win.SpreadWorkbook;
				var count = ColumnCount;
				ht = new SparseArray2(count);
				for(int i=0;i<count;i++)
				{
					var ret = new ColumnStyleSet();
					ret.DataStyle = ComposeDataRowStyle(i, wb);
					ret.HeaderStyle = ComposeHeaderRowStyle(i, wb);
					ret.TotalStyle = ComposeTotalRowStyle(i, wb);
					if(ret.DataStyle != null || ret.HeaderStyle != null || ret.TotalStyle != null)
						ht[i] = ret;
				}
			}
			else
			{
				ht = state.ColumnStyles;
			}

			// The ColumnStyles element is opened at the first ColumnStyleSet found and closed only
			// if it was opened, so no empty element is written.
			if (ht.PopulatedEnd > 0)
			{
				int key = -1;
				object value;
				bool start = false;
				// GetNext walks the populated slots and returns key -1 when none remain.
				value = ht.GetNext(ref key);
				while (key != -1)
				{
					if (value is ColumnStyleSet)
					{
						if (!start)
						{
							writer.WriteStartElement("ColumnStyles");
							writer.WriteAttributeString("ColumnStyleCount", ht.Length.ToString(CultureInfo.InvariantCulture));
							start = true;
						}

						writer.WriteStartElement("ColumnStyle");
						writer.WriteAttributeString("Index", key.ToString(CultureInfo.InvariantCulture));
						Serializer.SerializeObject(value, null, writer, Assembly.GetExecutingAssembly());
						writer.WriteEndElement();
					}
					value = ht.GetNext(ref key);
				}

				if (start)
					writer.WriteEndElement();
			}
			return true;
		}

		/// <summary>
		/// Flag elements raise a parsing flag whose Text node is then converted, and the matching
		/// end tag clears it. Row style elements hold either a Name attribute or a nested
		/// StyleInfo. SortInfos and ColumnStyles need their count attributes; without them the
		/// method returns false. The values go to the state and the flag setters.
		/// </summary>
		bool ISerializePresentation.Deserialize(XmlNodeReader reader)
		{
			if (reader.IsEmptyElement)
				return true;

			bool readNext = true;
			bool parsingColumnStyles = false;
			bool parsingStyleName = false;
			bool parsingBandedColumns = false;
			bool parsingBandedRows = false;
			bool parsingFilterButtonVisible = false;
			bool parsingFirstColumn = false;
			bool parsingLastColumn = false;
			bool parsingSortInfos = false;
			int sortInfoIndex = -1;
			int columnIndex = -1;

			while (readNext ? reader.Read() : (readNext = true))
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							if (reader.Name.Equals("StyleName"))
							{
								parsingStyleName = true;
							}
							else if (reader.Name.Equals("BandedColumns"))
							{
								parsingBandedColumns = true;
							}
							else if (reader.Name.Equals("BandedRows"))
							{
								parsingBandedRows = true;
							}
							else if (reader.Name.Equals("FilterButtonVisible"))
							{
								parsingFilterButtonVisible = true;
							}
							else if (reader.Name.Equals("FirstColumn"))
							{
								parsingFirstColumn = true;
							}
							else if (reader.Name.Equals("LastColumn"))
							{
								parsingLastColumn = true;
							}
							else if (reader.Name.Equals("TableHeaderRowStyle"))
							{
								// A Name attribute means a named style; without it the element
								// holds a full StyleInfo.
								if (reader.MoveToAttribute("Name"))
								{
									state.HeaderRowStyleName = reader.Value;
								}
								else
								{
									state.HeaderRowStyle = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(StyleInfo)) as StyleInfo;
									readNext = false;
								}
							}
							else if (reader.Name.Equals("TableDataRowStyle"))
							{
								if (reader.MoveToAttribute("Name"))
								{
									state.DataRowStyleName = reader.Value;
								}
								else
								{
									state.DataRowStyle = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(StyleInfo)) as StyleInfo;
									readNext = false;
								}
							}
							else if (reader.Name.Equals("TableTotalRowStyle"))
							{
								if (reader.MoveToAttribute("Name"))
								{
									state.TotalRowStyleName = reader.Value;
								}
								else
								{
									state.TotalRowStyle = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(StyleInfo)) as StyleInfo;
									readNext = false;
								}
							}
							else if (reader.Name.Equals("SortInfos"))
							{
								parsingSortInfos = true;
								sortInfoIndex = 0;
								// The array is sized from the count and filled in order by the
								// SortInfo elements; while detached TableSortInfo returns the
								// pending array itself, so these writes land in it.
								if (reader.MoveToAttribute("SortInfoCount"))
									TableSortInfo = new ComplexSortInfo[XmlConvert.ToInt32(reader.Value)];
								else
									return false;
							}
							else if (parsingSortInfos && reader.Name.Equals("SortInfo"))
							{
								TableSortInfo[sortInfoIndex++] = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ComplexSortInfo)) as ComplexSortInfo;
								readNext = false;
							}
							else if (reader.Name.Equals("RowFilter"))
							{
								// Replaces the table filter without attaching it; attaching
								// happens when the view is bound.
								this.rowFilter = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(HideRowFilter)) as HideRowFilter;
								readNext = false;
							}
							else if (reader.Name.Equals("ColumnStyles"))
							{
								if (reader.MoveToAttribute("ColumnStyleCount"))
									state.ColumnStyles = new SparseArray2(XmlConvert.ToInt32(reader.Value));
								else
									return false;
								parsingColumnStyles = true;
							}
							else if (parsingColumnStyles && reader.Name.Equals("ColumnStyle"))
							{
								// Each ColumnStyle names its slot, so missing columns simply stay
								// empty.
								if (reader.MoveToAttribute("Index"))
									columnIndex = XmlConvert.ToInt32(reader.Value);
								else
									return false;
								state.ColumnStyles[columnIndex] = Serializer.CreateObjectInstanceAndDeserialize(reader, typeof(ColumnStyleSet)) as ColumnStyleSet;
								readNext = false;
							}
							break;
						}
					case XmlNodeType.Text:
						{
							// Text is lower-cased before XmlConvert.ToBoolean, which accepts only
							// lower-case true and false, or 1 and 0.
							if (parsingStyleName)
								StyleNameInternal = reader.Value;
							else if (parsingBandedColumns)
								BandedColumnsInternal = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							else if (parsingBandedRows)
								BandedRowsInternal = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							else if (parsingFilterButtonVisible)
								FilterButtonVisibleInternal = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							else if (parsingFirstColumn)
								FirstColumnInternal = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							else if (parsingLastColumn)
								LastColumnInternal = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							break;
						}
					case XmlNodeType.EndElement:
						{
							if (parsingColumnStyles && reader.Name.Equals("ColumnStyles"))
								parsingColumnStyles = false;
							else if (parsingStyleName && reader.Name.Equals("StyleName"))
								parsingStyleName = false;
							else if (parsingBandedColumns && reader.Name.Equals("BandedColumns"))
								parsingBandedColumns = false;
							else if (parsingBandedRows && reader.Name.Equals("BandedRows"))
								parsingBandedRows = false;
							else if (parsingFilterButtonVisible && reader.Name.Equals("FilterButtonVisible"))
								parsingFilterButtonVisible = false;
							else if (parsingFirstColumn && reader.Name.Equals("FirstColumn"))
								parsingFirstColumn = false;
							else if (parsingLastColumn && reader.Name.Equals("LastColumn"))
								parsingLastColumn = false;
							else if (parsingSortInfos && reader.Name.Equals("SortInfos"))
								parsingSortInfos = false;
							break;
						}
				}
			}
			return true;
		}

		/// <summary>
		/// Starts from a fresh detached state and feeds each stored entry to DeserializeEntry.
		/// Afterwards it fills in missing column style slots and, for data saved before version 1,
		/// re-sorts the filter's columns. The result has no owner and no bound table.
		/// </summary>
		protected TableView(SerializationInfo info, StreamingContext context) :this()
		{
			var enumerator = info.GetEnumerator();
			while (enumerator.MoveNext())
			{
				SerializationEntry entry = enumerator.Current;
				this.DeserializeEntry(entry);
			}
			if(state.ColumnStyles == null)
			{
				// ColumnCount reads the model here, so this relies on the Model entry having been
				// read.
				state.ColumnStyles = new SparseArray2(ColumnCount);
			}
			if (rowFilter != null && saveVersion < 1)
			{
				this.rowFilter.SortFilterColumns();
			}
		}

		/// <summary>
		/// Maps each stored entry to the state or the matching property; names it does not know are
		/// ignored.
		/// </summary>
		protected virtual void DeserializeEntry(SerializationEntry entry)
		{
			switch (entry.Name)
			{
				case "TableView_saveVersion":
					saveVersion = (int)entry.Value;
					break;
				case "Model":
					state.DataModel = (entry.Value as TableData);
					break;
				case "TableHeaderRowStyle":
					state.HeaderRowStyle = (entry.Value as StyleInfo);
					break;
				case "TableHeaderRowStyleName":
					state.HeaderRowStyleName = (entry.Value as string);
					break;
				case "TableDataRowStyle":
					state.DataRowStyle = (entry.Value as StyleInfo);
					break;
				case "TableDataRowStyleName":
					state.DataRowStyleName = (entry.Value as string);
					break;
				case "TableTotalRowStyle":
					state.TotalRowStyle = (entry.Value as StyleInfo);
					break;
				case "TableTotalRowStyleName":
					state.TotalRowStyleName = (entry.Value as string);
					break;
				case "SortInfo":
					TableSortInfo = (entry.Value as ComplexSortInfo[]);
					break;
				case "RowFilter":
					this.rowFilter = (entry.Value as HideRowFilter);
					break;
				case "RowFilterExtend":
					this.extendedRowFilter = (entry.Value as HideRowFilter);
					break;
				case "ColumnStyles":
					state.ColumnStyles = (entry.Value as SparseArray2);
					break;
				case "StyleName":
					StyleNameInternal = (entry.Value as string);
					break;
				case "Comment":
					this.CommentInternal = (entry.Value as string);
					break;
				case "BandedColumns":
					BandedColumnsInternal = (bool)entry.Value;
					break;
				case "BandedRows":
					BandedRowsInternal = (bool)entry.Value;
					break;
				case "FilterButtonVisible":
					FilterButtonVisibleInternal = (bool)entry.Value;
					break;
				case "FirstColumn":
					FirstColumnInternal = (bool)entry.Value;
					break;
				case "LastColumn":
					LastColumnInternal = (bool)entry.Value;
					break;
			}
		}

		/// <summary>
		/// Bound tables are snapshotted into a temporary state the same way Detach does, without
		/// changing the view; detached views write their own state. Version 1 is always written,
		/// and optional entries are left out when null, empty or at their default.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			var data = new TableViewState();
			ComplexSortInfo[] tableSortInfo = this.TableSortInfo;
			if (this.BoundTable != null)
			{
				data.DataModel = new TableData(BoundTable.Name, BoundTable.Range.Row, BoundTable.Range.Row2 - BoundTable.Range.Row + 1,
						BoundTable.Range.Column, BoundTable.Range.Column2 - BoundTable.Range.Column + 1, BoundTable.ShowHeaders, BoundTable.ShowTotals,
						GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTotalRowShown(BoundTable));
				for (int i = 0; i < data.DataModel.ColCount; i++)
				{
					FarPoint.Win.Spread.Model.TableColumn mcolumn = data.DataModel.Columns[i];
					mcolumn.DataFormula = this.BoundTable[i].Formula;
					mcolumn.TotalFormula = this.BoundTable[i].TotalsRowFormula;
					mcolumn._totalsRowFunction = this.BoundTable[i].TotalsRowFunction;
					mcolumn.TotalLabel = this.BoundTable[i].TotalsRowLabel;
					mcolumn._name = this.BoundTable[i].Name;
					if (GrapeCity.Spreadsheet.Win.TableCommonExtensions.IsAutoGeneratedColumnName(this.BoundTable, i))
						mcolumn.Id = i + 1;
					else
						mcolumn.Id = 0;
				}

				var style = TableHeaderRowStyle;
				if (style is NamedStyle)
					data.HeaderRowStyleName = ((NamedStyle)style).Name;
				else
					data.HeaderRowStyle = style;

				style = TableDataRowStyle;
				if (style is NamedStyle)
					data.DataRowStyleName = ((NamedStyle)style).Name;
				else
					data.DataRowStyle = style;

				style = TableTotalRowStyle;
				if (style is NamedStyle)
					data.TotalRowStyleName = ((NamedStyle)style).Name;
				else
					data.TotalRowStyle = style;

				// table column style info
				data.ColumnStyles = new SparseArray2(data.DataModel.ColCount);

				StyleInfo dataRowStyle2 = null;
				StyleInfo headerRowStyle2 = null;
				StyleInfo totalRowStyle2 = null;
				ColumnStyleSet colStyleInfo = null;
				for (int i = 0; i < data.DataModel.ColCount; i++)
				{
					// Per-column styles are composed from the bound table and stored as a name for
					// a NamedStyle or as an object otherwise.
					dataRowStyle2 = this.GetDataRowStyleInfo(i);
					colStyleInfo = new ColumnStyleSet();
					data.ColumnStyles[i] = colStyleInfo;

					if (dataRowStyle2 is NamedStyle)
						colStyleInfo.DataStyle = ((NamedStyle)dataRowStyle2).Name;
					else
						colStyleInfo.DataStyle = dataRowStyle2;

					headerRowStyle2 = this.GetHeaderRowStyleInfo(i);
					if (headerRowStyle2 is NamedStyle)
						colStyleInfo.HeaderStyle = ((NamedStyle)headerRowStyle2).Name;
					else
						colStyleInfo.HeaderStyle = headerRowStyle2;

					totalRowStyle2 = GetTotalRowStyleInfo(i);
					if (totalRowStyle2 is NamedStyle)
						colStyleInfo.TotalStyle = ((NamedStyle)totalRowStyle2).Name;
					else
						colStyleInfo.TotalStyle = totalRowStyle2;

				}
			}
			else
			{
				data = state;
			}
			info.AddValue("TableView_saveVersion", 1);
			info.AddValue("Model", data.DataModel);

			if (data.HeaderRowStyle != null)
				info.AddValue("TableHeaderRowStyle", data.HeaderRowStyle);

			if (!string.IsNullOrEmpty(data.HeaderRowStyleName))
				info.AddValue("TableHeaderRowStyleName", data.HeaderRowStyleName);

			if (data.DataRowStyle != null)
				info.AddValue("TableDataRowStyle", data.DataRowStyle);

			if (!string.IsNullOrEmpty(data.DataRowStyleName))
				info.AddValue("TableDataRowStyleName", data.DataRowStyleName);

			if (data.TotalRowStyle != null)
				info.AddValue("TableTotalRowStyle", data.TotalRowStyle);

			if (!string.IsNullOrEmpty(data.TotalRowStyleName))
				info.AddValue("TableTotalRowStyleName", data.TotalRowStyleName);

			if (tableSortInfo != null && tableSortInfo.Length > 0)
				info.AddValue("SortInfo", tableSortInfo);

			if (this.rowFilter != null)
				info.AddValue("RowFilter", this.rowFilter);

			// Column styles are always written, even when no slot is set.
			info.AddValue("ColumnStyles", data.ColumnStyles);

			if (!string.IsNullOrEmpty(StyleNameInternal))
				info.AddValue("StyleName", StyleNameInternal);

			if (!string.IsNullOrEmpty(CommentInternal))
				info.AddValue("Comment", CommentInternal);

			// Flags are written only when they differ from their defaults, matching the XML
			// presentation writer.
			if (BandedColumnsInternal)
				info.AddValue("BandedColumns", BandedColumnsInternal);

			if (!BandedRowsInternal)
				info.AddValue("BandedRows", BandedRowsInternal);

			if (!FilterButtonVisibleInternal)
				info.AddValue("FilterButtonVisible", FilterButtonVisibleInternal);

			if (FirstColumnInternal)
				info.AddValue("FirstColumn", FirstColumnInternal);

			if (LastColumnInternal)
				info.AddValue("LastColumn", LastColumnInternal);
		}

		/// <summary>
		/// Deep copy by a BinaryFormatter round trip through GetObjectData and the deserializing
		/// constructor. The clone is detached, with no owner and no bound table.
		/// </summary>
		object ICloneable.Clone()
		{
			MemoryStream serializationStream = new MemoryStream();
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			formatter.Serialize(serializationStream, this);
			serializationStream.Seek(0L, SeekOrigin.Begin);
			object clone = formatter.Deserialize(serializationStream);
			return clone;
		}

		/// <summary>
		/// HeaderStyleNameCache is not serialized, so it is copied to the clone by hand.
		/// </summary>
		internal TableView CloneTable()
		{
			var table = ((ICloneable)this).Clone() as TableView;
			table.HeaderStyleNameCache = this.HeaderStyleNameCache;
			return table;
		}

		#region ITableRange Members

		/// <summary>
		/// Empty: the view keeps no data of its own to refresh for a range.
		/// </summary>
		void ITableRange.SyncDataInRange(int row, int col, int rowCount, int colCount)
		{
		}
		#endregion

		#endregion

		#region IDocumentView Members

		/// <summary>
		/// Bound: the comment stored with the core table. Detached: the state's comment.
		/// </summary>
		private string CommentInternal
		{
			get
			{
				if(this.BoundTable != null)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetComment(BoundTable);
				}
				return state.Comment2;
			}
			set
			{
				if(BoundTable != null)
				{
					GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetComment(BoundTable, value);
				}
				else
				{
					state.Comment2 = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the comment.
		/// </summary>
		public string Comment
		{
			get
			{
				return this.CommentInternal;
			}
			// Changing and changed events surround a real change; an equal value does nothing.
			set
			{
				if (this.CommentInternal != value)
				{
					this.RaisePropertyChanging("Comment", value);
					this.CommentInternal = value;
					this.RaisePropertyChanged("Comment");
				}
			}
		}

		/// <summary>
		/// Write the comment only when there is one.
		/// </summary>
		private bool ShouldSerializeComment()
		{
			return !string.IsNullOrEmpty(CommentInternal);
		}

		#endregion

		/// <summary>
		/// Same answer as the HasTotalsRowEverBeenVisible getter, with no setter.
		/// </summary>
		internal bool TotalRowShown
		{
			get 
			{
				if (BoundTable != null)
				{
					return GrapeCity.Spreadsheet.Win.TableCommonExtensions.GetTotalRowShown(BoundTable);
				}
				return this.Model.HasTotalsRowEverBeenVisible;
			}
		}

		/// <summary>
		/// Bound only; a detached view ignores the call.
		/// </summary>
		internal void SetAutoGeneratedName(int index, bool value)
		{
			if (this.BoundTable != null)
			{
				GrapeCity.Spreadsheet.Win.TableCommonExtensions.SetAutoGeneratedColumnName(this.BoundTable, index, value);
			}
		}

		/// <summary>
		/// Detached only. Columns with explicit names (Id 0) become auto-named with no name, and
		/// every column loses its data formula, totals formula, label and totals function.
		/// </summary>
		internal void ClearGeneratedColumnIds()
		{
			var mc = this.state.DataModel.Columns;
			for(int i=0;i<TableColumns.Count;i++)
			{
				if (mc[i].Id == 0)
				{
					mc[i].Id = -1;
					mc[i]._name = null;
				}

				mc[i].DataFormula = null;
				mc[i].TotalFormulaInternal = null;
				mc[i].TotalsRowLabelInternal = null;
				mc[i]._totalsRowFunction = GrapeCity.Spreadsheet.TotalsCalculation.None;
			}
		}

		/// <summary>
		/// Detached only: columns with a positive Id are marked as explicitly named (Id 0), keeping
		/// their names.
		/// </summary>
		internal void ClearPositiveColumnIds()
		{
			var mc = this.state.DataModel.Columns;
			for (int i = 0; i < TableColumns.Count; i++)
			{
				if (mc[i].Id > 0)
				{
					mc[i].Id = 0;
				}
			}
		}

		/// <summary>
		/// Asks the worksheet's factory for a core table over the view's range, header and totals
		/// flags; the last row is Row + RowCount - 1, so rows from 2 with 5 rows end at 6.
		/// </summary>
		internal GrapeCity.Spreadsheet.Table CreateTable(SpreadWorksheet2 worksheet)
		{
			var range = this.DataRange;
			return ((GrapeCity.Spreadsheet.Win.Factory)worksheet.WorkbookSet.Factory).GetTable(this.Name, range.Row, range.Column, range.Row + range.RowCount - 1, range.Column + range.ColumnCount - 1, this.HeaderRowVisible, this.TotalRowVisible);
		}

		#region static field
		internal static string ColumnNamePrefix = global::SpreadResources.ResourceStrings2.GetString("Table.ColumnNamePrefix");
		#endregion

		/// <summary>
		/// Lets the designer write constructor calls. A table with a header row and a totals row
		/// neither visible nor ever shown uses the six-argument constructor; every other table uses
		/// the eight-argument one.
		/// </summary>
		private class TableViewConverter : InstanceDescriptorTypeConverter
		{
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if(destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					var tv = (TableView)value;
					var range = tv.DataRange;
					if(tv.HeaderRowVisible && !tv.TotalRowVisible && !tv.HasTotalsRowEverBeenVisible)
					{
						return new InstanceDescriptor(tv.GetType().GetConstructor(new Type[] { typeof(string), typeof(string),
							typeof(int),typeof(int) ,typeof(int) ,typeof(int) }), new object[] { tv.Name, tv.StyleName, range.Row, range.Column,range.RowCount,range.ColumnCount }, false);
					}
					var info = tv.GetType().GetConstructor(new Type[] { typeof(string), typeof(string),
							typeof(int),typeof(int) ,typeof(int) ,typeof(int), typeof(bool), typeof(bool) });
					
					// A totals row that is hidden but was shown before is written as visible and
					// adds one row, so 10 rows with such a hidden totals row are written as 11.
					return new InstanceDescriptor(info, new object[] { tv.Name, tv.StyleName, range.Row, range.Column,range.RowCount +  (!tv.TotalRowVisible && tv.TotalRowShown ? 1 : 0) ,range.ColumnCount, tv.HeaderRowVisible, tv.TotalRowVisible || tv.TotalRowShown}, false);

				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		/// <summary>
		/// The detached data of a view. StyleSettings start with only IsRowEnabled set, and
		/// ShowFilterButton starts true.
		/// </summary>
		private class TableViewState
		{
			internal SparseArray2 ColumnStyles;
			internal string Comment2;
			internal TableData DataModel = null;
			internal TableStyle StyleDefinition = null;
			internal StyleInfo DataRowStyle = null;
			internal string DataRowStyleName = null;
			internal StyleInfo HeaderRowStyle = null;
			internal string HeaderRowStyleName = null;
			internal StyleInfo TotalRowStyle = null;
			internal string TotalRowStyleName = null;
			internal HideRowFilter RowFilter = null;
			internal GrapeCity.Spreadsheet.TableStyleSettings StyleSettings = 0;
			internal bool ShowFilterButton = true; // flag for ShowAutoFilterDropDown
			internal string StyleName2 = "";

			public TableViewState()
			{
				this.StyleSettings |= GrapeCity.Spreadsheet.TableStyleSettings.IsRowEnabled;
			}

		}

		internal class TableViewSnapshot
		{
			public bool[] AutoGenerated;
			public string[] Names;
			public uint[] ColumnIds;
			public TableViewSnapshot(string[] names, bool[] autoGenerated, uint[] ids)
			{
				Names = names;
				AutoGenerated = autoGenerated;
				ColumnIds = ids;
			}
		}

		/// <summary>
		/// One bit per flag; AllFlags is the three combined, 1 | 2 | 4 = 7.
		/// </summary>
		[System.Flags]
		private enum TableViewFlags
		{
			None = 0,
			FirstColumn2 = 1,
			LastColumn2 = 2,
			BandedRows2 = 4,
			AllFlags = 7
		}
	}
}
