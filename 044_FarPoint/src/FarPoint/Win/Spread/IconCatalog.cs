/*
 * Describes conditional formatting icon sets and identifies icons within them. IconCatalog maps
 * each predefined set style to an ordered array of icons, building each array on first request and
 * caching it in a static slot. It also finds the set and position of a single icon, and loads icon
 * images by file name through a per-icon DpiIconCache. ConditionalFormattingIconSetIndex names an
 * icon as a predefined style with an index counted from the end of that array, or as a custom icon
 * given by index or name. It adds value equality, design-time InstanceDescriptor conversion, XML
 * attribute serialization and conversion to and from CfIcon.
 */
using System;
using System.Drawing;
using System.ComponentModel;

using ConditionalFormattingIconSetStyle = FarPoint.Win.Spread.ConditionalFormattingIconSetStyle;
using ConditionalFormattingIcon = FarPoint.Win.Spread.ConditionalFormattingIcon;

internal sealed class IconCatalog
{
	/// <summary>
	/// Per-style cache of icon arrays, indexed by the style's numeric value, with 20 slots, filled
	/// lazily by GetIconsForStyle.
	/// </summary>
	private static readonly ConditionalFormattingIcon[][] _iconSets = new ConditionalFormattingIcon[20][];
	/// <summary>
	/// Icon file names in the same order as the drawable icon values. GetIconAtSize uses an icon's
	/// numeric value as the position here and in _iconCaches, so the two arrays must stay aligned
	/// at 52 entries.
	/// </summary>
	private static readonly String[] _iconFileNames = new String[] {"BlackCircle.ico", "BlackCircleWithBorder.ico", "CircleWithOneWhiteQuarter.ico", "CircleWithThreeWhiteQuarters.ico", "CircleWithTwoWhiteQuarters.ico", "FourFilledBoxes.ico", "GoldStar.ico", "GrayCircle.ico", "GrayDownArrow.ico", "GrayDownInclineArrow.ico", "GraySideArrow.ico", "GrayUpArrow.ico", "GrayUpInclineArrow.ico", "GreenCheck.ico", "GreenCheckSymbol.ico", "GreenCircle.ico", "GreenFlag.ico", "GreenTrafficLight.ico", "GreenUpArrow.ico", "GreenUpTriangle.ico", "HalfGoldStar.ico", "OneFilledBox.ico", "PinkCircle.ico", "RedCircle.ico", "RedCircleWithBorder.ico", "RedCross.ico", "RedCrossSymbol.ico", "RedDiamond.ico", "RedDownArrow.ico", "RedDownTriangle.ico", "RedFlag.ico", "RedTrafficLight.ico", "SignalMeterWithFourFilledBars.ico", "SignalMeterWithNoFilledBars.ico", "SignalMeterWithOneFilledBar.ico", "SignalMeterWithThreeFilledBars.ico", "SignalMeterWithTwoFilledBars.ico", "SilverStar.ico", "ThreeFilledBoxes.ico", "TwoFilledBoxes.ico", "WhiteCircle.ico", "YellowCircle.ico", "YellowDash.ico", "YellowDownInclineArrow.ico", "YellowExclamation.ico", "YellowExclamationSymbol.ico", "YellowFlag.ico", "YellowSideArrow.ico", "YellowTrafficLight.ico", "YellowTriangle.ico", "YellowUpInclineArrow.ico", "ZeroFilledBoxes.ico" };
	/// <summary>
	/// One lazily created DpiIconCache per icon file, at the same position as its name in
	/// _iconFileNames.
	/// </summary>
	private static readonly DpiIconCache[] _iconCaches = new DpiIconCache[52];

	/// <summary>
	/// Reports the length of _iconCaches, which is 52.
	/// </summary>
	internal static System.Int32 IconSlotCount { get { return _iconCaches.Length; } }

	/// <summary>
	/// Both sizes are 16 pixels, the same value GetIcon passes as a literal.
	/// </summary>
	internal static readonly Int32 StandardIconSize = 16,
								   FallbackIconSize = 16;

