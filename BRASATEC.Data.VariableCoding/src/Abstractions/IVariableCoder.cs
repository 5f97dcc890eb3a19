namespace BRASATEC.Data.VariableCoding.Abstractions
{
    using System.Collections.Generic;

    /// <summary>
    /// Codes one value of a variable into its design columns.
    /// </summary>
    public interface IVariableCoder
    {
        IEnumerable<double> CodeValue(double value);
    }
}
