/*
 * Header inclusion flags. BothCustomOnly is the bitwise OR of the other two, so it equals 3.
 */
namespace FarPoint.Web.Spread.Model
{
    public enum IncludeHeaders
    {
        None = 0,
        ColumnHeadersCustomOnly = 1,
        RowHeadersCustomOnly = 2,
        BothCustomOnly = ColumnHeadersCustomOnly | RowHeadersCustomOnly
    }
}
