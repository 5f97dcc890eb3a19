/*
 * Relative date periods, numbered from 0 (Last7Days) to 9 (Yesterday) in declared order.
 */
namespace FarPoint.Win.Spread
{
    public enum TimePeriod
    {
        Last7Days,
        LastMonth,
        LastWeek,
        NextMonth,
        NextWeek,
        ThisMonth,
        ThisWeek,
        Today,
        Tomorrow,
        Yesterday
    }
}
