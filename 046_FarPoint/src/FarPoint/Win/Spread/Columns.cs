using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;

using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Provides access to individual columns within the <see cref="SheetView"/> object's <see cref="ColumnHeader"/> region.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The <see cref="Columns"/> collection is an enumerator of the <see cref="Column"/> objects within the <see cref="ColumnHeader"/> area of the <see cref="SheetView"/>. 
	/// The <see cref="Column"/> object (and the <see cref="Columns"/> collection in turn) serves as a proxy for a particular <see cref="ISheetColumn"/> object in the <b>ColumnModel</b>. Rather than worry
	/// that the <see cref="ISheetColumn"/> might not exist in the <see cref="Column"/> object's creator must create the <see cref="ISheetColumn"/> prior to instantiating the <see cref="Column"/> object,
	/// and the <see cref="Column"/> object only knows it's index. The object maintains no state except to track its index. All state is kept by the 
	/// <see cref="ISheetColumn"/>. Changes to the properties and methods of the <see cref="Column"/> objects are mapped to the associated <see cref="ISheetColumn"/> objects. 
	/// </para>
	/// <para>
	/// The <see cref="Columns"/> collection holds a collection of <see cref="Column"/> objects associated with the column header of a <see cref="SheetView"/>. Changes to the properties and methods
	/// of the individual <see cref="Column"/> objects are mapped to the underlying <see cref="SheetView.ColumnHeaderDataModel"/> object.
	/// </para>
	/// <para> The <see cref="Columns"/> class should be used by Non-Bind <see cref="FarPoint.Win.Spread.SheetView"/>.
	/// </para>
	/// </remarks>
	[DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.ColumnsCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class Columns : ICollection, IList
	{
		private SheetView _sheetView;
		private bool _isRowHeader;
		private bool _isColumnHeader;
		private bool _isSheetCorner;
		private bool _isColumnFooter;
		private DefaultColumn _defaultColumn = null;

		/// <summary>
		/// Columns class
		/// </summary>
		/// <param name="sheet">SheetView object</param>
		/// <param name="isRowHeader">ROW header or not</param>
		/// <param name="isColumnHeader">COLUMN header or not</param>
		/// <param name="isSheetCorner">CORNER or not</param>
		/// <param name="isColumnFooter">FOOTER or not</param>
		internal Columns(SheetView sheet,bool isRowHeader,bool isColumnHeader,bool isSheetCorner,bool isColumnFooter)
		{
			_sheetView = sheet;
			_isRowHeader = isRowHeader;
			_isColumnHeader = isColumnHeader;
			_isSheetCorner = isSheetCorner;
			_isColumnFooter = isColumnFooter;
		}

		/// <summary>
		/// Get SheetDataModel depend
		/// </summary>
		/// <returns>ISheetDataModel</returns>
		private ISheetDataModel GetSheetDataModel() 
		{
			// The flags are tested in a fixed order, so if more than one is set, the first true
			// flag in this order decides: row header, column header, sheet corner, column footer.
			// With none set, the sheet's own DataModel is used.
			ISheetDataModel dataModel = null;
			if (_isRowHeader)
			{
				dataModel = _sheetView.RowHeaderDataModel;
			}
			else if (_isColumnHeader)
			{
				dataModel = _sheetView.ColumnHeaderDataModel;
			}
			else if (_isSheetCorner)
			{
				dataModel = _sheetView.SheetCornerDataModel;
			}
			else if (_isColumnFooter)
			{
				// This branch returns directly; the result matches assigning dataModel and falling
				// through.
				return _sheetView.ColumnFooterDataModel;
			}
			else
			{
				dataModel = _sheetView.DataModel;
			}
			return dataModel;
		}

		/// <summary>
		/// Get SheetAxisModel depend
		/// </summary>
		/// <returns>ISheetAxisModel</returns>
		private ISheetAxisModel GetAxisModel() 
		{
			// Only the row header and sheet corner have their own column axis; the column header,
			// column footer and the sheet itself all share the sheet's ColumnAxisModel.
			ISheetAxisModel dataModel = null;
			if (_isRowHeader)
			{
				dataModel = _sheetView.RowHeaderColumnAxisModel;
			}
			else if (_isSheetCorner)
			{
				dataModel = _sheetView.SheetCornerColumnAxisModel;
			}
			else 
			{
				dataModel = _sheetView.ColumnAxisModel;
			}
			return dataModel;
		}


		/// <summary>
		/// The column index.
		/// </summary>
		/// <remarks>
		/// <para>Use the string (tag) indexer to access a column by name instead of index.</para>
		/// </remarks>
        public Column this[string tag]
        {
            get
            {
                ISheetAxisModel columnModel = GetAxisModel();
                // A null tag, or an axis model that is not IMovable, gives null rather than an
                // exception.
                if ((columnModel is IMovable) && (tag != null))
                {
                    int columns = ((IMovable)columnModel).Count;
                    for (int column = 0; column < columns; column++)
                    {
                        // The loop index is a view column, but tags are stored by model column, so
                        // each view column is mapped to its model column before the tag is read.
                        // The Column returned keeps the view index.
                        if (tag.Equals(columnModel.GetTag(_sheetView.GetModelColumnFromViewColumn(column))))
                            return new Column(_sheetView, column, _isRowHeader, _isColumnHeader, _isSheetCorner, _isColumnFooter);
                    }
                }
                // When no column carries the tag, null is returned; when several do, the lowest
                // view index wins.
                return null;
            }
        }

		/// <summary>
		/// Gets the <see cref="Column"/> object at a specified index. The index is view coordinate
		/// </summary>
		/// <exception cref="System.IndexOutOfRangeException"> when the index does not exist or when the underlying <see cref="ISheetColumn"/> object does not exist.</exception>
		public Column this[int column] 
		{
			get {
				ISheetDataModel dataModel = GetSheetDataModel();

				// we will allow access of the -1 column for the user to get it's properties
				if (dataModel != null && -1 <= column &&  column < dataModel.ColumnCount)								
				{
					return new Column(_sheetView, column, _isRowHeader, _isColumnHeader, _isSheetCorner, _isColumnFooter);
				}

				// Any index outside -1 up to ColumnCount minus 1, or a null data model, ends here;
				// the message carries the rejected index.
				throw new System.IndexOutOfRangeException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex2") +column.ToString());
			} 
		}
		/// <summary>
		/// Gets the grouped <see cref="Column"/> object at a specified range index. The index is view coordinate.
		/// </summary>
		/// <param name="column">The start <see cref="Column"/> index.</param>
		/// <param name="column2">The end <see cref="Column"/> index.</param>
		/// <returns>The grouped <see cref="Column"/> object.</returns>
		/// <exception cref="System.IndexOutOfRangeException"> The index is out of range.</exception>
		public Column this[int column, int column2] 
		{
			get {
				ISheetDataModel dataModel = GetSheetDataModel();
				if (dataModel != null)
				{
					int cols = dataModel.ColumnCount;
					// The range must be ordered and inside the model: with 5 columns, (1, 3) and
					// (-1, 4) pass but (3, 1) and (2, 5) throw. column2 may not be -1 unless
					// column is also -1.
					if (dataModel != null && -1 <= column &&  column < cols && column <= column2 && column2 < cols)
					{
						return new Column(_sheetView, column, column2, _isRowHeader, _isColumnHeader, _isSheetCorner, _isColumnFooter);
					}
				}
					
				throw new System.IndexOutOfRangeException(String.Format(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidColumnIndex3"), column.ToString(), column2.ToString()));
			} 
		}
		
		/// <summary>
		/// A default <see cref="Column"/> object that allows the setting of default properties for columns.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The <see cref="Columns.DefaultColumn"/> property accesses a virtual <see cref="Column"/> object that will
		/// provide the settings to use as the defaults for all columns. Use the properties and methods of the virtual column
		/// the same way you use a regular <see cref="Column"/> object.
		/// Note that cell-specific renderer, sort indicator, lock state and border cannot be set on the <see cref="Default"/>
		/// Column. Use the <see cref="Model.ISheetModel.DefaultStyle"/> and <see cref="SheetView.GetDefaultStyleInfo"/>
		/// method to configure rendering and locking for all cells in the <b>Spread</b>.
		/// </para>
		/// </remarks>
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[FpDescription("Columns.Default")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public DefaultColumn Default
		{
			get
			{
				// The default column is created once, on first access, using column index -1.
				// Later reads return the same instance after refreshing its style flags, so the
				// values it reports match the current sheet state.
				if (_defaultColumn == null)
				{
					_defaultColumn=new DefaultColumn(_sheetView, _isRowHeader, _isColumnHeader, -1, _isSheetCorner, _isColumnFooter);
				}
				else 
				{
					_defaultColumn.RefreshStyleFlags();
				}
				return _defaultColumn;
			}
		}


		/// <summary>
		/// The number of columns.
		/// </summary>
		[DefaultValue(500)]
		[FpDescription("Columns.Count")]
		public int Count 
		{
			get {
				ISheetDataModel dataModel = GetSheetDataModel();
				if (dataModel != null)
				{
					return dataModel.ColumnCount;
				}
				return 0;
			}
			set {
                ISheetDataModel dataModel;
                // The column header and footer have no column count of their own here: setting
                // Count on them resizes the sheet's main data model, so the header, footer and
                // sheet all change together.
                if (_isColumnHeader || _isColumnFooter)
                {
                    dataModel = _sheetView.DataModel;
                }
                else
                    dataModel = GetSheetDataModel();
				// Negative values and Int32.MaxValue are ignored without error, so setting Count
				// to -1 leaves the column count unchanged.
				if (dataModel != null && value >= 0 && value < Int32.MaxValue)
				{
					dataModel.ColumnCount = value;
				}
			}
		}

		/// <summary>
		/// The parent of the <see cref="Columns"/> object.
		/// </summary>
		[Browsable(false)]
		public object Parent 
		{
			get {
				if (_isRowHeader)
				{
					return _sheetView.RowHeader;
				}
				else if (_isColumnHeader)
				{
					return _sheetView.ColumnHeader;
				}
				else if (_isSheetCorner)
				{
					return _sheetView.SheetCorner;
				}
				else if (_isColumnFooter )
				{
					return _sheetView.ColumnFooter;
				}
				else 
				{
					return _sheetView;
				}
			}
		}

		/// <summary>
		/// Add a column at the specified location.
		/// </summary>
		/// <param name="index">Specifies where to add the new columns.</param>
		/// <param name="count">Specifies how many columns to add.</param>
		/// <exception cref="System.IndexOutOfRangeException">Location is out of range.</exception>
		public void Add(int index, int count) 
		{
			// For the column header and footer, adding goes through the sheet so that the sheet
			// and its header areas gain columns together. Other areas change only their own model,
			// and only if that model supports ranges; otherwise the call does nothing.
			if ((_isColumnHeader || _isColumnFooter) && _sheetView != null)
			{
				_sheetView.AddColumns(index,count);
				return;
			}
			ISheetDataModel dataModel = GetSheetDataModel();
			if (dataModel is IRangeSupport)
			{
				((IRangeSupport)dataModel).AddColumns(index, count);
			}
		}

		/// <summary>
		/// Remove a column at the specified index.
		/// </summary>
		/// <param name="index">Specifies where to remove a column.</param>
		/// <param name='count'>Specifies how many columns to remove.</param>
		/// <exception cref="System.IndexOutOfRangeException">Location is out of range.</exception>
		public void Remove(int index, int count) 
		{
			// The sheet itself, the column header and the column footer all remove columns through
			// the sheet. Only the row header and sheet corner remove columns from their own model,
			// and only when that model implements IRangeSupport.
			if (!_isRowHeader && !_isSheetCorner)			
			{
				_sheetView.RemoveColumns(index, count);
			}
			else
			{
				ISheetDataModel dataModel = GetSheetDataModel();
				if (dataModel is IRangeSupport)
				{
					((IRangeSupport)dataModel).RemoveColumns(index, count);
				}
			}
		}


		#region ICollection
		int ICollection.Count 
		{
			get 
			{
				return Count;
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

		void ICollection.CopyTo(Array a, int b) 
		{
			int i;
			int n = Count;
			for (i = 0; i < n; i++) 
			{
				a.SetValue(this[i], b + i);
			}
		}

		#endregion

		#region IList
		/// <summary>
		/// The list reports itself as fixed-size and read-only because its columns come from the
		/// model. The IList mutators below always throw; columns are changed through Add, Remove
		/// and Count.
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

		int IList.Add(object a)
		{
			throw new System.InvalidOperationException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void AddRange(ICollection c)
		{
			throw new System.InvalidOperationException();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Clear()
		{
			// The column header and column footer fall through to the main data model, so clearing
			// either one sets the whole sheet to zero columns.
			if (_isSheetCorner)
				_sheetView.Models.SheetCornerData.ColumnCount = 0;
			else if (_isRowHeader)				
				_sheetView.Models.RowHeaderData.ColumnCount = 0;
			else
				_sheetView.Models.Data.ColumnCount = 0;
		}

		// Returns true if a column equal to the specified object exists
		bool IList.Contains(object a) 
		{
			int i;
			int n = Count;
			for (i = 0; i < n; i++) 
			{
				// Each step builds a new Column, so the match depends on how Column implements
				// Equals.
				Column q = this[i];
				if (q.Equals(a))
				{
					return true;
				}
			}
			return false;
		}

		// Returns the index of the column equal to the specified object, or -1 if none.
		int IList.IndexOf(object a) 
		{
			int i;
			int n = Count;
			for (i = 0; i < n; i++) 
			{
				Column q = this[i];
				if (q.Equals(a))
				{
					return i;
				}
			}
			return -1;
		}

		void IList.Insert(int a, object b)
		{
			throw new System.InvalidOperationException();
		}

		void IList.Remove(object a)
		{
			throw new System.InvalidOperationException();
		}

		void IList.RemoveAt(int a)
		{
			throw new System.InvalidOperationException();
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			set { throw new System.InvalidOperationException(); }
		}
		#endregion

		#region IEnumerable
		IEnumerator IEnumerable.GetEnumerator() 
		{
			// The snapshot is taken when enumeration starts, so later changes to the column count
			// do not affect an enumeration already under way.
			var n = Count;
			var result = new Column[n];
			for (var i = 0; i < n; i++)
				result[i] = this[i];
			return result.GetEnumerator();
		}
		#endregion

		/// <summary>
		/// Gets the <see cref="Column"/> object at a specified index. The index is view coordinate
		/// </summary>
		/// <param name="column">The column index</param>
		/// <exception cref="System.IndexOutOfRangeException"> The index does not exist or when the underlying <see cref="ISheetColumn"/> object does not exist.</exception>
		public Column Get(int column) 
		{
			return this[column];
		}
		/// <summary>
		/// Gets the grouped <see cref="Column"/> object at a specified range index. The index is view coordinate.
		/// </summary>
		/// <param name="column">The start <see cref="Column"/> index.</param>
		/// <param name="column2">The end <see cref="Column"/> index.</param>
		/// <returns>The grouped <see cref="Column"/> object.</returns>
		/// <exception cref="System.IndexOutOfRangeException"> The index is out of range.</exception>
		public Column Get(int column, int column2) 
		{
			return this[column, column2];
		}
		/// <summary>
        /// Add column range grouping to sheet.
        /// </summary>
        /// <param name="column">column index where the group starts.</param>
        /// <param name="count">The number of columns to group together</param>
        public void AddRangeGroup(int column, int count)
        {
            // The false argument passed to each grouping call on the sheet is the same in all of
            // these methods; with it they read or change groups along the column axis.
            IRangeGroupSupport source = _sheetView;
            if (source == null)
                return;
            source.AddRangeGroup(column, count, false);
        }

        /// <summary>
        /// Remove column range grouping from sheet.
        /// </summary>
        /// <param name="column">column index where the group starts</param>
        /// <param name="count">The number of columns that were grouped together.</param>
        public void RemoveRangeGroup(int column, int count)
        {
            IRangeGroupSupport source = _sheetView;
            if (source == null)
                return;
            source.RemoveRangeGroup(column, count, false);
        }

        /// <summary>
        /// Expand/Collapse a column Range Group.
        /// </summary>
        /// <param name="group">Specify the <see cref="RangeGroupInfo"/> for this operation.</param>
        /// <param name="expand">true to expand the group. false to collapse the group.</param>
        public void ExpandRangeGroup(RangeGroupInfo group, bool expand)
        {
            IRangeGroupSupport source = _sheetView;
            if (source == null)
                return;
            source.ExpandRangeGroup(group, false, expand);
        }

        /// <summary>
        /// Get the list of column range groups at this level.
        /// </summary>
        /// <param name="level">The level of groups to retrieve.</param>
        /// <returns>An array of RangeGroupInfo objects containing information about the range groups at the specified level.</returns>
        public RangeGroupInfo[] GetRangeGroupInfo(int level)
        {
            IRangeGroupSupport source = _sheetView;
            if (source == null)
                return null;
            // A null sheet gives null here rather than an empty array, so callers must check for
            // null.
            return source.GetRangeGroupInfo(level, false);
        }

        /// <summary>
        /// Gets the number of group levels defined for this sheet.
        /// </summary>
        [Browsable(false)]
        public int RangeGroupLevels
        {
            get
            {
                IRangeGroupSupport source = _sheetView;
                if (source == null)
                    return 0;
                return source.GetRangeGroupLevels(false);
            }
        }

        #region DefaultColumn
        /// <summary>
        /// This is a special Column type that hides most unused properties. Use this type
        /// for the <see cref="Default"/> property of the <see cref="Columns"/> collection.
        /// </summary>
        public class DefaultColumn : Column
        {
            /// <summary>
            /// Creates the default column.
            /// </summary>
            /// <param name="sheetView">The associated object.</param>
            /// <param name="isRowHeader">Header is row header</param>
            /// <param name="isColumnHeader">Header is column header</param>
            /// <param name="column">Index of column.</param>
            /// <param name="isSheetCorner">Header is sheet corner</param>
            /// <param name="isColumnFooter">Header is column footer</param>
            internal DefaultColumn(SheetView sheetView, bool isRowHeader, bool isColumnHeader, int column, bool isSheetCorner, bool isColumnFooter ) : base(sheetView, column, isRowHeader, isColumnHeader, isSheetCorner, isColumnFooter)
            {
            }

            /// <summary>
            /// Allows automatic sorting of columns.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [FpDescription("DefaultColumn.AllowAutoSort")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new bool AllowAutoSort 
            {
                get
                {
                    // The default column cannot carry sort, filter, formula, label or data-field
                    // settings. These getters return constant values and the setters discard
                    // whatever is assigned to them.
                    return false;
                }
                set
                {
                }
            }

            /// <summary>
            /// Gets or sets a value that indicates whether the sorting indicator is visible when columns are sorted.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [FpDescription("DefaultColumn.ShowSortIndicator")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new bool ShowSortIndicator 
            {
                get 
                {
                    return true;
                }
                set 
                {
                }
            }
            
            /// <summary>
            /// Allow automatic filtering of columns.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [FpDescription("DefaultColumn.AllowAutoFilter")]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new bool AllowAutoFilter
            {
                get
                {
                    return false;
                }
                set
                {
                }
            }
            /// <summary>
            /// Holds the formula that has been applied to the column as a string.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [Browsable(false)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            public new string Formula
            {
                get
                {
                    return String.Empty;
                }
                set {}
            }			
            /// <summary>
            /// Holds the label for the column.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [Browsable(false)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            public new string Label 
            {
                get 
                {
                    return String.Empty;
                }
                set {}
            }
            /// <summary>
            /// Gets or sets the data field the column is bound to.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [Browsable(false)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            public new string DataField
            {
                get
                {
                    return String.Empty;
                }
                set {}
            }
            /// <summary>
            /// Holds the resolved BackColor.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.SheetCornerOutOfBoundsException">Cannot access non-existent <see cref="ISheetCorner"/>
            /// object index (<b>Row</b>, <b>Column</b>).</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new Color BackColor 
            {
                get 
                {
                    // The style properties are redeclared only to change their designer and
                    // browsing attributes; reads and writes still go to the base Column at index
                    // -1.
                    return base.BackColor;
                }
                set 
                {
                    base.BackColor = value;
                }
            }
            /// <summary>
            /// Holds the Border for the header cell.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Holds the type of cell that was set on this column. A cell type is an editor and a renderer that performs a 
            /// function within the cell.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new ICellType CellType 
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
            /// Set or return the <see cref="IEditor"/> for this column.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new IEditor Editor 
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
            /// Sets or returns the font used by the column. This property resolves the StyleName. The font returned does not
            /// include default information that may be included in a default style (eg for columns or for the sheet).
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// <summary>
            /// Gets or sets the foreground color of an item within a column. This property is resolved.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns the <see cref="IFormatter"/> used to display data in the cells of the column. This property is
            /// resolved (the roles of the <see cref="IRenderer"/>, <see cref="CellType.IEditor"/>, and <see cref="IFormatter"/>
            /// for a region may be filled by different objects, each set in a different context. A particular column may have its
            /// renderer set, but the row may have its formatter set. In this case reading the Formatter will return the local row's
            /// Formatter. For a non-local role (Renderer, Editor or Formatter) that is not set, Spread will check all upwards default
            /// contexts until it finds one that is set.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new IFormatter Formatter 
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
            /// The direction to align text displayed in item's of the column's cells.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns whether the cells in the column are locked or not. If locked and the sheet is locked, the cells may
            /// not be edited. Locked cells may not be selected when the sheet is locked, either. This property is resolved.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns the background color of the locked portion of the parent object.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns the foreground color of the locked portion of the parent.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent
            /// <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns the font used by the locked portion of the parent object.
            /// </summary>
            /// <exception cref="FarPoint.Win.Spread.ColumnOutOfBoundsException">Cannot access non-existent <see cref="ISheetColumn"/> object index <b>ColumnIndex</b>.</exception>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns the style to be used by the column as its base. This is used when a column does not have its own
            /// style.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns the renderer for this column.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
            public new IRenderer Renderer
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
            /// Sets or returns the style to be used by the column.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Sets or returns the vertical alignment for the contents of the cell.Top to align the text to the top boundary of a section; Bottom to align the text to the bottom boundary of a section; Center to align the text in the middle of a section.
            /// </summary>
            [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            [Browsable(false)]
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
            /// Returns an empty string.
            /// </summary>
            public override string ToString()
            {
                // Returns an empty string so the default column shows no text where it is
                // displayed as a value.
                return String.Empty;
            }
        }
        #endregion
    }
}
