using System.ComponentModel;

namespace BRASATEC.Desktop.Data.Mbc.Core;

/// <summary>
/// Describes the type of the variable - independent, dependent or independent continuous.
/// </summary>
public enum VariableType
{
    /// <summary>
    /// Independent variable.
    /// </summary>
    [Description("Independent (Categorical)")]
    Independent = 0,

    /// <summary>
    /// Independent continuous variable.
    /// </summary>
    [Description("Independent (Continuous)")]
    IndependentContinuous = 1,

    /// <summary>
    /// Dependent variable.
    /// </summary>
    [Description("Dependent")]
    Dependent = 2
}
