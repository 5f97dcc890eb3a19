using System;
using System.Collections;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Static catalog of the built-in named styles, exposed through a read-only list. Every
	/// instance shares the same static Styles array and name table. Two instances therefore always
	/// report the same contents, count and order. Any attempt to add, insert, remove, clear or
	/// assign throws InvalidOperationException.
	/// </summary>
	public sealed class DefaultStyleCollection : System.Collections.ICollection, System.Collections.IList
	{
		#region Public Fields
		/// <summary>
		/// The default data area style.  This gets applied whenever a new cell in the 
		/// data area is uninitialized.  Defines the default type, editor, horizontal 
		/// alignment and color scheme for new cells in the data area.
		/// </summary>
		public static readonly NamedStyle DataAreaDefault = new NamedStyle("DataAreaDefault", null, System.Drawing.Color.Empty, null, new CellType.GeneralCellType(), null, null, System.Drawing.SystemColors.WindowText, null, CellHorizontalAlignment.General, null, CellVerticalAlignment.General, VisualStyles.Auto, true);

		/// <summary>
		/// The default style the column header area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
        public static readonly NamedStyle HeaderDefault = new NamedStyle("HeaderDefault", null, System.Drawing.SystemColors.Control, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, new CellType.ColumnHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// The default style the row header area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
        public static readonly NamedStyle RowHeaderDefault = new NamedStyle("RowHeaderDefault", null, System.Drawing.SystemColors.Control, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, new CellType.RowHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// The default style the corner header area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
        public static readonly NamedStyle CornerDefault = new NamedStyle("CornerDefault", null, System.Drawing.SystemColors.Control, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, new CellType.CornerRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// The default style the filter bar area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
        public static readonly NamedStyle FilterBarDefault = new NamedStyle("FilterBarDefault", null, System.Drawing.SystemColors.Control, null, new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// The default style the column header area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
		public static readonly NamedStyle ColumnHeaderDefaultEnhanced = new NamedStyle("ColumnHeaderDefaultEnhanced", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.FromArgb(186,234,253), System.Drawing.Color.Empty,
			System.Drawing.Color.FromArgb(230,230,230), System.Drawing.Color.FromArgb(186,234,253),
			System.Drawing.Color.FromArgb(223,240,248), System.Drawing.Color.FromArgb(230,230,230), false), 
			CellVerticalAlignment.Center, VisualStyles.Auto, false);


		/// <summary>
		/// The default style the row header area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
		public static readonly NamedStyle RowHeaderDefaultEnhanced = new NamedStyle("RowHeaderDefaultEnhanced", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.FromArgb(186,234,253), System.Drawing.Color.Empty,
			System.Drawing.Color.FromArgb(230,230,230),
			System.Drawing.Color.FromArgb(186,234,253),
			System.Drawing.Color.FromArgb(223,240,248),
			System.Drawing.Color.FromArgb(230,230,230)),
			CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// The default style the corner header area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
		public static readonly NamedStyle CornerDefaultEnhanced = new NamedStyle("CornerDefaultEnhanced", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.FlatCornerHeaderRenderer(System.Drawing.Color.FromArgb(213,213,213), System.Drawing.Color.FromArgb(213,213,213), System.Drawing.Color.FromArgb(213,213,213), System.Drawing.Color.FromArgb(230,230,230), 12, System.Drawing.Color.White, false),
			CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// The default footer style CornerFooter area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
		public static readonly NamedStyle CornerFooterDefaultEnhanced = new NamedStyle("CornerFooterDefaultEnhanced", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatCornerFooterRenderer(System.Drawing.Color.FromArgb(213, 213, 213), System.Drawing.Color.FromArgb(213, 213, 213), System.Drawing.Color.FromArgb(213, 213, 213), System.Drawing.Color.FromArgb(230, 230, 230), 12, System.Drawing.Color.White, false),
			CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// The default style the filter bar area.  Defines the default correction mode, 
		/// color, horizontal aligmment and text selection behavior of newly added header cells.
		/// </summary>
		public static readonly NamedStyle FilterBarDefaultEnhanced = new NamedStyle("FilterBarDefaultEnhanced", null, System.Drawing.Color.White, null, new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		#region Enhanced Color Schemes

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderEnhanced = new NamedStyle("ColumnHeaderEnhanced", null, System.Drawing.Color.FromArgb(211,220,233), // column header background
			null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Footer is same as the column header, see <see cref="ColumnHeaderEnhanced" />
		/// </summary>
		public static readonly NamedStyle ColumnFooterEnhanced = new NamedStyle("ColumnFooterEnhanced", null, System.Drawing.Color.FromArgb(211,220,233), // column footer background
			null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);


		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderEnhanced = new NamedStyle("RowHeaderEnhanced", null, System.Drawing.Color.FromArgb(228,236,247), // row header background
			null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerEnhanced = new NamedStyle("CornerEnhanced", null, System.Drawing.Color.FromArgb(169,196,233), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarEnhanced = new NamedStyle("FilterBarEnhanced", null, System.Drawing.Color.FromArgb(211,220,233), // filter bar background
			null, new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, 
			CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderShamrock = new NamedStyle("ColumnHeaderShamrock", null, System.Drawing.Color.PaleGreen, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.SpringGreen, System.Drawing.Color.Empty, System.Drawing.Color.MediumSeaGreen, System.Drawing.Color.GreenYellow, System.Drawing.Color.DarkSeaGreen, System.Drawing.Color.ForestGreen), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderShamrock = new NamedStyle("RowHeaderShamrock", null, System.Drawing.Color.PaleGreen, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.SpringGreen, System.Drawing.Color.Empty, System.Drawing.Color.MediumSeaGreen, System.Drawing.Color.GreenYellow, System.Drawing.Color.DarkSeaGreen, System.Drawing.Color.ForestGreen), 
			CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerShamrock = new NamedStyle("CornerShamrock", null, System.Drawing.Color.SeaGreen, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.SeaGreen, System.Drawing.Color.Empty, System.Drawing.Color.DarkSeaGreen), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarShamrock = new NamedStyle("FilterBarShamrock", null, System.Drawing.Color.PaleGreen, null, new CellType.FilterBarCellType(), null, null, 
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderSandstorm = new NamedStyle("ColumnHeaderSandstorm", null, System.Drawing.Color.NavajoWhite, null, null, null, null, 
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.Goldenrod, System.Drawing.Color.Empty, System.Drawing.Color.Tan, System.Drawing.Color.BurlyWood, System.Drawing.Color.Tan, System.Drawing.Color.BurlyWood), 
			CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderSandstorm = new NamedStyle("RowHeaderSandstorm", null, System.Drawing.Color.NavajoWhite, null, null, null, null, 
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.Goldenrod, System.Drawing.Color.Empty, System.Drawing.Color.Tan, System.Drawing.Color.BurlyWood, System.Drawing.Color.Tan, System.Drawing.Color.BurlyWood),
			CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerSandstorm = new NamedStyle("CornerSandstorm", null, System.Drawing.Color.Tan, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.Goldenrod, System.Drawing.Color.Empty, System.Drawing.Color.BurlyWood), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarSandstorm = new NamedStyle("FilterBarSandstorm", null, System.Drawing.Color.NavajoWhite, null, new CellType.FilterBarCellType(), null, null, 
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderArcticSea = new NamedStyle("ColumnHeaderArcticSea", null, System.Drawing.Color.SteelBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.LightSkyBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.DeepSkyBlue, System.Drawing.Color.LightSkyBlue, System.Drawing.Color.PowderBlue, System.Drawing.Color.DeepSkyBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderArcticSea = new NamedStyle("RowHeaderArcticSea", null, System.Drawing.Color.LightSteelBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.LightSkyBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.DeepSkyBlue, System.Drawing.Color.LightBlue, System.Drawing.Color.PowderBlue, 
			System.Drawing.Color.DeepSkyBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerArcticSea = new NamedStyle("CornerArcticSea", null, System.Drawing.Color.RoyalBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.DeepSkyBlue, System.Drawing.Color.Empty, System.Drawing.Color.SteelBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarArcticSea = new NamedStyle("FilterBarArcticSea", null, System.Drawing.Color.SteelBlue, null, new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderMetallic = new NamedStyle("ColumnHeaderMetallic", null, System.Drawing.Color.Silver, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.DarkGray, System.Drawing.Color.Empty, 
			System.Drawing.Color.DarkGray, System.Drawing.Color.DarkGray, System.Drawing.Color.Gray, System.Drawing.Color.DimGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderMetallic = new NamedStyle("RowHeaderMetallic", null, System.Drawing.Color.Silver, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.DarkGray, System.Drawing.Color.Empty, 
			System.Drawing.Color.DarkGray, System.Drawing.Color.DarkGray, System.Drawing.Color.Gray, System.Drawing.Color.DimGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerMetallic = new NamedStyle("CornerMetallic", null, System.Drawing.Color.DimGray, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.Gray, System.Drawing.Color.Empty, System.Drawing.Color.DarkGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarMetallic = new NamedStyle("FilterBarMetallic", null, System.Drawing.Color.Silver, null, new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderGrayscale = new NamedStyle("ColumnHeaderGrayscale", null, System.Drawing.Color.DimGray, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.DarkGray, System.Drawing.Color.Empty, 
			System.Drawing.Color.DarkGray, System.Drawing.Color.White, 
			System.Drawing.Color.Silver, System.Drawing.Color.DarkGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderGrayscale = new NamedStyle("RowHeaderGrayscale", null, System.Drawing.Color.DimGray, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.DarkGray, System.Drawing.Color.Empty, 
			System.Drawing.Color.DarkGray, System.Drawing.Color.White, 
			System.Drawing.Color.Silver, System.Drawing.Color.DarkGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Corner Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerGrayscale = new NamedStyle("CornerGrayscale", null, System.Drawing.Color.DimGray, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.LightGray, System.Drawing.Color.Empty, 
			System.Drawing.Color.DarkGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Data Area enhanced does not paint the top and left border if the Visual Style is on, and
		/// uses the general cell type with a pale gray background color.
		/// </summary>
		public static readonly NamedStyle DataAreaGrayscale = new NamedStyle("DataAreaGrayscale", null, System.Drawing.Color.Gainsboro, // data area cell background
			null, new CellType.GeneralCellType(), null, null, System.Drawing.SystemColors.WindowText, null, CellHorizontalAlignment.General, null, CellVerticalAlignment.General, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// Use this exclusively with the FilterBarCellType and not others.
		/// </summary>
		public static readonly NamedStyle FilterBarGrayscale = new NamedStyle("FilterBarGrayscale", null, System.Drawing.Color.DimGray, null, new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderSunburst = new NamedStyle("ColumnHeaderSunburst", null, System.Drawing.Color.DarkOrange, null, null, null, null, 
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.Orange, System.Drawing.Color.Empty,
			System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.FromArgb(255,213,141), // light orange
			System.Drawing.Color.DarkOrange), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderSunburst = new NamedStyle("RowHeaderSunburst", null, System.Drawing.Color.DarkOrange, null, null, null, null, 
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.Orange, System.Drawing.Color.Empty,
			System.Drawing.Color.OrangeRed, System.Drawing.Color.OrangeRed, System.Drawing.Color.FromArgb(255,213,141), // light orange
			System.Drawing.Color.DarkOrange), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerSunburst = new NamedStyle("CornerSunburst", null, System.Drawing.Color.OrangeRed, null, null, null, null, 
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, new CellType.EnhancedCornerRenderer(System.Drawing.Color.OrangeRed, System.Drawing.Color.Empty,
			System.Drawing.Color.Orange), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarSunburst = new NamedStyle("FilterBarSunburst", null, System.Drawing.Color.DarkOrange, null, 
			new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderSeashell = new NamedStyle("ColumnHeaderSeashell", null, System.Drawing.Color.CadetBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.DarkGray, System.Drawing.Color.Empty, 
			System.Drawing.Color.SlateGray, System.Drawing.Color.Gray, System.Drawing.Color.LightGray, System.Drawing.Color.CadetBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderSeashell = new NamedStyle("RowHeaderSeashell", null, System.Drawing.Color.CadetBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.DarkGray, System.Drawing.Color.Empty, 
			System.Drawing.Color.SlateGray, System.Drawing.Color.Gray, System.Drawing.Color.LightGray, System.Drawing.Color.CadetBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerSeashell = new NamedStyle("CornerSeashell", null, System.Drawing.Color.DimGray, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.CadetBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.SlateGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarSeashell = new NamedStyle("FilterBarSeashell", null, System.Drawing.Color.CadetBlue, null, 
			new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderPastel = new NamedStyle("ColumnHeaderPastel", null, System.Drawing.Color.LemonChiffon, null, null, null, null, System.Drawing.Color.SteelBlue, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.DeepSkyBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.Aqua, System.Drawing.Color.LightSkyBlue, System.Drawing.Color.Aqua, System.Drawing.Color.SkyBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderPastel = new NamedStyle("RowHeaderPastel", null, System.Drawing.Color.LemonChiffon, null, null, null, null, System.Drawing.Color.SteelBlue, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.DeepSkyBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.Aqua, System.Drawing.Color.LightSkyBlue, System.Drawing.Color.Aqua, System.Drawing.Color.SkyBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerPastel = new NamedStyle("CornerPastel", null, System.Drawing.Color.LemonChiffon, null, null, null, null, System.Drawing.Color.SteelBlue, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.LightBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.Aqua), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarPastel = new NamedStyle("FilterBarPastel", null, System.Drawing.Color.LemonChiffon, null, 
			new CellType.FilterBarCellType(), null, null, System.Drawing.Color.SteelBlue, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderRose = new NamedStyle("ColumnHeaderRose", null, System.Drawing.Color.PaleVioletRed, null, null, null, null, System.Drawing.Color.Black, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.HotPink, System.Drawing.Color.Empty, 
			System.Drawing.Color.DeepPink, System.Drawing.Color.HotPink, System.Drawing.Color.LightPink, System.Drawing.Color.DeepPink), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderRose = new NamedStyle("RowHeaderRose", null, System.Drawing.Color.PaleVioletRed, null, null, null, null, System.Drawing.Color.Black, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.HotPink, System.Drawing.Color.Empty, 
			System.Drawing.Color.DeepPink, System.Drawing.Color.HotPink, System.Drawing.Color.LightPink, System.Drawing.Color.DeepPink), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerRose = new NamedStyle("CornerRose", null, System.Drawing.Color.HotPink, null, null, null, null, System.Drawing.Color.Black, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.DeepPink, System.Drawing.Color.Empty, 
			System.Drawing.Color.PaleVioletRed), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarRose = new NamedStyle("FilterBarRose", null, System.Drawing.Color.PaleVioletRed, null, 
			new CellType.FilterBarCellType(), null, null, System.Drawing.Color.Black, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderNewspaper = new NamedStyle("ColumnHeaderNewspaper", null, System.Drawing.Color.AntiqueWhite, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.Aqua, System.Drawing.Color.Empty, 
			System.Drawing.Color.LightSkyBlue, System.Drawing.Color.Aqua, System.Drawing.Color.LightSkyBlue, System.Drawing.Color.DeepSkyBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderNewspaper = new NamedStyle("RowHeaderNewspaper", null, System.Drawing.Color.AntiqueWhite, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.Aqua, System.Drawing.Color.Empty, 
			System.Drawing.Color.LightSkyBlue, System.Drawing.Color.Aqua, System.Drawing.Color.LightSkyBlue, System.Drawing.Color.DeepSkyBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerNewspaper = new NamedStyle("CornerNewspaper", null, System.Drawing.Color.DeepSkyBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.DeepSkyBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.LightSkyBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarNewspaper = new NamedStyle("FilterBarNewspaper", null, System.Drawing.Color.AntiqueWhite, null, 
			new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderMidnight = new NamedStyle("ColumnHeaderMidnight", null, System.Drawing.Color.DarkSlateBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedColumnHeaderRenderer(System.Drawing.Color.SteelBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.MidnightBlue, System.Drawing.Color.DimGray, System.Drawing.Color.SlateGray, System.Drawing.Color.DimGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderMidnight = new NamedStyle("RowHeaderMidnight", null, System.Drawing.Color.DarkSlateBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedRowHeaderRenderer(System.Drawing.Color.SteelBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.MidnightBlue, System.Drawing.Color.DimGray, System.Drawing.Color.SlateGray, System.Drawing.Color.DimGray), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerMidnight = new NamedStyle("CornerMidnight", null, System.Drawing.Color.MidnightBlue, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			new CellType.EnhancedCornerRenderer(System.Drawing.Color.DarkSlateBlue, System.Drawing.Color.Empty, 
			System.Drawing.Color.MidnightBlue), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// The Data Area enhanced does not paint the top and left border if the Visual Style is on, and
		/// uses the general cell type with a dark gray background color.
		/// </summary>
		public static readonly NamedStyle DataAreaMidnight = new NamedStyle("DataAreaMidnght", null, System.Drawing.Color.DarkGray, // data area cell background
			null, new CellType.GeneralCellType(), null, null, System.Drawing.SystemColors.WindowText, null, CellHorizontalAlignment.General, null, CellVerticalAlignment.General, VisualStyles.Auto, false);

		/// <summary>
		/// Enhanced style.
		/// Use this exclusively with the FilterBarCellType and not others.
		/// </summary>
		public static readonly NamedStyle FilterBarMidnight = new NamedStyle("FilterBarMidnight", null, System.Drawing.Color.DarkSlateBlue, null, 
			new CellType.FilterBarCellType(), null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
			null, CellVerticalAlignment.Center, VisualStyles.Auto, false);
		#endregion

		/// <summary>
		/// Flat style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderFlat = new NamedStyle("ColumnHeaderFlat", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatColumnHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderFlatOffice2016Colorful = new NamedStyle("ColumnHeaderFlatOffice2016Colorful", null, System.Drawing.Color.FromArgb(230, 230, 230), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatColumnHeaderRenderer
			{
				ActiveFontStyle = System.Drawing.FontStyle.Regular,
				ContainSelectBackColor = System.Drawing.Color.FromArgb(210,210,210),
				GridLineNormalColor = System.Drawing.Color.FromArgb(153,153,153),
				ActiveSelectedBackColor = System.Drawing.Color.FromArgb(211,240,224),
				GridLineActiveColor = System.Drawing.Color.FromArgb(179,179,179)
			}, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderFlatOffice2016DarkGray = new NamedStyle("ColumnHeaderFlatOffice2016DarkGray", null, System.Drawing.Color.FromArgb(106, 106, 106), null, null, null, null, System.Drawing.Color.White, null, CellHorizontalAlignment.Center,
			new CellType.FlatColumnHeaderRenderer
			{
				IsGridLineGradientRevert = true,
				ActiveFontStyle = System.Drawing.FontStyle.Regular,
				ContainSelectBackColor = System.Drawing.Color.FromArgb(38,38,38),
				GridLineNormalColor = System.Drawing.Color.FromArgb(171,171,171),
				ActiveSelectedBackColor = System.Drawing.Color.FromArgb(33, 115, 70),
				GridLineActiveColor = System.Drawing.Color.FromArgb(179,179,179),
				ActiveForeColor = System.Drawing.Color.White,
				ActiveMouseOverBackColor = System.Drawing.Color.FromArgb(33, 115, 70)
			}, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Column Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnHeaderFlatOffice2016White = new NamedStyle("ColumnHeaderFlatOffice2016White", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatColumnHeaderRenderer
			{
				ActiveFontStyle = System.Drawing.FontStyle.Regular
			}, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Column Footer enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnFooterFlat = new NamedStyle("ColumnFooterFlat", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatColumnFooterRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Column Footer enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnFooterFlatOffice2016Colorful = new NamedStyle("ColumnFooterFlatOffice2016Colorful", null, System.Drawing.Color.FromArgb(230, 230, 230), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatColumnFooterRenderer
			{
				ActiveFontStyle = System.Drawing.FontStyle.Regular,
				ContainSelectBackColor = System.Drawing.Color.FromArgb(210, 210, 210),
				GridLineNormalColor = System.Drawing.Color.FromArgb(153, 153, 153),
				ActiveSelectedBackColor = System.Drawing.Color.FromArgb(211, 240, 224),
				GridLineActiveColor = System.Drawing.Color.FromArgb(179, 179, 179)
			}, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Column Footer enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnFooterFlatOffice2016DarkGray = new NamedStyle("ColumnFooterFlatOffice2016DarkGray", null, System.Drawing.Color.FromArgb(106, 106, 106), null, null, null, null, System.Drawing.Color.White, null, CellHorizontalAlignment.Center,
		new CellType.FlatColumnFooterRenderer
		{
			IsGridLineGradientRevert = true,
			ActiveFontStyle = System.Drawing.FontStyle.Regular,
			ContainSelectBackColor = System.Drawing.Color.FromArgb(38, 38, 38),
			GridLineNormalColor = System.Drawing.Color.FromArgb(171, 171, 171),
			ActiveSelectedBackColor = System.Drawing.Color.FromArgb(33, 115, 70),
			GridLineActiveColor = System.Drawing.Color.FromArgb(179, 179, 179),
			ActiveForeColor = System.Drawing.Color.White,
			ActiveMouseOverBackColor = System.Drawing.Color.FromArgb(33, 115, 70)
		}, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Column Footer enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle ColumnFooterFlatOffice2016White = new NamedStyle("ColumnFooterFlatOffice2016White", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatColumnFooterRenderer
			{
				ActiveFontStyle = System.Drawing.FontStyle.Regular
			}, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderFlat = new NamedStyle("RowHeaderFlat", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatRowHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderFlatOffice2016Colorful = new NamedStyle("RowHeaderFlatOffice2016Colorful", null, System.Drawing.Color.FromArgb(230, 230, 230), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatRowHeaderRenderer
				 {
					 ActiveFontStyle = System.Drawing.FontStyle.Regular,
					 ContainSelectBackColor = System.Drawing.Color.FromArgb(210, 210, 210),
					 GridLineNormalColor = System.Drawing.Color.FromArgb(153, 153, 153),
					 ActiveSelectedBackColor = System.Drawing.Color.FromArgb(211, 240, 224),
					 GridLineActiveColor = System.Drawing.Color.FromArgb(179, 179, 179)
				 }, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderFlatOffice2016DarkGray = new NamedStyle("RowHeaderFlatOffice2016DarkGray", null, System.Drawing.Color.FromArgb(106, 106, 106), null, null, null, null, System.Drawing.Color.White, null, CellHorizontalAlignment.Center,
				 new CellType.FlatRowHeaderRenderer
				 {
					 IsGridLineGradientRevert = true,
					 ActiveFontStyle = System.Drawing.FontStyle.Regular,
					 ContainSelectBackColor = System.Drawing.Color.FromArgb(38, 38, 38),
					 GridLineNormalColor = System.Drawing.Color.FromArgb(171, 171, 171),
					 ActiveSelectedBackColor = System.Drawing.Color.FromArgb(33, 115, 70),
					 GridLineActiveColor = System.Drawing.Color.FromArgb(179, 179, 179),
					 ActiveForeColor = System.Drawing.Color.White,
					 ActiveMouseOverBackColor = System.Drawing.Color.FromArgb(33, 115, 70)
				 }, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Row Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle RowHeaderFlatOffice2016White = new NamedStyle("RowHeaderFlatOffice2016White", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatRowHeaderRenderer
				 {
					 ActiveFontStyle = System.Drawing.FontStyle.Regular
				 }, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerHeaderFlat = new NamedStyle("CornerHeaderFlat", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerHeaderFlatOffice2016Colorful = new NamedStyle("CornerHeaderFlatOffice2016Colorful", null, System.Drawing.Color.FromArgb(230,230,230), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerHeaderRenderer
				 {
					 NormalTriangleColor = System.Drawing.Color.FromArgb(180,180,180)
				 }, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerHeaderFlatOffice2016DarkGray = new NamedStyle("CornerHeaderFlatOffice2016DarkGray", null, System.Drawing.Color.FromArgb(106, 106, 106), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerHeaderRenderer
				 {
					 IsGridLineGradientRevert = true,
					 NormalTriangleColor = System.Drawing.Color.FromArgb(255, 255, 255),
					 ActiveMouseOverForeColor = System.Drawing.Color.FromArgb(255,255,255),
					 ActiveForeColor = System.Drawing.Color.FromArgb(211,240,224)
				 }, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerHeaderFlatOffice2016White = new NamedStyle("CornerHeaderFlatOffice2016White", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Footer is the flat counterpart of the corner header for the footer area, and
		/// provides three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerFooterFlat = new NamedStyle("CornerFooterFlat", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerFooterRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Footer is the flat counterpart of the corner header for the footer area, and
		/// provides three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerFooterFlatOffice2016Colorful = new NamedStyle("CornerFooterFlatOffice2016Colorful", null, System.Drawing.Color.FromArgb(230, 230, 230), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerFooterRenderer
				 {
					 NormalTriangleColor = System.Drawing.Color.FromArgb(180, 180, 180)
				 }, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Footer is the flat counterpart of the corner header for the footer area, and
		/// provides three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerFooterFlatOffice2016DarkGray = new NamedStyle("CornerFooterFlatOffice2016DarkGray", null, System.Drawing.Color.FromArgb(106, 106, 106), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerFooterRenderer
				 {
					 IsGridLineGradientRevert = true,
					 NormalTriangleColor = System.Drawing.Color.FromArgb(255, 255, 255),
					 ActiveMouseOverForeColor = System.Drawing.Color.FromArgb(255, 255, 255),
					 ActiveForeColor = System.Drawing.Color.FromArgb(211, 240, 224)
				 }, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Corner Footer is the flat counterpart of the corner header for the footer area, and
		/// provides three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle CornerFooterFlatOffice2016White = new NamedStyle("CornerFooterFlatOffice2016White", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
				 new CellType.FlatCornerFooterRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarFlat = new NamedStyle("FilterBarFlat", null, System.Drawing.Color.White, null, new CellType.FilterBarCellType(), null, null,
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarFlatOffice2016Colorful = new NamedStyle("FilterBarFlatOffice2016Colorful", null, System.Drawing.Color.FromArgb(230, 230, 230), null, new CellType.FilterBarCellType(), null, null,
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarFlatOffice2016DarkGray = new NamedStyle("FilterBarFlatOffice2016DarkGray", null, System.Drawing.Color.FromArgb(106, 106, 106), null, new CellType.FilterBarCellType(), null, null,
			System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar enhanced paint the top and left border if the Visual Style is on. This exclusively uses
		/// the FilterBarCellType.
		/// The normal rendering has a gradient from top/center. 
		/// </summary>
		public static readonly NamedStyle FilterBarFlatOffice2016White = new NamedStyle("FilterBarFlatOffice2016White", null, System.Drawing.Color.White, null, new CellType.FilterBarCellType(), null, null,
				 System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, null, CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle FilterBarHeaderFlat = new NamedStyle("FilterBarHeaderFlat", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center, 
				 new CellType.FlatFilterBarHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle FilterBarHeaderFlatOffice2016Colorful = new NamedStyle("FilterBarHeaderFlatOffice2016Colorful", null, System.Drawing.Color.FromArgb(230,230,230), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatFilterBarHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle FilterBarHeaderFlatOffice2016DarkGray = new NamedStyle("FilterBarHeaderFlatOffice2016DarkGray", null, System.Drawing.Color.FromArgb(106, 106, 106), null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatFilterBarHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		/// <summary>
		/// Flat style.
		/// The Filter Bar Header enhanced paint the top and left border if the Visual Style is on, and
		/// provides three different states (normal, mouse over, and mouse down). The normal rendering has a
		/// gradient from top/center. The corners paint the left and top borders a specific color,
		/// and the corners also have the three different states (normal, mouse over, and mouse down).
		/// </summary>
		public static readonly NamedStyle FilterBarHeaderFlatOffice2016White = new NamedStyle("FilterBarHeaderFlatOffice2016White", null, System.Drawing.Color.White, null, null, null, null, System.Drawing.SystemColors.ControlText, null, CellHorizontalAlignment.Center,
			new CellType.FlatFilterBarHeaderRenderer(), CellVerticalAlignment.Center, VisualStyles.Auto, false);

		#endregion

		#region Implementation

		// styles array
        public static readonly NamedStyle[] Styles = new NamedStyle[] {		
            HeaderDefault, 
            FilterBarDefault,
			DataAreaDefault, 
			RowHeaderDefault, 
			CornerDefault, 

			ColumnHeaderDefaultEnhanced, 
			RowHeaderDefaultEnhanced, 
			CornerDefaultEnhanced,
			CornerFooterDefaultEnhanced,
			FilterBarDefaultEnhanced,

            FilterBarFlat,
			FilterBarFlatOffice2016White,
			FilterBarFlatOffice2016Colorful,
			FilterBarFlatOffice2016DarkGray,
            FilterBarHeaderFlat,
			FilterBarHeaderFlatOffice2016Colorful,
			FilterBarHeaderFlatOffice2016DarkGray,
			FilterBarHeaderFlatOffice2016White,

			ColumnHeaderFlat,
			ColumnHeaderFlatOffice2016Colorful,
			ColumnHeaderFlatOffice2016DarkGray,
			ColumnHeaderFlatOffice2016White,

			ColumnFooterFlat,
			ColumnFooterFlatOffice2016Colorful,
			ColumnFooterFlatOffice2016DarkGray,
			ColumnFooterFlatOffice2016White,

			RowHeaderFlat,
			RowHeaderFlatOffice2016Colorful,
			RowHeaderFlatOffice2016DarkGray,
			RowHeaderFlatOffice2016White,

			CornerHeaderFlat,
			CornerHeaderFlatOffice2016Colorful,
			CornerHeaderFlatOffice2016DarkGray,
			CornerHeaderFlatOffice2016White,

			CornerFooterFlat,
			CornerFooterFlatOffice2016Colorful,
			CornerFooterFlatOffice2016DarkGray,
			CornerFooterFlatOffice2016White,

			FilterBarEnhanced,
			ColumnHeaderEnhanced, 
			RowHeaderEnhanced, 
			CornerEnhanced, 

			FilterBarShamrock, 
			ColumnHeaderShamrock, 
			RowHeaderShamrock, 
			CornerShamrock, 

			FilterBarSandstorm, 
			ColumnHeaderSandstorm, 
			RowHeaderSandstorm, 
			CornerSandstorm, 
			
			FilterBarArcticSea, 
			ColumnHeaderArcticSea, 
			RowHeaderArcticSea, 
			CornerArcticSea, 
			
			FilterBarMetallic, 
			ColumnHeaderMetallic, 
			RowHeaderMetallic, 
			CornerMetallic, 
			
			FilterBarGrayscale, 
			ColumnHeaderGrayscale, 
			RowHeaderGrayscale, 
			CornerGrayscale, 
			
			FilterBarSunburst, 
			ColumnHeaderSunburst, 
			RowHeaderSunburst, 
			CornerSunburst, 
			
			FilterBarSeashell, 
			ColumnHeaderSeashell, 
			RowHeaderSeashell, 
			CornerSeashell,
			
			FilterBarPastel, 
			ColumnHeaderPastel, 
			RowHeaderPastel, 
			CornerPastel, 
			
			FilterBarRose, 
			ColumnHeaderRose, 
			RowHeaderRose, 
			CornerRose, 
			
			FilterBarNewspaper, 
			ColumnHeaderNewspaper, 
			RowHeaderNewspaper, 
			CornerNewspaper, 
			
			FilterBarMidnight, 
			ColumnHeaderMidnight, 
			RowHeaderMidnight, 
			CornerMidnight,
			
			ColumnFooterEnhanced
		};

		/// <summary>
		/// This is the shared change counter behind ChangeCount. It is written only through
		/// Interlocked.Increment.
		/// </summary>
		static long _tick;
        /// <summary>
        /// This table maps style Name to style. It is filled once in the static constructor and
        /// never changed afterwards, so lookups by name match the Styles array.
        /// </summary>
        static Hashtable _styleHash = new Hashtable();

		/// <summary>
		/// The static constructor runs once, before first use of the type. It indexes every catalog
		/// style by name and subscribes to its events.
		/// </summary>
		static DefaultStyleCollection()
		{
			// Static field initializers run in textual order before this constructor. Styles must
			// stay declared after every style field it lists. If it moves above one, that slot
			// holds null and v.Name throws here. The order of Styles also fixes each style's
			// index, its position in CopyTo and the enumeration order.
			foreach (NamedStyle v in Styles)
			{
				// Hashtable.Add throws ArgumentException on a duplicate key and
				// ArgumentNullException on a null key. If two entries in Styles share a Name, or
				// one has a null Name, the static constructor fails. The whole type then becomes
				// unusable through TypeInitializationException. Any style added to Styles needs a
				// unique, non-null name.
				_styleHash.Add(v.Name, v);
                // These are static handlers attached once per catalog style at type
                // initialization. They stay attached for the life of the process. Nothing in this
                // class ever detaches them.
                v.Resolve += new NamedStyle.StyleChangedHandler(styleResolveEvent);
                // Every change to any catalog style advances the shared counter read through
                // ChangeCount.
                v.Changed += new EventHandler(styleChanged);
			}
		}

		// read-only column header style used internally by SheetView. 
        internal static NamedStyle SkinColumnHeaderStyle { get { return DefaultSpreadSkins.Default.ColumnHeaderDefaultStyle; } }
        
        // read-only column footer style used internally by SheetView. 
        internal static NamedStyle SkinColumnFooterStyle { 
            // This is resolved on every read, so it always follows the current default skin.
            get {
                // When the active skin defines no footer style, the footer falls back to the
                // skin's column header style.
                if (DefaultSpreadSkins.Default.ColumnFooterDefaultStyle != null)
                {
                    // This is the skin's own footer style.
                    return DefaultSpreadSkins.Default.ColumnFooterDefaultStyle;
                }
                else
                {
                    // The fallback means footers look like column headers until the skin supplies
                    // its own footer style.
                    return DefaultSpreadSkins.Default.ColumnHeaderDefaultStyle;
                }
            } 
        }

        // read-only row header style used internally by SheetView. 
        internal static NamedStyle SkinRowHeaderStyle { get { return DefaultSpreadSkins.Default.RowHeaderDefaultStyle; } }

        // read-only corner style used internally by SheetView. 
        internal static NamedStyle SkinCornerStyle { get { return DefaultSpreadSkins.Default.CornerDefaultStyle; } }

        // read-only corner footer style used internally by SheetView. 
        internal static NamedStyle SkinCornerFooterStyle
        {
            // This is resolved on every read, so it always follows the current default skin.
            get
            {
                // When the active skin defines no corner footer style, it falls back to the skin's
                // corner style.
                if (DefaultSpreadSkins.Default.CornerFooterDefaultStyle != null)
                {
                    // This is the skin's own corner footer style.
                    return DefaultSpreadSkins.Default.CornerFooterDefaultStyle;
                }
                else
                {
                    // The fallback means the corner footer looks like the top-left corner.
                    return DefaultSpreadSkins.Default.CornerDefaultStyle;
                }
            }
        }

        // read-only filter bar style used internally by SheetView. 
        internal static NamedStyle SkinFilterBarStyle { get { return DefaultSpreadSkins.Default.FilterBarDefaultStyle; } }

        // read-only filter bar header style used internally by SheetView. 
        internal static NamedStyle SkinFilterBarHeaderStyle
        {
            // This is resolved on every read, so it always follows the current default skin.
            get
            {
                // When the active skin defines no filter bar header style, the row header style is
                // used instead of the corner or column header style.
                if (DefaultSpreadSkins.Default.FilterBarHeaderDefaultStyle != null)
                {
                    // This is the skin's own filter bar header style.
                    return DefaultSpreadSkins.Default.FilterBarHeaderDefaultStyle;
                }
                else
                {
                    // The filter bar header sits in the row header column, so it takes the row
                    // header look when the skin has none of its own.
                    return DefaultSpreadSkins.Default.RowHeaderDefaultStyle;
                }
            }
        }

		// read-only property - reduced cost method for detecting style change events.
		internal static long ChangeCount { get { return _tick; } }

        // style resolve event handler - this ensures that the _tick changes before a style change 
        // event would propagate to any UI components that  might be monitoring the style
		static void styleResolveEvent(object sender, NamedStyle.StyleChangedArgs e)
		{
			// This flag is set on every resolve event raised by any catalog style, whatever the
			// sender.
			e.Handled = true;		
		}

		// named style change event handler
		static void styleChanged(object sender, EventArgs e)
		{
			// Interlocked keeps each increment whole if Changed is raised on several threads at
			// once, so no change is lost. The counter only ever grows. A caller that cached 5 and
			// now reads 7 knows at least two changes happened in between.
			System.Threading.Interlocked.Increment(ref _tick);							
		}

		/// <summary>
		/// Builds a resolved style from o and the chain of parents named by o. A string is looked
		/// up as a style name, and a StyleInfo is used as given. Any other type, including null,
		/// leaves the source null. Example: A has parent "B" and B has no parent. A is composed
		/// into destInfo, B is merged, and the walk stops.
		/// </summary>
		public StyleInfo Compose(object o, StyleInfo destInfo)
		{
			StyleInfo src = null;
			// When no target is supplied, a fresh StyleInfo is created. Otherwise the caller's
			// object is changed in place, and the same reference is returned.
			if (destInfo == null)
			{
				destInfo = new StyleInfo();
			}

			if (o is string)
			{
				// An unknown name gives a null source, just as a non-matching type does.
				src = this.Find((string) o);
			}
			else if (o is StyleInfo)
			{
				// A StyleInfo is used directly as given. Only its parent names go through the
				// catalog.
				src = (StyleInfo) o; 
			}

			// The starting style is applied before any of its parents. Parents are then merged one
			// level at a time, nearest first.
			destInfo.Compose(src);
            
			// ...and then merge in the parent style.
			while (src != null && src.Parent != null && src.Parent.Length > 0)
			{
				// Parent names are resolved only against this catalog. A parent name that is not
				// in the catalog gives null here. That null is merged, and the loop then ends
				// because src is null.
				src = this.Find(src.Parent);
				// Each ancestor is merged into the same destInfo that received the starting style.
				destInfo.Merge(src);
			}
			// This is either the caller's destInfo or the one created above, never a different
			// object.
			return destInfo;
		}

		/// <summary>
		/// Finds a particular named style in the DefaultStyleCollection. 
		/// </summary>
		/// <param name="name">String containing name of style to search for.</param>
		/// <returns>The first style found with a name property equal to the name of the style,
		/// otherwise null.</returns>
		public NamedStyle Find(string name)
		{
            // The Hashtable indexer throws ArgumentNullException for a null key, so null is turned
            // into a "not found" result first.
            if (name == null) return null;
            // The Hashtable indexer returns null for a missing key, so an unknown name gives null
            // rather than throwing. The default Hashtable comparer is ordinal and case-sensitive,
            // so "headerdefault" does not find "HeaderDefault". Duplicate names are rejected at
            // load, so at most one style can match.
            return (NamedStyle)_styleHash[name];
		}
		#endregion

		#region ICollection Members

		public int Count
		{
			get
			{
				// Count is fixed at the length of Styles and never changes at run time.
				return Styles.Length;
			}
		}

		public bool IsSynchronized
		{
			get
			{
				// No locking is done here. Callers that need coordination lock on SyncRoot.
				return false;
			}
		}

		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				// The explicit interface member returns the instance itself, the same object the
				// public SyncRoot returns.
				return this;
			}
		}

		public DefaultStyleCollection SyncRoot
		{
			get
			{
				// This is the same object as the ICollection.SyncRoot member, so locking through
				// either property locks the same instance.
				return this;
			}
		}

		public void CopyTo(System.Array array, int index)
		{
			if (array == null)
			{
				throw new System.ArgumentNullException(SpreadResources.ResourceStrings2.GetString("RalraNo.NullOrEmptyArrayArgument"));
			}
			// Only one-dimensional arrays are accepted, because the copy fills a single run of
			// slots.
			if (array.Rank != 1)
			{
				throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidArrayRank"), array.Rank.ToString()));
			}
			// This check needs room for the whole catalog from index onward. For example, with an
			// array of length 10 and an index of 3 there are 7 free slots, so the call fails if
			// Styles.Length exceeds 7. An index equal to or past the array length is rejected, and
			// that includes any index into an empty array.
			if ((index >= array.Length) || (Styles.Length > array.Length - index))
			{
				throw new System.ArgumentException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), (Styles.Length + index).ToString()));
			}
			if (index < 0)
			{
				throw new System.IndexOutOfRangeException(string.Format(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex4"), index.ToString()));
			}

			if (Styles == null)
				return;

			try
			{
				// The whole catalog is always copied, never a subset. Array.Copy throws if the
				// target element type cannot hold a NamedStyle, for example a string[].
				System.Array.Copy(Styles, 0, array, index, Styles.Length);
			}		
			catch(System.Exception)
			{
				throw;
			}
		}

        public void CopyTo(NamedStyle[] array, int index)
        {
            // The typed overload forwards to the Array version, so it applies the same checks and
            // copies the same range.
            CopyTo((System.Array)array, index); 
        }

		#endregion

		#region IList Members

		public bool IsFixedSize
		{
			get
			{
				// The collection reports itself as not fixed-size, but every mutating member still
				// throws because IsReadOnly is true.
				return false;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				// All Add, Insert, Remove, Clear and setter members throw
				// InvalidOperationException.
				return true; 
			}
		}

		object System.Collections.IList.this[int index]
		{
			get
			{
				// Reads go through the typed indexer, so bounds are checked the same way.
				return this[index];
			}
			set
			{
                // Assignment through the non-generic interface is refused, just like the typed
                // setter.
                throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered")); 
			}
		}

		public NamedStyle this[int index]
		{
			get
			{
                // Valid indexes run from 0 to Count - 1. Anything outside that range throws
                // IndexOutOfRangeException with the index appended to the message.
                if (0 <= index && index < Count)
                {
                    return Styles[index];
                }
                throw new System.IndexOutOfRangeException(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidIndex5") + index.ToString());
			}
			set
			{
                // Styles cannot be replaced by position.
                throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered")); 
			}
		}

		int  System.Collections.IList.Add(object value)
		{
			// This throws, as every other mutator on the collection does.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}

		public void Add(NamedStyle value)
		{
			// The typed Add throws too, even for a style that is not already in the catalog.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}

		void System.Collections.IList.Clear()
		{
			// Clear is refused, so the catalog contents never change.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}

		bool System.Collections.IList.Contains(object value)
		{
			NamedStyle v = value as NamedStyle;
			// Membership is decided by name only. A different NamedStyle instance that has the
			// same Name as a catalog style counts as contained. Non-NamedStyle values and null
			// give false.
			return v != null && _styleHash.ContainsKey(v.Name);
		}

		public bool Contains(NamedStyle style)
		{
			// This also checks by name only, not by reference.
			return _styleHash.ContainsKey(style.Name);
		}

		int  System.Collections.IList.IndexOf(object value)
		{
			NamedStyle v = value as NamedStyle;
            if (v != null)
            {
                // This forwards to the typed search, so both IList.IndexOf paths give the same
                // index.
                return IndexOf(v);
            }
            // Values that are not a NamedStyle, including null, are never found.
            return -1;
		}

		public int IndexOf(NamedStyle style)
		{
            int Length = Count;
            for (int i = 0; i < Length; i++)
            {
                // Matching uses NamedStyle.Equals, not the name table. The result therefore
                // follows that type's equality and can disagree with Contains for an instance that
                // only shares a name. The first match in Styles order wins.
                if (Styles[i].Equals(style))
                {
                    return i;
                }
            }
            // No element matched.
            return -1;
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			// Inserting is refused whatever the index or value.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}

		void System.Collections.IList.Remove(object value)
		{
			// Removing is refused even for a value that is not in the catalog.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}

		void System.Collections.IList.RemoveAt(int index)
		{
			// Removing by position is refused even for an index that is out of range.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}
		
		public void Insert(int index, NamedStyle style)
		{
			// The typed Insert throws as well.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}

		public void Remove(NamedStyle style)
		{
			// The typed Remove throws as well.
			throw new System.InvalidOperationException(SpreadResources.ResourceStrings2.GetString("RalraNo.ReadOnlyCollectionEncountered"));
		}

		#endregion

		#region IEnumerable Members

		public System.Collections.IEnumerator GetEnumerator()
		{
            // This enumerates the static array directly, in declaration order, and matches the
            // indexer and CopyTo.
            return Styles.GetEnumerator();
		}

		#endregion
	}
}
