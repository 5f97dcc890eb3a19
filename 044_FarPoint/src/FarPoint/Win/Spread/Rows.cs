/*
 * Presents the rows of a worksheet, or of its row header, column header, corner or column footer
 * area, as a collection of Row objects. Four constructor flags choose which sheet data model
 * supplies the row count (GetDataModel) and which row axis model supplies tags (GetAxisModel).
 * Each indexer and Get call builds a new Row that carries the same sheet and flags, so a Row stays
 * tied to the area it came from. Count, Add, Remove and Clear change row counts through the sheet
 * or the chosen model. Range group calls are forwarded to the sheet when it implements
 * IRangeGroupSupport.
 */
using System;
using System.Linq;
using System.Text;

using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using System.Data;

namespace FarPoint.Win.Spread
{
	#region Rows class

        /// <summary>Represents the rows collection of rows in a worksheet.</summary>
	[DesignerSerializer(typeof(FarPoint.Win.Spread.Design.RowsCodeDomSerializer), typeof(System.ComponentModel.Design.Serialization.CodeDomSerializer))]
	public class Rows : ICollection, IList
	{
		[TypeConverter(typeof(ExpandableObjectConverter)), FpDescription("Rows.Default"), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DefaultRow Default
		{
			get
			{
				// The default row is created on first read and then kept; later reads call
				// RefreshFlags on the same instance.
				if (this._defaultRow == null)
				{
                    // Row index -1 stands for the default row; the int indexer and Get also accept
                    // -1 for this reason.
                    this._defaultRow = new DefaultRow(_sheet, -1, _isHeader, _isColumnHeader, _isCorner, _isFooter);
				}
				else
				{
					this._defaultRow.RefreshFlags();
				}
				return this._defaultRow;
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="Rows"/> class.
        /// </summary>
        /// <param name="worksheet">The worksheet.</param>
        /// <param name="isHeader">if set to <c>true</c> [is header].</param>
        /// <param name="isColumnHeader">if set to <c>true</c> [is column header].</param>
        /// <param name="isCorner">if set to <c>true</c> [is corner].</param>
        /// <param name="isFooter">if set to <c>true</c> [is footer].</param>
		internal Rows(SheetView worksheet, bool isHeader, bool isColumnHeader, bool isCorner, bool isFooter)
		{
            // The flags are stored unchanged. Where more than one is true, the order of the checks
            // in each method decides which one takes effect.
            _sheet = worksheet;
            _isHeader = isHeader;
            _isColumnHeader = isColumnHeader;
            _isCorner = isCorner;
            _isFooter = isFooter;
		}


        /// <summary>
        /// Gets the model.
        /// </summary>
		private FarPoint.Win.Spread.Model.ISheetDataModel GetDataModel()
		{
			FarPoint.Win.Spread.Model.ISheetDataModel dataModel;
            // The checks run in this order: row header, column header, corner, footer, then the
            // sheet's main data model. The footer branch returns directly, but the result is the
            // same as assigning it.
            if (this._isHeader)
			{
               dataModel = this._sheet.RowHeaderDataModel;
			}
            else if (this._isColumnHeader)
			{
                dataModel = this._sheet.ColumnHeaderDataModel;
			}
            else if (this._isCorner)
			{
               dataModel = this._sheet.SheetCornerDataModel;
			}
            else if (this._isFooter)
			{
                return this._sheet.ColumnFooterDataModel;
			}
			else
			{
               dataModel = this._sheet.DataModel;
			}
			return dataModel;
		}

        /// <summary>
        /// Gets the axis.
        /// </summary>
		private ISheetAxisModel GetAxisModel()
		{
			ISheetAxisModel axis;
            // There is no row header branch here, so a row header collection falls through to the
            // sheet's RowAxisModel, the same axis the data area uses.
            if (this._isColumnHeader)
			{
                axis = this._sheet.ColumnHeaderRowAxisModel;
			}
            else if (this._isFooter)
			{
                axis = this._sheet.ColumnFooterRowAxisModel;
			}
            else if (this._isCorner)
			{
                axis = this._sheet.SheetCornerRowAxisModel;
			}
			else
			{
                axis = this._sheet.RowAxisModel;
			}
			return axis;
		}

        /// <summary>
        /// Gets the <see cref="Row"/> with the specified tag.
        /// </summary>
		public Row this[string tag]
		{
			get
			{
				// Only an axis that implements IMovable has a Count to loop over. A null tag, or
				// an axis without IMovable, gives null without searching.
				ISheetAxisModel axis = GetAxisModel();
                if (axis is IMovable && tag != null)
				{
					int rows = ((IMovable)axis).Count;

					for (int i = 0; i < rows; i++)
					{
                        // Each view row is turned into a model row before its tag is read, so the
                        // search runs in view order and the first match wins. The Row that is
                        // returned holds the model index, not the view index.
                        if (tag.Equals(axis.GetTag(this._sheet.GetModelRowFromViewRow(i))))
						{
                            return new Row(this._sheet, this._sheet.GetModelRowFromViewRow(i), this._isHeader, this._isColumnHeader, this._isCorner, this._isFooter);
						}
					}
				}

				return null;
			}
		}


        /// <summary>
        /// Gets the <see cref="Row"/> with the specified row.
        /// </summary>
		public Row this[int row]
		{
			get
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();
                // Valid indexes are -1 through RowCount - 1. With RowCount 500, -1 and 499 give a
                // Row, while 500 throws. A null data model also throws.
                if (dataModel != null && -1 <= row && row < dataModel.RowCount)
				{
                    return new Row(this._sheet, row, this._isHeader, this._isColumnHeader, this._isCorner, this._isFooter);
				}
				throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex4") + row.ToString());
			}
		}

        /// <summary>
        /// Gets the <see cref="Row"/> with the specified row.
        /// </summary>
		public Row this[int row, int row2]
		{
			get
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();
				if (dataModel != null)
				{
					int rows = dataModel.RowCount;

					// Requires -1 <= row <= row2 < rows. With rows = 10, (2, 5) gives a Row
					// spanning rows 2 to 5, while (5, 2) and (2, 10) throw.
					if ((row >= -1 && row < rows) && (row <= row2) && (row2 < rows))
					{
                        return new Row(this._sheet, row, row2, this._isHeader, this._isColumnHeader, this._isCorner, this._isFooter);
					}
				}

				throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex5"), row.ToString(), row2.ToString()));
			}
		}

		/// <summary>Gets or sets the number of rows in the worksheet.</summary>
		/// <value>The number of rows in the worksheet.</value>
		[DefaultValue(500), FpDescription("Rows.Count")]

		public int Count
		{
			get
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();
				if (dataModel != null)
				{
					// With no data model the count is 0, so loops over Count run zero times.
					return dataModel.RowCount;
				}
				return 0;	
			}
			set
			{
				FarPoint.Win.Spread.Model.ISheetDataModel dataModel;

                // A row header collection sets the row count on the sheet's main DataModel, not on
                // RowHeaderDataModel, which its getter reads.
                if (this._isHeader)
				{
                    dataModel = this._sheet.DataModel;
				}
				else
				{
					dataModel = GetDataModel();
				}
                if (dataModel != null)
				{
					// Negative values and int.MaxValue are ignored without an exception, and the
					// count stays as it was.
					if (value >= 0 && value < int.MaxValue)
					{
						dataModel.RowCount = value;
					}
				}
			}
		}

