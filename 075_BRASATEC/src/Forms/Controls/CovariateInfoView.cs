/*
 * Shows the covariates of an alpha matrix info in a four-column grid and sends each cell edit back
 * through SetCovariate, keyed by row index. RefreshDisplay rebuilds the rows from GetCovariates.
 * While it does so it sets a loading flag, so the CellValueChanged events raised by adding rows
 * are not written back. Assigning AlphaMatrixInfo also triggers a rebuild.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using BRASATEC.Data.HierarchicalBayes;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// Lists the covariates of an alpha matrix, one row each: whether it is used, its label, its
    /// type and, for a categorical one, its number of categories. Edits go straight to the alpha
    /// matrix info; the refresh link asks the host, through RefreshCovariates, to read the
    /// covariates again, after which it calls RefreshDisplay.
    /// </summary>
    public class CovariateInfoView : UserControl
    {
        private readonly System.Windows.Forms.DataGridView gridCovariates = new System.Windows.Forms.DataGridView();
        private readonly DataGridViewCheckBoxColumn colInclude = new DataGridViewCheckBoxColumn();
        private readonly DataGridViewTextBoxColumn colLabel = new DataGridViewTextBoxColumn();
        private readonly DataGridViewComboBoxColumn colType = new DataGridViewComboBoxColumn();
        private readonly DataGridViewTextBoxColumn colCategories = new DataGridViewTextBoxColumn();
        private readonly LinkLabel linkRefresh = new LinkLabel();
        private IAlphaMatrixInfo IAlphaMatrix;
        private bool bReadOnly;
        private bool bLoading;

        public event EventHandler RefreshCovariates;

        public CovariateInfoView()
        {
            colInclude.HeaderText = "Include";
            colInclude.Width = 60;
            colLabel.HeaderText = "Covariate";
            colLabel.ReadOnly = true;
            colLabel.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colType.HeaderText = "Type";
            colType.ValueType = typeof(CovariateTypes);
            // Binding the column to the enum's values, with ValueType set to the enum, makes each
            // Type cell hold a CovariateTypes value, which the cast in CovariateEdited relies on.
            colType.DataSource = Enum.GetValues(typeof(CovariateTypes));
            colType.Width = 100;
            colCategories.HeaderText = "Categories";
            colCategories.ValueType = typeof(int);
            colCategories.Width = 80;

            gridCovariates.Dock = DockStyle.Fill;
            gridCovariates.AllowUserToAddRows = false;
            gridCovariates.AllowUserToDeleteRows = false;
            gridCovariates.RowHeadersVisible = false;
            gridCovariates.Columns.AddRange(colInclude, colLabel, colType, colCategories);
            gridCovariates.CurrentCellDirtyStateChanged += (s, e) =>
            {
                // A check box toggle stays uncommitted until the cell is left. Committing on the
                // dirty-state change makes CellValueChanged fire at once for Include, while other
                // columns commit when their edit ends.
                if (gridCovariates.CurrentCell is DataGridViewCheckBoxCell) gridCovariates.CommitEdit(DataGridViewDataErrorContexts.Commit);
            };
            gridCovariates.CellValueChanged += (s, e) => CovariateEdited(e.RowIndex);
            // Handling DataError with ThrowException false keeps a bad entry, such as text typed
            // into Categories, from raising an exception.
            gridCovariates.DataError += (s, e) => e.ThrowException = false;

            linkRefresh.Text = "Read the covariates again";
            linkRefresh.Dock = DockStyle.Bottom;
            linkRefresh.Height = 20;
            linkRefresh.LinkClicked += (s, e) =>
            {
                if (RefreshCovariates != null) RefreshCovariates(this, EventArgs.Empty);
            };

            Controls.Add(gridCovariates);
            Controls.Add(linkRefresh);
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return bReadOnly; }
            set
            {
                bReadOnly = value;
                gridCovariates.ReadOnly = value;
                // Label stays read-only whichever way ReadOnly is set. Only the grid-wide flag
                // follows the value.
                colLabel.ReadOnly = true;
                // The refresh link is hidden in read-only mode, so no RefreshCovariates can be
                // raised from it.
                linkRefresh.Visible = !value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IAlphaMatrixInfo AlphaMatrixInfo
        {
            get { return IAlphaMatrix; }
            set
            {
                IAlphaMatrix = value;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Shows the covariates as the alpha matrix info holds them now.
        /// </summary>
        public void RefreshDisplay()
        {
            bLoading = true;
            gridCovariates.Rows.Clear();
            if (IAlphaMatrix != null)
            {
                // A null covariate list is treated as empty, which leaves the grid blank.
                foreach (CovariateVariableInfo covariate in IAlphaMatrix.GetCovariates() ?? Enumerable.Empty<CovariateVariableInfo>())
                {
                    // Rows follow GetCovariates order, and users can neither add nor delete rows.
                    // So a row index is the covariate index that SetCovariate later receives.
                    int iRow = gridCovariates.Rows.Add(covariate.Include, covariate.Label, covariate.Type, covariate.NumCategories);
                    // Categories is editable only for a categorical covariate in an editable view.
                    gridCovariates[colCategories.Index, iRow].ReadOnly = bReadOnly || covariate.Type != CovariateTypes.Categorical;
                }
            }
            bLoading = false;
        }

        private void CovariateEdited(int iRow)
        {
            // Events raised during RefreshDisplay, with a negative row index, or with no info set
            // are ignored.
            if (bLoading || iRow < 0 || IAlphaMatrix == null) return;
            DataGridViewRow row = gridCovariates.Rows[iRow];
            bool bInclude = Convert.ToBoolean(row.Cells[colInclude.Index].Value);
            string strLabel = Convert.ToString(row.Cells[colLabel.Index].Value);
            CovariateTypes enumType = (CovariateTypes)row.Cells[colType.Index].Value;
            // A null cell value converts to 0.
            int iNumCategories = Convert.ToInt32(row.Cells[colCategories.Index].Value);
            // Recomputing the lock here means that switching a row to Continuous locks its
            // Categories cell, and switching it back unlocks it, without a full refresh.
            row.Cells[colCategories.Index].ReadOnly = bReadOnly || enumType != CovariateTypes.Categorical;
            // Every edit, whatever its column, sends the whole row's values.
            IAlphaMatrix.SetCovariate(iRow, bInclude, strLabel, enumType, iNumCategories);
        }
    }
}
