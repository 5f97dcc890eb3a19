using System;

namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies the selection type of the <see cref="ISheetSelectionModel"/> object.</summary>
	public enum SelectionPolicy
    {
        ///<summary>Allows one selection with single cells.</summary>
        Single = 0,
        ///<summary>Allows one range selection with multiple cells.</summary>
        Range = 1,
        ///<summary>Allows one or more range selections.</summary>
        MultiRange = 2,
    }
}