		#region Row parent


		/// <summary>
		/// Gets the parent object.
		/// </summary>
		/// <value>The parent object.</value>
		[Browsable(false)]
		public object Parent
		{
			get
			{
                // The flags are checked in the same order as in GetDataModel; with no flag set,
                // the sheet itself is the parent.
                if (this._isHeader)
				{
                    return this._sheet.RowHeader;
				}
                else if (this._isColumnHeader)
				{
                    return this._sheet.ColumnHeader;
				}
                else if (this._isCorner)
				{
                    return this._sheet.SheetCorner;
				}
                else if (this._isFooter)
				{
                    return this._sheet.ColumnFooter;
				}

                return this._sheet;
			}
		}
		#endregion Row parent

        /// <summary>
        /// Inserts the specified number of rows.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="count">The count.</param>
		public void Add(int index, int count)
		{
            // Only a row header collection with a non-null sheet goes through SheetView.AddRows.
            // Every other collection, including the data area, calls AddRows on its model, and
            // does nothing if the model lacks IRangeSupport.
            if (this._isHeader && this._sheet != null)
			{
                this._sheet.AddRows(index, count);
			}
			else
			{
				FarPoint.Win.Spread.Model.ISheetDataModel m = GetDataModel();

				if (m is FarPoint.Win.Spread.Model.IRangeSupport)
				{
					((FarPoint.Win.Spread.Model.IRangeSupport)m).AddRows(index, count);
				}
			}
		}


        /// <summary>
        /// Deletes the specified number of rows.
        /// </summary>
		public void Remove(int index, int count)
		{
            // Row removal is split the other way from Add: the data area and the row header go
            // through SheetView.RemoveRows, while column header, footer and corner collections
            // remove rows directly from their own model.
            if (!this._isColumnHeader && !this._isFooter && !this._isCorner)
			{
                this._sheet.RemoveRows(index, count);
			}
			else
			{
				FarPoint.Win.Spread.Model.ISheetDataModel m = GetDataModel();

				if (m is FarPoint.Win.Spread.Model.IRangeSupport)
				{
					((FarPoint.Win.Spread.Model.IRangeSupport)m).RemoveRows(index, count);
				}
			}
		}

