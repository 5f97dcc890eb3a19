/*
 * Loads a points file of respondent utilities into memory when constructed, then serves them by
 * respondent ID. The header's column count less two (the ID and one other leading column) fixes
 * how many utilities each row gives; each non-blank row's trimmed first field is its ID, and its
 * fields from the third on are parsed with the given locale. The IDs keep file order in a list
 * beside the lookup dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Files.Readers.Csv;

namespace BRASATEC.Analysis.Utilities.Providers.Individual.Csv
{
    /// <summary>
    /// The point estimates of each respondent, as an HB run saves them (points.csv): a header row,
    /// then one row per respondent holding its ID, its fit (RLH) and its utilities.
    /// </summary>
    public class CsvFileIndividualUtilitiesProvider : IUtilityProviderFileInfo
    {
        private readonly List<string> _ids = new List<string>();
        private readonly Dictionary<string, double[]> _utilities = new Dictionary<string, double[]>();
        private readonly int _utilityCount;

        public CsvFileIndividualUtilitiesProvider(string strFile, CultureInfo locale, CancellationToken cancellationToken)
        {
            using (var reader = new CsvFileReader(strFile, true, locale))
            {
                // A header with fewer than two columns gives no utilities rather than a negative
                // count.
                _utilityCount = Math.Max(reader.ColumnLabels.Count() - 2, 0);
                string[] record;
                while ((record = reader.ReadRecord()) != null)
                {
                    // Cancellation is checked once per row and ends construction with an
                    // exception; the using block still closes the reader.
                    cancellationToken.ThrowIfCancellationRequested();
                    if (record.All(string.IsNullOrWhiteSpace))
                    {
                        continue;
                    }
                    try
                    {
                        string id = record[0].Trim();
                        double[] utilities = record.Skip(2).Take(_utilityCount).Select(f => double.Parse(f, locale)).ToArray();
                        // Adding to the dictionary first matters: a duplicate ID throws there,
                        // before it can enter the ID list, and the catch below reports its line.
                        _utilities.Add(id, utilities);
                        _ids.Add(id);
                    }
                    catch (ArgumentException)
                    {
                        throw new ArgumentException(string.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", reader.Line));
                    }
                    catch (FormatException)
                    {
                        throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", reader.Line));
                    }
                }
            }
        }

        public string Name => "CSV Individual";

        public UtilityType UtilityType => UtilityType.ConditionalOnHierarchical;

        public bool SupportsFitStatistic => true;

        public string FileFilter => "Comma-separated values (*.csv)|*.csv";

        public int RespondentCount => _ids.Count;

        public int UtilityCount => _utilityCount;

        public Task<IEnumerable<string>> GetRespondentIdsAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult<IEnumerable<string>>(_ids);
        }

        public Task<UtilityRecord> GetUtilitiesAsync(string id = null, CancellationToken cancellationToken = default)
        {
            // The stored array itself is returned, not a copy; an ID that was not loaded throws
            // from the dictionary.
            return Task.FromResult(new UtilityRecord { ID = id, Utilities = _utilities[id] });
        }

        public void Dispose()
        {
        }
    }
}
