#region usings

using System;
using FarPoint.Win.Chart;
using System.Collections.Generic;
using System.ComponentModel;

#endregion

namespace FarPoint.Win.Spread.Chart
{
	#region SheetCellRangeCollection
	/// <summary>
	/// Represents a collection of <see cref="SheetCellRange"/> objects.
	/// </summary>
    [Serializable]
	public class SheetCellRangeCollection : List<SheetCellRange>
	{
		/// <summary>
		/// Initializes a new instance of the SheetCellRangeCollection class using the specified parameters.
		/// </summary>
		public SheetCellRangeCollection()
		{
		}
		
		
		/// <summary>
		/// Adds a cell range collection to the collection.
		/// </summary>
		/// <param name="indicators">A collection of cell ranges.</param>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Advanced)]
        public void AddRange(SheetCellRange[] indicators)
        {
            base.AddRange(indicators);
        }
    }
	#endregion

}
