namespace BRASATEC.Analysis.Utilities.Abstractions;

/// <summary>
/// What every source of utilities tells about itself.
/// </summary>
public interface IUtilityProviderInfo
{
    UtilityType UtilityType { get; }
}
