/*
 * Kinds of conditional-formatting value: Number, Percent, Max, Min, Formula, Percentile, AutoMin
 * and AutoMax, numbered 0 to 7. Each member also carries a description key, and the enum as a
 * whole carries a type converter.
 */
using System.ComponentModel;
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
	/// <summary>
	/// The converter comes from the FarPoint.Win.Spread.Chart namespace, so its name is written in
	/// full.
	/// </summary>
	[TypeConverter(typeof(FarPoint.Win.Spread.Chart.EnumFriendlyConverter))]
	public enum ConditionalFormattingValueType
	{
		/// <summary>
		/// Each FpDescription key is the enum type name, a dot, then the member name. A renamed
		/// member needs its key edited to keep that pattern.
		/// </summary>
		[FpDescription("ConditionalFormattingValueType.Number")]
		Number = 0,
		[FpDescription("ConditionalFormattingValueType.Percent")]
		Percent = 1,
		[FpDescription("ConditionalFormattingValueType.Max")]
		Max = 2,
		[FpDescription("ConditionalFormattingValueType.Min")]
		Min = 3,
		[FpDescription("ConditionalFormattingValueType.Formula")]
		Formula = 4,
		[FpDescription("ConditionalFormattingValueType.Percentile")]
		Percentile = 5,
		/// <summary>
		/// AutoMin and AutoMax take 6 and 7, after Percentile. They are kept apart from the plain
		/// Max and Min at 2 and 3.
		/// </summary>
		[FpDescription("ConditionalFormattingValueType.AutoMin")]
		AutoMin = 6,
		[FpDescription("ConditionalFormattingValueType.AutoMax")]
		AutoMax = 7
	}
}
