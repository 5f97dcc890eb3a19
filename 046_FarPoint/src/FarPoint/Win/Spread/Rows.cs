using System;
using System.Collections;
using System.ComponentModel;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies the properties of the Rows collection for a sheet.
	/// </summary>
	/// <remarks>
	/// The <see cref="Rows"/> collection represents all the rows within the sheet. You can use the <see cref="Rows"/> collection to get a specific row object through its <see cref="Row"/> property. The <see cref="Rows"/> collection can also be used to return a range of cells based on indices. For more information, see <see cref="FarPoint.Win.Spread.Column"/>.
	/// </remarks>
	[System.ComponentModel.Design.Serialization.DesignerSerializer
	 ("GrapeCity.Win.Spread.Design.Surface.Core.RowsCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457"
	, "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class Rows : System.Collections.ICollection, System.Collections.IList
	{
		#region Fields

		/// <summary>
		/// The sheet that owns these rows. Every query goes through it, so this object never caches
		/// row data.
		/// </summary>
		private SheetView _sheet;
		/// <summary>
		/// At most one of these four flags is expected to be set, and none means the data area.
		/// They pick the data model, the axis model and the Parent.
		/// </summary>
		private bool _rowHeader;
		private bool _columnHeader;
		private bool _sheetCorner;
		private bool _columnFooter;
		private DefaultRow _default;

		#endregion

		#region Constructor

		internal Rows(SheetView sheet, bool bRow, bool bColumn, bool bCorner, bool bColumnFooter)
		{
			this._sheet = sheet;
			this._rowHeader = bRow;
			this._columnHeader = bColumn;
			this._sheetCorner = bCorner;
			this._columnFooter = bColumnFooter;
		}

		#endregion

		#region Others

		/// <summary>
		/// Picks the data model for the area these rows belong to. The checks run in a fixed order,
		/// so if several flags were set the row header would win.
		/// </summary>
		ISheetDataModel GetDataModel()
		{
			ISheetDataModel dataModel;
			if (this._rowHeader)
				dataModel = this._sheet.RowHeaderDataModel;
			else if (this._columnHeader)
				dataModel = this._sheet.ColumnHeaderDataModel;
			else if (this._sheetCorner)
				dataModel = this._sheet.SheetCornerDataModel;
			else if (this._columnFooter)
				dataModel = this._sheet.ColumnFooterDataModel;
			else
				dataModel = this._sheet.DataModel;
			return dataModel;
		}

		/// <summary>
		/// The row header has no case of its own and shares the sheet's RowAxisModel with the data
		/// area, since row-header rows are the sheet's rows.
		/// </summary>
		ISheetAxisModel GetSheetAxisModel()
		{
			ISheetAxisModel axisModel;
			if (this._columnHeader)
				axisModel = this._sheet.ColumnHeaderRowAxisModel;
			else if (this._columnFooter)
				axisModel = this._sheet.ColumnFooterRowAxisModel;
			else if (this._sheetCorner)
				axisModel = this._sheet.SheetCornerRowAxisModel;
			else
				axisModel = this._sheet.RowAxisModel;

			return axisModel;
		}

		#endregion


		#region Properties


		/// <summary>
		/// Gets the <see cref="Row"/> that represents the specified tag.
		/// </summary>
		public Row this[string tag]
		{
			get
			{
				ISheetAxisModel rowAxisModel = this.GetSheetAxisModel();
				// A null tag or an axis model that does not implement IMovable makes this return
				// null without searching.
				if (rowAxisModel is IMovable && tag != null)
				{
					int itemCount = ((IMovable)rowAxisModel).Count;
					for (int i = 0; i < itemCount; i++)
					{
						// Loops over view positions but compares tags at the mapped model row.
						// With sorting or moved rows, the first match is the first in view order.
						if (tag.Equals(rowAxisModel.GetTag(this._sheet.GetModelRowFromViewRow(i))))
						{
							// The Row returned is indexed by model row, not by the view position
							// where the match was found.
							return new Row(this._sheet, _sheet.GetModelRowFromViewRow(i), this._rowHeader, this._columnHeader, this._sheetCorner, this._columnFooter);
						}
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Gets the <see cref="Row"/> that represents the specified row.
		/// </summary>
		public Row this[int row]
		{
			get
			{
				ISheetDataModel dataModel = this.GetDataModel();
				// -1 is accepted as well as 0 through RowCount-1. The Default property builds its
				// DefaultRow with -1, so it appears to stand for the default row.
				if (dataModel != null && -1 <= row && row < dataModel.RowCount)
				{
					return new Row(this._sheet, row, this._rowHeader, this._columnHeader, this._sheetCorner, this._columnFooter);
				}
				else
				{
					throw new IndexOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex4") + row.ToString());
				}
			}
		}

		/// <summary>
		/// Gets the <see cref="Row"/> that represents the specified rows.
		/// </summary>
		public Row this[int row, int row2]
		{
			get
			{
				ISheetDataModel dataModel = this.GetDataModel();
				if (dataModel!=null)
				{
					int numberOfRows = dataModel.RowCount;
					// Both ends must lie within -1 through RowCount-1, and row may not be greater
					// than row2. Example: with 5 rows, (1, 3) is valid but (3, 1) and (0, 5)
					// throw.
					if (-1 <= row && row < numberOfRows && row <= row2 && row2 < numberOfRows)
					{
						return new Row(this._sheet, row, row2, this._rowHeader, this._columnHeader, this._sheetCorner, this._columnFooter);
					}
				}
				throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex5"), row.ToString(), row2.ToString()));
			}
		}


		/// <summary>
		/// Specifies the number of rows in the collection.
		/// </summary>
		[DefaultValue(500), FpDescription("Rows.Count")]
		public int Count
		{
			get
			{
				ISheetDataModel dataModel = this.GetDataModel();
				if (dataModel != null)
				{
					return dataModel.RowCount;
				}
				return 0;
			}
			set
			{
				// Setting the count on the row header resizes the sheet's main data model, because
				// row-header rows must stay matched to data rows.
				ISheetDataModel dataModel;
				if (this._rowHeader)
				{
					dataModel = this._sheet.DataModel;
				}
				else
				{
					dataModel = this.GetDataModel();
				}
				// Negative values and Int32.MaxValue are ignored without any exception.
				if (dataModel != null && value >= 0 && value < Int32.MaxValue)
				{
					dataModel.RowCount = value;
				}
			}
		}


		/// <summary>
		/// Gets the default view of the <see cref="Rows"/> collection.
		/// </summary>
		/// <value>
		/// A <see cref="Row"/> that represents the default view of the rows.
		/// </value>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[FpDescription("Rows.Default"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DefaultRow Default
		{
			get
			{
				// Builds up a "Default" Row on demand.
				if(_default == null)
				{
					// Created lazily and then cached, so later reads return the same instance.
					_default = new DefaultRow(this._sheet, -1, this._rowHeader, this._columnHeader, this._sheetCorner, this._columnFooter);
				}
				else
				{
					// On reuse, the style flags are reloaded so the cached default row reflects
					// style changes made since it was created.
					_default.LoadStyleFlags();
				}
				return _default;
			}
		}

		/// <summary>
		/// Returns the header object, sheet corner, footer or sheet that owns these rows, in the
		/// same flag order as GetDataModel.
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		public object Parent
		{
			get {
				if (this._rowHeader)
					return _sheet.RowHeader;
				else if (this._columnHeader)
					return this._sheet.ColumnHeader;
				else if (this._sheetCorner)
					return _sheet.SheetCorner;
				else if (this._columnFooter)
					return this._sheet.ColumnFooter;
				else
					return this._sheet;
			}
		}

		
		#endregion

		#region other methods

		public void Add(int index, int count)
		{
			// Adding to the row header goes through the sheet, so data rows and header rows grow
			// together. Other areas change only their own model, and only if it supports
			// IRangeSupport; otherwise this does nothing.
			if (_rowHeader && this._sheet != null)

				this._sheet.AddRows (index, count);
			else	
			{
				ISheetDataModel dataModel = this.GetDataModel();
				if (dataModel is IRangeSupport)
					((IRangeSupport)dataModel).AddRows (index, count);
			}
		}

		public void Remove(int index, int count)
		{
			// The row header and the data area both remove through the sheet, so removal stays in
			// step across both. Adding sends only the row header through the sheet.
			if (! _columnHeader && !_columnFooter && !_sheetCorner)
				this._sheet.RemoveRows(index, count);
			else
			{
				// An area whose model does not implement IRangeSupport ignores the call.
				ISheetDataModel dataModel = this.GetDataModel();
				if (dataModel is IRangeSupport)
					((IRangeSupport)dataModel).RemoveRows (index, count);
			}
		}

		#endregion

		#region ICollection

		int System.Collections.ICollection.Count
		{
			get 
			{
				return this.Count;
			}
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object System.Collections.ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// Rows are written from destIndex on. A Row value must be storable in dest's element type.
		/// </summary>
		void System.Collections.ICollection.CopyTo(System.Array dest, int destIndex)
		{
			int numberOfRows = this.Count;
			for (int row = 0; row < numberOfRows; row++)
			{
				dest.SetValue(this[row], destIndex + row);
			}
		}

		#endregion

		#region IList

		/// <summary>
		/// The untyped IList view reports fixed size and read-only, and every mutating IList member
		/// throws. Size changes go through Count, Add, Remove or Clear.
		/// </summary>
		bool System.Collections.IList.IsFixedSize
		{
			get
			{
				return true;
			}
		}

		bool System.Collections.IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}

		int System.Collections.IList.Add(Object o)
		{
			throw new System.InvalidOperationException();
		}

		/// <summary>
		/// Always throws whatever the argument, so the argument is never read.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design" , "CA1062:Validate arguments of public methods" , MessageId="0", Justification="<Pending>" )]
		public virtual void AddRange(System.Collections.ICollection c)
		{
			throw new System.InvalidOperationException();
		}

		public virtual void Clear()
		{
			// The sheet corner, column header and column footer are zeroed in their own model. The
			// row header falls through and clears the main data rows.
			if (this._sheetCorner)
				this._sheet.Models.SheetCornerData.RowCount = 0;
			else if (this._columnHeader)
				this._sheet.Models.ColumnHeaderData.RowCount = 0;
			else if (this._columnFooter)
				this._sheet.ColumnFooterDataModel.RowCount = 0;
			else
				this._sheet.Models.Data.RowCount = 0;
		}

		bool System.Collections.IList.Contains(System.Object o)
		{
			int numberOfRows = this.Count;
			for (int row = 0; row < numberOfRows; row++)
			{
				Row r = this[row];
				// Each Row is newly created, so a match depends on how Row.Equals compares, not on
				// reference identity.
				if(r.Equals(o))
				{
					return true;
				}
			}
			return false;
		}

		int System.Collections.IList.IndexOf(System.Object o)
		{
			int numberOfRows = this.Count;
			for (int row = 0; row < numberOfRows; row++)
			{
				Row r = this[row];
				if(r.Equals(o))
				{
					return row;
				}
			}
			return -1;
		}

		void System.Collections.IList.Insert(Int32 index, Object o)
		{
			throw new System.InvalidOperationException();
		}

		void System.Collections.IList.Remove(Object o)
		{
			throw new System.InvalidOperationException();
		}

		void System.Collections.IList.RemoveAt(int index)
		{
			throw new System.InvalidOperationException();
		}

		System.Object System.Collections.IList.this[int index] 
		{
			get 
			{
				return this[index]; 
			}
			set 
			{
				throw new System.InvalidOperationException(); 
			}
		}

		/// <summary>
		/// Takes a snapshot of Row objects at call time. Rows added or removed later are not seen
		/// by an enumeration already in progress.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			int nChild;
			int numberOfRows = this.Count;
			
			Row[] rows = new Row[numberOfRows];

			for(nChild = 0; nChild < numberOfRows; nChild++)
				rows[nChild] = this[nChild];

			return rows.GetEnumerator();
			
		}

		#endregion

		#region Get

		/// <summary>
		/// Gets the <see cref="Row"/> that represents the specified row.
		/// </summary>
		/// <param name="row">The index of the specified row.</param>
		/// <returns>A <see cref="Row"/> object that represents the specified row.</returns>
		/// <exception cref="IndexOutOfRangeException">Index was outside the bounds of the array.</exception>   
		public Row Get(int row)
		{
			// Same bounds and -1 rule as the int indexer.
			ISheetDataModel dataModel = this.GetDataModel();
			if (dataModel != null && -1 <= row && row < dataModel.RowCount)
			{
				return new Row(this._sheet, row, this._rowHeader, this._columnHeader, this._sheetCorner, this._columnFooter);
				
			}
			else
			{
				throw new IndexOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex4") + row.ToString());
			}
		}

		/// <summary>
		/// Gets the <see cref="Row"/> that represents the specified rows.
		/// </summary>
		/// <param name="row">The index of the first row.</param>
		/// <param name="row2">The index of the last row.</param>
		/// <returns>A <see cref="Row"/> object that references the specified rows.</returns>
		/// <exception cref="IndexOutOfRangeException">Index was outside the bounds of the array.</exception>  
		public Row Get(int row, int row2)
		{
			ISheetDataModel dataModel = this.GetDataModel();
			if (dataModel != null)
			{
				int numberOfRows = dataModel.RowCount;
				// Same range rule as the two-index indexer. row2 is inclusive.
				if (-1 <= row && row < numberOfRows && row <= row2 && row2 < numberOfRows)
				{
					return new Row(this._sheet, row, row2, this._rowHeader, this._columnHeader, this._sheetCorner, this._columnFooter);
				}
			}
			throw new IndexOutOfRangeException(string.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidRowIndex5"), row.ToString(), row2.ToString()));
		}
		#endregion
		#region Defaul Row class

		/// <summary>
		/// Represents a default row.
		/// </summary>
		public class DefaultRow : Row
		{
			/// <summary>
			/// Create a default row for the specified sheet, header.
			/// </summary>
			internal DefaultRow(SheetView sheet, int row, bool rowHeader, bool columnHeader, bool sheetCorner, bool columnFooter)
				: base(sheet, row, rowHeader, columnHeader, sheetCorner, columnFooter)
			{
			}
			/// <summary>
			/// Gets or sets error text for the row.
			/// </summary>
			/// <value>
			/// A <see cref="string"/> that represents the error text for the row.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string ErrorText
			{
				// A default row has no error text of its own. Reads give an empty string and
				// writes are discarded.
				get {return string.Empty;}
				set {}
			}

			/// <summary>
			/// Gets or sets the formula for the cells in the row.
			/// </summary>
			/// <value>
			/// A <see cref="string"/> that represents the formula for the cells in the row.
			/// </value>
			/// <example>
			/// The following example passes the Formula syntax to the cell in the third column, and specified the formula for the cell values, setting the sheet's <see cref="SheetView.FormulaSyntax"/> property to ExcelA1.
			/// <code>
			/// ralraNo1.ActiveSheet.FormulaSyntax = FormulaSyntax.ExcelA1 ;
			///	ralraNo1.Sheets[0].Cells[0,0].Formula="C2 + C3 + C4 + C5" ;
			/// </code>
			/// <code lang="vbnet">
			/// ralraNo1.ActiveSheet.FormulaSyntax = FormulaSyntax.ExcelA1
			/// ralraNo1.Sheets(0).Cells(0, 0).Formula = "C2 + C3 + C4 + C5"
			/// </code>
			/// </example>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string Formula
			{
				// A formula cannot be set on the default row. Reads give an empty string and
				// writes are discarded.
				get {return string.Empty;}
				set {}
			}

			/// <summary>
			/// Gets or sets the cell label the row.
			/// </summary>
			/// <value>
			/// The text contained in the cell.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string Label
			{
				// Always empty. Writes are dropped.
				get {return string.Empty;}
				set {}
			}

			/// <summary>
			/// Gets or sets the background color of the row.
			/// </summary>
			/// <value>
			/// A <see cref="Color"/> that represents the row's background color.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public System.Drawing.Color BackColor
			{
				// These members pass straight to the base Row and are hidden from the designer and
				// the property grid. DesignerSerializationVisibility.Hidden stops the designer
				// from serializing them through Default.
				get {return base.BackColor;}
				set {base.BackColor = value;}
			}

			/// <summary>
			/// Gets or sets an <see cref="IBorder"/> for the row.
			/// </summary>
			/// <value>
			/// An <see cref="IBorder"/> that represents the border line for the row.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public IBorder Border
			{
				get {return base.Border;}
				set {base.Border = value;}
			}

			/// <summary>
			/// Gets or sets the <see cref="ICellType"/> for the row.
			/// </summary>
			/// <value>
			/// An <see cref="ICellType"/> that represents the row's type.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public ICellType CellType
			{
				get {return base.CellType;}
				set {base.CellType = value;}
			}

			/// <summary>
			/// Gets or sets the cell type <see cref="IEditor"/> for the row.
			/// </summary>
			/// <value>
			/// An <see cref="IEditor"/> that represents the cell type editor for the row.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public IEditor Editor
			{
				get {return base.Editor;}
				set {base.Editor = value;}
			}

			/// <summary>
			/// Gets or sets a <see cref="Font"/> for the rows.
			/// </summary>
			/// <value>
			/// A <see cref="Font"/> that represents the font for the row.
			/// </value>
			/// <example>
			/// The following example sets the font for the descriptions to 14 pitch Comic Sans MS with the color orange. A 14-pitch value font for the title was also specified.
			/// <para>Press Alt+F12 keys to see the title and description text change as they are typed. </para>
			/// <code>
			///	ralraNo1.ActiveSheet.ColumnCount = 2 ;
			///	ralraNo1.ActiveSheet.Cells.Get(0,0).Text = "Welcome to" ; 
			///	ralraNo1.ActiveSheet.Cells.Get(0,1).Text = "FarPoint's Spread" ;
			///	ralraNo1.ActiveSheet.SpanModel.Add(0,0,1,2) ;
			///	ralraNo1.ActiveSheet.Cells.Get(0,0).HorizontalAlignment = CellHorizontalAlignment.Center ;
			///	ralraNo1.ActiveSheet.RowCount=4 ;
			///	ralraNo1.ActiveSheet.Cells.Get(1,0).Text = "FarPoint Spread is a"  ;
			///	ralraNo1.ActiveSheet.Cells.Get(1,1).Text = "Chocolate éclair"  ;
			///	ralraNo1.ActiveSheet.Cells.Get(2,0).Text = "on steroids and tastes like"  ;
			///	ralraNo1.ActiveSheet.Cells.Get(2,1).Text = "Having your cake and eating it too"  ;
			///	ralraNo1.ActiveSheet.SetFontSize(0,0,14.0f) ;
			///	ralraNo1.ActiveSheet.SetFontSize(0,1,14.0f) ;
			///	
			///	System.Drawing.Font  font = new System.Drawing.Font ("Comic Sans MS",14,System.Drawing.FontStyle.Underline)  ;
			///	
			///	ralraNo1.ActiveSheet.Columns.Get(1).Font=font ;
			///	ralraNo1.ActiveSheet.Columns.Get(1).ForeColor =System.Drawing.Color.Gold ;
			///	
			///	ralraNo1.ActiveSheet.Columns.Get(0).HorizontalAlignment = CellHorizontalAlignment.Right ;
			///	ralraNo1.ActiveSheet.Columns.Get(1).HorizontalAlignment = CellHorizontalAlignment.Left ;
			///	ralraNo1.ShowListWhenOfficeFilter = true ;
			///	ralraNo1.ActiveSheet.ColumnHeaderVisible = false ;
			///	ralraNo1.ActiveSheet.RowHeaderVisible = false ;	
			///	ralraNo1.ActiveSheet.GrayAreaBackColor = System.Drawing.Color.LightCyan ;
			///	ralraNo1.ActiveSheet.ColumnWidth = 35 ;
			///	ralraNo1.ActiveSheet.SetColumnWidth(0,6.94f) ;
			///	ralraNo1.ActiveSheet.ColumnGrid.set (0,0,".",false,false,true) ;
			///	ralraNo1.ActiveSheet.SetColumnWidth(1,16.94f) ;
			///	ralraNo1.ActiveSheet.RowGrid.set (0,0,".",false,true,false) ;
			///	ralraNo1.ActiveSheet.RowGrid.Color = System.Drawing.Color.LightCyan ;
			///	ralraNo1.ActiveSheet.RowHeader.Rows.Default.Resizable = false ;			
			///	</code>
			/// </example>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public System.Drawing.Font Font
			{
				get {return base.Font;}
				set {base.Font = value;}
			}

			/// <summary>
			/// Gets or sets the foreground color of the row.
			/// </summary>
			/// <value>
			/// A <see cref="Color"/> that represents the row's foreground color.
			/// </value>		
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public System.Drawing.Color ForeColor
			{
				get {return base.ForeColor;}
				set {base.ForeColor = value;}
			}

			/// <summary>
			/// Gets or sets the cell type formatter for the row.
			/// </summary>
			/// <value>
			/// An <see cref="IFormatter"/> that represents the data formatter.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public IFormatter Formatter
			{
				get {return base.Formatter;}
				set {base.Formatter = value;}
			}

			/// <summary>
			/// Gets or sets the default horizontal alignment of the contents of the row.
			/// </summary>
			/// <value>
			/// A <see cref="CellHorizontalAlignment"/> enumeration that contains the row's horizontal aignment settings.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public CellHorizontalAlignment HorizontalAlignment
			{
				get {return base.HorizontalAlignment;}
				set {base.HorizontalAlignment = value;}
			}

			/// <summary>
			/// Gets or sets whether the cell is locked.
			/// </summary>
			/// <value><c>true</c> if the cell is locked; otherwise <c>false</c>. The default is <c>false</c>.</value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public bool Locked
			{
				get {return base.Locked;}
				set {base.Locked = value;}
			}

			/// <summary>
			/// Gets or sets the text background color of a locked cell.
			/// </summary>
			/// <value>A <see cref="Color"/> that specifies the text background color of a locked cell.</value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
			public System.Drawing.Color LockBackColor
			{
				get {return base.LockBackColor;}
				set {base.LockBackColor = value;}
			}

			/// <summary>
			/// Gets or sets the text foreground color of a locked cell.
			/// </summary>
			/// <value>A <see cref="Color"/> that specifies the text foreground color of a locked cell.</value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
			public System.Drawing.Color LockForeColor
			{
				get {return base.LockForeColor;}
				set {base.LockForeColor = value;}
			}

			/// <summary>
			/// Gets or sets the text font of a locked cell.
			/// </summary>
			/// <value>A <see cref="Font"/> that specifies the text font of a locked cell.</value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
			public System.Drawing.Font LockFont
			{
				get {return base.LockFont;}
				set {base.LockFont = value;}
			}

			/// <summary>
			/// Gets or sets the parent style name for the row style.
			/// </summary>
			/// <value>
			/// A <see cref="string"/> that represents the previously defined style that the row's style uses as its basis.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string ParentStyleName
			{
				get {return base.ParentStyleName;}
				set {base.ParentStyleName = value;}
			}

			/// <summary>
			/// Gets or sets the cell type <see cref="IRenderer"/> for the <see cref="Row"/>.
			/// </summary>
			/// <value>
			/// An <see cref="IRenderer"/> that represents the cell type renderer for the row.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public IRenderer Renderer
			{
				get {return base.Renderer;}
				set {base.Renderer = value;}
			}

			/// <summary>
			/// Passes straight to the base Row and is hidden from the designer like the members
			/// above.
			/// </summary>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public string StyleName
			{
				get {return base.StyleName;}
				set {base.StyleName = value;}
			}

			/// <summary>
			/// Gets or sets vertical alignment of the contents of the row.
			/// </summary>
			/// <value>
			/// A <see cref="CellVerticalAlignment"/> enumeration that contains the row's vertical aignment settings.
			/// </value>
			[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public CellVerticalAlignment VerticalAlignment
			{
				get {return base.VerticalAlignment;}
				set {base.VerticalAlignment = value;}
			}

			/// <summary>
			/// Returns a <see cref="string"/> that represents the current <see cref="Row"/>.
			/// </summary>
			/// <returns>A <see cref="string"/> that represents the current <see cref="Row"/>.</returns>
			public override string ToString()
			{
				// Gives an empty string so that the expandable Default entry in the property grid
				// shows no summary text.
				return string.Empty;
			}
		}
		#endregion
		#region IRangeGroupSupport Members

		/// <summary>
		/// Adds a range group.
		/// </summary>
		/// <param name="row">The start row.</param>
		/// <param name="count">The row count.</param>
		public void AddRangeGroup(int row, int count)
		{
			// Converting the sheet to IRangeGroupSupport selects the row-axis members. Passing
			// true to the group calls marks the row direction.
			IRangeGroupSupport sheet = this._sheet;
			// With no sheet, the call does nothing instead of throwing.
			if (sheet == null)
				return;
			sheet.AddRangeGroup(row, count, true);
		}

		/// <summary>
		/// Removes the range group.
		/// </summary>
		/// <param name="row">The start row.</param>
		/// <param name="count">The row count.</param>
		public void RemoveRangeGroup(int row, int count)
		{
			IRangeGroupSupport sheet = _sheet;
			if (sheet == null)
				return;
			sheet.RemoveRangeGroup(row, count, true);
		}

		/// <summary>
		/// Expands the range group.
		/// </summary>
		/// <param name="group">The range group information.</param>
		/// <param name="expand">Indicates whether to expand the group.</param>
		public void ExpandRangeGroup(RangeGroupInfo group, bool expand)
		{
			IRangeGroupSupport sheet = _sheet;
			if (sheet == null)
				return;
			sheet.ExpandRangeGroup(group, true, expand);
		}
		/// <summary>
		/// Gets the specified level of range group information.
		/// </summary>
		/// <param name="level">The level of available groupings.</param>
		/// <returns>The range group information.</returns>
		public RangeGroupInfo[] GetRangeGroupInfo(int level)
		{
			IRangeGroupSupport sheet = _sheet;
			// With no sheet this returns null, not an empty array, so callers must check for null.
			if (sheet == null)
				return null;
			return sheet.GetRangeGroupInfo(level,true);
		}
		/// <summary>
		/// Indicates the number of range group levels.
		/// </summary>
		[Browsable(false)]
		public int RangeGroupLevels
		{
			get
			{
				IRangeGroupSupport sheet = this._sheet;
				// With no sheet this reports zero levels.
				if (sheet == null)
					return 0;
				return sheet.GetRangeGroupLevels(true);
			}
		}
		#endregion
	}

}
