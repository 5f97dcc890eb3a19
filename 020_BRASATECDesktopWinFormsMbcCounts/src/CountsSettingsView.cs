/*
 * Lets the user choose one of three counts report types and edit their settings. Each number field
 * writes straight back to the shared settings object as it changes, so Initialize must assign
 * Settings before the user edits any field. The dependent-variable grid is kept in step with
 * lstDVLookup, which maps each grid row to a variable index. Initialize and the variable-change
 * handlers rebuild both together and keep earlier check marks. Panel heights follow the radio
 * panels as they grow or shrink.
 */
namespace BRASATEC.Desktop.WinForms.Mbc.Counts
{
    using Analysis.Mbc.Counts;
    using Data.Core;
    using Desktop.Data.Mbc.Counts;
    using Desktop.Data.Mbc.Core;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;
    using Core;

    [ExcludeFromCodeCoverage]
    public partial class CountsSettingsView : UserControl
    {
        /// <summary>
        /// Row i of gridDependentVariables shows variable lstDVLookup[i]. The list is empty until
        /// the first Initialize, and every rebuild sets the grid's row count to its length.
        /// </summary>
        private List<int> lstDVLookup = new List<int>();

        private ICountsSettings Settings { get; set; }
        private IVariableInfo VariableInfo { get; set; }

        public CountsReportType ReportType
        {
            get
            {
                // The panels are tested in a fixed order, so one-way frequencies wins if more than
                // one reports Checked. With none checked this throws.
                if (rdOneWayFreq.Checked)
                    return CountsReportType.OneWayFrequencies;
                else if (rdDVEffect.Checked)
                    return CountsReportType.EffectsIVonDV;
                else if (rdMostFreqCombo.Checked)
                    return CountsReportType.MostFreqCombo;
                else
                    throw new Exception("There was no report type selected.");
            }
        }

        public IEnumerable<int> SelectedDependentVariables
        {
            // Turns checked row indexes into variable indexes. For example, rows 0 and 2 with
            // lstDVLookup [4, 7, 9] give 4 and 9.
            get { return CheckedRows.Select(r => lstDVLookup[r]); }
        }

        private IEnumerable<int> CheckedRows
        {
            get
            {
                var vals = new List<int>();
                // A row counts as checked only when its first cell holds a true bool. Null and
                // DBNull values count as unchecked.
                for (int i = 0; i < gridDependentVariables.RowCount; i++)
                    if (!(gridDependentVariables[0, i].Value is DBNull) && gridDependentVariables[0, i].Value != null && (bool)gridDependentVariables[0, i].Value)
                        vals.Add(i);
                return vals;
            }
        }

        public CountsSettingsView()
        {
            InitializeComponent();

            var chkHeaderCell = new DataGridViewCheckBoxHeaderCell();
            chkHeaderCell.OnCheckBoxClicked += new DataGridViewCheckBoxHeaderCellClickedHandler(chkHeader_OnCheckBoxClicked);
            // Commits checkbox edits as soon as they are made, so CheckedRows sees the new value
            // at once instead of waiting for the cell to lose focus.
            gridDependentVariables.CurrentCellDirtyStateChanged += (o, e) =>
                            {
                                if (gridDependentVariables.CurrentCellAddress.X == 0) // first column checkbox
                                    gridDependentVariables.CommitEdit(DataGridViewDataErrorContexts.Commit);
                            };
            // The custom header cell's checkbox sets every row at once through
            // chkHeader_OnCheckBoxClicked.
            gridDependentVariables.Columns[0].HeaderCell = chkHeaderCell;
        }

