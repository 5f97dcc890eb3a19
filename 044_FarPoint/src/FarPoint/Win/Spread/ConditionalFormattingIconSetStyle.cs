/*
 * Styles named Three fill values 0 to 7. Four styles and RedToBlack take 8 to 12, and Five styles
 * take 13 to 16. ThreeStars, ThreeTriangles and FiveBoxes follow at 17 to 19.
 */
namespace FarPoint.Win.Spread
{
	public enum ConditionalFormattingIconSetStyle
	{
		ThreeColoredArrows = 0,
		ThreeGrayArrows = 1,
		ThreeFlags = 2,
		ThreeUnrimmedTrafficLights = 3,
		ThreeRimmedTrafficLights = 4,
		ThreeSigns = 5,
		ThreeCircledSymbols = 6,
		ThreeUnCircledSymbols = 7,
		FourColoredArrows = 8,
		FourGrayArrows = 9,
		RedToBlack = 10,
		FourRatings = 11,
		FourTrafficLights = 12,
		FiveColoredArrows = 13,
		FiveGrayArrows = 14,
		FiveRatings = 15,
		FiveQuarters = 16,
		ThreeStars = 17,
		ThreeTriangles = 18,
		FiveBoxes = 19,
		/// <summary>
		/// Custom is -1, outside that range.
		/// </summary>
		Custom = -1
	}
}
