using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.Legacy.Demographics;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    /// <summary>
    /// Asks for what the Excel simulator is built from: the utility run of each dependent variable
    /// (written into the scenario) and the demographic variables to segment by. Create hands the
    /// chosen demographic indices (0-based, in the order of the demographic labels) to the export
    /// and closes the form when it is done.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public partial class ExcelExportForm : Form
    {
        public ExcelExportForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised by the Create button with the chosen segmentation variables.
        /// </summary>
        public event Func<IEnumerable<int>, Task> Create;

        public void Initialize(MBCScenario scenario, IVariableInfo varinfo, IUtilityManager utilmgr, IDemographicData demographics)
        {
            viewUtilitySelection.Initialize(varinfo, utilmgr, scenario);
            lstSegmentation.Items.Clear();
            if (demographics != null && demographics.IsDemographicDataAvailable)
            {
                foreach (string label in demographics.DemographicLabels)
                {
                    lstSegmentation.Items.Add(label);
                }
            }
        }

        private async void btCreate_Click(object sender, EventArgs e)
        {
            var segmentationvariables = lstSegmentation.CheckedIndices.Cast<int>().ToArray();
            btCreate.Enabled = false;
            try
            {
                if (Create != null)
                {
                    await Create(segmentationvariables);
                }
            }
            finally
            {
                btCreate.Enabled = true;
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
