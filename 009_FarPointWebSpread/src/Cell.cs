using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Web.UI.WebControls;
using FarPoint.CalcEngine;
using FarPoint.Web.Spread.Editor;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Contains the methods and properties that are used to configure and manipulate the contents and design of a cell in a
	/// sheet.
	/// </summary>
	public class Cell
	{
		private SheetView sheetView;
		private int viewrow;
		private int viewcolumn;
		private int viewrow2;
		private int viewcolumn2;
		private int row;
		private int column;
		private bool rowheader;
		private bool columnheader;
		private bool sheetCorner;
		private bool columnFooter;
		private Row rowobj;
		private Column colobj;
		private StyleInfo styleInfo = new StyleInfo();

		
		/// <summary>
		/// Creates a single-cell object: the range's start and end corners are the same view
		/// position.
		/// </summary>
		internal Cell(SheetView sheetView, int row, int column, bool rowheader, bool columnheader, bool corner,
			bool columnFooter)
		{
			this.sheetView = sheetView;
			this.viewrow = this.viewrow2 = row;
			this.viewcolumn = this.viewcolumn2 = column;
			this.rowheader = rowheader;
			this.columnheader = columnheader;
			this.sheetCorner = corner;
			this.columnFooter = columnFooter;
		}

		/// <summary>
		/// Creates an object for a block of cells from (row, column) to (row2, column2) in view
		/// coordinates. Setters loop over every cell in the block, while getters read only the
		/// top-left cell.
		/// </summary>
		internal Cell(SheetView sheetView, int row, int column, int row2, int column2, bool rowheader, bool columnheader,
			bool corner, bool columnFooter)
		{
			this.sheetView = sheetView;
			this.viewrow = row;
			this.viewcolumn = column;
			this.viewrow2 = row2;
			this.viewcolumn2 = column2;
			this.rowheader = rowheader;
			this.columnheader = columnheader;
			this.sheetCorner = corner;
			this.columnFooter = columnFooter;
		}


		/// <summary>
		/// Chooses the data model for the area this cell lives in. The flags are checked in a fixed
		/// order, so if more than one is set, row header wins, then column header, corner, footer,
		/// and finally the sheet body. GetStyleModel and GetSpanModel use the same order and must
		/// stay in step with this.
		/// </summary>
		private ISheetDataModel GetDataModel() 
		{
			ISheetDataModel dataModel;

			if( this.rowheader )
				dataModel = this.sheetView.RowHeaderDataModel;
			else if ( this.columnheader )
				dataModel = this.sheetView.ColumnHeaderDataModel;
			else if( this.sheetCorner )
				dataModel = this.sheetView.SheetCornerDataModel;
			else if( this.columnFooter )
				return this.sheetView.ColumnFooterDataModel;
			else
				dataModel = this.sheetView.DataModel;

			return dataModel;
		}


		internal SheetView SheetView
		{
			get { return this.sheetView; }
		}


		/// <summary>
		/// Chooses the style model using the same area order as GetDataModel.
		/// </summary>
		private ISheetStyleModel GetStyleModel() 
		{
			ISheetStyleModel styleModel;

			if( this.rowheader )
				styleModel = this.sheetView.RowHeaderStyleModel;
			else if( this.columnheader )
				styleModel = this.sheetView.ColumnHeaderStyleModel;
			else if( this.sheetCorner )
				styleModel = this.sheetView.SheetCornerStyleModel;
			else if( this.columnFooter )
				return this.sheetView.ColumnFooterStyleModel;
			else
				styleModel = this.sheetView.StyleModel;

			return styleModel;
		}


		/// <summary>
		/// Chooses the span model using the same area order as GetDataModel.
		/// </summary>
		private ISheetSpanModel GetSpanModel() 
		{
			ISheetSpanModel spanModel;

			if( this.rowheader )
				spanModel = this.sheetView.RowHeaderSpanModel;
			else if( this.columnheader )
				spanModel = this.sheetView.ColumnHeaderSpanModel;
			else if( this.sheetCorner )
				spanModel = this.sheetView.SheetCornerSpanModel;
			else if( this.columnFooter )
				return this.sheetView.ColumnFooterSpanModel;
			else
				spanModel = this.sheetView.SpanModel;

			return spanModel;
		}


		/// <summary>
		/// Maps a view position to model coordinates and stores them in this.row and this.column as
		/// a side effect. Every caller reads those two fields right after this call, so IsValid
		/// must run before each model access and nothing may call it again in between. Header,
		/// footer and corner cells use the view index unchanged on the axis they do not share with
		/// the sheet. Returns false when there is no data model or the mapped index falls outside
		/// its row or column count.
		/// </summary>
		private bool IsValid(int viewrow, int viewcolumn)
		{
			ISheetDataModel dataModel = GetDataModel();

			// Column headers, footers and the corner keep their own row index. Only rows that
			// belong to the sheet body or the row header go through the sheet's view-to-model row
			// mapping.
			this.row = columnheader || columnFooter ? viewrow : sheetCorner ? viewrow : this.sheetView.GetModelRowFromViewRow(viewrow);
			// Row headers and the corner keep their own column index. All other areas go through
			// the view-to-model column mapping.
			this.column = rowheader ? viewcolumn : sheetCorner ? viewcolumn : this.sheetView.GetModelColumnFromViewColumn(viewcolumn);

			if( dataModel != null &&
				0 <= this.row && this.row < dataModel.RowCount &&
				0 <= this.column && this.column < dataModel.ColumnCount )
				return true;

			return false;
		}


		/// <summary>
		/// Fills a fresh StyleInfo with only the directly set settings of the cell at this.row and
		/// this.column. It gives a copy to change and write back with SetStyleInfo, so the previous
		/// contents of this.styleInfo are discarded.
		/// </summary>
		private void GetStyleInfo()
		{
			ISheetStyleModel styleModel = GetStyleModel();
			this.styleInfo = new StyleInfo();
			styleModel.GetDirectInfo(this.row, this.column, this.styleInfo);
		}


		/// <summary>
		/// Gets the stored StyleInfo object itself rather than a filled copy. Object-valued
		/// properties such as Border or Font are returned this way so the caller can edit them in
		/// place. If the cell has no direct style yet, an empty one is stored first, so the getter
		/// never returns null and reading such a property creates a style entry.
		/// </summary>
		private void GetStyleInfoObject()
		{
			ISheetStyleModel styleModel = GetStyleModel();
			this.styleInfo = styleModel.GetDirectInfo(this.row, this.column, null);
			if( this.styleInfo == null )
			{
				styleModel.SetDirectInfo(this.row, this.column, new StyleInfo());
				this.styleInfo = styleModel.GetDirectInfo(this.row, this.column, null);
			}
		}


		/// <summary>
		/// Writes this.styleInfo back to the cell last mapped by IsValid. Setters call
		/// GetStyleInfo, change one setting, then call this, so any other direct settings are kept.
		/// </summary>
		private void SetStyleInfo()
		{
			ISheetStyleModel styleModel = GetStyleModel();
			styleModel.SetDirectInfo(this.row, this.column, this.styleInfo);
		}


		/// <summary>
		/// Gets the column that contains this cell.
		/// </summary>
		/// <returns>
		/// A spreadsheet <see cref="Column"/> object.
		/// </returns>
		/// <remarks>
		/// This property is not available at design-time.
		/// </remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[2,1].Column.HorizontalAlign = HorizontalAlign.Right;
		/// </code>
		/// </example>
		[Description("Gets the column that contains this cell.")]
        [Browsable(false)]
		public Column Column 
		{
			get 
			{
				// Created lazily and cached, so repeated reads return the same Column for the
				// whole column range of this cell.
				if( this.colobj == null )
					this.colobj = new Column(this.sheetView, this.viewcolumn, this.viewcolumn2, this.rowheader, this.columnheader, this.sheetCorner, this.columnFooter);
				return this.colobj;
			}
		}


		/// <summary>
		/// Gets the row that contains this cell.
		/// </summary>
		/// <returns>
		/// A spreadsheet <see cref="Row"/> object.
		/// </returns>
		/// <remarks>The property is not available at design-time.</remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[2,1].Row.BackColor = Color.White;
		/// </code> 
		/// </example>
		[Browsable(false)]
		[Description("Gets the row that contains this cell.")]
		public Row Row
		{
			get 
			{
				// Created lazily and cached for the row range of this cell.
				if( this.rowobj == null )
					this.rowobj = new Row(this.sheetView, this.viewrow, this.viewrow2, this.rowheader,
						this.columnheader, this.sheetCorner, this.columnFooter);
				return this.rowobj;
			}
		}


		/// <summary>
		/// Gets the parent for this cell.
		/// </summary>
		/// <returns>The parent <see cref="Cells"/> collection of this cell.</returns>
		/// <remarks>This property is not available at design-time.</remarks>
		[Browsable(false)]
		[Description("Gets the parent for this cell.")]
		public Cells Parent
		{
			get
			{
				if( this.rowheader )
					return this.sheetView.RowHeader.Cells;
				if( this.columnheader )
					return this.sheetView.ColumnHeader.Cells;
				if( this.sheetCorner)
					return this.sheetView.SheetCorner.Cells;
				if( this.columnFooter )
					return this.sheetView.ColumnFooter.Cells;
				return this.sheetView.Cells;
			}
		}


		/// <summary>
		/// Gets or sets the value in a cell.
		/// </summary>
		/// <remarks>This property is not available at design-time.</remarks>
		/// <example>
		/// <code>
		/// Cell cell = this.RalraNo1.ActiveSheetView.Cells[0, 0];
		/// cell.Value = (double)1.25;
		/// </code>
		/// </example>
		[Description("Gets or sets the value in a cell.")]
		[Browsable(false)]
		public object Value
		{
			get 
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
				{
					ISheetDataModel dataModel = GetDataModel();
					return dataModel.GetValue(this.row, this.column);
				}
				return null;
			}
			set
			{
				// Sets every valid cell in the block to the same value. Cells that map outside the
				// model are skipped silently.
				ISheetDataModel dataModel = GetDataModel();

				for( int i = this.viewrow; i <= this.viewrow2; i++ )
					for( int j = this.viewcolumn; j <= this.viewcolumn2; j++ )
						if( IsValid(i, j) )
							dataModel.SetValue(this.row, this.column, value);
			}
		}


		/// <summary>
		/// Gets or sets the text in a cell.
		/// </summary>
		/// <remarks>This property is accessed at run-time only.</remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[2,1].Text = "Help Desk";
		/// </code>
		/// </example>
		[FpDescription("Cell.Text")]
		[DefaultValue("")]
		public string Text
		{
			get
			{
				ISheetDataModel dataModel = GetDataModel();
				string text = null;

				if( dataModel != null && IsValid(this.viewrow, this.viewcolumn) )
				{
					ISheetStyleModel styleModel = GetStyleModel();
					StyleInfo style = new StyleInfo();
					object value = dataModel.GetValue(this.row, this.column);
					// GetCompositeInfo is used here because the cell might be in an alternating style model,
					// which has special service to support alternating styles.
					styleModel.GetCompositeInfo(this.row, this.column, this.viewrow % styleModel.AltRowCount, style);
					// A formatter, when present, decides the shown text. Otherwise the value's own
					// ToString is used, and a null value gives an empty string.
					if( value != null && style.Formatter != null )
						text = style.Formatter.Format(value);
					else
					if( value != null )
						text = value.ToString();
				}

				if( text == null )
					return String.Empty;

				return text;
			}
			set
			{
				ISheetDataModel dataModel = GetDataModel();

				// An empty string is treated like null, so clearing the text stores null rather
				// than "".
				if( value != null && value.Length == 0 )
					value = null;

				if( dataModel != null )
				{
					object val;
					ISheetStyleModel styleModel = GetStyleModel();
					StyleInfo style = new StyleInfo();

					for( int j = this.viewrow; j <= this.viewrow2; j++ )
						for( int k = this.viewcolumn; k <= this.viewcolumn2; k++ )
							if( IsValid(j, k) )
							{
								val = value;
								// GetCompositeInfo is used here because the cell might be in an alternating style model,
								// which has special service to support alternating styles.
								styleModel.GetCompositeInfo(this.row, this.column, j % styleModel.AltRowCount, style);
								if( value != null && value.Length > 0 && style != null && style.Formatter != null )
								{
									if( style.Formatter is IParseFormatSupport && this.sheetView.StyleModel is IParseFormatSupport )
									{
										//reset w/ empty format so that it re-adjusts format by current culture
										IParseFormatSupport formatSupport = (IParseFormatSupport)style.Formatter;
										formatSupport.SetParseFormat(this.row, this.column, String.Empty, null);
									}
									val = style.Formatter.Parse(value);
									// After parsing, the format the formatter settled on is copied
									// into the style model for this cell, so later formatting of
									// the value uses the same format.
									if( style.Formatter is IParseFormatSupport && styleModel is IParseFormatSupport )
									{
										IParseFormatSupport srcSupport = (IParseFormatSupport)style.Formatter;
										IParseFormatSupport destSupport = (IParseFormatSupport)styleModel;
										string format = string.Empty;
										IFormatProvider provider = null;
										srcSupport.GetParseFormat(this.row, this.column, ref format, ref provider);
										destSupport.SetParseFormat(this.row, this.column, format, provider);
									}
								}
								dataModel.SetValue(this.row, this.column, val);
							}
				}
			}
		}

		
		/// <summary>
		/// Gets or sets the formula in a cell.
		/// </summary>
		/// <remarks>This property is accessed at design-time or run-time.</remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[0,1].Formula = "Sum($A$1:$A$10)";
		/// </code>
		/// </example>
		[FpDescription("Cell.Formula")]
		[DefaultValue("")]
		[NotifyParentProperty(true)]
		public string Formula
		{
			get
			{
				ISheetDataModel dataModel = GetDataModel();

				if( dataModel != null && dataModel is IExpressionSupport && IsValid(this.viewrow, this.viewcolumn) )
				{
					string formula = ((IExpressionSupport) dataModel).GetFormula(this.row, this.column);
					if( formula != null )
						return formula;
				}

				return String.Empty;
			}
			set
			{
				ISheetDataModel dataModel = GetDataModel();

				if( dataModel != null && dataModel is IExpressionSupport && IsValid(this.viewrow, this.viewcolumn) )
				{
					// Clearing the formula also clears the shown text if it starts with one of the
					// spreadsheet error codes. The comparison ignores case and uses the invariant
					// culture, so "#n/a" and "#N/A extra" both match. Without this, an old error
					// result would stay visible after the formula is removed.
					if( value == null )
					{
						string[] errors = new string[] {
														   "#DIV/0!",
														   "#NAME?",
														   "#N/A",
														   "#NULL!",
														   "#NUM!",
														   "#REF!",
														   "#VALUE!"
													   };
						for( int i = 0; i < errors.Length; i++ )
						{
							if( errors[i].Length <= this.Text.Length &&
								String.Compare(this.Text, 0, errors[i], 0, errors[i].Length, true,
									CultureInfo.InvariantCulture) == 0 )
							{
								this.Text = null;
								IsValid(this.viewrow, this.viewcolumn);
								break;
							}
						}
					}

					// Automatic calculation is switched off while the formula is being spread over
					// the block, so the sheet is not recalculated once for every cell. The finally
					// block turns it back on even if SetFormula throws.
					bool isAutoCalculation = ( dataModel is ICalculationSupport ? ((ICalculationSupport)dataModel).AutoCalculation : false );
					if( isAutoCalculation )
					{
						((ICalculationSupport)dataModel).AutoCalculation = false;
					}
					try
					{
						((IExpressionSupport) dataModel).SetFormula(this.row, this.column, value);
						// The formula is parsed once for the top-left cell. Its expression object
						// is then handed to the other cells in the block, which skip the top-left
						// cell because it already has it.
						Expression expression = ((IExpressionSupport) dataModel).GetExpression(this.row, this.column);
						
						for( int i = this.viewrow; i <= this.viewrow2; i++ )
							for( int j = this.viewcolumn; j <= this.viewcolumn2; j++ )
								if( IsValid(i, j) )
									if( i != this.viewrow || j != this.viewcolumn )
										((IExpressionSupport) dataModel).SetExpression(this.row, this.column, expression);
					}
					finally
					{	
						if( isAutoCalculation )
						{
							((ICalculationSupport)dataModel).AutoCalculation = true;
						}
					}
				}
			}
		}


		/// <summary>
		/// Gets or sets any data associated with the cell as a tag.
		/// </summary>
		/// <remarks>You can use tags for indexes, primary key values, and other data to identify a cell.</remarks>
		/// <example>
		/// <code>this.RalraNo1.Sheets[0].Cells[2,1].Tag = 202637;</code>
		/// </example>
		[TypeConverter(typeof(StringConverter))]
		[FpDescription("Cell.Tag")]
		[DefaultValue(null)]
		public object Tag
		{
			get
			{
				ISheetDataModel dataModel = GetDataModel();

				if( dataModel != null && IsValid(this.viewrow, this.viewcolumn) )
					return dataModel.GetTag(this.row, this.column);
				return null;
			}
			set
			{
				ISheetDataModel dataModel = GetDataModel();

				if( dataModel != null )
					for( int i = this.viewrow; i <= this.viewrow2; i++ )
						for( int j = this.viewcolumn; j <= this.viewcolumn2; j++ )
							if( IsValid(i, j) )
								dataModel.SetTag(this.row, this.column, value);
			}
		}


		/// <summary>
		/// Gets or sets any data associated with the cell as a note.
		/// </summary>
		/// <remarks>You can use notes for indexes, primary key values, and other data to identify a cell. Cell notes are also displayed as a Tooltip when the mouse pointer hovers over the note cell.</remarks>
		/// <example>
		/// <code>this.RalraNo1.Sheets[0].Cells[2,1].Note = "The customer's telephone number";</code>
		/// </example>
		[DefaultValue("")]
		[FpDescription("Cell.Note")]
		public string Note
		{
			get
			{
				ISheetDataModel dataModel = GetDataModel();

				if( dataModel != null && IsValid(this.viewrow, this.viewcolumn) )
				{
					string note = dataModel.GetNote(this.row, this.column);
					if( note == null )
						return String.Empty;
					return note;
				}

				return String.Empty;
			}
			set
			{
				ISheetDataModel dataModel = GetDataModel();

				if( dataModel != null )
					for( int i = this.viewrow; i <= this.viewrow2; i++ )
						for( int j = this.viewcolumn; j <= this.viewcolumn2; j++ )
							if( IsValid(i, j) )
								dataModel.SetNote(this.row, this.column, value);
			}
		}


		/// <summary>
		/// Gets or sets how many columns can be occupied by the cell. This property is used to merge cells, spanning across
		/// columns.
		/// </summary>
		/// <remarks>Cell spanning affects adjacent cells, which can no longer be accessed in many cases. For example,
		/// spanning up from row 5 to row 1 results in no cells from rows 1-4 being available for data entry.</remarks>
		/// <remarks>This property will be accessed at design-time or run-time.</remarks>
		/// <example>
		/// <code>
		/// Cell cell = this.RalraNo1.Sheets[0].Cells[0,0];
		/// cell.ColumnSpan = 2;
		/// </code>
		/// </example>
		[DefaultValue(1)]
		[FpDescription("Cell.ColumnSpan")]
		public int ColumnSpan
		{
			get
			{ 
				if( IsValid(this.viewrow, this.viewcolumn) )
				{
					ISheetSpanModel spanModel = GetSpanModel();
					CellRange range = spanModel.Find(this.row, this.column);
					// The span is reported only when this cell is the anchor of the merged range.
					// A cell covered by someone else's span returns 1.
					if( range != null && range.Row == this.row && range.Column == this.column )
						return range.ColumnCount;
				}
				return 1;
			}
			set
			{
				// Values below 1 are ignored. A span found at another anchor is treated as no
				// span, so this setter only ever creates or edits a span anchored at this cell.
				if( IsValid(this.viewrow, this.viewcolumn) && 0 < value )
				{
					ISheetSpanModel spanModel = GetSpanModel();
					CellRange range = spanModel.Find(this.row, this.column);
					if( range != null )
						if( range.Row != this.row || range.Column != this.column )
							range = null;

					// A one-by-one span is removed instead of being stored. An existing span keeps
					// its row count when only the column count changes, and a new span starts one
					// row tall.
					if( value == 1 && range != null && range.RowCount == 1 )
						spanModel.Remove(this.row, this.column);
					else
					if( range != null && range.ColumnCount != value )
						spanModel.Add(this.row, this.column, range.RowCount, value);
					else if( range == null && value != 1 )
						spanModel.Add(this.row, this.column, 1, value);
				}
			}
		}


		/// <summary>
		/// Gets or sets how many rows can be occupied by the cell. This property is used to merge cells, spanning across rows.
		/// </summary>
		/// <remarks>Cell spanning affects adjacent cells, which can no longer be accessed in many cases. For example, spanning
		/// down from column 5 to column 1 results in no cells from columns 1-4 being available for data entry.</remarks>
		/// <remarks>This property will be accessed at design-time or run-time.</remarks>
		/// <example>
		/// <code>
		/// Cell cell = this.RalraNo1.Sheets[0].Cells[0,0];
		/// cell.RowSpan = 2;
		/// </code> 
		/// </example>
		[DefaultValue(1)]
		[FpDescription("Cell.RowSpan")]
		public int RowSpan
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
				{
					ISheetSpanModel spanModel = GetSpanModel();
					CellRange range = spanModel.Find(this.row, this.column);
					if( range != null && range.Row == this.row && range.Column == this.column )
						return range.RowCount;
				}
				return 1;
			}
			set
			{
				if( IsValid(this.viewrow, this.viewcolumn) && 0 < value )
				{
					ISheetSpanModel spanModel = GetSpanModel();
					CellRange range = spanModel.Find(this.row, this.column);
					if( range != null )
						if( range.Row != this.row || range.Column != this.column )
							range = null;

					// Mirror of ColumnSpan: removed at one-by-one, the existing column count is
					// kept, and a new span is one column wide.
					if( value == 1 && range != null && range.ColumnCount == 1 )
						spanModel.Remove(this.row, this.column);
					else
					if( range != null && range.RowCount != value )
						spanModel.Add(this.row, this.column, value, range.ColumnCount);
					else if( range == null && value != 1 )
						spanModel.Add(this.row, this.column, value, 1);
				}
			}
		}
		
		
		/// <summary>
		/// Gets or sets the named style for a cell.
		/// </summary>
		[FpDescription("Cell.StyleName")]
		[DefaultValue("")]
		[TypeConverter(typeof(StyleNameConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public string StyleName
		{
			get
			{
				ISheetStyleModel styleModel = GetStyleModel();

				if( IsValid(this.viewrow, this.viewcolumn) && styleModel is INamedStyleSupport )
					return ((INamedStyleSupport) styleModel).GetDirectName(this.row, this.column);

				return String.Empty;
			}
			set
			{
				ISheetStyleModel styleModel = GetStyleModel();

				if( styleModel is INamedStyleSupport )
					for( int i = this.viewrow; i <= this.viewrow2; i++ )
						for( int j = this.viewcolumn; j <= this.viewcolumn2; j++ )
							if( IsValid(i, j) )
								((INamedStyleSupport) styleModel).SetDirectName(this.row, this.column, value);
			}
		}
		
		
		/// <summary>
		/// Gets or sets the parent style for a cell, which determines the defaults for required properties
		/// that have not been set with the StyleName property of the cell.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[FpDescription("Cell.ParentStyleName")]
		[DefaultValue("")]
		[TypeConverter(typeof(ParentStyleNameConverter))]
		public string ParentStyleName
		{
			get
			{
				// If the cell is out of range, this returns whatever style was loaded by the last
				// successful read, or a default StyleInfo for a new object. Other style getters
				// follow the same rule.
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfo();
				return this.styleInfo.Parent;
			}
			set
			{
				for( int i = this.viewrow; i <= this.viewrow2; i++ )
					for( int j = this.viewcolumn; j <= this.viewcolumn2;j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Parent = value;
							SetStyleInfo();
						}
			}
		}
	
	
		/// <summary>
		/// Gets or sets a value indicating whether a cell will be in the tab order.
		/// </summary>
		[FpDescription("Cell.TabStop")]
		[DefaultValue(true)]
		public bool TabStop
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfo();
				return this.styleInfo.TabStop;
			}
			set
			{
				for( int i = this.viewrow; i <= this.viewrow2; i++ )
					for( int j = this.viewcolumn; j <= this.viewcolumn2;j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.TabStop = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Resets the <see cref="Cell.TabStop"/> property to default.
		/// </summary>
		public void ResetTabStop()
		{
			for( int i = this.viewrow; i <= this.viewrow2; i++ )
				for( int j = this.viewcolumn; j <= this.viewcolumn2;j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetTabStop();
						SetStyleInfo();
					}
		}


		/// <summary>
		/// Gets or sets the background color of a cell.
		/// </summary>
		/// <returns>
		/// Spreadsheet <see cref="Color"/> value, which determines the background color of the cell.
		/// </returns>
		/// <remarks>This property will be accessed at design-time or run-time.</remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[0,1].BackColor = Color.White;
		/// </code>
		/// <code>
		/// To set the foreground color, use the ForeColor property.
		/// </code>
		/// </example>
		[TypeConverter(typeof(WebColorConverter))]
		[FpDescription("Cell.BackColor")]
		[DefaultValue(typeof(Color), "")]
		public Color BackColor
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfo();
				return this.styleInfo.BackColor;
			}
			set
			{
				for( int i = this.viewrow; i <= this.viewrow2; i++ )
					for( int j = this.viewcolumn; j <= this.viewcolumn2; j++ )
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.BackColor = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the foreground color of a cell.
		/// </summary>
		/// <returns>
		/// Spreadsheet <see cref="Color"/> value, which determines the foreground color of the cell.
		/// </returns>
		/// <remarks>This property will be accessed at design-time or run-time.</remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[0,1].ForeColor = Color.Black;
		/// </code>
		/// <code>
		/// To set the background color, use the BackColor property.
		/// </code>
		/// </example>
		[TypeConverter(typeof(WebColorConverter))]
		[FpDescription("Cell.ForeColor")]
		[DefaultValue(typeof(Color), "")]
		public Color ForeColor
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfo();
				return this.styleInfo.ForeColor;
			}
			set
			{
				for( int i = this.viewrow; i <= this.viewrow2; i++ )
					for( int j = this.viewcolumn; j <= this.viewcolumn2; j++ )
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.ForeColor = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the <see cref="Border"/> object of a cell.
		/// </summary>
		[FpDescription("Cell.Border")]
		public Border Border
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.Border;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Border = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the <see cref="Background"/> object of a cell.
		/// </summary>
		[FpDescription("Cell.Background")]
		public Background Background
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.Background;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Background = value;
							SetStyleInfo();
						}
			}
		}
	

		/// <summary>
		/// Gets or sets the <see cref="Margin"/> object of a cell.
		/// </summary>
		/// <remarks>This property is accessed at design-time or run-time.</remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[0,1].Margin.Left = 2;
		/// </code>
		/// </example>
		[FpDescription("Cell.Margin")]
		public Inset Margin
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.Margin;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Margin = value;
							SetStyleInfo();
						}
			}
		}
		
		
		/// <summary>
		/// Gets or sets the font of a cell.
		/// </summary>
		[FpDescription("Cell.Font")]
		public FontInfo Font
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.Font;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2;j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							// The font setting is reset first and then the incoming font is copied
							// in. As a result, the cell never shares the caller's FontInfo object,
							// and no earlier font settings carry over.
							this.styleInfo.Reset(SheetStyleProperty.Font);
							this.styleInfo.Font.CopyFrom(value);
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the horizontal alignment of the value displayed in the cell.
		/// </summary>
		/// <returns>One of the <see cref="System.Web.UI.WebControls.HorizontalAlign"/> values.</returns>
		/// <remarks>This property applies to the specified cell.</remarks>
		/// <example>
		/// <code>
		/// Cell cell = this.RalraNo1.Columns[5].Cells[2];
		/// cell.HorizontalAlign = HorizontalAlign.Right;
		/// </code> 
		/// </example>
		[DefaultValue(HorizontalAlign.NotSet)]
		[FpDescription("Cell.HorizontalAlignment")]
		public HorizontalAlign HorizontalAlign
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfo();
				return this.styleInfo.HorizontalAlign;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.HorizontalAlign = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the vertical alignment of the value displayed in the cell.
		/// </summary>
		/// <returns>One of the <see cref="System.Web.UI.WebControls.VerticalAlign"/> values.</returns>
		/// <remarks>This property applies to the specified cell.</remarks>
		/// <example>
		/// <code>
		/// Cell cell = this.RalraNo1.Columns[5].Cells[2];
		/// cell.VerticalAlign = VerticalAlign.Top;
		/// </code>
		/// </example>
		[DefaultValue(VerticalAlign.NotSet)]
		[FpDescription("Cell.VerticalAlignment")]
		public VerticalAlign VerticalAlign
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfo();
				return this.styleInfo.VerticalAlign;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.VerticalAlign = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the editor for a cell.
		/// </summary>
		/// <remarks>This property is accessed at run-time only.</remarks>
		[Description("Gets or sets the editor for a cell.")]
		[Browsable(false)]
		[DefaultValue(null)]
		public IEditor Editor
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.Editor;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Editor = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the renderer for a cell.
		/// </summary>
		/// <remarks>This property is accessed at run-time only.</remarks>
		/// <example>
		/// <code>this.RalraNo1.Sheets[0].Cells[4,1].Renderer = renderer;</code>
		/// </example>
		[Browsable(false)]
        [DefaultValue(null)]
		[Description("Gets or sets the renderer for a cell.")]
		public IRenderer Renderer
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.Renderer;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Renderer = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets the formatter for a cell.
		/// </summary>
		[DefaultValue(null)]
        [Browsable(false)]
		[Description("Gets or sets the formatter for a cell.")]
		public IFormatter Formatter
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.Formatter;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Formatter = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether entries in a cell are locked.
		/// </summary>
		[DefaultValue(false)]
		[FpDescription("Cell.Locked")]
		public bool Locked
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfo();
				return this.styleInfo.Locked;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.Locked = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Gets or sets an object that represents the type of cell.
		/// </summary>
		/// <remarks>Cell type determines some aspects of cell behavior, like use of editors and formatting while cell has
		/// focus.</remarks>
		/// <remarks>This property will be accessed at design-time or run-time.</remarks>
		/// <example>
		/// <code>
		/// this.RalraNo1.Sheets[0].Cells[0,0].CellType = new DateTimeCellType();
		/// </code>
		/// </example>
		[FpDescription("Cell.CellType")]
		[TypeConverter(typeof(DesignTimeCellTypeConverter))]
		[DefaultValue(null)]
		[NotifyParentProperty(true)]
		[RefreshProperties(RefreshProperties.All)]
		public ICellType CellType
		{
			get
			{
				if( IsValid(this.viewrow, this.viewcolumn) )
					GetStyleInfoObject();
				return this.styleInfo.CellType;
			}
			set
			{
				for(int i = this.viewrow; i <= this.viewrow2; i++)
					for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
						if( IsValid(i, j) )
						{
							GetStyleInfo();
							this.styleInfo.CellType = value;
							SetStyleInfo();
						}
			}
		}


		/// <summary>
		/// Determines whether a specified Cell object is equal to this Cell object.
		/// </summary>
		/// <param name="o">The object to test for equality with this Cell object.</param>
		/// <returns>true if the two objects are equal; otherwise, false.</returns>
		public override bool Equals(object o)
		{
			if( o is Cell )
			{
				Cell cell = (Cell)o;
				// Two cells are equal when they name the same view range, in the same area, of the
				// same sheet view. The mapped model coordinates and cached style are not compared.
				return this.sheetView == cell.sheetView
					&& this.viewrow == cell.viewrow
					&& this.viewcolumn == cell.viewcolumn
					&& this.viewrow2 == cell.viewrow2
					&& this.viewcolumn2 == cell.viewcolumn2
					&& this.rowheader == cell.rowheader
					&& this.columnheader == cell.columnheader
					&& this.sheetCorner == cell.sheetCorner
					&& this.columnFooter == cell.columnFooter;
			}
			return false;
		}


		/// <summary>
		/// Returns the hash code for this instance.
		/// </summary>
		/// <returns>A 32-bit signed integer hash code.</returns>
		public override int GetHashCode()
		{
			return (this.sheetView != null ? this.sheetView.GetHashCode() : 0) ^ (this.viewrow * 397) ^ this.viewcolumn;
		}


		/// <summary>
		/// Returns a string containing this cell's address expressed in terms of the worksheet's reference style.
		/// For example, you can change the cell reference style from A1 to R1C1 by setting the 
		/// ReferenceStyle property to <see cref="FarPoint.Web.Spread.Model.ReferenceStyle.R1C1"/>.
		/// </summary>
		/// <returns>
		/// A string containing this cell's address expressed in terms of the worksheet's reference style.
		/// </returns>
		/// <example>
		/// <code>
		/// RalraNo1.ActiveSheetView.Cells[3,4].ToString();
		/// // Returns $E$4, which is column E, row 4.
		/// </code>
		/// </example>
		public override string ToString()
		{
			return ToString(this.sheetView.ReferenceStyle);
		}


		/// <summary>
		/// Returns a string containing this cell's address expressed in terms of the specified reference style. 
		/// </summary>
		/// <param name="referenceStyle">The desired reference style to use.</param>
		/// <returns>
		/// A string containing this cell's address expressed in terms of the specified reference style.
		/// </returns>
		/// <example>
		/// <code>
		/// Cell cell = RalraNo1.ActiveSheetView.Cells[4,6];
		/// cell.ToString(ReferenceStyle.A1);
		/// // Returns $G$5, which is column G, row 5.
		/// cell.ToString(ReferenceStyle.R1C1);
		/// // Returns R5C7, which is row 5, column 7.
		/// </code>
		/// </example>
		public string ToString(ReferenceStyle referenceStyle)
		{
			// Header and footer cells have no sheet address and return an empty string. The corner
			// is not excluded here.
			if( this.rowheader || this.columnheader || this.columnFooter )
				return String.Empty;

			GetDataModel();

			StringBuilder builder = new StringBuilder();
			switch( referenceStyle )
			{
				case ReferenceStyle.A1:
					builder.Append('$');
					// Letters come from the view column shifted by the sheet's starting column
					// number. Rows are always one-based. For example, view row 3 gives row number
					// 4.
					builder.Append(this.sheetView.IndexToLetters(this.viewcolumn + 2 - this.sheetView.StartingColumnNumber));
					builder.Append('$');
					builder.Append((this.viewrow + 1).ToString(CultureInfo.InvariantCulture));
					// A block adds a second corner after a colon, such as $A$1:$B$3. A single cell
					// gives just one address.
					if( this.viewrow != this.viewrow2 || this.viewcolumn != this.viewcolumn2 )
					{
						builder.Append(":$");
						builder.Append(this.sheetView.IndexToLetters(this.viewcolumn2 + 2 - this.sheetView.StartingColumnNumber).ToString(CultureInfo.InvariantCulture));
						builder.Append('$');
						builder.Append((this.viewrow2 + 1).ToString(CultureInfo.InvariantCulture));
					}
					break;
				case ReferenceStyle.R1C1:
					builder.Append('R');
					// R1C1 numbers are the view indexes plus one. For example, row 4 and column 6
					// give R5C7. StartingColumnNumber is not applied here.
					builder.Append((this.viewrow + 1).ToString(CultureInfo.InvariantCulture));
					builder.Append('C');
					builder.Append((this.viewcolumn + 1).ToString(CultureInfo.InvariantCulture));
					if( this.viewrow != this.viewrow2 || this.viewcolumn != this.viewcolumn2)
					{
						builder.Append(":R");
						builder.Append((this.viewrow2 + 1).ToString(CultureInfo.InvariantCulture));
						builder.Append('C');
						builder.Append((this.viewcolumn2 + 1).ToString(CultureInfo.InvariantCulture));
					}
					break;
			}

			return builder.ToString();
		}


		/// <summary>
		/// Returns a string containing a relative reference address for this cell, expressed in terms of the reference in
		/// which the cell was created.
		/// </summary>
		/// <param name="relativeTo">The cell reference that this address is relative to.</param>
		/// <returns>
		/// A string containing a relative reference address for this cell, expressed in terms of the reference in
		/// which the cell was created.
		/// </returns>
		/// <exception cref="ArgumentNullException"><i>relativeTo</i> is a null reference and the reference style is R1C1.</exception>
		/// <example>
		/// <code>
		/// Cell sourceCell = RalraNo1.ActiveSheetView.Cells[1,6];
		/// Cell destCell = RalraNo1.ActiveSheetView.Cells[4,6];
		/// // Returns R[3]C when the reference style is R1C1
		/// destCell.ToString(sourceCell);
		/// </code>
		/// </example>
		public string ToString(Cell relativeTo)
		{
			return ToString(relativeTo, this.sheetView.ReferenceStyle);
		}


		/// <summary>
		/// Returns a string containing a relative reference to this cell, expressed in terms of the specified reference style. 
		/// </summary>
		/// <param name="relativeTo">The cell reference that this address is relative to.</param>
		/// <param name="referenceStyle">The desired reference style to use.</param>
		/// <returns>
		/// A string containing a relative reference address for this cell, expressed in terms of the specified reference style. 
		/// </returns>
		/// <exception cref="ArgumentNullException"><i>relativeTo</i> is a null reference and ReferenceStyle is ReferenceStyle.R1C1.</exception>
		/// <example>
		/// <code>
		/// Cell sourceCell = RalraNo1.ActiveSheetView.Cells[3,6];
		/// Cell destCell = RalraNo1.ActiveSheetView.Cells[4,6];
		/// // Returns R[1]C
		/// destCell.ToString(sourceCell, FarPoint.Web.Spread.Model.ReferenceStyle.R1C1);
		/// </code>
		/// </example>
		public string ToString(Cell relativeTo, ReferenceStyle referenceStyle)
		{
			if( this.rowheader || this.columnheader || this.columnFooter )
				return String.Empty;

			GetDataModel();

			StringBuilder builder = new StringBuilder();
			switch( referenceStyle )
			{
				case ReferenceStyle.A1:
					// The A1 form carries no '$' signs and does not use relativeTo, so relativeTo
					// may be null in this style.
					builder.Append(this.sheetView.IndexToLetters(this.viewcolumn + 2 - this.sheetView.StartingColumnNumber));
					builder.Append((this.viewrow + 1).ToString());
					if( this.viewrow != this.viewrow2 || this.viewcolumn != this.viewcolumn2 )
					{
						builder.Append(":");
						builder.Append(this.sheetView.IndexToLetters(this.viewcolumn2 + 2 - this.sheetView.StartingColumnNumber));
						builder.Append((this.viewrow2 + 1).ToString());
					}
					break;
				case ReferenceStyle.R1C1:
					// Offsets are measured from relativeTo's top-left view corner, and a zero
					// offset leaves out the brackets. For example, this at row 4 and relativeTo at
					// row 1 in the same column gives R[3]C, while the same row and column give RC.
					if( relativeTo == null )
						throw new ArgumentNullException("relativeTo", "Must provide a valid Cell object to convert to a relative R1C1 cell reference.");
					builder.Append('R');
					if( this.viewrow - relativeTo.viewrow != 0 )
					{
						builder.Append('[');
						builder.Append((this.viewrow - relativeTo.viewrow).ToString());
						builder.Append(']');
					}
					builder.Append('C');
					if( this.viewcolumn - relativeTo.viewcolumn != 0 )
					{
						builder.Append('[');
						builder.Append((this.viewcolumn - relativeTo.viewcolumn).ToString());
						builder.Append(']');
					}
					// The end corner of a block is also offset from relativeTo's top-left corner,
					// not from its own start.
					if( this.viewrow != this.viewrow2 || this.viewcolumn != this.viewcolumn2 )
					{
						builder.Append(":R");
						if( this.viewrow2 - relativeTo.viewrow != 0 )
						{
							builder.Append('[');
							builder.Append((this.viewrow2 - relativeTo.viewrow).ToString());
							builder.Append(']');
						}
						builder.Append('C');
						if( this.viewcolumn2 - relativeTo.viewcolumn != 0 )
						{
							builder.Append('[');
							builder.Append((this.viewcolumn2 - relativeTo.viewcolumn).ToString());
							builder.Append(']');
						}
					}
					break;
			}

			return builder.ToString();
		}


		internal NamedStyleCollection NamedStyles
		{
			get {return this.sheetView.NamedStyles;}
		}


		/// <summary>
		/// Resets the <see cref="Cell.BackColor"/> property to its default value.
		/// </summary>
		/// <remarks>
		/// This method resets the <see cref="Cell.BackColor"/> property to <see cref="Color.Empty"/>.
		/// </remarks>
		/// <example>
		/// <code>
		/// this.CellObject = this.RalraNo1.Sheets[0].Cells[4,5];
		/// this.CellObject.ResetBackColor();
		/// </code> 
		/// </example>
		public void ResetBackColor()
		{
			for(int i = this.viewrow; i <=this.viewrow2;i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetBackColor();
						SetStyleInfo();
					}
		}


		/// <summary>
		/// Resets the <see cref="Cell.ForeColor"/> property to its default value.
		/// </summary>
		public void ResetForeColor()
		{
			for(int i = this.viewrow; i <=this.viewrow2;i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetForeColor();
						SetStyleInfo();
					}
		}


		/// <summary>
		/// Resets the <see cref="Cell.Border"/> property to its default value.
		/// </summary>
		public void ResetBorder()
		{
			for(int i=this.viewrow;i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetBorder();
						SetStyleInfo();
					}
		}


		/// <summary>
		/// Resets the <see cref="Cell.CellType"/> property to its default value.
		/// </summary>
		public void ResetCellType()
		{
			for(int i = this.viewrow; i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetCellType();
						SetStyleInfo();
					}
		}


		/// <summary>
		/// Resets the <see cref="Cell.Locked"/> property to its default value.
		/// </summary>
		public void ResetLocked()
		{
			for(int i = this.viewrow; i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetLocked();
						SetStyleInfo();
					}
		}

		/// <summary>
		/// Resets the <see cref="Cell.Text"/> property to its default value.
		/// </summary>
		public void ResetText()
		{
			// Goes through the Text setter, so null clears every valid cell in the block.
			this.Text = null;
		}

		/// <summary>
		/// Resets the <see cref="Cell.Value"/> property to its default value.
		/// </summary>
		public void ResetValue()
		{
			this.Value = null;
		}

		/// <summary>
		/// Resets the <see cref="Cell.Font"/> property to its default value.
		/// </summary>
		public void ResetFont()
		{
			for(int i = this.viewrow; i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetFont();
						SetStyleInfo();
					}
		}

		/// <summary>
		/// Resets the <see cref="Cell.HorizontalAlign"/> property to its default value.
		/// </summary>
		public void ResetHorizontalAlignment()
		{
			for(int i = this.viewrow; i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetHorizontalAlignment();
						SetStyleInfo();
					}
		}

		/// <summary>
		/// Resets the <see cref="Cell.VerticalAlign"/> property to its default value.
		/// </summary>
		public void ResetVerticalAlignment()
		{
			for(int i = this.viewrow; i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetVerticalAlignment();
						SetStyleInfo();
					}
		}

		/// <summary>
		/// Clears all direct style settings, then the text and value, for the block.
		/// </summary>
		internal void Reset()
		{
			for(int i = this.viewrow; i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2;j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.Reset();
						SetStyleInfo();
						ResetText();
						ResetValue();
					}
		}

		/// <summary>
		/// Resets the <see cref="Cell.Background"/> property to its default value.
		/// </summary>
		public void ResetBackground()
		{
			for(int i = this.viewrow; i <= this.viewrow2; i++)
				for(int j = this.viewcolumn; j <= this.viewcolumn2; j++)
					if( IsValid(i, j) )
					{
						GetStyleInfo();
						this.styleInfo.ResetBackground();
						SetStyleInfo();
					}
		}
	}
}
