using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Web;using FarPoint.Web.Spread;
using System.Web.UI;

using FarPoint.Web.Spread.Model;
using FarPoint.CalcEngine;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Represents the rows in a sheet.
    /// </summary>
    public class Rows : IList
    {
        private SheetView sheetView;
        /// <summary>
        /// At most one of these flags is expected; GetDataModel checks them in a fixed order.
        /// </summary>
        private bool rowheader = false;
        private bool columnheader = false;
        private bool sheetCorner = false;
        private bool columnFooter = false;
        private DefaultRow defaultrow;

        /// <summary>
        /// Initialize a Rows instance.
        /// </summary>
        /// <param name="sheetView"></param>
        /// <param name="rowheader"></param>
        /// <param name="columnheader"></param>
        /// <param name="corner"></param>
        /// <param name="columnFooter"></param>
        internal Rows(
            SheetView sheetView,
            bool rowheader,
            bool columnheader,
            bool corner,
            bool columnFooter)
        {

            this.sheetView = sheetView;
            this.rowheader = rowheader;
            this.columnheader = columnheader;
            this.sheetCorner = corner;
            this.columnFooter = columnFooter;
        }

        /// <summary>
        /// Picks the model for the area this collection represents, falling back to the data area.
        /// </summary>
        private ISheetDataModel GetDataModel()
        {
            ISheetDataModel dm = null;
            if (rowheader == true)
                dm = sheetView.RowHeaderDataModel;
            else if (columnheader == true)
                dm = sheetView.ColumnHeaderDataModel;
            else if (sheetCorner == true)
                dm = sheetView.SheetCornerDataModel;
            else if (columnFooter == true)
                dm = sheetView.ColumnFooterDataModel;
            else
                dm = sheetView.DataModel;

            return dm;
        }

        #region Properties

        // index

        #region Row this[int row]

        /// <summary>
        /// Gets the Row object of the specified index.
        /// </summary>
        /// 
        public Row this[int row]
        {
            get
            {
                ISheetDataModel dm = GetDataModel();
                // Index -1 is allowed and names the default row.
                if (dm != null && -1 <= row && row < dm.RowCount)
                {
                    // A new Row wrapper is built on every access, so two reads return different
                    // objects.
                    return new Row(sheetView, row, rowheader, columnheader, sheetCorner, columnFooter);
                }
                else
                    throw new IndexOutOfRangeException("Invalid row index: " + row.ToString());
            }
        }

        #endregion

        #region Row this[int row, int row2]

		/// <summary>
		/// Gets the Row objects of the specified range.
		/// </summary>
		/// <param name="row">An integer specifying the start row index.</param>
		/// <param name="row2">An integer specifying the end row index.</param>
		/// <remarks>
		/// The resulting Row object contains information for all rows from <paramref name="row"/> to <paramref name="row2"/>.
		/// </remarks>
		/// 
        public Row this[int row, int row2]
        {
            get
            {
                ISheetDataModel dm = GetDataModel();
                if (dm != null)
                {
                    int count = dm.RowCount;
                    // -1 is allowed as the start index here too.
                    if (-1 <= row && row < count && row <= row2 && row2 < count)
                    {
                        return new Row(sheetView, row, row2, rowheader, columnheader, sheetCorner, columnFooter);
                    }
                }
                throw new IndexOutOfRangeException("Invalid row index: " + row.ToString() + " or " + row2.ToString());
            }
        }

        #endregion
        
        #region Count

        /// <summary>
        /// Gets the rows count.
        /// </summary>
        /// 
        [Description("Gets or sets the number of rows in the collection.")]
	    [DefaultValue(500)]
        public int Count
        {
            get
            {
                ISheetDataModel dm = GetDataModel();
                if (dm != null)
                {
                    return dm.RowCount;
                }
                return 0;
            }

            set
            {
                ISheetDataModel dm;
                // Row header rows follow the data area, so setting the count there resizes the
                // sheet's data model.
                if (rowheader == true)
                    dm = sheetView.DataModel;
                else
                    dm = GetDataModel();

                // Negative values and int.MaxValue are ignored.
                if (dm != null && (value >= 0 && value < int.MaxValue))
                {
                    dm.RowCount = value;
                }
            }
        }

        #endregion

		#region Default

		/// <summary>
		/// Gets a Row object that affects all the rows of the sheet, 
		/// regardless of whether a change was made in the row header, the data area, or the footer.
		/// </summary>
        [TypeConverterAttribute(typeof(ExpandableObjectConverter))]
        [Description("Gets a Row object for the default row (-1).")]
        public DefaultRow Default
        {
            get
            {
                if (defaultrow == null)
                {
                    defaultrow = new DefaultRow(sheetView, -1, rowheader, columnheader, sheetCorner, columnFooter);
                }
                return defaultrow;
            }
        }

		/// <summary>
		/// Gets the parent sheet, which contains this Rows object.
		/// </summary>
		/// <remarks>
		/// You can use the <b>Parent</b> property to identify the sheet that contains a collection of rows.
		/// </remarks>
		/// 
        [Browsable(false)]
        public object Parent
        {
            get
            {
                if (rowheader == true)
                    return sheetView.RowHeader;
                if (columnheader == true)
                    return sheetView.ColumnHeader;
                if (sheetCorner == true)
                    return sheetView.SheetCorner;
                if (columnFooter == true)
                    return sheetView.ColumnFooter;
                return sheetView;
            }
        }

        #endregion
        
        #endregion

        #region Methods

		/// <summary>
		/// Adds the specified number rows to the sheet.
		/// </summary>
		/// <param name="index">An integer specifying index.</param>
		/// <param name="count">An integer specifying rows count.</param>
        public void Add(int index, int count)
        {
            ISheetDataModel dm = GetDataModel();
            // Models without IRangeSupport ignore Add without an error.
            if (dm is IRangeSupport)
            {
                ((IRangeSupport)dm).AddRows(index, count);
            }
        }

		/// <summary>
		/// Removes the specified rows from the sheet.
		/// </summary>
		/// <param name="index">An integer specifying index.</param>
		/// <param name="count">An integer specifying rows count.</param>
        public void Remove(int index, int count)
        {
            ISheetDataModel dm = GetDataModel();
            if (dm is IRangeSupport)
            {
                // Removes one at a time at the same view index, because each removal shifts later
                // rows up and the view-to-model mapping must be taken again.
                while (count > 0)
                {
                    ((IRangeSupport)dm).RemoveRows(sheetView.GetModelRowFromViewRow(index), 1);
                    count--;
                }
            }
        }

        #endregion


		#region ICollection Members

		int System.Collections.ICollection.Count
		{
			get { return this.Count; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return false; }
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { return this; }
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			int count = this.Count;
			for (int i = 0; i < count; i++)
			{
				array.SetValue(this[i], index + i);
			}
		}

		#endregion


		#region IList Members

		bool System.Collections.IList.IsFixedSize
		{
			// Reported as fixed and read-only because the IList changes below throw; resizing goes
			// through Count, Add and Remove.
			get { return true; }
		}

		bool System.Collections.IList.IsReadOnly
		{
			get { return true; }
		}

		int System.Collections.IList.Add(object value)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Add the collection of rows to the end of the sheet.
		/// </summary>
		public virtual void AddRange(ICollection c)
		{
			throw new InvalidOperationException();
		}

		/// <summary>
		/// Remove all rows from the sheet.
		/// </summary>
		public virtual void Clear()
		{
			throw new InvalidOperationException();
		}

		bool System.Collections.IList.Contains(object value)
		{
			int count = this.Count;
			for (int i = 0; i < count; i++)
			{
				Row row = this[i];
				// Row wrappers are rebuilt on each access, so matches depend on how Row.Equals
				// compares.
				if (row.Equals(value))
					return true;
			}
			return false;
		}

		int System.Collections.IList.IndexOf(object value)
		{
			int count = this.Count;
			for (int i = 0; i < count; i++)
			{
				Row row = this[i];
				if (row.Equals(value))
					return i;
			}
			return -1;
		}

		void System.Collections.IList.Insert(int index, object value)
		{
			throw new InvalidOperationException();
		}

		void System.Collections.IList.Remove(object value)
		{
			throw new InvalidOperationException();
		}

		void System.Collections.IList.RemoveAt(int index)
		{
			throw new InvalidOperationException();
		}

		object System.Collections.IList.this[int index]
		{
			get { return this[index]; }
			set { throw new InvalidOperationException(); }
		}

		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			int count = this.Count;
			// Takes a snapshot of the wrappers, so a count change during enumeration does not
			// show.
			Row[] array = new Row[count];

			for (int i = 0; i < count; i++)
			{
				array[i] = this[i];
			}

			return array.GetEnumerator();
		}

		#endregion

        /// <summary>
        /// The default row of the sheet model.
        /// </summary>
        public class DefaultRow : Row
        {
            // Constructors.
            internal DefaultRow(SheetView sheetView, int row, bool rowheader, bool columnheader, bool corner, bool columnFooter)
                : base(sheetView, row, rowheader, columnheader, corner, columnFooter)
            {
            }

            #region Hides parent properties

            /// <summary>
            /// Hidden, and the setters do nothing, because the default row has no formula or label.
            /// </summary>
            [Browsable(false)]
            new public string Formula
            {
                get { return String.Empty; }
                set { }
            }
            [Browsable(false)]
            new public string Label
            {
                get { return String.Empty; }
                set { }
            }
            #endregion

            public override string ToString()
            {
                return String.Empty;
            }
        }

    }
}
