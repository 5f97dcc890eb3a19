partial class ConditionalFormattingRuleEditor
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.ToolStripMenuItem stringType;
    private System.Windows.Forms.ToolStripMenuItem dateTimeType;
    private System.Windows.Forms.ToolStripMenuItem numberType;
    private System.Windows.Forms.ImageList valueTypeImageList;
    private System.Windows.Forms.ContextMenuStrip paramTypeContextMenuStrip;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    //--------------------------------------------------------
    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionalStyleEditorForm));
        this.stringType = new System.Windows.Forms.ToolStripMenuItem();
        this.dateTimeType = new System.Windows.Forms.ToolStripMenuItem();
        this.numberType = new System.Windows.Forms.ToolStripMenuItem();
        this.valueTypeImageList = new System.Windows.Forms.ImageList(this.components);
        this.paramTypeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
        this.cellStylePropertyGrid = new System.Windows.Forms.PropertyGrid();
        this.cellStyleComboBox = new System.Windows.Forms.ComboBox();
        this.cellStyleLabel = new System.Windows.Forms.Label();
        this.deleteBtn = new System.Windows.Forms.Button();
        this.moveDownBtn = new System.Windows.Forms.Button();
        this.moveUpBtn = new System.Windows.Forms.Button();
        this.conditionLabel = new System.Windows.Forms.Label();
        this.conditionGroupBox = new System.Windows.Forms.GroupBox();
        this.param2Panel = new System.Windows.Forms.Panel();
        this.textBox2 = new System.Windows.Forms.TextBox();
        this.dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
        this.numericUpDown2 = new System.Windows.Forms.NumericUpDown();
        this.param1Panel = new System.Windows.Forms.Panel();
        this.textBox1 = new System.Windows.Forms.TextBox();
        this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
        this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
        this.valueTypeButton = new System.Windows.Forms.Button();
        this.cellValueLabel = new System.Windows.Forms.Label();
        this.itemsComboBox2 = new System.Windows.Forms.ComboBox();
        this.itemsListBox = new System.Windows.Forms.ListBox();
        this.addBtn = new System.Windows.Forms.Button();
        this.itemsComboBox1 = new System.Windows.Forms.ComboBox();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.conditionalStylePanel1 = new CellStylePreviewPanel();
        this.paramTypeContextMenuStrip.SuspendLayout();
        this.conditionGroupBox.SuspendLayout();
        this.param2Panel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).BeginInit();
        this.param1Panel.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // stringType
        // 
        this.stringType.Image = ((System.Drawing.Image)(resources.GetObject("stringType.Image")));
        this.stringType.ImageTransparentColor = System.Drawing.Color.Fuchsia;
        this.stringType.Name = "stringType";
        this.stringType.Size = new System.Drawing.Size(125, 22);
        this.stringType.Text = "String";
        this.stringType.Click += new System.EventHandler(this.stringType_Click);
        // 
        // dateTimeType
        // 
        this.dateTimeType.Image = ((System.Drawing.Image)(resources.GetObject("dateTimeType.Image")));
        this.dateTimeType.ImageTransparentColor = System.Drawing.Color.Fuchsia;
        this.dateTimeType.Name = "dateTimeType";
        this.dateTimeType.Size = new System.Drawing.Size(125, 22);
        this.dateTimeType.Text = "DateTime";
        this.dateTimeType.Click += new System.EventHandler(this.dateTimeType_Click);
        // 
        // numberType
        // 
        this.numberType.Image = ((System.Drawing.Image)(resources.GetObject("numberType.Image")));
        this.numberType.ImageTransparentColor = System.Drawing.Color.Fuchsia;
        this.numberType.Name = "numberType";
        this.numberType.Size = new System.Drawing.Size(125, 22);
        this.numberType.Text = "Number";
        this.numberType.Click += new System.EventHandler(this.numberType_Click);
        // 
        // valueTypeImageList
        // 
        this.valueTypeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("valueTypeImageList.ImageStream")));
        this.valueTypeImageList.TransparentColor = System.Drawing.Color.Fuchsia;
        this.valueTypeImageList.Images.SetKeyName(0, "TextBoxCell.bmp");
        this.valueTypeImageList.Images.SetKeyName(1, "NumericUpDown.bmp");
        this.valueTypeImageList.Images.SetKeyName(2, "DateTimePickerCell.bmp");
        // 
        // paramTypeContextMenuStrip
        // 
        this.paramTypeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
        this.stringType,
        this.numberType,
        this.dateTimeType});
        this.paramTypeContextMenuStrip.Name = "paramTypeContextMenuStrip";
        this.paramTypeContextMenuStrip.Size = new System.Drawing.Size(126, 70);
        // 
        // cellStylePropertyGrid
        // 
        this.cellStylePropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.cellStylePropertyGrid.Location = new System.Drawing.Point(2, 2);
        this.cellStylePropertyGrid.Margin = new System.Windows.Forms.Padding(2);
        this.cellStylePropertyGrid.Name = "cellStylePropertyGrid";
        this.cellStylePropertyGrid.Size = new System.Drawing.Size(308, 209);
        this.cellStylePropertyGrid.TabIndex = 10;
        this.cellStylePropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.cellStylePropertyGrid_PropertyValueChanged);
        // 
        // cellStyleComboBox
        // 
        this.cellStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cellStyleComboBox.FormattingEnabled = true;
        this.cellStyleComboBox.Items.AddRange(new object[] {
        "CellStyle",
        "NamedCellStyle"});
        this.cellStyleComboBox.Location = new System.Drawing.Point(451, 118);
        this.cellStyleComboBox.Name = "cellStyleComboBox";
        this.cellStyleComboBox.Size = new System.Drawing.Size(132, 21);
        this.cellStyleComboBox.TabIndex = 9;
        this.cellStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.cellStyleComboBox_SelectedIndexChanged);
        // 
        // cellStyleLabel
        // 
        this.cellStyleLabel.AutoSize = true;
        this.cellStyleLabel.Location = new System.Drawing.Point(326, 121);
        this.cellStyleLabel.Name = "cellStyleLabel";
        this.cellStyleLabel.Size = new System.Drawing.Size(73, 13);
        this.cellStyleLabel.TabIndex = 8;
        this.cellStyleLabel.Text = "CellStyle type:";
        // 
        // deleteBtn
        // 
        this.deleteBtn.Image = ((System.Drawing.Image)(resources.GetObject("deleteBtn.Image")));
        this.deleteBtn.Location = new System.Drawing.Point(277, 100);
        this.deleteBtn.Name = "deleteBtn";
        this.deleteBtn.Size = new System.Drawing.Size(25, 22);
        this.deleteBtn.TabIndex = 6;
        this.deleteBtn.UseVisualStyleBackColor = true;
        this.deleteBtn.Click += new System.EventHandler(this.deleteBtn_Click);
        // 
        // moveDownBtn
        // 
        this.moveDownBtn.Image = ((System.Drawing.Image)(resources.GetObject("moveDownBtn.Image")));
        this.moveDownBtn.Location = new System.Drawing.Point(277, 72);
        this.moveDownBtn.Name = "moveDownBtn";
        this.moveDownBtn.Size = new System.Drawing.Size(25, 22);
        this.moveDownBtn.TabIndex = 5;
        this.moveDownBtn.UseVisualStyleBackColor = true;
        this.moveDownBtn.Click += new System.EventHandler(this.moveDownBtn_Click);
        // 
        // moveUpBtn
        // 
        this.moveUpBtn.Image = ((System.Drawing.Image)(resources.GetObject("moveUpBtn.Image")));
        this.moveUpBtn.Location = new System.Drawing.Point(277, 49);
        this.moveUpBtn.Name = "moveUpBtn";
        this.moveUpBtn.Size = new System.Drawing.Size(25, 22);
        this.moveUpBtn.TabIndex = 4;
        this.moveUpBtn.UseVisualStyleBackColor = true;
        this.moveUpBtn.Click += new System.EventHandler(this.moveUpBtn_Click);
        // 
        // conditionLabel
        // 
        this.conditionLabel.AutoSize = true;
        this.conditionLabel.Location = new System.Drawing.Point(2, 12);
        this.conditionLabel.Name = "conditionLabel";
        this.conditionLabel.Size = new System.Drawing.Size(54, 13);
        this.conditionLabel.TabIndex = 0;
        this.conditionLabel.Text = "Condition:";
        // 
        // conditionGroupBox
        // 
        this.conditionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.conditionGroupBox.Controls.Add(this.param2Panel);
        this.conditionGroupBox.Controls.Add(this.param1Panel);
        this.conditionGroupBox.Controls.Add(this.valueTypeButton);
        this.conditionGroupBox.Controls.Add(this.cellValueLabel);
        this.conditionGroupBox.Controls.Add(this.itemsComboBox2);
        this.conditionGroupBox.Location = new System.Drawing.Point(328, 2);
        this.conditionGroupBox.Name = "conditionGroupBox";
        this.conditionGroupBox.Size = new System.Drawing.Size(313, 101);
        this.conditionGroupBox.TabIndex = 7;
        this.conditionGroupBox.TabStop = false;
        this.conditionGroupBox.Text = "Condition";
        // 
        // param2Panel
        // 
        this.param2Panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.param2Panel.Controls.Add(this.textBox2);
        this.param2Panel.Controls.Add(this.dateTimePicker2);
        this.param2Panel.Controls.Add(this.numericUpDown2);
        this.param2Panel.Enabled = false;
        this.param2Panel.Location = new System.Drawing.Point(85, 66);
        this.param2Panel.Name = "param2Panel";
        this.param2Panel.Size = new System.Drawing.Size(170, 22);
        this.param2Panel.TabIndex = 4;
        // 
        // textBox2
        // 
        this.textBox2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBox2.Location = new System.Drawing.Point(0, 0);
        this.textBox2.Name = "textBox2";
        this.textBox2.Size = new System.Drawing.Size(170, 20);
        this.textBox2.TabIndex = 0;
        this.textBox2.TextChanged += new System.EventHandler(this.textBox2_TextChanged);
        // 
        // dateTimePicker2
        // 
        this.dateTimePicker2.CustomFormat = "yyyy/MM/dd HH:mm:ss";
        this.dateTimePicker2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        this.dateTimePicker2.Location = new System.Drawing.Point(0, 0);
        this.dateTimePicker2.Name = "dateTimePicker2";
        this.dateTimePicker2.Size = new System.Drawing.Size(170, 20);
        this.dateTimePicker2.TabIndex = 2;
        this.dateTimePicker2.Visible = false;
        this.dateTimePicker2.ValueChanged += new System.EventHandler(this.dateTimePicker2_ValueChanged);
        // 
        // numericUpDown2
        // 
        this.numericUpDown2.Dock = System.Windows.Forms.DockStyle.Fill;
        this.numericUpDown2.Location = new System.Drawing.Point(0, 0);
        this.numericUpDown2.Name = "numericUpDown2";
        this.numericUpDown2.Size = new System.Drawing.Size(170, 20);
        this.numericUpDown2.TabIndex = 1;
        this.numericUpDown2.Visible = false;
        this.numericUpDown2.ValueChanged += new System.EventHandler(this.numericUpDown2_ValueChanged);
        // 
        // param1Panel
        // 
        this.param1Panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.param1Panel.Controls.Add(this.textBox1);
        this.param1Panel.Controls.Add(this.dateTimePicker1);
        this.param1Panel.Controls.Add(this.numericUpDown1);
        this.param1Panel.Enabled = false;
        this.param1Panel.Location = new System.Drawing.Point(85, 40);
        this.param1Panel.Name = "param1Panel";
        this.param1Panel.Size = new System.Drawing.Size(170, 22);
        this.param1Panel.TabIndex = 3;
        // 
        // textBox1
        // 
        this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.textBox1.Location = new System.Drawing.Point(0, 0);
        this.textBox1.Name = "textBox1";
        this.textBox1.Size = new System.Drawing.Size(170, 20);
        this.textBox1.TabIndex = 0;
        this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
        // 
        // dateTimePicker1
        // 
        this.dateTimePicker1.CustomFormat = "yyyy/MM/dd HH:mm:ss";
        this.dateTimePicker1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
        this.dateTimePicker1.Location = new System.Drawing.Point(0, 0);
        this.dateTimePicker1.Name = "dateTimePicker1";
        this.dateTimePicker1.Size = new System.Drawing.Size(170, 20);
        this.dateTimePicker1.TabIndex = 2;
        this.dateTimePicker1.Visible = false;
        this.dateTimePicker1.ValueChanged += new System.EventHandler(this.dateTimePicker1_ValueChanged);
        // 
        // numericUpDown1
        // 
        this.numericUpDown1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.numericUpDown1.Location = new System.Drawing.Point(0, 0);
        this.numericUpDown1.Name = "numericUpDown1";
        this.numericUpDown1.Size = new System.Drawing.Size(170, 20);
        this.numericUpDown1.TabIndex = 1;
        this.numericUpDown1.Visible = false;
        this.numericUpDown1.ValueChanged += new System.EventHandler(this.numericUpDown1_ValueChanged);
        // 
        // valueTypeButton
        // 
        this.valueTypeButton.ContextMenuStrip = this.paramTypeContextMenuStrip;
        this.valueTypeButton.Enabled = false;
        this.valueTypeButton.FlatAppearance.BorderSize = 0;
        this.valueTypeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        this.valueTypeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.valueTypeButton.ImageIndex = 0;
        this.valueTypeButton.ImageList = this.valueTypeImageList;
        this.valueTypeButton.Location = new System.Drawing.Point(261, 12);
        this.valueTypeButton.Name = "valueTypeButton";
        this.valueTypeButton.Size = new System.Drawing.Size(37, 22);
        this.valueTypeButton.TabIndex = 2;
        this.valueTypeButton.UseVisualStyleBackColor = true;
        this.valueTypeButton.Click += new System.EventHandler(this.itemTypeButton_Click);
        this.valueTypeButton.Paint += new System.Windows.Forms.PaintEventHandler(this.itemImageButton_Paint);
        // 
        // cellValueLabel
        // 
        this.cellValueLabel.AutoSize = true;
        this.cellValueLabel.Location = new System.Drawing.Point(6, 17);
        this.cellValueLabel.Name = "cellValueLabel";
        this.cellValueLabel.Size = new System.Drawing.Size(66, 13);
        this.cellValueLabel.TabIndex = 0;
        this.cellValueLabel.Text = "Cell value is:";
        // 
        // itemsComboBox2
        // 
        this.itemsComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.itemsComboBox2.FormattingEnabled = true;
        this.itemsComboBox2.Location = new System.Drawing.Point(85, 13);
        this.itemsComboBox2.MaxDropDownItems = 100;
        this.itemsComboBox2.Name = "itemsComboBox2";
        this.itemsComboBox2.Size = new System.Drawing.Size(170, 21);
        this.itemsComboBox2.TabIndex = 1;
        this.itemsComboBox2.SelectedIndexChanged += new System.EventHandler(this.itemComboBox_SelectedIndexChanged);
        // 
        // itemsListBox
        // 
        this.itemsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)));
        this.itemsListBox.FormattingEnabled = true;
        this.itemsListBox.HorizontalScrollbar = true;
        this.itemsListBox.IntegralHeight = false;
        this.itemsListBox.Location = new System.Drawing.Point(0, 49);
        this.itemsListBox.Name = "itemsListBox";
        this.itemsListBox.Size = new System.Drawing.Size(271, 414);
        this.itemsListBox.TabIndex = 3;
        this.itemsListBox.SelectedIndexChanged += new System.EventHandler(this.itemListBox_SelectedIndexChanged);
        // 
        // addBtn
        // 
        this.addBtn.Location = new System.Drawing.Point(214, 9);
        this.addBtn.Name = "addBtn";
        this.addBtn.Size = new System.Drawing.Size(57, 23);
        this.addBtn.TabIndex = 2;
        this.addBtn.Text = "Add";
        this.addBtn.UseVisualStyleBackColor = true;
        this.addBtn.Click += new System.EventHandler(this.addBtn_Click);
        // 
        // itemsComboBox1
        // 
        this.itemsComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.itemsComboBox1.FormattingEnabled = true;
        this.itemsComboBox1.Location = new System.Drawing.Point(62, 9);
        this.itemsComboBox1.MaxDropDownItems = 100;
        this.itemsComboBox1.Name = "itemsComboBox1";
        this.itemsComboBox1.Size = new System.Drawing.Size(143, 21);
        this.itemsComboBox1.TabIndex = 1;
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tableLayoutPanel1.ColumnCount = 1;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Controls.Add(this.conditionalStylePanel1, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.cellStylePropertyGrid, 0, 0);
        this.tableLayoutPanel1.Location = new System.Drawing.Point(329, 158);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 2;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanel1.Size = new System.Drawing.Size(312, 305);
        this.tableLayoutPanel1.TabIndex = 12;
        // 
        // conditionalStylePanel1
        // 
        this.conditionalStylePanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.conditionalStylePanel1.Location = new System.Drawing.Point(3, 216);
        this.conditionalStylePanel1.Name = "previewCellStylePanel1";
        this.conditionalStylePanel1.Size = new System.Drawing.Size(306, 86);
        this.conditionalStylePanel1.TabIndex = 11;
        this.conditionalStylePanel1.TabStop = false;
        // 
        // ConditionalFormattingRuleEditor
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.tableLayoutPanel1);
        this.Controls.Add(this.deleteBtn);
        this.Controls.Add(this.cellStyleComboBox);
        this.Controls.Add(this.cellStyleLabel);
        this.Controls.Add(this.moveDownBtn);
        this.Controls.Add(this.moveUpBtn);
        this.Controls.Add(this.conditionLabel);
        this.Controls.Add(this.conditionGroupBox);
        this.Controls.Add(this.itemsListBox);
        this.Controls.Add(this.itemsComboBox1);
        this.Controls.Add(this.addBtn);
        this.MinimumSize = new System.Drawing.Size(641, 463);
        this.Name = "ConditionalFormattingRuleEditorUserControl";
        this.Size = new System.Drawing.Size(641, 463);
        this.paramTypeContextMenuStrip.ResumeLayout(false);
        this.conditionGroupBox.ResumeLayout(false);
        this.conditionGroupBox.PerformLayout();
        this.param2Panel.ResumeLayout(false);
        this.param2Panel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDown2)).EndInit();
        this.param1Panel.ResumeLayout(false);
        this.param1Panel.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
        this.tableLayoutPanel1.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.PropertyGrid cellStylePropertyGrid;
    private System.Windows.Forms.ComboBox cellStyleComboBox;
    private System.Windows.Forms.Label cellStyleLabel;
    private System.Windows.Forms.Button deleteBtn;
    private System.Windows.Forms.Button moveDownBtn;
    private System.Windows.Forms.Button moveUpBtn;
    private System.Windows.Forms.Label conditionLabel;
    private System.Windows.Forms.GroupBox conditionGroupBox;
    private System.Windows.Forms.Panel param2Panel;
    private System.Windows.Forms.TextBox textBox2;
    private System.Windows.Forms.DateTimePicker dateTimePicker2;
    private System.Windows.Forms.NumericUpDown numericUpDown2;
    private System.Windows.Forms.Panel param1Panel;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.DateTimePicker dateTimePicker1;
    private System.Windows.Forms.NumericUpDown numericUpDown1;
    private System.Windows.Forms.Button valueTypeButton;
    private System.Windows.Forms.Label cellValueLabel;
    private System.Windows.Forms.ComboBox itemsComboBox2;
    private System.Windows.Forms.ListBox itemsListBox;
    private System.Windows.Forms.Button addBtn;
    private System.Windows.Forms.ComboBox itemsComboBox1;
    private CellStylePreviewPanel conditionalStylePanel1;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
}
