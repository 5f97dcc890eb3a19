partial class DataSourceConfig
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    [System.Diagnostics.DebuggerNonUserCode]
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
     [System.Diagnostics.DebuggerStepThrough]
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataSourceConfig));
        this.DataSourceLabel = new System.Windows.Forms.Label();
        this.DataTableLabel = new System.Windows.Forms.Label();
        this.DataTableCombo = new System.Windows.Forms.ComboBox();
        this.DataTableCombo.SelectedIndexChanged += new System.EventHandler(this.OnDataMemberChanged);
        this.DataSourceCombo = new System.Windows.Forms.ComboBox();
        this.DataSourceCombo.SelectedIndexChanged += new System.EventHandler(this.OnDataSourceChanged);
        this.DataSourceConfigButton = new System.Windows.Forms.Button();
        this.ColumnCountUpDown = new System.Windows.Forms.NumericUpDown();
        this.ColumnCountUpDown.ValueChanged += new System.EventHandler(this.OnColumnCountChanged);
        this.ColumnCountLabel = new System.Windows.Forms.Label();
        this.RowCountUpDown = new System.Windows.Forms.NumericUpDown();
        this.RowCountUpDown.ValueChanged += new System.EventHandler(this.OnRowCountChanged);
        this.RowCountLabel = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)(this.ColumnCountUpDown)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.RowCountUpDown)).BeginInit();
        this.SuspendLayout();
        // 
        // lbl_dataSource
        // 
        this.DataSourceLabel.AutoSize = true;
        this.DataSourceLabel.Location = new System.Drawing.Point(20, 49);
        this.DataSourceLabel.Name = "lbl_dataSource";
        this.DataSourceLabel.Size = new System.Drawing.Size(115, 13);
        this.DataSourceLabel.TabIndex = 0;
        this.DataSourceLabel.Text = "Select a &Data Source: ";
        this.DataSourceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // lbl_dataTable
        // 
        this.DataTableLabel.AutoSize = true;
        this.DataTableLabel.Location = new System.Drawing.Point(20, 82);
        this.DataTableLabel.Name = "lbl_dataTable";
        this.DataTableLabel.Size = new System.Drawing.Size(155, 13);
        this.DataTableLabel.TabIndex = 2;
        this.DataTableLabel.Text = "Select a &Table (Data Member): ";
        this.DataTableLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // cmb_dataTable
        // 
        this.DataTableCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.DataTableCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.DataTableCombo.FormattingEnabled = true;
        this.DataTableCombo.Location = new System.Drawing.Point(207, 78);
        this.DataTableCombo.Margin = new System.Windows.Forms.Padding(10);
        this.DataTableCombo.Name = "cmb_dataTable";
        this.DataTableCombo.Size = new System.Drawing.Size(165, 21);
        this.DataTableCombo.TabIndex = 3;
        // 
        // cmb_dataSource
        // 
        this.DataSourceCombo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.DataSourceCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.DataSourceCombo.FormattingEnabled = true;
        this.DataSourceCombo.Location = new System.Drawing.Point(207, 45);
        this.DataSourceCombo.Name = "cmb_dataSource";
        this.DataSourceCombo.Size = new System.Drawing.Size(165, 21);
        this.DataSourceCombo.TabIndex = 1;
        // 
        // btn_dataSource_config
        // 
        this.DataSourceConfigButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
        this.DataSourceConfigButton.Font = new System.Drawing.Font("Webdings", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(2)));
        this.DataSourceConfigButton.Image = ((System.Drawing.Image)(resources.GetObject("btn_dataSource_config.Image")));
        this.DataSourceConfigButton.Location = new System.Drawing.Point(377, 43);
        this.DataSourceConfigButton.Name = "btn_dataSource_config";
        this.DataSourceConfigButton.Size = new System.Drawing.Size(45, 24);
        this.DataSourceConfigButton.TabIndex = 8;
        this.DataSourceConfigButton.UseVisualStyleBackColor = true;
        this.DataSourceConfigButton.Visible = false;
        // 
        // nud_unbound_columnCount
        //             
        this.ColumnCountUpDown.Location = new System.Drawing.Point(207, 189);
        this.ColumnCountUpDown.Maximum = new decimal(new int[] {
        System.Int32.MaxValue,
        0,
        0,
        0});
        this.ColumnCountUpDown.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        -2147483648});
        this.ColumnCountUpDown.Name = "nud_unbound_columnCount";
        this.ColumnCountUpDown.Size = new System.Drawing.Size(165, 20);
        this.ColumnCountUpDown.TabIndex = 7;
        // 
        // lbl_unbound_columnCount
        // 
        this.ColumnCountLabel.AutoSize = true;
        this.ColumnCountLabel.Location = new System.Drawing.Point(20, 192);
        this.ColumnCountLabel.Name = "lbl_unbound_columnCount";
        this.ColumnCountLabel.Size = new System.Drawing.Size(76, 13);
        this.ColumnCountLabel.TabIndex = 6;
        this.ColumnCountLabel.Text = "C&olumn Count:";
        // 
        // nud_unbound_rowCount
        // 
        this.RowCountUpDown.Location = new System.Drawing.Point(207, 157);
        this.RowCountUpDown.Maximum = new decimal(new int[] {
        System.Int32.MaxValue,
        0,
        0,
        0});
        this.RowCountUpDown.Minimum = new decimal(new int[] {
        1,
        0,
        0,
        -2147483648});
        this.RowCountUpDown.Name = "nud_unbound_rowCount";
        this.RowCountUpDown.Size = new System.Drawing.Size(165, 20);
        this.RowCountUpDown.TabIndex = 5;
        // 
        // lbl_unbound_rowCount
        // 
        this.RowCountLabel.AutoSize = true;
        this.RowCountLabel.Location = new System.Drawing.Point(20, 160);
        this.RowCountLabel.Name = "lbl_unbound_rowCount";
        this.RowCountLabel.Size = new System.Drawing.Size(63, 13);
        this.RowCountLabel.TabIndex = 4;
        this.RowCountLabel.Text = "&Row Count:";
        // 
        // FpDataSourceConfig
        // 
        this.Controls.Add(this.ColumnCountUpDown);
        this.Controls.Add(this.ColumnCountLabel);
        this.Controls.Add(this.RowCountUpDown);
        this.Controls.Add(this.RowCountLabel);
        this.Controls.Add(this.DataSourceLabel);
        this.Controls.Add(this.DataTableLabel);
        this.Controls.Add(this.DataTableCombo);
        this.Controls.Add(this.DataSourceCombo);
        this.Controls.Add(this.DataSourceConfigButton);
        this.Name = "FpDataSourceConfig";
        this.Size = new System.Drawing.Size(475, 370);
        this.StepName = "Data Binding";
        ((System.ComponentModel.ISupportInitialize)(this.ColumnCountUpDown)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.RowCountUpDown)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    internal System.Windows.Forms.Label DataSourceLabel;
    internal System.Windows.Forms.Label DataTableLabel;
    internal System.Windows.Forms.ComboBox DataTableCombo;
    internal System.Windows.Forms.ComboBox DataSourceCombo;
    internal System.Windows.Forms.Button DataSourceConfigButton;
    internal System.Windows.Forms.NumericUpDown ColumnCountUpDown;
    internal System.Windows.Forms.Label ColumnCountLabel;
    internal System.Windows.Forms.NumericUpDown RowCountUpDown;
    internal System.Windows.Forms.Label RowCountLabel;
}
