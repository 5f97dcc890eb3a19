/*
 * Declares a serializable subclass of Elements that adds no members, and a serializable record,
 * ShapeRangeGroupInfo. The record carries a sized index, a pixel offset, a row-or-column flag, a
 * start and end index, two row/column pairs with offsets, and a visibility flag that remembers its
 * previous value. The record has no logic beyond its fields, which callers set and read through
 * internal properties.
 */
using System;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Design;
using System.Drawing.Design;
using System.Runtime;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread.DrawingSpace
{
     [Serializable()]
    public class PSObjects : Elements
    {
         /// <summary>
         /// Adds nothing, so all state and behavior come from Elements.
         /// </summary>
         public PSObjects()
        {

        }

    }

    [Serializable]    
    internal class ShapeRangeGroupInfo
    {
        /// <summary>
        /// Holds the visibility from before the last RangeGroupVisible assignment, and stays false
        /// until that setter or OldVisible is written.
        /// </summary>
        private bool oldVisible = false;
        private bool isRow;
        /// <summary>
        /// The index, pixel offset and second row/column fields start at -1, while row, column and
        /// their offsets start at 0.
        /// </summary>
        private int sizedIndex = -1;
        private int row = 0;
        private int column = 0;
        private int rowOffset = 0;
        private int columnOffset = 0;
        private int pixelOffset = -1;
        private bool rangeGroupVisible = true;
        private int startIndex = -1;
        private int endIndex = -1;
        private int row2 = -1;
        private int column2 = -1;
        private int row2Offset = -1;
        private int column2Offset = -1;

        /// <summary>
        /// Sets rangeGroupVisible to false, overriding its field initializer of true, so an
        /// instance built this way starts hidden; sizedIndex and pixelOffset are reassigned their
        /// initializer values.
        /// </summary>
        public ShapeRangeGroupInfo()
        {
            this.sizedIndex = -1;
            this.pixelOffset = -1;
            this.rangeGroupVisible = false;

        }
        /// <summary>
        /// Row, column, the second row/column pair and all offsets keep their field initializers,
        /// and oldVisible starts false whatever rangeGroupVisible is passed.
        /// </summary>
        public ShapeRangeGroupInfo(int sizedIndex, int pixelOffset, bool rangeGroupVisible, bool isRow, int startIndex, int endIndex)
        {
            this.sizedIndex = sizedIndex;
            this.pixelOffset = pixelOffset;
            this.rangeGroupVisible = rangeGroupVisible;
            this.isRow = isRow;
            this.startIndex = startIndex;
            this.endIndex = endIndex;
        }
        internal int SizedIndex
        {
            get { return sizedIndex; }
            set { sizedIndex = value; }
        }
        internal int PixelOffset
        {
            get { return pixelOffset; }
            set { pixelOffset = value; }
        }
        internal bool RangeGroupVisible
        {
            get { return rangeGroupVisible; }
            // Copies the current value into oldVisible before overwriting it. For example, setting
            // true and then false leaves OldVisible true and RangeGroupVisible false, and
            // assigning the same value twice makes both equal.
            set { oldVisible = this.rangeGroupVisible; this.rangeGroupVisible = value; }
        }
        internal bool OldVisible
        {
            get { return oldVisible; }
            // Writing here replaces the remembered value directly, and the next RangeGroupVisible
            // assignment overwrites it again.
            set { oldVisible = value; }
        }
        
        internal bool IsRow
        {
            get { return isRow; }
            set { isRow = value; }
        }
        internal int StartIndex
        {
            get { return startIndex; }
            set { startIndex = value; }
        }
        internal int EndIndex
        {
            get { return endIndex; }
            set { endIndex = value; }
        }
        internal int Row
        {
            get { return row; }
            set { row = value; }
        }
        internal int Row2
        {
            get { return row2; }
            set { row2 = value; }
        }
        internal int Column
        {
            get { return column; }
            set { column = value; }
        }

        internal int Column2
        {
            get { return column2; }
            set { column2 = value; }
        }
        internal int RowOffset
        {
            get { return rowOffset; }
            set { rowOffset = value; }
        }
        internal int Row2Offset
        {
            get { return row2Offset; }
            set { row2Offset = value; }
        }
        internal int ColumnOffset
        {
            get { return columnOffset; }
            set { columnOffset = value; }
        }
        internal int Column2Offset
        {
            get { return column2Offset; }
            set { column2Offset = value; }
        }  
    }
}
