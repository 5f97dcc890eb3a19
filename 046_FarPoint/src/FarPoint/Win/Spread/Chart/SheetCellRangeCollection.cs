using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// Represents a collection of sheet-scoped cell range objects.
    /// </summary>
    [Serializable()]
    public class SheetCellRangeCollection : List<SheetCellRange>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SheetCellRangeCollection"/> class that is empty and has the initial capacity.
        /// </summary>
        public SheetCellRangeCollection()
        {
        }
        /// <summary>
        /// Adds the ranges of the specified array to the end of the collection.
        /// </summary>
        [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
        public void AddRange(SheetCellRange[] indicators)
        {
            // Hides List.AddRange(IEnumerable) with an array overload marked Advanced; a null
            // array follows the List behaviour.
            base.AddRange(indicators);
        }
    }
}