	/// <summary>
	/// Gives the number of icons in a predefined set: 3, 4 or 5.
	/// </summary>
	internal static Int32 GetIconCount(ConditionalFormattingIconSetStyle style)
	{
		switch (style)
		{
			case ConditionalFormattingIconSetStyle.ThreeCircledSymbols:
			case ConditionalFormattingIconSetStyle.ThreeColoredArrows:
			case ConditionalFormattingIconSetStyle.ThreeFlags:
			case ConditionalFormattingIconSetStyle.ThreeGrayArrows:
			case ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights:
			case ConditionalFormattingIconSetStyle.ThreeSigns:
			case ConditionalFormattingIconSetStyle.ThreeStars:
			case ConditionalFormattingIconSetStyle.ThreeTriangles:
			case ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols:
			case ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights:
				return 3;

			case ConditionalFormattingIconSetStyle.FourColoredArrows:
			case ConditionalFormattingIconSetStyle.FourGrayArrows:
			case ConditionalFormattingIconSetStyle.FourRatings:
			case ConditionalFormattingIconSetStyle.FourTrafficLights:
			case ConditionalFormattingIconSetStyle.RedToBlack:
				return 4;

			case ConditionalFormattingIconSetStyle.FiveBoxes:
			case ConditionalFormattingIconSetStyle.FiveColoredArrows:
			case ConditionalFormattingIconSetStyle.FiveGrayArrows:
			case ConditionalFormattingIconSetStyle.FiveQuarters:
			case ConditionalFormattingIconSetStyle.FiveRatings:
				return 5;

			// Any style not listed, such as Custom, has no fixed icon count and yields -1.
			default:
				return -1;
		}
	}

	/// <summary>
	/// Finds which predefined set holds an icon and the index that
	/// ConditionalFormattingIconSetIndex uses for it. Styles are searched in enum value order and
	/// the first match wins. An icon found in several sets, such as GreenCircle, therefore maps to
	/// one set only.
	/// </summary>
	internal static void FindPredefinedSet(
		ConditionalFormattingIcon icon,
		out ConditionalFormattingIconSetStyle style,
		out Int32 index)
	{
		if (icon != ConditionalFormattingIcon.Custom)
		{
			// A style whose numeric value is -1 gets an empty array from GetIconsForStyle, so it
			// never matches.
			foreach (ConditionalFormattingIconSetStyle candidate in Enum.GetValues(typeof(ConditionalFormattingIconSetStyle)))
			{
				ConditionalFormattingIcon[] icons = GetIconsForStyle(candidate);
				for (Int32 i = 0, count = icons.Length; i < count; i++)
				{
					if (icons[i] == icon)
					{
						style = candidate;
						// Indexes count from the end of the array. For ThreeColoredArrows
						// [GreenUpArrow, YellowSideArrow, RedDownArrow], RedDownArrow is at i = 2
						// with count 3, so index = 3 - 1 - 2 = 0, and GreenUpArrow gets 2.
						index = (count - 1) - i;
						return;
					}
				}
			}
		}
		// Reached for Custom and for any icon in no set, giving (Custom, 0). The icon constructor
		// therefore turns Custom into a custom icon with index 0.
		style = ConditionalFormattingIconSetStyle.Custom;
		index = 0;
	}

