/*
 * Holds one model's sampler settings, each a bounded setting object exposed as a plain int or
 * double property, plus an alpha matrix that is serialized under its own element. Each property
 * setter stores the new value and, only when it differs from the current one, marks the object
 * dirty and raises DirtyChanged. Handlers added to DirtyChanged are also attached to the alpha
 * matrix, so they hear its changes too, while IsDirty reports only this object's own flag.
 * QueryErrors gathers a message for each setting whose IsValid is false, then appends the matrix's
 * errors.
 */
using System.Collections.Generic;

using BRASATEC.Application;
using BRASATEC.Data.HB;
using System.Xml.Serialization;

namespace BRASATEC.MBC.HB
{
	public class HBProjectSettings : IHBProjectSettings, ISupportDirtyEvents, ISupportErrorQueries
	{
		/// <summary>
		/// Getters return these setting objects where an int or double is expected, so the types
		/// convert implicitly to their value, and setters compare against them the same way.
		/// </summary>
		private IntegerSetting iNumBurnInIterations = new IntegerSetting(20000, 0, 1000000);
		private IntegerSetting iNumSavedDraws = new IntegerSetting(200, 1, 1000000);
		private IntegerSetting iSkipDraw = new IntegerSetting(100, 1, 1000);
		private IntegerSetting iSkipGraph = new IntegerSetting(10, 1, 1000);
		private IntegerSetting iSkipLog = new IntegerSetting(100, 1, 100000);
		private IntegerSetting iPriorDegreesOfFreedom = new IntegerSetting(5, 2, 100000);
		private DoubleSetting dPriorVariance = new DoubleSetting(1.0, 0.1, 100.0);
		private DoubleSetting dTargetAcceptance = new DoubleSetting(0.3, 0.01, 0.99);
		private IntegerSetting iRandomSeed = new IntegerSetting(0, 0, 10000);

		AlphaMatrix oAlphaMatrix = new AlphaMatrix();

		/// <summary>
		/// XmlSerializer needs a public read-write property to round-trip the matrix, while
		/// AlphaMatrixInfo gives callers a read-only interface view of the same instance.
		/// </summary>
		[XmlElement("AlphaMatrix")]
		public AlphaMatrix XmlAlphaMatrix { get { return oAlphaMatrix; } set { oAlphaMatrix = value; } }

		public IAlphaMatrixInfo AlphaMatrixInfo { get { return oAlphaMatrix; } }

		public int BurnInIterations
		{
			get { return iNumBurnInIterations; }
			// XML deserialization runs this setter as well, so a loaded value that differs from
			// the field's current value marks the object dirty.
			set { if (iNumBurnInIterations != value) { iNumBurnInIterations.Value = value; SetDirty(); } }
		}
		public SettingDefaults<int> BurnInIterationsDefaults { get { return iNumBurnInIterations.Defaults; } }

		public int SavedDraws
		{
			get { return iNumSavedDraws; }
			set { if (iNumSavedDraws != value) { iNumSavedDraws.Value = value; SetDirty(); } }
		}
		public SettingDefaults<int> SavedDrawsDefaults { get { return iNumSavedDraws.Defaults; } }
		
		public int SkipDraws
		{
			get { return iSkipDraw; }
			set { if (iSkipDraw != value) { iSkipDraw.Value = value; SetDirty(); } }
		}
		public SettingDefaults<int> SkipDrawsDefaults { get { return iSkipDraw.Defaults; } }

		public int SkipGraph
		{
			get { return iSkipGraph; }
			set { if (iSkipGraph != value) { iSkipGraph.Value = value; SetDirty(); } }
		}
		public SettingDefaults<int> SkipGraphDefaults { get { return iSkipGraph.Defaults; } }

		public int SkipLog
		{
			get { return iSkipLog; }
			set { if (iSkipLog != value) { iSkipLog.Value = value; SetDirty(); } }
		}
		public SettingDefaults<int> SkipLogDefaults { get { return iSkipLog.Defaults; } }

		public int PriorDegreesOfFreedom
		{
			get { return iPriorDegreesOfFreedom; }
			set { if (iPriorDegreesOfFreedom != value) { iPriorDegreesOfFreedom.Value = value; SetDirty(); } }
		}
		public SettingDefaults<int> PriorDegreesOfFreedomDefaults { get { return iPriorDegreesOfFreedom.Defaults; } }

