using System.Threading;
using System.Threading.Tasks;

namespace BRASATEC.Analysis.Utilities.Abstractions;

/// <summary>
/// A provider that also holds every saved draw of each respondent's utilities.
/// </summary>
public interface IUtilityDrawsProvider : IUtilityProvider
{
    int DrawCount { get; }

    /// <summary>
    /// The 0-based draw of the respondent's utilities.
    /// </summary>
    Task<UtilityRecord> GetDrawAsync(string id, int draw, CancellationToken cancellationToken = default);
}
