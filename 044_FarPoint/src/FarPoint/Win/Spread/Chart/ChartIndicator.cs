using System.ComponentModel;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Represents a data-ranges that defines a binding between the Chart and the Spread.
	/// </summary>
	/// <remarks>
	/// <para>
	/// Unlike RallaTec, you are allowed to bind multiple ranges to a single pointset/series,
	/// using different types of ranges bind to different part of the same pointset/series,
	/// for example, point values from column A, while point legends from row 1.
	/// </para>
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
	public class ChartIndicator : IIndicator
	{
		private SheetCellRange _category;
		private SheetCellRange _seriesName;
		private SheetCellRange _data;

		private SpreadChart _spreadChart;
		private IndicatorChangedEventHandler fpIndicatorChanged;

		/// <summary>
		/// Gets or sets the SheetCellRange which contains the X-Value of the series.
		/// </summary>
		public SheetCellRange Category
		{
			get
			{
				return _category;
			}
			set
			{
				// Comparison is by reference unless SheetCellRange overloads the operator;
				// assigning the same range raises nothing.
				if (_category != value)
				{
                    // The change type is worked out from the old range before it is overwritten.
                    IndicatorChangeType change = GetCellRangeChangeType(
						IndicatorChangeType.Category, _category, value);
					
					_category = value;
					RaiseIndicatorChanged(new IndicatorChangedEventArgs(this, change));
				}
			}
		}

		/// <summary>
		/// Gets or sets the SheetCellRange which contains the name of the series.
		/// </summary>
		public SheetCellRange SeriesName
		{
			get
			{
				return _seriesName;
			}
			set
			{
				if (_seriesName != value)
				{
					IndicatorChangeType change = GetCellRangeChangeType(
						IndicatorChangeType.SeriesName, _seriesName, value);

					_seriesName = value;
					RaiseIndicatorChanged(new IndicatorChangedEventArgs(this, change));
				}
			}
		}

		/// <summary>
		/// Gets or sets the SheetCellRange which contains the Y-Value of the series
		/// </summary>
		public SheetCellRange Data
		{
			get
			{
				return _data;
			}
			set
			{
				if (_data != value)
				{
					IndicatorChangeType change = GetCellRangeChangeType(
						IndicatorChangeType.Data, _data, value);

					_data = value;
					RaiseIndicatorChanged(new IndicatorChangedEventArgs(this, change));
				}
			}
		}

		Spread.Chart.SheetCellRange[] IIndicator.Data
		{
			get
			{
				// A new one-element array on each call; it may hold null when no data range is
				// set.
				SheetCellRange[] ary = new SheetCellRange[] { _data };
				return ary;
			}
		}


		/// <summary>
		/// Determines whether the indicator intersects a given cell-range.
		/// </summary>
		/// <param name="cellRange">The cell-range which this method checks.</param>
		/// <returns>Returns true if the indicator intersects this cell range; otherwise, false.</returns>
		public bool Intersects(SheetCellRange cellRange)
		{
			if (Category != null && cellRange.Intersects(Category))
				return true;
			if (SeriesName != null && cellRange.Intersects(SeriesName))
				return true;
			// Unlike Category and SeriesName, Data has no null check and is passed straight to
			// Intersects.
			if(cellRange.Intersects(this.Data))
				return true;
			return false;
		}

		private IndicatorChangeType GetCellRangeChangeType(
			IndicatorChangeType type, SheetCellRange oldCellRange, 
			SheetCellRange newCellRange)
		{
			// Same size counts as Move, any size change or a null side as Resize. Example: 3x1 at
			// A1 to 3x1 at B1 gives Data|Move; 3x1 to 4x1 gives Data|Resize.
			if (oldCellRange == null 
				|| newCellRange == null
				|| oldCellRange.RowCount != newCellRange.RowCount
				|| oldCellRange.ColumnCount != newCellRange.ColumnCount)
			{
				type |= IndicatorChangeType.Resize;
			}
			else
			{
				type |= IndicatorChangeType.Move;
			}

			return type;
		}


		/// <summary>
		/// Initializes a new instance of the ChartIndicator class.
		/// </summary>
		public ChartIndicator(SpreadChart chart)
		{
			_spreadChart = chart;
		}

		internal void RaiseIndicatorChanged(IndicatorChangedEventArgs e)
		{
			if (fpIndicatorChanged != null)
				fpIndicatorChanged(_spreadChart.Parent, e);
		}

		/// <summary>
		/// Occurs when the bound cell-ranges were changed.
		/// </summary>
		public event IndicatorChangedEventHandler IndicatorChanged
		{
			add
			{
				fpIndicatorChanged += value;
			}
			remove
			{
				fpIndicatorChanged -= value;
			}
		}

	}
}
