using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.UI;

using FarPoint.Web.Spread;
using FarPoint.Web.Spread.Data;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread {
	/// <summary>
	/// Provides data-bound access to the cells within an RalraNo component.
	/// </summary>
	public class SpreadDataSourceView : DataSourceView {

		private SpreadDataSource target;

		/// <summary>
		/// Provides data-bound access to the cells within an RalraNo component.
		/// </summary>
		/// <param name="owner">This constructor is used by ASP.NET at design and runtime to create a <code>SpreadDataSource</code>.</param>
		public SpreadDataSourceView(SpreadDataSource owner)
			: base((IDataSource) owner, string.Empty) {
			this.target = owner;
		}

		/// <summary>
		/// Returns an IEnumerable data set, based on the <code>Spread SheetName</code> and <code>CellRange</code>.
		/// </summary>
		/// <param name="arguments">Arguments related to paging and sorting.</param>
		/// <returns>An IEnumerable data set, based on the <code>Spread SheetName</code> and <code>CellRange</code>.</returns>
		protected override IEnumerable ExecuteSelect(DataSourceSelectArguments arguments) {
			if (target == null) {
				return null;
			}

			// The mapper stays off the view until every column is added, so the view cannot read
			// rows through a half-built column list.
			DefaultSpreadDataViewMapper mapper = new DefaultSpreadDataViewMapper();
			SpreadDataView view = new SpreadDataView(target.Spread, target.SheetName);
			view.Mapper = null;
			view.Columns.Clear();

			int r, lastColumn;
			System.Type smallType = null;

			CellRange range = target.CellRange;
			// An unset range comes back from the owner as a 0x0 range at the origin, so this
			// returns null rather than an empty view.
			if (range == null || range.RowCount == 0 || range.ColumnCount == 0) {
				return null;
			}
			object data = null;

			// Labels come from the header row used for automatic text if one is set, else from the
			// last column header row.
			int headerRow = (target.SheetView.ColumnHeader.AutoTextIndex != -1) ? target.SheetView.ColumnHeader.AutoTextIndex : target.SheetView.ColumnHeader.RowCount - 1;

			// The range is in model columns; each one is turned into a view column before its
			// cells or label are read.
			for (lastColumn = range.Column; lastColumn < range.Column + range.ColumnCount; lastColumn++) {
				smallType = null;
				for (r = range.Row; r < range.Row + range.RowCount; r++) {
					data = target.SheetView.GetValue(r, target.SheetView.GetViewColumnFromModelColumn(lastColumn));
					// Empty cells are skipped. The first non-null value sets the column type, and
					// any later value of another type makes the column string. For example, 1,
					// null, 2 gives Int32, while 1, "a" gives String.
					if (smallType == null && data != null) {
						smallType = data.GetType();
					} else if (smallType != null && data != null && !smallType.Equals(data.GetType())) {
						smallType = typeof(string);
					}
				}
				// A column whose cells in the range are all null is typed as string.
				if (smallType == null) {
					smallType = typeof(string);
				}

				view.Columns.Add(new SpreadDataColumn(target.SheetView.GetColumnLabel(headerRow, target.SheetView.GetViewColumnFromModelColumn(lastColumn)), smallType));
			}

			mapper.CellRange = range;
			view.Mapper = mapper;

			// Paging is not applied, so the total row count is the full view count.
			arguments.TotalRowCount = view.Count;
			return view;
		}

		/// <summary>
		/// Gets a value indicating whether the data source supports updating its data.
		/// </summary>
		/// <returns>
		/// Always false; updating is not supported.
		/// </returns>
		public override bool CanUpdate {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the data source supports deleting its data.
		/// </summary>
		/// <returns>
		/// Always false; deleting is not supported.
		/// </returns>
		public override bool CanDelete {
			get {
				return false;
			}
		}


		/// <summary>
		/// Gets a value indicating whether the data source supports inserting data.
		/// </summary>
		/// <returns>
		/// Always false; inserting is not supported.
		/// </returns>
		public override bool CanInsert {
			get {
				return false;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="T:System.Web.UI.DataSourceView"/>  supports sorting.
		/// </summary>
		/// <returns>
		/// Always false; sorting is not supported.
		/// </returns>
		public override bool CanSort {
			get {
				return false;
			}
		}

	}
}