	/// <summary>
	/// Returns the icons of a style in display order, building the array on the first call and
	/// caching it in _iconSets.
	/// </summary>
	internal static ConditionalFormattingIcon[] GetIconsForStyle(ConditionalFormattingIconSetStyle style)
	{
		Int32 styleIndex = (Int32)style;
		// Guards the cache lookup, which indexes _iconSets by this value.
		if (styleIndex == -1)
			return new ConditionalFormattingIcon[0];

		ConditionalFormattingIcon[] icons = _iconSets[styleIndex];
		if (icons == null)
		{
			// The array length comes from GetIconCount, and the switch below fills exactly that
			// many slots for each listed style.
			icons = new ConditionalFormattingIcon[GetIconCount(style)];

			switch (style)
			{
				case ConditionalFormattingIconSetStyle.ThreeColoredArrows:
					icons[0] = ConditionalFormattingIcon.GreenUpArrow;
					icons[1] = ConditionalFormattingIcon.YellowSideArrow;
					icons[2] = ConditionalFormattingIcon.RedDownArrow;
					break;

				case ConditionalFormattingIconSetStyle.ThreeGrayArrows:
					icons[0] = ConditionalFormattingIcon.GrayUpArrow;
					icons[1] = ConditionalFormattingIcon.GraySideArrow;
					icons[2] = ConditionalFormattingIcon.GrayDownArrow;
					break;

				case ConditionalFormattingIconSetStyle.ThreeFlags:
					icons[0] = ConditionalFormattingIcon.GreenFlag;
					icons[1] = ConditionalFormattingIcon.YellowFlag;
					icons[2] = ConditionalFormattingIcon.RedFlag;
					break;

				case ConditionalFormattingIconSetStyle.ThreeUnrimmedTrafficLights:
					icons[0] = ConditionalFormattingIcon.GreenCircle;
					icons[1] = ConditionalFormattingIcon.YellowCircle;
					icons[2] = ConditionalFormattingIcon.RedCircleWithBorder;
					break;

				case ConditionalFormattingIconSetStyle.ThreeRimmedTrafficLights:
					icons[0] = ConditionalFormattingIcon.GreenTrafficLight;
					icons[1] = ConditionalFormattingIcon.YellowTrafficLight;
					icons[2] = ConditionalFormattingIcon.RedTrafficLight;
					break;

				case ConditionalFormattingIconSetStyle.ThreeSigns:
					icons[0] = ConditionalFormattingIcon.GreenCircle;
					icons[1] = ConditionalFormattingIcon.YellowTriangle;
					icons[2] = ConditionalFormattingIcon.RedDiamond;
					break;

				case ConditionalFormattingIconSetStyle.ThreeCircledSymbols:
					icons[0] = ConditionalFormattingIcon.GreenCheckSymbol;
					icons[1] = ConditionalFormattingIcon.YellowExclamationSymbol;
					icons[2] = ConditionalFormattingIcon.RedCrossSymbol;
					break;

				case ConditionalFormattingIconSetStyle.ThreeUnCircledSymbols:
					icons[0] = ConditionalFormattingIcon.GreenCheck;
					icons[1] = ConditionalFormattingIcon.YellowExclamation;
					icons[2] = ConditionalFormattingIcon.RedCross;
					break;

				case ConditionalFormattingIconSetStyle.ThreeStars:
					icons[0] = ConditionalFormattingIcon.GoldStar;
					icons[1] = ConditionalFormattingIcon.HalfGoldStar;
					icons[2] = ConditionalFormattingIcon.SilverStar;
					break;

				case ConditionalFormattingIconSetStyle.ThreeTriangles:
					icons[0] = ConditionalFormattingIcon.GreenUpTriangle;
					icons[1] = ConditionalFormattingIcon.YellowDash;
					icons[2] = ConditionalFormattingIcon.RedDownTriangle;
					break;

				case ConditionalFormattingIconSetStyle.FourColoredArrows:
					icons[0] = ConditionalFormattingIcon.GreenUpArrow;
					icons[1] = ConditionalFormattingIcon.YellowUpInclineArrow;
					icons[2] = ConditionalFormattingIcon.YellowDownInclineArrow;
					icons[3] = ConditionalFormattingIcon.RedDownArrow;
					break;

				case ConditionalFormattingIconSetStyle.FourGrayArrows:
					icons[0] = ConditionalFormattingIcon.GrayUpArrow;
					icons[1] = ConditionalFormattingIcon.GrayUpInclineArrow;
					icons[2] = ConditionalFormattingIcon.GrayDownInclineArrow;
					icons[3] = ConditionalFormattingIcon.GrayDownArrow;
					break;

				case ConditionalFormattingIconSetStyle.RedToBlack:
					icons[0] = ConditionalFormattingIcon.RedCircle;
					icons[1] = ConditionalFormattingIcon.PinkCircle;
					icons[2] = ConditionalFormattingIcon.GrayCircle;
					icons[3] = ConditionalFormattingIcon.BlackCircle;
					break;

				case ConditionalFormattingIconSetStyle.FourRatings:
					icons[0] = ConditionalFormattingIcon.SignalMeterWithFourFilledBars;
					icons[1] = ConditionalFormattingIcon.SignalMeterWithThreeFilledBars;
					icons[2] = ConditionalFormattingIcon.SignalMeterWithTwoFilledBars;
					icons[3] = ConditionalFormattingIcon.SignalMeterWithOneFilledBar;
					break;

				case ConditionalFormattingIconSetStyle.FourTrafficLights:
					icons[0] = ConditionalFormattingIcon.GreenCircle;
					icons[1] = ConditionalFormattingIcon.YellowCircle;
					icons[2] = ConditionalFormattingIcon.RedCircleWithBorder;
					icons[3] = ConditionalFormattingIcon.BlackCircleWithBorder;
					break;

				case ConditionalFormattingIconSetStyle.FiveColoredArrows:
					icons[0] = ConditionalFormattingIcon.GreenUpArrow;
					icons[1] = ConditionalFormattingIcon.YellowUpInclineArrow;
					icons[2] = ConditionalFormattingIcon.YellowSideArrow;
					icons[3] = ConditionalFormattingIcon.YellowDownInclineArrow;
					icons[4] = ConditionalFormattingIcon.RedDownArrow;
					break;

				case ConditionalFormattingIconSetStyle.FiveGrayArrows:
					icons[0] = ConditionalFormattingIcon.GrayUpArrow;
					icons[1] = ConditionalFormattingIcon.GrayUpInclineArrow;
					icons[2] = ConditionalFormattingIcon.GraySideArrow;
					icons[3] = ConditionalFormattingIcon.GrayDownInclineArrow;
					icons[4] = ConditionalFormattingIcon.GrayDownArrow;
					break;

				case ConditionalFormattingIconSetStyle.FiveRatings:
					icons[0] = ConditionalFormattingIcon.SignalMeterWithFourFilledBars;
					icons[1] = ConditionalFormattingIcon.SignalMeterWithThreeFilledBars;
					icons[2] = ConditionalFormattingIcon.SignalMeterWithTwoFilledBars;
					icons[3] = ConditionalFormattingIcon.SignalMeterWithOneFilledBar;
					icons[4] = ConditionalFormattingIcon.SignalMeterWithNoFilledBars;
					break;

				case ConditionalFormattingIconSetStyle.FiveQuarters:
					icons[0] = ConditionalFormattingIcon.BlackCircle;
					icons[1] = ConditionalFormattingIcon.CircleWithOneWhiteQuarter;
					icons[2] = ConditionalFormattingIcon.CircleWithTwoWhiteQuarters;
					icons[3] = ConditionalFormattingIcon.CircleWithThreeWhiteQuarters;
					icons[4] = ConditionalFormattingIcon.WhiteCircle;
					break;

				case ConditionalFormattingIconSetStyle.FiveBoxes:
					icons[0] = ConditionalFormattingIcon.FourFilledBoxes;
					icons[1] = ConditionalFormattingIcon.ThreeFilledBoxes;
					icons[2] = ConditionalFormattingIcon.TwoFilledBoxes;
					icons[3] = ConditionalFormattingIcon.OneFilledBox;
					icons[4] = ConditionalFormattingIcon.ZeroFilledBoxes;
					break;
			}

			// Store this array for future use.
			_iconSets[(Int32)style] = icons;
		}

		// Later calls return this same cached instance, so every caller shares it and none may
		// change its elements.
		return icons;
	}

