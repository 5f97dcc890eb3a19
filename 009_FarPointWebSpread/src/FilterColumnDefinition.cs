using System;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The filtering of one column of a sheet: the model column, how its drop-down list of
	/// values behaves and the filters (IFilterItem) that can be chosen for it.
	/// </summary>
	[Serializable]
	public class FilterColumnDefinition
	{
		internal int _ColumnIndex;
		private FilterListBehavior listBehavior;
		private FilterItemCollection filters = new FilterItemCollection();

		public FilterColumnDefinition(int columnIndex) : this(columnIndex, FilterListBehavior.DefaultFilter)
		{
		}

		public FilterColumnDefinition(int columnIndex, FilterListBehavior listBehavior)
		{
			this._ColumnIndex = columnIndex;
			this.listBehavior = listBehavior;
		}

		/// <summary>
		/// The model column the definition filters.
		/// </summary>
		public int ColumnIndex
		{
			get { return _ColumnIndex; }
		}

		public FilterListBehavior ListBehavior
		{
			get { return listBehavior; }
			set { listBehavior = value; }
		}

		/// <summary>
		/// The filters of the column (IFilterItem).
		/// </summary>
		public FilterItemCollection Filters
		{
			get { return filters; }
		}
	}
}
