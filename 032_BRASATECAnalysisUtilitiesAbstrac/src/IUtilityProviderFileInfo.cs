namespace BRASATEC.Analysis.Utilities.Abstractions;

/// <summary>
/// A provider that reads its utilities from a file: its name and the file dialog filter that
/// picks such files.
/// </summary>
public interface IUtilityProviderFileInfo : IUtilityProvider
{
    string Name { get; }
    bool SupportsFitStatistic { get; }
    string FileFilter { get; }
}
