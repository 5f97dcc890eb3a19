namespace BRASATEC.Data.Abstractions
{
    /// <summary>
    /// How the values of a variable are to be read: as categories or as numbers on a scale.
    /// </summary>
    public enum VariableType
    {
        Categorical,
        Continuous
    }
}
