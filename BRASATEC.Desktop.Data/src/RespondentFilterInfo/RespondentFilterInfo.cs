/*
 * Keeps the project's respondent filters in a list whose positions are the indexes callers use,
 * writes them to XML, and tells whether a respondent's demographic values pass them. Enabled and
 * the add, set and remove methods mark the object dirty; the Filters setter does not. IsQualified
 * and GetFilterSummary look only at complete filters, and QueryErrors warns about the others while
 * filtering is on.
 */
namespace BRASATEC.Desktop.Data.RespondentFilterInfo
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Xml.Serialization;

    using BRASATEC.Data.Demographics.Abstractions;
    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// The respondent filters as kept in the project. A respondent qualifies when filtering is off
    /// or it passes every complete filter; filters not yet filled in are skipped here and reported
    /// by QueryErrors.
    /// </summary>
    public class RespondentFilterInfo : IRespondentFilterInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        private bool _enabled;
        private List<RespondentFilter> _filters = new List<RespondentFilter>();

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Marks dirty only when the value changes.
                if (_enabled != value)
                {
                    _enabled = value;
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// With no wrapper element, each filter is written as a Filter element directly inside this
        /// object's element; the setter does not mark dirty, and null becomes an empty list.
        /// </summary>
        [XmlElement("Filter")]
        public RespondentFilter[] Filters
        {
            get { return _filters.ToArray(); }
            set { _filters = value == null ? new List<RespondentFilter>() : value.ToList(); }
        }

        /// <summary>
        /// Skips filters with no variable yet and lists a variable tested by several filters only
        /// once.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<int> FilterVariables => _filters.Where(f => f.Variable >= 1).Select(f => f.Variable).Distinct();

        [XmlIgnore]
        public int FilterCount => _filters.Count;

        public bool IsQualified(double[] demographics)
        {
            if (!_enabled)
            {
                return true;
            }
            // With filtering on but no complete filter, All over an empty sequence returns true,
            // so every respondent qualifies. Each filter reads demographics[Variable - 1], so the
            // array must reach the highest filter variable.
            return _filters.Where(f => f.IsComplete).All(f => f.IsQualified(demographics));
        }

        public void GetRespondentFilter(int index, ref int variable, ref RespondentFilterComparator comparator, ref double value)
        {
            // The List indexer throws ArgumentOutOfRangeException for an index outside 0 to
            // FilterCount - 1; the same holds for Set and Remove.
            RespondentFilter filter = _filters[index];
            variable = filter.Variable;
            comparator = filter.Comparator;
            value = filter.Value;
        }

        public void SetRespondentFilter(int index, int variable, RespondentFilterComparator comparator, double value)
        {
            // Replaces the entry with a new filter object rather than changing the stored one.
            _filters[index] = new RespondentFilter { Variable = variable, Comparator = comparator, Value = value };
            SetDirty();
        }

        public void AddRespondentFilter(int variable, RespondentFilterComparator comparator, double value)
        {
            _filters.Add(new RespondentFilter { Variable = variable, Comparator = comparator, Value = value });
            SetDirty();
        }

        public void RemoveRespondentFilter(int index)
        {
            // Later filters move down one position, so indexes held by callers shift.
            _filters.RemoveAt(index);
            SetDirty();
        }

        public string GetFilterSummary(bool includeHeader, IDemographicVariableInfo demographics)
        {
            var sb = new StringBuilder();
            if (includeHeader)
            {
                sb.Append("Respondent filters: ");
            }
            List<RespondentFilter> complete = _filters.Where(f => f.IsComplete).ToList();
            // The header, when asked for, still comes first, giving "Respondent filters: None".
            if (!_enabled || complete.Count == 0)
            {
                sb.Append("None");
                return sb.ToString();
            }
            // Without demographic data every filter is named by its number.
            List<string> labels = demographics != null && demographics.IsDemographicDataAvailable
                ? demographics.DemographicLabels.ToList()
                : new List<string>();
            // A variable beyond the label list falls back to its number: with labels Age and
            // Region, variable 3 shows as "Variable 3". Values use the current culture, so 2.5 may
            // print as 2,5.
            sb.Append(string.Join(", ", complete.Select(f => string.Format("{0} {1} {2}",
                f.Variable <= labels.Count ? labels[f.Variable - 1] : "Variable " + f.Variable,
                Symbol(f.Comparator),
                f.Value.ToString(CultureInfo.CurrentCulture)))));
            return sb.ToString();
        }

        private static string Symbol(RespondentFilterComparator comparator)
        {
            // Reads the Description attribute of the enum member, e.g. ">=" for
            // GreaterThanOrEqual.
            var field = typeof(RespondentFilterComparator).GetField(comparator.ToString());
            var description = (System.ComponentModel.DescriptionAttribute)System.Attribute.GetCustomAttribute(field, typeof(System.ComponentModel.DescriptionAttribute));
            return description.Description;
        }

        #region ISupportErrorQueries

        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> scopeData = null)
        {
            var errors = new ErrorQueryResultList();
            if (_enabled)
            {
                for (int i = 0; i < _filters.Count; i++)
                {
                    if (!_filters[i].IsComplete)
                    {
                        // A Warning rather than an Error, as the filter is skipped, not fatal; the
                        // number is 1-based, so the first filter reads "Respondent filter 1".
                        errors.Add(ErrorQueryResultType.Warning, string.Format("Respondent filter {0} has no variable or no value and is not applied.", i + 1));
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
            // Raises the event on every call, even when already dirty.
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
