/*
 * Shows the project's scenarios as rows of a check box and a read-only label, with a toolbar to
 * add, duplicate, edit and remove them. Initialize stores the scenario manager and fills the grid.
 * Each action raises its event so the host makes the change, then reloads the grid from the
 * manager and raises ScenarioListChanged. Initialize must run before any action, because every
 * reload reads the manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Desktop.Data.Mbc.Project;
using BRASATEC.Desktop.WinForms.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
    public partial class ScenarioListView : UserControl
    {
        public event EventHandler ScenarioChecked;
        public event CreateScenarioHandler AddScenario;
        public event ChangeScenarioHandler DuplicateScenario;
        public event ChangeScenarioHandler EditScenario;
        public event RemoveScenarioHandler RemoveScenario;
        public event EventHandler ScenarioListChanged;

        /// <summary>
        /// Set by Initialize and read on every reload; it is null until then.
        /// </summary>
        private IScenarioManager ScenarioManager { get; set; }

        public int NumScenarios
        {
            get { return gridScenarios.RowCount; }
        }

        /// <summary>
        /// A lone row counts as checked whatever its box holds. Otherwise a row counts only when
        /// its check cell holds true; null or DBNull, as in rows never touched, count as unchecked.
        /// </summary>
        public IEnumerable<string> CheckedScenarios
        {
            get
            {
                var scenarios = new List<string>();
                if (gridScenarios.RowCount == 1)
                {
                    scenarios.Add((string)gridScenarios[1, 0].Value);
                }
                else
                {
                    for (int row = 0; row < gridScenarios.RowCount; row++)
                    {
                        if (!(gridScenarios[0, row].Value is DBNull) && gridScenarios[0, row].Value != null && (bool)gridScenarios[0, row].Value)
                        {
                            scenarios.Add((string)gridScenarios[1, row].Value);
                        }
                    }
                }
                return scenarios;
            }
        }

        /// <summary>
        /// Hidden from the designer and never serialized; its three items carry Insert merge
        /// actions at indexes 0, 1 and 2.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ToolStrip ToolBar
        {
            get { return toolStripScenarioTasks; }
        }

        public ScenarioListView()
        {
            InitializeComponent();
            // Swaps in a check-box header cell so that one click sets every row's box.
            var checkHeader = new DataGridViewCheckBoxHeaderCell();
            checkHeader.OnCheckBoxClicked += new DataGridViewCheckBoxHeaderCellClickedHandler(chkHeader_OnCheckBoxClicked);
            gridScenarios.Columns[0].HeaderCell = checkHeader;
        }

        public void Initialize(IScenarioManager scenariomgr)
        {
            ScenarioManager = scenariomgr;
            LoadScenarios();
        }

        /// <summary>
        /// Check marks survive a rebuild by label, so the checked labels are read before RowCount
        /// changes. Labels are sorted only when the label header shows a sort glyph. The manager's
        /// ScenarioCount and ScenarioLabels must agree, because row i takes labels[i]. With one row
        /// that row reads as checked, so after an add the old scenario returns ticked.
        /// </summary>
        private void LoadScenarios()
        {
            List<string> checkedScenarios = CheckedScenarios.ToList();
            List<string> labels = ScenarioManager.ScenarioLabels.ToList();
            switch (colLabel.HeaderCell.SortGlyphDirection)
            {
                case SortOrder.Ascending:
                    labels.Sort();
                    break;
                case SortOrder.Descending:
                    labels.Sort();
                    labels.Reverse();
                    break;
                case SortOrder.None:
                    break;
            }

            gridScenarios.RowCount = ScenarioManager.ScenarioCount;
            for (int i = 0; i < gridScenarios.RowCount; i++)
            {
                gridScenarios[1, i].Value = labels[i];
                gridScenarios[0, i].Value = checkedScenarios.Contains(labels[i]);
            }

            // Edit and duplicate need exactly one selected row; remove needs at least one.
            tsbtEditScenario.Enabled = gridScenarios.SelectedRows.Count == 1;
            tsbtRemoveScenarios.Enabled = gridScenarios.SelectedRows.Count > 0;
            menuItemAddDuplicate.Enabled = gridScenarios.SelectedRows.Count == 1;
        }

        private void gridScenarios_SelectionChanged(object sender, EventArgs e)
        {
            tsbtEditScenario.Enabled = gridScenarios.SelectedRows.Count == 1;
            tsbtRemoveScenarios.Enabled = gridScenarios.SelectedRows.Count > 0;
            menuItemAddDuplicate.Enabled = gridScenarios.SelectedRows.Count == 1;
        }

        /// <summary>
        /// Fires for any cell change, including reloads, and passes the grid as sender.
        /// </summary>
        private void gridScenarios_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            ScenarioChecked?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Sets every row's box to the header's state in a single edit and returns at once on an
        /// empty grid.
        /// </summary>
        private void chkHeader_OnCheckBoxClicked(bool state)
        {
            if (gridScenarios.RowCount == 0)
            {
                return;
            }

            gridScenarios.BeginEdit(true);
            for (int row = 0; row < gridScenarios.RowCount; row++)
            {
                if (gridScenarios[0, row].Selected)
                {
                    gridScenarios[0, row].Selected = false;
                }
                gridScenarios[0, row].Value = state;
            }
            gridScenarios.EndEdit();
        }

        /// <summary>
        /// The reload happens only when a handler is attached and after it returns.
        /// </summary>
        private void btAddScenario_ButtonClick(object sender, EventArgs e)
        {
            if (AddScenario != null)
            {
                AddScenario();
                LoadScenarios();
                ScenarioListChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void tsbtEditScenario_Click(object sender, EventArgs e)
        {
            EditScenarioRequest(gridScenarios.SelectedRows[0].Index);
        }

        /// <summary>
        /// Sends the labels of every selected row in one array.
        /// </summary>
        private void tsbtRemoveScenarios_Click(object sender, EventArgs e)
        {
            if (RemoveScenario != null)
            {
                var labels = new List<string>();
                foreach (DataGridViewRow row in gridScenarios.SelectedRows)
                {
                    labels.Add((string)row.Cells[1].Value);
                }
                RemoveScenario(labels.ToArray());
                LoadScenarios();
                ScenarioListChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void menuItemAddDuplicate_Click(object sender, EventArgs e)
        {
            if (gridScenarios.SelectedRows.Count == 1 && DuplicateScenario != null)
            {
                int row = gridScenarios.SelectedRows[0].Index;
                string label = (string)gridScenarios[1, row].Value;
                DuplicateScenario(label);
                LoadScenarios();
                ScenarioListChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A header double-click gives row -1, which EditScenarioRequest ignores.
        /// </summary>
        private void gridScenarios_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            EditScenarioRequest(e.RowIndex);
        }

        /// <summary>
        /// Commits a check-box click at once, so ScenarioChecked fires on the click rather than
        /// when the cell loses focus.
        /// </summary>
        private void gridScenarios_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (gridScenarios.CurrentCellAddress.X == 0)
            {
                gridScenarios.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Saves the check state and label before the handler runs, because LoadScenarios rebuilds
        /// the rows. Afterwards it reselects the row at the same index and writes the saved state
        /// back to that index.
        /// </summary>
        private void EditScenarioRequest(int row)
        {
            if (row >= 0 && EditScenario != null)
            {
                bool isChecked = !(gridScenarios[0, row].Value is DBNull) && gridScenarios[0, row].Value != null && (bool)gridScenarios[0, row].Value;
                string label = (string)gridScenarios[1, row].Value;
                EditScenario(label);
                LoadScenarios();
                gridScenarios.ClearSelection();
                gridScenarios.Rows[row].Selected = true;
                gridScenarios[0, row].Value = isChecked;
                ScenarioListChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
