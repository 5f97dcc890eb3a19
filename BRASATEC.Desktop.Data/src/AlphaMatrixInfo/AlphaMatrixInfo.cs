/*
 * Holds the project's upper-level model choice and its covariate list, writes them to XML, and
 * codes each respondent's demographic values into the covariate vector. Edits through Type and
 * CovariateInfo raise DirtyChanged, while XmlCovariates does not. CodeCovariates and
 * NumCodedCovariates share one coding rule: an intercept, one column per included continuous
 * covariate and k-1 per included categorical one.
 */
namespace BRASATEC.Desktop.Data.AlphaMatrixInfo
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    using BRASATEC.Data.Abstractions;
    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// The upper-level settings of an HB model as kept in the project. With covariates, each
    /// respondent's upper-level mean is formed from an intercept and the included demographic
    /// variables: a continuous one as its value, a categorical one with k categories as k-1
    /// indicator columns (categories 1 to k-1; category k is the base).
    /// </summary>
    public class AlphaMatrixInfo : IAlphaMatrixInfo, ISupportDirtyEvents, ISupportErrorQueries
    {
        private AlphaMatrixType _type = AlphaMatrixType.Default;
        private List<CovariateVariableInfo> _covariates = new List<CovariateVariableInfo>();

        public AlphaMatrixType Type
        {
            get { return _type; }
            set
            {
                // Only a real change marks dirty, so assigning the current type again raises no
                // event.
                if (_type != value)
                {
                    _type = value;
                    SetDirty();
                }
            }
        }

        [XmlIgnore]
        public AlphaMatrixType DefaultType => AlphaMatrixType.Default;

        [XmlIgnore]
        public IEnumerable<CovariateVariableInfo> CovariateInfo
        {
            get { return _covariates; }
            set
            {
                // Copies the sequence, so later changes to the caller's collection do not reach
                // this object; null clears the list, and every assignment marks dirty even when
                // nothing changed.
                _covariates = value == null ? new List<CovariateVariableInfo>() : value.ToList();
                SetDirty();
            }
        }

        /// <summary>
        /// The covariates as written to the project file.
        /// </summary>
        [XmlArray("Covariates")]
        [XmlArrayItem("Covariate")]
        public CovariateVariableInfo[] XmlCovariates
        {
            get { return _covariates.ToArray(); }
            // Unlike CovariateInfo, this setter does not mark dirty, so reading a project file
            // leaves the object clean.
            set { _covariates = value == null ? new List<CovariateVariableInfo>() : value.ToList(); }
        }

        [XmlIgnore]
        public int NumCovariates => _covariates.Count;

        /// <summary>
        /// Example: an included continuous covariate and an included categorical one with 3
        /// categories give 1 + 1 + 2 = 4.
        /// </summary>
        [XmlIgnore]
        public int NumCodedCovariates => 1 + _covariates.Where(c => c.Include).Sum(CodedCount);

        public double[] CodeCovariates(double[] demographics)
        {
            var coded = new List<double> { 1.0 };
            for (int i = 0; i < _covariates.Count; i++)
            {
                CovariateVariableInfo covariate = _covariates[i];
                if (!covariate.Include)
                {
                    continue;
                }
                // demographics is indexed by covariate position, excluded covariates counted too,
                // so it needs one value per covariate in the same order.
                double value = demographics[i];
                if (covariate.Type == VariableType.Categorical)
                {
                    // Category k is the base and gets no column: with k = 3, a value of 2 adds 0,
                    // 1 and a value of 3 adds 0, 0. Only a value equal to a category number sets a
                    // 1.
                    for (int category = 1; category < covariate.CategoryCount; category++)
                    {
                        coded.Add(value == category ? 1.0 : 0.0);
                    }
                }
                else
                {
                    coded.Add(value);
                }
            }
            // When each included categorical covariate has at least two categories, as QueryErrors
            // demands, the length equals NumCodedCovariates.
            return coded.ToArray();
        }

        private static int CodedCount(CovariateVariableInfo covariate)
        {
            return covariate.Type == VariableType.Categorical ? covariate.CategoryCount - 1 : 1;
        }

        #region ISupportErrorQueries

        public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> scopeData = null)
        {
            var errors = new ErrorQueryResultList();
            // With the default type the covariates are not used, so nothing is checked and the
            // list comes back empty.
            if (_type == AlphaMatrixType.Covariates)
            {
                if (!_covariates.Any(c => c.Include))
                {
                    errors.Add(ErrorQueryResultType.Error, "Covariates are switched on but none is selected.");
                }
                foreach (CovariateVariableInfo covariate in _covariates.Where(c => c.Include && c.Type == VariableType.Categorical && c.CategoryCount < 2))
                {
                    errors.Add(ErrorQueryResultType.Error, "The categorical covariate '" + covariate.Label + "' needs at least two categories.");
                }
            }
            return errors;
        }

        #endregion

        #region ISupportDirtyEvents

        public event DirtyEventHandler DirtyChanged;

        [XmlIgnore]
        public bool IsDirty { get; private set; }

        /// <summary>
        /// Raises DirtyChanged on every call, even when already dirty.
        /// </summary>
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