	/// <summary>
	/// Gets an icon at the 16-pixel standard size.
	/// </summary>
	internal static Icon GetIcon(ConditionalFormattingIcon icon)
	{
		return GetIconAtSize(icon, 16);
	}

	/// <summary>
	/// Returns null for None and Custom, which have no image file. Any other icon's numeric value
	/// selects both its file name and its cache slot.
	/// </summary>
	internal static Icon GetIconAtSize(ConditionalFormattingIcon icon, Int32 size)
	{
		if (icon != ConditionalFormattingIcon.None && icon != ConditionalFormattingIcon.Custom)
		{
			Int32 iconIndex = (Int32)icon;

			// The cache for an icon is created on first use, and later calls reuse it for every
			// requested size.
			if (_iconCaches[iconIndex] == null)
			{
				_iconCaches[iconIndex] = new DpiIconCache(_iconFileNames[iconIndex]);
			}
			// Producing the image at the requested size is left to the icon's DpiIconCache.
			return _iconCaches[iconIndex].GetIcon(size);
		}

		return null;
	}

	/// <summary>
	/// Gives the row height for a set's icons. FourColoredArrows, FourGrayArrows, FourRatings,
	/// FourTrafficLights, FiveRatings, FiveQuarters and FiveBoxes get 14. All others get 12,
	/// including RedToBlack, FiveColoredArrows and FiveGrayArrows.
	/// </summary>
	internal static Int32 GetPreferredHeight(ConditionalFormattingIconSetStyle style)
	{
		switch (style)
		{
			case ConditionalFormattingIconSetStyle.FourColoredArrows:
			case ConditionalFormattingIconSetStyle.FourGrayArrows:
			case ConditionalFormattingIconSetStyle.FourRatings:
			case ConditionalFormattingIconSetStyle.FourTrafficLights:
				return 14;

			case ConditionalFormattingIconSetStyle.FiveRatings:
			case ConditionalFormattingIconSetStyle.FiveQuarters:
			case ConditionalFormattingIconSetStyle.FiveBoxes:
				return 14;
		}

		return 12;
	}
}


