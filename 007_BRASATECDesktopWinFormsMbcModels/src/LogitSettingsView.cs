using System;
using System.ComponentModel;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Models;

namespace BRASATEC.Desktop.WinForms.Mbc.Models
{
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    public partial class LogitSettingsView : UserControl
    {
		/// <summary>
		/// Set only by Initialize; every handler and RestoreDefaultSettings read it, so Initialize
		/// must run first.
		/// </summary>
		private ILogitProjectSettings Settings { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether [general settings collapsed].
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [general settings collapsed]; otherwise, <c>false</c>.
		/// </value>
		[DefaultValue(false)]
		public bool GeneralSettingsCollapsed
		{
			get { return this.groupGeneral.Closed; }
			set { this.groupGeneral.Closed = value; }
		}

		/// <summary>
		/// Gets the width of the scroll bar.
		/// </summary>
		/// <value>The width of the scroll bar.</value>
		private int ScrollBarWidth
		{
			get
			{
				// Returns 0 when no vertical scroll bar is shown, so centring ignores a hidden
				// bar.
				if (this.VerticalScroll.Visible)
				{
					return SystemInformation.VerticalScrollBarWidth;
				}

				return 0;
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="LogitSettingsView"/> class.
		/// </summary>
		public LogitSettingsView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the specified logit settings.
		/// </summary>
		/// <param name="ISettings">The logit settings.</param>
		public void Initialize(ILogitProjectSettings ISettings)
		{
			this.Settings = ISettings;
			
			// Each value is loaded before its ValueChanged handler is attached, so filling the
			// controls does not write back into Settings. The checkbox handler is wired in the
			// designer, so setting Checked at the end can echo the same value back.
			this.numStepValue.Value = this.Settings.StepValue;
			this.numStepValue.Default = this.Settings.StepValueDefaults.Value;
			// Default, Min and Max come from Settings and replace the designer's values, such as
			// the step size range 0 to 1.
			this.numStepValue.Min = this.Settings.StepValueDefaults.Min;
			this.numStepValue.Max = this.Settings.StepValueDefaults.Max;
			this.numStepValue.ValueChanged += new EventHandler(numStepValue_ValueChanged);
			this.numMaxIterations.Value = this.Settings.MaxIterations;
			this.numMaxIterations.Default = this.Settings.MaxIterationsDefaults.Value;
			this.numMaxIterations.Min = this.Settings.MaxIterationsDefaults.Min;
			this.numMaxIterations.Max = this.Settings.MaxIterationsDefaults.Max;
			this.numMaxIterations.ValueChanged += new EventHandler(numMaxIterations_ValueChanged);
			this.numConvergence.Value = this.Settings.ConvergenceLimit;
			this.numConvergence.Default = this.Settings.ConvergenceLimitDefaults.Value;
			this.numConvergence.Min = this.Settings.ConvergenceLimitDefaults.Min;
			this.numConvergence.Max = this.Settings.ConvergenceLimitDefaults.Max;
			this.numConvergence.ValueChanged += new EventHandler(numConvergence_ValueChanged);
			this.ckUseRespondentWeights.Checked = this.Settings.UseRespondentWeights;
		}

		/// <summary>
		/// Restores the default settings.
		/// </summary>
		/// <param name="bWarn">if set to <c>true</c> [b warn].</param>
		public void RestoreDefaultSettings(bool bWarn)
		{
			// With bWarn false the defaults are restored silently. Answering No leaves every
			// control unchanged.
			if (bWarn && MessageBox.Show("This will restore the default settings.  Do you want to continue?", "Restore Defaults", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}

			this.numStepValue.Value = this.numStepValue.Default;
			this.numMaxIterations.Value = this.numMaxIterations.Default;
			this.numConvergence.Value = this.numConvergence.Default;
			// The weights default is read from Settings, not from a control, so it needs
			// Initialize to have run.
			this.ckUseRespondentWeights.Checked = this.Settings.UseRespondentWeightsDefault;
		}

		/// <summary>
		/// Handles the SizeChanged event of the GroupGeneral control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void groupGeneral_SizeChanged(object sender, EventArgs e)
		{
			// Centres the panel in the group. Example: group 500, panel 400, no scroll bar gives
			// Left 50; with a 17-pixel bar it gives (500-400+17)/2 = 58. A group narrower than the
			// panel is clamped to 0.
			this.panelGeneral.Left = Math.Max((this.groupGeneral.Width - this.panelGeneral.Width + this.ScrollBarWidth) / 2, 0);
		}


		/// <summary>
		/// Handles the ValueChanged event of the NumStepValue control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void numStepValue_ValueChanged(object sender, EventArgs e)
		{
            this.Settings.StepValue = this.numStepValue.Value;
		}


		/// <summary>
		/// Handles the ValueChanged event of the NumMaxIterations control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void numMaxIterations_ValueChanged(object sender, EventArgs e)
		{
            // Convert.ToInt32 rounds halves to even, so 2.5 becomes 2.
            this.Settings.MaxIterations = Convert.ToInt32(this.numMaxIterations.Value);
		}


		/// <summary>
		/// Handles the ValueChanged event of the NumConvergenceLimit control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		private void numConvergence_ValueChanged(object sender, EventArgs e)
		{
            this.Settings.ConvergenceLimit = this.numConvergence.Value;
		}

        private void ckUseRespondentWeights_CheckedChanged(object sender, EventArgs e)
        {
            this.Settings.UseRespondentWeights = this.ckUseRespondentWeights.Checked;
        }
    }
}
