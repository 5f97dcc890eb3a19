/*
 * Shows one grid row per variable from a project data provider, with a read-only label column
 * beside an editable value column, and below it a list of the current row's category levels.
 * Initialize must run first: it stores the provider, sizes the grid to the provider's variable
 * labels and fills the level list for the current cell. Value-column edits, a double-click on a
 * level and the two context-menu commands all write column 1 and raise ValueChanged, with the row
 * index as the variable number. Callers read or set values through the indexer and can subscribe
 * to the inner grid's DataError through this control.
 */
#nullable disable
namespace BRASATEC.Desktop.WinForms.Mbc.Simulation
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows.Forms;

    using BRASATEC.Analysis.Mbc.Simulation;
    using BRASATEC.Data.Abstractions;

    [ExcludeFromCodeCoverage]
    public class MBCScenarioSpecGrid : UserControl
    {
        // This must be set by Initialize() before use and cannot be null.
        private IProjectDataProvider Provider;

        private System.ComponentModel.IContainer components;
        private SplitContainer splitLevelValueView;
        private ListView lvLevelValues;
        private ColumnHeader columnLevel;
        private ColumnHeader columnLabel;
        private ColumnHeader columnValue;
        private BRASATEC.Desktop.WinForms.Core.DataGridView gridOptions;
        private DataGridViewTextBoxColumn colLabel;
        private DataGridViewScenarioSpecColumn colSpec;
        private ContextMenuStrip menuPrefill;
        private ToolStripMenuItem menuItemSetFirst;
        private ToolStripMenuItem menuItemSetLast;

        public MBCScenarioSpecGrid()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// var is the grid row index, which is also the variable's position in the provider's
        /// variable labels.
        /// </summary>
        public delegate void ValueChangedHandler(int var, object value);

        /// <summary>
        /// Forwards subscriptions to the inner grid's event, so handlers receive that grid, not
        /// this control, as the sender.
        /// </summary>
        public event DataGridViewDataErrorEventHandler DataError
        {
            add { this.gridOptions.DataError += value; }
            remove { this.gridOptions.DataError -= value; }
        }

        /// <summary>
        /// Equals the number of labels passed to Initialize, since the grid does not let the user
        /// add or delete rows.
        /// </summary>
        public int VariableCount
        {
            get
            {
                return this.gridOptions.RowCount;
            }
        }

        public event ValueChangedHandler ValueChanged;

        /// <summary>
        /// Reads or writes column 1 of row var directly; var must lie between 0 and VariableCount -
        /// 1, or the grid's indexer throws.
        /// </summary>
        public object this[int var]
        {
            get
            {
                return this.gridOptions[1, var].Value;
            }

            set
            {
                this.gridOptions[1, var].Value = value;
            }
        }

        /// <summary>
        /// RowCount is set before the labels are written so that every row index exists, and label
        /// i goes to row i, which ties row numbers to the numbering used by every later provider
        /// call. The final call fills the level list for the cell that is now current and passes
        /// null arguments, which that handler never reads.
        /// </summary>
        public void Initialize(IProjectDataProvider data)
        {
            this.Provider = data;
            var labels = data.VariableLabels.ToArray();
            this.gridOptions.RowCount = labels.Length;
            for (int i = 0; i < labels.Length; i++)
            {
                this.gridOptions[0, i].Value = labels[i];
            }

            this.gridOptions_CurrentCellChanged(this, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void gridOptions_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Only edits to value cells matter here; column 0 is read-only and a row index of -1
            // is a header.
            if (e.ColumnIndex != 1 || e.RowIndex == -1)
            {
                return;
            }

            if (this.ValueChanged != null)
            {
                // A cleared cell holds DBNull, which is reported as an empty string instead.
                if (System.DBNull.Value.Equals(this.gridOptions[e.ColumnIndex, e.RowIndex].Value))
                {
                    this.ValueChanged.Invoke(e.RowIndex, string.Empty);
                }
                else
                {
                    var row = e.RowIndex;
                    if (this.Provider.GetVariableType(row) == VariableType.Categorical)
                    {
                        var categories = this.Provider.GetCategoryLabels(row).ToList();
                        // A category label in the value cell is reported as its category's value,
                        // found by the label's position in the category labels. Anything else (a
                        // value loaded from the scenario or put there from the level list, a
                        // formula) is reported as it stands.
                        var index = categories.IndexOf(Convert.ToString(this.gridOptions[e.ColumnIndex, e.RowIndex].Value));
                        if (index >= 0)
                        {
                            this.ValueChanged.Invoke(row, this.Provider.GetCategoryValue(row, index));
                        }
                        else
                        {
                            this.ValueChanged.Invoke(row, this.gridOptions[e.ColumnIndex, e.RowIndex].Value);
                        }
                    }
                    else
                    {
                        this.ValueChanged.Invoke(row, this.gridOptions[e.ColumnIndex, e.RowIndex].Value);
                    }
                }
            }
        }

        private void gridOptions_CurrentCellChanged(object sender, EventArgs e)
        {
            this.lvLevelValues.Items.Clear();
            // Provider is only set by Initialize, so at design time the method stops here and
            // leaves the list empty.
            if (this.DesignMode)
            {
                return;
            }

            var row = this.gridOptions.CurrentCellAddress.Y;
            // -1 means the grid has no current cell.
            if (row == -1)
            {
                return;
            }

            // Any type other than Continuous is listed by its categories. Labels and values are
            // read as parallel arrays indexed by i, so values must have at least as many entries
            // as labels. Levels are shown 1-based: the third category appears as 3.
            if (this.Provider.GetVariableType(row) != VariableType.Continuous)
            {
                var labels = this.Provider.GetCategoryLabels(row).ToArray();
                var values = this.Provider.GetCategoryValues(row).ToArray();
                for (int i = 0; i < labels.Length; i++)
                {
                    var item = new ListViewItem(new string[]
                                                {
                                                    string.Format("{0}", i + 1),
                                                    labels[i],
                                                    values[i].ToString()
                                                });
                    this.lvLevelValues.Items.Add(item);
                }
            }
            else
            {
                this.lvLevelValues.Items.Add(new ListViewItem(new string[]
                                                              {
                                                                  "",
                                                                  "Not available for user-specified variables",
                                                                  ""
                                                              }));
            }
        }

        /// <summary>
        /// The selected list index is used as the category index. This holds because
        /// gridOptions_CurrentCellChanged filled the list in category order for this same current
        /// row. The category's value is written, not its label.
        /// </summary>
        private void lvLevelValues_DoubleClick(object sender, EventArgs e)
        {
            var row = this.gridOptions.CurrentCellAddress.Y;
            // Requires exactly one selected item, and a real current row of a non-Continuous type.
            if (row >= 0 && this.Provider.GetVariableType(row) != VariableType.Continuous && this.lvLevelValues.SelectedIndices.Count == 1)
            {
                var value = this.Provider.GetCategoryValue(row, this.lvLevelValues.SelectedIndices[0]);
                this.gridOptions[1, row].Value = value;

                if (this.ValueChanged != null)
                {
                    this.ValueChanged.Invoke(row, value);
                }
            }
        }

        /// <summary>
        /// For each row the condition selects, writes the value at category position 0 into column
        /// 1 and reports it.
        /// </summary>
        private void menuItemSetFirst_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.gridOptions.RowCount; i++)
            {
                if (this.Provider.GetVariableType(i) == VariableType.Continuous)
                {
                    var value = this.Provider.GetCategoryValue(i, 0);
                    this.gridOptions[1, i].Value = value;
                    if (this.ValueChanged != null)
                    {
                        this.ValueChanged.Invoke(i, value);
                    }
                }
            }
        }

        private void menuItemSetLast_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.gridOptions.RowCount; i++)
            {
                if (this.Provider.GetVariableType(i) == VariableType.Continuous)
                {
                    // Last throws if the row has no category values.
                    var value = this.Provider.GetCategoryValues(i).Last();
                    this.gridOptions[1, i].Value = value;
                    if (this.ValueChanged != null)
                    {
                        this.ValueChanged.Invoke(i, value);
                    }
                }
            }
        }

        /// <summary>
        /// Places the grid in the top panel and the level list in the fixed bottom panel, so
        /// resizing the control only grows the grid. Column 0 is the read-only label and column 1
        /// the spec value, which matches the indexes used throughout. The event handlers are wired
        /// here, so none fire before this runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle labelCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle specCellStyle = new DataGridViewCellStyle();
            this.splitLevelValueView = new SplitContainer();
            this.gridOptions = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.colLabel = new DataGridViewTextBoxColumn();
            this.colSpec = new DataGridViewScenarioSpecColumn();
            this.lvLevelValues = new ListView();
            this.columnLevel = new ColumnHeader();
            this.columnLabel = new ColumnHeader();
            this.columnValue = new ColumnHeader();
            this.menuPrefill = new ContextMenuStrip(this.components);
            this.menuItemSetFirst = new ToolStripMenuItem();
            this.menuItemSetLast = new ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)this.splitLevelValueView).BeginInit();
            this.splitLevelValueView.Panel1.SuspendLayout();
            this.splitLevelValueView.Panel2.SuspendLayout();
            this.splitLevelValueView.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.gridOptions).BeginInit();
            this.menuPrefill.SuspendLayout();
            this.SuspendLayout();

            // splitLevelValueView
            this.splitLevelValueView.Dock = DockStyle.Fill;
            this.splitLevelValueView.FixedPanel = FixedPanel.Panel2;
            this.splitLevelValueView.Location = new System.Drawing.Point(0, 0);
            this.splitLevelValueView.Name = "splitLevelValueView";
            this.splitLevelValueView.Orientation = Orientation.Horizontal;
            this.splitLevelValueView.Panel1.Controls.Add(this.gridOptions);
            this.splitLevelValueView.Panel1MinSize = 75;
            this.splitLevelValueView.Panel2.Controls.Add(this.lvLevelValues);
            this.splitLevelValueView.Panel2MinSize = 50;
            this.splitLevelValueView.Size = new System.Drawing.Size(300, 500);
            this.splitLevelValueView.SplitterDistance = 350;
            this.splitLevelValueView.TabIndex = 1;

            // gridOptions
            this.gridOptions.AllowUserToAddRows = false;
            this.gridOptions.AllowUserToDeleteRows = false;
            this.gridOptions.AllowUserToResizeColumns = false;
            this.gridOptions.AllowUserToResizeRows = false;
            this.gridOptions.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.gridOptions.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridOptions.Columns.AddRange(new DataGridViewColumn[] { this.colLabel, this.colSpec });
            this.gridOptions.ContextMenuStrip = this.menuPrefill;
            this.gridOptions.Dock = DockStyle.Fill;
            this.gridOptions.GridColor = System.Drawing.SystemColors.Control;
            this.gridOptions.Location = new System.Drawing.Point(0, 0);
            this.gridOptions.Name = "gridOptions";
            this.gridOptions.RowHeadersVisible = false;
            this.gridOptions.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.gridOptions.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.gridOptions.ShowEditingIcon = false;
            this.gridOptions.ShowRowNumbers = false;
            this.gridOptions.Size = new System.Drawing.Size(300, 350);
            this.gridOptions.TabIndex = 0;
            this.gridOptions.CellValueChanged += new DataGridViewCellEventHandler(this.gridOptions_CellValueChanged);
            this.gridOptions.CurrentCellChanged += new EventHandler(this.gridOptions_CurrentCellChanged);

            // colLabel
            this.colLabel.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            labelCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            labelCellStyle.WrapMode = DataGridViewTriState.False;
            this.colLabel.DefaultCellStyle = labelCellStyle;
            this.colLabel.HeaderText = "Independent Variable";
            this.colLabel.Name = "colLabel";
            this.colLabel.ReadOnly = true;
            this.colLabel.SortMode = DataGridViewColumnSortMode.NotSortable;

            // colSpec
            this.colSpec.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            specCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.colSpec.DefaultCellStyle = specCellStyle;
            this.colSpec.FillWeight = 1F;
            this.colSpec.HeaderText = "Value";
            this.colSpec.Locale = new System.Globalization.CultureInfo("en-US");
            this.colSpec.Name = "colSpec";
            this.colSpec.SortMode = DataGridViewColumnSortMode.NotSortable;

            // lvLevelValues
            this.lvLevelValues.Columns.AddRange(new ColumnHeader[] { this.columnLevel, this.columnLabel, this.columnValue });
            this.lvLevelValues.Dock = DockStyle.Fill;
            this.lvLevelValues.FullRowSelect = true;
            this.lvLevelValues.Location = new System.Drawing.Point(0, 0);
            this.lvLevelValues.Name = "lvLevelValues";
            this.lvLevelValues.Size = new System.Drawing.Size(300, 146);
            this.lvLevelValues.TabIndex = 0;
            this.lvLevelValues.UseCompatibleStateImageBehavior = false;
            this.lvLevelValues.View = View.Details;
            this.lvLevelValues.DoubleClick += new EventHandler(this.lvLevelValues_DoubleClick);

            // columnLevel
            this.columnLevel.Text = "Level";
            this.columnLevel.Width = 40;

            // columnLabel
            this.columnLabel.Text = "Label";
            this.columnLabel.Width = 175;

            // columnValue
            this.columnValue.Text = "Value";
            this.columnValue.Width = 75;

            // menuPrefill
            this.menuPrefill.Items.AddRange(new ToolStripItem[] { this.menuItemSetFirst, this.menuItemSetLast });
            this.menuPrefill.Name = "menuPrefill";
            this.menuPrefill.Size = new System.Drawing.Size(192, 70);

            // menuItemSetFirst
            this.menuItemSetFirst.Name = "menuItemSetFirst";
            this.menuItemSetFirst.Size = new System.Drawing.Size(191, 22);
            this.menuItemSetFirst.Text = "Set all to first category";
            this.menuItemSetFirst.Click += new EventHandler(this.menuItemSetFirst_Click);

            // menuItemSetLast
            this.menuItemSetLast.Name = "menuItemSetLast";
            this.menuItemSetLast.Size = new System.Drawing.Size(191, 22);
            this.menuItemSetLast.Text = "Set all to last category";
            this.menuItemSetLast.Click += new EventHandler(this.menuItemSetLast_Click);

            // MBCScenarioSpecGrid
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.splitLevelValueView);
            this.Name = "MBCScenarioSpecGrid";
            this.Size = new System.Drawing.Size(300, 500);
            this.splitLevelValueView.Panel1.ResumeLayout(false);
            this.splitLevelValueView.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.splitLevelValueView).EndInit();
            this.splitLevelValueView.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)this.gridOptions).EndInit();
            this.menuPrefill.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