namespace FarPoint.Win.Spread
{
	[Serializable()]
	[TypeConverter(typeof(ConditionalFormattingIconSetIndex.IconSetIndexConverter))]
	public class ConditionalFormattingIconSetIndex : IEquatable<ConditionalFormattingIconSetIndex>, ICanSerializeXml, ISerializeSupport, System.ICloneable
	{
		#region Private Fields

		/// <summary>
		/// Four states come from these fields. No icon is (Custom, -1, null). A custom icon by
		/// index is (Custom, index &gt;= 0, null). A custom icon by name is (Custom, -1, name). A
		/// predefined icon is (style, 0 to count - 1).
		/// </summary>
		private ConditionalFormattingIconSetStyle _iconSetStyle;
		private Int32 _index;
		private String _name;

		#endregion Private Fields

		#region Public Static Methods

		/// <summary>
		/// Returns one index per icon of the style, in the same order as the catalog array. Custom
		/// gives an empty array.
		/// </summary>
		public static ConditionalFormattingIconSetIndex[] GetPredefinedIconSet(ConditionalFormattingIconSetStyle style)
		{
			if (style == ConditionalFormattingIconSetStyle.Custom)
				return new ConditionalFormattingIconSetIndex[0];

			ConditionalFormattingIconSetIndex[] result = new ConditionalFormattingIconSetIndex[IconCatalog.GetIconCount(style)];
			for (Int32 i = 0, count = result.Length; i < count; i++)
			{
				// Each position is reversed into an index. For a 3-icon style, result[0] gets
				// index 2 and result[2] gets index 0, so result[i].Icon equals the catalog's
				// icons[i].
				result[i] = new ConditionalFormattingIconSetIndex(style, (count - i) - 1);
			}

			return result;
		}

