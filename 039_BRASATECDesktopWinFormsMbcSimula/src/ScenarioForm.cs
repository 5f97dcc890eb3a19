/*
 * Dialog that hosts a ScenarioView for editing one scenario and closes with OK only after the
 * view's checks allow saving. Initialize must be called first and passes every dependency straight
 * to the view. The help event is forwarded, so its subscribers attach to the view itself.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Application.Abstractions;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Project;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;
using BRASATEC.Desktop.WinForms.Application;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
    public partial class ScenarioForm : Form
    {
        public ScenarioForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are attached to the view's own event, and the form keeps no list of them.
        /// </summary>
        public event HelpEventHandler SensitivityHelpRequested
        {
            add
            {
                viewScenario.SensitivityHelpRequested += value;
            }
            remove
            {
                viewScenario.SensitivityHelpRequested -= value;
            }
        }

        public void Initialize(bool bNew, MBCScenario scenario, IScenarioManager scenariomgr, IVariableInfo varinfo, INettedVariableInfo netinfo, IDemographicData demographics, IUtilityManager utilmgr, IWinFormsApplicationSettings appsettings)
        {
            this.viewScenario.Initialize(bNew, scenario, scenariomgr, varinfo, netinfo, demographics, utilmgr, appsettings);
        }

        private void btSave_Click(object sender, EventArgs e)
        {
            // Any result of type Error blocks saving and lists every message. Results with no
            // errors let the user choose to save anyway.
            var results = this.viewScenario.Check();
            if (results.Count > 0)
            {
                if (results.Where(r => r.Type == ErrorQueryResultType.Error).Count() > 0)
                {
                    MessageBox.Show("Please fix the following before saving:\n" + string.Join("\n", results.Select(r => r.Message)), "Scenario", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (MessageBox.Show("The following problems were found:\n" + string.Join("\n", results.Select(r => r.Message)) + "\n\nWould you like to continue?", "Scenario", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                {
                    return;
                }
            }
            // Only this path sets OK. The Cancel button closes the form with the Cancel result set
            // in the designer.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
