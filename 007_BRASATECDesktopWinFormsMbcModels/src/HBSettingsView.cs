/*
 * A WinForms user control that edits hierarchical Bayesian estimation settings through numeric
 * fields arranged in four groups stacked vertically. Initialize must be called after construction.
 * It copies each setting's value, default, min and max into its field, and only then attaches
 * ValueChanged handlers that write edits back to the settings object. Three iteration fields also
 * refresh a summary label. Size-change handlers re-stack the groups below the one that changed and
 * make the control end at the last group. RestoreDefaultSettings sets every field back to its
 * default.
 */
namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
	/// <summary>
	/// Provides a user interface for viewing and editing the hierarchical Bayesian settings.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
	public class HBSettingsView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Composite format filled by UpdateIterationSummary. The slots are {0} burn-in, {1} saved
		/// draws times skip, {2} skip and {3} the grand total.
		/// </summary>
		private const string strSaveDrawsIterationSummary = "Estimation will run {0} iterations before assuming convergence, and then {1} iterations while saving each {2} iteration(s), for a total of {3} iterations.";

		/// <summary>
		/// Shown in place of the summary whenever any of the burn-in, saved-draws or skip-draws
		/// fields fails IsValid.
		/// </summary>
		private const string strSummaryError = "The summary cannot be shown while some settings are invalid.";

		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Label lblIterSummary;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numBurnInIterations;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numSavedDraws;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numSkipDraws;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numSkipLog;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numRandomSeed;

		private BRASATEC.Desktop.WinForms.Core.GroupPanel groupIterations;

		private System.Windows.Forms.Panel panelIterations;

		private BRASATEC.Desktop.WinForms.Core.GroupPanel groupOther;

		private System.Windows.Forms.Panel panelOther;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numSkipGraph;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numTargetAcceptance;

		private BRASATEC.Desktop.WinForms.Core.GroupPanel groupAlpha;

		private BRASATEC.Desktop.WinForms.Data.Core.MiniAlphaMatrixView viewAlphaMatrix;

		private BRASATEC.Desktop.WinForms.Core.GroupPanel groupCovMatrix;

		private System.Windows.Forms.Panel panelCovMatrix;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numPriorDegreesOfFreedom;

		private BRASATEC.Desktop.WinForms.Data.Core.NumberSetting numPriorVariance;

		/// <summary>
		/// Gets or sets the estimation settings.
		/// </summary>
		private BRASATEC.Desktop.Data.Mbc.Models.IHBProjectSettings EstimationSettings { get; set; }

		/// <summary>
		/// Supplies the covariate list copied into the alpha matrix info. Initialize also
		/// subscribes to its CovariateDataChanged event.
		/// </summary>
		private BRASATEC.Analysis.Mbc.Hb.ICovariateInfoProvider CovariateInfo { get; set; }

		/// <summary>
		/// Captured in Initialize before the matrix view is set up, and passed to
		/// viewAlphaMatrix.RestoreDefaults when defaults are restored.
		/// </summary>
		private BRASATEC.Desktop.Data.AlphaMatrixInfo.AlphaMatrixType enumDefaultAlpha;

		/// <summary>
		/// Collapses or expands the Iterations group through the group's Closed flag.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool IterationSettingsCollapsed
		{
			get
			{
				return groupIterations.Closed;
			}
			set
			{
				groupIterations.Closed = value;
			}
		}

		/// <summary>
		/// Passes straight through to the alpha matrix view. It holds no state of its own.
		/// </summary>
		[System.ComponentModel.DefaultValue(true)]
		public bool CovariatesClosed
		{
			get
			{
				return viewAlphaMatrix.CovariatesClosed;
			}
			set
			{
				viewAlphaMatrix.CovariatesClosed = value;
			}
		}

		[System.ComponentModel.DefaultValue(false)]
		public bool OtherSettingsCollapsed
		{
			get
			{
				return groupOther.Closed;
			}
			set
			{
				groupOther.Closed = value;
			}
		}

		/// <summary>
		/// Adds room for the vertical scroll bar in the centering sums of the size-change handlers,
		/// and is zero while the bar is hidden.
		/// </summary>
		private int ScrollBarWidth => VerticalScroll.Visible ? System.Windows.Forms.SystemInformation.VerticalScrollBarWidth : 0;

		public HBSettingsView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Each field receives its value before its handler is attached, so loading the settings
		/// does not immediately write them back. The settings and covariate provider must both be
		/// non-null because they are dereferenced at once.
		/// </summary>
		public void Initialize(BRASATEC.Desktop.Data.Mbc.Models.IHBProjectSettings settings, BRASATEC.Analysis.Mbc.Hb.ICovariateInfoProvider covariateinfo)
		{
			EstimationSettings = settings;
			CovariateInfo = covariateinfo;
			// The fields hold doubles, so integer settings and their default, min and max are
			// widened here. Handlers narrow them again with Convert.ToInt32.
			numBurnInIterations.Value = System.Convert.ToDouble(EstimationSettings.BurnInIterations);
			numBurnInIterations.Default = System.Convert.ToDouble(EstimationSettings.BurnInIterationsDefaults.Value);
			numBurnInIterations.Min = System.Convert.ToDouble(EstimationSettings.BurnInIterationsDefaults.Min);
			numBurnInIterations.Max = System.Convert.ToDouble(EstimationSettings.BurnInIterationsDefaults.Max);
			numBurnInIterations.ValueChanged += numBurnInIterations_ValueChanged;
			// Burn-in, saved draws and skip draws each have two handlers. One stores the value and
			// one rebuilds the iteration summary.
			numBurnInIterations.ValueChanged += UpdateIterationSummary;
			numSavedDraws.Value = System.Convert.ToDouble(EstimationSettings.SavedDraws);
			numSavedDraws.Default = System.Convert.ToDouble(EstimationSettings.SavedDrawsDefaults.Value);
			numSavedDraws.Min = System.Convert.ToDouble(EstimationSettings.SavedDrawsDefaults.Min);
			numSavedDraws.Max = System.Convert.ToDouble(EstimationSettings.SavedDrawsDefaults.Max);
			numSavedDraws.ValueChanged += numSavedDraws_ValueChanged;
			numSavedDraws.ValueChanged += UpdateIterationSummary;
			numSkipDraws.Value = System.Convert.ToDouble(EstimationSettings.SkipDraws);
			numSkipDraws.Default = System.Convert.ToDouble(EstimationSettings.SkipDrawsDefaults.Value);
			numSkipDraws.Min = System.Convert.ToDouble(EstimationSettings.SkipDrawsDefaults.Min);
			numSkipDraws.Max = System.Convert.ToDouble(EstimationSettings.SkipDrawsDefaults.Max);
			numSkipDraws.ValueChanged += numSkipDraws_ValueChanged;
			numSkipDraws.ValueChanged += UpdateIterationSummary;
			numSkipGraph.Value = System.Convert.ToDouble(EstimationSettings.SkipGraph);
			numSkipGraph.Default = System.Convert.ToDouble(EstimationSettings.SkipGraphDefaults.Value);
			numSkipGraph.Min = System.Convert.ToDouble(EstimationSettings.SkipGraphDefaults.Min);
			numSkipGraph.Max = System.Convert.ToDouble(EstimationSettings.SkipGraphDefaults.Max);
			numSkipGraph.ValueChanged += numSkipGraph_ValueChanged;
			numSkipLog.Value = System.Convert.ToDouble(EstimationSettings.SkipLog);
			numSkipLog.Default = System.Convert.ToDouble(EstimationSettings.SkipLogDefaults.Value);
			numSkipLog.Min = System.Convert.ToDouble(EstimationSettings.SkipLogDefaults.Min);
			numSkipLog.Max = System.Convert.ToDouble(EstimationSettings.SkipLogDefaults.Max);
			numSkipLog.ValueChanged += numSkipLog_ValueChanged;
			// The summary handlers fire only on later edits, so the label is filled once here from
			// the loaded values.
			UpdateIterationSummary(this, System.EventArgs.Empty);
			numPriorDegreesOfFreedom.Value = System.Convert.ToDouble(EstimationSettings.PriorDegreesOfFreedom);
			numPriorDegreesOfFreedom.Default = System.Convert.ToDouble(EstimationSettings.PriorDegreesOfFreedomDefaults.Value);
			numPriorDegreesOfFreedom.Min = System.Convert.ToDouble(EstimationSettings.PriorDegreesOfFreedomDefaults.Min);
			numPriorDegreesOfFreedom.Max = System.Convert.ToDouble(EstimationSettings.PriorDegreesOfFreedomDefaults.Max);
			numPriorDegreesOfFreedom.ValueChanged += numPriorDegreesOfFreedom_ValueChanged;
			numPriorVariance.Value = EstimationSettings.PriorVariance;
			numPriorVariance.Default = EstimationSettings.PriorVarianceDefaults.Value;
			numPriorVariance.Min = EstimationSettings.PriorVarianceDefaults.Min;
			numPriorVariance.Max = EstimationSettings.PriorVarianceDefaults.Max;
			numPriorVariance.ValueChanged += numPriorVariance_ValueChanged;
			// Covariates are fetched only when the matrix has none yet and the provider reports
			// data. Any exception from fetching is shown in a message box and not rethrown, so
			// Initialize continues.
			if (EstimationSettings.AlphaMatrixInfo.NumCovariates == 0 && CovariateInfo.IsCovariateDataAvailable)
			{
				try
				{
					EstimationSettings.AlphaMatrixInfo.CovariateInfo = CovariateInfo.Covariates;
				}
				catch (System.Exception caught)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("While generating the list of covariates, the following error occurred:\n\n{0}", caught.Message), "Error creating covariates", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
				}
			}
			// From now on, every change to the provider's covariate data reloads the list and
			// redraws the matrix view, with the same message-box error handling.
			CovariateInfo.CovariateDataChanged += delegate
			{
				try
				{
					EstimationSettings.AlphaMatrixInfo.CovariateInfo = CovariateInfo.Covariates;
					viewAlphaMatrix.RefreshDisplay();
				}
				catch (System.Exception caught2)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("While generating the list of covariates, the following error occurred:\n\n{0}", caught2.Message), "Error creating covariates", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
				}
			};
			enumDefaultAlpha = EstimationSettings.AlphaMatrixInfo.DefaultType;
			// The callback lets the matrix view request a covariate reload through
			// AlphaMatrix_RefreshCovariates.
			viewAlphaMatrix.Initialize(EstimationSettings.AlphaMatrixInfo, delegate
			{
				AlphaMatrix_RefreshCovariates();
			});
			numTargetAcceptance.Value = EstimationSettings.TargetAcceptance;
			numTargetAcceptance.Default = EstimationSettings.TargetAcceptanceDefaults.Value;
			numTargetAcceptance.Min = EstimationSettings.TargetAcceptanceDefaults.Min;
			numTargetAcceptance.Max = EstimationSettings.TargetAcceptanceDefaults.Max;
			numTargetAcceptance.ValueChanged += numTargetAcceptance_ValueChanged;
			numRandomSeed.Value = System.Convert.ToDouble(EstimationSettings.RandomSeed);
			numRandomSeed.Default = System.Convert.ToDouble(EstimationSettings.RandomSeedDefaults.Value);
			numRandomSeed.Min = System.Convert.ToDouble(EstimationSettings.RandomSeedDefaults.Min);
			numRandomSeed.Max = System.Convert.ToDouble(EstimationSettings.RandomSeedDefaults.Max);
			numRandomSeed.ValueChanged += numRandomSeed_ValueChanged;
		}

		/// <summary>
		/// With bWarn true, the user confirms first, and answering No leaves everything unchanged.
		/// With bWarn false, the reset happens without asking.
		/// </summary>
		public void RestoreDefaultSettings(bool bWarn)
		{
			if (bWarn && System.Windows.Forms.MessageBox.Show("This will restore the default estimation settings.  Do you want to continue?", "Restore Defaults", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
			{
				return;
			}
			// Only field values are assigned here. The settings object is updated only if
			// NumberSetting raises ValueChanged on these assignments.
			numBurnInIterations.Value = numBurnInIterations.Default;
			numSavedDraws.Value = numSavedDraws.Default;
			numSkipDraws.Value = numSkipDraws.Default;
			numSkipGraph.Value = numSkipGraph.Default;
			numSkipLog.Value = numSkipLog.Default;
			numPriorDegreesOfFreedom.Value = numPriorDegreesOfFreedom.Default;
			numPriorVariance.Value = numPriorVariance.Default;
			// Uses the default alpha type captured at Initialize, not the current one.
			viewAlphaMatrix.RestoreDefaults(enumDefaultAlpha);
			numTargetAcceptance.Value = numTargetAcceptance.Default;
			numRandomSeed.Value = numRandomSeed.Default;
		}

		/// <summary>
		/// Centers the inner panel and then moves every later group down. For example, a 500-wide
		/// group, a 400-wide panel and no scroll bar give a left offset of (500 - 400 + 0) / 2 =
		/// 50. Math.Max keeps the panel from going left of zero in a narrow group.
		/// </summary>
		private void groupIterations_SizeChanged(object sender, System.EventArgs e)
		{
			panelIterations.Left = System.Math.Max((groupIterations.Width - panelIterations.Width + ScrollBarWidth) / 2, 0);
			// Groups are chained with a 5-pixel gap in the fixed order Iterations, Covariance
			// Matrix, Alpha Matrix, Miscellaneous. The control's height then ends at the last
			// group's bottom.
			groupCovMatrix.Top = groupIterations.Bottom + 5;
			groupAlpha.Top = groupCovMatrix.Bottom + 5;
			groupOther.Top = groupAlpha.Bottom + 5;
			Height = groupOther.Bottom;
			Invalidate();
		}

		private void numBurnInIterations_ValueChanged(object sender, System.EventArgs e)
		{
			// Convert.ToInt32 rounds the double to the nearest integer, taking the even one on a
			// .5 tie.
			EstimationSettings.BurnInIterations = System.Convert.ToInt32(numBurnInIterations.Value);
		}

		private void numSavedDraws_ValueChanged(object sender, System.EventArgs e)
		{
			EstimationSettings.SavedDraws = System.Convert.ToInt32(numSavedDraws.Value);
		}

		private void numSkipDraws_ValueChanged(object sender, System.EventArgs e)
		{
			EstimationSettings.SkipDraws = System.Convert.ToInt32(numSkipDraws.Value);
		}

		private void numSkipGraph_ValueChanged(object sender, System.EventArgs e)
		{
			EstimationSettings.SkipGraph = System.Convert.ToInt32(numSkipGraph.Value);
		}

		private void numSkipLog_ValueChanged(object sender, System.EventArgs e)
		{
			EstimationSettings.SkipLog = System.Convert.ToInt32(numSkipLog.Value);
		}

		/// <summary>
		/// Same centering as the Iterations group, but only the groups below Covariance Matrix are
		/// moved.
		/// </summary>
		private void groupCovMatrix_SizeChanged(object sender, System.EventArgs e)
		{
			panelCovMatrix.Left = System.Math.Max((groupCovMatrix.Width - panelCovMatrix.Width + ScrollBarWidth) / 2, 0);
			groupAlpha.Top = groupCovMatrix.Bottom + 5;
			groupOther.Top = groupAlpha.Bottom + 5;
			Height = groupOther.Bottom;
			Invalidate();
		}

		private void numPriorDegreesOfFreedom_ValueChanged(object sender, System.EventArgs e)
		{
			EstimationSettings.PriorDegreesOfFreedom = System.Convert.ToInt32(numPriorDegreesOfFreedom.Value);
		}

		private void numPriorVariance_ValueChanged(object sender, System.EventArgs e)
		{
			// Stored as a double without rounding, because this field allows decimals.
			EstimationSettings.PriorVariance = numPriorVariance.Value;
		}

		/// <summary>
		/// This group has no inner panel to center, so only the Miscellaneous group is moved.
		/// </summary>
		private void groupAlpha_SizeChanged(object sender, System.EventArgs e)
		{
			groupOther.Top = groupAlpha.Bottom + 5;
			Height = groupOther.Bottom;
			Invalidate();
		}

		/// <summary>
		/// The matrix view reports a height change in pixels. Growing or shrinking the group by the
		/// same amount raises groupAlpha_SizeChanged, which re-stacks the group below.
		/// </summary>
		private void viewAlphaMatrix_HeightChanged(object sender, int iNumPixels)
		{
			groupAlpha.Height += iNumPixels;
		}

		/// <summary>
		/// Reached through the callback given to viewAlphaMatrix.Initialize. A failure is shown to
		/// the user and the display keeps its previous state.
		/// </summary>
		private void AlphaMatrix_RefreshCovariates()
		{
			try
			{
				EstimationSettings.AlphaMatrixInfo.CovariateInfo = CovariateInfo.Covariates;
				viewAlphaMatrix.RefreshDisplay();
			}
			catch (System.Exception caught)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("While generating the list of covariates, the following error occurred:\n\n{0}", caught.Message), "Error creating covariates", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// This is the last group, so after centering only the control's height needs to follow it.
		/// </summary>
		private void groupOther_SizeChanged(object sender, System.EventArgs e)
		{
			panelOther.Left = System.Math.Max((groupOther.Width - panelOther.Width + ScrollBarWidth) / 2, 0);
			Height = groupOther.Bottom;
			Invalidate();
		}

		private void numTargetAcceptance_ValueChanged(object sender, System.EventArgs e)
		{
			// Passed through unrounded, because target acceptance allows decimals.
			EstimationSettings.TargetAcceptance = numTargetAcceptance.Value;
		}

		private void numRandomSeed_ValueChanged(object sender, System.EventArgs e)
		{
			EstimationSettings.RandomSeed = System.Convert.ToInt32(numRandomSeed.Value);
		}

		/// <summary>
		/// Total iterations equal burn-in plus saved draws times skip. For example, burn-in 10000,
		/// saved 1000 and skip 10 give 10000 saving iterations and a total of 20000.
		/// </summary>
		private void UpdateIterationSummary(object sender, System.EventArgs e)
		{
			// Any one invalid field replaces the whole summary with the error text rather than
			// showing partial numbers.
			if (numBurnInIterations.IsValid() && numSavedDraws.IsValid() && numSkipDraws.IsValid())
			{
				int iBurnInIterations = System.Convert.ToInt32(numBurnInIterations.Value);
				int iSavedDraws = System.Convert.ToInt32(numSavedDraws.Value);
				int iSkipDraws = System.Convert.ToInt32(numSkipDraws.Value);
				lblIterSummary.Text = string.Format(strSaveDrawsIterationSummary, iBurnInIterations, iSavedDraws * iSkipDraws, iSkipDraws, iSavedDraws * iSkipDraws + iBurnInIterations);
			}
			else
			{
				lblIterSummary.Text = strSummaryError;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			// The components container may be null when nothing was added to it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			groupIterations = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
			panelIterations = new System.Windows.Forms.Panel();
			numSkipGraph = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			numSkipLog = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			numBurnInIterations = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			numSkipDraws = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			numSavedDraws = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			lblIterSummary = new System.Windows.Forms.Label();
			groupCovMatrix = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
			panelCovMatrix = new System.Windows.Forms.Panel();
			numPriorDegreesOfFreedom = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			numPriorVariance = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			groupAlpha = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
			viewAlphaMatrix = new BRASATEC.Desktop.WinForms.Data.Core.MiniAlphaMatrixView();
			groupOther = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
			panelOther = new System.Windows.Forms.Panel();
			numTargetAcceptance = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			numRandomSeed = new BRASATEC.Desktop.WinForms.Data.Core.NumberSetting();
			groupIterations.SuspendLayout();
			panelIterations.SuspendLayout();
			groupCovMatrix.SuspendLayout();
			panelCovMatrix.SuspendLayout();
			groupAlpha.SuspendLayout();
			groupOther.SuspendLayout();
			panelOther.SuspendLayout();
			SuspendLayout();
			// 
			// groupIterations
			// 
			groupIterations.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			groupIterations.BackColor = System.Drawing.SystemColors.Window;
			groupIterations.Controls.Add(panelIterations);
			groupIterations.Location = new System.Drawing.Point(0, 0);
			groupIterations.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			groupIterations.Name = "groupIterations";
			groupIterations.Size = new System.Drawing.Size(500, 230);
			groupIterations.TabIndex = 0;
			groupIterations.TabStop = false;
			groupIterations.Text = "Iterations";
			groupIterations.SizeChanged += groupIterations_SizeChanged;
			// 
			// panelIterations
			// 
			panelIterations.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			panelIterations.Controls.Add(numSkipGraph);
			panelIterations.Controls.Add(numSkipLog);
			panelIterations.Controls.Add(numBurnInIterations);
			panelIterations.Controls.Add(numSkipDraws);
			panelIterations.Controls.Add(numSavedDraws);
			panelIterations.Controls.Add(lblIterSummary);
			panelIterations.Location = new System.Drawing.Point(0, 20);
			panelIterations.Margin = new System.Windows.Forms.Padding(0);
			panelIterations.Name = "panelIterations";
			panelIterations.Padding = new System.Windows.Forms.Padding(3);
			panelIterations.Size = new System.Drawing.Size(400, 210);
			panelIterations.TabIndex = 0;
			// 
			// numSkipGraph
			// 
			numSkipGraph.AllowDecimal = false;
			numSkipGraph.AllowNegative = false;
			numSkipGraph.Default = 0D;
			numSkipGraph.ErrorColor = System.Drawing.Color.Red;
			numSkipGraph.Location = new System.Drawing.Point(6, 110);
			numSkipGraph.Max = 0D;
			numSkipGraph.Min = 0D;
			numSkipGraph.Name = "numSkipGraph";
			numSkipGraph.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numSkipGraph.NumberFieldWidth = 75;
			numSkipGraph.OutOfRangeText = "This value must be between {0} and {1}.";
			numSkipGraph.Size = new System.Drawing.Size(388, 20);
			numSkipGraph.TabIndex = 3;
			numSkipGraph.Text = "Skip factor for displaying in graph";
			numSkipGraph.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numSkipGraph.TextColor = System.Drawing.SystemColors.ControlText;
			numSkipGraph.Value = 0D;
			// 
			// numSkipLog
			// 
			numSkipLog.AllowDecimal = false;
			numSkipLog.AllowNegative = false;
			numSkipLog.Default = 0D;
			numSkipLog.ErrorColor = System.Drawing.Color.Red;
			numSkipLog.Location = new System.Drawing.Point(6, 136);
			numSkipLog.Max = 0D;
			numSkipLog.Min = 0D;
			numSkipLog.Name = "numSkipLog";
			numSkipLog.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numSkipLog.NumberFieldWidth = 75;
			numSkipLog.OutOfRangeText = "This value must be between {0} and {1}.";
			numSkipLog.Size = new System.Drawing.Size(388, 20);
			numSkipLog.TabIndex = 4;
			numSkipLog.Text = "Skip factor for printing in log file";
			numSkipLog.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numSkipLog.TextColor = System.Drawing.SystemColors.ControlText;
			numSkipLog.Value = 0D;
			// 
			// numBurnInIterations
			// 
			numBurnInIterations.AllowDecimal = false;
			numBurnInIterations.AllowNegative = false;
			numBurnInIterations.Default = 0D;
			numBurnInIterations.ErrorColor = System.Drawing.Color.Red;
			numBurnInIterations.Location = new System.Drawing.Point(6, 6);
			numBurnInIterations.Max = 0D;
			numBurnInIterations.Min = 0D;
			numBurnInIterations.Name = "numBurnInIterations";
			numBurnInIterations.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numBurnInIterations.NumberFieldWidth = 75;
			numBurnInIterations.OutOfRangeText = "This value must be between {0} and {1}.";
			numBurnInIterations.Size = new System.Drawing.Size(388, 20);
			numBurnInIterations.TabIndex = 0;
			numBurnInIterations.Text = "Number of iterations before using results";
			numBurnInIterations.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numBurnInIterations.TextColor = System.Drawing.SystemColors.ControlText;
			numBurnInIterations.Value = 0D;
			// 
			// numSkipDraws
			// 
			numSkipDraws.AllowDecimal = false;
			numSkipDraws.AllowNegative = false;
			numSkipDraws.Default = 0D;
			numSkipDraws.ErrorColor = System.Drawing.Color.Red;
			numSkipDraws.Location = new System.Drawing.Point(6, 84);
			numSkipDraws.Max = 0D;
			numSkipDraws.Min = 0D;
			numSkipDraws.Name = "numSkipDraws";
			numSkipDraws.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numSkipDraws.NumberFieldWidth = 75;
			numSkipDraws.OutOfRangeText = "This value must be between {0} and {1}.";
			numSkipDraws.Size = new System.Drawing.Size(388, 20);
			numSkipDraws.TabIndex = 2;
			numSkipDraws.Text = "Skip factor for saving random draws";
			numSkipDraws.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numSkipDraws.TextColor = System.Drawing.SystemColors.ControlText;
			numSkipDraws.Value = 0D;
			// 
			// numSavedDraws
			// 
			numSavedDraws.AllowDecimal = false;
			numSavedDraws.AllowNegative = false;
			numSavedDraws.Default = 0D;
			numSavedDraws.ErrorColor = System.Drawing.Color.Red;
			numSavedDraws.Location = new System.Drawing.Point(6, 32);
			numSavedDraws.Max = 0D;
			numSavedDraws.Min = 0D;
			numSavedDraws.Name = "numSavedDraws";
			numSavedDraws.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numSavedDraws.NumberFieldWidth = 75;
			numSavedDraws.OutOfRangeText = "This value must be between {0} and {1}.";
			numSavedDraws.Size = new System.Drawing.Size(388, 20);
			numSavedDraws.TabIndex = 1;
			numSavedDraws.Text = "Number of draws to be used for each respondent";
			numSavedDraws.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numSavedDraws.TextColor = System.Drawing.SystemColors.ControlText;
			numSavedDraws.Value = 0D;
			// 
			// lblIterSummary
			// 
			lblIterSummary.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			lblIterSummary.ForeColor = System.Drawing.Color.Blue;
			lblIterSummary.Location = new System.Drawing.Point(6, 159);
			lblIterSummary.Name = "lblIterSummary";
			lblIterSummary.Size = new System.Drawing.Size(388, 48);
			lblIterSummary.TabIndex = 5;
			lblIterSummary.Text = "Estimation will run xxxxxxx iterations before assuming convergence, and then xxxxxxx iterations while saving each xth iteration, for a total of xxxxxx iterations.";
			// 
			// groupCovMatrix
			// 
			groupCovMatrix.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			groupCovMatrix.BackColor = System.Drawing.SystemColors.Window;
			groupCovMatrix.Controls.Add(panelCovMatrix);
			groupCovMatrix.Location = new System.Drawing.Point(0, 235);
			groupCovMatrix.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			groupCovMatrix.Name = "groupCovMatrix";
			groupCovMatrix.Size = new System.Drawing.Size(500, 77);
			groupCovMatrix.TabIndex = 1;
			groupCovMatrix.TabStop = false;
			groupCovMatrix.Text = "Covariance Matrix";
			groupCovMatrix.SizeChanged += groupCovMatrix_SizeChanged;
			// 
			// panelCovMatrix
			// 
			panelCovMatrix.Controls.Add(numPriorDegreesOfFreedom);
			panelCovMatrix.Controls.Add(numPriorVariance);
			panelCovMatrix.Location = new System.Drawing.Point(0, 20);
			panelCovMatrix.Name = "panelCovMatrix";
			panelCovMatrix.Padding = new System.Windows.Forms.Padding(3);
			panelCovMatrix.Size = new System.Drawing.Size(400, 57);
			panelCovMatrix.TabIndex = 0;
			// 
			// numPriorDegreesOfFreedom
			// 
			numPriorDegreesOfFreedom.AllowDecimal = false;
			numPriorDegreesOfFreedom.AllowNegative = false;
			numPriorDegreesOfFreedom.Default = 2D;
			numPriorDegreesOfFreedom.ErrorColor = System.Drawing.Color.Red;
			numPriorDegreesOfFreedom.Location = new System.Drawing.Point(6, 6);
			numPriorDegreesOfFreedom.Max = 0D;
			numPriorDegreesOfFreedom.Min = 0D;
			numPriorDegreesOfFreedom.Name = "numPriorDegreesOfFreedom";
			numPriorDegreesOfFreedom.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numPriorDegreesOfFreedom.NumberFieldWidth = 75;
			numPriorDegreesOfFreedom.OutOfRangeText = "This value must be between {0} and {1}.";
			numPriorDegreesOfFreedom.Size = new System.Drawing.Size(388, 20);
			numPriorDegreesOfFreedom.TabIndex = 0;
			numPriorDegreesOfFreedom.Text = "Prior degrees of freedom";
			numPriorDegreesOfFreedom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numPriorDegreesOfFreedom.TextColor = System.Drawing.SystemColors.ControlText;
			numPriorDegreesOfFreedom.Value = 0D;
			// 
			// numPriorVariance
			// 
			numPriorVariance.AllowDecimal = true;
			numPriorVariance.AllowNegative = false;
			numPriorVariance.Default = 2D;
			numPriorVariance.ErrorColor = System.Drawing.Color.Red;
			numPriorVariance.Location = new System.Drawing.Point(6, 32);
			numPriorVariance.Max = 0D;
			numPriorVariance.Min = 0D;
			numPriorVariance.Name = "numPriorVariance";
			numPriorVariance.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numPriorVariance.NumberFieldWidth = 75;
			numPriorVariance.OutOfRangeText = "This value must be between {0} and {1}.";
			numPriorVariance.Size = new System.Drawing.Size(388, 20);
			numPriorVariance.TabIndex = 1;
			numPriorVariance.Text = "Prior variance";
			numPriorVariance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numPriorVariance.TextColor = System.Drawing.SystemColors.ControlText;
			numPriorVariance.Value = 2D;
			// 
			// groupAlpha
			// 
			groupAlpha.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			groupAlpha.BackColor = System.Drawing.SystemColors.Window;
			groupAlpha.Controls.Add(viewAlphaMatrix);
			groupAlpha.Location = new System.Drawing.Point(0, 317);
			groupAlpha.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			groupAlpha.Name = "groupAlpha";
			groupAlpha.Size = new System.Drawing.Size(500, 420);
			groupAlpha.TabIndex = 2;
			groupAlpha.TabStop = false;
			groupAlpha.Text = "Alpha Matrix";
			groupAlpha.SizeChanged += groupAlpha_SizeChanged;
			// 
			// viewAlphaMatrix
			// 
			viewAlphaMatrix.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			viewAlphaMatrix.CovariatesClosed = false;
			viewAlphaMatrix.Location = new System.Drawing.Point(0, 20);
			viewAlphaMatrix.Margin = new System.Windows.Forms.Padding(0);
			viewAlphaMatrix.Name = "viewAlphaMatrix";
			viewAlphaMatrix.Size = new System.Drawing.Size(500, 400);
			viewAlphaMatrix.TabIndex = 0;
			viewAlphaMatrix.HeightChanged += viewAlphaMatrix_HeightChanged;
			// 
			// groupOther
			// 
			groupOther.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			groupOther.BackColor = System.Drawing.SystemColors.Window;
			groupOther.Controls.Add(panelOther);
			groupOther.Location = new System.Drawing.Point(0, 742);
			groupOther.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
			groupOther.Name = "groupOther";
			groupOther.Size = new System.Drawing.Size(500, 85);
			groupOther.TabIndex = 3;
			groupOther.TabStop = false;
			groupOther.Text = "Miscellaneous";
			groupOther.SizeChanged += groupOther_SizeChanged;
			// 
			// panelOther
			// 
			panelOther.Controls.Add(numTargetAcceptance);
			panelOther.Controls.Add(numRandomSeed);
			panelOther.Location = new System.Drawing.Point(0, 20);
			panelOther.Margin = new System.Windows.Forms.Padding(0);
			panelOther.Name = "panelOther";
			panelOther.Padding = new System.Windows.Forms.Padding(3);
			panelOther.Size = new System.Drawing.Size(400, 65);
			panelOther.TabIndex = 0;
			// 
			// numTargetAcceptance
			// 
			numTargetAcceptance.AllowDecimal = true;
			numTargetAcceptance.AllowNegative = false;
			numTargetAcceptance.Default = 0.3D;
			numTargetAcceptance.ErrorColor = System.Drawing.Color.Red;
			numTargetAcceptance.Location = new System.Drawing.Point(6, 8);
			numTargetAcceptance.Max = 0.99D;
			numTargetAcceptance.Min = 0.01D;
			numTargetAcceptance.Name = "numTargetAcceptance";
			numTargetAcceptance.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numTargetAcceptance.NumberFieldWidth = 75;
			numTargetAcceptance.OutOfRangeText = "This value must be between {0} and {1}.";
			numTargetAcceptance.Size = new System.Drawing.Size(388, 20);
			numTargetAcceptance.TabIndex = 0;
			numTargetAcceptance.Text = "Target acceptance";
			numTargetAcceptance.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numTargetAcceptance.TextColor = System.Drawing.SystemColors.ControlText;
			numTargetAcceptance.Value = 0.3D;
			// 
			// numRandomSeed
			// 
			numRandomSeed.AllowDecimal = false;
			numRandomSeed.AllowNegative = false;
			numRandomSeed.Default = 0D;
			numRandomSeed.ErrorColor = System.Drawing.Color.Red;
			numRandomSeed.Location = new System.Drawing.Point(6, 34);
			numRandomSeed.Max = 0D;
			numRandomSeed.Min = 0D;
			numRandomSeed.Name = "numRandomSeed";
			numRandomSeed.NumberFieldAlign = BRASATEC.Desktop.WinForms.Data.Core.NumberSetting.NumberFieldAlignment.Right;
			numRandomSeed.NumberFieldWidth = 75;
			numRandomSeed.OutOfRangeText = "This value must be between {0} and {1}.";
			numRandomSeed.Size = new System.Drawing.Size(388, 20);
			numRandomSeed.TabIndex = 1;
			numRandomSeed.Text = "Starting seed (0 = use random)";
			numRandomSeed.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			numRandomSeed.TextColor = System.Drawing.SystemColors.ControlText;
			numRandomSeed.Value = 0D;
			// 
			// HBSettingsView
			// 
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			AutoScroll = true;
			AutoSize = true;
			Controls.Add(groupIterations);
			Controls.Add(groupCovMatrix);
			Controls.Add(groupAlpha);
			Controls.Add(groupOther);
			Margin = new System.Windows.Forms.Padding(0);
			Name = "HBSettingsView";
			Size = new System.Drawing.Size(500, 827);
			groupIterations.ResumeLayout(false);
			panelIterations.ResumeLayout(false);
			groupCovMatrix.ResumeLayout(false);
			panelCovMatrix.ResumeLayout(false);
			groupAlpha.ResumeLayout(false);
			groupOther.ResumeLayout(false);
			panelOther.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion
	}
}
