/*
 * Edits the set of netted variables against the stores passed to Initialize, which must be called
 * before the form is used. Each netted variable is a label plus an array of dependent variable and
 * category pairs. The list on the left holds the labels. The grid on the right shows each
 * dependent variable as a drawn header row, followed by one row per category with an Include
 * checkbox. Selecting exactly one label loads its categories into the checkboxes, and each
 * checkbox change writes the whole checked set back through SetVariable. The bLoading flag stops
 * those writes while the form fills the checkboxes itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Analysis.Mbc.Simulation;
using BRASATEC.Desktop.Data.Mbc.Core;
using BRASATEC.Shared.UniqueLabelManager;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    [ExcludeFromCodeCoverage]
    public partial class NettedVariableForm : Form
    {
        /// <summary>
        /// Colour of the pen and brush used to draw header rows that are not selected.
        /// </summary>
        private static readonly Color crTable = Color.FromArgb(51, 102, 153);
        private IVariableInfo varinfo;
        /// <summary>
        /// True while code sets Include checkboxes, so gridCategories_CellValueChanged ignores
        /// those changes and leaves the stored categories alone.
        /// </summary>
        private bool bLoading;
        /// <summary>
        /// True between BeforeLabelEdit and AfterLabelEdit, so the Delete key edits label text
        /// instead of removing variables.
        /// </summary>
        private bool bEditingLabel;
        private INettedVariableInfo netinfo;

        public NettedVariableForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the list and the grid from scratch, so calling it again replaces what was there
        /// before.
        /// </summary>
        public void Initialize(IVariableInfo varinfo, INettedVariableInfo netinfo)
        {
            this.varinfo = varinfo;
            this.netinfo = netinfo;
            lvVariables.Items.Clear();
            foreach (string label in this.netinfo.VariableLabels)
            {
                lvVariables.Items.Add(label);
            }
            // Hidden column 0 marks header rows with true and category rows with false, and
            // category rows carry their VariableCategoryPair in that cell's Tag. For example, two
            // dependent variables with 3 and 2 categories give 7 rows: header, 3 categories,
            // header, 2 categories.
            this.gridCategories.RowCount = 0;
            foreach (int nVar in this.varinfo.DependentVariables)
            {
                // RowCount++ yields the old count, which is the index of the row just added.
                int nRow = this.gridCategories.RowCount++;
                this.gridCategories[0, nRow].Value = true;
                this.gridCategories[2, nRow].Value = this.varinfo.GetVariableLabel(nVar);
                for (int nCategory = 0; nCategory < this.varinfo.GetVariableCategoryCount(nVar); nCategory++)
                {
                    nRow = this.gridCategories.RowCount++;
                    this.gridCategories[0, nRow].Value = false;
                    this.gridCategories[0, nRow].Tag = new NettedVariable.VariableCategoryPair() { Variable = nVar, Category = nCategory };
                    this.gridCategories[2, nRow].Value = this.varinfo.GetVariableCategoryLabel(nVar, nCategory);
                }
            }
            this.bLoading = false;
            // Selecting the first item raises SelectedIndexChanged, which loads its categories.
            // With no items the handler is called directly, so the grid and the buttons start
            // disabled.
            if (lvVariables.Items.Count > 0)
            {
                lvVariables.Items[0].Selected = true;
            }
            else
            {
                lvVariables_SelectedIndexChanged(null, EventArgs.Empty);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // While a label edit box is open, Delete must reach the edit box rather than remove
            // variables.
            if (keyData == Keys.Delete && !this.bEditingLabel)
            {
                tsbtRemove.PerformClick();
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void tsbtAdd_Click(object sender, EventArgs e)
        {
            // The manager receives the current labels before Uniqueify derives the new label from
            // Net1.
            var lm = new UniqueLabelManager();
            lm.AddRange(this.netinfo.VariableLabels, true);
            NettedVariable netvar = new NettedVariable();
            netvar.Label = lm.Uniqueify("Net1", false);
            this.netinfo.AddVariable(netvar);
            // The selection is cleared and the new item is marked selected before it is added, so
            // it becomes the only selection. BeginEdit then opens its label for typing straight
            // away.
            lvVariables.SelectedItems.Clear();
            ListViewItem item = new ListViewItem(netvar.Label);
            item.Selected = true;
            lvVariables.Items.Add(item);
            lvVariables.SelectedItems[0].BeginEdit();
        }

        private void tsbtRemove_Click(object sender, EventArgs e)
        {
            // With no selection nothing happens. After the user confirms, each selected label is
            // removed from the store and then from the list.
            if (lvVariables.SelectedIndices.Count > 0)
            {
                if (System.Windows.Forms.MessageBox.Show("The selected variables will be removed.  Would you like to continue?", "Remove Variables", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
                foreach (ListViewItem item in lvVariables.SelectedItems)
                {
                    this.netinfo.RemoveVariable(item.Text);
                    lvVariables.Items.Remove(item);
                }
            }
        }

        private void tsbtRename_Click(object sender, EventArgs e)
        {
            if (lvVariables.SelectedItems.Count == 1)
            {
                lvVariables.SelectedItems[0].BeginEdit();
            }
        }

        private void lvVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.tsbtRemove.Enabled = lvVariables.SelectedIndices.Count > 0;
            this.tsbtRename.Enabled = lvVariables.SelectedIndices.Count == 1;
            // With exactly one variable selected, the grid is enabled and each category checkbox
            // shows whether that variable contains the row's pair. Otherwise the grid is disabled
            // and every category checkbox is cleared. Both branches skip header rows.
            if (lvVariables.SelectedIndices.Count == 1 && lvVariables.SelectedIndices[0] != -1)
            {
                this.gridCategories.Enabled = true;
                // Suppresses write-back from CellValueChanged while the checkboxes are filled.
                this.bLoading = true;
                string sLabel = lvVariables.SelectedItems[0].Text;
                var v = this.netinfo.GetVariable(sLabel);
                for (int r = 0; r < this.gridCategories.RowCount; r++)
                {
                    if ((bool)this.gridCategories[0, r].Value == false)
                    {
                        this.gridCategories[1, r].Value = (v.Contains((NettedVariable.VariableCategoryPair)this.gridCategories[0, r].Tag));
                    }
                }
                this.bLoading = false;
            }
            else
            {
                this.bLoading = true;
                this.gridCategories.Enabled = false;
                for (int r = 0; r < this.gridCategories.RowCount; r++)
                {
                    if ((bool)this.gridCategories[0, r].Value == false)
                    {
                        this.gridCategories[1, r].Value = false;
                    }
                }
                this.bLoading = false;
            }
        }

        private void lvVariables_BeforeLabelEdit(object sender, LabelEditEventArgs e)
        {
            this.bEditingLabel = true;
        }

        private void lvVariables_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            try
            {
                string sOldLabel = lvVariables.Items[e.Item].Text;
                // e.Label is null when the edit is cancelled, and an unchanged label needs no
                // update.
                if (e.Label != null && string.Compare(sOldLabel, e.Label) != 0)
                {
                    if (e.Label.Trim().Length == 0)
                    {
                        // Thrown so that the catch below shows the text and cancels the edit.
                        throw new Exception("The label cannot be empty.");
                    }
                    var v = this.netinfo.GetVariable(sOldLabel);
                    v.Label = e.Label.Trim();
                    // The store is addressed by the old label. Any exception it throws is shown in
                    // a message box and the edit is cancelled.
                    this.netinfo.SetVariable(sOldLabel, v);
                    // The stored label is trimmed. If the typed text had outer spaces, the edit is
                    // cancelled and the item text is set directly; for example, typing " Net2 "
                    // leaves the item showing "Net2".
                    if (string.Compare(v.Label, e.Label) != 0)
                    {
                        e.CancelEdit = true;
                        lvVariables.Items[e.Item].Text = v.Label;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Rename", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                e.CancelEdit = true;
            }
            finally
            {
                // Cleared on every path so that Delete removes variables again.
                this.bEditingLabel = false;
            }
        }

        private void gridCategories_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only Include checkbox changes on category rows are handled. Header rows have column
            // 0 true and are skipped.
            if (e.ColumnIndex == 1 && e.RowIndex != -1 && (bool)gridCategories[0, e.RowIndex].Value == false)
            {
                if (this.bLoading)
                {
                    return;
                }
                if (lvVariables.SelectedIndices.Count == 1 && lvVariables.SelectedIndices[0] != -1)
                {
                    string sLabel = lvVariables.SelectedItems[0].Text;
                    var v = this.netinfo.GetVariable(sLabel);
                    // The whole category array is rebuilt from every checked category row, rather
                    // than one pair being added or removed.
                    List<NettedVariable.VariableCategoryPair> cats = new List<NettedVariable.VariableCategoryPair>();
                    for (int r = 0; r < this.gridCategories.RowCount; r++)
                    {
                        if ((bool)this.gridCategories[0, r].Value == false && (bool)this.gridCategories[1, r].Value)
                        {
                            cats.Add((NettedVariable.VariableCategoryPair)this.gridCategories[0, r].Tag);
                        }
                    }
                    v.Categories = cats.ToArray();
                    this.netinfo.SetVariable(sLabel, v);
                }
            }
        }

        private void gridCategories_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits a checkbox click at once, so CellValueChanged fires immediately instead of
            // when the current cell changes.
            if (this.gridCategories.CurrentCellAddress.X == 1)
            {
                this.gridCategories.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void gridCategories_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            // The column header row and all category rows use default painting. Only header rows,
            // where column 0 is true, are drawn here.
            if (e.RowIndex == -1)
            {
                e.Handled = false;
                return;
            }
            else
            {
                if ((bool)gridCategories[0, e.RowIndex].Value == false)
                {
                    e.Handled = false;
                    return;
                }
            }
            // A header row draws a horizontal rule through the middle of each cell, plus the
            // dependent variable label in column 2. It uses crTable, or the highlight text colour
            // when the row is selected.
            e.Handled = true;
            e.PaintBackground(e.CellBounds, true);
            Pen p = new Pen(crTable);
            Brush b = new SolidBrush(crTable);
            if (this.gridCategories.Rows[e.RowIndex].Selected)
            {
                p = SystemPens.HighlightText;
                b = SystemBrushes.HighlightText;
            }
            // Vertical middle of the cell; for example, a cell at top 44 with height 22 gives 55.
            int nLine = e.CellBounds.Top + (e.CellBounds.Height / 2);
            if (e.ColumnIndex == 2)
            {
                // The text is indented 10 pixels. The rule starts 5 pixels after the measured end
                // of the text and stops 10 pixels before the right edge.
                Rectangle r = new Rectangle(e.CellBounds.X + 10, e.CellBounds.Y, e.CellBounds.Width - 10, e.CellBounds.Height);
                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                SizeF w = e.Graphics.MeasureString(e.Value.ToString(), this.gridCategories.Font, r.Location, format);
                e.Graphics.DrawString(e.Value.ToString(), this.gridCategories.Font, b, r, format);
                e.Graphics.DrawLine(p, e.CellBounds.Left + 15 + w.Width, nLine, e.CellBounds.Right - 10, nLine);
            }
            else
            {
                e.Graphics.DrawLine(p, e.CellBounds.Left, nLine, e.CellBounds.Right, nLine);
            }
        }

        private void btClose_Click(object sender, EventArgs e)
        {
            // Gathers every category pair used by every netted variable. A pair used twice makes
            // the Distinct count smaller; for example, 3 pairs with one repeated give 2 against 3.
            List<NettedVariable.VariableCategoryPair> catpairs = new List<NettedVariable.VariableCategoryPair>();
            foreach (string label in this.netinfo.VariableLabels)
            {
                var v = this.netinfo.GetVariable(label);
                if (v.Categories != null)
                {
                    foreach (NettedVariable.VariableCategoryPair pair in v.Categories)
                    {
                        catpairs.Add(pair);
                    }
                }
            }
            // Answering Yes returns without calling Close. Answering No, or having no duplicates,
            // calls Close.
            if (catpairs.Distinct().Count() != catpairs.Count() && MessageBox.Show("Two or more netted variables use the same category of a dependent variable.  Would you like to make sure your logic is correct?", "Duplicate Category", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return;
            }
            this.Close();
        }
    }
}
