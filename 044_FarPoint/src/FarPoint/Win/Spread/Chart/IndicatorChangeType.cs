using System;

namespace FarPoint.Win.Spread.Chart
{
	/// <summary>
	/// Indicates what property is changed.
	/// </summary>
	[Flags]
	public enum IndicatorChangeType
	{
		/// <summary>
		/// Indicates that the cell range is one-cell moved.
		/// </summary>
		Move = 1,
		/// <summary>
		/// Indicates that the cell range is resized.
		/// </summary>
		Resize = 2,
		/// <summary>
		/// Indicates that the Category of indicator is changed.
		/// </summary>
		Category = 0x100,
		/// <summary>
		/// Indicates that the SeriesName of indicator is changed.
		/// </summary>
		SeriesName = 0x200,
		/// <summary>
		/// Indicates that the Data of indicator is changed.
		/// </summary>
		Data = 0x400,
		/// <summary>
		/// Indicates that the cell range is about to remove.
		/// </summary>
		Remove = 0x1000,
	}
}
