/*
 * Reads a CSV demographics file into rows of doubles keyed by respondent ID, keeping the header
 * labels, the IDs in file order and the rows as caches filled on first need. Setting a different
 * file name drops all three caches, marks the object dirty and raises DemographicFileChanged; the
 * next use of RespondentIDs, DemographicCategories or GetRespondent then reads the whole file
 * through EnsureRead. DemographicLabels can fill its cache from the header alone. QueryErrors
 * rereads the file to report a missing or unreadable one. Numbers are parsed in the application's
 * culture when settings are given.
 */
namespace BRASATEC.Desktop.Legacy.Demographics
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Xml.Serialization;

    using BRASATEC.Desktop.Application.Abstractions;
    using BRASATEC.Files.Readers.Csv;

    /// <summary>
    /// The demographics file of a project: a CSV file in the application's culture whose header
    /// row labels the columns and whose first column is the respondent ID; the other columns hold
    /// numbers (an empty field reads as not a number).
    /// </summary>
    public class DemographicData : IDemographicData, IRequireApplicationSettings, ISupportDirtyEvents, ISupportErrorQueries
    {
        /// <summary>
        /// Empty means no file, so IsDemographicDataAvailable is false and a read yields no
        /// respondents.
        /// </summary>
        private string _demographicsFile = string.Empty;
        /// <summary>
        /// These three stay null until needed; null is the "not read yet" mark that
        /// DemographicLabels and EnsureRead test.
        /// </summary>
        private List<string> _labels;
        private List<string> _ids;
        private Dictionary<string, double[]> _respondents;

        public string DemographicsFile
        {
            get { return _demographicsFile; }
            set
            {
                // The comparison ignores case, so going from "Data.csv" to "DATA.CSV" keeps the
                // caches and raises no events.
                if (string.Compare(_demographicsFile, value, true) != 0)
                {
                    _demographicsFile = value;
                    // The caches are cleared before the event is raised, so handlers that query
                    // the data read the new file.
                    _labels = null;
                    _ids = null;
                    _respondents = null;
                    SetDirty();
                    DemographicFileChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler DemographicFileChanged;

        [XmlIgnore]
        public IApplicationSettings ApplicationSettings { get; set; }

        [XmlIgnore]
        public bool IsDemographicDataAvailable => !string.IsNullOrEmpty(_demographicsFile) && File.Exists(_demographicsFile);

        [XmlIgnore]
        public IEnumerable<string> DemographicLabels
        {
            get
            {
                // The cache stays null while no file is available, so a file that appears later is
                // still picked up on the next call.
                if (_labels == null)
                {
                    if (!IsDemographicDataAvailable)
                    {
                        return new string[0];
                    }
                    using (var reader = new CsvFileReader(_demographicsFile, true, Locale))
                    {
                        // Skip(1) drops the label of the ID column, so index 0 is the first data
                        // column.
                        _labels = reader.ColumnLabels.Skip(1).ToList();
                    }
                }
                return _labels;
            }
        }

        [XmlIgnore]
        public IEnumerable<int> DemographicCategories
        {
            get
            {
                // EnsureRead comes first because _respondents is used below; the rows have one
                // value per label, so the column indexes match.
                EnsureRead();
                int columns = DemographicLabels.Count();
                var categories = new int[columns];
                for (int column = 0; column < columns; column++)
                {
                    int max = 0;
                    foreach (double[] values in _respondents.Values)
                    {
                        double value = values[column];
                        if (double.IsNaN(value))
                        {
                            continue;
                        }
                        // A column counts as categorical only if every non-empty value is a whole
                        // number of at least 1, and its count is the largest value: 1, 3, 2 and
                        // NaN give 3, while a single 0 or 2.5 gives -1. A column with only empty
                        // fields, or a file with no respondents, gives 0.
                        if (value < 1 || value != Math.Floor(value))
                        {
                            max = -1;
                            break;
                        }
                        max = Math.Max(max, (int)value);
                    }
                    categories[column] = max;
                }
                return categories;
            }
        }

        [XmlIgnore]
        public IEnumerable<string> RespondentIDs
        {
            get
            {
                EnsureRead();
                return _ids;
            }
        }

        public void ReadDemographicFile(CancellationToken cancellationToken)
        {
            // IDs and rows are built in locals and stored only after the whole file was read, so a
            // format error, duplicate or cancellation leaves the earlier IDs and rows in place.
            var ids = new List<string>();
            var respondents = new Dictionary<string, double[]>();
            if (IsDemographicDataAvailable)
            {
                CultureInfo locale = Locale;
                using (var reader = new CsvFileReader(_demographicsFile, true, locale))
                {
                    _labels = reader.ColumnLabels.Skip(1).ToList();
                    string[] record;
                    while ((record = reader.ReadRecord()) != null)
                    {
                        // A cancelled token throws OperationCanceledException at the next record.
                        cancellationToken.ThrowIfCancellationRequested();
                        // Lines whose fields are all empty or whitespace are skipped, not read as
                        // a respondent.
                        if (record.All(string.IsNullOrWhiteSpace))
                        {
                            continue;
                        }
                        string id = record[0].Trim();
                        var values = new double[_labels.Count];
                        for (int column = 0; column < values.Length; column++)
                        {
                            // A record shorter than the header reads its missing trailing fields
                            // as empty, hence NaN; fields past the last label are ignored.
                            string field = column + 1 < record.Length ? record[column + 1].Trim() : string.Empty;
                            if (field.Length == 0)
                            {
                                values[column] = double.NaN;
                            }
                            else if (!double.TryParse(field, NumberStyles.Float, locale, out values[column]))
                            {
                                throw new FormatException(string.Format("The demographics file has a value that is not a number ('{0}') on line {1}.", field, reader.Line));
                            }
                        }
                        // IDs are compared with the dictionary's default comparer, which is
                        // case-sensitive, so "r1" and "R1" are two respondents.
                        if (respondents.ContainsKey(id))
                        {
                            throw new FormatException(string.Format("The respondent {0} appears twice in the demographics file.", id));
                        }
                        ids.Add(id);
                        respondents.Add(id, values);
                    }
                }
            }
            _ids = ids;
            _respondents = respondents;
        }

        public string GetDemographicLabel(int index)
        {
            // ElementAt throws for an index outside the labels; index 0 is the first column after
            // the ID.
            return DemographicLabels.ElementAt(index);
        }

        public bool GetRespondent(string id, out double[] values)
        {
            EnsureRead();
            // An unknown ID returns false and sets values to null.
            return _respondents.TryGetValue(id, out values);
        }

        /// <summary>
        /// Without application settings the thread's current culture decides the decimal separator
        /// used for reading and parsing.
        /// </summary>
        private CultureInfo Locale => ApplicationSettings?.CurrentCulture ?? CultureInfo.CurrentCulture;

        private void EnsureRead()
        {
            if (_respondents == null)
            {
                // Reads started here cannot be cancelled, and any read exception reaches the
                // caller of the property or GetRespondent.
                ReadDemographicFile(CancellationToken.None);
            }
        }

        #region ISupportErrorQueries

        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> scopeData = null)
        {
            var errors = new ErrorQueryResultList();
            // With no file named the check reports nothing.
            if (!string.IsNullOrEmpty(_demographicsFile))
            {
                if (!File.Exists(_demographicsFile))
                {
                    errors.Add(ErrorQueryResultType.Error, "Error: The demographics file does not exist.");
                }
                else
                {
                    try
                    {
                        // A full read serves as the check; when it succeeds it also refreshes the
                        // caches, and on failure the exception's message is appended to the error.
                        ReadDemographicFile(CancellationToken.None);
                    }
                    catch (Exception e)
                    {
                        errors.Add(ErrorQueryResultType.Error, "Error: The demographics file could not be read. " + e.Message);
                    }
                }
            }
            return errors;
        }

        #endregion

        #region ISupportDirtyEvents

        public event DirtyEventHandler DirtyChanged;

        [XmlIgnore]
        public bool IsDirty { get; private set; }

        public void SetDirty()
        {
            IsDirty = true;
            DirtyChanged?.Invoke(this, DirtyEventArgs.Dirty);
        }

        public void ClearDirty()
        {
            IsDirty = false;
            DirtyChanged?.Invoke(this, DirtyEventArgs.NotDirty);
        }

        #endregion
    }
}
