/*
 * Dynamic filter kinds numbered 0 to 33, from AboveAverage to Yesterday.
 */
namespace FarPoint.Win.Spread
{
	public enum DynamicFilterType
	{
		AboveAverage = 0,
		BelowAverage = 1,
		LastMonth = 2,
		LastQuarter = 3,
		LastWeek = 4,
		LastYear = 5,
		/// <summary>
		/// M1 to M12 take 6 to 17, so Mn equals n + 5.
		/// </summary>
		M1 = 6,
		M2 = 7,
		M3 = 8,
		M4 = 9,
		M5 = 10,
		M6 = 11,
		M7 = 12,
		M8 = 13,
		M9 = 14,
		M10 = 15,
		M11 = 16,
		M12 = 17,
		NextMonth = 18,
		NextQuarter = 19,
		NextWeek = 20,
		NextYear = 21,
		/// <summary>
		/// Q1 to Q4 take 22 to 25, so Qn equals n + 21.
		/// </summary>
		Q1 = 22,
		Q2 = 23,
		Q3 = 24,
		Q4 = 25,
		ThisMonth = 26,
		ThisQuarter = 27,
		ThisWeek = 28,
		ThisYear = 29,
		Today = 30,
		Tomorrow = 31,
		YearToDate = 32,
		Yesterday = 33
	}
}
