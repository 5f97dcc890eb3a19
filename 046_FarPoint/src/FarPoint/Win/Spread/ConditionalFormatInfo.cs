using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The conditional formats set at one place: a cell, a row (Column -1), a column (Row -1) or
    /// the sheet (both -1).
    /// </summary>
    [Serializable]
    public class ConditionalFormatInfo
    {
        private int row = -1;
        private int column = -1;
        private ConditionalFormatCollection formats = new ConditionalFormatCollection();

        /// <summary>
        /// Creates an info for the sheet with no formats.
        /// </summary>
        public ConditionalFormatInfo()
        {
        }

        /// <summary>
        /// Creates an info holding the formats of the collection.
        /// </summary>
        public ConditionalFormatInfo(int row, int column, ConditionalFormatCollection formats)
        {
            this.row = row;
            this.column = column;
            this.formats.Add(formats);
        }

        /// <summary>
        /// Creates an info holding the formats.
        /// </summary>
        public ConditionalFormatInfo(int row, int column, ConditionalFormat[] formats)
        {
            this.row = row;
            this.column = column;
            if (formats != null)
            {
                foreach (ConditionalFormat format in formats)
                    this.formats.Add(format);
            }
        }

        /// <summary>
        /// Gets or sets the row index (-1: not a row or cell).
        /// </summary>
        public int Row
        {
            get { return row; }
            set { row = value; }
        }

        /// <summary>
        /// Gets or sets the column index (-1: not a column or cell).
        /// </summary>
        public int Column
        {
            get { return column; }
            set { column = value; }
        }

        /// <summary>
        /// Gets the conditional formats.
        /// </summary>
        public ConditionalFormatCollection ConditionalFormat
        {
            get { return formats; }
        }
    }
}
