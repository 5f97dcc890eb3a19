/*
 * Holds three numeric settings for a counts analysis: two p-value thresholds and a count of top
 * combinations to show. Each setting is wrapped in a setting object that also exposes its
 * defaults. Setters write through to the wrapper and, only when the value actually changes, call
 * SetDirty, which sets IsDirty and notifies DirtyChanged subscribers. ClearDirty resets the flag
 * and notifies them again. The defaults and IsDirty are XmlIgnore, so XML serialization writes
 * only the three values.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using BRASATEC.Application;
using BRASATEC.Application.Attributes;

namespace BRASATEC.SELRIVAN.Counts
{
    public class CountsSettings : ICountsSettings, ISupportDirtyEvents
    {
        private DoubleSetting dRelationshipPThreshold = new DoubleSetting(0.2, 0, 1);

        public double RelationshipPThreshold
        {
            get
            {
                // Returns the wrapper itself, so an implicit conversion from DoubleSetting to
                // double must exist.
                return dRelationshipPThreshold;
            }
            set
            {
                // Assigning the value already held, for example 0.2 again, leaves IsDirty
                // unchanged and raises no event.
                if (value != dRelationshipPThreshold.Value)
                {
                    dRelationshipPThreshold.Value = value;
                    SetDirty();
                }
            }
        }
        /// <summary>
        /// Excluded from XML output, so only the value is serialized.
        /// </summary>
        [XmlIgnore()]
        public SettingDefaults<double> RelationshipPThresholdDefaults
        {
            get { return dRelationshipPThreshold.Defaults; }
        }

        private DoubleSetting dNonLinearityPThreshold = new DoubleSetting(0.1, 0, 1);

        public double NonLinearityPThreshold
        {
            get
            {
                return dNonLinearityPThreshold;
            }
            set
            {
                if (value != dNonLinearityPThreshold.Value)
                {
                    dNonLinearityPThreshold.Value = value;
                    SetDirty();
                }
            }
        }
        [XmlIgnore()]
        public SettingDefaults<double> NonLinearityPThresholdDefaults
        {
            get { return dNonLinearityPThreshold.Defaults; }
        }


        /// <summary>
        /// Same change-detect and SetDirty pattern as the thresholds, for an integer setting.
        /// </summary>
        private IntegerSetting iTopCombinationsToDisplay = new IntegerSetting(10, 1, 1000);

        public int TopCombinationsToDisplay
        {
            get
            {
                return iTopCombinationsToDisplay;
            }
            set
            {
                if (value != iTopCombinationsToDisplay.Value)
                {
                    iTopCombinationsToDisplay.Value = value;
                    SetDirty();
                }
            }
        }
        [XmlIgnore()]
        public SettingDefaults<int> TopCombinationsToDisplayDefaults
        {
            get { return iTopCombinationsToDisplay.Defaults; }
        }



        #region ISupportDirtyEvents Members

        private bool bIsDirty;
        private DirtyEventHandler dirtyChangedHandler;
        public event DirtyEventHandler DirtyChanged
        {
            add
            {
                // Lock-free add. It reads the current delegate list, builds a combined list, and
                // stores it only if the field still holds what was read. If another thread swapped
                // the field in between, CompareExchange returns that newer list and the loop
                // retries with it.
                DirtyEventHandler handler2;
                DirtyEventHandler handler = dirtyChangedHandler;
                do
                {
                    handler2 = handler;
                    DirtyEventHandler value2 = (DirtyEventHandler) Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<DirtyEventHandler>(ref dirtyChangedHandler, value2, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                DirtyEventHandler handler2;
                DirtyEventHandler handler = dirtyChangedHandler;
                do
                {
                    handler2 = handler;
                    // Delegate.Remove returns the list unchanged when the handler is absent, so
                    // the exchange still succeeds and the loop ends after one pass.
                    DirtyEventHandler value2 = (DirtyEventHandler) Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<DirtyEventHandler>(ref dirtyChangedHandler, value2, handler2);
                }
                while (handler != handler2);
            }
        }

        [XmlIgnore()]
        public bool IsDirty
        {
            get { return bIsDirty; }
        }

        public void SetDirty()
        {
            // The event fires on every call, even when already dirty, so changing two properties
            // notifies listeners twice.
            bIsDirty = true;

            if (dirtyChangedHandler != null)
                dirtyChangedHandler(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        public void ClearDirty()
        {
            // Notifies with NotDirty on every call, even if the object was already clean.
            bIsDirty = false;

            if (dirtyChangedHandler != null)
                dirtyChangedHandler(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion

    }
}
