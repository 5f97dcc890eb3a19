using System.Collections;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Filters the rows of a sheet by the values of its columns: each column definition holds the
	/// filters of one column, and a row is shown when every filtered column lets it through.
	/// </summary>
	public interface IRowFilter : ISerializeSupport
	{
		SheetView SheetView { get; set; }
		FilterColumnDefinitionCollection ColumnDefinitions { get; }
		bool ShowFilterIndicator { get; set; }
		string AllString { get; set; }
		string BlanksString { get; set; }
		string NonBlanksString { get; set; }

		void SetupEventHandlers();
		void OnDataModelChanged(object sender, SheetDataModelEventArgs e);

		int[] GetFilteredColumnIndexes();
		int GetColumnFilterIndexFromColumnIndex(int columnIndex);
		FilterColumnDefinition GetFilterColumnDefinition(int columnIndex);

		void SetFilteredInRowList(int columnIndex, int[] rowList);
		void AddFilteredOutRow(int rowIndex);
		void ClearFilteredRows();

		void ResetFilter();
		void ResetFilter(int modelColumn);
		bool IsFiltered(int modelColumn);
		void SetIsFiltered(int columnIndex, bool isFiltered);
		string GetColumnFilterBy(int modelColumnIndex);
		void SetColumnFilterBy(int modelColumnIndex, string filterBy);

		int[] GetIntersectedFilteredInRows();
		int[] GetIntersectedFilteredInRows(int modelColumnIndex);
		void ResetCachedIntersectedFilteredInRowIndexes();
	}
}
