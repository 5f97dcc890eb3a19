using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Files.Readers.Csv;

namespace BRASATEC.Analysis.Utilities.Providers.Draws.Csv
{
    /// <summary>
    /// The saved draws of each respondent, as an HB run saves them (utilities.csv): a header row,
    /// then one row per respondent and draw holding the ID, the draw number, the fit (RLH) and the
    /// utilities. A respondent's draws are kept in file order; draw n (0-based) is its n-th row.
    /// </summary>
    public class CsvFileDrawsUtilitiesProvider : IUtilityDrawsProvider, IUtilityProviderFileInfo
    {
        private readonly List<string> _ids = new List<string>();
        private readonly Dictionary<string, List<double[]>> _draws = new Dictionary<string, List<double[]>>();
        private readonly int _utilityCount;

        public CsvFileDrawsUtilitiesProvider(string strFile, CultureInfo locale, CancellationToken cancellationToken)
        {
            using (var reader = new CsvFileReader(strFile, true, locale))
            {
                _utilityCount = Math.Max(reader.ColumnLabels.Count() - 3, 0);
                string[] record;
                while ((record = reader.ReadRecord()) != null)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    if (record.All(string.IsNullOrWhiteSpace))
                    {
                        continue;
                    }
                    double[] utilities;
                    try
                    {
                        utilities = record.Skip(3).Take(_utilityCount).Select(f => double.Parse(f, locale)).ToArray();
                    }
                    catch (FormatException)
                    {
                        throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", reader.Line));
                    }
                    string id = record[0].Trim();
                    List<double[]> draws;
                    if (!_draws.TryGetValue(id, out draws))
                    {
                        draws = new List<double[]>();
                        _draws.Add(id, draws);
                        _ids.Add(id);
                    }
                    draws.Add(utilities);
                }
            }
        }

        public string Name => "CSV Draws";

        public UtilityType UtilityType => UtilityType.Hierarchical;

        public bool SupportsFitStatistic => true;

        public string FileFilter => "Comma-separated values (*.csv)|*.csv";

        public int RespondentCount => _ids.Count;

        public int UtilityCount => _utilityCount;

        /// <summary>
        /// The draws saved per respondent (read from the first respondent); 0 for an empty file.
        /// </summary>
        public int DrawCount => _ids.Count == 0 ? 0 : _draws[_ids[0]].Count;

        public Task<IEnumerable<string>> GetRespondentIdsAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult<IEnumerable<string>>(_ids);
        }

        /// <summary>
        /// The mean of the respondent's draws.
        /// </summary>
        public Task<UtilityRecord> GetUtilitiesAsync(string id = null, CancellationToken cancellationToken = default)
        {
            List<double[]> draws = _draws[id];
            double[] mean = new double[_utilityCount];
            foreach (double[] draw in draws)
            {
                for (int i = 0; i < mean.Length; i++)
                {
                    mean[i] += draw[i] / draws.Count;
                }
            }
            return Task.FromResult(new UtilityRecord { ID = id, Utilities = mean });
        }

        public Task<UtilityRecord> GetDrawAsync(string id, int draw, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(new UtilityRecord { ID = id, Utilities = _draws[id][draw] });
        }

        public void Dispose()
        {
        }
    }
}
