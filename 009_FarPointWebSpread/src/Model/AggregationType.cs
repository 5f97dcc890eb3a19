/*
 * Lists aggregate kinds: None is -1, Custom is 0, and the built-in functions are numbered 1
 * through 11.
 */
namespace FarPoint.Web.Spread.Model
{
    public enum AggregationType
    {
        None = -1,
        Custom = 0,
        Avg = 1,
        Count = 2,
        CountA = 3,
        Max = 4,
        Min = 5,
        Product = 6,
        StDev = 7,
        StDevP = 8,
        Sum = 9,
        Var = 10,
        VarP = 11
    }
}
