/*
 * Holds the page layout of a print job in OwnerPrintInfo and copies it into a PrintInfo object,
 * and adds two design-time helpers that take localized text from
 * SpreadResources.FolderErrorStrings. OwnerPrintInfo is built with only a page count; the print
 * code fills the other values through internal setters and then calls CopyTo to write them into
 * PrintInfo fields. FpToolboxItem copies a type's FpDescriptionAttribute text into its toolbox
 * description. FpCategoryAttribute looks up its category key in the same resource manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Resources;
using System.Runtime.Serialization;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents information for the OwnerPrinting event.
	/// 为打印事件 OwnerPrinting 表示信息。
	/// </summary>
	public class OwnerPrintInfo {
		/// <summary>
		/// Only the constructor sets this field, and PageCount is the one public member of the
		/// class; every other value is reachable only inside this assembly.
		/// </summary>
		int _pageCount;
		RectangleF _pageBounds;
		RectangleF _headerBounds;
		RectangleF _footerBounds;
		RectangleF _columnHeaderBounds;
		RectangleF _rowHeaderBounds;
		RectangleF _contentBounds;
		RectangleF _marginBounds;
		RectangleF _printableBounds;
		int _rowsPerPage;
		int _columnsPerPage;
		float _scaleX;
		float _scaleY;
		float _marginLeft;
		float _marginTop;
		CellLayoutCollection _headerFooterFormat;
		int _firstRow;
		int _firstColumn;
		int _rowCount;
		int _columnCount;
		int _rowOffset;
		int _columnOffset;
		int _pageRowIndex;
		int _pageColumnIndex;
		int _printWidth;
		int _printHeight;
		int _pageNumberOffset;
		RectangleF _sheetBounds;
		int _repeatRows;
		RectangleF _repeatColumnsBounds;
		float _shrinkFactor;
		float _paperScale;
		bool _isLandscape;
		int _firstPageNumber;
		int _lastPageNumber;
		int _headerRows;
		int _footerRows;
		int _rowsPerSheet;
		int _columnsPerSheet;
		bool _showGridLines;

		/// <summary>
		/// Gets the number of pages for printing.
		/// 获取打印的页数。
		/// </summary>
		public int PageCount  { 
			get { return _pageCount; } 
		}

		/// <summary>
		/// Only PageCount is set here; every other field starts at its default (zero,
		/// RectangleF.Empty, false or null) until the print code assigns it.
		/// </summary>
		internal OwnerPrintInfo(int pageCount)
		{
			_pageCount = pageCount;
		}

		/// <summary>
		/// This and the properties below are plain stores with no range or null checks, so negative
		/// counts, empty rectangles or a null format collection are kept exactly as given and
		/// passed on by CopyTo.
		/// </summary>
		internal RectangleF PageBounds {
			get { return _pageBounds; }
			set { _pageBounds = value; }
		}
		
		internal RectangleF HeaderBounds {
			get { return _headerBounds; }
			set { _headerBounds = value; }
		}
		
		internal RectangleF FooterBounds {
			get { return _footerBounds; }
			set { _footerBounds = value; }
		}
		
		internal RectangleF ColumnHeaderBounds {
			get { return _columnHeaderBounds; }
			set { _columnHeaderBounds = value; }
		}
		
		internal RectangleF RowHeaderBounds {
			get { return _rowHeaderBounds; }
			set { _rowHeaderBounds = value; }
		}
		
		internal RectangleF ContentBounds {
			get { return _contentBounds; }
			set { _contentBounds = value; }
		}
		
		internal RectangleF MarginBounds {
			get { return _marginBounds; }
			set { _marginBounds = value; }
		}
		
		internal RectangleF PrintableBounds {
			get { return _printableBounds; }
			set { _printableBounds = value; }
		}
		
		internal int RowsPerPage {
			get { return _rowsPerPage; }
			set { _rowsPerPage = value; }
		}
		
		internal int ColumnsPerPage {
			get { return _columnsPerPage; }
			set { _columnsPerPage = value; }
		}
		
		internal float ScaleX {
			get { return _scaleX; }
			set { _scaleX = value; }
		}
		
		internal float ScaleY {
			get { return _scaleY; }
			set { _scaleY = value; }
		}
		
		internal float MarginLeft {
			get { return _marginLeft; }
			set { _marginLeft = value; }
		}
		
		internal float MarginTop {
			get { return _marginTop; }
			set { _marginTop = value; }
		}
		
		internal CellLayoutCollection HeaderFooterFormat {
			get { return _headerFooterFormat; }
			set { _headerFooterFormat = value; }
		}
		
		internal int FirstRow {
			get { return _firstRow; }
			set { _firstRow = value; }
		}
		
		internal int FirstColumn {
			get { return _firstColumn; }
			set { _firstColumn = value; }
		}
		
		internal int RowCount {
			get { return _rowCount; }
			set { _rowCount = value; }
		}
		
		internal int ColumnCount {
			get { return _columnCount; }
			set { _columnCount = value; }
		}
		
		internal int RowOffset {
			get { return _rowOffset; }
			set { _rowOffset = value; }
		}
		
		internal int ColumnOffset {
			get { return _columnOffset; }
			set { _columnOffset = value; }
		}
		
		internal int PageRowIndex {
			get { return _pageRowIndex; }
			set { _pageRowIndex = value; }
		}
		
		internal int PageColumnIndex {
			get { return _pageColumnIndex; }
			set { _pageColumnIndex = value; }
		}
		
		internal int PrintWidth {
			get { return _printWidth; }
			set { _printWidth = value; }
		}
		
		internal int PrintHeight {
			get { return _printHeight; }
			set { _printHeight = value; }
		}
		
		internal int PageNumberOffset {
			get { return _pageNumberOffset; }
			set { _pageNumberOffset = value; }
		}
		
		internal RectangleF SheetBounds {
			get { return _sheetBounds; }
			set { _sheetBounds = value; }
		}
		
		internal int RepeatRows {
			get { return _repeatRows; }
			set { _repeatRows = value; }
		}
		
		internal RectangleF RepeatColumnsBounds {
			get { return _repeatColumnsBounds; }
			set { _repeatColumnsBounds = value; }
		}

		/// <summary>
		/// ShrinkFactor and PaperScale are plain floats with no clamping, so a zero or negative
		/// factor reaches the PrintInfo unchanged.
		/// </summary>
		internal float ShrinkFactor {
			get { return _shrinkFactor; }
			set { _shrinkFactor = value; }
		}

		internal float PaperScale {
			get { return _paperScale; }
			set { _paperScale = value; }
		}
		
		internal bool IsLandscape {
			get { return _isLandscape; }
			set { _isLandscape = value; }
		}
		
		internal int FirstPageNumber {
			get { return _firstPageNumber; }
			set { _firstPageNumber = value; }
		}
		
		internal int LastPageNumber {
			get { return _lastPageNumber; }
			set { _lastPageNumber = value; }
		}
		
		internal int HeaderRows {
			get { return _headerRows; }
			set { _headerRows = value; }
		}
		
		internal int FooterRows {
			get { return _footerRows; }
			set { _footerRows = value; }
		}
		
		internal int RowsPerSheet {
			get { return _rowsPerSheet; }
			set { _rowsPerSheet = value; }
		}
		
		internal int ColumnsPerSheet {
			get { return _columnsPerSheet; }
			set { _columnsPerSheet = value; }
		}
		
		internal bool ShowGridLines {
			get { return _showGridLines; }
			set { _showGridLines = value; }
		}

		/// <summary>
		/// Writes each layout value into the matching PrintInfo fields named on the left of each
		/// statement. It reads only from this object's properties and never from printInfo, so
		/// calling it again just overwrites the same fields with the current values.
		/// </summary>
		internal void CopyTo(PrintInfo printInfo)
		{
			// Chained assignment runs right to left: _ae gets PageBounds, then _ad and headerRect
			// get that same value. Because RectangleF is a struct, each of the three fields holds
			// its own copy, and changing one later does not change the others.
			printInfo.headerRect = printInfo._ad = printInfo._ae = PageBounds;
			printInfo.titleRect = printInfo._bv = printInfo._bw = HeaderBounds;
			printInfo.subtitleRect = printInfo._by = printInfo._bz = FooterBounds;
			printInfo.columnHeaderRect = printInfo._bf = printInfo._bg = ColumnHeaderBounds;
			printInfo.rowHeaderRect = printInfo._bi = printInfo._bj = RowHeaderBounds;
			printInfo.colFooterRect = printInfo._bs = printInfo._bt = ContentBounds;
			printInfo.rowFooterRect = printInfo._cb = printInfo._cc = MarginBounds;
			printInfo.footerRect = printInfo._ag = printInfo._ah = PrintableBounds;
			printInfo.footerHeight = RowsPerPage;
			printInfo.headerHeight = ColumnsPerPage;
			printInfo.marginRight = ScaleX;
			printInfo.marginBottom = ScaleY;
			printInfo.marginLeft = MarginTop;
			printInfo.marginTop = MarginLeft;
			// HeaderFooterFormat is assigned as is, so printState holds whatever the property
			// holds, including null.
			printInfo.printState = HeaderFooterFormat;
			printInfo.printOffsetRow2 = FirstRow;
			printInfo.printOffsetCol2 = FirstColumn;
			printInfo.printOffsetCol = RowCount;
			// ColumnCount lands in three int fields at once; with ColumnCount 5, printOffsetRow,
			// _cf and _cg all become 5.
			printInfo.printOffsetRow = printInfo._cf = printInfo._cg = ColumnCount;
			printInfo.col1 = RowOffset;
			// The @ prefix is needed only because "as" is a C# keyword; the field name is as.
			printInfo.@as = ColumnOffset;
			printInfo.row1 = PageRowIndex;
			printInfo.row2 = PageColumnIndex;
			printInfo.tempCol1 = PrintWidth;
			printInfo.tempRow1 = PrintHeight;
			printInfo.br = PageNumberOffset;
			printInfo.printAreaRect = printInfo._bl = printInfo._bm = SheetBounds;
			printInfo.colEndCache = RepeatRows;
			printInfo.marginBox = RepeatColumnsBounds;
			// PaperScale is written to three float fields; with PaperScale 0.5, footerMarginValue,
			// cachedWidth and cachedHeight all become 0.5.
			printInfo.footerMarginValue = printInfo.cachedWidth = printInfo.cachedHeight = PaperScale;
			printInfo.headerMarginValue = ShrinkFactor;
			printInfo.printShapes = IsLandscape;
			printInfo.zoomFactorCache = FirstPageNumber;
			printInfo.pageStartCache = LastPageNumber;
			printInfo.colStartCache = HeaderRows;
			printInfo.rowEndCache = FooterRows;
			printInfo.pageCountDown = RowsPerSheet;
			printInfo.pageCountAcross = ColumnsPerSheet;
		}
	}
}

/// <summary>
/// 表示在为某一对象创建工具箱项目时执行请求的操作。
/// </summary>
[Serializable]
class FpToolboxItem : ToolboxItem {
	/// <summary>
	/// base.Initialize runs first so that the description set below replaces the one it filled in.
	/// The as cast gives null when the type has no FpDescriptionAttribute, and then the base
	/// description is kept. When the attribute's resource lookup finds nothing, its Description is
	/// an empty string, and that empty string still replaces the base text.
	/// </summary>
	public override void Initialize(Type type) {
		base.Initialize (type);
		var attr = TypeDescriptor.GetAttributes(type)[typeof(FpDescriptionAttribute)] as FpDescriptionAttribute;
		if(attr != null)
			Description = attr.Description;
	}
	/// <summary>
	/// Passes the type to ToolboxItem; Description is filled when Initialize is later called with a
	/// type.
	/// </summary>
	public FpToolboxItem (Type type) : base (type) {
	}
	public FpToolboxItem (SerializationInfo serializationInfo, StreamingContext streamingContext) {
		#pragma warning disable 0618
		Deserialize(serializationInfo, streamingContext);
		#pragma warning restore 0618
	}
}

/// <summary>
/// 为属性、事件或扩展程序指定该项在类别 (Category) 窗口中显示于哪一个类别中。
/// </summary>
[AttributeUsage(AttributeTargets.All)]
class FpCategoryAttribute : CategoryAttribute {

	private ResourceManager _resourceManager;
	private string _categoryId;

	/// <summary>
	/// The given string goes to CategoryAttribute as the category key; it is turned into display
	/// text only when GetLocalizedString is called.
	/// </summary>
	public FpCategoryAttribute(string str) : base (str) {
	}

	/// <summary>
	/// Looks the key up in SpreadResources.FolderErrorStrings. This returns an empty string rather
	/// than null when the manager is null or the key is missing, so CategoryAttribute gets an empty
	/// category instead of keeping the raw key.
	/// </summary>
	protected override string GetLocalizedString(string value)
	{
		string str = null;
		ResourceManager manager = SpreadResources.FolderErrorStrings;
		if (manager != null)
			str = manager.GetString(value);
		if (str == null)
			return string.Empty;
		return str;
	}
}
