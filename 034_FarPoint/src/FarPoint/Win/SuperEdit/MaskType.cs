namespace FarPoint.Win.SuperEdit
{
	/// <summary>
	/// The MaskType Defines what type of data can be input into the editor
	/// </summary>
	public enum MaskType
	{
		/// <summary>
		/// A regular MaskEdit
		/// </summary>
		None,
		/// <summary>
		/// A regular FormattingEdit
		/// </summary>
		PicMask,
		/// <summary>
		/// masks only integer input
		/// </summary>
		Integer,
		/// <summary>
		/// Masks only float data
		/// </summary>
		Float,
		/// <summary>
		/// Masks only double data
		/// </summary>
		Double,
		/// <summary>
		/// Masks only decimals
		/// </summary>
		Decimal,
		/// <summary>
		/// masks only currency data
		/// </summary>
		Currency,
		/// <summary>
		/// Masks only short dates
		/// </summary>
		Date,
		/// <summary>
		/// Masks only short Times (HH:MM AM/PM)
		/// </summary>
		Time,
		/// <summary>
		/// masks only a DateTime (Date & Time)
		/// </summary>
		DateTime,
		/// <summary>
		/// masks only percent data `
		/// </summary>
		Percent,
		/// <summary>
		/// masks a long date
		/// </summary>
		SimpleDate,
		/// <summary>
		/// masks a long (Hours min and seconds),
		/// </summary>
		SimpleTime,
		/// <summary>
		/// masks a long date and a long time.
		/// </summary>
		SimpleDateTime
	}
}
