namespace FarPoint.Win.Spread
{
	using System;

    /// <summary>
    /// Provides data for the <see cref="SpreadView.TextTipFetch"/> event.
    /// </summary>
	public class TextTipFetchEventArgs : EventArgs {

		/// <summary>
		/// Tooltip request data. Row and Column identify the cell. TipText, TipWidth, WrapText and
		/// ShowTip are outputs that a handler can change.
		/// </summary>
		SpreadView _view;
		int _row;
		int _column;
		bool _wrapText;
		int _width;
		string _text;
		bool _showTip;
		bool _rowHeader;
		bool _columnHeader;
		bool _fetchCellNote;
		/// <summary>
		/// This is only set by the longest constructor. The shorter ones pass false for it.
		/// </summary>
		bool m_columnFooter;

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.TextTipFetchEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="text">The text.</param>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="wrapText">if set to <c>true</c> [wrap text].</param>
		/// <param name="width">The width.</param>
		/// <param name="showTip">if set to <c>true</c> [show tip].</param>
		public TextTipFetchEventArgs(SpreadView view, string text, int row, int column, bool wrapText, int width, bool showTip) :
			this(view, text, row, column, wrapText, width, showTip, false, false, false, false)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.TextTipFetchEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="text">The text.</param>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="wrapText">if set to <c>true</c> [wrap text].</param>
		/// <param name="width">The width.</param>
		/// <param name="showTip">if set to <c>true</c> [show tip].</param>
		/// <param name="rowHeader">if set to <c>true</c> [row header].</param>
		/// <param name="columnHeader">if set to <c>true</c> [column header].</param>
		/// <param name="fetchCellNote">if set to <c>true</c> [fetch cell note].</param>
		public TextTipFetchEventArgs(SpreadView view, string text, int row, int column, bool wrapText, int width, bool showTip, bool rowHeader, bool columnHeader, bool fetchCellNote):
			this(view, text, row, column, wrapText, width, showTip, rowHeader, columnHeader, false, fetchCellNote)
		{
		}
		 
		/// <summary>
		/// Initializes a new instance of the <see cref="FarPoint.Win.Spread.TextTipFetchEventArgs" /> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="text">The text.</param>
		/// <param name="row">The row.</param>
		/// <param name="column">The column.</param>
		/// <param name="wrapText">if set to <c>true</c> [wrap text].</param>
		/// <param name="width">The width.</param>
		/// <param name="showTip">if set to <c>true</c> [show tip].</param>
		/// <param name="rowHeader">if set to <c>true</c> [row header].</param>
		/// <param name="columnHeader">if set to <c>true</c> [column header].</param>
		/// <param name="columnFooter">if set to <c>true</c> [column footer].</param>
		/// <param name="fetchCellNote">if set to <c>true</c> [fetch cell note].</param>
		public TextTipFetchEventArgs(SpreadView view, string text, int row, int column, bool wrapText, int width, bool showTip, bool rowHeader, bool columnHeader, bool columnFooter, bool fetchCellNote) {

			// The two shorter constructors chain here, passing false for the missing flags. The
			// seven-argument form also passes false for rowHeader, columnHeader and fetchCellNote.
			this._view = view;
			this._text = text;
			this._row = row;
			this._column = column;
			this._wrapText = wrapText;
			this._showTip = showTip;
			// The constructor stores the width as given, even zero or negative. Only the setter
			// enforces a positive value.
			this._width = width;
			this._rowHeader = rowHeader;
			this._columnHeader = columnHeader;
			this._fetchCellNote = fetchCellNote;
			m_columnFooter = columnFooter;
		}
		
		/// <summary>
		/// Gets the <see cref="View"/> value.
		/// </summary>
		/// <value>The <see cref="FarPoint.Win.Spread.SpreadView"/> value.</value>
			public SpreadView View{
			get{
				return _view;
			}		
		}

		/// <summary>
		/// Gets the <see cref="Row"/> value.
		/// </summary>
		/// <value>The row.</value>
		public int Row{
			get{
				return _row;
			}		
		}

		/// <summary>
		/// Gets the <see cref="Column"/> value.
		/// </summary>
		/// <value>The column.</value>
		public int Column{
			get{
				return _column;
			}		
		}

		/// <summary>
		/// Gets or sets the <see cref="TipText"/> value.
		/// </summary>
		/// <value>The tip text.</value>
		public string TipText{
			get{
				return _text;
			}	
			set{
				// Null is accepted and stored as given.
				_text = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="TipWidth"/> value.
		/// </summary>
		/// <value>Tip width.</value>
		public int TipWidth{
			get{
				return _width;
			}
			set {
				// Zero and negative widths are silently ignored and the previous width is kept.
				// For example, setting 0 after 200 leaves 200.
				if(value>0)
					_width = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="WrapText"/> value.
		/// </summary>
		/// <value><c>true</c> if [wrap text]; otherwise, <c>false</c>.</value>
		public bool WrapText{
			get{
				return _wrapText;
			}	
			set{
				_wrapText = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="ShowTip"/> value.
		/// </summary>
		/// <value><c>true</c> if [show tip]; otherwise, <c>false</c>.</value>
		public bool ShowTip{
			get{
				return _showTip;
			}
			set{
				// A handler sets this to false to suppress the tip.
				_showTip = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="RowHeader"/> value.
		/// </summary>
		/// <value>The row header.</value>
		public bool RowHeader{
			get {
				return _rowHeader;
			}
		}
	  
		/// <summary>
		/// Gets the <see cref="ColumnHeader"/> value.
		/// </summary>
		/// <value>The column header.</value>
		public bool ColumnHeader{
			get {
				return _columnHeader;
			}
		}

		/// <summary>
		/// Gets the <see cref="ColumnFooter"/> value.
		/// </summary>
		/// <value>The column footer.</value>
		public bool ColumnFooter
		{
			get
			{
				return m_columnFooter;
			}
		}

		/// <summary>
		/// Gets the <see cref="FetchCellNote"/> value.
		/// </summary>
		/// <value><c>true</c> if [fetch cell note]; otherwise, <c>false</c>.</value>
		public bool FetchCellNote{
			get {
				return _fetchCellNote;
			}
		}

	}

}