		#endregion Public Static Methods

		#region Public Static Fields

		/// <summary>
		/// Shared instance in the no-icon state, so IsNoIcon is true.
		/// </summary>
		public static ConditionalFormattingIconSetIndex NoIcon = new ConditionalFormattingIconSetIndex()
		{
			_iconSetStyle = ConditionalFormattingIconSetStyle.Custom,
			_index = -1
		};

		#endregion Public Static Fields

		#region Private Constructors

		private ConditionalFormattingIconSetIndex()
		{
			_iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
			_index = -1;
			_name = null;
		}

		#endregion Private Constructors

		#region Public Constructors

		/// <summary>
		/// Predefined styles require 0 &lt;= index &lt; icon count, so (ThreeFlags, 3) throws.
		/// Custom accepts any index without a check.
		/// </summary>
		public ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetStyle iconSetStyle, Int32 index)
		{
			if (iconSetStyle != ConditionalFormattingIconSetStyle.Custom)
			{
				if (index < 0 || index >= IconCatalog.GetIconCount(iconSetStyle))
				{
					throw new ArgumentOutOfRangeException("index");
				}
			}
			_iconSetStyle = iconSetStyle;
			_index = index;
			_name = null;
		}

		private ConditionalFormattingIconSetIndex(ConditionalFormattingIconSetIndex source)
		{
			this._iconSetStyle = source._iconSetStyle;
			this._index = source._index;
			this._name = source._name;
		}

		/// <summary>
		/// Creates a name-based custom icon. A null name is rejected because a null name with index
		/// -1 would mean no icon.
		/// </summary>
		public ConditionalFormattingIconSetIndex(String customIconName)
		{
			if (customIconName == null)
			{
				throw new ArgumentNullException("customIconName");
			}

			_iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
			_index = -1;
			_name = customIconName;
		}

		/// <summary>
		/// None gives the no-icon state. Other icons are located by FindPredefinedSet, which
		/// reverses the array position into the index.
		/// </summary>
		public ConditionalFormattingIconSetIndex(ConditionalFormattingIcon icon)
		{
			if (icon != ConditionalFormattingIcon.None)
			{
				IconCatalog.FindPredefinedSet(icon, out _iconSetStyle, out _index);
			}
			else
			{
				_iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
				_index = -1;
			}
			_name = null;
		}

		/// <summary>
		/// A default IconSet value is read as no icon. Otherwise the style is converted through
		/// ConditionalFormatBridge, the index is taken from IconId, and the name is read from the
		/// CfIcon.
		/// </summary>
		internal ConditionalFormattingIconSetIndex(GrapeCity.Spreadsheet.CfIcon cfIcon)
		{
			if (cfIcon.IconSet == default(GrapeCity.Spreadsheet.IconSetType))
			{
				_iconSetStyle = ConditionalFormattingIconSetStyle.Custom;
				_index = -1;
				_name = null;
				return;
			}

			_iconSetStyle = ConditionalFormatBridge.ToIconSetStyle(cfIcon.IconSet);
			_index = cfIcon.IconId;
			_name = GrapeCity.Spreadsheet.Win.ConditionalFormatting.SCConditionFormattingExtensions.GetName(cfIcon);
		}

		/// <summary>
		/// The no-icon state maps to CfIcon.NoIcon. Any other state becomes a CfIcon with the
		/// converted set type and index, and the name is attached only when present.
		/// </summary>
		internal GrapeCity.Spreadsheet.CfIcon ToCfIcon()
		{
			if (IsNoIcon)
			{
				return GrapeCity.Spreadsheet.CfIcon.NoIcon;
			}

			GrapeCity.Spreadsheet.CfIcon cfIcon = new GrapeCity.Spreadsheet.CfIcon(ConditionalFormatBridge.ToIconSetType(_iconSetStyle, 0),
																			  this._index);
			if (this._name != null)
			{
				GrapeCity.Spreadsheet.Win.ConditionalFormatting.SpreadIconSetCfRule.SetName(ref cfIcon, this._name);
			}
			return cfIcon;
		}