        public void Initialize(ICountsSettings settings, IVariableInfo varinfo)
        {
            Settings = settings;
            VariableInfo = varinfo;

            VariableInfo.VariableTypeChanged += VariableTypeChanged;
            VariableInfo.VariableLabelChanged += VariableChanged;

            // On the first call there are no rows yet, so every dependent variable starts checked.
            // On later calls, earlier checks are saved by variable index before the rebuild, so a
            // variable keeps its check even if its row moves.
            bool fCheckAll = (lstDVLookup.Count == 0);

            // Save previously selected dependent variables
            var lstCheckedVariables = new List<int>();
            if (!fCheckAll)
                lstCheckedVariables.AddRange(CheckedRows.Select(r => lstDVLookup[r]));

            lstDVLookup.Clear();

            lstDVLookup.AddRange(VariableInfo.DependentVariables);
            gridDependentVariables.RowCount = lstDVLookup.Count;

            for (int i = 0; i < lstDVLookup.Count; i++)
            {
                gridDependentVariables[0, i].Value = fCheckAll || lstCheckedVariables.Contains(lstDVLookup[i]);
                gridDependentVariables[1, i].Value = VariableInfo.GetVariableLabel(lstDVLookup[i]);
            }

            // Each field takes the current setting, then its default and range. Assigning Value
            // may raise ValueChanged, which writes the value back to Settings.
            numRelationshipPValue.Value = Settings.RelationshipPThreshold;
            numRelationshipPValue.Default = (double)Settings.RelationshipPThresholdDefaults.Value;
            numRelationshipPValue.Min = (double)Settings.RelationshipPThresholdDefaults.Min;
            numRelationshipPValue.Max = (double)Settings.RelationshipPThresholdDefaults.Max;

            numNonlinearityPValue.Value = Settings.NonLinearityPThreshold;
            numNonlinearityPValue.Default = (double)Settings.NonLinearityPThresholdDefaults.Value;
            numNonlinearityPValue.Min = (double)Settings.NonLinearityPThresholdDefaults.Min;
            numNonlinearityPValue.Max = (double)Settings.NonLinearityPThresholdDefaults.Max;

            // The integer setting goes to the field as a double and comes back as an int in
            // numTopNResults_ValueChanged.
            numTopNResults.Value = (double)Settings.TopCombinationsToDisplay;
            numTopNResults.Default = Convert.ToDouble(Settings.TopCombinationsToDisplayDefaults.Value);
            numTopNResults.Min = Convert.ToDouble(Settings.TopCombinationsToDisplayDefaults.Min);
            numTopNResults.Max = Convert.ToDouble(Settings.TopCombinationsToDisplayDefaults.Max);

            // rdOneWayFreq is checked last, and ReportType tests it first.
            rdMostFreqCombo.Checked = true;
            rdDVEffect.Checked = true;
            rdOneWayFreq.Checked = true;
        }

        #region Event Handlers


        private void chkHeader_OnCheckBoxClicked(bool state)
        {
            // An empty grid needs nothing. Otherwise each row's checkbox takes the header state,
            // with the edit bracketed by BeginEdit and EndEdit.
            if (gridDependentVariables.RowCount == 0) return;
            gridDependentVariables.BeginEdit(true);
            for (int i = 0; i < gridDependentVariables.RowCount; i++)
            {
                if (gridDependentVariables[0, i].Selected)
                    gridDependentVariables[0, i].Selected = false;
                gridDependentVariables[0, i].Value = state;
            }
            gridDependentVariables.EndEdit();
        }

        private void VariableTypeChanged(int iVariable, MbcVariableType enumType)
        {
            // A type change runs the same rebuild as a label change.
            VariableChanged(this, EventArgs.Empty);
        }

        private void VariableChanged(object sender, EventArgs e)
        {
            // The old lookup marks variables already shown; vals is empty on the first run, so
            // every row starts checked.
            var vals = lstDVLookup.ToList();
            var lstChecked = new List<int>();
            if (lstDVLookup.Count != 0)
                lstChecked.AddRange(CheckedRows.Select(r => lstDVLookup[r]));

            lstDVLookup.Clear();

            lstDVLookup.AddRange(VariableInfo.DependentVariables);
            gridDependentVariables.RowCount = lstDVLookup.Count;

            for (int i = 0; i < lstDVLookup.Count; i++)
            {
                // New variables start checked, and existing ones keep their state. For example,
                // old [1, 3] with only 3 checked and new [1, 3, 5] gives 1 unchecked, 3 checked, 5
                // checked.
                gridDependentVariables[0, i].Value = !vals.Contains(lstDVLookup[i]) || lstChecked.Contains(lstDVLookup[i]);
                gridDependentVariables[1, i].Value = VariableInfo.GetVariableLabel(lstDVLookup[i]);
            }
        }

        private void numRelationshipPValue_ValueChanged(object sender, EventArgs e)
        {
            Settings.RelationshipPThreshold = numRelationshipPValue.Value;
        }

        private void numNonlinearityPValue_ValueChanged(object sender, EventArgs e)
        {
            Settings.NonLinearityPThreshold = numNonlinearityPValue.Value;
        }

        private void numTopNResults_ValueChanged(object sender, EventArgs e)
        {
            // Convert.ToInt32 rounds to the nearest integer, though the field disallows decimals.
            Settings.TopCombinationsToDisplay = Convert.ToInt32(numTopNResults.Value);
        }

        #endregion Event Handlers

        private void rdDVEffect_HeightChanged(object sender, int iNumPixels)
        {
            // The outer panel resizes by the same amount. The combinations panel stays 6 pixels
            // below the effects panel, so if the effects panel now ends at 494, combinations moves
            // to 500.
            panelReports.Height += iNumPixels;

            // move most frequent combinations down
            rdMostFreqCombo.Top = rdDVEffect.Bottom + 6;
        }

        private void rdMostFreqCombo_HeightChanged(object sender, int iNumPixels)
        {
            // The combinations panel is the lowest, so only the outer panel needs resizing.
            panelReports.Height += iNumPixels;
        }
    }
}
