using System;
using FarPoint.Win.Spread.Model;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents the event data for the SparklineModelUpdate method.
    /// </summary>
    public class SparklineModelUpdateEventArgs : EventArgs
    {

        /// <summary>
        /// Per the summary, entry 0 holds the updated row range and entry 1 the updated column
        /// range. The list is held by reference, not copied.
        /// </summary>
        private List<CellRange> _list;
        /// <summary>
        /// Gets a <see cref="FarPoint.Win.Spread.Model.CellRange"/> list which is set 
        /// updated row range (the first <see cref="FarPoint.Win.Spread.Model.CellRange"/> of the list)
        /// and updated column range (the second <see cref="FarPoint.Win.Spread.Model.CellRange"/> of the list).
        /// </summary>
        public List<CellRange> UpdatedCellRanges
        {
            get { return _list; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FarPoint.Win.Spread.SparklineModelUpdateEventArgs"/> class.
        /// </summary>
        /// <param name="updatedCellRanges">The updated cellRange.</param>
        public SparklineModelUpdateEventArgs(List<CellRange> updatedCellRanges)
        {
            _list = updatedCellRanges;
        }
    }
}
