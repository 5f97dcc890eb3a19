/*
 * Protection levels backed by short, valued 0 to 13, with Unprotected set apart at 99.
 */
using FarPoint.Win.Spread;

internal enum ProtectionLevel : short
{
	Level0 = 0,
	Level1 = 1,
	Level2 = 2,
	Level3 = 3,
	Level4 = 4,
	Level5 = 5,
	Level6 = 6,
	Level7 = 7,
	Level8 = 8,
	Level9 = 9,
	Level10 = 10,
	Level11 = 11,
	Level12 = 12,
	Level13 = 13,
	Unprotected = 99
}
