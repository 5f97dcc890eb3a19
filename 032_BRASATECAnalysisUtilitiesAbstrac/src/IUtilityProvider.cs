using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace BRASATEC.Analysis.Utilities.Abstractions;

/// <summary>
/// Utilities by respondent ID. An aggregate provider has a single respondent whose ID is null.
/// </summary>
public interface IUtilityProvider : IUtilityProviderInfo, IDisposable
{
    new UtilityType UtilityType { get; }
    int RespondentCount { get; }
    int UtilityCount { get; }
    Task<IEnumerable<string>> GetRespondentIdsAsync(CancellationToken cancellationToken = default);
    Task<UtilityRecord> GetUtilitiesAsync(string id = null, CancellationToken cancellationToken = default);
}
