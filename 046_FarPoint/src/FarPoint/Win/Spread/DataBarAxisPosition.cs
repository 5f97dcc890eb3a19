using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    public enum DataBarAxisPosition
    {
        //
        // 摘要:
        //     Represents the axis position is automatic.
        Automatic = 0,
        //
        // 摘要:
        //     Represents the axis position is at the middle of the cell.
        Middle = 1,
        //
        // 摘要:
        //     Represents the axis position is at the bar.
        None = 2
    }
}
