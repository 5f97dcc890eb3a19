/*
 * Weights each respondent by one value of its own demographic row, picked by a 1-based variable
 * number, with 0 meaning every respondent weighs 1. Changing that number through the property
 * marks the object dirty and raises DirtyChanged, so listeners learn the project needs saving;
 * setting the same number again does neither.
 */
namespace BRASATEC.Desktop.Data.RespondentWeightInfo
{
    using System.Xml.Serialization;

    using BRASATEC.Desktop.Application.Abstractions;

    /// <summary>
    /// The respondent weighting as kept in the project: the weight of a respondent is its value of
    /// the weighting variable, or 1 without one.
    /// </summary>
    public class RespondentWeightInfo : IRespondentWeightInfo, ISupportDirtyEvents
    {
        private int _weightingVariable;

        public int WeightingVariable
        {
            get { return _weightingVariable; }
            set
            {
                if (_weightingVariable != value)
                {
                    _weightingVariable = value;
                    SetDirty();
                }
            }
        }

        public double GetRespondentWeight(double[] demographics)
        {
            // The variable is 1-based and the array 0-based, so WeightingVariable 3 returns
            // demographics[2]. No range check is made: a number past the row length makes the
            // indexer throw.
            return _weightingVariable == 0 ? 1.0 : demographics[_weightingVariable - 1];
        }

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
