using System;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Provides data for the IndicatorChanged event.
	/// </summary>
	public class IndicatorChangedEventArgs : EventArgs
	{
		private IIndicator _indicator;
		private IndicatorChangeType _changeType;

		/// <summary>
		/// Initializes a new instance of the IndicatorChangedEventArgs class.
		/// </summary>
		/// <param name="indicator">
		/// The indicator which the data bound to.
		/// </param>
		/// <param name="changeType">
		/// Indicates what property is changed.
		/// </param>
		public IndicatorChangedEventArgs(IIndicator indicator, IndicatorChangeType changeType)
		{
			_indicator = indicator;
			_changeType = changeType;
		}

		/// <summary>
		/// Gets the SheetCellRange representing the changed Category of the indicator.
		/// </summary>
		public SheetCellRange Category
		{
			get
			{
                // Reads through to the indicator on each access, so it shows the indicator's
                // current ranges, not a copy taken when the event was raised.
                return _indicator.Category;
			}
		}

		/// <summary>
		/// Gets the SheetCellRange representing the changed SeriesName of the indicator.
		/// </summary>
		public SheetCellRange SeriesName
		{
			get
			{
				return _indicator.SeriesName;
			}
		}

		/// <summary>
		/// Gets the SheetCellRange array representing the changed Data of the indicator.
		/// </summary>
		public SheetCellRange[] Data
		{
			get
			{
                // An indicator with one data range still returns a one-element array.
                return _indicator.Data;
			}
		}

		/// <summary>
		/// Gets the type of the change.
		/// </summary>
		/// <remarks>
		/// Since multiple aspects prorperties of an indicator can be updated at the same time.
		/// A bitwise combine of IndicatorChangeType is used for easy checking.
		/// </remarks>
		/// <example>
		/// The following example demonstrates how to implement IndicatorChanged event.
		/// <code>
		/// private void ChartDataSetting_IndicatorChanged
		///    (RalraNo sender, IndicatorChangedEventArgs args)
		/// {
		///     if ((args.ChangeType & IndicatorChangeType.Move) != 0)
		///     {
		///         // ...
		///     }
		/// }
		/// </code>
		/// </example>
		public IndicatorChangeType ChangeType
		{
			get
			{
				return _changeType;
			}
		}
	}
}
