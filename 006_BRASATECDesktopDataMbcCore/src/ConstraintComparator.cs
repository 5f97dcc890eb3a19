/*
 * Lists the two comparison directions a constraint can use.
 */
namespace BRASATEC.Desktop.Data.Mbc.Core;

public enum ConstraintComparator
{
    LessThan,
    GreaterThan
}
