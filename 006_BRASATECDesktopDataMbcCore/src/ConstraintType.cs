/*
 * Enumerates the three kinds of constraint a model may hold.
 */
namespace BRASATEC.Desktop.Data.Mbc.Core;

public enum ConstraintType
{
    PartWorth,
    LinearZero,
    TwoLinears
}
