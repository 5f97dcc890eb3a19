using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win;
namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents a series of settings that can applied to a <see cref="FarPoint.Win.Spread.SheetView"/>.
	/// </summary>
	[Serializable]
	[FpDescription("SheetView.ActiveSkin")]
	[TypeConverter(typeof(SheetSkinConverter))]
	public class SheetSkin : ISerializeSupport, ISerializable
	{
		internal bool IsApplying;
		private string _skinName;
		private Color _backColor;
		private Color _cellBackColor;
		private Color _cellForeColor;
		private GridLines _gridLines;
		private Color _gridLineColor;
		private Color _headerBackColor;
		private Color _footerBackColor;
		private Color _headerForeColor;
		private Color _footerForeColor;
		private AutoFilterMode _autoFilterMode;
		private bool _flatColumnHeader;
		private Color _selectionBackColor;
		private Color _selectionForeColor;
		private bool _flatColumnFooter;
		private bool _flatRowHeader;
		private bool _headerFontBold;
		private bool _footerFontBold;
		private Color _evenRowStripes;
		private Color _oddRowStripes;
		private bool _columnHeaderVisible;
		private bool _columnFooterVisible;
		private bool _rowHeaderVisible;
		private string _columnHeaderParent;
		private string _columnFooterParent;
		private string _rowHeaderParent;
		private string _dataAreaParent;
		//Note that 2 is the latest version of this format - should be incremented each time a new property is added.
		private const int _saveVersion = 2;
		private string _columnFooterSheetCornerParent;
		//Defaults are the theme parent style name.
		private Color _filterBarBackColor = DefaultStyleCollection.SkinFilterBarStyle.BackColor;
		private Color _filterBarForeColor = DefaultStyleCollection.SkinFilterBarStyle.ForeColor;
		private Color _filterBarHeaderBackColor = DefaultStyleCollection.SkinFilterBarHeaderStyle.BackColor;
		private Color _filterBarHeaderForeColor = DefaultStyleCollection.SkinFilterBarHeaderStyle.ForeColor;
		private string _filterBarHeaderParent = DefaultStyleCollection.SkinFilterBarHeaderStyle.Name;
		private string _filterBarParentName = DefaultStyleCollection.SkinFilterBarStyle.Name;
		/// <summary>
		/// This constructor sets only the field initializers. Everything else stays at its type
		/// default: null names, Color.Empty, false and the first enum values.
		/// </summary>
		internal SheetSkin()
		{}
		/// <summary>
		/// Initializes a new instance of the source stylesheet.
		/// </summary>
		/// <param name="source">Source skin to initialize new instance from.</param>
		public SheetSkin(SheetSkin source)
		{
			// A null source copies DefaultSkins.Default instead of throwing.
			if (source != null)
			{
				_skinName				= source._skinName;
				_backColor				= source._backColor;
				_cellBackColor			= source._cellBackColor;
				_cellForeColor			= source._cellForeColor;
				_gridLines				= source._gridLines;
				_gridLineColor			= source._gridLineColor;
				_headerBackColor		= source._headerBackColor;
				_footerBackColor		= source._footerBackColor;
				_headerForeColor		= source._headerForeColor;
				_footerForeColor		= source._footerForeColor;
				_selectionBackColor		= source._selectionBackColor;
				_selectionForeColor		= source._selectionForeColor;
				_evenRowStripes			= source._evenRowStripes;
				_oddRowStripes			= source._oddRowStripes;

				_flatColumnHeader		= source._flatColumnHeader;
				_flatColumnFooter		= source._flatColumnFooter;
				_flatRowHeader			= source._flatRowHeader;
				_headerFontBold			= source._headerFontBold;
				_footerFontBold			= source._footerFontBold;
				_columnHeaderVisible	= source._columnHeaderVisible;
				_columnFooterVisible	= source._columnFooterVisible;
				_rowHeaderVisible		= source._rowHeaderVisible;
				_columnHeaderParent		= source._columnHeaderParent;
				_columnFooterParent			= source._columnFooterParent;
				_rowHeaderParent		= source._rowHeaderParent;
				_dataAreaParent			= source._dataAreaParent;
				_columnFooterSheetCornerParent	= source._columnFooterSheetCornerParent;

				//Filter bar
				_filterBarBackColor = source._filterBarBackColor;
				_filterBarForeColor = source._filterBarForeColor;
				_filterBarHeaderForeColor = source._filterBarHeaderForeColor;
				_filterBarHeaderBackColor = source._filterBarHeaderBackColor;
				_autoFilterMode = source._autoFilterMode;
				_filterBarHeaderParent = source._filterBarHeaderParent;
				_filterBarParentName = source._filterBarParentName;
			}

			else
			{
				_skinName				= DefaultSkins.Default._skinName;
				_backColor				= DefaultSkins.Default._backColor;
				_cellBackColor			= DefaultSkins.Default._cellBackColor;
				_cellForeColor			= DefaultSkins.Default._cellForeColor;
				_gridLines				= DefaultSkins.Default._gridLines;
				_gridLineColor			= DefaultSkins.Default._gridLineColor;
				_headerBackColor		= DefaultSkins.Default._headerBackColor;
				_footerBackColor		= DefaultSkins.Default._footerBackColor;
				_headerForeColor		= DefaultSkins.Default._headerForeColor;
				_footerForeColor		= DefaultSkins.Default._footerForeColor;
				_selectionBackColor		= DefaultSkins.Default._selectionBackColor;
				_selectionForeColor		= DefaultSkins.Default._selectionForeColor;
				_evenRowStripes			= DefaultSkins.Default._evenRowStripes;
				_oddRowStripes			= DefaultSkins.Default._oddRowStripes;
				_flatColumnHeader		= DefaultSkins.Default._flatColumnHeader;
				_flatColumnFooter		= DefaultSkins.Default._flatColumnFooter;
				_flatRowHeader			= DefaultSkins.Default._flatRowHeader;
				_headerFontBold			= DefaultSkins.Default._headerFontBold;
				_footerFontBold			= DefaultSkins.Default._footerFontBold;
				_columnHeaderVisible	= DefaultSkins.Default._columnHeaderVisible;
				_columnFooterVisible	= DefaultSkins.Default._columnFooterVisible;
				_rowHeaderVisible		= DefaultSkins.Default._rowHeaderVisible;
				_columnHeaderParent		= DefaultSkins.Default._columnHeaderParent;
				_columnFooterParent			= DefaultSkins.Default._columnFooterParent;
				_rowHeaderParent		= DefaultSkins.Default._rowHeaderParent;
				_dataAreaParent			= DefaultSkins.Default._dataAreaParent;
				_columnFooterSheetCornerParent	= DefaultSkins.Default._columnFooterSheetCornerParent;

				//Filter bar
				_filterBarBackColor = DefaultSkins.Default._filterBarBackColor;
				_filterBarForeColor = DefaultSkins.Default._filterBarForeColor;
				_filterBarHeaderForeColor = DefaultSkins.Default._filterBarHeaderForeColor;
				_filterBarHeaderBackColor = DefaultSkins.Default._filterBarHeaderBackColor;
				_autoFilterMode = DefaultSkins.Default._autoFilterMode;
				_filterBarHeaderParent = DefaultSkins.Default._filterBarHeaderParent;
				_filterBarParentName = DefaultSkins.Default._filterBarParentName;
			}
		}

		/// <summary>
		/// Creates a new skin with settings from the active sheetview of the specified spread control.
		/// </summary>
		/// <param name="spread">RalraNo control to base the new skin on.</param>
		public SheetSkin(RalraNo spread) : this(spread.ActiveSheet)
		{
		}

		/// <summary>
		/// The footer colours are Empty, and the footer flags and footer visibility are false. The
		/// filter bar settings come from the longer overload's defaults.
		/// </summary>
		public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, Color gridLineColor, GridLines gridLines, 
			Color headerBackColor, Color headerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, 
			bool flatColumnHeader, bool flatRowHeader, bool headerFontBold, bool showColumnHeader, bool showRowHeader):this(name, backColor, cellBackColor, cellForeColor, 
			gridLineColor, gridLines, headerBackColor, Color.Empty, headerForeColor, Color.Empty, selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, 
			flatColumnHeader, false, flatRowHeader, headerFontBold, false, showColumnHeader, false, showRowHeader) 
		{
		}

		/// <summary>
		/// Creates a new skin with the specified settings.
		/// </summary>
		/// <param name="name">Specifies the name of the skin.</param>
		/// <param name="backColor">Specifies the gray region background color properties of the SheetView.</param>
		/// <param name="cellBackColor">Specifies the background color that SheetViews enclosed filled data area uses.</param>
		/// <param name="cellForeColor">Specifies the foreground color that SheetViews enclosed data area uses.</param>
		/// <param name="gridLineColor">Specifies the color to use for both the horizontal and vertical grid lines of the enclosing SheetView.</param>
		/// <param name="gridLines">Specifies whether or not horizontal and vertical grid lines are displayed on the enclosing SheetView.</param>
		/// <param name="headerBackColor">Specifies the color used to fill the headers and corner of the enclosing SheetView.</param>
		/// <param name="footerBackColor">Specifies the color used to fill the footers of the enclosing SheetView.</param>
		/// <param name="headerForeColor">Specifies the color that header foreground text should be rendered in.</param>
		/// <param name="footerForeColor">Specifies the color that footer foreground text should be rendered in.</param>
		/// <param name="selectionBackColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="selectionForeColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="evenRowBackColor">Specifies the background color used for even numbered rows in the enclosing SheetView.</param>
		/// <param name="oddRowBackColor">Specifies the background color used for odd numbered rows in the enclosing SheetView.</param>
		/// <param name="flatColumnHeader">Specifies that columns should be rendered flat for the enclosing SheetView.</param>
		/// <param name="flatColumnFooter">Specifies that a flat style should be applied to the column footers and associated elements.</param>
		/// <param name="flatRowHeader">Specifies that the row headers should be rendered as flat background elements.</param>
		/// <param name="headerFontBold">Specifies that the header text should be rendered in a bold font.</param>
		/// <param name="footerFontBold">Specifies that the footer text should be rendered in a bold font.</param>
		/// <param name="showColumnHeader">Determines whether or not the columnheader will be shown on the enclosing SheetView.</param>
		/// <param name="showColumnFooter">Determines whether or not the columnfooter will be shown on the enclosing SheetView.</param>
		/// <param name="showRowHeader">Determines whether or not the rowheader will be shown on the encolsing SheetView.</param>
		[FpDescription("SheetSkin")]
		public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, Color gridLineColor, GridLines gridLines, 
			Color headerBackColor, Color footerBackColor, Color headerForeColor, Color footerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, bool headerFontBold, bool footerFontBold, bool showColumnHeader, bool showColumnFooter, bool showRowHeader)
		{
			// The filter bar header and filter bar back colours follow headerBackColor, and the
			// header fore colour follows headerForeColor. The filter bar fore colour is Empty and
			// the mode is FilterGadget.
			SetPropertiesFromParameters(name, backColor, cellBackColor, cellForeColor, gridLineColor, gridLines, headerBackColor, footerBackColor,
				headerForeColor, footerForeColor, selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, flatColumnHeader,
				flatColumnFooter, flatRowHeader, headerFontBold, footerFontBold, showColumnHeader, showColumnFooter, showRowHeader, "HeaderDefault",
				"HeaderDefault", "HeaderDefault", "DataAreaDefault", "HeaderDefault",
				"FilterBarDefault", "RowHeaderDefault", headerBackColor, headerForeColor, headerBackColor, Color.Empty, AutoFilterMode.FilterGadget); 
		}

		/// <summary>
		/// Creates a new skin with the specified settings.
		/// </summary>
		/// <param name="name">Specifies the name of the skin.</param>
		/// <param name="backColor">Specifies the gray region background color properties of the SheetView.</param>
		/// <param name="cellBackColor">Specifies the background color that SheetViews enclosed filled data area uses.</param>
		/// <param name="cellForeColor">Specifies the foreground color that SheetViews enclosed data area uses.</param>
		/// <param name="gridLineColor">Specifies the color to use for both the horizontal and vertical grid lines of the enclosing SheetView.</param>
		/// <param name="gridLines">Specifies whether or not horizontal and vertical grid lines are displayed on the enclosing SheetView.</param>
		/// <param name="headerBackColor">Specifies the color used to fill the headers and corner of the enclosing SheetView.</param>
		/// <param name="headerForeColor">Specifies the color that header foreground text should be rendered in.</param>
		/// <param name="selectionBackColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="selectionForeColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="evenRowBackColor">Specifies the background color used for even numbered rows in the enclosing SheetView.</param>
		/// <param name="oddRowBackColor">Specifies the background color used for odd numbered rows in the enclosing SheetView.</param>
		/// <param name="flatColumnHeader">Specifies that columns should be rendered flat for the enclosing SheetView.</param>
		/// <param name="flatRowHeader">Specifies that the row headers should be rendered as flat background elements.</param>
		/// <param name="headerFontBold">Specifies that the header text should be rendered in a bold font.</param>
		/// <param name="showColumnHeader">Determines whether or not the columnheader will be shown on the enclosing SheetView.</param>
		/// <param name="showRowHeader">Determines whether or not the rowheader will be shown on the encolsing SheetView.</param>
		/// <param name="columnHeaderParent">Specifies the NamedStyle name to use as the base style for the column headers portion of the enclosing SheetView.</param>
		/// <param name="rowHeaderParent">Specifies the NamedStyle name to use as the base style for the row headers portion of the enclosing SheetView.</param>
		/// <param name="dataAreaParent">Specifies the NamedStyle name to use as the base style for the grid cells portion of the enclosing SheetView.</param>
		/// <param name="cornerParent">Specifies the NamedStyle name to use as the base style for the sheet corner of the enclosing SheetView.</param>
		[Description("Creates a new skin with the specified settings.")]
		public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, Color gridLineColor, GridLines gridLines, 
			Color headerBackColor, Color headerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, 
			bool flatColumnHeader, bool flatRowHeader, bool headerFontBold, bool showColumnHeader, bool showRowHeader, string columnHeaderParent, string rowHeaderParent, 
			string dataAreaParent, string cornerParent) : 
			this(name, backColor, cellBackColor, cellForeColor, gridLineColor, gridLines, headerBackColor, headerForeColor,
			selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, flatColumnHeader, flatRowHeader, headerFontBold, 
			showColumnHeader, showRowHeader, columnHeaderParent, rowHeaderParent, dataAreaParent, cornerParent, 
			"FilterBarDefault", "RowHeaderDefault", Color.Empty, Color.Empty, Color.Empty, Color.Empty, AutoFilterMode.FilterGadget)
		{
		}

		/// <summary>
		/// Creates a new skin with the specified settings.
		/// </summary>
		/// <param name="name">Specifies the name of the skin.</param>
		/// <param name="backColor">Specifies the gray region background color properties of the SheetView.</param>
		/// <param name="cellBackColor">Specifies the background color that SheetViews enclosed filled data area uses.</param>
		/// <param name="cellForeColor">Specifies the foreground color that SheetViews enclosed data area uses.</param>
		/// <param name="gridLineColor">Specifies the color to use for both the horizontal and vertical grid lines of the enclosing SheetView.</param>
		/// <param name="gridLines">Specifies whether or not horizontal and vertical grid lines are displayed on the enclosing SheetView.</param>
		/// <param name="headerBackColor">Specifies the color used to fill the headers and corner of the enclosing SheetView.</param>
		/// <param name="headerForeColor">Specifies the color that header foreground text should be rendered in.</param>
		/// <param name="selectionBackColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="selectionForeColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="evenRowBackColor">Specifies the background color used for even numbered rows in the enclosing SheetView.</param>
		/// <param name="oddRowBackColor">Specifies the background color used for odd numbered rows in the enclosing SheetView.</param>
		/// <param name="flatColumnHeader">Specifies that columns should be rendered flat for the enclosing SheetView.</param>
		/// <param name="flatRowHeader">Specifies that the row headers should be rendered as flat background elements.</param>
		/// <param name="headerFontBold">Specifies that the header text should be rendered in a bold font.</param>
		/// <param name="showColumnHeader">Determines whether or not the columnheader will be shown on the enclosing SheetView.</param>
		/// <param name="showRowHeader">Determines whether or not the rowheader will be shown on the encolsing SheetView.</param>
		/// <param name="columnHeaderParent">Specifies the NamedStyle name to use as the base style for the column headers portion of the enclosing SheetView.</param>
		/// <param name="rowHeaderParent">Specifies the NamedStyle name to use as the base style for the row headers portion of the enclosing SheetView.</param>
		/// <param name="dataAreaParent">Specifies the NamedStyle name to use as the base style for the grid cells portion of the enclosing SheetView.</param>
		/// <param name="cornerParent">Specifies the NamedStyle name to use as the base style for the sheet corner of the enclosing SheetView.</param>
		/// <param name="filterBarParent">The name of the NamedStyle that the filter bar is inherited from.</param>
		/// <param name="filterBarHeaderParent">The name of the NamedStyle that the filter bar header is inherited from.</param>
		/// <param name="filterBarBackColor">The background color of the filter bar.</param>
		/// <param name="filterBarForeColor">The foreground color of the filter bar.</param>
		/// <param name="filterBarHeaderBackColor">The background color of the filter bar header.</param>
		/// <param name="filterBarHeaderForeColor">The foreground color of the filter bar header.</param>
		/// <param name="autoFilterMode">The <see cref="AutoFilterMode"/> the spread sheet will beset to.</param>
		public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, Color gridLineColor, GridLines gridLines, 
			Color headerBackColor, Color headerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, 
			bool flatColumnHeader, bool flatRowHeader, bool headerFontBold, bool showColumnHeader, bool showRowHeader, string columnHeaderParent, string rowHeaderParent, 
			string dataAreaParent, string cornerParent, string filterBarParent, string filterBarHeaderParent, Color filterBarBackColor, Color filterBarForeColor, 
			Color filterBarHeaderBackColor, Color filterBarHeaderForeColor, AutoFilterMode autoFilterMode) : 
			this(name, backColor, cellBackColor, cellForeColor, gridLineColor, gridLines, headerBackColor, Color.Empty, headerForeColor,
			Color.Empty, selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, flatColumnHeader, false, flatRowHeader, headerFontBold, 
			false, showColumnHeader, false, showRowHeader, columnHeaderParent, string.Empty, rowHeaderParent, dataAreaParent, cornerParent, filterBarParent, 
			filterBarHeaderParent, filterBarBackColor, filterBarForeColor, filterBarHeaderBackColor, filterBarHeaderForeColor, autoFilterMode)
		{
		}

		/// <summary>
		/// Creates a new skin with the specified settings.
		/// </summary>
		/// <param name="name">Specifies the name of the skin.</param>
		/// <param name="backColor">Specifies the gray region background color properties of the SheetView.</param>
		/// <param name="cellBackColor">Specifies the background color that SheetViews enclosed filled data area uses.</param>
		/// <param name="cellForeColor">Specifies the foreground color that SheetViews enclosed data area uses.</param>
		/// <param name="gridLineColor">Specifies the color to use for both the horizontal and vertical grid lines of the enclosing SheetView.</param>
		/// <param name="gridLines">Specifies whether or not horizontal and vertical grid lines are displayed on the enclosing SheetView.</param>
		/// <param name="headerBackColor">Specifies the color used to fill the headers and corner of the enclosing SheetView.</param>
		/// <param name="footerBackColor">Specifies the color used to fill the footers of the enclosing SheetView.</param>
		/// <param name="headerForeColor">Specifies the color that header foreground text should be rendered in.</param>
		/// <param name="footerForeColor">Specifies the color that footer foreground text should be rendered in.</param>
		/// <param name="selectionBackColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="selectionForeColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="evenRowBackColor">Specifies the background color used for even numbered rows in the enclosing SheetView.</param>
		/// <param name="oddRowBackColor">Specifies the background color used for odd numbered rows in the enclosing SheetView.</param>
		/// <param name="flatColumnHeader">Specifies that columns should be rendered flat for the enclosing SheetView.</param>
		/// <param name="flatColumnFooter">Specifies that a flat style should be applied to the column footers and associated elements.</param>
		/// <param name="flatRowHeader">Specifies that the row headers should be rendered as flat background elements.</param>
		/// <param name="headerFontBold">Specifies that the header text should be rendered in a bold font.</param>
		/// <param name="footerFontBold">Specifies that the footer text should be rendered in a bold font.</param>
		/// <param name="showColumnHeader">Determines whether or not the columnheader will be shown on the enclosing SheetView.</param>
		/// <param name="showColumnFooter">Determines whether or not the columnfooter will be shown on the enclosing SheetView.</param>
		/// <param name="showRowHeader">Determines whether or not the rowheader will be shown on the encolsing SheetView.</param>
		/// <param name="columnHeaderParent">Specifies the NamedStyle name to use as the base style for the column headers portion of the enclosing SheetView.</param>
		/// <param name="columnFooterParent">Specifies the NamedStyle name to use as the base style for the column footers portion of the enclosing SheetView.</param>
		/// <param name="rowHeaderParent">Specifies the NamedStyle name to use as the base style for the row headers portion of the enclosing SheetView.</param>
		/// <param name="dataAreaParent">Specifies the NamedStyle name to use as the base style for the grid cells portion of the enclosing SheetView.</param>
		/// <param name="cornerParent">Specifies the NamedStyle name to use as the base style for the sheet corner of the enclosing SheetView.</param>
		[FpDescription("SheetSkin")]
		public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, Color gridLineColor, GridLines gridLines, 
			Color headerBackColor, Color footerBackColor, Color headerForeColor, Color footerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, bool headerFontBold, bool footerFontBold, bool showColumnHeader, bool showColumnFooter, bool showRowHeader, 
			string columnHeaderParent, string columnFooterParent, string rowHeaderParent, string dataAreaParent, string cornerParent)
		{
			// The filter bar parents come from the default style collection's first filter result
			// styles. The colours are Empty, so Apply leaves visual styles on Auto for them.
			SetPropertiesFromParameters(name, backColor, cellBackColor, cellForeColor, gridLineColor, gridLines, headerBackColor, footerBackColor, 
				headerForeColor, footerForeColor, selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, flatColumnHeader,
				flatColumnFooter, flatRowHeader, headerFontBold, footerFontBold, showColumnHeader, showColumnFooter, showRowHeader,
				columnHeaderParent, columnFooterParent, rowHeaderParent, dataAreaParent, cornerParent,
                DefaultStyleCollection.SkinFilterBarStyle.Name, DefaultStyleCollection.SkinFilterBarHeaderStyle.Name, Color.Empty, Color.Empty, Color.Empty, Color.Empty,
				AutoFilterMode.FilterGadget);
		}

		/// <summary>
		/// Creates a new skin with the specified settings.
		/// </summary>
		/// <param name="name">Specifies the name of the skin.</param>
		/// <param name="backColor">Specifies the gray region background color properties of the SheetView.</param>
		/// <param name="cellBackColor">Specifies the background color that SheetViews enclosed filled data area uses.</param>
		/// <param name="cellForeColor">Specifies the foreground color that SheetViews enclosed data area uses.</param>
		/// <param name="gridLineColor">Specifies the color to use for both the horizontal and vertical grid lines of the enclosing SheetView.</param>
		/// <param name="gridLines">Specifies whether or not horizontal and vertical grid lines are displayed on the enclosing SheetView.</param>
		/// <param name="headerBackColor">Specifies the color used to fill the headers and corner of the enclosing SheetView.</param>
		/// <param name="footerBackColor">Specifies the color used to fill the footers of the enclosing SheetView.</param>
		/// <param name="headerForeColor">Specifies the color that header foreground text should be rendered in.</param>
		/// <param name="footerForeColor">Specifies the color that footer foreground text should be rendered in.</param>
		/// <param name="selectionBackColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="selectionForeColor">Specifies the color used to indicate the current cell's seletion state in the enclosing SheetView.</param>
		/// <param name="evenRowBackColor">Specifies the background color used for even numbered rows in the enclosing SheetView.</param>
		/// <param name="oddRowBackColor">Specifies the background color used for odd numbered rows in the enclosing SheetView.</param>
		/// <param name="flatColumnHeader">Specifies that columns should be rendered flat for the enclosing SheetView.</param>
		/// <param name="flatColumnFooter">Specifies that a flat style should be applied to the column footers and associated elements.</param>
		/// <param name="flatRowHeader">Specifies that the row headers should be rendered as flat background elements.</param>
		/// <param name="headerFontBold">Specifies that the header text should be rendered in a bold font.</param>
		/// <param name="footerFontBold">Specifies that the footer text should be rendered in a bold font.</param>
		/// <param name="showColumnHeader">Determines whether or not the columnheader will be shown on the enclosing SheetView.</param>
		/// <param name="showColumnFooter">Determines whether or not the columnfooter will be shown on the enclosing SheetView.</param>
		/// <param name="showRowHeader">Determines whether or not the rowheader will be shown on the encolsing SheetView.</param>
		/// <param name="columnHeaderParent">Specifies the NamedStyle name to use as the base style for the column headers portion of the enclosing SheetView.</param>
		/// <param name="columnFooterParent">Specifies the NamedStyle name to use as the base style for the column footers portion of the enclosing SheetView.</param>
		/// <param name="rowHeaderParent">Specifies the NamedStyle name to use as the base style for the row headers portion of the enclosing SheetView.</param>
		/// <param name="dataAreaParent">Specifies the NamedStyle name to use as the base style for the grid cells portion of the enclosing SheetView.</param>
		/// <param name="cornerParent">Specifies the NamedStyle name to use as the base style for the sheet corner of the enclosing SheetView.</param>
		/// <param name="filterBarParent">The name of the NamedStyle that the filter bar is inherited from.</param>
		/// <param name="filterBarHeaderParent">The name of the NamedStyle that the filter bar header is inherited from.</param>
		/// <param name="filterBarBackColor">The background color of the filter bar.</param>
		/// <param name="filterBarForeColor">The foreground color of the filter bar.</param>
		/// <param name="filterBarHeaderBackColor">The background color of the filter bar header.</param>
		/// <param name="filterBarHeaderForeColor">The foreground color of the filter bar header.</param>
		/// <param name="autoFilterMode">The <see cref="AutoFilterMode"/> the spread sheet will beset to.</param>
		[Description("Creates a new skin with the specified settings.")]
		public SheetSkin(string name, Color backColor, Color cellBackColor, Color cellForeColor, Color gridLineColor, GridLines gridLines, 
			Color headerBackColor, Color footerBackColor, Color headerForeColor, Color footerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, bool headerFontBold, bool footerFontBold, bool showColumnHeader, bool showColumnFooter, bool showRowHeader, 
			string columnHeaderParent, string columnFooterParent, string rowHeaderParent, string dataAreaParent, string cornerParent, string filterBarParent, string filterBarHeaderParent,
			Color filterBarBackColor, Color filterBarForeColor, Color filterBarHeaderBackColor, Color filterBarHeaderForeColor, AutoFilterMode autoFilterMode)
		{
			SetPropertiesFromParameters(name, backColor, cellBackColor, cellForeColor, gridLineColor, gridLines, headerBackColor, footerBackColor,
				headerForeColor, footerForeColor, selectionBackColor, selectionForeColor, evenRowBackColor, oddRowBackColor, flatColumnHeader,
				flatColumnFooter, flatRowHeader, headerFontBold, footerFontBold, showColumnHeader, showColumnFooter, showRowHeader,
				columnHeaderParent, columnFooterParent, rowHeaderParent, dataAreaParent, cornerParent, 
				filterBarParent, filterBarHeaderParent, filterBarBackColor, filterBarForeColor, filterBarHeaderBackColor, filterBarHeaderForeColor,
				autoFilterMode);
		}

		private void SetPropertiesFromParameters(string name, Color backColor, Color cellBackColor, Color cellForeColor, Color gridLineColor, GridLines gridLines, 
			Color headerBackColor, Color footerBackColor, Color headerForeColor, Color footerForeColor, Color selectionBackColor, Color selectionForeColor, Color evenRowBackColor, Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, bool headerFontBold, bool footerFontBold, bool showColumnHeader, bool showColumnFooter, bool showRowHeader, 
			string columnHeaderParent, string columnFooterParent, string rowHeaderParent, string dataAreaParent, string cornerParent,
			string filterBarParent, string filterBarHeaderParent, Color filterBarBackColor, Color filterBarForeColor, Color filterBarHeaderBackColor, Color filterBarHeaderForeColor,
			AutoFilterMode autoFilterMode)
		{
			_skinName = name;
			_backColor = backColor;
			_cellBackColor = cellBackColor;
			_cellForeColor = cellForeColor;
			_gridLines = gridLines;
			_gridLineColor = gridLineColor;
			_headerBackColor = headerBackColor;
			_headerForeColor = headerForeColor;
			_flatColumnHeader = flatColumnHeader;
			_footerBackColor = footerBackColor;
			_footerForeColor = footerForeColor;
			_flatColumnFooter = flatColumnFooter;
			_flatRowHeader = flatRowHeader;
			_headerFontBold = headerFontBold;
			_footerFontBold = footerFontBold;
			_selectionBackColor = selectionBackColor;
			_selectionForeColor = selectionForeColor;
			_evenRowStripes = evenRowBackColor;
			_oddRowStripes = oddRowBackColor;
			_columnHeaderVisible = showColumnHeader;
			_columnFooterVisible = showColumnFooter;
			_rowHeaderVisible = showRowHeader;
			_columnHeaderParent = columnHeaderParent;
			_columnFooterParent = columnFooterParent;
			_rowHeaderParent = rowHeaderParent;
			_dataAreaParent = dataAreaParent;
			_columnFooterSheetCornerParent = cornerParent;

			//Filter bar
			_filterBarBackColor = filterBarBackColor;
			_filterBarForeColor = filterBarForeColor;
			_filterBarHeaderForeColor = filterBarHeaderForeColor;
			_filterBarHeaderBackColor = filterBarHeaderBackColor;
			_autoFilterMode = autoFilterMode;
			_filterBarHeaderParent = filterBarHeaderParent;
			_filterBarParentName = filterBarParent;
		}

		/// <summary>
		/// Creates a new skin that contains settings from the passed in View.
		/// </summary>
		/// <param name="sheetView">SheetView to initialize properties from.</param>
		public SheetSkin(SheetView sheetView)
		{
			// A null sheet is replaced by a fresh sheet with no data model and empty named styles.
			// The skin then captures that new sheet's default look.
			if(sheetView == null) sheetView = new SheetView(null, new NamedStyleCollection());

			_backColor = sheetView.GrayAreaBackColor;
			
			// Both is reported only when neither line type is None. When exactly one is present,
			// that single direction is reported. When both are None, the result is None.
			if(sheetView.HorizontalGridLine.Type != GridLineType.None && sheetView.VerticalGridLine.Type != GridLineType.None)
				_gridLines = GridLines.Both;
			else if(sheetView.VerticalGridLine.Type != GridLineType.None)
				_gridLines = GridLines.Vertical;
			else if(sheetView.HorizontalGridLine.Type != GridLineType.None)
				_gridLines = GridLines.Horizontal;
			else
				_gridLines = GridLines.None;
			
			// The colour comes from the horizontal grid line only. A differing vertical colour is
			// not captured, and Apply later uses this one colour for every line.
			_gridLineColor = sheetView.HorizontalGridLine.Color;

			// A null font leaves the bold flag at its default of false.
			if(sheetView.ColumnHeader.DefaultStyleRaw.Font != null)
				_headerFontBold = sheetView.ColumnHeader.DefaultStyleRaw.Font.Bold;
			
			if(sheetView.ColumnFooter.DefaultStyleRaw.Font != null)
				_footerFontBold = sheetView.ColumnFooter.DefaultStyleRaw.Font.Bold;

			// The flat flags are read back from the corner borders. The column-footer corner's
			// border sets FlatColumnFooter.
			if (sheetView.ColumnFooterSheetCornerStyleInternal.Border == null)
				_flatColumnFooter = false;
			else if (sheetView.ColumnFooterSheetCornerStyleInternal.Border is LineBorder)
			{
				LineBorder lB  = (LineBorder)sheetView.ColumnFooterSheetCornerStyleInternal.Border;
				if(lB.Left && lB.Bottom)
					_flatColumnFooter = true;
				else if(lB.Left)
					_flatColumnFooter = true;
			}

			// A Left edge on the sheet corner's LineBorder sets FlatColumnHeader, and a Bottom
			// edge sets FlatRowHeader. Both edges set both flags. Any other border type leaves
			// both flags false.
			if (sheetView.SheetCornerStyle.Border == null)
				_flatColumnHeader = _flatRowHeader = false;
			else if (sheetView.SheetCornerStyle.Border is LineBorder)
			{
				LineBorder lB  = (LineBorder)sheetView.SheetCornerStyle.Border;
				if(lB.Left && lB.Bottom)
					_flatColumnHeader = _flatRowHeader = true;
				else if(lB.Left)
					_flatColumnHeader = true;
				else if(lB.Bottom)
					_flatRowHeader = true;
			}
		
			_headerBackColor = sheetView.ColumnHeader.DefaultStyleRaw.BackColor;
			_headerForeColor = sheetView.ColumnHeader.DefaultStyleRaw.ForeColor;
			_footerBackColor = sheetView.ColumnFooter.DefaultStyleRaw.BackColor;
			_footerForeColor = sheetView.ColumnFooter.DefaultStyleRaw.ForeColor;
			_columnFooterVisible = sheetView.ColumnFooterVisible;

			_selectionBackColor = sheetView.SelectionBackColor;
			_selectionForeColor = sheetView.SelectionForeColor;
			
			//set the DefaultStyle properties for the CellArea.
			_cellBackColor = sheetView.DefaultStyle.BackColor;
			_cellForeColor = sheetView.DefaultStyle.ForeColor;
			
			// Index 0 is stored as the even-row colour and index 1 as the odd-row colour, which
			// matches the order Apply writes them back.
			_evenRowStripes = sheetView.AlternatingRows[0].BackColor;
			_oddRowStripes = sheetView.AlternatingRows[1].BackColor;
			_columnHeaderVisible = sheetView.ColumnHeaderVisible;
			_rowHeaderVisible = sheetView.RowHeaderVisible;
			_columnHeaderParent = sheetView.ColumnHeaderDefault.Parent;
			_columnFooterParent = sheetView.ColumnFooterDefault.Parent;
			_rowHeaderParent = sheetView.RowHeaderDefault.Parent;
			_dataAreaParent = sheetView.DefaultStyle.Parent;
			_columnFooterSheetCornerParent = sheetView.SheetCornerStyle.Parent;
			_columnFooterParent = sheetView.ColumnFooterDefault.Parent;

			//Filter Bar
			_autoFilterMode = sheetView.AutoFilterMode;
			// When the filter bar has no default style, the filter bar colours and parent keep
			// their field-initializer defaults.
			if (sheetView.FilterBar.DefaultStyle != null)
			{
				_filterBarBackColor = sheetView.FilterBar.DefaultStyle.BackColor;
				_filterBarForeColor = sheetView.FilterBar.DefaultStyle.ForeColor;
				_filterBarParentName = sheetView.FilterBar.DefaultStyle.Parent;
			}
			_filterBarHeaderBackColor = sheetView.FilterBarHeaderStyle.BackColor;
			_filterBarHeaderForeColor = sheetView.FilterBarHeaderStyle.ForeColor;
			_filterBarHeaderParent = sheetView.FilterBarHeaderStyle.Parent;
		}
		/// <summary>
		/// Initialies a new instance of the stylesheet from the specified serialization information.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected SheetSkin(SerializationInfo info, StreamingContext context)
		{
			//Read the stored version
			int saveVersion = info.GetInt32("SheetSkin_saveVersion");
			_skinName = info.GetString("name");
			_backColor = (Color)info.GetValue("backColor", typeof(Color));
			_cellBackColor = (Color)info.GetValue("cellBackColor", typeof(Color));
			_cellForeColor = (Color)info.GetValue("cellForeColor", typeof(Color));
			_gridLines = (GridLines)info.GetValue("gridLines", typeof(GridLines));
			_gridLineColor = (Color)info.GetValue("gridLineColor", typeof(Color));
			_headerBackColor = (Color)info.GetValue("headerBackColor", typeof(Color));
			_headerForeColor = (Color)info.GetValue("headerForeColor", typeof(Color));
			_flatColumnHeader = info.GetBoolean("flatColumnHeader");
			_footerBackColor = (Color)info.GetValue("footerBackColor", typeof(Color));
			_footerForeColor = (Color)info.GetValue("footerForeColor", typeof(Color));
			_flatColumnFooter = info.GetBoolean("flatColumnFooter");
			_footerFontBold = info.GetBoolean("footerFontBold");
			_flatRowHeader = info.GetBoolean("flatRowHeader");
			_headerFontBold = info.GetBoolean("headerFontBold");
			_selectionBackColor = (Color)info.GetValue("selectionBackColor", typeof(Color));
			_selectionForeColor = (Color)info.GetValue("selectionForeColor", typeof(Color));
			_evenRowStripes = (Color)info.GetValue("evenRowBackColor", typeof(Color));
			_oddRowStripes = (Color)info.GetValue("oddRowBackColor", typeof(Color));
			_columnHeaderVisible = info.GetBoolean("showColumnHeader");
			_columnFooterVisible = info.GetBoolean("showColumnFooter");
			_rowHeaderVisible = info.GetBoolean("showRowHeader");
			_columnHeaderParent = info.GetString("columnHeaderParent");
			_columnFooterParent = info.GetString("columnFooterParent");
			_rowHeaderParent = info.GetString("rowHeaderParent");
			_dataAreaParent = info.GetString("dataAreaParent");
			_columnFooterSheetCornerParent = info.GetString("cornerParent");

			// For version 1 data the filter bar colours and parents keep their field-initializer
			// defaults, and AutoFilterMode stays at its enum default.
			if(saveVersion > 1)
			{
				//Filter bar
				_filterBarBackColor = (Color)info.GetValue("filterBarBackColor", typeof(Color));
				_filterBarForeColor = (Color)info.GetValue("filterBarForeColor", typeof(Color));
				_filterBarHeaderForeColor = (Color)info.GetValue("filterBarHeaderForeColor", typeof(Color));
				_filterBarHeaderBackColor = (Color)info.GetValue("filterBarHeaderBackColor", typeof(Color));
				_autoFilterMode = (AutoFilterMode)info.GetValue("autoFilterMode", typeof(AutoFilterMode));
				_filterBarHeaderParent = info.GetString("filterBarHeaderParent");
				_filterBarParentName = info.GetString("filterBarParent");

			}
		}

		/// <summary>
		/// Populates the specified SerializationInfo object with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">Serialization information</param>
		/// <param name="context">Streaming Context</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must stay equal to the ones read in the serialization constructor.
			// Renaming a key breaks existing saved data.
			info.AddValue("SheetSkin_saveVersion", _saveVersion);
			info.AddValue("name", _skinName);
			info.AddValue("backColor", _backColor);
			info.AddValue("cellBackColor", _cellBackColor);
			info.AddValue("cellForeColor", _cellForeColor);
			info.AddValue("gridLines", _gridLines);
			info.AddValue("gridLineColor", _gridLineColor);
			info.AddValue("headerBackColor", _headerBackColor);
			info.AddValue("headerForeColor", _headerForeColor);
			info.AddValue("flatColumnHeader", _flatColumnHeader);
			info.AddValue("footerBackColor", _footerBackColor);
			info.AddValue("footerForeColor", _footerForeColor);
			info.AddValue("flatColumnFooter", _flatColumnFooter);
			info.AddValue("footerFontBold", _footerFontBold);
			info.AddValue("flatRowHeader", _flatRowHeader);
			info.AddValue("headerFontBold", _headerFontBold);
			info.AddValue("selectionBackColor", _selectionBackColor);
			info.AddValue("selectionForeColor", _selectionForeColor);
			info.AddValue("evenRowBackColor", _evenRowStripes);
			info.AddValue("oddRowBackColor", _oddRowStripes);
			info.AddValue("showColumnHeader",_columnHeaderVisible);
			info.AddValue("showColumnFooter", _columnFooterVisible);
			info.AddValue("showRowHeader", _rowHeaderVisible);
			info.AddValue("columnHeaderParent", _columnHeaderParent);
			info.AddValue("columnFooterParent", _columnFooterParent);
			info.AddValue("rowHeaderParent", _rowHeaderParent);
			info.AddValue("dataAreaParent", _dataAreaParent);
			info.AddValue("cornerParent", _columnFooterSheetCornerParent);
			info.AddValue("filterBarBackColor", _filterBarBackColor);
			info.AddValue("filterBarForeColor", _filterBarForeColor);
			info.AddValue("filterBarHeaderBackColor", _filterBarHeaderBackColor);
			info.AddValue("filterBarHeaderForeColor", _filterBarHeaderForeColor);
			info.AddValue("autoFilterMode", _autoFilterMode);
			info.AddValue("filterBarParent", _filterBarParentName);
			info.AddValue("filterBarHeaderParent", _filterBarHeaderParent);
		}

		/// <summary>
		/// Gets the name of the skin.
		/// </summary>
		[FpDescription("SheetSkin.Name")]
		public string Name 
		{
			get { return _skinName; }
		}
		/// <summary>
		/// Gets the background color of the gray area surrounding the SheetView 's data region.
		/// </summary>
		[FpDescription("SheetSkin.BackColor")]
		public Color BackColor 
		{
			get { return _backColor; }
		}
		/// <summary>
		/// Gets the background color that the visible cell region in the enclosing SheetView uses.
		/// </summary>
		[FpDescription("SheetSkin.CellBackColor")]
		public Color CellBackColor 
		{
			get { return _cellBackColor; }
		}
		/// <summary>
		/// Gets the foreground color that the visible cell region in the enclosing SheetView uses.
		/// </summary>
		[FpDescription("SheetSkin.CellForeColor")]
		public Color CellForeColor
		{
			get { return _cellForeColor; }
		}
		/// <summary>
		/// Gets a value enumerating what grid lines should be displayed on the enclosing SheetView
		/// </summary>
		[FpDescription("SheetSkin.GridLines")]
		public GridLines GridLines 
		{
			get { return _gridLines; }
		}
		/// <summary>
		/// Gets the color that the enclosing SheetView uses to render its grid lines (when enabled)
		/// </summary>
		[FpDescription("SheetSkin.GridLineColor")]
		public Color GridLineColor  
		{
			get { return _gridLineColor; }
		}
		/// <summary>
		/// Gets the color that the header regions in the enclosing SheetView are filled.
		/// </summary>
		[FpDescription("SheetSkin.HeaderBackColor")]
		public Color HeaderBackColor  
		{
			get { return _headerBackColor; }
		}
		/// <summary>
		/// Gets the color that headers in the enclosing SheetView are rendered in.
		/// </summary>
		[FpDescription("SheetSkin.HeaderForeColor")]
		public Color HeaderForeColor  
		{
			get { return _headerForeColor; }
		}
		/// <summary>
		/// Gets the back color of the filter bar.
		/// </summary>
		[FpDescription("SheetSkin.FilterBarBackColor")]
		public Color FilterBarBackColor
		{
			get { return _filterBarBackColor; }
		}
		/// <summary>
		/// Gets the fore color of the filter bar.
		/// </summary>
		[FpDescription("SheetSkin.FilterBarForeColor")]
		public Color FilterBarForeColor
		{
			get { return _filterBarForeColor; }
		}

		/// <summary>
		/// Gets the back color of the filter bar header.
		/// </summary>
		[FpDescription("SheetSkin.FilterBarHeaderBackColor")]
		public Color FilterBarHeaderBackColor
		{
			get { return _filterBarHeaderBackColor; }
		}
		/// <summary>
		/// Gets the fore color of the filter bar header.
		/// </summary>
		[FpDescription("SheetSkin.FilterBarHeaderForeColor")]
		public Color FilterBarHeaderForeColor
		{
			get { return _filterBarHeaderForeColor; }
		}

		/// <summary>
		/// Gets the autofilter mode.
		/// </summary>
		[FpDescription("SheetSkin.AutoFilterMode")]
		public AutoFilterMode AutoFilterMode
		{
			get { return _autoFilterMode; }
		}

		/// <summary>
		/// Gets the name of the named style that the Filter Bar is inherited from.
		/// </summary>
		[FpDescription("SheetSkin.FilterBarParent")]
		public string FilterBarParent
		{
			get { return _filterBarParentName; }
		}

		/// <summary>
		/// Gets the name of the named style that the Filter Bar's header is inherited from.
		/// </summary>
		[FpDescription("SheetSkin.FilterBarHeaderParent")]
		public string FilterBarHeaderParent
		{
			get { return _filterBarHeaderParent; }
		}
		///<summary>
		///Gets the color that the footers in the enclosing SheetView are filled.
		///</summary>
		[FpDescription("SheetSkin.FooterBackColor")]
		public Color FooterBackColor  
		{
			get { return _footerBackColor; }
		}
		/// <summary>
		/// Gets the color that footers in the enclosing SheetView are rendered in.
		/// </summary>
		[FpDescription("SheetSkin.FooterForeColor")]
		public Color FooterForeColor  
		{
			get { return _footerForeColor; }
		}
		/// <summary>
		/// Gets a boolean value indicating whether column header cells are displayed in a flat style
		/// </summary>
		[FpDescription("SheetSkin.FlatColumnHeader")]
		public bool FlatColumnHeader  
		{
			get { return _flatColumnHeader; }
		}
		/// <summary>
		/// Gets a boolean value indicating whether column footer cells are displayed in a flat style
		/// </summary>
		[FpDescription("SheetSkin.FlatColumnFooter")]
		public bool FlatColumnFooter  
		{
			get { return _flatColumnFooter; }
		}
		/// <summary>
		/// Gets a boolean value indicating whether row header cells are displayed in a flat style
		/// </summary>
		[FpDescription("SheetSkin.FlatRowHeader")]
		public bool FlatRowHeader  
		{
			get { return _flatRowHeader; }
		}
		/// <summary>
		/// Gets a boolean value indicating whether column header fonts are displayed in bold.
		/// </summary>
		[FpDescription("SheetSkin.HeaderFontBold")]
		public bool HeaderFontBold  
		{
			get { return _headerFontBold; }
		}
		///<summary>
		///Gets a boolean value indicating whether column footer fonts are displayed in bold.
		///</summary>
		[FpDescription("SheetSkin.FooterFontBold")]
		public bool FooterFontBold  
		{
			get { return _footerFontBold; }
		}
		/// <summary>
		/// Gets the color used to indicate a selection with in the enclosing SheetView.
		/// </summary>
		[FpDescription("SheetSkin.SelectionBackColor")]
		public Color SelectionBackColor
		{
			get {  return _selectionBackColor; }
		}
		/// <summary>
		/// Gets the color used to indicate a selection with in the enclosing SheetView.
		/// </summary>
		[FpDescription("SheetSkin.SelectionForeColor")]
		public Color SelectionForeColor
		{
			get {  return _selectionForeColor; }
		}
		/// <summary>
		/// Gets the background color that even rows in the enclosing SheetView will take on.
		/// </summary>
		[FpDescription("SheetSkin.EvenRowBackColor")]
		public Color EvenRowBackColor
		{
			get {  return _evenRowStripes; }
		}
		/// <summary>
		/// Gets the background color that odd rows in the enclosing SheetView will take on.
		/// </summary>
		[FpDescription("SheetSkin.OddRowBackColor")]
		public Color OddRowBackColor
		{
			get {  return _oddRowStripes; }
		}
		/// <summary>
		/// Gets the boolean value that determines whether or not the enclosing SheetView should show its column header.
		/// </summary>
		[FpDescription("SheetSkin.ShowColumnHeader")]
		public bool ShowColumnHeader
		{
			get {  return _columnHeaderVisible; }
		}
		/// <summary>
		/// Gets the boolean value that determines whether or not the enclosing SheetView should show its column footer.
		/// </summary>
		[FpDescription("SheetSkin.ShowColumnFooter")]
		public bool ShowColumnFooter
		{
			get {  return _columnFooterVisible; }
		}
		/// <summary>
		/// Gets the boolean value that determines whether or not the enclosing SheetView should show its row header.
		/// </summary>
		[FpDescription("SheetSkin.ShowRowHeader")]
		public bool ShowRowHeader
		{
			get {  return _rowHeaderVisible; }
		}
		/// <summary>
		/// Gets the style name from which the column header will inherit its default style properties.
		/// </summary>
		[FpDescription("SheetSkin.ColumnHeaderParent")]
		public string ColumnHeaderParent
		{
			get {  return _columnHeaderParent; }
		}
		///<summary>
		///Gets the style name from which the column footer will inherit its default style properties.
		///</summary>
		[FpDescription("SheetSkin.ColumnFooterParent")]
		public string ColumnFooterParent
		{
			get {  return _columnFooterParent; }
		}
		/// <summary>
		/// Gets the style name from which the row header will inherit its default style properties.
		/// </summary>
		[FpDescription("SheetSkin.RowHeaderParent")]
		public string RowHeaderParent
		{
			get {  return _rowHeaderParent; }
		}
		/// <summary>
		/// Get the style name from which the DataArea will inherit its default style properties.
		/// </summary>
		[FpDescription("SheetSkin.DataAreaParent")]
		public string DataAreaParent
		{
			get {  return _dataAreaParent; }
		}
		/// <summary>
		/// Gets the style name from which the Sheet Corner will inherit its style properties.
		/// </summary>
		[FpDescription("SheetSkin.CornerParent")]
		public string CornerParent
		{
			get {  return _columnFooterSheetCornerParent; }
		}

		/// <summary>
		/// Applies the selected skin to the specified spread control's ActiveSheet.
		/// </summary>
		/// <param name="spread"></param>
		[FpDescription("SheetSkin.Apply")]
		public void Apply(RalraNo spread)
		{
			Apply(spread.ActiveSheet);
		}
		/// <summary>
		/// Applies a SheetSkin object to a specified SheetView
		/// </summary>
		/// <param name="sheet"></param>
		[FpDescription("SheetSkin.ApplyToSpecificSheet")]
		public virtual void Apply(SheetView sheet)
		{
			ApplyToSheet(sheet, false);
		}

		/// <summary>
		/// This applies every part of the skin to one sheet and then to its child sheets. The order
		/// is: grid lines, column header, column footer, row header, the two corners, the data
		/// area, the filter bar, and finally the active-skin link.
		/// </summary>
		internal void ApplyToSheet(SheetView sheet, bool ignoreDeferUpdate)
		{
			// Null sheets and chart sheets are left untouched.
			if (sheet == null || sheet.IsChartsheet)
                return;

			// When the caller asks to ignore deferral, or the owning control has its layout
			// deferred, the flatten-mode branches below skip writing the per-column and per-row
			// default properties. The rest of the skin is still applied.
			bool isUndefer = ignoreDeferUpdate || (sheet.RalraNo != null && sheet.RalraNo.LayoutDeferred);
			// In flatten-style mode the header, footer and data-area looks are written into the
			// column and row defaults or the worksheet style format. Outside that mode they
			// replace the sheet's DefaultStyleInternal objects.
			bool bLegReadMode = sheet.Worksheet.WorkbookImpl.IsFlattenStyleMode();
			// When the workbook has the Protect legacy behavior, each style built here copies the
			// Locked value of the style it replaces. This only happens when the new style has not
			// set Locked itself, so the protection state survives a skin change.
			bool bLockPortableStyles = (sheet.Worksheet.WorkbookImpl.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
			// One StyleInfo is reused in turn for each region. Each region re-creates it from that
			// region's parent style name before setting colours, so no value leaks from one region
			// to the next.
			StyleInfo si = new StyleInfo(_columnHeaderParent);
			sheet.GrayAreaBackColor = this.BackColor;

			GridLines gl = this.GridLines;
			#region GridLines

			switch (gl)
			{
				case GridLines.None :
					sheet.HorizontalGridLine = new GridLine(GridLineType.None);
					sheet.VerticalGridLine = new GridLine(GridLineType.None);
					break;
				case GridLines.Horizontal :
					sheet.HorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
					sheet.VerticalGridLine = new GridLine(GridLineType.None);
					break;
				case GridLines.Vertical :
					sheet.HorizontalGridLine = new GridLine(GridLineType.None);
					sheet.VerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
					break;
				case GridLines.Both :
					sheet.HorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
					sheet.VerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
					break;
			}
			#endregion

			#region ColumnHeader GridLines
			if (HeaderFontBold)
            {
				System.Drawing.Font font;
				if (sheet.NamedStyles != null)
				{
                    // The font is composed through the named styles to get the effective inherited
                    // font, not only the locally set one. The bold variant then keeps the family
                    // and size the header would otherwise show.
                    var composedColumnHeaderStyle = sheet.NamedStyles.Compose(sheet.ColumnHeader.DefaultStyleRaw, null);
                    font = composedColumnHeaderStyle.Font;
				}
				else
				{
					font = sheet.ColumnHeader.DefaultStyleRaw.Font;
				}
                // SSExc -> Spread.NET backward compatibility workaround
                if (font == null)
                    font = Control.DefaultFont;
                // OR-ing Bold into the existing style keeps italic, underline and other flags. For
                // example, an Italic font becomes Bold|Italic.
                si.Font = new System.Drawing.Font(font, FontStyle.Bold | font.Style);
			}

			if (FlatColumnHeader)
			{
				sheet.ColumnHeaderHorizontalGridLine = new GridLine(GridLineType.Flat,_gridLineColor);
				sheet.ColumnHeaderVerticalGridLine = new GridLine(GridLineType.Flat,_gridLineColor);
				sheet.SheetCornerVerticalGridLine = new GridLine(GridLineType.Flat,_gridLineColor);
			}
			else		
			{
				sheet.ColumnHeaderHorizontalGridLine = new GridLine(GridLineType.Raised,_gridLineColor);
				sheet.ColumnHeaderVerticalGridLine = new GridLine(GridLineType.Raised,_gridLineColor);
				sheet.SheetCornerVerticalGridLine = new GridLine(GridLineType.Raised,_gridLineColor);
			}

			if (FlatColumnFooter)
			{
				sheet.ColumnFooterHorizontalGridLine = new GridLine(GridLineType.Flat,_gridLineColor);
				sheet.ColumnFooterVerticalGridLine = new GridLine(GridLineType.Flat,_gridLineColor);
				sheet.ColumnFooterSheetCornerVerticalGridLine = new GridLine(GridLineType.Flat,_gridLineColor);
			}
			else		
			{
				sheet.ColumnFooterHorizontalGridLine = new GridLine(GridLineType.Raised,_gridLineColor);
				sheet.ColumnFooterVerticalGridLine = new GridLine(GridLineType.Raised,_gridLineColor);
				sheet.ColumnFooterSheetCornerVerticalGridLine = new GridLine(GridLineType.Raised,_gridLineColor);
			}

			si.BackColor = HeaderBackColor;
			si.ForeColor = HeaderForeColor;

			// An explicit back colour turns visual styles off, because themed drawing would
			// otherwise paint over the colour. Color.Empty leaves Auto so the theme decides.
			if (HeaderBackColor != Color.Empty)
				si.VisualStyles = VisualStyles.Off;
			else
				si.VisualStyles = VisualStyles.Auto;

			if (bLegReadMode)
			{
				// Requires at least one column, so the column-default write has a target. It is
				// also skipped while updates are deferred.
				if (!isUndefer && (sheet.ColumnCount > 0))
				{
                    var changeProps = sheet.ColumnHeader.Columns.Default;
                    changeProps.Font = si.Font;
                    changeProps.BackColor = si.BackColor;
                    changeProps.ForeColor = si.ForeColor;
                    changeProps.VisualStyles = si.VisualStyles;
				}
			}
			else
			{
				// The Locked value is copied only when the new style leaves it unset and the old
				// one had it set. A skin that sets Locked itself always wins.
				if (bLockPortableStyles && !si.IsLockedSet() && sheet.ColumnHeader.DefaultStyleRaw.IsLockedSet())
					si.Locked = sheet.ColumnHeader.DefaultStyleRaw.Locked;

                // Replacing the whole default style drops any header settings the skin does not
                // carry. Only the parent name, colours, font, visual styles and possibly Locked
                // remain.
                sheet.ColumnHeader.DefaultStyleRaw = si;
			}
			#endregion

			// The footer builds its own style from the footer parent and footer colours. It is
			// independent of the header values set above.
			si = new StyleInfo(this.ColumnFooterParent);
			#region ColumnFooter Parts
			if (this.FooterFontBold)
			{
				System.Drawing.Font font;
				if (sheet.NamedStyles != null)
				{
                    var composedColumnFooterStyle = sheet.NamedStyles.Compose(sheet.ColumnFooter.DefaultStyleRaw, null);
                    font = composedColumnFooterStyle.Font;
				}
				else
				{
					font = sheet.ColumnFooter.DefaultStyleRaw.Font;
				}
                // SSExc -> Spread.NET backward compatibility workaround
                if (font == null)
                    font = Control.DefaultFont;
                si.Font = new System.Drawing.Font(font, FontStyle.Bold | font.Style);
			}

			si.BackColor = this.FooterBackColor;
			si.ForeColor = this.FooterForeColor;
			if (FooterBackColor != Color.Empty)
				si.VisualStyles = VisualStyles.Off;
			else
				si.VisualStyles = VisualStyles.Auto;

			if (bLegReadMode)
			{
				if (!isUndefer && (sheet.ColumnCount > 0))
				{
                    var changeProps = sheet.ColumnFooter.Columns.Default;
                    changeProps.Font = si.Font;
                    changeProps.BackColor = si.BackColor;
                    changeProps.ForeColor = si.ForeColor;
                    changeProps.VisualStyles = si.VisualStyles;
				}
			}
			else
			{
				if (bLockPortableStyles && !si.IsLockedSet() && sheet.ColumnFooter.DefaultStyleRaw.IsLockedSet())
					si.Locked = sheet.ColumnFooter.DefaultStyleRaw.Locked;

                sheet.ColumnFooter.DefaultStyleRaw = si;
			}
			#endregion
			// The row header shares the header colours and the HeaderFontBold flag with the column
			// header. Only its parent name and flat flag differ.
			si = new StyleInfo(this.RowHeaderParent);
			#region RowHeader GridLines

			if (HeaderFontBold)
            {
				System.Drawing.Font font;
				if (sheet.NamedStyles != null)
				{
                    var composedRowHeaderStyle = sheet.NamedStyles.Compose(sheet.RowHeader.DefaultStyle, null);
                    font = composedRowHeaderStyle.Font;
				}
				else
				{
                    font = sheet.RowHeader.DefaultStyle.Font;
				}
                // SSExc -> Spread.NET backward compatibility workaround
                if (font == null)
                    font = Control.DefaultFont;
                si.Font = new System.Drawing.Font(font, FontStyle.Bold | font.Style);
            }
			if (this.FlatRowHeader)
			{
				sheet.RowHeaderHorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
				sheet.RowHeaderVerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
				// FlatRowHeader also drives the horizontal lines of both corners, and
				// FlatColumnHeader drives the corner's vertical line. A corner's look therefore
				// depends on both flags.
				sheet.SheetCornerHorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
				sheet.ColumnFooterSheetCornerHorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
			}
			else		
			{
				sheet.RowHeaderHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
				sheet.RowHeaderVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
				sheet.SheetCornerHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
				sheet.ColumnFooterSheetCornerHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
			}

			si.BackColor = HeaderBackColor;
			si.ForeColor = HeaderForeColor;
			if (HeaderBackColor != Color.Empty)
				si.VisualStyles = VisualStyles.Off;
			else
				si.VisualStyles = VisualStyles.Auto;

			if (bLegReadMode)
			{
				// Row header defaults are written only when the sheet has at least one row and
				// updates are not deferred.
				if(!isUndefer && (sheet.RowCount > 0))
				{
                    var changeProps = sheet.RowHeader.Rows.Default;
                    changeProps.Font = si.Font;
                    changeProps.BackColor = si.BackColor;
                    changeProps.ForeColor = si.ForeColor;
                    changeProps.VisualStyles = si.VisualStyles;
				}
			}
			else
			{
				if (bLockPortableStyles && !si.IsLockedSet() && sheet.RowHeader.DefaultStyle.IsLockedSet())
					si.Locked = sheet.RowHeader.DefaultStyle.Locked;

                sheet.RowHeader.DefaultStyleInternal = si;
			}
			#endregion

			// The sheet corner uses the header colours and header bold flag, but the parent name
			// stored as CornerParent.
			si = new StyleInfo(_columnFooterSheetCornerParent);
			si.BackColor = HeaderBackColor;
			si.ForeColor = HeaderForeColor;
			if (HeaderFontBold)
			{
				System.Drawing.Font font;
				if (sheet.NamedStyles != null)
				{
                    var composedSheetCornerStyle = sheet.NamedStyles.Compose(sheet.SheetCorner.DefaultStyle, null);
                    font = composedSheetCornerStyle.Font;
				}
				else
				{
					font = sheet.SheetCorner.DefaultStyle.Font;
				}
                // SSExc -> Spread.NET backward compatibility workaround
                if (font == null)
                    font = Control.DefaultFont;
                si.Font = new System.Drawing.Font(font, FontStyle.Bold | font.Style);
			}
			if (HeaderBackColor != Color.Empty)
				si.VisualStyles = VisualStyles.Off;
			else
				si.VisualStyles = VisualStyles.Auto;

			if (bLockPortableStyles && !si.IsLockedSet() && sheet.SheetCorner.DefaultStyle.IsLockedSet())
				si.Locked = sheet.SheetCorner.DefaultStyle.Locked;

			#region SheetCorner/Column Footer
			// The corner style is assigned directly in both flatten and normal mode. No
			// column-count or deferral check applies here.
			sheet.SheetCornerStyleInternal = si;

			// The column-footer corner reuses the same CornerParent name, but takes the footer
			// colours and footer bold flag.
			si = new StyleInfo(_columnFooterSheetCornerParent);
			si.BackColor = FooterBackColor;
			si.ForeColor = FooterForeColor;
			if (FooterFontBold)
			{
				System.Drawing.Font font;
				if (sheet.NamedStyles != null)
				{
                    // The effective footer-corner font is read before the new style is assigned at
                    // the end of this block, so the bold variant is built from the current font.
                    var composedColumnFooterSheetCornerStyle = sheet.NamedStyles.Compose(sheet.ColumnFooterSheetCornerStyleInternal, null);
                    font = composedColumnFooterSheetCornerStyle.Font;
				}
				else
				{
					font = sheet.ColumnFooterSheetCornerStyleInternal.Font;
				}
                // SSExc -> Spread.NET backward compatibility workaround
                if (font == null)
                    font = Control.DefaultFont;
                si.Font = new System.Drawing.Font(font, FontStyle.Bold | font.Style);
			}
			if (FooterBackColor != Color.Empty)
				si.VisualStyles = VisualStyles.Off;
			else
				si.VisualStyles = VisualStyles.Auto;

			// No Locked carry-over is done for the footer corner, unlike the other regions.
			sheet.ColumnFooterSheetCornerStyleInternal = si;

			#endregion

			// The data area style comes from DataAreaParent together with the cell colours.
			si = new StyleInfo(this.DataAreaParent);
			#region DataArea

			// Visibility and selection colours are set on the sheet in every mode, before the data
			// area style is chosen.
			sheet.ColumnHeaderVisible = this.ShowColumnHeader;
			sheet.RowHeaderVisible = this.ShowRowHeader;
			sheet.ColumnFooterVisible = this.ShowColumnFooter;

			sheet.SelectionBackColor = this.SelectionBackColor;
			sheet.SelectionForeColor = this.SelectionForeColor;

			si.BackColor = CellBackColor;
			si.ForeColor = CellForeColor;
			
			if(bLegReadMode)
			{
				if (!isUndefer && (sheet.ColumnCount > 0))
				{
					// In flatten mode, cell colours go into the worksheet's style format as a fill
					// and a font colour, instead of into a default StyleInfo.
					GrapeCity.Spreadsheet.StyleFormat style = GrapeCity.Spreadsheet.StyleFormat.Empty;
                    style.Fill = new GrapeCity.Spreadsheet.Fill(CellBackColor.ToColorData());
                    style.Font = new GrapeCity.Spreadsheet.Font(CellForeColor.ToColorData());
					sheet.Worksheet.SetStyleFormat(-1, 0, -1, sheet.ColumnCount - 1, style);
				}
			}
			else
			{
				if (bLockPortableStyles && !si.IsLockedSet() && sheet.DefaultStyleInternal.IsLockedSet())
					si.Locked = sheet.DefaultStyleInternal.Locked;

                    sheet.DefaultStyleInternal = si;

                // AltRowCount is set to 2 before indexing, so AlternatingRows[0] and [1] both
                // exist. Index 0 takes EvenRowBackColor and index 1 takes OddRowBackColor. Stripes
                // are applied only outside flatten mode.
                sheet.StyleModel.AltRowCount = 2;
                sheet.AlternatingRows[0].BackColor = this.EvenRowBackColor;
                sheet.AlternatingRows[1].BackColor = this.OddRowBackColor;
			}

			// Filter bar and filter bar header grid lines are always Raised in the grid line
			// colour, whatever the flat flags say.
			sheet.FilterBarVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
			sheet.FilterBarHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);

			sheet.FilterBarHeaderHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
		        
			sheet.FilterBarHeaderVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor); 

			//Set autofilter base style to the named style in stylesheet.
			sheet.AutoFilterMode = AutoFilterMode;

			// The filter bar header style comes from its own parent name and colours. An empty
			// back colour again leaves visual styles on Auto.
			si = new StyleInfo(_filterBarHeaderParent);
			si.BackColor = _filterBarHeaderBackColor;
			si.ForeColor = _filterBarHeaderForeColor;
			if (FilterBarHeaderBackColor != Color.Empty)
				si.VisualStyles = VisualStyles.Off;
			else
				si.VisualStyles = VisualStyles.Auto;

            sheet.FilterBarHeaderStyle = si;
            
			//Set the filter bar parent, backcolor and forecolor.
			si = new StyleInfo(_filterBarParentName);
			si.BackColor = this._filterBarBackColor;
			si.ForeColor = this._filterBarForeColor;

			if (FilterBarBackColor != Color.Empty)
				si.VisualStyles = VisualStyles.Off;
			else
				si.VisualStyles = VisualStyles.Auto;

            // The Locked carry-over reads the current filter bar style, so it is done only when
            // one exists. The new style is then assigned in either case.
            if (sheet.FilterBar.DefaultStyle != null)
			if (bLockPortableStyles && !si.IsLockedSet() && sheet.FilterBar.DefaultStyle.IsLockedSet())
				si.Locked = sheet.FilterBar.DefaultStyle.Locked;

            sheet.FilterBar.DefaultStyle = si;

			// IsApplying is true only while ActiveSkin is being assigned. Code reached from that
			// assignment can therefore tell that the skin is being applied by this method.
			IsApplying = true;
            // Set the active skin of DataModel
            sheet.ActiveSkin = this;
			IsApplying = false;
				
			#endregion
			// Each child sheet gets the same skin through the virtual Apply, which passes
			// ignoreDeferUpdate as false. It then has its style locks set using this sheet's mode
			// flags.
			var arList = sheet.GetChildSheets();
			foreach (SheetView childSheet in arList)
			{
				this.Apply(childSheet);
                childSheet.SetStylesLocked(bLegReadMode, bLockPortableStyles, false);
			}
            // The locks are set and the cached sheet style is cleared last, after every region and
            // child is updated, so later reads see the new styles.
            sheet.SetStylesLocked(bLegReadMode, bLockPortableStyles, false);
            sheet.Worksheet.ClearCachedSheetStyle(false);
        }

		/// <summary>
		/// Applies a skin to an ICollection of SheetView objects.
		/// </summary>
		/// <param name="sheets"></param>
		[FpDescription("SheetSkin.ApplySkinToCollection")]
		public void Apply(ICollection sheets)
		{
			// A null collection throws. Elements that are not SheetView are skipped silently.
			if (sheets == null) 
			{
				throw new ArgumentNullException("sheets");
			}
            else
            {
                foreach (object o in sheets)
                {
                    if (o is SheetView)
                    {
                        this.Apply(o as SheetView);
                    }
                }
            }
		}
		/// <summary>
		/// Saves the skin to a file.
		/// </summary>
		[FpDescription("SheetSkin.SaveToFile")]
		public static void Save( SheetSkin skin, string fileName )
		{
			if(skin == null)
			{
				throw new ArgumentNullException("skin");
			}

			try
			{
				WriteToFile(skin, fileName);
			}
			catch(Exception)
			{
				// Any save failure shows a message box with the file name and then rethrows the
				// original exception to the caller.
				string mess = string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.CantSaveCustomSkin"), fileName);
				MessageBox.Show(mess);
				throw;
			}
		}

		internal static void WriteToFile(SheetSkin skin, string fileName)
		{
			if (skin == null)
			{
				throw new ArgumentNullException("skin");
			}

			// A null file name saves to the current directory as Name plus ".skn". For example, a
			// skin named Blue becomes Blue.skn.
			if (fileName == null)
				fileName = Environment.CurrentDirectory + System.IO.Path.DirectorySeparatorChar + skin.Name + ".skn";

			Serializer.SaveObject(skin, typeof(ISerializeSupport), fileName, "SheetSkin");
		}
		/// <summary>
		/// Saves the skin into a stream
		/// </summary>
		[FpDescription("SheetSkin.SaveToStream")]
		public static void Save( SheetSkin skin, System.IO.Stream stream )
		{
			Serializer.SaveObject(skin, typeof(ISerializeSupport), stream, "SheetSkin");
		}

		/// <summary>
		/// Loads a SheetSkin object from the specified file name.
		/// </summary>
		/// <param name="fileName">Name of the file to load from</param>
		/// <returns></returns>
		[FpDescription("SheetSkin.LoadFromFile")]
		public static SheetSkin Load(string fileName)
		{
			try
			{
				// The loaded object is cast to SheetSkin, so a stream holding another type throws
				// InvalidCastException.
				object obj =  Serializer.LoadObject(typeof(SheetSkin), fileName, "SheetSkin");
				return  (SheetSkin)obj;
			}
			catch(Exception)
			{
				throw;
			}

		}
		/// <summary>
		/// Loads a SheetSkin object from the specified Stream.
		/// </summary>
		[FpDescription("SheetSkin.LoadFromStream")]
		public static SheetSkin  Load(System.IO.Stream stream)
		{
			try
			{
				object obj =  Serializer.LoadObject(typeof(SheetSkin), stream, "SheetSkin");
				return  (SheetSkin)obj;
			}
			catch(Exception)
			{
				throw;
			}

		}
		/// <summary>
		/// Compares the passed object to determine whether it is another sheet skin and has the same properties.
		/// </summary>
		public override bool Equals(object o)
		{
			if(o is SheetSkin)
			{
				SheetSkin s = (SheetSkin)o;
				// The name takes part in the comparison, so two skins with identical settings but
				// different names are not equal.
				if(_skinName == s._skinName &&
					_backColor == s._backColor &&
					_cellBackColor == s._cellBackColor &&
					_cellForeColor == s._cellForeColor &&
					_gridLines == s._gridLines &&
					_gridLineColor == s._gridLineColor &&
					_headerBackColor == s._headerBackColor &&
					_footerBackColor == s._footerBackColor &&
					_headerForeColor == s._headerForeColor &&
					_footerForeColor == s._footerForeColor &&
					_selectionBackColor == s._selectionBackColor &&
					_selectionForeColor == s._selectionForeColor &&
					_evenRowStripes == s._evenRowStripes &&
					_oddRowStripes == s._oddRowStripes &&
					_flatColumnHeader == s._flatColumnHeader &&
					_flatColumnFooter == s._flatColumnFooter &&
					_flatRowHeader == s._flatRowHeader &&
					_headerFontBold == s._headerFontBold &&
					_footerFontBold == s._footerFontBold &&
					_columnHeaderVisible == s._columnHeaderVisible &&
					_columnFooterVisible == s._columnFooterVisible &&
					_rowHeaderVisible == s._rowHeaderVisible &&
					_columnHeaderParent == s._columnHeaderParent &&
					_columnFooterParent == s._columnFooterParent &&
					_rowHeaderParent == s._rowHeaderParent &&
					_dataAreaParent == s._dataAreaParent &&
					_columnFooterSheetCornerParent == s._columnFooterSheetCornerParent &&
					//Extra skin settings for themes.
					_autoFilterMode == s._autoFilterMode &&
					_filterBarBackColor == s._filterBarBackColor &&
					_filterBarForeColor == s._filterBarForeColor &&
					_filterBarHeaderBackColor == s._filterBarHeaderBackColor &&
					_filterBarHeaderForeColor == s._filterBarHeaderForeColor &&
					_filterBarHeaderParent == s._filterBarHeaderParent &&
					_filterBarParentName == s._filterBarParentName)
				{
					return true;
				}
			}

			return false;
		}
		/// <summary>
		/// Gets the hash code for this object.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Serializes the skin object into an XML file.
		/// </summary>
		[FpDescription("SheetSkin.SaveToXML")]
		public bool Serialize(XmlTextWriter w)
		{
			// The name is written only when it is non-empty. Every other setting is always
			// written, including empty colours.
			if(_skinName != null && _skinName.Length > 0)
				Serializer.SerializeString(_skinName, "Name", w);

			Serializer.SerializeColor(_backColor, "BackColor", w);
			Serializer.SerializeColor(_cellBackColor, "CellBackColor", w);
			Serializer.SerializeColor(_cellForeColor, "CellForeColor", w);
			Serializer.SerializeEnum(_gridLines, "GridLines", w);
			Serializer.SerializeColor(_gridLineColor, "GridLineColor", w);
			Serializer.SerializeColor(_headerBackColor, "HeaderBackColor", w);
			Serializer.SerializeColor(_headerForeColor, "HeaderForeColor", w);
			// bool.ToString writes "True" or "False". The reader lowercases these before
			// XmlConvert.ToBoolean, which accepts only the lowercase forms.
			w.WriteElementString("FlatColumnHeader", _flatColumnHeader.ToString());
			Serializer.SerializeColor(_footerBackColor, "FooterBackColor", w);
			Serializer.SerializeColor(_footerForeColor, "FooterForeColor", w);
			w.WriteElementString("FlatColumnFooter", _flatColumnFooter.ToString());
			w.WriteElementString("FlatRowHeader", _flatRowHeader.ToString());
			w.WriteElementString("HeaderFontBold", _headerFontBold.ToString());
			w.WriteElementString("FooterFontBold", _footerFontBold.ToString());
			Serializer.SerializeColor(_selectionBackColor, "SelectionBackColor", w);
			Serializer.SerializeColor(_selectionForeColor, "SelectionForeColor", w);
			Serializer.SerializeColor(_evenRowStripes, "EvenRowBackColor", w);
			Serializer.SerializeColor(_oddRowStripes, "OddRowBackColor", w);
			w.WriteElementString("ShowColumnHeader", _columnHeaderVisible.ToString());
			w.WriteElementString("ShowColumnFooter", _columnFooterVisible.ToString());
			w.WriteElementString("ShowRowHeader", _rowHeaderVisible.ToString());
			Serializer.SerializeString(_columnHeaderParent,"ColumnHeaderParent",w);
			Serializer.SerializeString(_columnFooterParent,"ColumnFooterParent",w);
			Serializer.SerializeString(_rowHeaderParent,"RowHeaderParent",w);
			Serializer.SerializeString(_dataAreaParent,"DataAreaParent",w);
			Serializer.SerializeString(_columnFooterSheetCornerParent, "CornerParent", w);
			//Filter bar colors
			Serializer.SerializeColor(_filterBarBackColor, "FilterBarBackColor", w);
			Serializer.SerializeColor(_filterBarForeColor, "FilterBarForeColor", w);
			Serializer.SerializeColor(_filterBarHeaderBackColor, "FilterBarHeaderBackColor", w);
			Serializer.SerializeColor(_filterBarHeaderForeColor, "FilterBarHeaderForeColor", w);
			Serializer.SerializeEnum(_autoFilterMode, "AutoFilterMode", w);
			//Named styles
			Serializer.SerializeString(_filterBarHeaderParent, "FilterBarHeaderParent", w);
			Serializer.SerializeString(_filterBarParentName, "FilterBarParent", w);
			return true;
		}


		///<summary>
		/// Loads the skin object from an XML file.
		///</summary>
		[FpDescription("SheetSkin.LoadFromXML")]
		public bool Deserialize(XmlNodeReader r)
		{
			bool bBackColor = false;
			bool bCellBackColor = false;
			bool bCellForeColor = false;
			bool bGridLines = false;
			bool bGridLineColor = false;
			bool bHeaderBackColor = false;
			bool bFooterBackColor = false;
			bool bHeaderForeColor = false;
			bool bFooterForeColor = false;
			bool bFlatColumnHeader = false;
			bool bFlatColumnFooter = false;
			bool bFlatRowHeader = false;
			bool bHeaderFontBold = false;
			bool bFooterFontBold = false;
			bool bSelectionBackColor = false;
			bool bSelectionForeColor = false;
			bool bEvenRowBackColor = false;
			bool bOddRowBackColor = false;
			bool bShowColumnHeader = false;
			bool bShowColumnFooter = false;
			bool bShowRowHeader = false;
			bool bFilterBarBackColor = false;
			bool bFilterBarForeColor = false;
			bool bFilterBarHeaderBackColor = false;
			bool bFilterBarHeaderForeColor = false;
			bool bFilterBarAutoFilterMode = false;
			// An empty root element leaves every field unchanged and reports success.
			if(r.IsEmptyElement)
				return true;

			// This loop works as a small state machine. A start element raises that element's
			// flag, and the following text node assigns the value of the first raised flag. The
			// matching end element then clears the flag. An element that is absent leaves its
			// field unchanged.
			while(r.Read())
			{
				switch(r.NodeType)
				{
					case XmlNodeType.Element:
						if(r.Name.Equals("Name"))
						{
							// String elements are read in place through DeserializeString, so they
							// never raise a flag.
							_skinName = Serializer.DeserializeString(r);
						}
						else if(r.Name.Equals("BackColor"))
						{
							bBackColor = true;
						}
						else if(r.Name.Equals("CellBackColor"))
						{
							bCellBackColor = true;
						}
						else if(r.Name.Equals("CellForeColor"))
						{
							bCellForeColor = true;
						}
						else if(r.Name.Equals("GridLines"))
						{
							bGridLines = true;
						}
						else if(r.Name.Equals("GridLineColor"))
						{
							bGridLineColor = true;
						}
						else if(r.Name.Equals("HeaderBackColor"))
						{
							bHeaderBackColor = true;
						}
						else if(r.Name.Equals("FooterBackColor"))
						{
							bFooterBackColor = true;
						}
						else if(r.Name.Equals("HeaderForeColor"))
						{
							bHeaderForeColor = true;
						}
						else if(r.Name.Equals("FooterForeColor"))
						{
							bFooterForeColor = true;
						}
						else if(r.Name.Equals("FlatColumnHeader"))
						{
							bFlatColumnHeader = true;
						}
						else if(r.Name.Equals("FlatColumnFooter"))
						{
							bFlatColumnFooter = true;
						}
						else if(r.Name.Equals("FlatRowHeader"))
						{
							bFlatRowHeader = true;
						}
						else if(r.Name.Equals("HeaderFontBold"))
						{
							bHeaderFontBold = true;
						}
						else if(r.Name.Equals("FooterFontBold"))
						{
							bFooterFontBold = true;
						}
						else if(r.Name.Equals("SelectionBackColor"))
						{
							bSelectionBackColor = true;
						}
						else if(r.Name.Equals("SelectionForeColor"))
						{
							bSelectionForeColor = true;
						}
						else if(r.Name.Equals("EvenRowBackColor"))
						{
							bEvenRowBackColor = true;
						}
						else if(r.Name.Equals("OddRowBackColor"))
						{
							bOddRowBackColor = true;
						}
						else if(r.Name.Equals("ShowColumnHeader"))
						{
							bShowColumnHeader = true;
						}
						else if(r.Name.Equals("ShowColumnFooter"))
						{
							bShowColumnFooter = true;
						}
						else if(r.Name.Equals("ShowRowHeader"))
						{
							bShowRowHeader = true;
						}
						else if(r.Name.Equals("ColumnHeaderParent"))
						{
							_columnHeaderParent = Serializer.DeserializeString(r);
						}
						else if(r.Name.Equals("ColumnFooterParent"))
						{
							_columnFooterParent = Serializer.DeserializeString(r);
						}
						else if(r.Name.Equals("RowHeaderParent"))
						{
							_rowHeaderParent = Serializer.DeserializeString(r);
						}
						else if(r.Name.Equals("DataAreaParent"))
						{
							_dataAreaParent = Serializer.DeserializeString(r);
						}
						else if(r.Name.Equals("CornerParent"))
						{
							_columnFooterSheetCornerParent = Serializer.DeserializeString(r);
						}

						else if(r.Name.Equals("FilterBarHeaderParent"))
						{
							_filterBarHeaderParent = Serializer.DeserializeString(r);
						}

						else if(r.Name.Equals("FilterBarParent"))
						{
							_filterBarParentName = Serializer.DeserializeString(r);
						}

						else if(r.Name.Equals("FilterBarBackColor"))
						{
							bFilterBarBackColor = true;
						}
						else if(r.Name.Equals("FilterBarForeColor"))
						{
							bFilterBarForeColor = true;
						}
						else if(r.Name.Equals("FilterBarHeaderBackColor"))
						{
							bFilterBarHeaderBackColor = true;
						}
						else if(r.Name.Equals("FilterBarHeaderForeColor"))
						{
							bFilterBarHeaderForeColor = true;
						}
						else if(r.Name.Equals("AutoFilterMode"))
						{
							bFilterBarAutoFilterMode = true;
						}

						break;
					case XmlNodeType.Text:
						// Only one flag is expected to be raised at a time. The order of this
						// chain decides which field receives the text if several are raised.
						if(bBackColor)
							_backColor = Serializer.DeserializeColorValue(r.Value);
						else if(bCellBackColor)
							_cellBackColor = Serializer.DeserializeColorValue(r.Value);
						else if(bCellForeColor)
							_cellForeColor = Serializer.DeserializeColorValue(r.Value);
						else if(bGridLines)
							_gridLines = (GridLines)Serializer.DeserializeEnumValue(r.Value, typeof(GridLines));
						else if(bGridLineColor)
							_gridLineColor = Serializer.DeserializeColorValue(r.Value);
						else if(bHeaderBackColor)
							_headerBackColor = Serializer.DeserializeColorValue(r.Value);
						else if (bFooterBackColor)
							_footerBackColor = Serializer.DeserializeColorValue(r.Value);
						else if(bHeaderForeColor)
							_headerForeColor = Serializer.DeserializeColorValue(r.Value);
						else if (bFooterForeColor)
							_footerForeColor = Serializer.DeserializeColorValue(r.Value);
						else if(bFlatColumnHeader)
							_flatColumnHeader = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if (bFlatColumnFooter)
							_flatColumnFooter = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(bFlatRowHeader)
							_flatRowHeader = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(bHeaderFontBold)
							_headerFontBold = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(bFooterFontBold)
							_footerFontBold = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(bSelectionBackColor)
							_selectionBackColor = Serializer.DeserializeColorValue(r.Value);
						else if(bSelectionForeColor)
							_selectionForeColor = Serializer.DeserializeColorValue(r.Value);
						else if(bEvenRowBackColor)
							_evenRowStripes = Serializer.DeserializeColorValue(r.Value);
						else if(bOddRowBackColor)
							_oddRowStripes = Serializer.DeserializeColorValue(r.Value);
						else if(bShowColumnHeader)
							_columnHeaderVisible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(bShowColumnFooter)
							_columnFooterVisible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
						else if(bShowRowHeader)
							_rowHeaderVisible = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));

						else if(bFilterBarBackColor)
							_filterBarBackColor = Serializer.DeserializeColorValue(r.Value);
						else if(bFilterBarForeColor)
							_filterBarForeColor = Serializer.DeserializeColorValue(r.Value);
						else if(bFilterBarHeaderBackColor)
							_filterBarHeaderBackColor = Serializer.DeserializeColorValue(r.Value);
						else if(bFilterBarHeaderForeColor)
							_filterBarHeaderForeColor = Serializer.DeserializeColorValue(r.Value);
						else if(bFilterBarAutoFilterMode)
							_autoFilterMode = (AutoFilterMode)Serializer.DeserializeEnumValue(r.Value, typeof(AutoFilterMode));

						break;
					case XmlNodeType.EndElement:
						// A flag is cleared only by an end tag with the same name. Text outside
						// any known element is ignored.
						if(bBackColor && r.Name.Equals("BackColor"))
							bBackColor = false;
						else if(bCellBackColor && r.Name.Equals("CellBackColor"))
							bCellBackColor = false;
						else if(bCellForeColor && r.Name.Equals("CellForeColor"))
							bCellForeColor = false;
						else if(bGridLines && r.Name.Equals("GridLines"))
							bGridLines = false;
						else if(bGridLineColor && r.Name.Equals("GridLineColor"))
							bGridLineColor = false;
						else if(bHeaderBackColor && r.Name.Equals("HeaderBackColor"))
							bHeaderBackColor = false;
						else if(bFooterBackColor && r.Name.Equals("FooterBackColor"))
							bFooterBackColor = false;
						else if(bHeaderForeColor && r.Name.Equals("HeaderForeColor"))
							bHeaderForeColor = false;
						else if(bFooterForeColor && r.Name.Equals("FooterForeColor"))
							bFooterForeColor = false;
						else if(bFlatColumnHeader && r.Name.Equals("FlatColumnHeader"))
							bFlatColumnHeader = false;
						else if(bFlatColumnFooter && r.Name.Equals("FlatColumnFooter"))
							bFlatColumnFooter = false;
						else if(bFlatRowHeader && r.Name.Equals("FlatRowHeader"))
							bFlatRowHeader = false;
						else if(bHeaderFontBold && r.Name.Equals("HeaderFontBold"))
							bHeaderFontBold = false;
						else if(bFooterFontBold && r.Name.Equals("FooterFontBold"))
							bFooterFontBold = false;
						else if(bSelectionBackColor && r.Name.Equals("SelectionBackColor"))
							bSelectionBackColor = false;
						else if(bSelectionForeColor && r.Name.Equals("SelectionForeColor"))
							bSelectionForeColor = false;
						else if(bEvenRowBackColor && r.Name.Equals("EvenRowBackColor"))
							bEvenRowBackColor = false;
						else if(bOddRowBackColor && r.Name.Equals("OddRowBackColor"))
							bOddRowBackColor = false;
						else if(bShowColumnHeader && r.Name.Equals("ShowColumnHeader"))
							bShowColumnHeader = false;
						else if(bShowColumnFooter && r.Name.Equals("ShowColumnFooter"))
							bShowColumnFooter = false;
						else if(bShowRowHeader && r.Name.Equals("ShowRowHeader"))
							bShowRowHeader = false;
						else if(bFilterBarBackColor && r.Name.Equals("FilterBarBackColor"))
							bFilterBarBackColor = false;
						else if(bFilterBarForeColor && r.Name.Equals("FilterBarForeColor"))
							bFilterBarForeColor = false;
						else if(bFilterBarHeaderBackColor && r.Name.Equals("FilterBarHeaderBackColor"))
							bFilterBarHeaderBackColor = false;
						else if(bFilterBarHeaderForeColor && r.Name.Equals("FilterBarHeaderForeColor"))
							bFilterBarHeaderForeColor = false;
						else if(bFilterBarAutoFilterMode && r.Name.Equals("AutoFilterMode"))
							bFilterBarAutoFilterMode = false;
						break;

				}
			}
			// Success is reported even when no recognised element was found.
			return true;
		}
	}
}
