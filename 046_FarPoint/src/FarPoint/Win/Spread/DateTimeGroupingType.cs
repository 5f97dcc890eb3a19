/*
 * Date and time parts to group by, as combinable flags; Date is Year, Month and Day (1+2+4=7).
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread
{
    [FlagsAttribute]
    public enum DateTimeGroupingType 
    {
        Day = 0x0004,
        Hour = 0x0008,
        Minute = 0x0010,
        Month = 0x0002,
        Second = 0x0020,
        Year = 0x0001,
        All = 0x003F,
        Date = 0x0007
    }
}
