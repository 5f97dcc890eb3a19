namespace BRASATEC.Data.ConjointAttributes
{
    /// <summary>
    /// How an attribute enters estimation. Categorical attributes have one part worth per level;
    /// linear ones a single coefficient on the level values.
    /// </summary>
    public enum AttributeCodingMethod
    {
        Categorical,
        Dummy,
        Linear,
        DiscreteLinear,
        Monotonic,
        Excluded
    }
}
