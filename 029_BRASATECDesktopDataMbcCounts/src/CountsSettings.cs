/*
 * Holds three tunable values for the counts analysis and tracks whether any of them has changed.
 * Each value is wrapped in a setting object that also supplies its defaults. A setter writes
 * through only when the value differs, then calls SetDirty, which raises DirtyChanged. ClearDirty
 * resets the flag. Current values are serialized to XML, while defaults and the dirty flag are
 * not.
 */
using System.Xml.Serialization;
using BRASATEC.Desktop.Application.Abstractions;

namespace BRASATEC.Desktop.Data.Mbc.Counts
{
    public class CountsSettings : ICountsSettings, ISupportDirtyEvents
    {
        private readonly DoubleSetting _relationshipPThreshold = new DoubleSetting(0.2, 0, 1);
        private readonly DoubleSetting _nonLinearityPThreshold = new DoubleSetting(0.1, 0, 1);
        private readonly IntegerSetting _topCombinationsToDisplay = new IntegerSetting(10, 1, 1000);

        public double RelationshipPThreshold
        {
            // Returning the setting object where a double is expected relies on an implicit
            // conversion from DoubleSetting, while the setter reads and writes Value directly.
            get { return _relationshipPThreshold; }
            set
            {
                // Assigning an equal value changes nothing, so it neither marks the instance dirty
                // nor raises DirtyChanged.
                if (value != _relationshipPThreshold.Value)
                {
                    _relationshipPThreshold.Value = value;
                    SetDirty();
                }
            }
        }

        /// <summary>
        /// Defaults come from the setting object and are kept out of the XML, so only the current
        /// value round-trips.
        /// </summary>
        [XmlIgnore]
        public SettingDefaults<double> RelationshipPThresholdDefaults
        {
            get { return _relationshipPThreshold.Defaults; }
        }

        public double NonLinearityPThreshold
        {
            get { return _nonLinearityPThreshold; }
            set
            {
                if (value != _nonLinearityPThreshold.Value)
                {
                    _nonLinearityPThreshold.Value = value;
                    SetDirty();
                }
            }
        }

        [XmlIgnore]
        public SettingDefaults<double> NonLinearityPThresholdDefaults
        {
            get { return _nonLinearityPThreshold.Defaults; }
        }

        public int TopCombinationsToDisplay
        {
            get { return _topCombinationsToDisplay; }
            set
            {
                // XmlSerializer loads values through these setters, so a stored value that differs
                // from the current one leaves the instance dirty until ClearDirty runs.
                if (value != _topCombinationsToDisplay.Value)
                {
                    _topCombinationsToDisplay.Value = value;
                    SetDirty();
                }
            }
        }

        [XmlIgnore]
        public SettingDefaults<int> TopCombinationsToDisplayDefaults
        {
            get { return _topCombinationsToDisplay.Defaults; }
        }

        #region ISupportDirtyEvents

        public event DirtyEventHandler DirtyChanged;

        /// <inheritdoc />
        [XmlIgnore]
        public bool IsDirty { get; private set; }

        /// <inheritdoc />
        public void SetDirty()
        {
            bool dirty = true;
            // The flag can only be switched on here. The event fires on every call, always
            // carrying Dirty, even when the instance was already dirty.
            IsDirty |= dirty;
            DirtyChanged?.Invoke(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        /// <inheritdoc />
        public void ClearDirty()
        {
            // Resets unconditionally and raises DirtyChanged with NotDirty, even if nothing was
            // dirty.
            IsDirty = false;
            DirtyChanged?.Invoke(this, IsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion
    }
}
