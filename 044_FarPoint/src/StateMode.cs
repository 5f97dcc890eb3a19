/*
 * Nine numbered states, State0 through State8, each valued at its numeric suffix.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using FarPoint.Excel.Util;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

internal enum StateMode
{
	State0 = 0,
	State1 = 1,
	State2 = 2,
	State3 = 3,
	State4 = 4,
	State5 = 5,
	State6 = 6,
	State7 = 7,
	State8 = 8
}
