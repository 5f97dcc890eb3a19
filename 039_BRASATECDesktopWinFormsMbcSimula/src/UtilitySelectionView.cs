/*
 * Lets the user pick, for each dependent variable, which archived utility run predicts it in a
 * scenario, and stores each pick in the scenario's settings. Initialize must be called after
 * construction. It reads the archive list into run records, builds one grid row per dependent
 * variable with a combo list of that variable's runs, then selects each row's saved pick. Editing
 * a combo cell writes the pick back through the scenario settings, where the sentinel entry is
 * stored as an empty string. A context-menu command sets every row to its newest run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Desktop.Data.Mbc.Utilities;
using BRASATEC.Desktop.WinForms.Core;


namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
    public partial class UtilitySelectionView : UserControl
    {
        private MBCScenario Scenario { get; set; }
        private IVariableInfo VariableInfo;
        private IUtilityManager UtilityManager;
        /// <summary>
        /// Dependent variables in grid row order: grid row i maps to element i, and the change
        /// handler relies on this to find the variable index.
        /// </summary>
        private List<IndexedListBoxItem> lstDependentVariables = new List<IndexedListBoxItem>();
        private List<UtilRunInfo> lstRuns = new List<UtilRunInfo>();

        /// <summary>
        /// Sentinel shown as the first combo item in every row; it corresponds to an empty utility
        /// set in the settings.
        /// </summary>
        private const string strDoNotSimulate = "<do not simulate this variable>";

        public UtilitySelectionView()
        {
            InitializeComponent();
        }

        public void Initialize(IVariableInfo varinfo, IUtilityManager utilmgr, MBCScenario scenario)
        {
            VariableInfo = varinfo;
            UtilityManager = utilmgr;
            Scenario = scenario;
            LoadRuns();
            LoadVariables();
            // Keeps the missing-utilities message to at most one showing, however many rows are
            // affected.
            bool bMessageDisplayed = false;

            for (int i = 0; i < lstDependentVariables.Count; i++)
            {
                var strUtilSet = Scenario.Settings.GetUtilitySet(lstDependentVariables[i].Index);
                if (!String.IsNullOrEmpty(strUtilSet))
                {
                    // A saved label that is not among the loaded runs counts as missing and is
                    // reset.
                    if (lstRuns.Where(run => run.Label == strUtilSet).Count() == 0)
                    {
                        if (!bMessageDisplayed)
                        {
                            MessageBox.Show(string.Format("One or more utility sets previously specified to predict dependent variables no longer exist.  The affected dependent variables will be reset to '{0}'.", strDoNotSimulate), "Missing utilities", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            bMessageDisplayed = true;
                        }

                        strUtilSet = String.Empty;
                    }
                }

                if (!String.IsNullOrEmpty(strUtilSet))
                {
                    // Scenario is already assigned, so setting the cell value raises
                    // CellValueChanged, which writes the value back. A reset label is therefore
                    // cleared in the settings too.
                    gridUtilSelection[1, i].Value = strUtilSet;
                }
                else
                {
                    gridUtilSelection[1, i].Value = strDoNotSimulate;
                }
            }
        }

        private void LoadVariables()
        {
            int[] DependentVarIndexes = VariableInfo.DependentVariables.ToArray();
            lstDependentVariables = DependentVarIndexes.Select(v => new IndexedListBoxItem() { Label = VariableInfo.GetVariableLabel(v), Index = v }).ToList();

            gridUtilSelection.RowCount = lstDependentVariables.Count;
            for (int i = 0; i < lstDependentVariables.Count; i++)
            {
                gridUtilSelection[0, i].Value = lstDependentVariables[i].Label;
                var cellUtilSelect = (DataGridViewComboBoxCell)gridUtilSelection.Rows[i].Cells[1];
                var itemsList = new List<string>();
                itemsList.Add(strDoNotSimulate);
                // Offers only runs built for this row's variable, newest first, so item 1 is
                // always the most recent run.
                itemsList.AddRange(lstRuns.Where(run => run.DependentVariable == lstDependentVariables[i].Index).OrderByDescending(run => run.GenerationTime).Select(run => run.Label));
                cellUtilSelect.Items.AddRange(itemsList.ToArray());
            }
        }

        private void LoadRuns()
        {
            // load all run names
            lstRuns.Clear();
            foreach (string label in UtilityManager.ArchiveList)
            {
                // An archive whose info cannot be read is skipped silently and is never offered as
                // a choice.
                try
                {
                    UtilityArchiveInfo arch = UtilityManager.GetArchiveInfo(label);
                    lstRuns.Add(new UtilRunInfo()
                    {
                        Label = label,
                        DependentVariable = arch.DependentVariable,
                        GenerationTime = arch.Created,
                    });
                }
                catch (Exception)
                {
                }
            }
        }

        private class UtilRunInfo
        {
            public string Label { get; set; }
            public int DependentVariable { get; set; }
            public DateTime GenerationTime { get; set; }
        }

        private void gridUtilSelection_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Ignores header events and the read-only label column.
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                if (Scenario != null)
                {
                    string strValue = (string)gridUtilSelection[1, e.RowIndex].Value;
                    if (strValue == strDoNotSimulate)
                        strValue = String.Empty;

                    Scenario.Settings.SetUtilitySet(lstDependentVariables[e.RowIndex].Index, strValue);
                }
            }
        }

        /// <summary>
        /// Having a handler, even an empty one, suppresses the grid's default error dialog, for
        /// example when a value is absent from a combo list.
        /// </summary>
        private void gridUtilSelection_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
        }

        private void menuItemSelectMostRecent_Click(object sender, EventArgs e)
        {
            for (int rowIndex = 0; rowIndex < gridUtilSelection.RowCount; rowIndex++)
            {
                var cell = (DataGridViewComboBoxCell)gridUtilSelection.Rows[rowIndex].Cells[1];
                // Rows whose list holds only the sentinel have no run and are left unchanged.
                if (cell.Items.Count > 1)
                    gridUtilSelection[1, rowIndex].Value = cell.Items[1];
            }
        }
    }
}
