/*
 * Holds the logit estimation settings (step size, maximum iterations, convergence limit and
 * respondent weighting), each wrapped in a typed setting object whose defaults are exposed next to
 * it. A setter that changes a value marks the object dirty and raises DirtyChanged, so listeners
 * learn of edits. ClearDirty resets the flag and raises the event again. QueryErrors checks each
 * numeric setting and builds one message per invalid one, formatted with the model name.
 */
using System.Xml.Serialization;
using BRASATEC.Application;

namespace BRASATEC.MBC.Logit
{
    public class LogitProjectSettings : ILogitProjectSettings, ISupportDirtyEvents, ISupportErrorQueries
    {
        DoubleSetting dStepValue = new DoubleSetting(1.0, 0.01, 1);
        public double StepValue
        {
            get => dStepValue;
            set
            {
                // Assigning an equal value leaves the object as it was and raises no event.
                if (dStepValue != value)
                {
                    dStepValue.Value = value;
                    SetDirty();
                }
            }
        }

        public SettingDefaults<double> StepValueDefaults => dStepValue.Defaults;

        IntegerSetting iMaxIterations = new IntegerSetting(100, 1, 100);
        public int MaxIterations
        {
            get => iMaxIterations;
            set
            {
                if (iMaxIterations != value)
                {
                    iMaxIterations.Value = value;
                    SetDirty();
                }
            }
        }

        public SettingDefaults<int> MaxIterationsDefaults => iMaxIterations.Defaults;

        DoubleSetting dConvergenceLimit = new DoubleSetting(0.00001, 0.00001, 10);
        public double ConvergenceLimit
        {
            get => dConvergenceLimit;
            set
            {
                if (dConvergenceLimit != value)
                {
                    dConvergenceLimit.Value = value;
                    SetDirty();
                }
            }
        }

        public SettingDefaults<double> ConvergenceLimitDefaults => dConvergenceLimit.Defaults;

        BooleanSetting bUseRespondentWeights = new BooleanSetting(true);
        public bool UseRespondentWeights
        {
            get => bUseRespondentWeights;
            set
            {
                if (bUseRespondentWeights != value)
                {
                    bUseRespondentWeights.Value = value;
                    SetDirty();
                }
            }
        }

        public bool UseRespondentWeightsDefault => bUseRespondentWeights.Default;

        #region Dirty flag

        public event DirtyEventHandler DirtyChanged;

        bool bIsDirty;
        /// <summary>
        /// The dirty flag is left out when these settings are XML-serialized.
        /// </summary>
        [XmlIgnore]
        public bool IsDirty => bIsDirty;

        public void SetDirty()
        {
            bool oldState = bIsDirty;
            bIsDirty = true;
            // Fires on every call, even when the object was already dirty; since bIsDirty is
            // always true here, listeners always get Dirty.
            DirtyChanged?.Invoke(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        public void ClearDirty()
        {
            bIsDirty = false;
            DirtyChanged?.Invoke(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
        }

        #endregion

        #region Error checking

        public System.Collections.Generic.IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
        {
            // obj must be null or a string; any other type makes this cast throw.
            string modelName = (string)obj;

            var errorQueryList = new ErrorQueryList();

            // check the step size value
            if (!dStepValue.IsValid)
                errorQueryList.Add("Model '{0}': The 'Step size' is invalid.", modelName);

            // check the max iterations
            if (!iMaxIterations.IsValid)
                errorQueryList.Add("Model '{0}': The 'Maximum number of iterations' is invalid.", modelName);

            // check the convergence limit
            if (!dConvergenceLimit.IsValid)
                errorQueryList.Add("Model '{0}': The 'Convergence limit' is invalid.", modelName);

            // UseRespondentWeights has no validity check, so at most three messages come back, and
            // an empty list means no invalid setting was found.
            return errorQueryList;
        }

        #endregion
    }
}
