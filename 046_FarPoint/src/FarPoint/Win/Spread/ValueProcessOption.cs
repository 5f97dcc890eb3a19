/*
 * Value handling choice; Keep is 0 and the default, Clear is 1 and Restore is 2.
 */
namespace FarPoint.Win.Spread
{
    public enum ValueProcessOption
    {
        Keep,
        Clear,
        Restore,
    }
}
