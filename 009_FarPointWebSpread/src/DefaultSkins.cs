using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Web.UI.WebControls;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Represents a read-only collection of default sheet skins, where each sheet skin is 
	/// defined as the SheetSkin enumeration. This class is sealed.
	/// </summary>
	[Serializable()]
	[Description("Read-only collection of default SheetSkin objects.")]
	public sealed class DefaultSkins
	{
		#region Methods

		#region Public
		/// <summary>
		/// Determines whether the collection contains the specified skin.
		/// </summary>
		/// <param name="skin">The SheetSkin to be tested.</param>
		/// <returns>
		/// True if <paramref name="skin"/> contains a built-in skin; otherwise, false.
		/// </returns>
		[Description("Determines whether the collection contains the specified skin.")]
		public static bool Contains(SheetSkin skin)
		{
			// Membership uses the same Equals test as IndexOf, so the result depends on how
			// SheetSkin defines equality.
			return IndexOf(skin)>-1;
		}

		/// <summary>
		/// Copies skins to the specified array at the specified index.
		/// </summary>
		/// <param name="array">Destination array to which skins are copied.</param>
		/// <param name="index">Starting index in the destination array.</param>
		/// <exception cref="ArgumentNullException">array is null (Nothing).</exception>
		/// <exception cref="IndexOutOfRangeException">index is less than 0.</exception>
		/// <exception cref="ArgumentException">array is multidimensional, having rank=2 (<paramref name="array "/>can only be 1-dimensional, having rank=1).</exception>
		[Description("Copies skins to the specified array at the specified index.")]
		public static void CopyTo(Array array, int index) 
		{
			// Checks run in this order: null, then rank, then length, then negative index. With a
			// 16-entry Skins array, copying into a 20-element array needs index 0 to 4.
			if (array==null)
			{
				throw new ArgumentNullException("Specified array argument is null (Nothing).");
			}
			else if(array.Rank!=1)
			{
				throw new ArgumentException("Specified array must have rank of 1 (specified array has rank=" +array.Rank+").");
			}

			if (index>=array.Length || Count>array.Length-index)
			{
				throw new ArgumentException("Specified array has insufficient length (array length is " 
					+array.Length +", length required is at least " +(Count+index)+").");
			}
			else if (index<0)
			{
				throw new IndexOutOfRangeException("Specified index is invalid: "+index+" (must be greater than 0).");
			}
			try
			{
				// Count items are copied, so every entry must be assignable to the destination
				// element type, or Array.Copy throws.
				Array.Copy(Skins, 0, array, index, Count);
			}
			catch(Exception)
			{
				throw;
			}
		}

		/// <summary>
		/// Finds the built-in skin with the specified name.
		/// </summary>
		/// <param name="name">String containing the name of the built-in skin to be located.</param>
		/// <returns>
		/// A SheetSkin if <paramref name="name"/> is a valid built-in skin; otherwise, a null reference (Nothing in Visual Basic).
		/// </returns>
		[Description("Finds the built-in skin with the specified name.")]
		public static SheetSkin Find(string name)
		{
			// The match is ordinal and case-sensitive, so "classic1" does not find Classic1. When
			// names repeat, the first skin in Skins order wins.
			if (name!=null)
			{
				foreach(SheetSkin skin in Skins)
				{
					if (skin.Name.Equals(name)) return skin;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the built-in skin at the specified index.
		/// </summary>
		/// <param name="index">Index of the skin to retrieve.</param>
		/// <returns>
		/// A SheetSkin configured in the specified built-in skin.
		/// </returns>
		/// <exception cref="IndexOutOfRangeException">index is less than 0 or greater than Count-1.</exception>
		[Description("Gets the built-in skin at the specified index.")]
		public static SheetSkin GetAt(int index)
		{
			// The index is checked against the current Skins length, so this stays valid if the
			// array is replaced.
			if (0<=index && index<Count)
			{
				return Skins[index];
			}
			else throw new IndexOutOfRangeException("Invalid index: "+index);
		}

		/// <summary>
		/// Returns the index of the specified built-in skin.
		/// </summary>
		/// <param name="skin">The SheetSkin to search for.</param>
		/// <returns>
		/// Index of <paramref name="skin"/> if found; otherwise, -1.
		/// </returns>
		[Description("Returns the index of the specified built-in skin.")]
		public static int IndexOf(SheetSkin skin)
		{
			int i;
			int len=Count;
			for(i=0;i<len;i++)
			{
				// This is a linear scan in Skins order that returns the first equal entry.
				if (Skins[i].Equals(skin)) return i;
			}
			return -1;
		}

		/// <summary>
		/// Resets the skin properties of the active sheet in the specified FarPoint Spread component to the default values.
		/// </summary>
		/// <param name="spread">The RalraNo to reset.</param>
		[Description("Resets the skin properties of the active sheet in the specified FarPoint Spread component to the default values.")]
		public static void Reset(RalraNo spread)
		{
			// Only the active sheet is reset; other sheets of the spread keep their skins.
			Reset(spread.ActiveSheetView);
		}

		/// <summary>
		/// Resets the skin properties of the specified sheet to the default values.
		/// </summary>
		/// <param name="sheetView">The SheetView to reset.</param>
		[Description("Resets the skin properties of the specified sheet to the default values.")]
		public static void Reset(SheetView sheetView)
		{
			// Resetting means applying the Default skin, which is built from the SheetView default
			// values.
			Default.Apply(sheetView);
		}

		/// <summary>
		/// Resets the skin properties of an array of sheets to the default values.
		/// </summary>
		/// <param name="sheets">The array of sheets on which to reset the skin.</param>
		[Description("Resets the skin properties of an array of sheets to the default values.")]
		public static void Reset(ICollection sheets)
		{
			if (sheets==null)
			{
				throw new ArgumentNullException("sheets");
			}
			foreach(object sheet in sheets)
			{
				// Null entries and objects that are not SheetView are skipped silently instead of
				// raising an error.
				if((sheet==null) || !(sheet is SheetView))continue;
				Default.Apply((SheetView)sheet);
			}
		}
		#endregion

		#endregion		

		#region Fields

		#region Non-Public

		/// <summary>
		/// This skin is built from the SheetView default colors and images, so Reset restores those
		/// defaults. It uses the longer constructor overload, which also takes three backgrounds
		/// and a gray-area color.
		/// </summary>
		private static SheetSkin def = new SheetSkin("Default",
			SheetView.DefaultBackColor,
			SheetView.DefaultCellBackColor,
			Color.Empty,
			0,
			SheetView.DefaultGridLineColor,
			GridLines.Both,
			Color.Empty,
			Color.Empty,
			SheetView.DefaultSelectionBackColor,
			Color.Empty,
			Color.Empty,
			Color.Empty,
			false,
			false,
			false,
			true,
			true,
			new Background(
				SheetView.DefaultColumnHeaderBackgroundImage,
				SheetView.DefaultColumnHeaderSelectedBackgroundImage),
			new Background(),
			new Background(
				SheetView.DefaultSheetCornerBackgroundImage,
				SheetView.DefaultSheetCornerSelectedBackgroundImage),
			SheetView.DefaultHeaderGrayAreaColor);

		/// <summary>
		/// Colors come from SystemColors, so this skin follows the system palette rather than fixed
		/// values. It passes null for all three backgrounds, unlike Default, which passes
		/// Background objects.
		/// </summary>
		private static SheetSkin classic = new SheetSkin("Classic",
			Color.Empty, Color.Empty, Color.Empty,
			0,
			Color.LightGray,
			GridLines.Both,
			SystemColors.Control, 
			Color.Empty,
			Color.LightBlue,
			Color.Empty, Color.Empty, Color.Empty,
			false, false, false,
			true,
			true,
			null, null, null,
			SystemColors.Control);

		#region Colorful Skins

		/// <summary>
		/// This and the following themed skins use the shorter overload, with no background
		/// arguments and no gray-area color.
		/// </summary>
		private static SheetSkin colorful1 = new SheetSkin("Colorful1",
			Color.Empty,
			Color.White,
			Color.FromArgb(102, 51, 153),
			0,
			Color.FromArgb(128, 255, 128),
			GridLines.Both,
			Color.FromArgb(153, 0, 0),
			Color.FromArgb(255, 255, 204),
			Color.FromArgb(255, 204, 102),
			Color.FromArgb(102, 51, 153),
			Color.Empty, Color.Empty,
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin colorful2 = new SheetSkin("Colorful2",
			Color.Empty,
			Color.White,
			Color.FromArgb(51, 102, 204),
			0,
			Color.FromArgb(51, 102, 204),
			GridLines.Both,
			Color.FromArgb(0, 51, 153),
			Color.FromArgb(204, 204, 255),
			Color.FromArgb(0, 153, 153),
			Color.FromArgb(255, 255, 128),
			Color.Empty, Color.Empty,
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin colorful3 = new SheetSkin("Colorful3",
			Color.FromArgb(222, 186, 132),
			Color.FromArgb(255, 247, 231),
			Color.FromArgb(140, 69, 16),
			2,
			Color.Transparent,
			GridLines.Both,
			Color.FromArgb(165, 81, 41),
			Color.White,
			Color.FromArgb(115, 138, 156),
			Color.White,
			Color.Empty,
			Color.Empty,
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin colorful4 = new SheetSkin("Colorful4",
			Color.Empty,
			Color.White,
			Color.FromArgb(74, 60, 140),
			0,
			Color.Empty,
			GridLines.None,
			Color.FromArgb(74, 60, 140),
			Color.FromArgb(247, 247, 247),
			Color.FromArgb(115, 138, 156),
			Color.FromArgb(247, 247, 247),
			Color.FromArgb(231, 231, 255),
			Color.FromArgb(247, 247, 247),
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin colorful5 = new SheetSkin("Colorful5",
			Color.Empty,
			Color.White,
			Color.Black,
			0,
			Color.Empty,
			GridLines.None,
			Color.Tan,
			Color.Black,
			Color.DarkSlateBlue,
			Color.GhostWhite,
			Color.LightGoldenrodYellow,
			Color.PaleGoldenrod,
			false,
			false,
			true,
			true,
			true);


		#endregion

		#region Professional Skins

		private static SheetSkin professional1 = new SheetSkin("Professional1",
			Color.Empty,
			Color.White,
			Color.Black,
			0,
			Color.FromArgb(153, 153, 153),
			GridLines.Vertical,
			Color.FromArgb(0, 0, 132),
			Color.White,
			Color.FromArgb(0, 138, 140),
			Color.White,
			Color.FromArgb(238, 238, 238),
			Color.FromArgb(220, 220, 220),
			false,
			false,
			true,
			true,
			true);

		private static SheetSkin professional2 = new SheetSkin("Professional2",
			Color.Empty,
			Color.White,
			Color.FromArgb(0, 0, 102),
			0,
			Color.FromArgb(204, 204, 204),
			GridLines.Both,
			Color.FromArgb(0, 102, 153),
			Color.White,
			Color.FromArgb(102, 153, 153),
			Color.White,
			Color.Empty,
			Color.Empty,
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin professional3 = new SheetSkin("Professional3",
			Color.Empty,
			Color.FromArgb(222, 223, 222),
			Color.Black,
			0,
			Color.White,
			GridLines.Both,
			Color.FromArgb(74, 60, 140),
			Color.FromArgb(231, 231, 255),
			Color.FromArgb(148, 113, 222),
			Color.White,
			Color.Empty,
			Color.Empty,
			false,
			false,
			true,
			true,
			true);


		#endregion

		#region Simple Skins

		private static SheetSkin simple1 = new SheetSkin("Simple1",
			Color.Empty,
			Color.White,
			Color.Black,
			0,
			Color.FromArgb(153, 153, 153),
			GridLines.Vertical,
			Color.Black,
			Color.White,
			Color.FromArgb(0, 0, 153),
			Color.White,
			Color.White,
			Color.FromArgb(204, 204, 204),
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin simple2 = new SheetSkin("Simple2",
			Color.FromArgb(204, 204, 204),
			Color.White,
			Color.Black,
			2,
			Color.FromArgb(153, 153, 153),
			GridLines.Both,
			Color.Black,
			Color.White,
			Color.FromArgb(0, 0, 153),
			Color.White,
			Color.Empty,
			Color.Empty,
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin simple3 = new SheetSkin("Simple3",
			Color.Empty,
			Color.White,
			Color.FromArgb(51, 51, 51),
			0,
			Color.FromArgb(51, 102, 102),
			GridLines.Horizontal,
			Color.FromArgb(51, 102, 102),
			Color.White,
			Color.FromArgb(51, 153, 102),
			Color.White,
			Color.Empty,
			Color.Empty,
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin classic1 = new SheetSkin("Classic1",
			Color.Empty,
			Color.White,
			Color.Black,
			0,
			Color.FromArgb(204, 204, 204),
			GridLines.Horizontal,
			Color.FromArgb(51, 51, 51),
			Color.White,
			Color.FromArgb(204, 51, 51),
			Color.White,
			Color.Empty,
			Color.Empty,
			false,
			false,
			true,
			true,
			true);


		private static SheetSkin classic2 = new SheetSkin("Classic2",
			Color.Empty,
			Color.White,
			Color.Black,
			0,
			Color.FromArgb(222, 223, 222),
			GridLines.Both,
			Color.FromArgb(107, 105, 107),
			Color.White,
			Color.FromArgb(206, 93, 90),
			Color.White,
			Color.FromArgb(247, 247, 222),
			Color.White,
			true,
			true,
			true,
			true,
			true);


		#endregion

		/// <summary>
		/// The same pair of images is used for all three backgrounds. Paths are built from
		/// Background.SPREAD_CLIENT_PATH, so the image files must exist under that client path.
		/// </summary>
		private static SheetSkin gradient1 = new SheetSkin("Gradient1",
			Color.Empty,
			Color.White,
			Color.Empty,
			0,
			Color.FromArgb(208, 215, 229),
			GridLines.Both,
			Color.FromArgb(228, 236, 247),
			Color.Empty,
			Color.FromArgb(234, 236, 245),
			Color.Empty, Color.Empty, Color.Empty,
			false,
			false,
			false,
			true,
			true,
			new Background(
				Background.SPREAD_CLIENT_PATH + "/img/gradient1_ch.gif",
				Background.SPREAD_CLIENT_PATH + "/img/gradient1_ch_s.gif"),
			new Background(
				Background.SPREAD_CLIENT_PATH + "/img/gradient1_ch.gif",
				Background.SPREAD_CLIENT_PATH + "/img/gradient1_ch_s.gif"),
			new Background(
				Background.SPREAD_CLIENT_PATH + "/img/gradient1_ch.gif",
				Background.SPREAD_CLIENT_PATH + "/img/gradient1_ch_s.gif"),
			Color.FromArgb(176, 196, 222)
			);

		#endregion

		#region Public
		
		///<summary>
		/// Array of SheetSkin objects containing the built-in skins.
		///</summary>
		[Description("Array of SheetSkin objects containing the built-in skins.")]
		public static SheetSkin[] Skins = new SheetSkin[] {
																Default,
																Classic,
																Colorful1,
																Colorful2,
																Colorful3,
																Colorful4,
																Colorful5,
																Professional1,
																Professional2,
																Professional3,
																Simple1,
																Simple2,
																Simple3,
																Classic1,
																Classic2,
																Gradient1
															  };

		#endregion		

		#endregion

		#region Properties

		#region Public

		///<summary>
		/// Represents the skin for resetting the skin properties to the default values.
		///</summary>
		[Description("Represents the skin for resetting the skin properties to the default values.")]
		public static SheetSkin Default
		{
			// The same instance is returned on every call, so changes made to it affect every
			// later Reset.
			get
			{
				return def;
			}
		}

		///<summary>
		/// Represents the built-in skin, Colorful1.
		///</summary>
		[Description("Represents the built-in skin, Colorful1.")]
		public static SheetSkin Colorful1
		{
			get
			{
				return colorful1;
			}
		}

		///<summary>
		/// Represents the built-in skin, Colorful2.
		///</summary>
		[Description("Represents the built-in skin, Colorful2.")]
		public static SheetSkin Colorful2
		{
			get
			{
				return colorful2;
			}
		}

		///<summary>
		/// Represents the built-in skin, Colorful3.
		///</summary>
		[Description("Represents the built-in skin, Colorful3.")]
		public static SheetSkin Colorful3
		{
			get
			{
				return colorful3;
			}
		}

		///<summary>
		/// Represents the built-in skin, Colorful4.
		///</summary>
		[Description("Represents the built-in skin, Colorful4.")]
		public static SheetSkin Colorful4
		{
			get
			{
				return colorful4;
			}
		}

		///<summary>
		/// Represents the built-in skin, Colorful5.
		///</summary>
		[Description("Represents the built-in skin, Colorful5.")]
		public static SheetSkin Colorful5
		{
			get
			{
				return colorful5;
			}
		}

		///<summary>
		/// Represents the built-in skin, Professional1.
		///</summary>
		[Description("Represents the built-in skin, Professional1.")]
		public static SheetSkin Professional1
		{
			get
			{
				return professional1;
			}
		}

		///<summary>
		/// Represents the built-in skin, Professional2.
		///</summary>
		[Description("Represents the built-in skin, Professional2.")]
		public static SheetSkin Professional2
		{
			get
			{
				return professional2;
			}
		}

		///<summary>
		/// Represents the built-in skin, Professional3.
		///</summary>
		[Description("Represents the built-in skin, Professional3.")]
		public static SheetSkin Professional3
		{
			get
			{
				return professional3;
			}
		}

		///<summary>
		/// Represents the built-in skin, Simple1.
		///</summary>
		[Description("Represents the built-in skin, Simple1.")]
		public static SheetSkin Simple1
		{
			get
			{
				return simple1;
			}
		}

		///<summary>
		/// Represents the built-in skin, Simple2.
		///</summary>
		[Description("Represents the built-in skin, Simple2.")]
		public static SheetSkin Simple2
		{
			get
			{
				return simple2;
			}
		}

		///<summary>
		/// Represents the built-in skin, Simple3.
		///</summary>
		[Description("Represents the built-in skin, Simple3.")]
		public static SheetSkin Simple3
		{
			get
			{
				return simple3;
			}
		}

		///<summary>
		/// Represents the built-in skin, Classic1.
		///</summary>
		[Description("Represents the built-in skin, Classic1.")]
		public static SheetSkin Classic1
		{
			get
			{
				return classic1;
			}
		}

		///<summary>
		/// Represents the built-in skin, Classic2.
		///</summary>
		[Description("Represents the built-in skin, Classic2.")]
		public static SheetSkin Classic2
		{
			get
			{
				return classic2;
			}
		}

		///<summary>
		/// Represents the built-in skin, Gradient1.
		///</summary>
		[Description("Represents the built-in skin, Gradient1.")]
		public static SheetSkin Gradient1
		{
			get
			{
				return gradient1;
			}
		}

		///<summary>
		/// Represents the built-in skin, Classic.
		///</summary>
		[Description("Represents the built-in skin, Classic.")]
		public static SheetSkin Classic
		{
			get
			{
				return classic;
			}
		}

		/// <summary>
		/// Gets the number of built-in skins in the array of SheetSkin objects.
		/// </summary>
		[Description("Gets the number of built-in skins in the array of SheetSkin objects.")]
		public static int Count
		{
			get
			{
				// This count is taken from the array each time, so it tracks any replacement of
				// Skins; for the list above it is 16.
				return Skins.Length;
			}
		}


		#endregion

		#endregion

	}

	
}
