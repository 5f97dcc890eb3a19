/*
 * Names the single icons used by icon-set conditional formatting, each identified by colour and
 * shape. The named icons run from 0 to 51 in alphabetical order of name. None follows at 52, and
 * Custom stands apart at -1.
 */
using System.ComponentModel.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security.Principal;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Xml.Serialization;
using FarPoint.Excel;
using FarPoint.Excel.Util;
using FarPoint.PDF;
using FarPoint.PDF.Documents;
using FarPoint.PDF.Documents.Printing;
using FarPoint.PDF.Graphics;
using FarPoint.Utility;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Model.ValueTypes;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.ThreeD;

namespace FarPoint.Win.Spread
{
	public enum ConditionalFormattingIcon
	{
		/// <summary>
		/// Numbering follows the alphabetical order of the names, so adding a new icon at its
		/// sorted place would renumber every member after it.
		/// </summary>
		BlackCircle = 0,
		BlackCircleWithBorder = 1,
		CircleWithOneWhiteQuarter = 2,
		CircleWithThreeWhiteQuarters = 3,
		CircleWithTwoWhiteQuarters = 4,
		FourFilledBoxes = 5,
		GoldStar = 6,
		GrayCircle = 7,
		GrayDownArrow = 8,
		GrayDownInclineArrow = 9,
		GraySideArrow = 10,
		GrayUpArrow = 11,
		GrayUpInclineArrow = 12,
		GreenCheck = 13,
		GreenCheckSymbol = 14,
		GreenCircle = 15,
		GreenFlag = 16,
		GreenTrafficLight = 17,
		GreenUpArrow = 18,
		GreenUpTriangle = 19,
		HalfGoldStar = 20,
		OneFilledBox = 21,
		PinkCircle = 22,
		RedCircle = 23,
		RedCircleWithBorder = 24,
		RedCross = 25,
		RedCrossSymbol = 26,
		RedDiamond = 27,
		RedDownArrow = 28,
		RedDownTriangle = 29,
		RedFlag = 30,
		RedTrafficLight = 31,
		/// <summary>
		/// The signal-meter icons sort by the spelled-out bar count, so Four (32) comes before No
		/// (33), One, Three and Two.
		/// </summary>
		SignalMeterWithFourFilledBars = 32,
		SignalMeterWithNoFilledBars = 33,
		SignalMeterWithOneFilledBar = 34,
		SignalMeterWithThreeFilledBars = 35,
		SignalMeterWithTwoFilledBars = 36,
		SilverStar = 37,
		ThreeFilledBoxes = 38,
		TwoFilledBoxes = 39,
		WhiteCircle = 40,
		YellowCircle = 41,
		YellowDash = 42,
		YellowDownInclineArrow = 43,
		YellowExclamation = 44,
		YellowExclamationSymbol = 45,
		YellowFlag = 46,
		YellowSideArrow = 47,
		YellowTrafficLight = 48,
		YellowTriangle = 49,
		YellowUpInclineArrow = 50,
		ZeroFilledBoxes = 51,
		/// <summary>
		/// None (52) comes after the last named icon instead of taking zero, so
		/// default(ConditionalFormattingIcon) is BlackCircle, not None.
		/// </summary>
		None = 52,
		/// <summary>
		/// Custom is -1, outside the unbroken 0 to 52 run of the other members.
		/// </summary>
		Custom = -1
	}
}