		public double PriorVariance
		{
			get { return dPriorVariance; }
			set { if (dPriorVariance != value) { dPriorVariance.Value = value; SetDirty(); } }
		}
		public SettingDefaults<double> PriorVarianceDefaults { get { return dPriorVariance.Defaults; } }

		public double TargetAcceptance
		{
			get { return dTargetAcceptance; }
			set { if (dTargetAcceptance != value) { dTargetAcceptance.Value = value; SetDirty(); } }
		}
		public SettingDefaults<double> TargetAcceptanceDefaults { get { return dTargetAcceptance.Defaults; } }

		public int RandomSeed
		{
			get { return iRandomSeed; }
			set { if (iRandomSeed != value) { iRandomSeed.Value = value; SetDirty(); } }
		}
		public SettingDefaults<int> RandomSeedDefaults { get { return iRandomSeed.Defaults; } }

		public event DirtyEventHandler DirtyChanged
		{
			// The handler attaches to whichever matrix oAlphaMatrix holds when it is added, and
			// removal detaches it from the matrix held at that later time.
			add { eventDirtyChanged += value; ((ISupportDirtyEvents)oAlphaMatrix).DirtyChanged += value; }
			remove { eventDirtyChanged -= value; ((ISupportDirtyEvents)oAlphaMatrix).DirtyChanged -= value; }
		}
		private event DirtyEventHandler eventDirtyChanged;

		[XmlIgnore]
		public bool IsDirty { get { return this.bIsDirty; } }
		/// <summary>
		/// A change inside the alpha matrix reaches subscribers through the event but leaves this
		/// flag untouched.
		/// </summary>
		private bool bIsDirty;

		public void SetDirty() { bIsDirty = true; eventDirtyChanged?.Invoke(this, DirtyEventArgs.Dirty); }
		/// <summary>
		/// Only this object's flag is reset, and the matrix's own state is left as it is.
		/// </summary>
		public void ClearDirty() { bIsDirty = false; eventDirtyChanged?.Invoke(this, DirtyEventArgs.NotDirty); }
		#region ISupportErrorQueries Members

		public IEnumerable<ErrorQueryInfo> QueryErrors(object obj = null)
		{
			// The argument is the model name used in every message; a non-string argument throws
			// InvalidCastException, and null passes through as a null name.
			string sFilename = (string)obj;
			ErrorQueryList eqs = new ErrorQueryList();

			if (!iNumBurnInIterations.IsValid)
				eqs.Add("Model '{0}': The 'Number of iterations before using results' is invalid.", sFilename);

			if (!iNumSavedDraws.IsValid)
				eqs.Add("Model '{0}': The 'Number of draws to be used for each respondent' is invalid.", sFilename);

			if (!iSkipDraw.IsValid)
				eqs.Add("Model '{0}': The 'Skip factor for saving random draws' is invalid.", sFilename);

			if (!iSkipGraph.IsValid)
				eqs.Add("Model '{0}': The 'Skip factor for displaying in graph' is invalid.", sFilename);

			if (!iSkipLog.IsValid)
				eqs.Add("Model '{0}': The 'Skip factor for printing in log file' is invalid.", sFilename);

			if (!iPriorDegreesOfFreedom.IsValid)
				eqs.Add("Model '{0}': The 'Prior degrees of freedom' is invalid.", sFilename);

			if (!dPriorVariance.IsValid)
				eqs.Add("Model '{0}': The 'Prior variance' is invalid.", sFilename);

			if (!dTargetAcceptance.IsValid)
				eqs.Add("Model '{0}': The 'Target acceptance' is invalid.", sFilename);

			if (!iRandomSeed.IsValid)
				eqs.Add("Model '{0}': The 'Starting seed' is invalid.", sFilename);

			// Matrix errors are rewrapped with this model's name, so every entry names the model;
			// with no invalid settings and no matrix errors the list is empty.
			foreach (ErrorQueryInfo eqi in ((ISupportErrorQueries)oAlphaMatrix).QueryErrors(null))
				eqs.Add("Model '{0}': {1}", sFilename, eqi.Text);

			return eqs;
		}

		#endregion
	}
}
