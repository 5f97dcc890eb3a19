namespace BRASATEC.Data.VariableCoding.Abstractions
{
    /// <summary>
    /// How a variable's value is turned into design columns.
    /// </summary>
    public enum VariableCodingMethod
    {
        /// <summary>
        /// One 0/1 column per category but the first, which is the reference.
        /// </summary>
        PartWorth
    }
}
