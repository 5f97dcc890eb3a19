namespace BRASATEC.Analysis.Utilities.Abstractions;

/// <summary>
/// The kind of utilities a provider holds.
/// </summary>
public enum UtilityType
{
    /// <summary>
    /// One set of utilities for the whole sample.
    /// </summary>
    Aggregate,

    /// <summary>
    /// Individual point estimates (means of the draws) for each respondent.
    /// </summary>
    ConditionalOnHierarchical,

    /// <summary>
    /// Every saved draw for each respondent.
    /// </summary>
    Hierarchical
}