		#region ICollection

        int ICollection.Count
		{
			get { return Count; }
		}


        bool ICollection.IsSynchronized
		{
			get { return false; }
		}


        object ICollection.SyncRoot
		{
			get { return this;}
		}

        void ICollection.CopyTo(Array array, int index)
		{
			// Each row is built through the int indexer and placed in the array slot equal to its
			// row index, counting from slot 0.
			int count = Count;
			for (int i=0; i < count; i++)
			{
				array.SetValue(this[i], i);
			}
		}
		#endregion ICollection

		#region IList

        /// <summary>
        /// Through IList the collection reports fixed size and read-only. Rows change only through
        /// Count, Add, Remove and Clear.
        /// </summary>
        bool IList.IsFixedSize
		{
			get { return true; }
		}


        bool IList.IsReadOnly
		{
			get { return true; }
		}


        /// <summary>
        /// Adding through IList always throws; callers use Add(int, int) or set Count instead.
        /// </summary>
        int IList.Add(object value)
		{
			throw new InvalidOperationException();
		}

        /// <summary>
        /// Inserts the rows of a specified data object into the existing range of rows.
        /// </summary>
        /// <param name="values">A data object that contains the rows to insert.</param>
		public virtual void AddRange(ICollection values)
		{
			// AddRange always throws InvalidOperationException, whatever is passed in.
			throw new InvalidOperationException();
		}


        /// <summary>
        /// Removes all rows from the row collection.
        /// </summary>
		public virtual void Clear()
		{
            // A row header has no branch here and clears the sheet's data rows.
            if (this._isCorner)
				this._sheet.Models.SheetCornerData.RowCount = 0;
            else if (this._isColumnHeader)
                this._sheet.Models.ColumnHeaderData.RowCount = 0;
            else if (this._isFooter)
                this._sheet.ColumnFooterDataModel.RowCount = 0;
			else
				this._sheet.Models.Data.RowCount = 0;
		}


        bool IList.Contains(object value)
		{
			// A new Row is built for each index, and the match rests on Row.Equals. Count is read
			// again on every pass through the loop.
			for (int i = 0; i < Count; i++)
			{
				Row c = this[i];
				if (c.Equals(value))
				{
					return true;
				}
			}

			return false;
		}


        int IList.IndexOf(object value)
		{
			for (int i = 0; i < Count; i++)
			{
				Row c = this[i];
				if (c.Equals(value))
				{
					// The returned position is the row index passed to the int indexer, and the
					// first equal row wins.
					return i;
				}
			}

			return -1;
		}


        void IList.Insert(int index, object value)
		{
			throw new InvalidOperationException();
		}

        void IList.Remove(object value)
		{
			throw new InvalidOperationException();
		}

        void IList.RemoveAt(int index)
		{
			throw new InvalidOperationException();
		}



        object IList.this[int index]
		{
			get { return this[index]; }
			set { throw new InvalidOperationException(); }
		}
		#endregion IList

		#region IEnumerable

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			// The enumerator walks a snapshot array that is filled when enumeration starts, so
			// rows added or removed afterwards are not seen.
			int rows = Count;
			Row[] c = new Row[rows];
			for (int i = 0; i < rows; i++)
			{
				c[i] = this[i];
			}

			return c.GetEnumerator();
		}
		#endregion IEnumerable


        /// <summary>
        /// Returns a reference to the row specified by the row index.
        /// </summary>
        public Row Get(int row)
        {
            // Uses the same bounds as the int indexer: -1 through RowCount - 1 are accepted,
            // anything else throws.
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();
            if (dataModel != null && -1 <= row && row < dataModel.RowCount)
            {
                return new Row(this._sheet, row, this._isHeader, this._isColumnHeader, this._isCorner, this._isFooter);
            }
            throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex4") + row.ToString());
        }

        /// <summary>
        /// Returns a reference to the row specified by the row index.
        /// </summary>
        public Row Get(int row, int row2)
        {
            FarPoint.Win.Spread.Model.ISheetDataModel dataModel = GetDataModel();
            if (dataModel != null)
            {
                int rows = dataModel.RowCount;

                // Uses the same bounds as the two-argument indexer: -1 <= row <= row2 < RowCount.
                if ((row >= -1 && row < rows) && (row <= row2) && (row2 < rows))
                {
                    return new Row(this._sheet, row, row2, this._isHeader, this._isColumnHeader, this._isCorner, this._isFooter);
                }
            }

            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex5"), row.ToString(), row2.ToString()));
        }