		#endregion Public Constructors

		#region Public Functions

		/// <summary>
		/// Compares all three fields, with names compared ordinally, and returns false for null.
		/// </summary>
		public Boolean Equals(ConditionalFormattingIconSetIndex other)
		{
			if (Object.ReferenceEquals(other, null))
			{
				return false;
			}

			return (this._iconSetStyle == other._iconSetStyle && this._index == other._index && String.Equals(this._name, other._name, StringComparison.Ordinal));
		}

		#endregion Public Functions

		#region Public Properties

		public Boolean IsNoIcon { get { return (this._iconSetStyle == ConditionalFormattingIconSetStyle.Custom && this._index == -1 && this._name == null); } }

		public Boolean IsCustomIcon { get { return (this._iconSetStyle == ConditionalFormattingIconSetStyle.Custom && (this._index > -1 || this._name != null)); } }

		#endregion Public Properties

		#region Public Methods

		public override Boolean Equals(Object obj)
		{
			return obj is ConditionalFormattingIconSetIndex && this == (ConditionalFormattingIconSetIndex)obj;
		}

		/// <summary>
		/// Returns true when both operands are the same reference, including both null, and false
		/// when exactly one is null. Otherwise it compares the same three fields as Equals.
		/// </summary>
		public static Boolean operator ==(ConditionalFormattingIconSetIndex iconSetIndex1, ConditionalFormattingIconSetIndex iconSetIndex2)
		{
			if (Object.ReferenceEquals(iconSetIndex1, iconSetIndex2))
			{
				return true;
			}

			if (!Object.ReferenceEquals(iconSetIndex1, null))
			{
				if (Object.ReferenceEquals(iconSetIndex2, null))
				{
					return false;
				}

				return (iconSetIndex1._iconSetStyle == iconSetIndex2._iconSetStyle && iconSetIndex1._index == iconSetIndex2._index && String.Equals(iconSetIndex1._name, iconSetIndex2._name, StringComparison.Ordinal));
			}

			if (Object.ReferenceEquals(iconSetIndex2, null))
			{
				return true;
			}

			return false;
		}

		public static Boolean operator !=(ConditionalFormattingIconSetIndex iconSetIndex1, ConditionalFormattingIconSetIndex iconSetIndex2)
		{
			Boolean equal = iconSetIndex1 == iconSetIndex2;
			return !equal;
		}

		#endregion Public Methods

		/// <summary>
		/// Lets the designer serialize an index as a call to one of its public constructors.
		/// </summary>
		private class IconSetIndexConverter : InstanceDescriptorTypeConverter
		{
			#region Public Methods

