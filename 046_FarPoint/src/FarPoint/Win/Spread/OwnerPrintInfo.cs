namespace FarPoint.Win.Spread
{
#if !AUTOMGR
	public
#endif
	class OwnerPrintInfo
	{
		int _pageCount;
		System.Drawing.RectangleF _printableArea;
		System.Drawing.RectangleF _headerArea;
		System.Drawing.RectangleF _footerArea;
		System.Drawing.RectangleF _columnHeaderArea;
		System.Drawing.RectangleF _rowHeaderArea;
		System.Drawing.RectangleF _cornerArea;
		System.Drawing.RectangleF _contentArea;
		System.Drawing.RectangleF _viewportArea;
		int _firstRow;
		int _firstColumn;
		float _scaleX;
		float _scaleY;
		float _topMargin;
		float _bottomMargin;
		ItemCollection _settings;
		int _pageNumber;
		int _sheetIndex;
		int _columnCount;
		int _rowCount;
		int _leftOffset;
		int _topOffset;
		int _rightOffset;
		int _bottomOffset;
		int _rowSpan;
		int _columnSpan;
		int _zoomPercent;
		System.Drawing.RectangleF _clipArea;
		int _copies;
		System.Drawing.RectangleF _selectionArea;
		float _headerHeight;
		float _footerHeight;
		bool _showGrid;
		int _gridLineWidth;
		int _maxRowsPerPage;
		int _maxColumnsPerPage;
		int _firstPageNumber;
		int _lastPageNumber;
		int _printOrder;
		bool _printInColor;

		public int PageCount
		{
			get
			{
				return _pageCount;
			}
		}


		internal OwnerPrintInfo(int PageCount)
		{
			_pageCount = PageCount;
		}

		internal System.Drawing.RectangleF PrintableArea
		{
			get
			{
				return _printableArea;
			}
			set
			{
				_printableArea = value;
			}
		}

		internal System.Drawing.RectangleF HeaderArea
		{
			get
			{
				return _headerArea;
			}
			set
			{
				_headerArea = value;
			}
		}

		internal System.Drawing.RectangleF FooterArea
		{
			get
			{
				return _footerArea;
			}
			set
			{
				_footerArea = value;
			}
		}

		internal System.Drawing.RectangleF ColumnHeaderArea
		{
			get
			{
				return _columnHeaderArea;
			}
			set
			{
				_columnHeaderArea = value;
			}
		}

		internal System.Drawing.RectangleF RowHeaderArea
		{
			get
			{
				return _rowHeaderArea;
			}
			set
			{
				_rowHeaderArea = value;
			}
		}

		internal System.Drawing.RectangleF CornerArea
		{
			get
			{
				return _cornerArea;
			}
			set
			{
				_cornerArea = value;
			}
		}

		internal System.Drawing.RectangleF ContentArea
		{
			get
			{
				return _contentArea;
			}
			set
			{
				_contentArea = value;
			}
		}

		internal System.Drawing.RectangleF ViewportArea
		{
			get
			{
				return _viewportArea;
			}
			set
			{
				_viewportArea = value;
			}
		}

		internal int FirstRow
		{
			get
			{
				return _firstRow;
			}
			set
			{
				_firstRow = value;
			}
		}

		internal int FirstColumn
		{
			get
			{
				return _firstColumn;
			}
			set
			{
				_firstColumn = value;
			}
		}

		internal float ScaleX
		{
			get
			{
				return _scaleX;
			}
			set
			{
				_scaleX = value;
			}
		}

		internal float ScaleY
		{
			get
			{
				return _scaleY;
			}
			set
			{
				_scaleY = value;
			}
		}

		internal float TopMargin
		{
			get
			{
				return _topMargin;
			}
			set
			{
				_topMargin = value;
			}
		}

		internal float BottomMargin
		{
			get
			{
				return _bottomMargin;
			}
			set
			{
				_bottomMargin = value;
			}
		}

		internal ItemCollection Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				_settings = value;
			}
		}

		internal int PageNumber
		{
			get
			{
				return _pageNumber;
			}
			set
			{
				_pageNumber = value;
			}
		}

		internal int SheetIndex
		{
			get
			{
				return _sheetIndex;
			}
			set
			{
				_sheetIndex = value;
			}
		}

		internal int ColumnCount
		{
			get
			{
				return _columnCount;
			}
			set
			{
				_columnCount = value;
			}
		}

		internal int RowCount
		{
			get
			{
				return _rowCount;
			}
			set
			{
				_rowCount = value;
			}
		}

		internal int LeftOffset
		{
			get
			{
				return _leftOffset;
			}
			set
			{
				_leftOffset = value;
			}
		}

		internal int TopOffset
		{
			get
			{
				return _topOffset;
			}
			set
			{
				_topOffset = value;
			}
		}

		internal int RightOffset
		{
			get
			{
				return _rightOffset;
			}
			set
			{
				_rightOffset = value;
			}
		}

		internal int BottomOffset
		{
			get
			{
				return _bottomOffset;
			}
			set
			{
				_bottomOffset = value;
			}
		}

		internal int RowSpan
		{
			get
			{
				return _rowSpan;
			}
			set
			{
				_rowSpan = value;
			}
		}

		internal int ColumnSpan
		{
			get
			{
				return _columnSpan;
			}
			set
			{
				_columnSpan = value;
			}
		}

		internal int ZoomPercent
		{
			get
			{
				return _zoomPercent;
			}
			set
			{
				_zoomPercent = value;
			}
		}

		internal System.Drawing.RectangleF ClipArea
		{
			get
			{
				return _clipArea;
			}
			set
			{
				_clipArea = value;
			}
		}

		internal int Copies
		{
			get
			{
				return _copies;
			}
			set
			{
				_copies = value;
			}
		}

		internal System.Drawing.RectangleF SelectionArea
		{
			get
			{
				return _selectionArea;
			}
			set
			{
				_selectionArea = value;
			}
		}

		internal float HeaderHeight
		{
			get
			{
				return _headerHeight;
			}
			set
			{
				_headerHeight = value;
			}
		}

		internal float FooterHeight
		{
			get
			{
				return _footerHeight;
			}
			set
			{
				_footerHeight = value;
			}
		}

		internal bool ShowGrid
		{
			get
			{
				return _showGrid;
			}
			set
			{
				_showGrid = value;
			}
		}

		internal int GridLineWidth
		{
			get
			{
				return _gridLineWidth;
			}
			set
			{
				_gridLineWidth = value;
			}
		}

		internal int MaxRowsPerPage
		{
			get
			{
				return _maxRowsPerPage;
			}
			set
			{
				_maxRowsPerPage = value;
			}
		}

		internal int MaxColumnsPerPage
		{
			get
			{
				return _maxColumnsPerPage;
			}
			set
			{
				_maxColumnsPerPage = value;
			}
		}

		internal int FirstPageNumber
		{
			get
			{
				return _firstPageNumber;
			}
			set
			{
				_firstPageNumber = value;
			}
		}

		internal int LastPageNumber
		{
			get
			{
				return _lastPageNumber;
			}
			set
			{
				_lastPageNumber = value;
			}
		}

		internal int PrintOrder
		{
			get
			{
				return _printOrder;
			}
			set
			{
				_printOrder = value;
			}
		}

		internal bool PrintInColor
		{
			get
			{
				return _printInColor;
			}
			set
			{
				_printInColor = value;
			}
		}

		internal void CopyTo(PrintInfo target)
		{
			target.ColumnHeaderBounds = target.ColumnFooterBounds = target.RowHeaderBounds = PrintableArea;
			target.ShapeBounds = target.CornerBounds = target.ContentAreaBounds = HeaderArea;
			target.SpanBounds = target.PaperBounds = target.SpreadBounds = FooterArea;
			target.PrintableBounds = target.PageBodyBounds = target.PageMarginBounds = ColumnHeaderArea;
			target.HeaderAreaBounds = target.FooterAreaBounds = target.ContentBounds = RowHeaderArea;
			target.FirstPageBounds = target.EvenPageBounds = target.OddPageBounds = CornerArea;
			target.SheetBounds = target.HeaderBodyBounds = target.FooterBodyBounds = ContentArea;
			target.RowFooterBounds = target.TitleBounds = target.SubtitleBounds = ViewportArea;
			target.footerHeightValue = FirstRow;
			target.headerHeightValue = FirstColumn;
			target.HeaderScale = ScaleX;
			target.FooterScale = ScaleY;
			target.CellWidthScale = BottomMargin;
			target.CellHeightScale = TopMargin;
			target.printSession = Settings;
			target.CurrentColumn = PageNumber;
			target.CurrentRow = SheetIndex;
			target.RowsOnPage = ColumnCount;
			target.ColumnsOnPage = target.TotalColumns = target.TotalRows = RowCount;
			target.col1 = LeftOffset;
			target.col2 = TopOffset;
			target.row1 = RightOffset;
			target.row2 = BottomOffset;
			target.tempCol1 = RowSpan;
			target.tempRow1 = ColumnSpan;
			target.ColumnBreakCount = ZoomPercent;
			target.ColumnTitleBounds = target.RowTitleBounds = target.NotesBounds = ClipArea;
			target.RowBreakCount = Copies;
			target.ClipBounds = SelectionArea;
			target.FooterOffset = target.ContentWidth = target.ContentHeight = FooterHeight;
			target.HeaderOffset = HeaderHeight;
			target.PrintObjects = ShowGrid;
			target.currentCol = GridLineWidth;
			target.currentRow = MaxRowsPerPage;
			target.PageRowCount = MaxColumnsPerPage;
			target.PageColumnCount = FirstPageNumber;
			target.pagesDown = LastPageNumber;
			target.pagesAcross = PrintOrder;
		}
	}
}
