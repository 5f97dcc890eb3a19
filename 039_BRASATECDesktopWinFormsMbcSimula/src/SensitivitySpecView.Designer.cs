using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Desktop.WinForms.Mbc.Simulation {
    partial class SensitivitySpecView {

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton tsbtAddTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton tsbtAdd;
        private System.Windows.Forms.ToolStripButton tsbtEdit;
        private System.Windows.Forms.ToolStripButton tsbtRemove;
        private System.Windows.Forms.ToolStripButton tsbtUp;
        private System.Windows.Forms.ToolStripButton tsbtDown;
        private System.Windows.Forms.ToolStripDropDownButton tsbtOptions;
        private System.Windows.Forms.ToolStripMenuItem menuItemRowLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemValues;
        private System.Windows.Forms.ToolStripMenuItem menuItemLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemColumnLabels;
        private System.Windows.Forms.ToolStripMenuItem menuItemDV;
        private System.Windows.Forms.ToolStripMenuItem menuItemIV;
        private System.Windows.Forms.ToolStripMenuItem menuItemBoth;
        private BRASATEC.Desktop.WinForms.Core.DataGridView gridItems;
        private System.Windows.Forms.ToolStripSplitButton tsbtRemoveTable;
        private System.Windows.Forms.ToolStripMenuItem menuItemRemoveEmpty;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private BRASATEC.Desktop.WinForms.Core.DataGridViewMultilineTextBoxColumn Column2;
        private BRASATEC.Desktop.WinForms.Core.DataGridViewMultilineTextBoxColumn Column3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        public SensitivitySpecView() {
            InitializeComponent();
        }

        public void Initialize(Analysis.Mbc.Simulation.SensitivityTableSet tables, BRASATEC.Desktop.Data.Mbc.Core.IVariableInfo varinfo, Analysis.Mbc.Simulation.INettedVariableInfo netinfo,
            Application.IWinFormsApplicationSettings appsettings) {
            this.Tables = tables;
            this.varinfo = varinfo;
            this.netinfo = netinfo;
            this.appsettings = appsettings;
            this.menuItemValues.Checked = this.Tables.RowLabel == Analysis.Mbc.Simulation.SensitivityTableSet.RowLabels.Values;
            this.menuItemLabels.Checked = this.Tables.RowLabel == Analysis.Mbc.Simulation.SensitivityTableSet.RowLabels.Labels;
            this.menuItemDV.Checked = this.Tables.ColumnLabel == Analysis.Mbc.Simulation.SensitivityTableSet.ColumnLabels.DependentVariable;
            this.menuItemIV.Checked = this.Tables.ColumnLabel == Analysis.Mbc.Simulation.SensitivityTableSet.ColumnLabels.IndependentVariable;
            this.menuItemBoth.Checked = this.Tables.ColumnLabel == Analysis.Mbc.Simulation.SensitivityTableSet.ColumnLabels.Both;
            this.PopulateTables();
        }

        #region Populate

        private void PopulateTables() {
            gridItems.Rows.Clear();

            // Build an index lookup table to get back to table/item from a datagridview row
            this.dicTableIndexLookup.Clear();
            this.dicItemIndexLookup.Clear();

            for (int t = 0; t < this.Tables.TableCount; t++) {
                int r = gridItems.RowCount++;
                this.dicTableIndexLookup[r] = t;
                gridItems[this.Column4.Index, r].Value = true;
                gridItems[this.Column1.Index, r].Value = string.Format("Table {0}", t + 1);

                if (this.Tables[t].ItemCount == 0) {
                    r = gridItems.RowCount++;
                    this.dicTableIndexLookup[r] = t;
                    gridItems[this.Column4.Index, r].Value = false;
                    gridItems[this.Column1.Index, r].Value = "<none>";
                }

                for (int v = 0; v < this.Tables[t].ItemCount; v++) {
                    r = gridItems.RowCount++;
                    this.dicTableIndexLookup[r] = t;
                    this.dicItemIndexLookup[r] = v;
                    gridItems.Rows[r].DefaultCellStyle.Padding = new Padding(0, 0, 0, 4);
                    gridItems[this.Column4.Index, r].Value = false;

                    if (!this.Tables[t][v].IsNettedVariable) {
                        int dv = this.Tables[t][v].DependentVariable;
                        int missing = this.varinfo.GetVariableCategoryOffstate(dv);

                        if (this.Tables[t][v].DependentCategories.Length == this.varinfo.GetVariableCategoryCount(dv) - (missing != -1 ? 1 : 0)) {
                            gridItems[this.Column1.Index, r].Value = string.Format("{0} [All categories]",
                                this.varinfo.GetVariableLabel(dv));
                        }
                        else {
                            string categories = string.Join(", ", this.Tables[t][v].DependentCategories.Select(c => this.varinfo.GetVariableCategoryLabel(dv, c)));
                            gridItems[this.Column1.Index, r].Value = string.Format("{0} [{1}]", this.varinfo.GetVariableLabel(dv),
                                categories);
                        }
                    }
                    else {
                        gridItems[this.Column1.Index, r].Value = this.Tables[t][v].NettedVariableLabel;
                    }

                    gridItems[this.Column2.Index, r].Value = string.Join("\n",
                        this.Tables[t][v].IndependentVariables.Select(iv => this.varinfo.GetVariableLabel(iv.Variable)));
                    gridItems[this.Column3.Index, r].Value = string.Join("\n",
                        this.Tables[t][v].IndependentVariables.Select(iv => iv.InterpolationStep.ToDescription()));
                }
            }

            gridItems.ClearSelection();
        }

        #endregion



        #region Toolbar button events

        private void tsbtAddTable_Click(object sender, EventArgs e) {
            // Add an empty matrix (need to add at least one X-by-Y spec)
            this.Tables.AddTable(new Analysis.Mbc.Simulation.SensitivityTable());
            this.PopulateTables();
        }

        private void tsbtRemoveTable_Click(object sender, EventArgs e) {
            if (this.gridItems.SelectedRows.Count == 0)
                return;

            int r = this.gridItems.SelectedRows[0].Index;
            int t = this.dicTableIndexLookup[r];

            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the selected table?  All items in the table will also be deleted.",
                "Remove table", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                this.Tables.RemoveAt(t);
                this.PopulateTables();
            }
        }

        private void menuItemRemoveEmpty_Click(object sender, EventArgs e) {
            this.Tables.RemoveEmptyTables();
            this.PopulateTables();
        }

        private void tsbtAdd_Click(object sender, EventArgs e) {
            try {
                var form = new SensitivitySpecBuilderForm();
                this.appsettings.FormStateManager.Attach(form);
                form.Initialize(this.varinfo, this.netinfo, this.appsettings.CurrentCulture);

                if (form.ShowDialog(this) == DialogResult.OK) {
                    if (this.Tables.TableCount == 0)
                        this.Tables.AddTable(new Analysis.Mbc.Simulation.SensitivityTable());

                    int t = this.Tables.TableCount - 1;
                    this.Tables[t].AddItem(form.Item);
                    this.PopulateTables();
                }
            }
            catch (Exception) {
            }
        }

        private void tsbtEdit_Click(object sender, EventArgs e) {
            try {
                if (this.gridItems.SelectedRows.Count == 0)
                    return;

                int r = this.gridItems.SelectedRows[0].Index;

                if (!this.dicItemIndexLookup.ContainsKey(r))
                    return;

                int t = this.dicTableIndexLookup[r];
                int v = this.dicItemIndexLookup[r];

                var form = new SensitivitySpecBuilderForm();
                this.appsettings.FormStateManager.Attach(form);
                form.Initialize(this.varinfo, this.netinfo, this.appsettings.CurrentCulture);
                form.Item = this.Tables[t][v];

                if (form.ShowDialog(this) == DialogResult.OK) {
                    this.Tables[t][v] = form.Item;
                    this.PopulateTables();
                }
            }
            catch (Exception) {
            }
        }

        private void tsbtRemove_Click(object sender, EventArgs e) {
            if (this.gridItems.SelectedRows.Count == 0)
                return;

            int r = this.gridItems.SelectedRows[0].Index;

            if (!this.dicItemIndexLookup.ContainsKey(r))
                return;

            int t = this.dicTableIndexLookup[r];
            int v = this.dicItemIndexLookup[r];

            if (System.Windows.Forms.MessageBox.Show("Are you sure you want to remove the selected item?",
                "Remove item", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes) {
                this.Tables[t].RemoveItem(v);
                this.PopulateTables();
            }
        }

        private void tsbtUp_Click(object sender, EventArgs e) {
            if (this.gridItems.SelectedRows.Count == 0)
                return;

            int r = this.gridItems.SelectedRows[0].Index;

            if (!this.dicItemIndexLookup.ContainsKey(r))
                return;

            int t = this.dicTableIndexLookup[r];
            int v = this.dicItemIndexLookup[r];

            // If the selected item is the first in the current table then move it to the last position of the previous table,
            // assuming there is a previous table
            // Otherwise, move it one position up within it's own table
            if (v == 0) {
                if (t == 0)
                    return;

                var item = this.Tables[t][v];
                this.Tables[t].RemoveItem(v);
                this.Tables[t - 1].AddItem(item);
                this.PopulateTables();

                int index = (from tp in this.dicTableIndexLookup join ip in this.dicItemIndexLookup on tp.Key equals ip.Key
                             where tp.Value == t - 1 && ip.Value == this.Tables[t - 1].ItemCount - 1 select tp.Key).First();
                this.gridItems.Rows[index].Selected = true;
            }
            else {
                var item = this.Tables[t][v];
                this.Tables[t][v] = this.Tables[t][v - 1];
                this.Tables[t][v - 1] = item;
                this.PopulateTables();

                int index = (from tp in this.dicTableIndexLookup join ip in this.dicItemIndexLookup on tp.Key equals ip.Key
                             where tp.Value == t && ip.Value == v - 1 select tp.Key).First();
                this.gridItems.Rows[index].Selected = true;
            }
        }

        private void tsbtDown_Click(object sender, EventArgs e) {
            if (this.gridItems.SelectedRows.Count == 0)
                return;

            int r = this.gridItems.SelectedRows[0].Index;

            if (!this.dicItemIndexLookup.ContainsKey(r))
                return;

            int t = this.dicTableIndexLookup[r];
            int v = this.dicItemIndexLookup[r];

            // If the selected item is the last in the current table then move it to the first in the next table, assuming
            // there is a next table
            // Otherwise, move it down one position in it's own table
            if (v == this.Tables[t].ItemCount - 1) {
                if (t == this.Tables.TableCount - 1)
                    return;

                var item = this.Tables[t][v];
                this.Tables[t].RemoveItem(v);
                this.Tables[t + 1].InsertItem(0, item);
                this.PopulateTables();

                int index = (from tp in this.dicTableIndexLookup join ip in this.dicItemIndexLookup on tp.Key equals ip.Key
                             where tp.Value == t + 1 && ip.Value == 0 select tp.Key).First();
                this.gridItems.Rows[index].Selected = true;
            }
            else {
                var item = this.Tables[t][v];
                this.Tables[t][v] = this.Tables[t][v + 1];
                this.Tables[t][v + 1] = item;
                this.PopulateTables();

                int index = (from tp in this.dicTableIndexLookup join ip in this.dicItemIndexLookup on tp.Key equals ip.Key
                             where tp.Value == t && ip.Value == v + 1 select tp.Key).First();
                this.gridItems.Rows[index].Selected = true;
            }
        }

        #endregion



        #region Options events

        private void menuItemValues_Click(object sender, EventArgs e) {
            this.Tables.RowLabel = Analysis.Mbc.Simulation.SensitivityTableSet.RowLabels.Values;
            this.menuItemValues.Checked = true;
            this.menuItemLabels.Checked = false;
        }

        private void menuItemLabels_Click(object sender, EventArgs e) {
            this.Tables.RowLabel = Analysis.Mbc.Simulation.SensitivityTableSet.RowLabels.Labels;
            this.menuItemValues.Checked = false;
            this.menuItemLabels.Checked = true;
        }

        private void menuItemDV_Click(object sender, EventArgs e) {
            this.Tables.ColumnLabel = Analysis.Mbc.Simulation.SensitivityTableSet.ColumnLabels.DependentVariable;
            this.menuItemDV.Checked = true;
            this.menuItemIV.Checked = false;
            this.menuItemBoth.Checked = false;
        }

        private void menuItemIV_Click(object sender, EventArgs e) {
            this.Tables.ColumnLabel = Analysis.Mbc.Simulation.SensitivityTableSet.ColumnLabels.IndependentVariable;
            this.menuItemDV.Checked = false;
            this.menuItemIV.Checked = true;
            this.menuItemBoth.Checked = false;
        }

        private void menuItemBoth_Click(object sender, EventArgs e) {
            this.Tables.ColumnLabel = Analysis.Mbc.Simulation.SensitivityTableSet.ColumnLabels.Both;
            this.menuItemDV.Checked = false;
            this.menuItemIV.Checked = false;
            this.menuItemBoth.Checked = true;
        }

        #endregion

        #region Grid events

        private void gridItems_MouseClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                DataGridView.HitTestInfo hit = this.gridItems.HitTest(e.X, e.Y);
                if (hit.RowIndex == -1)
                    this.gridItems.ClearSelection();
            }
        }

        private void gridItems_MouseDoubleClick(object sender, MouseEventArgs e) {
            if (e.Button == MouseButtons.Left) {
                DataGridView.HitTestInfo hit = this.gridItems.HitTest(e.X, e.Y);
                if (hit.RowIndex == -1)
                    this.tsbtAdd_Click(this, EventArgs.Empty);
                else
                    this.tsbtEdit_Click(this, EventArgs.Empty);
            }
        }

        private void gridItems_CellPainting(object sender, DataGridViewCellPaintingEventArgs e) {
            // Both separator and header rows are drawn with cell painting - it's just easier to go this route
            // than to try to draw outside the visible cell boundaries (seems to be messy w/ datagrid)
            if (e.RowIndex == -1) {
                e.Handled = false;
                return;
            }

            if (!(bool)this.gridItems[this.Column4.Index, e.RowIndex].Value) {
                e.Handled = false;
                return;
            }

            e.Handled = true;
            e.PaintBackground(e.CellBounds, true);

            // Blue drawing for table heading rows
            Pen pen = new Pen(crTable);
            Brush brush = new SolidBrush(crTable);

            // White drawing if the row is selected
            if (this.gridItems.Rows[e.RowIndex].Selected) {
                pen = SystemPens.HighlightText;
                brush = SystemBrushes.HighlightText;
            }

            // Calculate vertical location for a centered divider line
            int y = e.CellBounds.Top + (e.CellBounds.Height / 2);

            // Table heading are only drawn for the first column
            if (e.ColumnIndex == this.Column1.Index) {
                var txtrect = new Rectangle(e.CellBounds.X + 10, e.CellBounds.Y, e.CellBounds.Width - 10, e.CellBounds.Height);
                StringFormat sf = new StringFormat();
                sf.LineAlignment = StringAlignment.Center;

                var size = e.Graphics.MeasureString(e.Value.ToString(), this.gridItems.Font, txtrect.Location, sf);
                e.Graphics.DrawString(e.Value.ToString(), this.gridItems.Font, brush, txtrect, sf);
                e.Graphics.DrawLine(pen, e.CellBounds.Left + 15.0f + size.Width, y, e.CellBounds.Right, y);
            }
            else {
                var x2 = e.CellBounds.Right - (e.ColumnIndex == this.Column3.Index ? 10 : 0);
                e.Graphics.DrawLine(pen, e.CellBounds.Left, y, x2, y);
            }
        }

        #endregion

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SensitivitySpecView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.tsbtAdd = new System.Windows.Forms.ToolStripButton();
            this.tsbtEdit = new System.Windows.Forms.ToolStripButton();
            this.tsbtRemove = new System.Windows.Forms.ToolStripButton();
            this.tsbtUp = new System.Windows.Forms.ToolStripButton();
            this.tsbtDown = new System.Windows.Forms.ToolStripButton();
            this.tsbtOptions = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuItemRowLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemValues = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemColumnLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemDV = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemIV = new System.Windows.Forms.ToolStripMenuItem();
            this.menuItemBoth = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbtAddTable = new System.Windows.Forms.ToolStripButton();
            this.tsbtRemoveTable = new System.Windows.Forms.ToolStripSplitButton();
            this.menuItemRemoveEmpty = new System.Windows.Forms.ToolStripMenuItem();
            this.gridItems = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new BRASATEC.Desktop.WinForms.Core.DataGridViewMultilineTextBoxColumn();
            this.Column3 = new BRASATEC.Desktop.WinForms.Core.DataGridViewMultilineTextBoxColumn();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridItems)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbtAdd,
            this.tsbtEdit,
            this.tsbtRemove,
            this.tsbtUp,
            this.tsbtDown,
            this.toolStripSeparator1,
            this.tsbtAddTable,
            this.tsbtRemoveTable,
            this.toolStripSeparator2,
            this.tsbtOptions});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(600, 25);
            this.toolStrip1.TabIndex = 4;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // tsbtAdd
            // 
            this.tsbtAdd.Image = ((System.Drawing.Image)(resources.GetObject("tsbtAdd.Image")));
            this.tsbtAdd.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtAdd.Name = "tsbtAdd";
            this.tsbtAdd.Size = new System.Drawing.Size(85, 22);
            this.tsbtAdd.Text = "Add Item...";
            this.tsbtAdd.ToolTipText = "Add a new variable to the end of the list";
            this.tsbtAdd.Click += new System.EventHandler(this.tsbtAdd_Click);
            // 
            // tsbtEdit
            // 
            this.tsbtEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtEdit.Image = ((System.Drawing.Image)(resources.GetObject("tsbtEdit.Image")));
            this.tsbtEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtEdit.Name = "tsbtEdit";
            this.tsbtEdit.Size = new System.Drawing.Size(23, 22);
            this.tsbtEdit.Text = "Edit...";
            this.tsbtEdit.ToolTipText = "Edit the selected item in the list";
            this.tsbtEdit.Click += new System.EventHandler(this.tsbtEdit_Click);
            // 
            // tsbtRemove
            // 
            this.tsbtRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtRemove.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRemove.Image")));
            this.tsbtRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRemove.Name = "tsbtRemove";
            this.tsbtRemove.Size = new System.Drawing.Size(23, 22);
            this.tsbtRemove.Text = "Remove";
            this.tsbtRemove.ToolTipText = "Remove the selected item";
            this.tsbtRemove.Click += new System.EventHandler(this.tsbtRemove_Click);
            // 
            // tsbtUp
            // 
            this.tsbtUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtUp.Image = ((System.Drawing.Image)(resources.GetObject("tsbtUp.Image")));
            this.tsbtUp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtUp.Name = "tsbtUp";
            this.tsbtUp.Size = new System.Drawing.Size(23, 22);
            this.tsbtUp.Text = "Move Up";
            this.tsbtUp.ToolTipText = "Move the selected item up";
            this.tsbtUp.Click += new System.EventHandler(this.tsbtUp_Click);
            // 
            // tsbtDown
            // 
            this.tsbtDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtDown.Image = ((System.Drawing.Image)(resources.GetObject("tsbtDown.Image")));
            this.tsbtDown.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtDown.Name = "tsbtDown";
            this.tsbtDown.Size = new System.Drawing.Size(23, 22);
            this.tsbtDown.Text = "Move Down";
            this.tsbtDown.ToolTipText = "Move the selected item down";
            this.tsbtDown.Click += new System.EventHandler(this.tsbtDown_Click);
            // 
            // tsbtOptions
            // 
            this.tsbtOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.tsbtOptions.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRowLabels,
            this.menuItemColumnLabels});
            this.tsbtOptions.Image = ((System.Drawing.Image)(resources.GetObject("tsbtOptions.Image")));
            this.tsbtOptions.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtOptions.Name = "tsbtOptions";
            this.tsbtOptions.Size = new System.Drawing.Size(103, 22);
            this.tsbtOptions.Text = "Output Options";
            // 
            // menuItemRowLabels
            // 
            this.menuItemRowLabels.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemValues,
            this.menuItemLabels});
            this.menuItemRowLabels.Name = "menuItemRowLabels";
            this.menuItemRowLabels.Size = new System.Drawing.Size(152, 22);
            this.menuItemRowLabels.Text = "Row labels";
            // 
            // menuItemValues
            // 
            this.menuItemValues.Checked = true;
            this.menuItemValues.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemValues.Name = "menuItemValues";
            this.menuItemValues.Size = new System.Drawing.Size(129, 22);
            this.menuItemValues.Text = "Use values";
            this.menuItemValues.Click += new System.EventHandler(this.menuItemValues_Click);
            // 
            // menuItemLabels
            // 
            this.menuItemLabels.Name = "menuItemLabels";
            this.menuItemLabels.Size = new System.Drawing.Size(129, 22);
            this.menuItemLabels.Text = "Use labels";
            this.menuItemLabels.Click += new System.EventHandler(this.menuItemLabels_Click);
            // 
            // menuItemColumnLabels
            // 
            this.menuItemColumnLabels.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemDV,
            this.menuItemIV,
            this.menuItemBoth});
            this.menuItemColumnLabels.Name = "menuItemColumnLabels";
            this.menuItemColumnLabels.Size = new System.Drawing.Size(152, 22);
            this.menuItemColumnLabels.Text = "Column labels";
            // 
            // menuItemDV
            // 
            this.menuItemDV.Name = "menuItemDV";
            this.menuItemDV.Size = new System.Drawing.Size(207, 22);
            this.menuItemDV.Text = "Use dependent variable";
            this.menuItemDV.Click += new System.EventHandler(this.menuItemDV_Click);
            // 
            // menuItemIV
            // 
            this.menuItemIV.Name = "menuItemIV";
            this.menuItemIV.Size = new System.Drawing.Size(207, 22);
            this.menuItemIV.Text = "Use independent variable";
            this.menuItemIV.Click += new System.EventHandler(this.menuItemIV_Click);
            // 
            // menuItemBoth
            // 
            this.menuItemBoth.Checked = true;
            this.menuItemBoth.CheckState = System.Windows.Forms.CheckState.Checked;
            this.menuItemBoth.Name = "menuItemBoth";
            this.menuItemBoth.Size = new System.Drawing.Size(207, 22);
            this.menuItemBoth.Text = "Use both";
            this.menuItemBoth.Click += new System.EventHandler(this.menuItemBoth_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // tsbtAddTable
            // 
            this.tsbtAddTable.Image = ((System.Drawing.Image)(resources.GetObject("tsbtAddTable.Image")));
            this.tsbtAddTable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtAddTable.Name = "tsbtAddTable";
            this.tsbtAddTable.Size = new System.Drawing.Size(83, 22);
            this.tsbtAddTable.Text = "New Table";
            this.tsbtAddTable.ToolTipText = "Add a new table";
            this.tsbtAddTable.Click += new System.EventHandler(this.tsbtAddTable_Click);
            // 
            // tsbtRemoveTable
            // 
            this.tsbtRemoveTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbtRemoveTable.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuItemRemoveEmpty});
            this.tsbtRemoveTable.Image = ((System.Drawing.Image)(resources.GetObject("tsbtRemoveTable.Image")));
            this.tsbtRemoveTable.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.tsbtRemoveTable.Name = "tsbtRemoveTable";
            this.tsbtRemoveTable.Size = new System.Drawing.Size(32, 22);
            this.tsbtRemoveTable.Text = "Remove Table";
            this.tsbtRemoveTable.ToolTipText = "Remove selected tables from the list";
            this.tsbtRemoveTable.Click += new System.EventHandler(this.tsbtRemoveTable_Click);
            // 
            // menuItemRemoveEmpty
            // 
            this.menuItemRemoveEmpty.Name = "menuItemRemoveEmpty";
            this.menuItemRemoveEmpty.Size = new System.Drawing.Size(191, 22);
            this.menuItemRemoveEmpty.Text = "Remove Empty Tables";
            this.menuItemRemoveEmpty.ToolTipText = "Remove empty tables from the list";
            this.menuItemRemoveEmpty.Click += new System.EventHandler(this.menuItemRemoveEmpty_Click);
            // 
            // gridItems
            // 
            this.gridItems.AllowUserToAddRows = false;
            this.gridItems.AllowUserToDeleteRows = false;
            this.gridItems.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.gridItems.BackgroundColor = System.Drawing.SystemColors.Window;
            this.gridItems.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this.gridItems.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridItems.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridItems.ColumnHeadersHeight = 25;
            this.gridItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.gridItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column4,
            this.Column1,
            this.Column2,
            this.Column3});
            this.gridItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridItems.GridColor = System.Drawing.SystemColors.Control;
            this.gridItems.Location = new System.Drawing.Point(0, 25);
            this.gridItems.MultiSelect = false;
            this.gridItems.Name = "gridItems";
            this.gridItems.ReadOnly = true;
            this.gridItems.RowHeadersVisible = false;
            this.gridItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridItems.ShowRowNumbers = false;
            this.gridItems.Size = new System.Drawing.Size(600, 275);
            this.gridItems.TabIndex = 6;
            this.gridItems.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.gridItems_CellPainting);
            this.gridItems.MouseClick += new System.Windows.Forms.MouseEventHandler(this.gridItems_MouseClick);
            this.gridItems.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridItems_MouseDoubleClick);
            // 
            // Column4
            // 
            this.Column4.HeaderText = "Table";
            this.Column4.Name = "Column4";
            this.Column4.ReadOnly = true;
            this.Column4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column4.Visible = false;
            this.Column4.Width = 40;
            // 
            // Column1
            // 
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Column1.DefaultCellStyle = dataGridViewCellStyle2;
            this.Column1.HeaderText = "Dependent Variable";
            this.Column1.Name = "Column1";
            this.Column1.ReadOnly = true;
            this.Column1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column1.Width = 200;
            // 
            // Column2
            // 
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.Column2.DefaultCellStyle = dataGridViewCellStyle3;
            this.Column2.FillWeight = 1F;
            this.Column2.HeaderText = "Independent Variables";
            this.Column2.Name = "Column2";
            this.Column2.ReadOnly = true;
            this.Column2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column2.Width = 200;
            // 
            // Column3
            // 
            this.Column3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.Column3.DefaultCellStyle = dataGridViewCellStyle4;
            this.Column3.FillWeight = 1F;
            this.Column3.HeaderText = "Interpolation";
            this.Column3.Name = "Column3";
            this.Column3.ReadOnly = true;
            this.Column3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Column3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
            // 
            // SensitivitySpecView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gridItems);
            this.Controls.Add(this.toolStrip1);
            this.Name = "SensitivitySpecView";
            this.Size = new System.Drawing.Size(600, 300);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridItems)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
