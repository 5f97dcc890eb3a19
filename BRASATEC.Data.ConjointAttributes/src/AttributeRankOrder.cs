namespace BRASATEC.Data.ConjointAttributes
{
    /// <summary>
    /// The a priori order of an attribute's levels.
    /// </summary>
    public enum AttributeRankOrder
    {
        None,
        Ascending,
        Descending
    }
}
