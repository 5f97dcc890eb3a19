namespace FarPoint.Win.Spread
{
	using FarPoint.CalcEngine;
	using FarPoint.Win;
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.Drawing;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using GrapeCity.Spreadsheet.Data;

	[DesignerSerializer(typeof(FarPoint.Win.Spread.Design.ColumnsCodeDomSerializer), typeof(CodeDomSerializer))]
	public class Columns : ICollection, IEnumerable, IList
	{
		private SheetView _sheet;
		private bool _rowHeaders;
		private bool _columnHeaders;
		private bool _cornerHeaders;
		private bool _footerHeaders;
		private DefaultColumn _default;

		/// <summary>
		/// Which sheet part this collection serves is fixed by the four flags. GetDataModel and
		/// Parent test them in the order row, column, corner, footer, so the first true flag wins.
		/// </summary>
		internal Columns( SheetView sheet, bool rowHeaders, bool columnHeaders, bool cornerHeaders, bool footerHeaders )
		{
			_sheet = sheet;
			_rowHeaders = rowHeaders;
			_columnHeaders = columnHeaders;
			_cornerHeaders = cornerHeaders;
			_footerHeaders = footerHeaders;
		}

		private FarPoint.Win.Spread.Model.ISheetDataModel GetDataModel()
		{
			FarPoint.Win.Spread.Model.ISheetDataModel dataModel;

			// The order of these tests matters. With no flag set, the collection falls back to the
			// sheet's own data model.
			if (_rowHeaders)
				dataModel = _sheet.RowHeaderDataModel;
			else if (_columnHeaders)
				dataModel = _sheet.ColumnHeaderDataModel;
			else if (_cornerHeaders)
				dataModel = _sheet.SheetCornerDataModel;
			else if (_footerHeaders)
				dataModel = _sheet.ColumnFooterDataModel;
			else
				dataModel = _sheet.DataModel;

			return dataModel;
		}

		private FarPoint.Win.Spread.Model.ISheetAxisModel GetAxisModel()
		{
			FarPoint.Win.Spread.Model.ISheetAxisModel axisModel;

			// Column headers and footers have no branch of their own. They share ColumnAxisModel
			// with the data area, so their widths and tags follow the sheet's columns.
			if (_rowHeaders)
				axisModel = _sheet.RowHeaderColumnAxisModel;
			else if (_cornerHeaders)
				axisModel = _sheet.SheetCornerColumnAxisModel;
			else
				axisModel = _sheet.ColumnAxisModel;

			return axisModel;
		}

		public Column this[string tag]
		{
			get
			{
				int index;
				FarPoint.Win.Spread.Model.ISheetAxisModel axisModel = GetAxisModel();
				// A null tag, or an axis model that is not IMovable, skips the search, and the
				// indexer returns null.
				if (axisModel is FarPoint.Win.Spread.Model.IMovable && tag != null)
				{
					// The loop walks view positions, but each tag is read from the model column
					// mapped from that position. The Column returned carries the view index, so it
					// stays correct after columns are moved.
					for (index = 0; index < ((FarPoint.Win.Spread.Model.IMovable)axisModel).Count; index++)
					{

						if (tag.Equals(axisModel.GetTag(_sheet.GetModelColumnFromViewColumn(index))))
						{
							return new Column(_sheet, index, _rowHeaders, _columnHeaders, _cornerHeaders, _footerHeaders);
						}
					}
				}
				// No match also returns null. The tag indexer never throws.
				return null;
			}
		}

		/// <summary>
		/// Returns the Column object at the specified column index in the spreadsheet.
		/// </summary>
		/// <param name="column">Index of column to get.</param>
		public Column this[int column]
		{
			get
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();

				// -1 passes this check, which is the same index DefaultColumn is built with. Any
				// other index must be below ColumnCount, or the indexer throws.
				if (dataModel != null && -1 <= column && column < dataModel.ColumnCount)
				{
					return new Column(_sheet, column, _rowHeaders, _columnHeaders, _cornerHeaders, _footerHeaders);
				}
				else
				{
					throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());
				}
			}
		}

		/// <summary>
		/// Returns the Column object at the specified column indexes in the spreadsheet.
		/// </summary>
		/// <param name="column">Index of column to get.</param>
		/// <param name="column2">Index of column to get.</param>
		public Column this[int column, int column2]
		{
			get
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel  = GetDataModel();

				if (dataModel != null)
				{
					int count = dataModel.ColumnCount;
					// Both ends must lie inside the column count, and column must not exceed
					// column2. With 10 columns, (2, 5) returns a range, while (5, 2) and (3, 10)
					// throw.
					if ((dataModel != null) && (-1 <= column && column < count)
						&& (column <= column2) && (column2 < count))
					{
						return new Column(_sheet, column, column2, _rowHeaders, _columnHeaders, _cornerHeaders, _footerHeaders);
					}
				}
				// A missing data model ends here as well, so the range indexer never returns null.
				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex3"), column.ToString(), column2.ToString()));
			}
		}

		/// <summary>
		/// Gets the number of columns in the spreadsheet.
		/// </summary>
		[DefaultValue(500)]
		[FpDescriptionAttribute("Columns.Count")]
		public int Count
		{
			get
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();

				if (dataModel != null)
				{
					// A missing data model reads as a count of 0 rather than throwing.
					return dataModel.ColumnCount;
				}

				return 0;
			}
			set
			{

				FarPoint.Win.Spread.Model.ISheetDataModel dataModel;

				// Setting the count on the column header or footer collection resizes the sheet's
				// main data model. A header or footer therefore always keeps the same number of
				// columns as the sheet.
				if(_columnHeaders || _footerHeaders)
				{
					dataModel = _sheet.DataModel;
				}
				else
				{
					dataModel = GetDataModel();
				}

				// Negative values and int.MaxValue are ignored silently. No exception is raised,
				// and the count stays unchanged.
				if (dataModel != null && value >= 0 && value < int.MaxValue)
				{
					dataModel.ColumnCount = value;
				}
			}
		}


		/// <summary>
		/// Returns a Column object that is the default values for columns. This Column should not be used directly, but only for setting defaults.
		/// </summary>
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[FpDescriptionAttribute("Columns.Default")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DefaultColumn Default
		{
			get 
			{
				// The default column is created once, on first read, and the same instance is
				// returned afterwards. Later reads refresh its style flags so they reflect the
				// current sheet state.
				if(_default == null)
				{
					_default = new DefaultColumn(_sheet, _rowHeaders, _columnHeaders, -1, _cornerHeaders, _footerHeaders);
				}
				else
				{
					_default.RefreshStyleFlags();
				}

				return _default;
			}
		}

		/// <summary>
		/// Gets the containing object that supports this object.
		/// </summary>
		[Browsable(false)]
		public object Parent
		{
			get 
			{
				if(_rowHeaders)
				{
					return _sheet.RowHeader;
				}
				else if(_columnHeaders)
				{
					return _sheet.ColumnHeader;
				}
				else if(_cornerHeaders)
				{
					return _sheet.SheetCorner;
				}
				else if(_footerHeaders)
				{
					return _sheet.ColumnFooter;
				}
				
				return _sheet;
			}
		}

		/// <summary>
		/// Add columns to the spreadsheet at the specified index.
		/// </summary>
		/// <param name="index">Index of insert column.</param>
		/// <param name="count">Number of columns to add.</param>
		public void Add(int index, int count)
		{
			// Header and footer inserts go through the sheet, so the data columns and every
			// dependent model move together. If the sheet is null, the code falls through to the
			// part's own model.
			if(_columnHeaders || _footerHeaders)
			{
				if(_sheet != null)
				{
					_sheet.AddColumns(index, count);
					return;
				}
			}

			FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();

			// A data model without IRangeSupport makes Add a no-op.
			if (dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
			{
				((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).AddColumns(index, count);
			}
		}

		/// <summary>
		/// Remove columns from the spreadsheet at the specified index.
		/// </summary>
		/// <param name="index">Index of remove column.</param>
		/// <param name="count">Number of columns to remove.</param>
		public void Remove(int index, int count)
		{
			// Only row header and corner collections remove directly from their own model. Data,
			// column header and footer removals all go through the sheet, so they remove the
			// sheet's columns.
			if (!_rowHeaders && !_cornerHeaders)
			{
				_sheet.RemoveColumns(index, count);
			}
			else
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();

				// As with Add, a model without IRangeSupport leaves the columns unchanged.
				if (dataModel is FarPoint.Win.Spread.Model.IRangeSupport)
				{
					((FarPoint.Win.Spread.Model.IRangeSupport)dataModel).RemoveColumns(index, count);
				}
			}
		}

		int ICollection.Count
		{
			get
			{
				return this.Count;
			}
		}

		bool ICollection.IsSynchronized
		{
			get
			{
				return false;
			}
		}

		object ICollection.SyncRoot
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The array needs room for Count items from arrayIndex on. Each slot receives a new Column
		/// object.
		/// </summary>
		void ICollection.CopyTo(Array array, int arrayIndex)
		{


			int max = this.Count;
			int i;

			for (i = 0; i < max; i++)
			{
				array.SetValue(this[i], arrayIndex + i);
			}
		}

		/// <summary>
		/// The IList view is read-only and fixed size. The IList members that would change it throw
		/// InvalidOperationException, and columns change only through Add, Remove, Count and Clear.
		/// </summary>
		bool IList.IsFixedSize
		{
			get
			{
				return true;
			}
		}
		bool IList.IsReadOnly
		{
			get
			{
				return true;
			}
		}
		int IList.Add(object value)
		{
			throw new System.InvalidOperationException();
		}
		/// <summary>
		/// AddRange always throws. Use Add(index, count) or Count to insert columns.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void AddRange(ICollection c)
		{
			throw new System.InvalidOperationException();
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Clear()
		{
			// Column header and footer collections fall into the last branch, so clearing them
			// empties the sheet's data columns.
			if (_cornerHeaders)
			{
				_sheet.Models.SheetCornerData.ColumnCount = 0;
			}
			else if (_rowHeaders)
			{
				_sheet.Models.RowHeaderData.ColumnCount = 0;
			}
			else
			{
				_sheet.Models.Data.ColumnCount = 0;
			}
		}
		/// <summary>
		/// A fresh Column is built for every index, so a match depends on how Column.Equals
		/// compares them. A missing Count gives 0 iterations, and the method returns false.
		/// </summary>
		bool IList.Contains(object value)
		{

			int max = this.Count;
			int i;


			for (i = 0; i < max; i++)
			{
				Column c = this[i];

				if (c.Equals(value))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// This uses the same Column.Equals scan as Contains. It returns the first matching index,
		/// or -1 if nothing matches.
		/// </summary>
		int IList.IndexOf(object value)
		{

			int max = this.Count;
			int i;


			for (i = 0; i < max; i++)
			{
				Column c = this[i];

				if (c.Equals(value))
				{
					return i;
				}
			}
			return -1;
		}
		void IList.Insert(int index, object value)
		{
			throw new System.InvalidOperationException();
		}
		void IList.Remove(object value)
		{
			throw new System.InvalidOperationException();
		}
		void IList.RemoveAt(int index)
		{
			throw new System.InvalidOperationException();
		}
		object IList.this[int index]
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
		/// The enumerator walks a snapshot taken here. Columns added or removed during enumeration
		/// are not seen.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			int max = this.Count;
			int i;
			Column[] list = new Column[max];

			for (i = 0; i < max; i++)
			{
				list[i] = this[i];
			}
			return list.GetEnumerator();
		}
		/// <summary>
		/// Returns the Column object at the specified column index in the spreadsheet.
		/// </summary>
		/// <param name="column">Index of column to get.</param>
		public Column Get(int column)
		{
			FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();

			if (dataModel != null && -1 <= column && column < dataModel.ColumnCount)
			{
				return new Column(_sheet, column, _rowHeaders, _columnHeaders, _cornerHeaders, _footerHeaders);
			}
			else
			{
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex2") + column.ToString());
			}
		}

		/// <summary>
		/// Returns the Column object at the specified column indexes in the spreadsheet.
		/// </summary>
		/// <param name="column">Index of column to get.</param>
		/// <param name="column2">Index of column to get.</param>
		public Column Get(int column, int column2)
		{
			FarPoint.Win.Spread.Model.ISheetDataModel dataModel  = GetDataModel();

			if (dataModel != null)
			{
				int count = dataModel.ColumnCount;
				if ((dataModel != null) && (-1 <= column && column < count)
					&& (column <= column2) && (column2 < count))
				{
					return new Column(_sheet, column, column2, _rowHeaders, _columnHeaders, _cornerHeaders, _footerHeaders);
				}
			}
			throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex3"), column.ToString(), column2.ToString()));
		}














		/// <summary>
		/// Every outline-group member passes false as the extra flag to the sheet's
		/// IRangeGroupSupport. A null sheet turns these members into no-ops.
		/// </summary>
		public void AddRangeGroup(int column, int count)
		{
			IRangeGroupSupport rangeGroupSupport = this._sheet;
			if (rangeGroupSupport == null)
			{
				return;
			}
			rangeGroupSupport.AddRangeGroup(column, count, false);
		}

		public void RemoveRangeGroup(int column, int count)
		{
			IRangeGroupSupport rangeGroupSupport = this._sheet;
			if (rangeGroupSupport == null)
			{
				return;
			}
			rangeGroupSupport.RemoveRangeGroup(column, count, false);
		}

		public void ExpandRangeGroup(RangeGroupInfo group, bool expand)
		{
			IRangeGroupSupport rangeGroupSupport = this._sheet;
			if (rangeGroupSupport == null)
			{
				return;
			}
			rangeGroupSupport.ExpandRangeGroup(group, false, expand);
		}

		/// <summary>
		/// With no sheet this returns null rather than an empty array, so callers must check for
		/// null.
		/// </summary>
		public RangeGroupInfo[] GetRangeGroupInfo(int level)
		{
			IRangeGroupSupport rangeGroupSupport = this._sheet;
			if (rangeGroupSupport == null)
			{
				return null;
			}
			return rangeGroupSupport.GetRangeGroupInfo(level, false);
		}

		[System.ComponentModel.Browsable(false)]
		public int RangeGroupLevels
		{
			// With no sheet this reports 0 levels.
			get
			{
				IRangeGroupSupport rangeGroupSupport = this._sheet;
				if (rangeGroupSupport == null)
				{
					return 0;
				}
				return rangeGroupSupport.GetRangeGroupLevels(false);
			}
		}


		/// <summary>
		/// Implements the default columns for the Spreadsheet control.
		/// </summary>
		public class DefaultColumn : Column
		{
			internal DefaultColumn( SheetView sheet, bool rowHeaders, bool columnHeaders, int column, bool cornerHeaders, bool footerHeaders) : base(sheet, column, rowHeaders, columnHeaders, cornerHeaders, footerHeaders)
			{
			}

			/// <summary>Gets or sets a value indicating whether users are allowed to sort the contents of a spreadsheet column interactively.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[FpDescriptionAttribute("DefaultColumn.AllowAutoSort")]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[Browsable(false)]
			public override bool AllowAutoSort
			{
				get
				{
					// The setter discards the value, so this always reads false.
					return false;
				}
				set
				{
				}
			}

			/// <summary>Gets or sets a value indicating whether the sort indicator is shown in the column header.</summary>
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[FpDescriptionAttribute("DefaultColumn.ShowSortIndicator")]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[Browsable(false)]
			public override bool ShowSortIndicator
			{
				get
				{
					// The setter discards the value, so this always reads true.
					return true;
				}
				set
				{
				}

			}

			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[FpDescriptionAttribute("DefaultColumn.AllowAutoFilter")]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[Browsable(false)]
			public override bool AllowAutoFilter
			{
				get
				{
					// The setter discards the value, so this always reads false.
					return false;
				}
				set
				{
				}
			}



			/// <summary>
			/// Gets or sets a formula to calculate the value of a cell in the spreadsheet.
			/// </summary>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public override string Formula
			{
				get
				{
					// A default column has no formula. Writes are dropped.
					return string.Empty;
				}
				set
				{
				}
			}

			/// <summary>
			/// Gets or sets the label of a column.
			/// </summary>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public override string Label
			{
				get
				{
					// A default column has no label. Writes are dropped.
					return string.Empty;
				}
				set
				{
				}
			}

			/// <summary>Gets or sets the name of the source field from which this Column is bound to data.</summary>
			[Browsable(false)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public override string DataField
			{
				get
				{
					// A default column is never data-bound. Writes are dropped.
					return string.Empty;
				}
				set
				{
				}
			}

			/// <summary>Gets or sets the background color of the column in the spreadsheet.</summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new Color BackColor
			{
				get
				{
					return base.BackColor;
				}
				set
				{
					base.BackColor = value;
				}
			}

			/// <summary>Gets or sets the border of a column section of a spreadsheet.</summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new IBorder Border
			{
				get
				{
					return base.Border;
				}
				set
				{
					base.Border = value;
				}
			}

			/// <summary>
			/// Gets or sets the cell type for the columns in the spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new FarPoint.Win.Spread.CellType.ICellType CellType
			{
				get
				{
					return base.CellType;
				}
				set
				{
					base.CellType = value;
				}
			}

			/// <summary>
			/// Gets or sets an editor for the selected cell in the spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new FarPoint.Win.Spread.CellType.IEditor Editor
			{
				get
				{
					return base.Editor;
				}
				set
				{
					base.Editor = value;
				}
			}

			/// <summary>
			/// Gets or sets the font used to display the text in the columns in the spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new Font Font
			{
				get
				{
					return base.Font;
				}
				set
				{
					base.Font = value;
				}
			}

			/// <summary>Gets or sets the foreground color (typically the color of the text) of the column in the spreadsheet.</summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new Color ForeColor
			{
				get
				{
					return base.ForeColor;
				}
				set
				{
					base.ForeColor = value;
				}
			}

			/// <summary>
			/// Gets or sets the Formatter for the columns in the spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new FarPoint.Win.Spread.CellType.IFormatter Formatter
			{
				get
				{
					return base.Formatter;
				}
				set
				{
					base.Formatter = value;
				}
			}

			/// <summary>
			/// Gets or sets the horizontal alignment for a column section of a spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new CellHorizontalAlignment HorizontalAlignment
			{
				get
				{
					return base.HorizontalAlignment;
				}
				set
				{
					base.HorizontalAlignment = value;
				}
			}

			/// <summary>
			/// Gets or sets if a object can be changed in a column section of a spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new bool Locked
			{
				get
				{
					return base.Locked;
				}
				set
				{
					base.Locked = value;
				}
			}

			/// <summary>
			/// Gets or sets the lock background color of the column sections in the spreadsheet that are locked.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new Color LockBackColor
			{
				get
				{
					return base.LockBackColor;
				}
				set
				{
					base.LockBackColor = value;
				}
			}

			/// <summary>
			/// Gets or sets the color of the text in the columns in the spreadsheet when the column is locked.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new Color LockForeColor
			{
				get
				{
					return base.LockForeColor;
				}
				set
				{
					base.LockForeColor = value;
				}
			}

			/// <summary>
			/// Gets or sets the font used to display the text in the columns in the spreadsheet when the column is locked.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new Font LockFont
			{
				get
				{
					return base.LockFont;
				}
				set
				{
					base.LockFont = value;
				}
			}

			/// <summary>
			/// Gets or sets the name of the style to be inherited by a StyleInfo object.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new string ParentStyleName
			{
				get
				{
					return base.ParentStyleName;
				}
				set
				{
					base.ParentStyleName = value;
				}
			}


			/// <summary>
			/// Gets or sets the cell type renderer for the columns in the spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new FarPoint.Win.Spread.CellType.IRenderer Renderer
			{
				get
				{
					return base.Renderer;
				}
				set
				{
					base.Renderer = value;
				}
			}

			/// <summary>
			/// Gets or sets the StyleInfo object for the entire column.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new string StyleName
			{
				get
				{
					return base.StyleName;
				}
				set
				{
					base.StyleName = value;
				}
			}

			/// <summary>
			/// Gets or sets the vertical alignment for a column section of a spreadsheet.
			/// </summary>
			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new CellVerticalAlignment VerticalAlignment
			{
				get
				{
					return base.VerticalAlignment;
				}
				set
				{
					base.VerticalAlignment = value;
				}
			}


			/// <summary>
			/// Returns a string that represents the Column.
			/// </summary>
			/// <returns>A string that represents the Column.</returns>
			public override string ToString()
			{
				// An empty string keeps the designer's property grid from showing text for the
				// expandable Default entry.
				return string.Empty;
			}
		}
	}
}
