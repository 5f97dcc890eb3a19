using System;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The RowClipInfoRange class, holds multiple rows of information.
	/// </summary>
    [Serializable()]
    public class RowClipInfoRange
    {
        #region Fields (2)

        /// <summary>
        /// Holds RowClipInfo entries, one per copied row. Its length is fixed at construction and
        /// equals rowCount.
        /// </summary>
        System.Array rows;
        private int rowCount;
        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Constructor specifying the row count.
        /// </summary>
        /// <param name="rowCount">The row count.</param>
        public RowClipInfoRange(int rowCount)
        {
            if (rowCount < 0)
            {
                // A negative count becomes 1, not 0. A count of exactly 0 is kept and gives an
                // empty array.
                rowCount = 1;
            }
            this.rowCount = rowCount;
            this.rows = System.Array.CreateInstance(typeof(RowClipInfo), this.rowCount);
        }

        #endregion Constructors

        #region Properties (2)

        /// <summary>
        /// Gets/sets the value of a <see cref="RowClipInfo"/>.
        /// </summary>
        public RowClipInfo this[int row]
        {
            // A negative row returns null instead of throwing. A row at or past RowCount still
            // throws from Array.GetValue.
            get { return row >= 0 ? (RowClipInfo)rows.GetValue(row) : null; }
            // Writes to a negative row are silently ignored. Writes at or past RowCount throw from
            // Array.SetValue.
            set { if (row >= 0) rows.SetValue(value, row); }
        }

        /// <summary>
        /// Gets the row count.
        /// </summary>
        public int RowCount
        {
            get
            {
                return this.rowCount;
            }
        }
        #endregion Properties

    }

    /// <summary>
    /// Defines the clip board row information properties.
    /// </summary>
    [Serializable()]
    public class RowClipInfo
    {
        #region Fields (1)

        /// <summary>
        /// Defaults to false, so a copied row counts as having a custom height only if the copy
        /// code sets this explicitly.
        /// </summary>
        bool hasCustomHeight = false;
        #endregion Fields

        #region Properties (9)

        /// <summary>
        /// Gets or sets error text of the row.
        /// </summary>
        public string ErrorText { get; set; }
        /// <summary>
        /// Gets or sets collapse state of the row.
        /// </summary>
        public bool Collapsed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the row has a page break.
        /// </summary>
        public bool PageBreak { get; set; }

        /// <summary>
        /// Gets or sets the height of the row.
        /// </summary>
        public float Height { get; set; } = 20f;

        /// <summary>
        /// Gets or sets a value indicating whether the row can be sized by using the mouse.
        /// </summary>
        public bool Resizable { get; set; } = true;

        /// <summary>
        /// Gets or sets the merge policy for the row.
        /// </summary>
        public MergePolicy MergePolicy { get; set; }

        /// <summary>
        /// Gets or sets the name of the sheet.
        /// </summary>
        public string SheetName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the row is visible.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Gets or sets a value indicating whether the row has a custom height.
        /// </summary>
        internal bool HasCustomHeight
        {
            get { return hasCustomHeight; }
            set { hasCustomHeight = value; }
        }

        #endregion Properties
    }
}
