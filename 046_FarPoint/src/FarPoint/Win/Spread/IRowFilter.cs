/*
 * Declares what a sheet's row filter must provide. It tracks which columns take part in filtering,
 * a filtered-in row list for each column, a list of filtered-out rows, and the intersection of the
 * filtered-in lists across columns. It also handles sheet data-model change events and serializes
 * through ISerializeSupport.
 */
using System;
using FarPoint.Win.Spread.Model;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.Win;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Designers and property grids convert values of this interface type through
	/// XmlSerializeSupportConverter.
	/// </summary>
	[TypeConverter(typeof(XmlSerializeSupportConverter))]
	public interface IRowFilter : ISerializeSupport
	{
		/// <summary>
		/// A filter column can be added as a prepared FilterColumnDefinition, as a bare column
		/// index, or as an index plus the FilterListBehavior for its list.
		/// </summary>
		void AddColumn(FilterColumnDefinition fcd);
		void RemoveColumn(int columnIndex);
		void AddColumn(int columnIndex);
		void AddColumn(int columnIndex, FilterListBehavior listBehavior);

		FilterColumnDefinitionCollection ColumnDefinitions { get; }

		int[] GetFilteredColumnIndexes();
		int GetColumnFilterIndexFromColumnIndex(int columnIndex);
		FilterColumnDefinition GetFilterColumnDefinition(int columnIndex);

		BorderStyle DropDownBorderStyle { get; set; }
		bool ShowFilterIndicator { get; set; }

		/// <summary>
		/// Members marked EditorBrowsable Never can still be called but are hidden from
		/// IntelliSense.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		void SetFilteredInRowList(int columnIndex, int[] rowList);
		[EditorBrowsable(EditorBrowsableState.Never)]
		void AddFilteredOutRow(int rowIndex);
		bool IsRowFilteredOut(int rowIndex);
		[EditorBrowsable(EditorBrowsableState.Never)]
		void ClearFilteredRows();
		[EditorBrowsable(EditorBrowsableState.Never)]
		void ClearFilteredRows(int columnIndex);
		/// <summary>
		/// This overload is marked Obsolete; the overload below adds an ignoreUpdate flag.
		/// </summary>
		[Obsolete]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void MoveFilters(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount);
		[EditorBrowsable(EditorBrowsableState.Never)]
		void MoveFilters(int fromRow, int fromColumn, int toRow, int toColumn, int rowCount, int columnCount, bool ignoreUpdate);

		void SetupEventHandlers();
		/// <summary>
		/// The sender plus SheetDataModelEventArgs shape lets this method be attached directly to
		/// data-model change events.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		void OnDataModelChanged(object sender, SheetDataModelEventArgs e);

		void ResetFilter();
		void ResetFilter(int columnIndex);
		bool IsFiltered(int columnIndex);
		void SetIsFiltered(int columnIndex, bool isFiltered);

		/// <summary>
		/// The FilterBy getter and setter take a model column index; the other members take a plain
		/// column index.
		/// </summary>
		string GetColumnFilterBy(int modelColumnIndex);
		void SetColumnFilterBy(int modelColumnIndex, string filterBy);
		ArrayList GetFilteredOutRowList();
		int[] GetIntersectedFilteredInRows();
		int[] GetIntersectedFilteredInRows(int columnIndex);
		[EditorBrowsable(EditorBrowsableState.Never)]
		int[] GetFilteredInRows(int columnIndex);
		[EditorBrowsable(EditorBrowsableState.Never)]
		void ResetCachedIntersectedFilteredInRowIndexes();

        string AllString { get; set; }
        string BlanksString { get; set; }
        string NonBlanksString { get; set; }
        SheetView SheetView { get; set; }
        int[] UnfilteredRows { get; set; }
    }
}
