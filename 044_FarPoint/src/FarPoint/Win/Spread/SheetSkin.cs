using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using Microsoft.Win32;
using System.IO;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Win;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{

	/// <summary>
	/// Defines a skin for a multi-sheet spreadsheet.
	/// </summary>
	/// <include file='CodeDoc\SheetSkin.xml' path='/SheetSkins/SheetSkin/class[@name="SheetSkin"]/remarks'/>
	/// <seealso cref="FarPoint.Win.Spread.Style"/>
	[Serializable]
	[FpDescription("SheetView.ActiveSkin")]
	[TypeConverter(typeof(SheetSkinConverter))]
	public class SheetSkin : FarPoint.Win.Spread.ISerializeSupport, System.Runtime.Serialization.ISerializable 
	{
		/// <summary>
		/// True only while ApplyToSheet assigns this skin to a sheet's ActiveSkin.
		/// </summary>
		internal bool IsApplying = false;	
		string _name;
		Color _backColor;
		Color _cellBackColor;
		Color _cellForeColor;
		GridLines _gridLines;
		Color _gridLineColor;
		Color _headerBackColor;
		Color _headerForeColor;
		internal AutoFilterMode _autoFilterMode;
		bool _flatColumnHeader;
		Color _footerBackColor;
		Color _footerForeColor;
		bool _flatColumnFooter;
		bool _footerFontBold;
		bool _showColumnFooter;
		bool _flatRowHeader;
		bool _headerFontBold;
		Color _selectionBackColor;
		Color _selectionForeColor;
		Color _evenRowBackColor;
		Color _oddRowBackColor;
		bool _showColumnHeader;
		bool _showRowHeader;

		/// <summary>
		/// Save version for binary serialization. The deserialization constructor reads filter-bar
		/// fields only when the stored version is above 1.
		/// </summary>
		const int saveVersion = 2;
		string _columnHeaderParent;
		string _columnFooterParent;
		string _rowHeaderParent;
		string _dataAreaParent;
		string _cornerParent;
		/// <summary>
		/// Filter-bar fields start from the skin filter-bar styles. Paths that never assign them,
		/// such as version 1 data or XML without those elements, keep these values.
		/// </summary>
		Color _filterBarBackColor = FarPoint.Win.Spread.DefaultStyleCollection.SkinFilterBarStyle.BackColor;
		Color _filterBarForeColor = FarPoint.Win.Spread.DefaultStyleCollection.SkinFilterBarStyle.ForeColor;
        Color _filterBarHeaderBackColor = FarPoint.Win.Spread.DefaultStyleCollection.SkinFilterBarHeaderStyle.BackColor;
		Color _filterBarHeaderForeColor = FarPoint.Win.Spread.DefaultStyleCollection.SkinFilterBarHeaderStyle.ForeColor;
		string _filterBarHeaderParent = FarPoint.Win.Spread.DefaultStyleCollection.SkinFilterBarHeaderStyle.Name;

        string _filterBarParent = FarPoint.Win.Spread.DefaultStyleCollection.SkinFilterBarStyle.Name;

        /// <summary>
        /// Sheet skin constructor.
        /// </summary>
        internal SheetSkin()
		{
		}

		public SheetSkin(SheetSkin source)
		{
			// A null source copies every field from DefaultSkins.Default, so the result equals the
			// default skin's values.
			if(source != null)
			{
				_name = source._name;    
				_backColor = source._backColor; 	
				_cellBackColor = source._cellBackColor; 		
				_cellForeColor = source._cellForeColor;	
				_gridLines = source._gridLines;		
				_gridLineColor = source._gridLineColor; 	  
				_headerBackColor = source._headerBackColor; 	
				_headerForeColor = source._headerForeColor; 	
				_footerBackColor = source._footerBackColor;  
				_footerForeColor = source._footerForeColor; 	
				_selectionBackColor = source._selectionBackColor;		
				_selectionForeColor = source._selectionForeColor;	
				_evenRowBackColor = source._evenRowBackColor; 	
				_oddRowBackColor = source._oddRowBackColor; 
				_flatColumnHeader = source._flatColumnHeader; 	
				_flatColumnFooter = source._flatColumnFooter; 
				_flatRowHeader = source._flatRowHeader; 	
				_headerFontBold = source._headerFontBold; 	
				_showColumnHeader = source._showColumnHeader;	  
				_footerFontBold = source._footerFontBold; 	
				_showColumnFooter = source._showColumnFooter;
				_showRowHeader = source._showRowHeader;
				_columnHeaderParent = source._columnHeaderParent; 
				_columnFooterParent = source._columnFooterParent; 	
				_rowHeaderParent = source._rowHeaderParent; 	
				_dataAreaParent =  source._dataAreaParent; 
				_cornerParent = source._cornerParent; 	
				_filterBarBackColor = source._filterBarBackColor; 	
				_filterBarForeColor = source._filterBarForeColor; 
				_filterBarHeaderBackColor = source._filterBarHeaderBackColor; 	
				_filterBarHeaderForeColor = source._filterBarHeaderForeColor; 	
				_autoFilterMode = source._autoFilterMode; 	
				_filterBarHeaderParent = source._filterBarHeaderParent; 
				_filterBarParent = source._filterBarParent; 	
			}
			else
			{
				_name = DefaultSkins.Default._name;    
				_backColor = DefaultSkins.Default._backColor; 	
				_cellBackColor = DefaultSkins.Default._cellBackColor; 		
				_cellForeColor = DefaultSkins.Default._cellForeColor;	
				_gridLines = DefaultSkins.Default._gridLines;		
				_gridLineColor = DefaultSkins.Default._gridLineColor; 	  
				_headerBackColor = DefaultSkins.Default._headerBackColor; 	
				_headerForeColor = DefaultSkins.Default._headerForeColor; 	
				_footerBackColor = DefaultSkins.Default._footerBackColor;  
				_footerForeColor = DefaultSkins.Default._footerForeColor; 	
				_selectionBackColor = DefaultSkins.Default._selectionBackColor;		
				_selectionForeColor = DefaultSkins.Default._selectionForeColor;	
				_evenRowBackColor = DefaultSkins.Default._evenRowBackColor; 	
				_oddRowBackColor = DefaultSkins.Default._oddRowBackColor; 
				_flatColumnHeader = DefaultSkins.Default._flatColumnHeader; 	
				_flatColumnFooter = DefaultSkins.Default._flatColumnFooter; 
				_footerFontBold = DefaultSkins.Default._footerFontBold; 	
				_showColumnFooter = DefaultSkins.Default._showColumnFooter; 	
				_flatRowHeader = DefaultSkins.Default._flatRowHeader;	  
				_headerFontBold = DefaultSkins.Default._headerFontBold; 	
				_showColumnHeader = DefaultSkins.Default._showColumnHeader;
				_showRowHeader = DefaultSkins.Default._showRowHeader;
				_columnHeaderParent = DefaultSkins.Default._columnHeaderParent; 
				_columnFooterParent = DefaultSkins.Default._columnFooterParent; 	
				_rowHeaderParent = DefaultSkins.Default._rowHeaderParent; 	
				_dataAreaParent =  DefaultSkins.Default._dataAreaParent; 
				_cornerParent = DefaultSkins.Default._cornerParent; 	
				_filterBarBackColor = DefaultSkins.Default._filterBarBackColor; 	
				_filterBarForeColor = DefaultSkins.Default._filterBarForeColor; 
				_filterBarHeaderBackColor = DefaultSkins.Default._filterBarHeaderBackColor; 	
				_filterBarHeaderForeColor = DefaultSkins.Default._filterBarHeaderForeColor; 	
				_autoFilterMode = DefaultSkins.Default._autoFilterMode; 	
				_filterBarParent = DefaultSkins.Default._filterBarParent; 
				_filterBarHeaderParent = DefaultSkins.Default._filterBarHeaderParent;
			}
		}

		/// <summary>
		/// Creates a new skin from an existing <see cref="FarPoint.Win.Spread.RalraNo"/> control.
		/// </summary>
		/// <param name="spread">Existing <see cref="FarPoint.Win.Spread.RalraNo"/> control.</param>
		public SheetSkin(RalraNo spread) : this(spread.ActiveSheet)
		{
		}

		/// <summary>
		/// Creates a new skin with the specified settings.
		/// </summary>
		/// <param name="name">Skin name.</param>
		/// <param name="backColor">Sheet background color.</param>
		/// <param name="cellBackColor">Cell background color.</param>
		/// <param name="cellForeColor">Cell foreground color.</param>
		/// <param name="gridLineColor">Gridline color.</param>
		/// <param name="gridLines"><see cref="FarPoint.Win.Spread.GridLines"/></param>
		/// <param name="headerBackColor">Header background color.</param>
		/// <param name="headerForeColor">Header foreground color.</param>
		/// <param name="selectionBackColor">Selection background color.</param>
		/// <param name="selectionForeColor">Selection foreground color.</param>
		/// <param name="evenRowBackColor">Primary alternating row background color.</param>
		/// <param name="oddRowBackColor">Secondary alternating row background color.</param>
		/// <param name="flatColumnHeader">Flat column header.</param>
		/// <param name="flatRowHeader">Flat row header.</param>
		/// <param name="headerFontBold">Header font bold.</param>
		/// <param name="showColumnHeader">Whether to show column header area.</param>
		/// <param name="showRowHeader">Whether to show row header area.</param>
		public SheetSkin(string name, System.Drawing.Color backColor, System.Drawing.Color cellBackColor,
			System.Drawing.Color cellForeColor, System.Drawing.Color gridLineColor, GridLines gridLines, 
			System.Drawing.Color headerBackColor, System.Drawing.Color headerForeColor, 
			System.Drawing.Color selectionBackColor, System.Drawing.Color selectionForeColor,
			System.Drawing.Color evenRowBackColor, System.Drawing.Color oddRowBackColor,
			bool flatColumnHeader, bool flatRowHeader, 
			bool headerFontBold, bool showColumnHeader, bool showRowHeader)
			: this(name, backColor, cellBackColor, cellForeColor, gridLineColor, gridLines,
			headerBackColor, Color.Empty, headerForeColor, 
			Color.Empty, selectionBackColor, selectionForeColor,
			evenRowBackColor, oddRowBackColor,
			flatColumnHeader, false, flatRowHeader, 
			headerFontBold, false, showColumnHeader, false, showRowHeader)
		{
		}

		[FpDescription("SheetSkin")]
		public SheetSkin(string name, System.Drawing.Color backColor, System.Drawing.Color cellBackColor,
			System.Drawing.Color cellForeColor, System.Drawing.Color gridLineColor, GridLines gridLines, 
			System.Drawing.Color headerBackColor, System.Drawing.Color footerBackColor, System.Drawing.Color headerForeColor, System.Drawing.Color footerForeColor,
			System.Drawing.Color selectionBackColor, System.Drawing.Color selectionForeColor,
			System.Drawing.Color evenRowBackColor, System.Drawing.Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, 
			bool headerFontBold, bool footerFontBold, bool showColumnHeader, bool showColumnFooter, bool showRowHeader)
		{
			// Defaults for this overload: all header, footer and corner parents are
			// "HeaderDefault" and the data area is "DataAreaDefault". The filter-bar header takes
			// the header colours, the filter bar takes the header back colour, and the filter-bar
			// fore colour is Color.Empty.
			Init( name,  backColor,  cellBackColor,
			 cellForeColor,  gridLineColor,  gridLines, 
			 headerBackColor,  footerBackColor,  headerForeColor,  footerForeColor,
			 selectionBackColor,  selectionForeColor,
			 evenRowBackColor,  oddRowBackColor, 
			 flatColumnHeader,  flatColumnFooter,  flatRowHeader, 
			 headerFontBold,  footerFontBold,  showColumnHeader,  showColumnFooter,  showRowHeader,
			"HeaderDefault", "HeaderDefault", "HeaderDefault", "DataAreaDefault", "HeaderDefault",
			"FilterBarDefault",
			"RowHeaderDefault",
			headerBackColor,
			headerForeColor,
			headerBackColor,
			Color.Empty,
			AutoFilterMode.FilterGadget);
		}

		/// <summary>
		/// Creates a new skin with the specified settings.
		/// </summary>
		/// <param name="name">Skin name.</param>
		/// <param name="backColor">Sheet background color.</param>
		/// <param name="cellBackColor">Cell background color.</param>
		/// <param name="cellForeColor">Cell foreground color.</param>
		/// <param name="gridLineColor">Gridline color.</param>
		/// <param name="gridLines"><see cref="FarPoint.Win.Spread.GridLines"/></param>
		/// <param name="headerBackColor">Header background color.</param>
		/// <param name="headerForeColor">Header foreground color.</param>
		/// <param name="selectionBackColor">Selection background color.</param>
		/// <param name="selectionForeColor">Selection foreground color.</param>
		/// <param name="evenRowBackColor">Primary alternating row background color.</param>
		/// <param name="oddRowBackColor">Secondary alternating row background color.</param>
		/// <param name="flatColumnHeader">Flat column header.</param>
		/// <param name="flatRowHeader">Flat row header.</param>
		/// <param name="headerFontBold">Header font bold.</param>
		/// <param name="showColumnHeader">Whether to show column header area.</param>
		/// <param name="showRowHeader">Whether to show row header area.</param>
		/// <param name="columnHeaderParent">Column header parent style.</param>
		/// <param name="rowHeaderParent">Row header parent style.</param>
		/// <param name="dataAreaParent">Data area parent style.</param>
		/// <param name="cornerParent">Sheet corner parent style.</param>
		[Description("Creates a new skin with the specified settings.")]
		public SheetSkin(string name, System.Drawing.Color backColor, System.Drawing.Color cellBackColor,
			System.Drawing.Color cellForeColor, System.Drawing.Color gridLineColor, GridLines gridLines, 
			System.Drawing.Color headerBackColor, System.Drawing.Color headerForeColor, 
			System.Drawing.Color selectionBackColor, System.Drawing.Color selectionForeColor,
			System.Drawing.Color evenRowBackColor, System.Drawing.Color oddRowBackColor,
			bool flatColumnHeader, bool flatRowHeader, 
			bool headerFontBold,
			bool showColumnHeader, bool showRowHeader,
			string columnHeaderParent, string rowHeaderParent, string dataAreaParent, string cornerParent) : 
			this(name, backColor, cellBackColor, cellForeColor,
			gridLineColor, gridLines, 
			headerBackColor, headerForeColor, 
			selectionBackColor, selectionForeColor,
			evenRowBackColor, oddRowBackColor,
			flatColumnHeader, flatRowHeader, 
			headerFontBold,
			showColumnHeader, showRowHeader,
			columnHeaderParent, rowHeaderParent, dataAreaParent, cornerParent,
			"FilterBarDefault","RowHeaderDefault", 
			Color.Empty,
			Color.Empty,
			Color.Empty,
			Color.Empty,
			AutoFilterMode.FilterGadget)
		{
		}

		/// <summary>
		/// Creates a new skin with the specified settings.  The values specific to features new in the FarPoint.Win.Spread product are included.
		/// </summary>
		/// <param name="name">Skin name.</param>
		/// <param name="backColor">Sheet background color.</param>
		/// <param name="cellBackColor">Cell background color.</param>
		/// <param name="cellForeColor">Cell foreground color.</param>
		/// <param name="gridLineColor">Gridline color.</param>
		/// <param name="gridLines">The gridlines to present.</param>
		/// <param name="headerBackColor">Header background color.</param>
		/// <param name="headerForeColor">Header foreground color.</param>
		/// <param name="selectionBackColor">Selection background color.</param>
		/// <param name="selectionForeColor">Selection foreground color.</param>
		/// <param name="evenRowBackColor">Primary alternating row background color.</param>
		/// <param name="oddRowBackColor">Secondary alternating row background color.</param>
		/// <param name="flatColumnHeader">Flat column header.</param>
		/// <param name="flatRowHeader">Flat row header.</param>
		/// <param name="headerFontBold">Header font bold.</param>
		/// <param name="showColumnHeader">Whether to show column header area.</param>
		/// <param name="showRowHeader">Whether to show row header area.</param>
		/// <param name="columnHeaderParent">Column header parent style.</param>
		/// <param name="rowHeaderParent">Row header parent style.</param>
		/// <param name="dataAreaParent">Data area parent style.</param>
		/// <param name="cornerParent">Sheet corner parent style.</param>
		/// <param name="filterBarParent">Name of the parent style for the FilterBar.</param>
		/// <param name="filterBarHeaderParent">Name of the parent style for the FilterBar column headers.</param>
		/// <param name="filterBarBackColor">FilterBar background color.</param>
		/// <param name="filterBarForeColor">FilterBar foreground color.</param>
		/// <param name="filterBarHeaderBackColor">FilterBar column headers background color.</param>
		/// <param name="filterBarHeaderForeColor">FilterBar column headers foreground color.</param>
		/// <param name="autoFilterMode">Determines how a user can display and use the AutoFilter feature.</param>
		public SheetSkin(string name, System.Drawing.Color backColor, System.Drawing.Color cellBackColor,
			System.Drawing.Color cellForeColor, System.Drawing.Color gridLineColor, GridLines gridLines, 
			System.Drawing.Color headerBackColor, System.Drawing.Color headerForeColor, 
			System.Drawing.Color selectionBackColor, System.Drawing.Color selectionForeColor,
			System.Drawing.Color evenRowBackColor, System.Drawing.Color oddRowBackColor,
			bool flatColumnHeader, bool flatRowHeader, 
			bool headerFontBold,
			bool showColumnHeader, bool showRowHeader,
			string columnHeaderParent, string rowHeaderParent, string dataAreaParent, string cornerParent,
			string filterBarParent, string filterBarHeaderParent, Color filterBarBackColor, Color filterBarForeColor, Color filterBarHeaderBackColor, Color filterBarHeaderForeColor, AutoFilterMode autoFilterMode) :
			this(name, backColor, cellBackColor, cellForeColor,
			gridLineColor, gridLines,
			headerBackColor, Color.Empty, headerForeColor, Color.Empty,
			selectionBackColor, selectionForeColor,
			evenRowBackColor, oddRowBackColor,
			flatColumnHeader, false, flatRowHeader,
			headerFontBold, false,
			showColumnHeader, false, showRowHeader,
			columnHeaderParent, string.Empty, rowHeaderParent, dataAreaParent, cornerParent,
			filterBarParent, filterBarHeaderParent, filterBarBackColor, filterBarForeColor,
			filterBarHeaderBackColor, filterBarHeaderForeColor, autoFilterMode)
		{
		}

		[FpDescription("SheetSkin")]
		public SheetSkin(string name, System.Drawing.Color backColor, System.Drawing.Color cellBackColor,
			System.Drawing.Color cellForeColor, System.Drawing.Color gridLineColor, GridLines gridLines, 
			System.Drawing.Color headerBackColor, System.Drawing.Color footerBackColor, System.Drawing.Color headerForeColor, System.Drawing.Color footerForeColor,
			System.Drawing.Color selectionBackColor, System.Drawing.Color selectionForeColor,
			System.Drawing.Color evenRowBackColor, System.Drawing.Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, 
			bool headerFontBold, bool footerFontBold,
			bool showColumnHeader, bool showColumnFooter, bool showRowHeader,
			string columnHeaderParent, string columnFooterParent, string rowHeaderParent, string dataAreaParent, string cornerParent) : 
			this(name, backColor, cellBackColor, cellForeColor,
			gridLineColor, gridLines, 
			headerBackColor, footerBackColor, headerForeColor, footerForeColor,
			selectionBackColor, selectionForeColor,
			evenRowBackColor, oddRowBackColor,
			flatColumnHeader, flatColumnFooter, flatRowHeader, 
			headerFontBold, footerFontBold,
			showColumnHeader, showColumnFooter, showRowHeader,
			columnHeaderParent, columnFooterParent, rowHeaderParent, dataAreaParent, cornerParent,
			DefaultStyleCollection.SkinFilterBarStyle.Name, DefaultStyleCollection.SkinFilterBarHeaderStyle.Name, 
			Color.Empty,
			Color.Empty,
			Color.Empty,
			Color.Empty,
			AutoFilterMode.FilterGadget)
		{
		}

		/// <summary>
		/// Creates a new skin with the specified settings.  The values specific to features new in the FarPoint.Win.Spread product are included.
		/// </summary>
		/// <param name="name">Skin name.</param>
		/// <param name="backColor">Sheet background color.</param>
		/// <param name="cellBackColor">Cell background color.</param>
		/// <param name="cellForeColor">Cell foreground color.</param>
		/// <param name="gridLineColor">Gridline color.</param>
		/// <param name="gridLines">The gridlines to present.</param>
		/// <param name="headerBackColor">Header background color.</param>
		/// <param name="footerBackColor">Footer background color.</param>
		/// <param name="headerForeColor">Header foreground color.</param>
		/// <param name="footerForeColor">Footer foreground color.</param>
		/// <param name="selectionBackColor">Selection background color.</param>
		/// <param name="selectionForeColor">Selection foreground color.</param>
		/// <param name="evenRowBackColor">Primary alternating row background color.</param>
		/// <param name="oddRowBackColor">Secondary alternating row background color.</param>
		/// <param name="flatColumnHeader">Flat column header.</param>
		/// <param name="flatColumnFooter">Flat column footer.</param>
		/// <param name="flatRowHeader">Flat row header.</param>
		/// <param name="headerFontBold">Header font bold.</param>
		/// <param name="footerFontBold">Footer font bold.</param>
		/// <param name="showColumnHeader">Whether to show column header area.</param>
		/// <param name="showColumnFooter">Whether to show column footer area.</param>
		/// <param name="showRowHeader">Whether to show row header area.</param>
		/// <param name="columnHeaderParent">Column header parent style.</param>
		/// <param name="columnFooterParent">Column footer parent style.</param>
		/// <param name="rowHeaderParent">Row header parent style.</param>
		/// <param name="dataAreaParent">Data area parent style.</param>
		/// <param name="cornerParent">Sheet corner parent style.</param>
		/// <param name="filterBarParent">Name of the parent style for the FilterBar.</param>
		/// <param name="filterBarHeaderParent">Name of the parent style for the FilterBar column headers.</param>
		/// <param name="filterBarBackColor">FilterBar background color.</param>
		/// <param name="filterBarForeColor">FilterBar foreground color.</param>
		/// <param name="filterBarHeaderBackColor">FilterBar column headers background color.</param>
		/// <param name="filterBarHeaderForeColor">FilterBar column headers foreground color.</param>
		/// <param name="autoFilterMode">Determines how a user can display and use the AutoFilter feature.</param>
		[Description("Creates a new skin with the specified settings.")]
		public SheetSkin(string name, System.Drawing.Color backColor, System.Drawing.Color cellBackColor,
			System.Drawing.Color cellForeColor, System.Drawing.Color gridLineColor, GridLines gridLines, 
			System.Drawing.Color headerBackColor, System.Drawing.Color footerBackColor, System.Drawing.Color headerForeColor, System.Drawing.Color footerForeColor,
			System.Drawing.Color selectionBackColor, System.Drawing.Color selectionForeColor,
			System.Drawing.Color evenRowBackColor, System.Drawing.Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, 
			bool headerFontBold, bool footerFontBold,
			bool showColumnHeader, bool showColumnFooter, bool showRowHeader,
			string columnHeaderParent, string columnFooterParent, string rowHeaderParent, string dataAreaParent, string cornerParent,
			string filterBarParent, string filterBarHeaderParent, Color filterBarBackColor, Color filterBarForeColor, Color filterBarHeaderBackColor, Color filterBarHeaderForeColor, AutoFilterMode autoFilterMode)
		{
			Init(
				name, backColor, cellBackColor,
				cellForeColor, gridLineColor, gridLines,
				headerBackColor, footerBackColor, headerForeColor, footerForeColor,
				selectionBackColor, selectionForeColor,
				evenRowBackColor, oddRowBackColor,
				flatColumnHeader, flatColumnFooter, flatRowHeader,
				headerFontBold, footerFontBold,
				showColumnHeader, showColumnFooter, showRowHeader,
				columnHeaderParent, columnFooterParent, rowHeaderParent, dataAreaParent, cornerParent,
				filterBarParent, filterBarHeaderParent, filterBarBackColor, filterBarForeColor,
				filterBarHeaderBackColor, filterBarHeaderForeColor, autoFilterMode
				);

		}

		/// <summary>
		/// This is the single place the explicit-value constructors set fields, so a field added to
		/// the class must be added to the parameter list here.
		/// </summary>
		private void Init(string name, System.Drawing.Color backColor, System.Drawing.Color cellBackColor,
			System.Drawing.Color cellForeColor, System.Drawing.Color gridLineColor, GridLines gridLines, 
			System.Drawing.Color headerBackColor, System.Drawing.Color footerBackColor, System.Drawing.Color headerForeColor, System.Drawing.Color footerForeColor,
			System.Drawing.Color selectionBackColor, System.Drawing.Color selectionForeColor,
			System.Drawing.Color evenRowBackColor, System.Drawing.Color oddRowBackColor, 
			bool flatColumnHeader, bool flatColumnFooter, bool flatRowHeader, 
			bool headerFontBold, bool footerFontBold,
			bool showColumnHeader, bool showColumnFooter, bool showRowHeader,
			string columnHeaderParent, string columnFooterParent, string rowHeaderParent, string dataAreaParent, string cornerParent,
			string filterBarParent, string filterBarHeaderParent, Color filterBarBackColor, Color filterBarForeColor, Color filterBarHeaderBackColor, Color filterBarHeaderForeColor, AutoFilterMode autoFilterMode)
		{

			_name = name;
			_backColor = backColor;
			_cellBackColor = cellBackColor;
			_cellForeColor = cellForeColor;
			_gridLines = gridLines;
			_gridLineColor = gridLineColor;	
			_headerBackColor = headerBackColor;
			_headerForeColor = headerForeColor;	
			_footerBackColor = footerBackColor;
			_footerForeColor = footerForeColor;
			_selectionBackColor = selectionBackColor;
			_selectionForeColor = selectionForeColor;	
			_evenRowBackColor = evenRowBackColor;
			_oddRowBackColor = oddRowBackColor;
			_flatColumnHeader = flatColumnHeader;
			_flatColumnFooter = flatColumnFooter;
			_flatRowHeader = flatRowHeader;
			_headerFontBold = headerFontBold;
			_footerFontBold = footerFontBold;
			_showColumnHeader = showColumnHeader;
			_showColumnFooter = showColumnFooter;
			_showRowHeader = showRowHeader;
			_columnHeaderParent = columnHeaderParent;
			_columnFooterParent = columnFooterParent;
			_rowHeaderParent = rowHeaderParent;
			_dataAreaParent = dataAreaParent;
			_cornerParent = cornerParent;
			_filterBarBackColor = filterBarBackColor;
			_filterBarForeColor = filterBarForeColor;
			_filterBarHeaderBackColor = filterBarHeaderBackColor;
			_filterBarHeaderForeColor = filterBarHeaderForeColor;
			_autoFilterMode = autoFilterMode;
			_filterBarParent = filterBarParent;
			_filterBarHeaderParent = filterBarHeaderParent;
			
		}
		/// <summary>
		/// Creates a new skin from an existing <see cref="FarPoint.Win.Spread.SheetView"/> object.
		/// </summary>
		/// <param name="sheetView">An existing <see cref="FarPoint.Win.Spread.SheetView"/> object.</param>
		/// <remarks>You can use this property to create a new custom skin from an existing <see cref="FarPoint.Win.Spread.SheetView"/> object.  If you create a skin from the default new <see cref="FarPoint.Win.Spread.SheetView"/> object, it is the default skin.</remarks>
		/// <example>
		/// <code language="cs">
		/// FarPoint.Win.Spread.SheetSkin skin = 
		///		new FarPoint.Win.Spread.SheetSkin(new FarPoint.Win.Spread.SheetView());
		/// </code>
		/// </example>
		public SheetSkin(SheetView sheetView)
		{
			//Get skin info from sheetView.

			if (sheetView == null)
				sheetView =  new SheetView((ISheetDataModel)null, new NamedStyleCollection());


			_backColor = sheetView.GrayAreaBackColor;

			// Gridlines count as present when their type is anything other than None. Both present
			// gives Both, and a single axis gives Vertical or Horizontal.
			if (sheetView.HorizontalGridLine.Type != GridLineType.None && sheetView.VerticalGridLine.Type != GridLineType.None)
				_gridLines = GridLines.Both;
			else if (sheetView.VerticalGridLine.Type != GridLineType.None)
				_gridLines = GridLines.Vertical;
			else if (sheetView.HorizontalGridLine.Type != GridLineType.None)
				_gridLines = GridLines.Horizontal;
			else _gridLines = GridLines.None;


			// Only the horizontal gridline colour is read. Applying the skin later gives both axes
			// this one colour.
			_gridLineColor = sheetView.HorizontalGridLine.Color;

            // Bold is read only when the column header style sets a font. Otherwise the flag keeps
            // its default of false.
            if (sheetView.ColumnHeader.DefaultStyleInternal.Font != null)
			{
				_headerFontBold = sheetView.ColumnHeader.DefaultStyleInternal.Font.Bold;
			}
            if (sheetView.ColumnFooter.DefaultStyleInternal.Font != null)
			{
				_footerFontBold = sheetView.ColumnFooter.DefaultStyleInternal.Font.Bold;
			}

			// A null footer-corner border means a raised footer. A LineBorder with a Left side
			// marks it flat.
			if (sheetView.ColumnFooterSheetCornerStyleInternal.Border == null)
			{
				_flatColumnFooter = false;
			}
			else if (sheetView.ColumnFooterSheetCornerStyleInternal.Border is LineBorder)
			{
				LineBorder b = (LineBorder)sheetView.ColumnFooterSheetCornerStyleInternal.Border;
				if (b.Left && b.Bottom)
				{
					_flatColumnFooter = true;
				}
				else if (b.Left)
				{
					_flatColumnFooter = true;
				}
			}
			// Sheet corner border mapping: Left and Bottom together mean both headers are flat,
			// Left alone means only the column header, and Bottom alone means only the row header.
			// Any other border leaves both flags false.
			if (sheetView.SheetCornerStyle.Border == null)
			{
				_flatColumnHeader = _flatRowHeader = false;
			}
			else if (sheetView.SheetCornerStyle.Border is LineBorder)
			{
				LineBorder b = (LineBorder)sheetView.SheetCornerStyle.Border;
				if (b.Left && b.Bottom)
				{
					_flatColumnHeader = _flatRowHeader = true;
				}
				else if (b.Left)
				{
					_flatColumnHeader = true;
				}
				else if (b.Bottom)
				{
					_flatRowHeader = true;
				}
			}
					
			_headerBackColor = sheetView.ColumnHeader.DefaultStyleInternal.BackColor;
			_headerForeColor = sheetView.ColumnHeader.DefaultStyleInternal.ForeColor;
			_footerBackColor = sheetView.ColumnFooter.DefaultStyleInternal.BackColor;
			_footerForeColor = sheetView.ColumnFooter.DefaultStyleInternal.ForeColor;
			_showColumnFooter = sheetView.ColumnFooterVisible;
			
			_selectionBackColor = sheetView.SelectionBackColor;
			_selectionForeColor = sheetView.SelectionForeColor;

			_cellBackColor = sheetView.DefaultStyle.BackColor;
			_cellForeColor = sheetView.DefaultStyle.ForeColor;
			// The even and odd colours come from the first two alternating-row entries.
			_evenRowBackColor = sheetView.AlternatingRows[0].BackColor;
			_oddRowBackColor = sheetView.AlternatingRows[1].BackColor;

			_showColumnHeader = sheetView.ColumnHeaderVisible;
			_showRowHeader = sheetView.RowHeaderVisible;

			_columnHeaderParent = sheetView.ColumnHeaderDefault.Parent;
			_columnFooterParent = sheetView.ColumnFooterDefault.Parent;
			_rowHeaderParent = sheetView.RowHeaderDefault.Parent;
			_dataAreaParent = sheetView.DefaultStyle.Parent;
			_cornerParent = sheetView.SheetCornerStyle.Parent;

			_columnFooterParent = sheetView.ColumnFooterDefault.Parent;

			_autoFilterMode = sheetView.AutoFilterMode;

            // When the filter bar has no default style, the filter-bar colours and parent keep
            // their field-initializer defaults.
            if (sheetView.FilterBar.DefaultStyle != null)
            {
                _filterBarBackColor = sheetView.FilterBar.DefaultStyle.BackColor;
                _filterBarForeColor = sheetView.FilterBar.DefaultStyle.ForeColor;
                _filterBarParent = sheetView.FilterBar.DefaultStyle.Parent;
            }

			// Unlike the filter bar itself, the filter-bar header style is read without a null
			// check.
			_filterBarHeaderBackColor = sheetView.FilterBarHeaderStyle.BackColor;
			_filterBarHeaderForeColor = sheetView.FilterBarHeaderStyle.ForeColor;
			_filterBarHeaderParent = sheetView.FilterBarHeaderStyle.Parent;

		}
		protected SheetSkin(SerializationInfo info, StreamingContext context)
		{
			// Every field before the version check must exist in every saved version, or
			// GetString/GetValue throws SerializationException.
			int version = info.GetInt32("SheetSkin_saveVersion");
			_name = info.GetString("name");
			_backColor = (Color)info.GetValue("backColor", typeof(System.Drawing.Color));
			_cellBackColor = (Color)info.GetValue("cellBackColor", typeof(System.Drawing.Color));
			_cellForeColor = (Color)info.GetValue("cellForeColor", typeof(System.Drawing.Color));
			_gridLines = (GridLines)info.GetValue("gridLines", typeof(GridLines));
			_gridLineColor = (Color)info.GetValue("gridLineColor", typeof(System.Drawing.Color));
            _headerBackColor = (Color)info.GetValue("headerBackColor", typeof(System.Drawing.Color));
			_headerForeColor = (Color)info.GetValue("headerForeColor", typeof(System.Drawing.Color));
			_flatColumnHeader = info.GetBoolean("flatColumnHeader");
			_footerBackColor = (Color)info.GetValue("footerBackColor", typeof(System.Drawing.Color));
			_footerForeColor = (Color)info.GetValue("footerForeColor", typeof(System.Drawing.Color));
			_flatColumnFooter = info.GetBoolean("flatColumnFooter");
			_footerFontBold = info.GetBoolean("footerFontBold");
			_flatRowHeader = info.GetBoolean("flatRowHeader");
			_headerFontBold = info.GetBoolean("headerFontBold");

			_selectionBackColor = (Color)info.GetValue("selectionBackColor", typeof(System.Drawing.Color));
			_selectionForeColor = (Color)info.GetValue("selectionForeColor", typeof(System.Drawing.Color));
			_evenRowBackColor = (Color)info.GetValue("evenRowBackColor", typeof(System.Drawing.Color));
			_oddRowBackColor = (Color)info.GetValue("oddRowBackColor", typeof(System.Drawing.Color));
			_showColumnHeader = info.GetBoolean("showColumnHeader");
			_showColumnFooter = info.GetBoolean("showColumnFooter");
			_showRowHeader = info.GetBoolean("showRowHeader");
			_columnHeaderParent = info.GetString("columnHeaderParent");
			_columnFooterParent = info.GetString("columnFooterParent");
			_rowHeaderParent = info.GetString("rowHeaderParent");
			_dataAreaParent = info.GetString("dataAreaParent");
			_cornerParent = info.GetString("cornerParent");

			// Saves at version 1 carry no filter-bar fields. Loading one keeps the
			// field-initializer defaults for those fields, since initializers run before this
			// constructor body.
			if (version > 1)
			{
				_filterBarBackColor = (Color)info.GetValue("filterBarBackColor", typeof(System.Drawing.Color));
				_filterBarForeColor = (Color)info.GetValue("filterBarForeColor", typeof(System.Drawing.Color));
				_filterBarHeaderForeColor = (Color)info.GetValue("filterBarHeaderForeColor", typeof(System.Drawing.Color));
				_filterBarHeaderBackColor = (Color)info.GetValue("filterBarHeaderBackColor", typeof(System.Drawing.Color));
				_autoFilterMode = (AutoFilterMode)info.GetValue("autoFilterMode", typeof(AutoFilterMode));
				_filterBarHeaderParent = info.GetString("filterBarHeaderParent");
				_filterBarParent = info.GetString("filterBarParent");
			}
		}

		/// <summary>
		/// Handles serialization.
		/// </summary>
		/// <param name="info">Serialization information.</param>
		/// <param name="context">Streaming context.</param>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The version written here is always 2, so a newly saved skin always includes the
			// filter-bar fields.
			info.AddValue("SheetSkin_saveVersion", saveVersion);
			info.AddValue("name", _name);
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
			info.AddValue("evenRowBackColor", _evenRowBackColor);
			info.AddValue("oddRowBackColor", _oddRowBackColor);
			info.AddValue("showColumnHeader", _showColumnHeader);
			info.AddValue("showColumnFooter", _showColumnFooter);
			info.AddValue("showRowHeader", _showRowHeader);
			info.AddValue("columnHeaderParent", _columnHeaderParent);
			info.AddValue("columnFooterParent", _columnFooterParent);
			info.AddValue("rowHeaderParent", _rowHeaderParent);
			info.AddValue("dataAreaParent", _dataAreaParent);
			info.AddValue("cornerParent", _cornerParent);
			info.AddValue("filterBarBackColor", _filterBarBackColor);
			info.AddValue("filterBarForeColor", _filterBarForeColor);
			info.AddValue("filterBarHeaderBackColor", _filterBarHeaderBackColor);
			info.AddValue("filterBarHeaderForeColor", _filterBarHeaderForeColor);
			info.AddValue("autoFilterMode", _autoFilterMode);
			info.AddValue("filterBarParent", _filterBarParent);
			info.AddValue("filterBarHeaderParent", _filterBarHeaderParent);		
		}
		/// <summary>
		/// Gets the skin name.
		/// </summary>
		/// <value>The skin name.</value>
		/// <remarks>This name is used by the <see cref="FarPoint.Win.Spread.SheetSkin.Apply"/> method to find a skin.</remarks>
		/// <seealso cref="FarPoint.Win.Spread.SheetSkin.Apply"/>
		[FpDescription("SheetSkin.Name")]
		public string Name
		{
			get
			{
				return _name;
			}
		}



		/// <summary>
		/// Gets the background color of the <see cref="FarPoint.Win.Spread.SheetView"/>.
		/// </summary>
		/// <value>The skin background color.</value>
		/// <remarks>You can use this property to view the background color that the skin uses.
		/// </remarks>
		[FpDescription("SheetSkin.BackColor")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return _backColor;
			}
		}
		/// <summary>
		/// Gets the background color of the cells.
		/// </summary>
		/// <value>The skin cell background color.</value>
		/// <remarks>Use this property to determine the cell background color that the skin uses.</remarks>
		[FpDescription("SheetSkin.CellBackColor")]
		public System.Drawing.Color CellBackColor
		{
			get
			{
				return _cellBackColor;
			}
		}
		/// <summary>
		/// Gets the foreground color of the cells.
		/// </summary>
		/// <value>The skin cell foreground color.</value>
		/// <remarks>Use this property to determine the cell foreground color that the skin uses.</remarks>
		[FpDescription("SheetSkin.CellForeColor")]
		public System.Drawing.Color CellForeColor
		{
			get
			{
				return _cellForeColor;
			}
		}
		/// <summary>
		/// Gets the gridlines of the skin.
		/// </summary>
		/// <value>The skin gridlines.</value>
		/// <remarks>You can use this property to view the skin gridlines.</remarks>
		[FpDescription("SheetSkin.GridLines")]
		public GridLines GridLines
		{
			get
			{
				return _gridLines;
			}
		}
		/// <summary>
		/// Gets the gridline color of the skin.
		/// </summary>
		/// <value>The skin gridline color.</value>
		/// <remarks>You can use this property to view the <see cref="FarPoint.Win.Spread.GridLine.Color"/> that the skin uses.</remarks>
		[FpDescription("SheetSkin.GridLineColor")]
		public System.Drawing.Color GridLineColor
		{
			get
			{
				return _gridLineColor;
			}
		}
		/// <summary>
		/// Gets the background color of the skin row headers and the column headers.
		/// </summary>
		/// <value>The header background color.</value>
		[FpDescription("SheetSkin.HeaderBackColor")]
		public System.Drawing.Color HeaderBackColor
		{
			get
			{
				return _headerBackColor;
			}
		}
		/// <summary>
		/// Gets the foreground color of the skin row headers and the column headers.
		/// </summary>
		/// <value>The header foreground color.</value>
		[FpDescription("SheetSkin.HeaderForeColor")]
		public System.Drawing.Color HeaderForeColor
		{
			get
			{
				return _headerForeColor;
			}
		}

		/// <summary>
		/// Gets the background color for the FilterBar.
		/// </summary>
		/// <value>The FilterBar background color.</value>
		[FpDescription("SheetSkin.FilterBarBackColor")]
		public Color FilterBarBackColor
		{
			get
			{
				return _filterBarBackColor;
			}
		}
		/// <summary>
		/// Gets the foreground color for the FilterBar.
		/// </summary>
		/// <value>The FilterBar foreground color.</value>
		[FpDescription("SheetSkin.FilterBarForeColor")]
		public Color FilterBarForeColor
		{
			get
			{
				return _filterBarForeColor;
			}
		}

		/// <summary>
		/// Gets the background color for the FilterBar column headers.
		/// </summary>
		/// <value>The FilterBar column headers background color.</value>
		[FpDescription("SheetSkin.FilterBarHeaderBackColor")]
		public Color FilterBarHeaderBackColor
		{
			get
			{
				return _filterBarHeaderBackColor;
			}
		}

		/// <summary>
		/// Gets the foreground color for the FilterBar column headers.
		/// </summary>
		/// <value>The FilterBar column headers foreground color.</value>
		[FpDescription("SheetSkin.FilterBarHeaderForeColor")]
		public Color FilterBarHeaderForeColor
		{
			get
			{
				return _filterBarHeaderForeColor;
			}
		}

		/// <summary>
		/// Gets a value determining how the AutoFilter feature is accessible to users.
		/// </summary>
		/// <value>How the AutoFilter feature is accessible to users.</value>
		[FpDescription("SheetSkin.AutoFilterMode")]
		public AutoFilterMode AutoFilterMode
		{
			get
			{
				return _autoFilterMode;
			}
		}

		/// <summary>
		/// Gets the name of the parent style to the FilterBar.
		/// </summary>
		/// <value>Name of the parent style to the FilterBar.</value>
		[FpDescription("SheetSkin.FilterBarParent")]
		public string FilterBarParent
		{
			get
			{
				return _filterBarParent;
			}
		}
		/// <summary>
		/// Gets the name of the parent style to the FilterBar column headers.
		/// </summary>
		/// <value>Name of the parent style to the FilterBar column headers.</value>
		[FpDescription("SheetSkin.FilterBarHeaderParent")]
		public string FilterBarHeaderParent
		{
			get
			{
				return _filterBarHeaderParent;
			}
		}

		/// <summary>
		/// Gets the background color of the skin row footers and the column footers.
		/// </summary>
		/// <value>The footer background color.</value>
		[FpDescription("SheetSkin.FooterBackColor")]
		public System.Drawing.Color FooterBackColor
		{
			get
			{
				return _footerBackColor;
			}
		}
		/// <summary>
		/// Gets the foreground color of the skin row footers and the column footers.
		/// </summary>
		/// <value>The footer foreground color.</value>
		[FpDescription("SheetSkin.FooterForeColor")]
		public System.Drawing.Color FooterForeColor
		{
			get
			{
				return _footerForeColor;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the column header is flat.
		/// </summary>
		/// <value>True if the column header is flat, otherwise false.</value>
		/// <remarks>Use this property to determine whether the column header has flat or raised gridlines.</remarks>
		[FpDescription("SheetSkin.FlatColumnHeader")]
		public bool FlatColumnHeader
		{
			get
			{
				return _flatColumnHeader;
			}
		}
		/// <summary>
		/// Gets a value indicating whether the column footer is flat.
		/// </summary>
		/// <value>True if the column footer is flat, otherwise false.</value>
		/// <remarks>Use this property to determine whether the column footer has flat or raised gridlines.</remarks>
		[FpDescription("SheetSkin.FlatColumnFooter")]
		public bool FlatColumnFooter
		{
			get
			{
				return _flatColumnFooter;
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the column and row headers are flat.
		/// </summary>
		/// <value>True if the column and row header are flat, otherwise false.</value>
		/// <remarks>Use this property to determine whether the column headers have flat or raised gridlines.</remarks>
		[FpDescription("SheetSkin.FlatRowHeader")]
		public bool FlatRowHeader
		{
			get
			{
				return _flatRowHeader;
			}
		}
		/// <summary>
		/// Gets a value indicating whether the row header and the column headers are bolded.
		/// </summary>
		/// <value>True if the row header and column header are bolded, otherwise false.        </value>
		[FpDescription("SheetSkin.HeaderFontBold")]
		public bool HeaderFontBold
		{
			get
			{
				return _headerFontBold;
			}
		}
		/// <summary>
		/// Gets a value indicating whether the column footer is bolded.
		/// </summary>
		/// <value>True if the column footer is bolded, otherwise false.</value>
		[FpDescription("SheetSkin.FooterFontBold")]
		public bool FooterFontBold
		{
			get
			{
				return _footerFontBold;
			}
		}

		/// <summary>
		/// Gets the background color of the skin selected cells.
		/// </summary>
		/// <value>The selection background color.</value>
		[FpDescription("SheetSkin.SelectionBackColor")]
		public System.Drawing.Color SelectionBackColor
		{
			get
			{
				return _selectionBackColor;
			}
		}
		/// <summary>
		/// Gets the foreground color of the skin selected cells.
		/// </summary>
		/// <value>The selection foreground color.</value>
		[FpDescription("SheetSkin.SelectionForeColor")]
		public System.Drawing.Color SelectionForeColor
		{
			get
			{
				return _selectionForeColor;
			}
		}
		/// <summary>
		/// Gets the even row background color of the skin cells.
		/// </summary>
		/// <value>The row even row background color.</value>
		[FpDescription("SheetSkin.EvenRowBackColor")]
		public System.Drawing.Color EvenRowBackColor
		{
			get
			{
				return _evenRowBackColor;
			}
		}
		/// <summary>
		/// Gets the odd row background color of the skin cells.
		/// </summary>
		/// <value>The row odd row background color.</value>
		[FpDescription("SheetSkin.OddRowBackColor")]
		public System.Drawing.Color OddRowBackColor
		{
			get
			{
				return _oddRowBackColor;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the column header is visible.
		/// </summary>
		/// <value>True if the column header is visible, otherwise false.</value>
		/// <remarks>Use this property to determine whether the column header is visible in the <see cref="FarPoint.Win.Spread.SheetView"/> object.</remarks>
		[FpDescription("SheetSkin.ShowColumnHeader")]
		public bool ShowColumnHeader
		{
			get
			{
				return _showColumnHeader;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the column footer is visible.
		/// </summary>
		/// <value>True if the column footer is visible, otherwise false.</value>
		/// <remarks>Use this property to determine whether the column footer is visible in the <see cref="FarPoint.Win.Spread.SheetView"/> object.</remarks>
		[FpDescription("SheetSkin.ShowColumnFooter")]
		public bool ShowColumnFooter
		{
			get
			{
				return _showColumnFooter;
			}
		}
		/// <summary>
		/// Gets a value indicating whether the row header is visible.
		/// </summary>
		/// <value>True if the row header is visible, otherwise false.</value>
		/// <remarks>Use this property to determine whether the row header is visible in the <see cref="FarPoint.Win.Spread.SheetView"/> object.</remarks>
		[FpDescription("SheetSkin.ShowRowHeader")]
		public bool ShowRowHeader
		{
			get
			{
				return _showRowHeader;
			}
		}

		/// <summary>
		/// Gets the name of the parent style to the column headers.
		/// </summary>
		/// <value>Name of the parent to the column headers.</value>
		[FpDescription("SheetSkin.ColumnHeaderParent")]
		public string ColumnHeaderParent
		{
			get
			{
				return _columnHeaderParent;
			}
		}
		/// <summary>
		/// Gets the name of the parent style to the column footers.
		/// </summary>
		/// <value>Name of the parent to the column footers.</value>
		[FpDescription("SheetSkin.ColumnFooterParent")]
		public string ColumnFooterParent
		{
			get
			{
				return _columnFooterParent;
			}
		}
		/// <summary>
		/// Gets the name of the parent style to the row headers.
		/// </summary>
		/// <value>Name of the parent to the row headers.</value>
		[FpDescription("SheetSkin.RowHeaderParent")]
		public string RowHeaderParent
		{
			get
			{
				return _rowHeaderParent;
			}
		}

		/// <summary>
		/// Gets the name of the parent style to the data area.
		/// </summary>
		/// <value>Name of the parent to the data area.</value>
		[FpDescription("SheetSkin.DataAreaParent")]
		public string DataAreaParent
		{
			get
			{
				return _dataAreaParent;
			}
		}

		/// <summary>
		/// Gets the name of the parent style to the sheet corner.
		/// </summary>
		/// <value>Name of the parent to the sheet corner.</value>
		[FpDescription("SheetSkin.CornerParent")]
		public string CornerParent
		{
			get
			{
				return _cornerParent;
			}
		}
		/// <summary>
		/// Applies the skin to a spreadsheet.
		/// </summary>
		/// <param name="spread"><see cref="FarPoint.Win.Spread.RalraNo"/></param>
		/// <remarks>When you apply a skin, all sheets in the specified spreadsheet take on the skin settings.  They will change, for example, to the settings of the background color and gridlines of the skin.  Use this method to create a sheet with a custom appearance by using the skin settings.
		/// <para>If you are modifying an existing sheet, use the <see cref="FarPoint.Win.Spread.SheetSkin.Apply(FarPoint.Win.Spread.SheetView)"/> method instead.</para></remarks>
		/// <seealso cref="FarPoint.Win.Spread.SheetSkin.Apply(FarPoint.Win.Spread.SheetView)"/>
		[FpDescription("SheetSkin.Apply")]
		public void Apply(RalraNo spread)
		{
			// Only the active sheet and its child sheets are changed. Other sheets need their own
			// Apply call.
			Apply(spread.ActiveSheet);

			//Only apply to active sheet, advanced users need to iterate the sheets.
		}

		/// <summary>
		/// Applies the skin to a specific sheet.
		/// </summary>
		/// <param name="sheet">
		/// <see cref="FarPoint.Win.Spread.SheetView"/>
		/// </param>
		/// <remarks>Use this method when you are applying the skin to a sheet.
		/// <para>To create a new <see cref="FarPoint.Win.Spread.SheetView"/> object that uses the skin appearance, use the <see cref="FarPoint.Win.Spread.SheetSkin.Apply(FarPoint.Win.Spread.RalraNo)"/>.</para></remarks>
		/// <seealso cref="FarPoint.Win.Spread.SheetSkin.Apply(FarPoint.Win.Spread.RalraNo)"/>
		[FpDescription("SheetSkin.ApplyToSpecificSheet")]
		public virtual void Apply(SheetView sheet)
		{
			ApplyToSheet(sheet,false);
		}
		internal void ApplyToSheet(SheetView sheet,bool forceJoin)
		{
			// A null sheet, or one that reports HasDefaultStyle, is left untouched; neither the
			// sheet nor its children are changed.
			if(sheet != null && !sheet.HasDefaultStyle)
			{
				StyleInfo style ;
				// In flatten-style mode the column, footer, row-header and data-area defaults are
				// written only when this is false. It is true when the caller forces a join or the
				// owning spread has touch focus.
				bool setWhenJoinSheet = forceJoin || (sheet.RalraNo != null && sheet.RalraNo.hasTouchFocus);
				// Flatten-style mode writes colours and fonts onto the default column or row, or
				// as a worksheet style format. Otherwise whole StyleInfo objects replace the
				// default styles.
				bool isFlattenStyleMode = sheet.Worksheet.AutoStyleResolver.IsFlattenStyleMode();
				// Under the Protect legacy behaviour, each new StyleInfo inherits the Locked value
				// of the style it replaces. This only happens if the skin did not set Locked and
				// the old style did, so applying a skin keeps cell protection as it was.
				bool compatLockStyle = (sheet.Worksheet.AutoStyleResolver.LegacyBehaviors & LegacyBehaviors.Protect) != 0;
				// Each area's style is a new StyleInfo chained to the parent named in the skin.
				// Properties the skin does not set fall through to that parent.
				style = new StyleInfo(_columnHeaderParent);
				sheet.GrayAreaBackColor = this.BackColor;

                //Convert the gridline style
				switch(this.GridLines)
				{
					case GridLines.None:
						sheet.HorizontalGridLine = new GridLine(GridLineType.None);
						sheet.VerticalGridLine = new GridLine(GridLineType.None);
						break;

					case GridLines.Horizontal:
						sheet.HorizontalGridLine = new GridLine(GridLineType.Flat, this._gridLineColor);
						sheet.VerticalGridLine = new GridLine(GridLineType.None);
						break;

					case GridLines.Vertical:
						sheet.HorizontalGridLine = new GridLine(GridLineType.None);
						sheet.VerticalGridLine = new GridLine(GridLineType.Flat, this._gridLineColor);
						break;

					case GridLines.Both:
						sheet.HorizontalGridLine = new GridLine(GridLineType.Flat, this._gridLineColor);
						sheet.VerticalGridLine = new GridLine(GridLineType.Flat, this._gridLineColor);
						break;
				}

                //Set the column header settings
				if (this.HeaderFontBold)
				{
					// Each bold area reads its font from its own current style before that style
					// is replaced, so the new bold font matches the old face and size.
					System.Drawing.Font from;
					if (sheet.NamedStyles != null)
					{
						// Composing through the named styles resolves an inherited font, so the
						// bold font is built from the face and size actually shown, not just a
						// locally set one.
						from = sheet.NamedStyles.Compose(sheet.ColumnHeader.DefaultStyleInternal, null).Font;
					}
					else
					{
						from = sheet.ColumnHeader.DefaultStyleInternal.Font;
					}
					if (from == null)
					{
                        // If no font is set anywhere, the control default font is used, so the
                        // Font constructor never receives null.
                        from = System.Windows.Forms.Control.DefaultFont;
                    }
					// Combining Bold with the existing style keeps italic, underline or strikeout
					// from the source font. For example, an Italic source becomes Bold | Italic.
					style.Font = new System.Drawing.Font(from, FontStyle.Bold | from.Style);
				}
                if (FlatColumnHeader)
                {
                    sheet.ColumnHeaderHorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
                    sheet.ColumnHeaderVerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
                    sheet.SheetCornerVerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
                }
                else
                {
                    sheet.ColumnHeaderHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
                    sheet.ColumnHeaderVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
                    sheet.SheetCornerVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
                }
				if (this.FlatColumnFooter)
				{
					sheet.ColumnFooterHorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
					sheet.ColumnFooterVerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
					sheet.ColumnFooterSheetCornerVerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
				}
				else
				{
					sheet.ColumnFooterHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
					sheet.ColumnFooterVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
					sheet.ColumnFooterSheetCornerVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
				}
                style.BackColor = this.HeaderBackColor;
				style.ForeColor = this.HeaderForeColor;
				

				// An explicit header colour turns visual styles off so the colour is drawn.
				// Color.Empty leaves visual styles on Auto so the theme paints the header.
				if (this.HeaderBackColor != Color.Empty)
					style.VisualStyles = VisualStyles.Off;
				else style.VisualStyles = VisualStyles.Auto;

				if(isFlattenStyleMode)
				{
					// A sheet with no columns gets no column defaults in flatten mode.
					if(!setWhenJoinSheet && sheet.ColumnCount > 0)
					{
						Columns.DefaultColumn colDef = sheet.ColumnHeader.Columns.Default;
						colDef.Font = style.Font;
						colDef.BackColor = style.BackColor;
						colDef.ForeColor = style.ForeColor;
						colDef.VisualStyles = style.VisualStyles;
					}
				}
				else
				{
                    // The old Locked value is copied only when the new style leaves Locked unset.
                    // A value set by the skin is never overwritten.
                    if (compatLockStyle && !style.IsLockedSet() && sheet.ColumnHeader.DefaultStyleInternal.IsLockedSet())
                    {
                        style.Locked = sheet.ColumnHeader.DefaultStyleInternal.Locked;
                    }

					sheet.ColumnHeader.DefaultStyleInternal = style;
				}

				//For column footer
				style = new StyleInfo(this._columnFooterParent);

				if (this.FooterFontBold)
				{
					System.Drawing.Font from;
					if (sheet.NamedStyles != null)
					{
						from = sheet.NamedStyles.Compose(sheet.ColumnFooter.DefaultStyleInternal, null).Font;
					}
					else
					{
						from = sheet.ColumnFooter.DefaultStyleInternal.Font;
					}
					if (from == null)
                    {
                        from = System.Windows.Forms.Control.DefaultFont;
                    }
					style.Font = new System.Drawing.Font(from, FontStyle.Bold | from.Style);
				}
				style.BackColor = this.FooterBackColor;
				style.ForeColor = this.FooterForeColor;

			
				if (this.FooterBackColor != Color.Empty)
					style.VisualStyles = VisualStyles.Off;
				else style.VisualStyles = VisualStyles.Auto;

				if(isFlattenStyleMode)
				{
					if(!setWhenJoinSheet && sheet.ColumnCount > 0)
					{
						Columns.DefaultColumn colDef = sheet.ColumnFooter.Columns.Default;
						colDef.Font = style.Font;
						colDef.BackColor = style.BackColor;
						colDef.ForeColor = style.ForeColor;
						colDef.VisualStyles = style.VisualStyles;
					}
				}
				else
				{
					if (compatLockStyle && !style.IsLockedSet() && sheet.ColumnFooter.DefaultStyleInternal.IsLockedSet())
					{
						style.Locked = sheet.ColumnFooter.DefaultStyleInternal.Locked;
					}
					sheet.ColumnFooter.DefaultStyleInternal = style;
				}

				//For RowHeader

				style = new StyleInfo(this._rowHeaderParent);

				if (this.HeaderFontBold)
				{
					System.Drawing.Font from;
					if (sheet.NamedStyles != null)
					{
						// The row header reads its font from RowHeader.DefaultStyle but assigns
						// DefaultStyleInternal below.
						from = sheet.NamedStyles.Compose(sheet.RowHeader.DefaultStyle, null).Font;
					}
					else
					{
						from = sheet.RowHeader.DefaultStyle.Font;
					}
					if (from == null)
                    {
                        from = System.Windows.Forms.Control.DefaultFont;
                    }
					style.Font = new System.Drawing.Font(from, FontStyle.Bold | from.Style);
				}

				if (this.FlatRowHeader)
				{
					sheet.RowHeaderHorizontalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
					sheet.RowHeaderVerticalGridLine = new GridLine(GridLineType.Flat, _gridLineColor);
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

				style.BackColor = this.HeaderBackColor;
				style.ForeColor = this.HeaderForeColor;

			
				if (this.HeaderBackColor != Color.Empty)
					style.VisualStyles = VisualStyles.Off;
				else style.VisualStyles = VisualStyles.Auto;
				if(isFlattenStyleMode)
				{
					// In flatten mode the row-header defaults are written only when the sheet has
					// at least one row.
					if(!setWhenJoinSheet && sheet.RowCount > 0)
					{
						Rows.DefaultRow rowDef = sheet.RowHeader.Rows.Default;
						rowDef.Font = style.Font;
						rowDef.BackColor = style.BackColor;
						rowDef.ForeColor = style.ForeColor;
						rowDef.VisualStyles = style.VisualStyles;
					}
				}
				else
				{
					if (compatLockStyle && !style.IsLockedSet() && sheet.RowHeader.DefaultStyle.IsLockedSet())
					{
						style.Locked = sheet.RowHeader.DefaultStyle.Locked;
					}

					sheet.RowHeader.DefaultStyleInternal = style;
				}

				//For corner
				style = new StyleInfo(this._cornerParent);
				style.BackColor = this.HeaderBackColor;
				style.ForeColor = this.HeaderForeColor;
				if (this.HeaderFontBold)
				{
					System.Drawing.Font from;
					if (sheet.NamedStyles != null)
					{
						from = sheet.NamedStyles.Compose(sheet.SheetCorner.DefaultStyle, null).Font;
					}
					else
					{
						from = sheet.SheetCorner.DefaultStyle.Font;
					}
					if (from == null) from = System.Windows.Forms.Control.DefaultFont;
					style.Font = new System.Drawing.Font(from, FontStyle.Bold | from.Style);
				}

				
				if (this.HeaderBackColor != Color.Empty)
					style.VisualStyles = VisualStyles.Off;
				else style.VisualStyles = VisualStyles.Auto;

				// The sheet corner style is always replaced, even in flatten mode, unlike the
				// header, footer and data-area styles.
				if (compatLockStyle && !style.IsLockedSet() && sheet.SheetCorner.DefaultStyle.IsLockedSet())
				{
					style.Locked = sheet.SheetCorner.DefaultStyle.Locked;
				}
				sheet.SheetCornerStyleInternal = style;

				// The footer corner style is chained to the same parent as the sheet corner, but
				// it takes the footer colours and footer boldness.
				style = new StyleInfo(this._cornerParent);
				style.BackColor = this.FooterBackColor;
				style.ForeColor = this.FooterForeColor;
				if (this.FooterFontBold)
				{
					System.Drawing.Font from;
					if (sheet.NamedStyles != null)
					{
						from = sheet.NamedStyles.Compose(sheet.ColumnFooterSheetCornerStyleInternal, null).Font;
					}
					else
					{
						from = sheet.ColumnFooterSheetCornerStyleInternal.Font;
					}
					if (from == null) from = System.Windows.Forms.Control.DefaultFont;
					style.Font = new System.Drawing.Font(from, FontStyle.Bold | from.Style);
				}

				
				if (this.FooterBackColor != Color.Empty)
					style.VisualStyles = VisualStyles.Off;
				else style.VisualStyles = VisualStyles.Auto;

				sheet.ColumnFooterSheetCornerStyleInternal = style;

				style = new StyleInfo(_dataAreaParent);
				// Header, footer and selection visibility and colours are set directly on the
				// sheet, so they apply in both style modes.
				sheet.ColumnHeaderVisible = this.ShowColumnHeader;
				sheet.RowHeaderVisible = this.ShowRowHeader;
				sheet.ColumnFooterVisible = this.ShowColumnFooter;
				sheet.SelectionBackColor = this.SelectionBackColor;
				sheet.SelectionForeColor = this.SelectionForeColor;
				style.BackColor = this.CellBackColor;
				style.ForeColor = this.CellForeColor;

				// In flatten mode the alternating-row colours are not applied. Only the base cell
				// back and fore colours are written.
				if(isFlattenStyleMode)
				{
					if(!setWhenJoinSheet && sheet.ColumnCount > 0)
					{
						StyleFormat sf = StyleFormat.Empty;
						sf.Fill = new Fill(CellBackColor.ToColorData());
						sf.Font = new GrapeCity.Spreadsheet.Font(CellForeColor.ToColorData());
						((GrapeCity.Spreadsheet.Worksheet)sheet.Worksheet).SetStyleFormat(-1, 0, -1, sheet.ColumnCount - 1, sf);
					}
				}
				else
				{
					if (compatLockStyle && !style.IsLockedSet() && sheet.DefaultStyleInternal.IsLockedSet())
					{
						style.Locked = sheet.DefaultStyleInternal.Locked;
					}

					sheet.DefaultStyleInternal = style;
					// Two alternating row styles are kept, so indexes 0 and 1 below exist. Rows
					// cycle between the even and odd colours.
					sheet.StyleModel.AltRowCount = 2;

					sheet.AlternatingRows[0].BackColor = this.EvenRowBackColor;
					sheet.AlternatingRows[1].BackColor = this.OddRowBackColor;
					
				}

				// Filter-bar gridlines are always Raised in the skin gridline colour, whatever the
				// flat header and footer settings are.
				sheet.FilterBarVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
				sheet.FilterBarHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
				sheet.FilterBarHeaderHorizontalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);
				sheet.FilterBarHeaderVerticalGridLine = new GridLine(GridLineType.Raised, _gridLineColor);

				// AutoFilterMode is set before the filter-bar styles are replaced.
				sheet.AutoFilterMode = AutoFilterMode;

				style = new StyleInfo(this._filterBarHeaderParent);
				style.BackColor = this.FilterBarHeaderBackColor;
				style.ForeColor = this.FilterBarHeaderForeColor;
				if (this.FilterBarHeaderBackColor != Color.Empty)
					style.VisualStyles = VisualStyles.Off;
				else style.VisualStyles = VisualStyles.Auto;
				sheet.FilterBarHeaderStyle = style;
				
				style = new StyleInfo(this._filterBarParent);
				style.BackColor = this.FilterBarBackColor;
				style.ForeColor = this.FilterBarForeColor;
				if (this.FilterBarBackColor != Color.Empty)
					style.VisualStyles = VisualStyles.Off;
				else style.VisualStyles = VisualStyles.Auto;

				// FilterBar.DefaultStyle may be null. It is checked first so the Locked carry-over
				// reads only an existing style.
				if(sheet.FilterBar.DefaultStyle != null && compatLockStyle && !style.IsLockedSet() && sheet.FilterBar.DefaultStyle.IsLockedSet())
				{
					style.Locked = sheet.FilterBar.DefaultStyle.Locked;
				}

				sheet.FilterBar.DefaultStyle = style;

				// The flag is raised only around the ActiveSkin assignment, so code reached from
				// that setter can tell the skin is being applied rather than assigned directly.
				IsApplying = true;
				sheet.ActiveSkin = this;
				IsApplying = false;

				//Apply to child sheets
				ArrayList childSheetList = sheet.GetChildSheets();
				// Each child goes through Apply, so it recurses with forceJoin false even when the
				// parent call forced a join. Grandchildren are reached the same way.
				foreach(SheetView childSheet in childSheetList)
				{
					Apply(childSheet);
					childSheet.SetLockedStyles(isFlattenStyleMode,compatLockStyle,false);
				}
				// Locked styles are set on the parent after all children are done, so the parent's
				// state is settled last.
				sheet.SetLockedStyles(isFlattenStyleMode,compatLockStyle,false);

				// The cached sheet style is cleared once at the end, after every default style and
				// gridline has changed.
				sheet.Worksheet.ClearCachedSheetStyle(false);
			}
		}

		/// <summary>
		/// Applies the skin to a collection of sheets.
		/// </summary>
		/// <param name="sheets">A collection of <see cref="FarPoint.Win.Spread.SheetView"/> objects.</param>
		/// <exception cref="T:System.ArgumentNullException">The value of the 'sheets' argument is null.
		/// </exception>
		/// <remarks>You can use this method to change the skin for a group of sheets.</remarks>
		[FpDescription("SheetSkin.ApplySkinToCollection")]
		public void Apply(ICollection sheets)
		{
			if (sheets == null)
			{
				throw new ArgumentNullException("sheets");
			}
			foreach (object o in sheets)
			{
				// Items that are not SheetView are skipped silently. An empty collection does
				// nothing.
				if (o is SheetView)
					Apply((SheetView)o);
			}
		}
		/// <summary>
		/// Saves the skin to the file.
		/// </summary>
		/// <param name="fileName">The file in which to save the serialized skin.</param>
		/// <exception cref="T:System.ArgumentException">The value of the 'fileName' argument is null.
		/// </exception>
		/// <exception cref="T:System.Security.SecurityException">Access to the file is denied.
		/// </exception>
		/// <remarks>You can use this method to create a customized <see cref="FarPoint.Win.Spread.SheetSkin"/> object, which you can save in the .xml file format.  
		/// <para>FarPoint.Win.Spread provides multiple skins that you can use.</para></remarks>
		/// <example>
        /// In this example, a custom skin object is saved as an .xml file.
        /// <code>
		/// FarPoint.Win.Spread.SheetSkin skin = new FarPoint.Win.Spread.SheetSkin(
		///		"Custom",
		///		Color.White,
		///		Color.White,
		///		Color.Black,
		///		Color.Gray,
		///		FarPoint.Win.Spread.GridLines.Both, 
		///		Color.FromName("AppWorkspace"),
		///		FarPoint.Win.Themes.ThemePlugin.GetControlForeColor(), 
		///		Color.DarkBlue,
		///		Color.White,
		///		Color.White,
		///		Color.White,
		///		false, false, false, true, true);
		///
		///	FarPoint.Win.Spread.SheetSkin.Save(skin, @"C:\Skins\Custom.xml");
        /// </code>
		/// </example>
        [FpDescription("SheetSkin.SaveToFile")]
		public static void Save(SheetSkin skin, string fileName)
		{
			// A null skin throws ArgumentNullException before any file or message box is involved.
			if (skin == null)
				throw new ArgumentNullException("skin");
			
			try
			{
				WriteToFile(skin,fileName);
			}
			catch
			{
				// The user sees a message box with the target file name, then the original
				// exception is rethrown unchanged.
				string s = string.Format(SpreadResources.Strings.GetString("RalraNo.CantSaveCustomSkin"), fileName);		
				MessageBox.Show(s);
				throw;
			}
		}
		internal static void WriteToFile(SheetSkin info,string fileName)
		{
			if (info == null)
				throw new ArgumentNullException("skin");

			if (fileName == null)
			{
				// With no file name, the skin is written to the current directory as its name plus
				// ".skn". For example, a skin named "Custom" goes to Custom.skn.
				fileName = Path.Combine(Environment.CurrentDirectory, info.Name + ".skn");
			}
			Serializer.SaveObject(info, typeof(FarPoint.Win.Spread.ISerializeSupport), fileName, "SheetSkin");
		}
		/// <summary>
		/// Saves the skin to a stream.
		/// </summary>
		/// <param name="skin">The skin to save.</param>
		/// <param name="stream"><see cref="FarPoint.Win.Spread.SheetView"/> object.</param>        
		/// <example>
        /// <code>
		/// This code sample serializes the file and provides a memory stream 
		/// for the file to.
		/// 
		/// FarPoint.Win.Spread.SheetSkin customSkin = new FarPoint.Win.Spread.SheetSkin(
		///		"Custom",
		///		Color.White,
		///		Color.White,
		///		Color.Black,
		///		Color.Gray,
		///		FarPoint.Win.Spread.GridLines.Both, 
		///		Color.FromName("AppWorkspace"),
		///		FarPoint.Win.Themes.ThemePlugIn.GetControlForeColor(),
		///		Color.DarkBlue,
		///		Color.White,
		///		Color.White,
		///		Color.White,
		///		false, false, false, true, true);
		///
		///	System.IO.MemoryStream stream = new System.IO.MemoryStream();
		///		customSkin.Save(customSkin, stream);
		///
		///	stream.Position = 0;
		///	FarPoint.Win.Spread.SheetSkin loadedSkin = 
		///		FarPoint.Win.Spread.SheetSkin.Load(stream);
		///
		///	stream.Close();
        /// </code>
		/// </example>
        [FpDescription("SheetSkin.SaveToStream")]
		static public void Save(SheetSkin skin, Stream stream)
		{
			// The stream overload writes the same XML root name as the file overload, so either
			// Load overload can read the result.
			Serializer.SaveObject(skin, typeof(FarPoint.Win.Spread.ISerializeSupport), stream, "SheetSkin");
		}
		/// <summary>
		/// Loads the skin from a file.
		/// </summary>
		/// <param name="fileName">The file to load.</param>
		/// <exception cref="T:System.ArgumentNullException">The value of the 'fileName' argument is null.
		/// </exception>
		/// <exception cref="T:System.Security.SecurityException">Access to the file is denied.
		/// </exception>
		/// <remarks>You can use this method to create a <see cref="FarPoint.Win.Spread.SheetSkin"/> object from a .xml file that defines a skin.  You can create skins of your own or use a skin provided by FarPoint.Win.Spread.</remarks>
		/// <example>
		/// <code>
		/// This code example loads a file called "Custom.xml" as a new skin.
		/// FarPoint.Win.Spread.SheetSkin skin = 
		///		FarPoint.Win.Spread.SheetSkin.Load(@"C:\Skins\Custom.xml");
		/// </code>
		/// </example>
		[FpDescription("SheetSkin.LoadFromFile")]
		static public SheetSkin Load(string fileName)
		{
			try
			{
				// The root element name "SheetSkin" must match the one used when saving.
				return (SheetSkin)Serializer.LoadObject(typeof(SheetSkin), fileName, "SheetSkin");
			}
			catch
			{
				throw;
			}
		}
		/// <summary>
		/// Loads the SheetSkin from a stream.
		/// </summary>
		/// <param name="stream">The stream for the memory stream file.</param>
		/// <example>
		/// This code sample serializes the file and provides a memory stream 
		/// for the file to.
		/// <code>
		/// FarPoint.Win.Spread.SheetSkin customSkin = new FarPoint.Win.Spread.SheetSkin(
		///		"Custom",
		///		Color.White,
		///		Color.White,
		///		Color.Black,
		///		Color.Gray,
		///		FarPoint.Win.Spread.GridLines.Both, 
		///		Color.FromName("AppWorkspace"),
		///		FarPoint.Win.Themes.ThemePlugin.GetControlForeColor(), 
		///		Color.DarkBlue,
		///		Color.White,
		///		Color.White,
		///		Color.White,
		///		false, false, false, true, true);
		///
		///	System.IO.MemoryStream memStream = new System.IO.MemoryStream();
		///		customSkin.Save(customSkin, memStream);
		///
		///	memStream.Position = 0;
		///	FarPoint.Win.Spread.SheetSkin loadedSkin = 
		///		FarPoint.Win.Spread.SheetSkin.Load(memStream);
		///
		///	memStream.Close();
		///	</code>
		/// </example>
		[FpDescription("SheetSkin.LoadFromStream")]
		static public SheetSkin Load(Stream stream)
		{
			try
			{
				return (SheetSkin)Serializer.LoadObject(typeof(SheetSkin), stream, "SheetSkin");
			}
			catch
			{
				throw;
			}
		}

		public override bool Equals(object o)
		{
			if (o is SheetSkin)
			{
				SheetSkin other=(SheetSkin)o;
				// Every stored field takes part in the comparison. IsApplying does not, so a skin
				// compares equal to itself while it is being applied.
				if(_name==other._name&&
					_backColor==other._backColor&&
					_cellBackColor==other._cellBackColor&&
					_cellForeColor==other._cellForeColor&&
					_gridLines==other._gridLines&&
					_gridLineColor==other._gridLineColor&&
					_headerBackColor==other._headerBackColor&&
					_headerForeColor==other._headerForeColor&&
					_footerBackColor==other._footerBackColor&&
					_footerForeColor==other._footerForeColor&&
					_selectionBackColor==other._selectionBackColor&&
					_selectionForeColor==other._selectionForeColor&&
					_evenRowBackColor==other._evenRowBackColor&&
					_oddRowBackColor==other._oddRowBackColor&&
					_flatColumnHeader==other._flatColumnHeader&&
					_flatColumnFooter==other._flatColumnFooter&&
					_flatRowHeader==other._flatRowHeader&&
					_headerFontBold==other._headerFontBold&&
					_showColumnHeader==other._showColumnHeader&&
					_footerFontBold==other._footerFontBold&&
					_showColumnFooter==other._showColumnFooter&&
					_showRowHeader==other._showRowHeader&&
					_columnHeaderParent==other._columnHeaderParent&&
					_columnFooterParent==other._columnFooterParent&&
					_rowHeaderParent==other._rowHeaderParent&&
					_dataAreaParent==other._dataAreaParent&&
					_cornerParent==other._cornerParent&&
					_autoFilterMode==other._autoFilterMode&&
					_filterBarBackColor==other._filterBarBackColor&&
					_filterBarForeColor==other._filterBarForeColor&&
					_filterBarHeaderBackColor==other._filterBarHeaderBackColor&&
                    _filterBarHeaderForeColor==other._filterBarHeaderForeColor&& 
					_filterBarParent==other._filterBarParent &&
                    _filterBarHeaderParent==other._filterBarHeaderParent)
				{
					return true;
				}
			}

			return false;       
		}
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#region ISerializeSupport interface implements

		/// <summary>
		/// Serializes the object to an xml stream.
		/// </summary>
		/// <param name="w">The stream to which to save the serialized object.</param>
		/// <returns>
		///  True if successful; otherwise false.
		/// </returns>
		[FpDescription("SheetSkin.SaveToXML")]
		public bool Serialize(XmlTextWriter w)
		{		
			// A null or empty name is left out. On load, the field then keeps its prior value.
			if ( _name != null &&  _name.Length>0 )
				Serializer.SerializeString(_name, "Name", w);

			Serializer.SerializeColor(_backColor, "BackColor", w);
			Serializer.SerializeColor(_cellBackColor, "CellBackColor", w);
			Serializer.SerializeColor(_cellForeColor, "CellForeColor", w);
			Serializer.SerializeEnum((Enum)_gridLines, "GridLines", w);
			Serializer.SerializeColor(_gridLineColor, "GridLineColor", w);
			Serializer.SerializeColor(_headerBackColor, "HeaderBackColor", w);
			Serializer.SerializeColor(_headerForeColor, "HeaderForeColor", w);
			// Booleans are written as bool.ToString, which Deserialize lowercases before parsing.
			w.WriteElementString("FlatColumnHeader", _flatColumnHeader.ToString());
			Serializer.SerializeColor(_footerBackColor, "FooterBackColor", w);
			Serializer.SerializeColor(_footerForeColor, "FooterForeColor", w);
			w.WriteElementString("FlatColumnFooter", _flatColumnFooter.ToString());
			w.WriteElementString("FlatRowHeader", _flatRowHeader.ToString());
			w.WriteElementString("HeaderFontBold", _headerFontBold.ToString());
			w.WriteElementString("FooterFontBold", _footerFontBold.ToString());
			Serializer.SerializeColor(_selectionBackColor, "SelectionBackColor", w);
			Serializer.SerializeColor(_selectionForeColor, "SelectionForeColor", w);

			Serializer.SerializeColor(_evenRowBackColor, "EvenRowBackColor", w);
			Serializer.SerializeColor(_oddRowBackColor, "OddRowBackColor", w);
			w.WriteElementString("ShowColumnHeader", _showColumnHeader.ToString());
			w.WriteElementString("ShowColumnFooter", _showColumnFooter.ToString());
			w.WriteElementString("ShowRowHeader", _showRowHeader.ToString());
			Serializer.SerializeString(_columnHeaderParent, "ColumnHeaderParent", w);
			Serializer.SerializeString(_columnFooterParent, "ColumnFooterParent", w);
			Serializer.SerializeString(_rowHeaderParent, "RowHeaderParent", w);
			Serializer.SerializeString(_dataAreaParent, "DataAreaParent", w);
			Serializer.SerializeString(_cornerParent, "CornerParent", w);
			Serializer.SerializeColor(_filterBarBackColor, "FilterBarBackColor", w);
			Serializer.SerializeColor(_filterBarForeColor, "FilterBarForeColor", w);
			Serializer.SerializeColor(_filterBarHeaderBackColor, "FilterBarHeaderBackColor", w);
			Serializer.SerializeColor(_filterBarHeaderForeColor, "FilterBarHeaderForeColor", w);
			Serializer.SerializeEnum((Enum)_autoFilterMode, "AutoFilterMode", w);
			Serializer.SerializeString(_filterBarHeaderParent, "FilterBarHeaderParent", w);
			Serializer.SerializeString(_filterBarParent, "FilterBarParent", w);
			return true;
		}

		/// <summary>
		/// Deserializes the object from a specified stream.
		/// </summary>
		/// <param name="r">A stream from which to retrieve the serialized object.</param>
		/// <returns>
		/// True if successful; otherwise false.
		/// </returns>
		[FpDescription("SheetSkin.LoadFromXML")]
		public bool Deserialize(XmlNodeReader r)
		{
			// Each flag is raised by the Element branch for the element name it is paired with
			// there. The Text branch gives the text to the first raised flag in its chain, and the
			// EndElement branch lowers that flag at the matching end tag.
			bool colorFlag = false, cellBackColor = false, cellForeColor = false, gridLines = false,
				gridLineColor = false, headColor = false, footColor = false,
				headForeColor = false, footForeColor = false, flatBackColor = false, footBackColorFlag = false,
				selectAlternateRows = false, selectionBackColor = false, alternateColor1 = false, alternateColor2 = false,
				showColumHeaderFlag = false, showColumFooterFlag = false, showRowHeaderFlag = false,
				columnHeaderVisible = false, columnFooterVisible = false, rowHeaderVisible = false,
				filterBarBackColor = false, filterBarForeColor = false, filterBarHeaderBackColor = false, filterBarHeaderForeColor = false, autoFilterMode = false;

			// An empty element returns at once, so every field keeps the value it had before
			// Deserialize was called.
			if (r.IsEmptyElement)
				return true;

			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						{
							// String elements are read in place through DeserializeString, so they
							// need no flag.
							if (r.Name.Equals("Name"))
								_name = Serializer.DeserializeString(r);
							else if (r.Name.Equals("BackColor"))
								colorFlag = true;
							else if (r.Name.Equals("CellBackColor"))
								cellBackColor = true;
							else if (r.Name.Equals("CellForeColor"))
								cellForeColor = true;
							else if (r.Name.Equals("GridLines"))
								gridLines = true;
							else if (r.Name.Equals("GridLineColor"))
								gridLineColor = true;
							else if (r.Name.Equals("HeaderBackColor"))
								headColor = true;
							else if (r.Name.Equals("FooterBackColor"))
								footColor = true;
							else if (r.Name.Equals("HeaderForeColor"))
								headForeColor = true;
							else if (r.Name.Equals("FooterForeColor"))
								footForeColor = true;
							else if (r.Name.Equals("FlatColumnHeader"))
								flatBackColor = true;
							else if (r.Name.Equals("FlatColumnFooter"))
								footBackColorFlag = true;
							else if (r.Name.Equals("FlatRowHeader"))
								selectAlternateRows = true;
							else if (r.Name.Equals("HeaderFontBold"))
								selectionBackColor = true;
							else if (r.Name.Equals("FooterFontBold"))
								alternateColor1 = true;
							else if (r.Name.Equals("SelectionBackColor"))
								alternateColor2 = true;
							else if (r.Name.Equals("SelectionForeColor"))
								showColumHeaderFlag = true;
							else if(r.Name.Equals("EvenRowBackColor"))
								showColumFooterFlag = true;
							else if(r.Name.Equals("OddRowBackColor"))
								showRowHeaderFlag = true;
							else if(r.Name.Equals("ShowColumnHeader"))
								columnHeaderVisible = true;
							else if(r.Name.Equals("ShowColumnFooter"))
								columnFooterVisible = true;
							else if(r.Name.Equals("ShowRowHeader"))
								rowHeaderVisible = true;
							else if(r.Name.Equals("ColumnHeaderParent"))
								_columnHeaderParent = Serializer.DeserializeString(r);
							else if(r.Name.Equals("ColumnFooterParent"))
								_columnFooterParent = Serializer.DeserializeString(r);
							else if(r.Name.Equals("RowHeaderParent"))
								_rowHeaderParent = Serializer.DeserializeString(r);
							else if(r.Name.Equals("DataAreaParent"))
								_dataAreaParent = Serializer.DeserializeString(r);
							else if(r.Name.Equals("CornerParent"))
								_cornerParent = Serializer.DeserializeString(r);
							else if (r.Name.Equals("FilterBarHeaderParent"))
								_filterBarHeaderParent = Serializer.DeserializeString(r);
							else if (r.Name.Equals("FilterBarParent"))
								_filterBarParent = Serializer.DeserializeString(r);
							else if(r.Name.Equals("FilterBarBackColor"))
								filterBarBackColor = true;
							else if(r.Name.Equals("FilterBarForeColor"))
								filterBarForeColor = true;
							else if(r.Name.Equals("FilterBarHeaderBackColor"))
								filterBarHeaderBackColor = true;
							else if(r.Name.Equals("FilterBarHeaderForeColor"))
								filterBarHeaderForeColor = true;
							else if(r.Name.Equals("AutoFilterMode"))
								autoFilterMode = true;

						}
						break;
					// Text for an element with no paired flag, such as Name or the parent names
					// read inline, changes nothing here.
					case XmlNodeType.Text:
						{
							if (colorFlag)
								_backColor = Serializer.DeserializeColorValue(r.Value);
							else if (cellBackColor)
								_cellBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (cellForeColor)
								_cellForeColor = Serializer.DeserializeColorValue(r.Value);
							else if (gridLines)
								_gridLines = (GridLines)Serializer.DeserializeEnumValue(r.Value, typeof(GridLines));
							else if (gridLineColor)
								_gridLineColor = Serializer.DeserializeColorValue(r.Value);
							else if (headColor)
								_headerBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (footColor)
								_footerBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (headForeColor)
								_headerForeColor = Serializer.DeserializeColorValue(r.Value);
							else if (footForeColor)
								_footerForeColor = Serializer.DeserializeColorValue(r.Value);
							else if (flatBackColor)
								_flatColumnHeader = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (footBackColorFlag)
								_flatColumnFooter = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (selectAlternateRows)
								_flatRowHeader = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (selectionBackColor)
								_headerFontBold = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (alternateColor1)
								_footerFontBold = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (alternateColor2)
								_selectionBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (showColumHeaderFlag)
								_selectionForeColor = Serializer.DeserializeColorValue(r.Value);
							else if (showColumFooterFlag)
								_evenRowBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (showRowHeaderFlag)
								_oddRowBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (columnHeaderVisible)
								_showColumnHeader = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (columnFooterVisible)
								_showColumnFooter = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (rowHeaderVisible)
								_showRowHeader = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
							else if (filterBarBackColor)
								_filterBarBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (filterBarForeColor)
								_filterBarForeColor = Serializer.DeserializeColorValue(r.Value);
							else if (filterBarHeaderBackColor)
								_filterBarHeaderBackColor = Serializer.DeserializeColorValue(r.Value);
							else if (filterBarHeaderForeColor)
								_filterBarHeaderForeColor = Serializer.DeserializeColorValue(r.Value);
							else if (autoFilterMode)
								_autoFilterMode = (AutoFilterMode)Serializer.DeserializeEnumValue(r.Value, typeof(AutoFilterMode));
						}
						break;
					case XmlNodeType.EndElement:
						{
							if (colorFlag && r.Name.Equals("BackColor"))
								colorFlag = false;
							else if (cellBackColor && r.Name.Equals("CellBackColor"))
								cellBackColor = false;
							else if (cellForeColor && r.Name.Equals("CellForeColor"))
								cellForeColor = false;
							else if (gridLines && r.Name.Equals("GridLines"))
								gridLines = false;
							else if (gridLineColor && r.Name.Equals("GridLineColor"))
								gridLineColor = false;
							else if (headColor && r.Name.Equals("HeaderBackColor"))
								headColor = false;
							else if (footColor && r.Name.Equals("FooterBackColor"))
								footColor = false;
							else if (headForeColor && r.Name.Equals("HeaderForeColor"))
								headForeColor = false;
							else if (footForeColor && r.Name.Equals("FooterForeColor"))
								footForeColor = false;
							else if (flatBackColor && r.Name.Equals("FlatColumnHeader"))
								flatBackColor = false;
							else if (footBackColorFlag && r.Name.Equals("FlatColumnFooter"))
								footBackColorFlag = false;
							else if (selectAlternateRows && r.Name.Equals("FlatRowHeader"))
								selectAlternateRows = false;
							else if (selectionBackColor && r.Name.Equals("HeaderFontBold"))
								selectionBackColor = false;
							else if (alternateColor1 && r.Name.Equals("FooterFontBold"))
								alternateColor1 = false;
							else if (alternateColor2 && r.Name.Equals("SelectionBackColor"))
								alternateColor2 = false;
							else if (showColumHeaderFlag && r.Name.Equals("SelectionForeColor"))
								showColumHeaderFlag = false;
							else if(showColumFooterFlag && r.Name.Equals("EvenRowBackColor"))
								showColumFooterFlag = false;
							else if(showRowHeaderFlag && r.Name.Equals("OddRowBackColor"))
								showRowHeaderFlag = false;
							else if(columnHeaderVisible && r.Name.Equals("ShowColumnHeader"))
								columnHeaderVisible = false;
							else if(columnFooterVisible && r.Name.Equals("ShowColumnFooter"))
								columnFooterVisible = false;
							else if(rowHeaderVisible && r.Name.Equals("ShowRowHeader"))
								rowHeaderVisible = false;
							else if (filterBarBackColor && r.Name.Equals("FilterBarBackColor"))
								filterBarBackColor = false;
							else if (filterBarForeColor && r.Name.Equals("FilterBarForeColor"))
								filterBarForeColor = false;
							else if (filterBarHeaderBackColor && r.Name.Equals("FilterBarHeaderBackColor"))
								filterBarHeaderBackColor = false;
							else if (filterBarHeaderForeColor && r.Name.Equals("FilterBarHeaderForeColor"))
								filterBarHeaderForeColor = false;
							else if (autoFilterMode && r.Name.Equals("AutoFilterMode"))
								autoFilterMode = false;
						}
						break;
				}
			}
			return true;
		}
		#endregion
	}
}
