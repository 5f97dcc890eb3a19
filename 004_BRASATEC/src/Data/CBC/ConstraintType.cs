namespace BRASATEC.Data.CBC
{
    /// <summary>
    /// The kind of a utility constraint: one level preferred to another of the same attribute, a
    /// linear attribute's sign, or one linear attribute preferred to another.
    /// </summary>
    public enum ConstraintType
    {
        Level,
        LinearZero,
        TwoLinears
    }
}
