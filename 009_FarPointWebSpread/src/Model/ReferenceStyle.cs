/*
 * Formula reference notation: A1 column-letter style or R1C1 row-and-column numbering.
 */
namespace FarPoint.Web.Spread.Model
{
    public enum ReferenceStyle
    {
        A1,
        R1C1
    }
}