			public override System.Object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, System.Object value, System.Type destinationType)
			{
				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					ConditionalFormattingIconSetIndex iconSetIndex = (ConditionalFormattingIconSetIndex)value;

					Type[] types = null;
					Object[] arguments = null;
					// The no-icon state is written as the ConditionalFormattingIcon constructor
					// with None, which rebuilds it. A name-only custom icon uses the string
					// constructor. Every other state uses (style, index), including a custom icon
					// with index >= 0, which that constructor accepts unchecked for Custom.
					if (iconSetIndex._iconSetStyle == ConditionalFormattingIconSetStyle.Custom && iconSetIndex._index == -1)
					{
						if (iconSetIndex._name == null)
						{
							types = new Type[] { typeof(ConditionalFormattingIcon) };
							arguments = new Object[] { ConditionalFormattingIcon.None };
						}
						else
						{
							types = new Type[] { typeof(string) };
							arguments = new Object[] { iconSetIndex._name };
						}
					}
					else
					{
						types = new Type[] { typeof(ConditionalFormattingIconSetStyle), typeof(Int32) };
						arguments = new Object[] { iconSetIndex._iconSetStyle, iconSetIndex._index };
					}

					// The final true marks the descriptor as complete, so the constructor call
					// alone recreates the value.
					return (
						new System.ComponentModel.Design.Serialization.InstanceDescriptor((System.Reflection.MemberInfo)typeof(ConditionalFormattingIconSetIndex).GetConstructor(types), arguments, true)
					);
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}
			#endregion Public Methods
		}
		#region Protected/Explicit Interface Methods
		bool ICanSerializeXml.CanSerializeXml { get { return true; } }

		/// <summary>
		/// Writes the style as its enum name and the index in invariant culture. Name is written
		/// only when set, so its absence means null on reading.
		/// </summary>
		bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter writer)
		{
			writer.WriteAttributeString("IconSetStyle", this._iconSetStyle.ToString());
			writer.WriteAttributeString("Index", this._index.ToString(System.Globalization.CultureInfo.InvariantCulture));
			if (this._name != null)
			{
				writer.WriteAttributeString("Name", this._name);
			}

			return true;
		}
		/// <summary>
		/// A missing IconSetStyle or Index attribute leaves the current value unchanged. An unknown
		/// style name makes Enum.Parse throw.
		/// </summary>
		bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader reader)
		{
			if (reader.MoveToAttribute("IconSetStyle"))
			{
				this._iconSetStyle = (ConditionalFormattingIconSetStyle)Enum.Parse(typeof(ConditionalFormattingIconSetStyle), reader.Value);
			}

			if (reader.MoveToAttribute("Index"))
			{
				this._index = System.Xml.XmlConvert.ToInt32(reader.Value);
			}

			if (reader.MoveToAttribute("Name"))
			{
				this._name = reader.Value;
			}
			else
			{
				// A missing Name attribute is read as null, so a name left from an earlier state
				// is not kept.
				this._name = null;
			}

			return true;
		}
		#endregion

		public ConditionalFormattingIconSetStyle IconSetStyle { get { return this._iconSetStyle; } }

		public Int32 Index { get { return this._index; } }

		public String Name { get { return this._name; } }

		/// <summary>
		/// Maps the state back to an icon value: a predefined style gives a catalog icon, a custom
		/// index or name gives Custom, and anything else gives None.
		/// </summary>
		public ConditionalFormattingIcon Icon
		{
			get
			{
				if (this._iconSetStyle != ConditionalFormattingIconSetStyle.Custom)
				{
					// Reverses the index again. For (ThreeColoredArrows, 0) the position is 3 - 0
					// - 1 = 2, which is RedDownArrow.
					return IconCatalog.GetIconsForStyle(this._iconSetStyle)[IconCatalog.GetIconCount(this._iconSetStyle) - this.Index - 1];
				}

				if (this._index != -1 || this._name != null)
				{
					return ConditionalFormattingIcon.Custom;
				}
				return ConditionalFormattingIcon.None;
			}
		}

		/// <summary>
		/// Combines the same fields that equality compares, so equal instances produce equal
		/// hashes. A null name adds nothing to the hash.
		/// </summary>
		public override Int32 GetHashCode()
		{
			Int32 hash = IconSetStyle.GetHashCode() ^ Index.GetHashCode();
			if (Name != null)
			{
				hash ^= Name.GetHashCode();
			}
			return hash;
		}

		#region ICloneable Members

		/// <summary>
		/// Copies all three fields into a new instance through the private copy constructor.
		/// </summary>
		public Object Clone()
		{
			return new ConditionalFormattingIconSetIndex(this);
		}

		#endregion ICloneable Members
	}
}

/// <summary>
/// Base converter that reports InstanceDescriptor as a supported target. The conversion itself is
/// done in subclasses such as IconSetIndexConverter.
/// </summary>
internal class InstanceDescriptorTypeConverter : TypeConverter
{
	public override Boolean CanConvertTo(ITypeDescriptorContext context, Type destinationType)
	{
		if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
		{
			return true;
		}

		return base.CanConvertTo(context, destinationType);
	}
}
