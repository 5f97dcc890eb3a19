namespace BRASATEC.Desktop.WinForms.Mbc.Data
{
    partial class VariableInfoView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VariableInfoView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            this.splitContainerVarDep = new System.Windows.Forms.SplitContainer();
            this.splitContainerAttLev = new System.Windows.Forms.SplitContainer();
            this.toolStripVarTasks = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelVar = new System.Windows.Forms.ToolStripLabel();
            this.dbtOtherTasks = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuBuildFromFile = new System.Windows.Forms.ToolStripMenuItem();
            this.btPasteVarLabels = new System.Windows.Forms.ToolStripButton();
            this.btCopyVarLabels = new System.Windows.Forms.ToolStripButton();
            this.gridVariables = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.colAttLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVariableType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.menuVarType = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuIndependent = new System.Windows.Forms.ToolStripMenuItem();
            this.menuContinuous = new System.Windows.Forms.ToolStripMenuItem();
            this.menuDependent = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripCategories = new System.Windows.Forms.ToolStrip();
            this.toolStripLabelCategories = new System.Windows.Forms.ToolStripLabel();
            this.btPasteCat = new System.Windows.Forms.ToolStripDropDownButton();
            this.menuPasteCatLabels = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPasteCatValues = new System.Windows.Forms.ToolStripMenuItem();
            this.btCopyCatLabels = new System.Windows.Forms.ToolStripButton();
            this.btImportCategories = new System.Windows.Forms.ToolStripButton();
            this.gridCategories = new BRASATEC.Desktop.WinForms.Core.DataGridView();
            this.colLevLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colValue = new BRASATEC.Desktop.WinForms.Core.DataGridViewNumericTextBoxColumn();
            this.colCatOffstate = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.panelConditionalVariables = new BRASATEC.Desktop.WinForms.Core.GroupPanel();
            this.splitConditionalVars = new System.Windows.Forms.SplitContainer();
            this.lbVariable1 = new ConditionalDVView();
            this.lblDependentVariables = new System.Windows.Forms.Label();
            this.viewConditionalVariables = new ConditionalVariableSelector();
            this.lblSelectOption = new System.Windows.Forms.Label();
            this.lblDisabledMessage = new BRASATEC.Desktop.WinForms.Core.DisabledControlLabel();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerVarDep)).BeginInit();
            this.splitContainerVarDep.Panel1.SuspendLayout();
            this.splitContainerVarDep.Panel2.SuspendLayout();
            this.splitContainerVarDep.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAttLev)).BeginInit();
            this.splitContainerAttLev.Panel1.SuspendLayout();
            this.splitContainerAttLev.Panel2.SuspendLayout();
            this.splitContainerAttLev.SuspendLayout();
            this.toolStripVarTasks.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridVariables)).BeginInit();
            this.menuVarType.SuspendLayout();
            this.toolStripCategories.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCategories)).BeginInit();
            this.panelConditionalVariables.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitConditionalVars)).BeginInit();
            this.splitConditionalVars.Panel1.SuspendLayout();
            this.splitConditionalVars.Panel2.SuspendLayout();
            this.splitConditionalVars.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerVarDep
            // 
            this.splitContainerVarDep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainerVarDep.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerVarDep.Location = new System.Drawing.Point(0, 0);
            this.splitContainerVarDep.Name = "splitContainerVarDep";
            this.splitContainerVarDep.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerVarDep.Panel1.Controls.Add(this.splitContainerAttLev);
            this.splitContainerVarDep.Panel2.Controls.Add(this.panelConditionalVariables);
            this.splitContainerVarDep.Size = new System.Drawing.Size(800, 600);
            this.splitContainerVarDep.SplitterDistance = 400;
            this.splitContainerVarDep.TabIndex = 1;
            // 
            // splitContainerAttLev
            // 
            this.splitContainerAttLev.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainerAttLev.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerAttLev.Location = new System.Drawing.Point(0, 0);
            this.splitContainerAttLev.Name = "splitContainerAttLev";
            this.splitContainerAttLev.Panel1.Controls.Add(this.toolStripVarTasks);
            this.splitContainerAttLev.Panel1.Controls.Add(this.gridVariables);
            this.splitContainerAttLev.Panel2.Controls.Add(this.toolStripCategories);
            this.splitContainerAttLev.Panel2.Controls.Add(this.gridCategories);
            this.splitContainerAttLev.Size = new System.Drawing.Size(800, 400);
            this.splitContainerAttLev.SplitterDistance = 400;
            this.splitContainerAttLev.TabIndex = 0;
            // 
            // toolStripVarTasks
            // 
            this.toolStripVarTasks.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripVarTasks.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelVar,
            this.dbtOtherTasks,
            this.btPasteVarLabels,
            this.btCopyVarLabels});
            this.toolStripVarTasks.Location = new System.Drawing.Point(0, 0);
            this.toolStripVarTasks.Name = "toolStripVarTasks";
            this.toolStripVarTasks.Size = new System.Drawing.Size(398, 25);
            this.toolStripVarTasks.TabIndex = 0;
            this.toolStripVarTasks.Text = "toolStrip1";
            // 
            // toolStripLabelVar
            // 
            this.toolStripLabelVar.Name = "toolStripLabelVar";
            this.toolStripLabelVar.Size = new System.Drawing.Size(54, 22);
            this.toolStripLabelVar.Text = "Variables";
            // 
            // dbtOtherTasks
            // 
            this.dbtOtherTasks.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.dbtOtherTasks.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.dbtOtherTasks.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuBuildFromFile});
            this.dbtOtherTasks.Image = ((System.Drawing.Image)(resources.GetObject("dbtOtherTasks.Image")));
            this.dbtOtherTasks.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.dbtOtherTasks.Name = "dbtOtherTasks";
            this.dbtOtherTasks.Size = new System.Drawing.Size(82, 22);
            this.dbtOtherTasks.Text = "Other Tasks";
            this.dbtOtherTasks.ToolTipText = "Perform common tasks";
            // 
            // menuBuildFromFile
            // 
            this.menuBuildFromFile.Name = "menuBuildFromFile";
            this.menuBuildFromFile.Size = new System.Drawing.Size(285, 22);
            this.menuBuildFromFile.Text = "Build variable information from data file";
            this.menuBuildFromFile.Click += new System.EventHandler(this.VariableCell_BuildFromFile_Click);
            // 
            // btPasteVarLabels
            // 
            this.btPasteVarLabels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btPasteVarLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btPasteVarLabels.Image = global::BRASATEC.Desktop.WinForms.Mbc.Data.Properties.Resources.Paste;
            this.btPasteVarLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btPasteVarLabels.Name = "btPasteVarLabels";
            this.btPasteVarLabels.Size = new System.Drawing.Size(23, 22);
            this.btPasteVarLabels.Text = "toolStripButton1";
            this.btPasteVarLabels.ToolTipText = "Paste labels from clipboard";
            this.btPasteVarLabels.Click += new System.EventHandler(this.VariableCell_PasteVarLabels_Click);
            // 
            // btCopyVarLabels
            // 
            this.btCopyVarLabels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btCopyVarLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btCopyVarLabels.Image = global::BRASATEC.Desktop.WinForms.Mbc.Data.Properties.Resources.Copy;
            this.btCopyVarLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btCopyVarLabels.Name = "btCopyVarLabels";
            this.btCopyVarLabels.Size = new System.Drawing.Size(23, 22);
            this.btCopyVarLabels.Text = "toolStripButton1";
            this.btCopyVarLabels.ToolTipText = "Copy labels to clipboard";
            this.btCopyVarLabels.Click += new System.EventHandler(this.VariableCell_CopyVarLabels_Click);
            // 
            // gridVariables
            // 
            this.gridVariables.AllowSpacesToParseColumns = false;
            this.gridVariables.AllowUserToAddRows = false;
            this.gridVariables.AllowUserToDeleteRows = false;
            this.gridVariables.AllowUserToResizeRows = false;
            this.gridVariables.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridVariables.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridVariables.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridVariables.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.gridVariables.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridVariables.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colAttLabel,
            this.colVariableType});
            this.gridVariables.ContextMenuStrip = this.menuVarType;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridVariables.DefaultCellStyle = dataGridViewCellStyle2;
            this.gridVariables.EnableHeadersVisualStyles = false;
            this.gridVariables.GridColor = System.Drawing.SystemColors.Control;
            this.gridVariables.Location = new System.Drawing.Point(0, 25);
            this.gridVariables.Name = "gridVariables";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridVariables.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.gridVariables.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.gridVariables.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridVariables.ShowCellToolTips = false;
            this.gridVariables.ShowEditingIcon = false;
            this.gridVariables.Size = new System.Drawing.Size(398, 373);
            this.gridVariables.TabIndex = 1;
            this.gridVariables.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.VariableCell_CellValueChanged);
            this.gridVariables.CurrentCellChanged += new System.EventHandler(this.VariableCell_CurrentCellChanged);
            this.gridVariables.CurrentCellDirtyStateChanged += new System.EventHandler(this.VariableCell_CurrentCellDirtyStateChanged);
            // 
            // colAttLabel
            // 
            this.colAttLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colAttLabel.HeaderText = "Label";
            this.colAttLabel.Name = "colAttLabel";
            this.colAttLabel.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colAttLabel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colVariableType
            // 
            this.colVariableType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colVariableType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.colVariableType.HeaderText = "Variable Type";
            this.colVariableType.Name = "colVariableType";
            this.colVariableType.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colVariableType.Width = 78;
            // 
            // menuVarType
            // 
            this.menuVarType.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuIndependent,
            this.menuContinuous,
            this.menuDependent});
            this.menuVarType.Name = "menuVarType";
            this.menuVarType.Size = new System.Drawing.Size(215, 70);
            // 
            // menuIndependent
            // 
            this.menuIndependent.Name = "menuIndependent";
            this.menuIndependent.Size = new System.Drawing.Size(214, 22);
            this.menuIndependent.Text = "Independent (Categorical)";
            this.menuIndependent.Click += new System.EventHandler(this.VariableCell_IndependentMenu_Click);
            // 
            // menuContinuous
            // 
            this.menuContinuous.Name = "menuContinuous";
            this.menuContinuous.Size = new System.Drawing.Size(214, 22);
            this.menuContinuous.Text = "Independent (Continuous)";
            this.menuContinuous.Click += new System.EventHandler(this.VariableCell_ContinuousMenu_Click);
            // 
            // menuDependent
            // 
            this.menuDependent.Name = "menuDependent";
            this.menuDependent.Size = new System.Drawing.Size(214, 22);
            this.menuDependent.Text = "Dependent";
            this.menuDependent.Click += new System.EventHandler(this.VariableCell_DependentMenu_Click);
            // 
            // toolStripCategories
            // 
            this.toolStripCategories.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripCategories.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabelCategories,
            this.btPasteCat,
            this.btCopyCatLabels,
            this.btImportCategories});
            this.toolStripCategories.Location = new System.Drawing.Point(0, 0);
            this.toolStripCategories.Name = "toolStripCategories";
            this.toolStripCategories.Size = new System.Drawing.Size(394, 25);
            this.toolStripCategories.TabIndex = 0;
            this.toolStripCategories.Text = "toolStrip1";
            // 
            // toolStripLabelCategories
            // 
            this.toolStripLabelCategories.Name = "toolStripLabelCategories";
            this.toolStripLabelCategories.Size = new System.Drawing.Size(63, 22);
            this.toolStripLabelCategories.Text = "Categories";
            // 
            // btPasteCat
            // 
            this.btPasteCat.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btPasteCat.AutoToolTip = false;
            this.btPasteCat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btPasteCat.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuPasteCatLabels,
            this.menuPasteCatValues});
            this.btPasteCat.Image = global::BRASATEC.Desktop.WinForms.Mbc.Data.Properties.Resources.Paste;
            this.btPasteCat.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btPasteCat.Name = "btPasteCat";
            this.btPasteCat.Size = new System.Drawing.Size(29, 22);
            this.btPasteCat.Text = "toolStripDropDownButton1";
            // 
            // menuPasteCatLabels
            // 
            this.menuPasteCatLabels.Name = "menuPasteCatLabels";
            this.menuPasteCatLabels.Size = new System.Drawing.Size(247, 22);
            this.menuPasteCatLabels.Text = "Paste labels from clipboard";
            this.menuPasteCatLabels.Click += new System.EventHandler(this.CategoryCell_PasteCatLabels_Click);
            // 
            // menuPasteCatValues
            // 
            this.menuPasteCatValues.Name = "menuPasteCatValues";
            this.menuPasteCatValues.Size = new System.Drawing.Size(247, 22);
            this.menuPasteCatValues.Text = "Paste level values from clipboard";
            this.menuPasteCatValues.Click += new System.EventHandler(this.CategoryCell_PasteCatValues_Click);
            // 
            // btCopyCatLabels
            // 
            this.btCopyCatLabels.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btCopyCatLabels.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btCopyCatLabels.Image = global::BRASATEC.Desktop.WinForms.Mbc.Data.Properties.Resources.Copy;
            this.btCopyCatLabels.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btCopyCatLabels.Name = "btCopyCatLabels";
            this.btCopyCatLabels.Size = new System.Drawing.Size(23, 22);
            this.btCopyCatLabels.Text = "toolStripButton1";
            this.btCopyCatLabels.ToolTipText = "Copy labels to clipboard";
            this.btCopyCatLabels.Click += new System.EventHandler(this.CategoryCell_CopyCatLabels_Click);
            // 
            // btImportCategories
            // 
            this.btImportCategories.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.btImportCategories.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btImportCategories.Image = ((System.Drawing.Image)(resources.GetObject("btImportCategories.Image")));
            this.btImportCategories.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btImportCategories.Name = "btImportCategories";
            this.btImportCategories.Size = new System.Drawing.Size(23, 22);
            this.btImportCategories.Text = "toolStripButton1";
            this.btImportCategories.ToolTipText = "Import category labels and values from file";
            this.btImportCategories.Click += new System.EventHandler(this.CategoryCell_ImportCategories_Click);
            // 
            // gridCategories
            // 
            this.gridCategories.AllowSpacesToParseColumns = false;
            this.gridCategories.AllowUserToAddRows = false;
            this.gridCategories.AllowUserToDeleteRows = false;
            this.gridCategories.AllowUserToResizeRows = false;
            this.gridCategories.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridCategories.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gridCategories.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridCategories.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.gridCategories.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridCategories.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLevLabel,
            this.colValue,
            this.colCatOffstate});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.gridCategories.DefaultCellStyle = dataGridViewCellStyle5;
            this.gridCategories.EnableHeadersVisualStyles = false;
            this.gridCategories.GridColor = System.Drawing.SystemColors.Control;
            this.gridCategories.Location = new System.Drawing.Point(0, 25);
            this.gridCategories.MultiSelect = false;
            this.gridCategories.Name = "gridCategories";
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.gridCategories.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.gridCategories.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.gridCategories.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.gridCategories.ShowCellToolTips = false;
            this.gridCategories.ShowEditingIcon = false;
            this.gridCategories.Size = new System.Drawing.Size(394, 373);
            this.gridCategories.TabIndex = 1;
            this.gridCategories.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.CategoryCell_CellValueChanged);
            this.gridCategories.CurrentCellDirtyStateChanged += new System.EventHandler(this.CategoryCell_CurrentCellDirtyStateChanged);
            this.gridCategories.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.CategoryCell_DataError);
            // 
            // colLevLabel
            // 
            this.colLevLabel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colLevLabel.HeaderText = "Label";
            this.colLevLabel.Name = "colLevLabel";
            this.colLevLabel.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colLevLabel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colValue
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colValue.DefaultCellStyle = dataGridViewCellStyle7;
            this.colValue.FillWeight = 1F;
            this.colValue.HeaderText = "Value";
            this.colValue.Locale = new System.Globalization.CultureInfo("en-US");
            this.colValue.Name = "colValue";
            this.colValue.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colCatOffstate
            // 
            this.colCatOffstate.HeaderText = "Offstate";
            this.colCatOffstate.Name = "colCatOffstate";
            this.colCatOffstate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.colCatOffstate.Width = 50;
            // 
            // panelConditionalVariables
            // 
            this.panelConditionalVariables.BackColor = System.Drawing.SystemColors.Window;
            this.panelConditionalVariables.Controls.Add(this.splitConditionalVars);
            this.panelConditionalVariables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConditionalVariables.Location = new System.Drawing.Point(0, 0);
            this.panelConditionalVariables.Name = "panelConditionalVariables";
            this.panelConditionalVariables.Padding = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.panelConditionalVariables.ReverseGlyphs = true;
            this.panelConditionalVariables.Size = new System.Drawing.Size(798, 194);
            this.panelConditionalVariables.TabIndex = 0;
            this.panelConditionalVariables.TabStop = false;
            this.panelConditionalVariables.Text = "Conditional Dependent Variables";
            this.panelConditionalVariables.HeightChanged += new BRASATEC.Desktop.WinForms.Core.HeightChangedHandler(this.PanelConditionalVariables_HeightChanged);
            // 
            // splitConditionalVars
            // 
            this.splitConditionalVars.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitConditionalVars.Location = new System.Drawing.Point(3, 20);
            this.splitConditionalVars.Name = "splitConditionalVars";
            this.splitConditionalVars.Panel1.Controls.Add(this.lbVariable1);
            this.splitConditionalVars.Panel1.Controls.Add(this.lblDependentVariables);
            this.splitConditionalVars.Panel2.Controls.Add(this.viewConditionalVariables);
            this.splitConditionalVars.Panel2.Controls.Add(this.lblSelectOption);
            this.splitConditionalVars.Size = new System.Drawing.Size(792, 171);
            this.splitConditionalVars.SplitterDistance = 396;
            this.splitConditionalVars.TabIndex = 11;
            // 
            // lbVariable1
            // 
            this.lbVariable1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbVariable1.HorizontalScrollbar = true;
            this.lbVariable1.IntegralHeight = false;
            this.lbVariable1.Location = new System.Drawing.Point(0, 16);
            this.lbVariable1.Margin = new System.Windows.Forms.Padding(0);
            this.lbVariable1.Name = "lbVariable1";
            this.lbVariable1.Size = new System.Drawing.Size(396, 155);
            this.lbVariable1.TabIndex = 5;
            this.lbVariable1.SelectedIndexChanged += new System.EventHandler(this.Variable1_SelectedIndexChanged);
            // 
            // lblDependentVariables
            // 
            this.lblDependentVariables.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblDependentVariables.Location = new System.Drawing.Point(0, 0);
            this.lblDependentVariables.Margin = new System.Windows.Forms.Padding(0);
            this.lblDependentVariables.Name = "lblDependentVariables";
            this.lblDependentVariables.Size = new System.Drawing.Size(396, 16);
            this.lblDependentVariables.TabIndex = 3;
            this.lblDependentVariables.Text = "Dependent variables";
            // 
            // viewConditionalVariables
            // 
            this.viewConditionalVariables.CheckOnClick = true;
            this.viewConditionalVariables.Dock = System.Windows.Forms.DockStyle.Fill;
            this.viewConditionalVariables.FormattingEnabled = true;
            this.viewConditionalVariables.IntegralHeight = false;
            this.viewConditionalVariables.Location = new System.Drawing.Point(0, 16);
            this.viewConditionalVariables.Name = "viewConditionalVariables";
            this.viewConditionalVariables.Size = new System.Drawing.Size(392, 155);
            this.viewConditionalVariables.TabIndex = 6;
            this.viewConditionalVariables.SelectionChanged += new System.EventHandler(this.ConditionalVariables_SelectionChanged);
            // 
            // lblSelectOption
            // 
            this.lblSelectOption.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblSelectOption.Location = new System.Drawing.Point(0, 0);
            this.lblSelectOption.Margin = new System.Windows.Forms.Padding(0);
            this.lblSelectOption.Name = "lblSelectOption";
            this.lblSelectOption.Size = new System.Drawing.Size(392, 16);
            this.lblSelectOption.TabIndex = 7;
            this.lblSelectOption.Text = "Conditional upon";
            // 
            // lblDisabledMessage
            // 
            this.lblDisabledMessage.BackColor = System.Drawing.Color.Transparent;
            this.lblDisabledMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblDisabledMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDisabledMessage.ForeColor = System.Drawing.Color.Blue;
            this.lblDisabledMessage.Location = new System.Drawing.Point(0, 0);
            this.lblDisabledMessage.Name = "lblDisabledMessage";
            this.lblDisabledMessage.Opacity = 64;
            this.lblDisabledMessage.Size = new System.Drawing.Size(800, 600);
            this.lblDisabledMessage.TabIndex = 2;
            this.lblDisabledMessage.Text = "Changes to variables cannot be made while running counts or estimating utilities.";
            this.lblDisabledMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblDisabledMessage.Visible = false;
            // 
            // VariableInfoView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainerVarDep);
            this.Controls.Add(this.lblDisabledMessage);
            this.Name = "VariableInfoView";
            this.Size = new System.Drawing.Size(800, 600);
            this.splitContainerVarDep.Panel1.ResumeLayout(false);
            this.splitContainerVarDep.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerVarDep)).EndInit();
            this.splitContainerVarDep.ResumeLayout(false);
            this.splitContainerAttLev.Panel1.ResumeLayout(false);
            this.splitContainerAttLev.Panel1.PerformLayout();
            this.splitContainerAttLev.Panel2.ResumeLayout(false);
            this.splitContainerAttLev.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAttLev)).EndInit();
            this.splitContainerAttLev.ResumeLayout(false);
            this.toolStripVarTasks.ResumeLayout(false);
            this.toolStripVarTasks.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridVariables)).EndInit();
            this.menuVarType.ResumeLayout(false);
            this.toolStripCategories.ResumeLayout(false);
            this.toolStripCategories.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridCategories)).EndInit();
            this.panelConditionalVariables.ResumeLayout(false);
            this.splitConditionalVars.Panel1.ResumeLayout(false);
            this.splitConditionalVars.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitConditionalVars)).EndInit();
            this.splitConditionalVars.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private BRASATEC.Desktop.WinForms.Core.DataGridView gridVariables;
        private System.Windows.Forms.SplitContainer splitContainerVarDep;
        private System.Windows.Forms.SplitContainer splitContainerAttLev;
        private System.Windows.Forms.ToolStrip toolStripVarTasks;
        private BRASATEC.Desktop.WinForms.Core.DataGridView gridCategories;
        private System.Windows.Forms.ToolStripDropDownButton dbtOtherTasks;
        private System.Windows.Forms.ToolStripMenuItem menuBuildFromFile;
        private System.Windows.Forms.ToolStripLabel toolStripLabelVar;
        private System.Windows.Forms.ToolStrip toolStripCategories;
        private System.Windows.Forms.ToolStripLabel toolStripLabelCategories;
        private System.Windows.Forms.ToolStripButton btCopyVarLabels;
        private System.Windows.Forms.ToolStripButton btPasteVarLabels;
        private System.Windows.Forms.ToolStripButton btCopyCatLabels;
        private System.Windows.Forms.ToolStripDropDownButton btPasteCat;
        private System.Windows.Forms.ToolStripMenuItem menuPasteCatLabels;
        private System.Windows.Forms.ToolStripMenuItem menuPasteCatValues;
        private BRASATEC.Desktop.WinForms.Core.GroupPanel panelConditionalVariables;
        private System.Windows.Forms.SplitContainer splitConditionalVars;
        private ConditionalDVView lbVariable1;
        private System.Windows.Forms.Label lblDependentVariables;
        private ConditionalVariableSelector viewConditionalVariables;
        private System.Windows.Forms.Label lblSelectOption;
        private System.Windows.Forms.ToolStripButton btImportCategories;
        private BRASATEC.Desktop.WinForms.Core.DisabledControlLabel lblDisabledMessage;
        private System.Windows.Forms.ContextMenuStrip menuVarType;
        private System.Windows.Forms.ToolStripMenuItem menuIndependent;
        private System.Windows.Forms.ToolStripMenuItem menuContinuous;
        private System.Windows.Forms.ToolStripMenuItem menuDependent;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAttLabel;
        private System.Windows.Forms.DataGridViewComboBoxColumn colVariableType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLevLabel;
        private BRASATEC.Desktop.WinForms.Core.DataGridViewNumericTextBoxColumn colValue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCatOffstate;
    }
}
