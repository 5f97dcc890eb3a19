/*
 * Twenty numbered page modes, Page0 through Page19. Each is valued at its suffix, and Page0 is the
 * default.
 */
using Microsoft.Win32;
using System.ComponentModel.Design;

internal enum PageMode
{
	Page0 = 0,
	Page1 = 1,
	Page2 = 2,
	Page3 = 3,
	Page4 = 4,
	Page5 = 5,
	Page6 = 6,
	Page7 = 7,
	Page8 = 8,
	Page9 = 9,
	Page10 = 10,
	Page11 = 11,
	Page12 = 12,
	Page13 = 13,
	Page14 = 14,
	Page15 = 15,
	Page16 = 16,
	Page17 = 17,
	Page18 = 18,
	Page19 = 19
}
