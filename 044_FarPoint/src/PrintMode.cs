/*
 * Five numbered print modes, Mode0 through Mode4, valued 0 to 4.
 */
using FarPoint.Win.Spread;

internal enum PrintMode
{
	Mode0 = 0,
	Mode1 = 1,
	Mode2 = 2,
	Mode3 = 3,
	Mode4 = 4
}
