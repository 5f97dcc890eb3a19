/*
 * Loads one row of aggregate utilities from a CSV file into a double array while the constructor
 * runs, and then serves that array as the only respondent through the provider interface. The
 * reader is opened and disposed inside the constructor. Read, parse and cancellation errors all
 * surface from the constructor, so the other members only return data that is already held.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using BRASATEC.Analysis.Utilities.Abstractions;
using BRASATEC.Diagnostics.Core;
using BRASATEC.Files.Readers.Csv;

namespace BRASATEC.Analysis.Utilities.Providers.Aggregate.Csv
{
    public class CsvFileAggregateUtilitiesProvider : IUtilityProviderFileInfo
    {
        private readonly double[] _utilities;

        public CsvFileAggregateUtilitiesProvider(string strFile, CultureInfo locale, CancellationToken cancellationToken)
        {
            try
            {
                using (var ts = new TraceTimer(string.Format("Open {0}", strFile)))
                {
                    using (var cr = new NumericCsvFileReader(strFile, locale))
                    {
                        // The first record's field count fixes the array size; if this first call
                        // returns null, Count throws and the last outer catch wraps it.
                        string[] record = cr.ReadRecord();
                        int recordLength = record.Count();
                        this._utilities = new double[recordLength];
                        int lineNumber = 1;
                        while (record != null)
                        {
                            try
                            {
                                // Each record writes into the same array, so after the loop it
                                // holds the last record read. Later records with fewer fields
                                // throw an index error, which becomes a line-numbered message;
                                // extra fields are ignored.
                                for (int i = 0; i < recordLength; ++i)
                                {
                                    if (string.IsNullOrWhiteSpace(record[i]))
                                    {
                                        this._utilities[i] = double.NaN;
                                    }
                                    else
                                    {
                                        this._utilities[i] = double.Parse(record[i], locale);
                                    }
                                }
                                ++lineNumber;
                            }
                            catch (ArgumentException)
                            {
                                throw new ArgumentException(string.Format("On or near line {0}: There is a duplicate respondent number in the utility data.", lineNumber));
                            }
                            catch (FormatException)
                            {
                                throw new Exception(string.Format("On or near line {0}: One or more fields cannot be converted to numbers.", lineNumber));
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(string.Format("On or near line {0}: {1}", lineNumber, ex.Message));
                            }
                            // Cancellation is checked outside the inner try, so it reaches the
                            // outer OperationCanceledException catch and is rethrown unchanged.
                            cancellationToken.ThrowIfCancellationRequested(); record = cr.ReadRecord();
                        }
                    }
                    ts.Finish();
                }

            }
            catch (System.IO.IOException ex)
            {
                throw new System.IO.IOException(string.Format("The file '{0}' could not be opened.  It may be open in another application.", strFile), ex);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("An error occurred reading the utility file.  The file may be corrupted or have non-numeric values (excluding the header row).\n\nMore information: {0}", ex.Message));
            }
        }

        public string Name => "CSV Aggregate";

        public UtilityType UtilityType { get => UtilityType.Aggregate; }

        public bool SupportsFitStatistic => false;

        public string FileFilter => "Comma-separated values (*.csv)|*.csv";

        UtilityType IUtilityProvider.UtilityType => this.UtilityType;

        public int RespondentCount => 1;

        public int UtilityCount => this._utilities.Length;

        public Task<IEnumerable<string>> GetRespondentIdsAsync(CancellationToken cancellationToken = default)
        {
            // One null id matches RespondentCount of 1.
            return Task.FromResult(new string[1].AsEnumerable());
        }

        public Task<UtilityRecord> GetUtilitiesAsync(string id = null, CancellationToken cancellationToken = default)
        {
            // The id is echoed back and does not select data; every call returns the same stored
            // utilities.
            return Task.FromResult(new UtilityRecord { ID = id, Utilities = this._utilities });
        }

        /// <summary>
        /// Nothing to release, because the reader is already closed.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
