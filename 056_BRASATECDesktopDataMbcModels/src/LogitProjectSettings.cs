using BRASATEC.Desktop.Application.Abstractions;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
	/// <summary>
	/// Settings for the logit fixed-point iteration. Each value is held in a setting object with a
	/// default and a range, changes mark the settings dirty, and QueryErrors reports out-of-range
	/// values.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class LogitProjectSettings : ILogitProjectSettings, ISupportDirtyEvents, ISupportErrorQueries
	{
		/// <summary>
		///     For Fixed-point iteration: step size in 0-1.
		/// </summary>
		private DoubleSetting dStepValue = new DoubleSetting(1.0, 0.01, 1.0);
		
		/// <summary>
		/// Gets and sets the <see cref="dStepValue"/>.
		/// </summary>
		public double StepValue {
			get
			{
				return (double)dStepValue;
			}
			set
			{
				if ((double)dStepValue != value)
				{
					dStepValue.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<double> StepValueDefaults
		{
			get { return dStepValue.Defaults; }
		}

		/// <summary>
		///     Maximum number of iterations. Stop estimation when this number of iterations reached.
		/// </summary>
		private IntegerSetting iMaxIterations = new IntegerSetting(100, 1, 100);
		
		/// <summary>
		/// Gets and sets the <see cref="iMaxIterations"/>.
		/// </summary>
		public int MaxIterations {
			get
			{
				return (int)iMaxIterations;
			}
			set
			{
				if ((int)iMaxIterations != value)
				{
					iMaxIterations.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> MaxIterationsDefaults
		{
			get { return iMaxIterations.Defaults; }
		}

		/// <summary>
		///     Convergence limit. Stop fixed iteration steps when the sum of square differences between two resulting coefficient
		///     arrays is less than this amount.
		/// </summary>
		private DoubleSetting dConvergenceLimit = new DoubleSetting(0.00001, 0.00001, 10.0);
		
		/// <summary>
		/// Gets and sets the <see cref="dConvergenceLimit"/>.
		/// </summary>
		public double ConvergenceLimit {
			get
			{
				return (double)dConvergenceLimit;
			}
			set
			{
				if ((double)dConvergenceLimit != value)
				{
					dConvergenceLimit.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<double> ConvergenceLimitDefaults
		{
			get { return dConvergenceLimit.Defaults; }
		}

		/// <summary>
		///     Use fixed respondent weights.
		/// </summary>
		private BooleanSetting bUseRespondentWeights = new BooleanSetting(true);
		
		/// <summary>
		/// Gets and sets the <see cref="bUseRespondentWeights"/>.
		/// </summary>
		public bool UseRespondentWeights {
			get
			{
				return (bool)bUseRespondentWeights;
			}
			set
			{
				if ((bool)bUseRespondentWeights != value)
				{
					bUseRespondentWeights.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public bool UseRespondentWeightsDefault
		{
			// Unlike the other settings this returns only the default value, not a SettingDefaults
			// range.
			get { return bUseRespondentWeights.Default; }
		}

		/// <summary>
		///     Occurs when the dirty state that drives persistence prompting has changed.
		/// </summary>
		public event DirtyEventHandler DirtyChanged;

		[XmlIgnore]
		public bool IsDirty
		{
			get { return bIsDirty; }
		}

		/// <summary>
		///     This flag is true if there are unsaved in-memory changes to the settings.
		/// </summary>
		private bool bIsDirty;

		/// <summary>
		///     Must be called explicitly when certain properties change because value equality comparers cannot be used.
		/// </summary>
		public void SetDirty()
		{
			// The result is always true, and the event fires on every call, even when the flag was
			// already set.
			bool bIsDirtyOld = true;
			bIsDirty = bIsDirty || bIsDirtyOld;

			if (DirtyChanged != null)
			{
				DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}

		/// <summary>
		///     Indicates that the instance no longer has unsaved in-memory changes.
		/// </summary>
		public void ClearDirty()
		{
			bIsDirty = false;
			if (DirtyChanged != null)
			{
				DirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}

		/// <summary>
		/// The dependencies must hold a string under "Model"; a missing key throws. Returns an
		/// empty list when every value is valid.
		/// </summary>
		public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> dependencies)
		{
			string model = (string)dependencies["Model"];
			var results = new ErrorQueryResultList();

			if (!dStepValue.IsValid)
			{
				results.Add(ErrorQueryResultType.Error, "Model '" + model + "': The 'Step size' is invalid.");
			}

			if (!iMaxIterations.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Maximum number of iterations' is invalid.");
			}

			if (!dConvergenceLimit.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Convergence limit' is invalid.");
			}

			return results;
		}
	}
}
