/*
 * Declares a source that streams utility records asynchronously; the segment and weight variables
 * are optional and default to null.
 */
using System.Collections.Generic;
using System.Threading;
using BRASATEC.Analysis.Abstractions;

namespace BRASATEC.Analysis.Utilities.Abstractions;

public interface IUtilityRecordProvider
{
    IAsyncEnumerable<UtilityRecord2> GetUtilityRecordsAsync(SegmentVariable? segmentVariable = null, WeightVariable? weightVariable = null, CancellationToken cancellationToken = default);
}
