using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.AlphaMatrixInfo;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace BRASATEC.Desktop.Data.Mbc.Models
{
	/// <summary>
	/// Settings for the Bayesian estimation of one model. Each value is held in a setting object
	/// with a default and a range, its property setter marks the instance dirty only when the value
	/// really changes, and QueryErrors reports each out-of-range value under the model name.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public class HBProjectSettings : IHBProjectSettings, ISupportDirtyEvents, ISupportErrorQueries
	{
		/// <summary>
		/// Serialized under the element name AlphaMatrix. AlphaMatrixInfo exposes this same object
		/// through the interface, so replacing it during deserialization replaces what
		/// AlphaMatrixInfo returns.
		/// </summary>
		[XmlElement("AlphaMatrix")]
		public BRASATEC.Desktop.Data.AlphaMatrixInfo.AlphaMatrixInfo XmlAlphaMatrix { get; set; } = new BRASATEC.Desktop.Data.AlphaMatrixInfo.AlphaMatrixInfo();

		/// <summary>
		///     The Q matrix describes the desired relationship between parameters estimated in the final
		///     conditional distribution of part-worths. The default is an identity matrix, indicating that
		///     part-worths in this distribution are not correlated. Additional structure on the final stage
		///     part-worth distribution can be imposed by customizing the Q matrix.
		/// </summary>
		public IAlphaMatrixInfo AlphaMatrixInfo
		{
			get { return XmlAlphaMatrix; }
		}

		/// <summary>
		///     Number of iterations before using results.
		/// </summary>
		private readonly IntegerSetting _numBurnInIterations = new IntegerSetting(20000, 0, 1000000);
		
		/// <summary>
		/// Gets and sets the <see cref="_numBurnInIterations"/>.
		/// </summary>
		public int BurnInIterations
		{
			get
			{
				return (int)_numBurnInIterations;
			}
			set
			{
				// Comparing first keeps a repeated assignment of the same value, as XML
				// deserialization or a UI binding may make, from marking the settings dirty. The
				// value is stored even when out of range, and QueryErrors reports it later.
				if ((int)_numBurnInIterations != value)
				{
					_numBurnInIterations.Value = value;
					// Called after storing, so handlers of DirtyChanged already read the new
					// value.
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> BurnInIterationsDefaults
		{
			get { return _numBurnInIterations.Defaults; }
		}

		/// <summary>
		///     Value of NSAVE - the number of draws to be used for each respondent. Higher values of NSAVE
		///     give smoother estimates, at the cost of more size, memory and computation time.
		/// </summary>
		private readonly IntegerSetting _numSavedDraws = new IntegerSetting(200, 1, 1000000);
		
		/// <summary>
		/// Gets and sets the <see cref="_numSavedDraws"/>.
		/// </summary>
		public int SavedDraws {
			get
			{
				return (int)_numSavedDraws;
			}
			set
			{
				if ((int)_numSavedDraws != value)
				{
					_numSavedDraws.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> SavedDrawsDefaults
		{
			get { return _numSavedDraws.Defaults; }
		}

		/// <summary>
		///     Skip factor for saving random draws.
		/// </summary>
		private readonly IntegerSetting _skipDraw = new IntegerSetting(100, 1, 1000);
		
		/// <summary>
		/// Gets and sets the <see cref="_skipDraw"/>.
		/// </summary>
		public int SkipDraws
		{
			get
			{
				return (int)_skipDraw;
			}
			set
			{
				if ((int)_skipDraw != value)
				{
					_skipDraw.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> SkipDrawsDefaults
		{
			get { return _skipDraw.Defaults; }
		}

		/// <summary>
		///     Skip factor for displaying in graph.
		/// </summary>
		private readonly IntegerSetting _skipGraph = new IntegerSetting(10, 1, 1000);
		
		/// <summary>
		/// Gets and sets the <see cref="_skipGraph"/>.
		/// </summary>
		public int SkipGraph {
			get
			{
				return (int)_skipGraph;
			}
			set
			{
				if ((int)_skipGraph != value)
				{
					_skipGraph.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> SkipGraphDefaults
		{
			get { return _skipGraph.Defaults; }
		}

		/// <summary>
		///     Skip factor for printing in log file.
		/// </summary>
		private readonly IntegerSetting _skipLog = new IntegerSetting(100, 1, 100000);
		
		/// <summary>
		/// Gets and sets the <see cref="_skipLog"/>.
		/// </summary>
		public int SkipLog
		{
			get
			{
				return (int)_skipLog;
			}
			set
			{
				if ((int)_skipLog != value)
				{
					_skipLog.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> SkipLogDefaults
		{
			get { return _skipLog.Defaults; }
		}

		/// <summary>
		///     Prior degrees of freedom.
		/// </summary>
		private readonly IntegerSetting _priorDegreesOfFreedom = new IntegerSetting(5, 2, 100000);
		
		/// <summary>
		/// Gets and sets the <see cref="_priorDegreesOfFreedom"/>.
		/// </summary>
		public int PriorDegreesOfFreedom
		{
			get
			{
				return (int)_priorDegreesOfFreedom;
			}
			set
			{
				if ((int)_priorDegreesOfFreedom != value)
				{
					_priorDegreesOfFreedom.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> PriorDegreesOfFreedomDefaults
		{
			get { return _priorDegreesOfFreedom.Defaults; }
		}

		/// <summary>
		///     Prior variance (scaling factor on S).
		/// </summary>
		private readonly DoubleSetting _priorVariance = new DoubleSetting(1.0, 0.1, 100.0);
		
		/// <summary>
		/// Gets and sets the <see cref="_priorVariance"/>.
		/// </summary>
		public double PriorVariance
		{
			get {
				return (double)_priorVariance;
			}
			set
			{
				// Exact double comparison: a value that differs only by rounding still counts as a
				// change and marks the settings dirty.
				if ((double)_priorVariance != value)
				{
					_priorVariance.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<double> PriorVarianceDefaults
		{
			get { return _priorVariance.Defaults; }
		}

		/// <summary>
		///     The target accortance fraction in metropolis steps. (Used for tuning the random-walk variance parameter).
		/// </summary>
		private readonly DoubleSetting _targetAcceptance = new DoubleSetting(0.3, 0.01, 0.99);
		
		/// <summary>
		/// Gets and sets the <see cref="_targetAcceptance"/>.
		/// </summary>
		public double TargetAcceptance
		{
			get { return (double)_targetAcceptance; }
			set
			{
				if ((double)_targetAcceptance != value)
				{
					_targetAcceptance.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<double> TargetAcceptanceDefaults
		{
			get { return _targetAcceptance.Defaults; }
		}

		/// <summary>
		///     Starting seed. This is used for the random number generator and is printed in the log file.
		/// </summary>
		private readonly IntegerSetting _randomSeed = new IntegerSetting(0, 0, 10000);
		
		/// <summary>
		/// Gets and sets the <see cref="_randomSeed"/>.
		/// </summary>
		public int RandomSeed
		{
			get { return (int)_randomSeed; }
			set
			{
				if ((int)_randomSeed != value)
				{
					_randomSeed.Value = value;
					SetDirty();
				}
			}
		}

		/// <summary>
		/// Gets the setting defaults.
		/// </summary>
		public SettingDefaults<int> RandomSeedDefaults
		{
			get { return _randomSeed.Defaults; }
		}

		/// <summary>
		///     Occurs when the dirty state that drives persistence prompting has changed.
		/// </summary>
		private event DirtyEventHandler eventDirtyChanged;

		/// <summary>
		///     Occurs when the dirty state that drives persistence prompting has changed. Does not consider
		///     persistence-dependency requirements or preferences.
		/// </summary>
		public event DirtyEventHandler DirtyChanged {
			// Handlers are also attached to the alpha matrix, so one subscription hears both this
			// object's dirty changes and the matrix's. The matrix is read at subscription time, so
			// a matrix assigned later carries no handlers added before.
			add
			{
				eventDirtyChanged += value;
				((ISupportDirtyEvents)XmlAlphaMatrix).DirtyChanged += value;
			}
			// Must mirror add, or a handler stays attached to the alpha matrix after unsubscribing
			// here.
			remove
			{
				eventDirtyChanged -= value;
				((ISupportDirtyEvents)XmlAlphaMatrix).DirtyChanged -= value;
			}
		}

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
			// The result is always true: once set, the flag stays set until ClearDirty. The event
			// fires on every call, even when the flag was already set.
			bool bIsDirtyOld = true;
			bIsDirty = bIsDirty || bIsDirtyOld;

			if (eventDirtyChanged != null)
			{
				eventDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}

		/// <summary>
		///     Indicates that the instance no longer has unsaved in-memory changes.
		/// </summary>
		public void ClearDirty()
		{
			// Only this object's flag is cleared; the alpha matrix keeps its own dirty state.
			bIsDirty = false;
			if (eventDirtyChanged != null)
			{
				eventDirtyChanged(this, bIsDirty ? DirtyEventArgs.Dirty : DirtyEventArgs.NotDirty);
			}
		}

		/// <summary>
		/// The dependencies must hold a "Model" entry that is a string. A missing key throws, and a
		/// value of another type fails the cast. Returns an empty list when every value is in
		/// range.
		/// </summary>
		public IEnumerable<ErrorQueryResult> QueryErrors(IDictionary<string, object> dependencies)
		{
			string model = (string)dependencies["Model"];
			var results = new ErrorQueryResultList();

			if (!_numBurnInIterations.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Number of iterations before using results' is invalid.");
			}

			if (!_numSavedDraws.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Number of draws to be used for each respondent' is invalid.");
			}

			if (!_skipDraw.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Skip factor for saving random draws' is invalid.");
			}

			if (!_skipGraph.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Skip factor for displaying in graph' is invalid.");
			}

			if (!_skipLog.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Skip factor for printing in log file' is invalid.");
			}

			if (!_priorDegreesOfFreedom.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Prior degrees of freedom' is invalid.");
			}

			if (!_priorVariance.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Prior variance' is invalid.");
			}

			if (!_targetAcceptance.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Target acceptance' is invalid.");
			}
			if (!_randomSeed.IsValid)
			{
				results.Add(
					ErrorQueryResultType.Error,
					"Model '" + model + "': The 'Starting seed' is invalid.");
			}

			// The matrix is queried with null dependencies, and each of its messages is prefixed
			// with the model name. Every message is re-added as an Error, whatever type the matrix
			// gave it.
			foreach (ErrorQueryResult result in ((ISupportErrorQueries)XmlAlphaMatrix).QueryErrors(null))
			{
				results.Add(ErrorQueryResultType.Error, "Model '" + model + "': " + result.Message);
			}

			return results;
		}

	}
}