        /// <summary>
        /// Groups the specified rows when Group = True.
        /// </summary>
        /// <param name="row">The starting row index.</param>
        /// <param name="count">The number of rows.</param>
        public void AddRangeGroup(int row, int count)
        {
            // When the sheet does not implement IRangeGroupSupport this is a no-op. Each range
            // group member in this class passes true as the flag argument.
            var group = _sheet as IRangeGroupSupport;
            if (group == null)
                return;

            group.AddRangeGroup(row, count, true);
        }


        /// <summary>
        /// Removes grouping from the specified rows.
        /// </summary>
        /// <param name="row">The starting row index.</param>
        /// <param name="count">The number of rows.</param>
        public void RemoveRangeGroup(int row, int count)
        {
            var group = _sheet as IRangeGroupSupport;
            if (group == null)
                return;

            group.RemoveRangeGroup(row, count, true);
        }


        /// <summary>
        /// Expands or collapses a range group.
        /// </summary>
        /// <param name="group">The range group being expanded or collapsed.</param>
        /// <param name="expand"><see langword="true"/> to expand the range; <see langword="false"/> to collapse the range.</param>
        public void ExpandRangeGroup(RangeGroupInfo group, bool expand)
        {
            // Does nothing when the sheet does not support range groups, so collapse and expand
            // requests are dropped without an error.
            var ext = _sheet as IRangeGroupSupport;
            if (ext == null)
                return;

            ext.ExpandRangeGroup(group, true, expand);
        }

        /// <summary>
        /// Gets the range group information.
        /// </summary>
        /// <param name="level">The level.</param>
        public RangeGroupInfo[] GetRangeGroupInfo(int level)
        {
            // Returns null, not an empty array, when range groups are not supported, so callers
            // must check the result before using it.
            var ext = _sheet as IRangeGroupSupport;
            if (ext == null)
                return null;

            return ext.GetRangeGroupInfo(level, true);
        }


        /// <summary>
        /// Returns the maximum number of range group levels.
        /// </summary>
        [Browsable(false)]
        public int RangeGroupLevels
        {
            get
            {
                // Reports 0 levels when the sheet does not support range groups.
                var ext = _sheet as IRangeGroupSupport;
                if (ext == null)
                    return 0;

                return ext.GetRangeGroupLevels(true);
            }
        }

		#region DefaultRow
		/// <summary>
		/// Row -1 is used here for the defaults of the whole collection. ErrorText, Formula and
		/// Label are fixed to empty and ignore writes. The style members are declared again with
		/// new only to hide them from the property grid and from designer serialization; reads and
		/// writes still pass to Row.
		/// </summary>
		public class DefaultRow : Row
		{
            internal DefaultRow(SheetView sheet, int row, bool isHeader, bool isColumnHeader, bool isCorner, bool isFooter)
                : base(sheet, row, isHeader, isColumnHeader, isCorner, isFooter)
			{
			}

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new string ErrorText
			{
				// Always reads as empty, and writes are dropped, so setting an error text on the
				// default row has no effect.
				get { return string.Empty; }
				set { }
			}


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new string Formula
			{
				// Always reads as empty, and writes are dropped, so no formula can be set on the
				// default row.
				get { return string.Empty; }
				set { }
			}

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new string Label
			{
				// Always reads as empty, and writes are dropped, so no label can be set on the
				// default row.
				get { return string.Empty; }
				set { }
			}

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new System.Drawing.Color BackColor
			{
				get
				{
					// Passes straight through to Row. The new declaration only changes the
					// attributes, so the default row's BackColor is still stored.
					return base.BackColor;
				}
				set
				{
					base.BackColor = value;
				}
			}


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new System.Drawing.Font Font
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


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			public new System.Drawing.Color ForeColor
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new System.Drawing.Color LockBackColor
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new System.Drawing.Color LockForeColor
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
			[EditorBrowsable(EditorBrowsableState.Never)]
			public new System.Drawing.Font LockFont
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


			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

			[Browsable(false)]
			[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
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

			/// <summary>Returns a string that represents the current rows.</summary>
			/// <returns>A string that represents the current rows.</returns>
			public override string ToString()
			{
				// The default row describes itself as an empty string, whatever its style holds.
				return string.Empty;
			}
		}
		#endregion DefaultRow

        /// <summary>
        /// This sheet is passed to every Row and DefaultRow built by this collection.
        /// </summary>
        private SheetView _sheet;
        private bool _isHeader;
        private bool _isColumnHeader;
        private bool _isCorner;
        private bool _isFooter;
		/// <summary>
		/// Created on the first read of Default and reused after that.
		/// </summary>
		private DefaultRow _defaultRow;

	}
	#endregion
}
