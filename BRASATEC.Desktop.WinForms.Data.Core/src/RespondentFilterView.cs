/*
 * A user control for editing respondent filters, each grid row holding a demographic variable, a
 * comparator and a numeric value, stored through IRespondentFilterInfo. Initialize must run first:
 * it keeps both sources, subscribes to demographic file changes and loads the grid. LoadFilterInfo
 * rebuilds the variable choices and every row from the store, and bLoading stops those cell writes
 * from flowing back. Each edit is committed at once, and CellValueChanged then writes the whole
 * row, updating an existing filter or appending one when the row lies past the stored count.
 * Removal deletes from the store, then reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Data.Demographics.Abstractions;
using BRASATEC.Desktop.Data.RespondentFilterInfo;
using BRASATEC.Desktop.WinForms.Core;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Data.Core
{
    public partial class RespondentFilterView : UserControl
    {
        private IDemographicVariableInfo Demographics;
        /// <summary>
        /// Labels in combo order; a stored variable number is a 1-based position in this list.
        /// </summary>
        private List<string> lstDemoLabels = new List<string>();

        private IRespondentFilterInfo RespondentFilterInfo;

        /// <summary>
        /// True only while LoadFilterInfo fills cells, so CellValueChanged skips them.
        /// </summary>
        private bool bLoading;


        public bool ReadOnly
        {
            get { return gridFilters.ReadOnly; }
            set { gridFilters.ReadOnly = value; }
        }

        public RespondentFilterView()
        {
            InitializeComponent();
            // Operator cells hold RespondentFilterComparator values, which CellValueChanged casts
            // back, so the column is set up with every value of that enum.
            DataGridViewComboBoxHelper<RespondentFilterComparator>.CreateHelpers(ref colOperator, EnumerationExtensions.GetValues<RespondentFilterComparator>());
        }

        public void Initialize(
            IDemographicVariableInfo demographics, 
            IRespondentFilterInfo respfilters)
        {
            this.Demographics = demographics;
            // Any change to the demographic file triggers a full reload of labels and rows.
            this.Demographics.DemographicFileChanged += new EventHandler(Demographics_DemographicFileChanged);
            this.RespondentFilterInfo = respfilters;

            LoadFilterInfo();
        }

        private void LoadFilterInfo()
        {
            bLoading = true;
            
            lstDemoLabels.Clear();
            // With no demographic data the list stays empty, so every stored variable fails the
            // range check below and its cell stays blank.
            if (Demographics.IsDemographicDataAvailable)
            {
                lstDemoLabels.AddRange(this.Demographics.DemographicLabels);
            }

            gridFilters.RowCount = 0;
            colVariable.Items.Clear();
            foreach (string s in lstDemoLabels)
            {
                colVariable.Items.Add(s);
            }
            int iCnt = RespondentFilterInfo.FilterCount;
            gridFilters.RowCount = iCnt;
            if (iCnt > 0)
            {
                for (int i = 0; i < iCnt; i++)
                {
                    int iVar = 0;
                    RespondentFilterComparator comp = RespondentFilterComparator.Equal;
                    double numVal = 0.0;
                    RespondentFilterInfo.GetRespondentFilter(i, ref iVar, ref comp, ref numVal);

                    // The stored number is 1-based; e.g. iVar 3 with labels Age, Gender, Income
                    // shows Income, while 0 or any number past the count leaves the cell empty.
                    if(iVar >= 1 && iVar <= lstDemoLabels.Count)
                        gridFilters[0, i].Value = lstDemoLabels[iVar - 1];
                    gridFilters[1, i].Value = comp;
                    // NaN marks a filter with no value, so the cell is left empty.
                    if (!double.IsNaN(numVal))
                        gridFilters[2, i].Value = numVal;
                }
            }
            else
            {
                // With no stored filters one blank row is shown; bLoading is still true, so it is
                // not written to the store here.
                tsbtAdd_Click(null, EventArgs.Empty);
            }
            bLoading = false;
        }


        void Demographics_DemographicFileChanged(object sender, EventArgs e)
        {
            LoadFilterInfo();
        }

        private void gridFilters_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            int iRow = e.RowIndex;
            // A RowIndex of -1 refers to the header row and is ignored.
            if (iRow == -1 || bLoading)
                return;

            int iVar = -1;
            // No variable gives -1; a label missing from the list gives IndexOf -1 + 1 = 0.
            if (gridFilters[0, iRow].Value != null && gridFilters[0, iRow].Value != DBNull.Value)
                iVar = lstDemoLabels.IndexOf((string)gridFilters[0, iRow].Value) + 1;
            
            RespondentFilterComparator comp = RespondentFilterComparator.Equal;
            if (gridFilters[1, iRow].Value != null && gridFilters[1, iRow].Value != DBNull.Value)
                comp = (RespondentFilterComparator)gridFilters[1, iRow].Value;

            double numVal = double.NaN;
            if (gridFilters[2, iRow].Value != null && gridFilters[2, iRow].Value != DBNull.Value)
                numVal = Convert.ToDouble(gridFilters[2, iRow].Value);


            // Rows at or past FilterCount were added in the grid only, so the first write appends
            // them.
            if (iRow < RespondentFilterInfo.FilterCount)
            {
                RespondentFilterInfo.SetRespondentFilter(iRow, iVar, comp, numVal);
            }
            else
            {
                RespondentFilterInfo.AddRespondentFilter(iVar, comp, numVal);
            }
        }

        private void gridFilters_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits a combo or text edit immediately so CellValueChanged fires without leaving
            // the cell.
            gridFilters.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        private void tsbtAdd_Click(object sender, EventArgs e)
        {
            gridFilters.RowCount += 1;
            // Outside loading, setting this cell raises CellValueChanged, which appends a filter
            // with variable -1, Equal and NaN.
            gridFilters[1, gridFilters.RowCount - 1].Value = RespondentFilterComparator.Equal;
        }

        private void tsbtRemove_Click(object sender, EventArgs e)
        {
            if (gridFilters.SelectedRows.Count == 0)
                return;

            if (MessageBox.Show("Are you sure you want to remove the selected filters?",
                "Remove filters",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            // Descending order keeps lower indexes valid while removing; rows 1 and 3 are removed
            // as 3, then 1.
            List<int> rowIdxs = (from DataGridViewRow r in gridFilters.SelectedRows select r.Index).OrderByDescending(x => x).ToList();
            foreach (int rowIdx in rowIdxs)
            {
                RespondentFilterInfo.RemoveRespondentFilter(rowIdx);
            }

            // A reload brings the grid rows back in line with the store's indexes.
            LoadFilterInfo();
        }
    }
}
