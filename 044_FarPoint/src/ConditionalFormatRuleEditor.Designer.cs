partial class ConditionalFormatRuleEditor
{
  /// <summary>
  /// Required designer variable.
  /// </summary>
  private System.ComponentModel.IContainer components = null;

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

  #region Component Designer generated code
  /// <summary>
  /// Required method for Designer support - do not modify
  /// the contents of this method with the code editor.
  /// </summary>
  private void InitializeComponent()
  {
    this.components = new System.ComponentModel.Container();
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionalStyleEditorForm));
    this.m_stringType = new System.Windows.Forms.ToolStripMenuItem();
    this.m_dateTimeType = new System.Windows.Forms.ToolStripMenuItem();
    this.m_numberType = new System.Windows.Forms.ToolStripMenuItem();
    this.m_valueTypeImageList = new System.Windows.Forms.ImageList(this.components);
    this.m_paramTypeContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
    this.m_cellStylePropertyGrid = new System.Windows.Forms.PropertyGrid();
    this.m_cellStyleComboBox = new System.Windows.Forms.ComboBox();
    this.m_cellStyleLabel = new System.Windows.Forms.Label();
    this.m_deleteBtn = new System.Windows.Forms.Button();
    this.m_moveDownBtn = new System.Windows.Forms.Button();
    this.m_moveUpBtn = new System.Windows.Forms.Button();
    this.m_conditionLabel = new System.Windows.Forms.Label();
    this.m_conditionGroupBox = new System.Windows.Forms.GroupBox();
    this.m_param2Panel = new System.Windows.Forms.Panel();
    this.m_textBox2 = new System.Windows.Forms.TextBox();
    this.m_dateTimePicker2 = new System.Windows.Forms.DateTimePicker();
    this.m_numericUpDown2 = new System.Windows.Forms.NumericUpDown();
    this.m_param1Panel = new System.Windows.Forms.Panel();
    this.m_textBox1 = new System.Windows.Forms.TextBox();
    this.m_dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
    this.m_numericUpDown1 = new System.Windows.Forms.NumericUpDown();
    this.m_valueTypeButton = new System.Windows.Forms.Button();
    this.m_cellValueLabel = new System.Windows.Forms.Label();
    this.m_itemsComboBox2 = new System.Windows.Forms.ComboBox();
    this.m_itemsListBox = new System.Windows.Forms.ListBox();
    this.m_addBtn = new System.Windows.Forms.Button();
    this.m_itemsComboBox1 = new System.Windows.Forms.ComboBox();
    this.m_tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
    this.m_preview = new CellStylePreviewPanel();
    this.m_paramTypeContextMenuStrip.SuspendLayout();
    this.m_conditionGroupBox.SuspendLayout();
    this.m_param2Panel.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown2)).BeginInit();
    this.m_param1Panel.SuspendLayout();
    ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown1)).BeginInit();
    this.m_tableLayoutPanel1.SuspendLayout();
    this.SuspendLayout();
    // 
    // stringType
    // 
    this.m_stringType.Image = ((System.Drawing.Image)(resources.GetObject("stringType.Image")));
    this.m_stringType.ImageTransparentColor = System.Drawing.Color.Fuchsia;
    this.m_stringType.Name = "stringType";
    this.m_stringType.Size = new System.Drawing.Size(125, 22);
    this.m_stringType.Text = "String";
    this.m_stringType.Click += new System.EventHandler(this.m_stringType_Click);
    // 
    // dateTimeType
    // 
    this.m_dateTimeType.Image = ((System.Drawing.Image)(resources.GetObject("dateTimeType.Image")));
    this.m_dateTimeType.ImageTransparentColor = System.Drawing.Color.Fuchsia;
    this.m_dateTimeType.Name = "dateTimeType";
    this.m_dateTimeType.Size = new System.Drawing.Size(125, 22);
    this.m_dateTimeType.Text = "DateTime";
    this.m_dateTimeType.Click += new System.EventHandler(this.m_dateTimeType_Click);
    // 
    // numberType
    // 
    this.m_numberType.Image = ((System.Drawing.Image)(resources.GetObject("numberType.Image")));
    this.m_numberType.ImageTransparentColor = System.Drawing.Color.Fuchsia;
    this.m_numberType.Name = "numberType";
    this.m_numberType.Size = new System.Drawing.Size(125, 22);
    this.m_numberType.Text = "Number";
    this.m_numberType.Click += new System.EventHandler(this.m_numberType_Click);
    // 
    // m_valueTypeImageList
    // 
    this.m_valueTypeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("valueTypeImageList.ImageStream")));
    this.m_valueTypeImageList.TransparentColor = System.Drawing.Color.Fuchsia;
    this.m_valueTypeImageList.Images.SetKeyName(0, "TextBoxCell.bmp");
    this.m_valueTypeImageList.Images.SetKeyName(1, "NumericUpDown.bmp");
    this.m_valueTypeImageList.Images.SetKeyName(2, "DateTimePickerCell.bmp");
    // 
    // paramTypeContextMenuStrip
    // 
    this.m_paramTypeContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
          this.m_stringType,
          this.m_numberType,
          this.m_dateTimeType});
    this.m_paramTypeContextMenuStrip.Name = "paramTypeContextMenuStrip";
    this.m_paramTypeContextMenuStrip.Size = new System.Drawing.Size(126, 70);
    // 
    // cellStylePropertyGrid
    // 
    this.m_cellStylePropertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
          | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right));
    this.m_cellStylePropertyGrid.Location = new System.Drawing.Point(2, 2);
    this.m_cellStylePropertyGrid.Margin = new System.Windows.Forms.Padding(2);
    this.m_cellStylePropertyGrid.Name = "cellStylePropertyGrid";
    this.m_cellStylePropertyGrid.Size = new System.Drawing.Size(308, 209);
    this.m_cellStylePropertyGrid.TabIndex = 10;
    this.m_cellStylePropertyGrid.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.m_cellStylePropertyGrid_PropertyValueChanged);
    // 
    // cellStyleComboBox
    // 
    this.m_cellStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_cellStyleComboBox.FormattingEnabled = true;
    this.m_cellStyleComboBox.Items.AddRange(new object[] {
          "CellStyle",
          "NamedCellStyle"});
    this.m_cellStyleComboBox.Location = new System.Drawing.Point(451, 118);
    this.m_cellStyleComboBox.Name = "cellStyleComboBox";
    this.m_cellStyleComboBox.Size = new System.Drawing.Size(132, 21);
    this.m_cellStyleComboBox.TabIndex = 9;
    this.m_cellStyleComboBox.SelectedIndexChanged += new System.EventHandler(this.m_cellStyleComboBox_SelectedIndexChanged);
    // 
    // cellStyleLabel
    // 
    this.m_cellStyleLabel.AutoSize = true;
    this.m_cellStyleLabel.Location = new System.Drawing.Point(326, 121);
    this.m_cellStyleLabel.Name = "cellStyleLabel";
    this.m_cellStyleLabel.Size = new System.Drawing.Size(73, 13);
    this.m_cellStyleLabel.TabIndex = 8;
    this.m_cellStyleLabel.Text = "CellStyle type:";
    // 
    // deleteBtn
    // 
    this.m_deleteBtn.Image = ((System.Drawing.Image)(resources.GetObject("deleteBtn.Image")));
    this.m_deleteBtn.Location = new System.Drawing.Point(277, 100);
    this.m_deleteBtn.Name = "deleteBtn";
    this.m_deleteBtn.Size = new System.Drawing.Size(25, 22);
    this.m_deleteBtn.TabIndex = 6;
    this.m_deleteBtn.UseVisualStyleBackColor = true;
    this.m_deleteBtn.Click += new System.EventHandler(this.m_deleteBtn_Click);
    // 
    // moveDownBtn
    // 
    this.m_moveDownBtn.Image = ((System.Drawing.Image)(resources.GetObject("moveDownBtn.Image")));
    this.m_moveDownBtn.Location = new System.Drawing.Point(277, 72);
    this.m_moveDownBtn.Name = "moveDownBtn";
    this.m_moveDownBtn.Size = new System.Drawing.Size(25, 22);
    this.m_moveDownBtn.TabIndex = 5;
    this.m_moveDownBtn.UseVisualStyleBackColor = true;
    this.m_moveDownBtn.Click += new System.EventHandler(this.m_moveDownBtn_Click);
    // 
    // moveUpBtn
    // 
    this.m_moveUpBtn.Image = ((System.Drawing.Image)(resources.GetObject("moveUpBtn.Image")));
    this.m_moveUpBtn.Location = new System.Drawing.Point(277, 49);
    this.m_moveUpBtn.Name = "moveUpBtn";
    this.m_moveUpBtn.Size = new System.Drawing.Size(25, 22);
    this.m_moveUpBtn.TabIndex = 4;
    this.m_moveUpBtn.UseVisualStyleBackColor = true;
    this.m_moveUpBtn.Click += new System.EventHandler(this.m_moveUpBtn_Click);
    // 
    // conditionLabel
    // 
    this.m_conditionLabel.AutoSize = true;
    this.m_conditionLabel.Location = new System.Drawing.Point(2, 12);
    this.m_conditionLabel.Name = "conditionLabel";
    this.m_conditionLabel.Size = new System.Drawing.Size(54, 13);
    this.m_conditionLabel.TabIndex = 0;
    this.m_conditionLabel.Text = "Condition:";
    // 
    // conditionGroupBox
    // 
    this.m_conditionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right)));
    this.m_conditionGroupBox.Controls.Add(this.m_param2Panel);
    this.m_conditionGroupBox.Controls.Add(this.m_param1Panel);
    this.m_conditionGroupBox.Controls.Add(this.m_valueTypeButton);
    this.m_conditionGroupBox.Controls.Add(this.m_cellValueLabel);
    this.m_conditionGroupBox.Controls.Add(this.m_itemsComboBox2);
    this.m_conditionGroupBox.Location = new System.Drawing.Point(328, 2);
    this.m_conditionGroupBox.Name = "conditionGroupBox";
    this.m_conditionGroupBox.Size = new System.Drawing.Size(313, 101);
    this.m_conditionGroupBox.TabIndex = 7;
    this.m_conditionGroupBox.TabStop = false;
    this.m_conditionGroupBox.Text = "Condition";
    // 
    // param2Panel
    // 
    this.m_param2Panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.m_param2Panel.Controls.Add(this.m_textBox2);
    this.m_param2Panel.Controls.Add(this.m_dateTimePicker2);
    this.m_param2Panel.Controls.Add(this.m_numericUpDown2);
    this.m_param2Panel.Enabled = false;
    this.m_param2Panel.Location = new System.Drawing.Point(85, 66);
    this.m_param2Panel.Name = "param2Panel";
    this.m_param2Panel.Size = new System.Drawing.Size(170, 22);
    this.m_param2Panel.TabIndex = 4;
    // 
    // textBox2
    // 
    this.m_textBox2.Dock = System.Windows.Forms.DockStyle.Fill;
    this.m_textBox2.Location = new System.Drawing.Point(0, 0);
    this.m_textBox2.Name = "textBox2";
    this.m_textBox2.Size = new System.Drawing.Size(170, 20);
    this.m_textBox2.TabIndex = 0;
    this.m_textBox2.TextChanged += new System.EventHandler(this.m_textBox2_TextChanged);
    // 
    // dateTimePicker2
    // 
    this.m_dateTimePicker2.CustomFormat = "yyyy/MM/dd HH:mm:ss";
    this.m_dateTimePicker2.Dock = System.Windows.Forms.DockStyle.Fill;
    this.m_dateTimePicker2.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
    this.m_dateTimePicker2.Location = new System.Drawing.Point(0, 0);
    this.m_dateTimePicker2.Name = "dateTimePicker2";
    this.m_dateTimePicker2.Size = new System.Drawing.Size(170, 20);
    this.m_dateTimePicker2.TabIndex = 2;
    this.m_dateTimePicker2.Visible = false;
    this.m_dateTimePicker2.ValueChanged += new System.EventHandler(this.m_dateTimePicker2_ValueChanged);
    // 
    // numericUpDown2
    // 
    this.m_numericUpDown2.Dock = System.Windows.Forms.DockStyle.Fill;
    this.m_numericUpDown2.Location = new System.Drawing.Point(0, 0);
    this.m_numericUpDown2.Name = "numericUpDown2";
    this.m_numericUpDown2.Size = new System.Drawing.Size(170, 20);
    this.m_numericUpDown2.TabIndex = 1;
    this.m_numericUpDown2.Visible = false;
    this.m_numericUpDown2.ValueChanged += new System.EventHandler(this.m_numericUpDown2_ValueChanged);
    // 
    // param1Panel
    // 
    this.m_param1Panel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.m_param1Panel.Controls.Add(this.m_textBox1);
    this.m_param1Panel.Controls.Add(this.m_dateTimePicker1);
    this.m_param1Panel.Controls.Add(this.m_numericUpDown1);
    this.m_param1Panel.Enabled = false;
    this.m_param1Panel.Location = new System.Drawing.Point(85, 40);
    this.m_param1Panel.Name = "param1Panel";
    this.m_param1Panel.Size = new System.Drawing.Size(170, 22);
    this.m_param1Panel.TabIndex = 3;
    // 
    // textBox1
    // 
    this.m_textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
    this.m_textBox1.Location = new System.Drawing.Point(0, 0);
    this.m_textBox1.Name = "textBox1";
    this.m_textBox1.Size = new System.Drawing.Size(170, 20);
    this.m_textBox1.TabIndex = 0;
    this.m_textBox1.TextChanged += new System.EventHandler(this.m_textBox1_TextChanged);
    // 
    // dateTimePicker1
    // 
    this.m_dateTimePicker1.CustomFormat = "yyyy/MM/dd HH:mm:ss";
    this.m_dateTimePicker1.Dock = System.Windows.Forms.DockStyle.Fill;
    this.m_dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
    this.m_dateTimePicker1.Location = new System.Drawing.Point(0, 0);
    this.m_dateTimePicker1.Name = "dateTimePicker1";
    this.m_dateTimePicker1.Size = new System.Drawing.Size(170, 20);
    this.m_dateTimePicker1.TabIndex = 2;
    this.m_dateTimePicker1.Visible = false;
    this.m_dateTimePicker1.ValueChanged += new System.EventHandler(this.m_dateTimePicker1_ValueChanged);
    // 
    // numericUpDown1
    // 
    this.m_numericUpDown1.Dock = System.Windows.Forms.DockStyle.Fill;
    this.m_numericUpDown1.Location = new System.Drawing.Point(0, 0);
    this.m_numericUpDown1.Name = "numericUpDown1";
    this.m_numericUpDown1.Size = new System.Drawing.Size(170, 20);
    this.m_numericUpDown1.TabIndex = 1;
    this.m_numericUpDown1.Visible = false;
    this.m_numericUpDown1.ValueChanged += new System.EventHandler(this.m_numericUpDown1_ValueChanged);
    // 
    // valueTypeButton
    // 
    this.m_valueTypeButton.ContextMenuStrip = this.m_paramTypeContextMenuStrip;
    this.m_valueTypeButton.Enabled = false;
    this.m_valueTypeButton.FlatAppearance.BorderSize = 0;
    this.m_valueTypeButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
    this.m_valueTypeButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
    this.m_valueTypeButton.ImageIndex = 0;
    this.m_valueTypeButton.ImageList = this.m_valueTypeImageList;
    this.m_valueTypeButton.Location = new System.Drawing.Point(261, 12);
    this.m_valueTypeButton.Name = "valueTypeButton";
    this.m_valueTypeButton.Size = new System.Drawing.Size(37, 22);
    this.m_valueTypeButton.TabIndex = 2;
    this.m_valueTypeButton.UseVisualStyleBackColor = true;
    this.m_valueTypeButton.Click += new System.EventHandler(this.m_valueTypeButton_Click);
    this.m_valueTypeButton.Paint += new System.Windows.Forms.PaintEventHandler(this.m_valueTypeButton_Paint);
    // 
    // cellValueLabel
    // 
    this.m_cellValueLabel.AutoSize = true;
    this.m_cellValueLabel.Location = new System.Drawing.Point(6, 17);
    this.m_cellValueLabel.Name = "cellValueLabel";
    this.m_cellValueLabel.Size = new System.Drawing.Size(66, 13);
    this.m_cellValueLabel.TabIndex = 0;
    this.m_cellValueLabel.Text = "Cell value is:";
    // 
    // itemsComboBox2
    // 
    this.m_itemsComboBox2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_itemsComboBox2.FormattingEnabled = true;
    this.m_itemsComboBox2.Location = new System.Drawing.Point(85, 13);
    this.m_itemsComboBox2.MaxDropDownItems = 100;
    this.m_itemsComboBox2.Name = "itemsComboBox2";
    this.m_itemsComboBox2.Size = new System.Drawing.Size(170, 21);
    this.m_itemsComboBox2.TabIndex = 1;
    this.m_itemsComboBox2.SelectedIndexChanged += new System.EventHandler(this.m_itemsComboBox2_SelectedIndexChanged);
    // 
    // itemsListBox
    // 
    this.m_itemsListBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
          | System.Windows.Forms.AnchorStyles.Left)));
    this.m_itemsListBox.FormattingEnabled = true;
    this.m_itemsListBox.HorizontalScrollbar = true;
    this.m_itemsListBox.IntegralHeight = false;
    this.m_itemsListBox.Location = new System.Drawing.Point(0, 49);
    this.m_itemsListBox.Name = "itemsListBox";
    this.m_itemsListBox.Size = new System.Drawing.Size(271, 414);
    this.m_itemsListBox.TabIndex = 3;
    this.m_itemsListBox.SelectedIndexChanged += new System.EventHandler(this.m_itemsListBox_SelectedIndexChanged);
    // 
    // addBtn
    // 
    this.m_addBtn.Location = new System.Drawing.Point(214, 9);
    this.m_addBtn.Name = "addBtn";
    this.m_addBtn.Size = new System.Drawing.Size(57, 23);
    this.m_addBtn.TabIndex = 2;
    this.m_addBtn.Text = "Add";
    this.m_addBtn.UseVisualStyleBackColor = true;
    this.m_addBtn.Click += new System.EventHandler(this.m_addBtn_Click);
    // 
    // itemsComboBox1
    // 
    this.m_itemsComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
    this.m_itemsComboBox1.FormattingEnabled = true;
    this.m_itemsComboBox1.Location = new System.Drawing.Point(62, 9);
    this.m_itemsComboBox1.MaxDropDownItems = 100;
    this.m_itemsComboBox1.Name = "itemsComboBox1";
    this.m_itemsComboBox1.Size = new System.Drawing.Size(143, 21);
    this.m_itemsComboBox1.TabIndex = 1;
    // 
    // tableLayoutPanel1
    // 
    this.m_tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
          | System.Windows.Forms.AnchorStyles.Left) 
          | System.Windows.Forms.AnchorStyles.Right));
    this.m_tableLayoutPanel1.ColumnCount = 1;
    this.m_tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
    this.m_tableLayoutPanel1.Controls.Add(this.m_preview, 0, 1);
    this.m_tableLayoutPanel1.Controls.Add(this.m_cellStylePropertyGrid, 0, 0);
    this.m_tableLayoutPanel1.Location = new System.Drawing.Point(329, 158);
    this.m_tableLayoutPanel1.Name = "tableLayoutPanel1";
    this.m_tableLayoutPanel1.RowCount = 2;
    this.m_tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
    this.m_tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
    this.m_tableLayoutPanel1.Size = new System.Drawing.Size(312, 305);
    this.m_tableLayoutPanel1.TabIndex = 12;
    // 
    // preview
    // 
    this.m_preview.Dock = System.Windows.Forms.DockStyle.Fill;
    this.m_preview.Location = new System.Drawing.Point(3, 216);
    this.m_preview.Name = "previewCellStylePanel1";
    this.m_preview.Size = new System.Drawing.Size(306, 86);
    this.m_preview.TabIndex = 11;
    this.m_preview.TabStop = false;
    // 
    // ConditionalFormatRuleEditor
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
    this.Controls.Add(this.m_tableLayoutPanel1);
    this.Controls.Add(this.m_deleteBtn);
    this.Controls.Add(this.m_cellStyleComboBox);
    this.Controls.Add(this.m_cellStyleLabel);
    this.Controls.Add(this.m_moveDownBtn);
    this.Controls.Add(this.m_moveUpBtn);
    this.Controls.Add(this.m_conditionLabel);
    this.Controls.Add(this.m_conditionGroupBox);
    this.Controls.Add(this.m_itemsListBox);
    this.Controls.Add(this.m_itemsComboBox1);
    this.Controls.Add(this.m_addBtn);
    this.MinimumSize = new System.Drawing.Size(641, 463);
    this.Name = "ConditionalFormattingRuleEditorUserControl";
    this.Size = new System.Drawing.Size(641, 463);
    this.m_paramTypeContextMenuStrip.ResumeLayout(false);
    this.m_conditionGroupBox.ResumeLayout(false);
    this.m_conditionGroupBox.PerformLayout();
    this.m_param2Panel.ResumeLayout(false);
    this.m_param2Panel.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown2)).EndInit();
    this.m_param1Panel.ResumeLayout(false);
    this.m_param1Panel.PerformLayout();
    ((System.ComponentModel.ISupportInitialize)(this.m_numericUpDown1)).EndInit();
    this.m_tableLayoutPanel1.ResumeLayout(false);
    this.ResumeLayout(false);
    this.PerformLayout();

  }
  #endregion

  private System.Windows.Forms.ToolStripMenuItem m_stringType;
  private System.Windows.Forms.ToolStripMenuItem m_dateTimeType;
  private System.Windows.Forms.ToolStripMenuItem m_numberType;
  private System.Windows.Forms.ImageList m_valueTypeImageList;
  private System.Windows.Forms.ContextMenuStrip m_paramTypeContextMenuStrip;
  private System.Windows.Forms.PropertyGrid m_cellStylePropertyGrid;
  private System.Windows.Forms.ComboBox m_cellStyleComboBox;
  private System.Windows.Forms.Label m_cellStyleLabel;
  private System.Windows.Forms.Button m_deleteBtn;
  private System.Windows.Forms.Button m_moveDownBtn;
  private System.Windows.Forms.Button m_moveUpBtn;
  private System.Windows.Forms.Label m_conditionLabel;
  private System.Windows.Forms.GroupBox m_conditionGroupBox;
  private System.Windows.Forms.Panel m_param2Panel;
  private System.Windows.Forms.TextBox m_textBox2;
  private System.Windows.Forms.DateTimePicker m_dateTimePicker2;
  private System.Windows.Forms.NumericUpDown m_numericUpDown2;
  private System.Windows.Forms.Panel m_param1Panel;
  private System.Windows.Forms.TextBox m_textBox1;
  private System.Windows.Forms.DateTimePicker m_dateTimePicker1;
  private System.Windows.Forms.NumericUpDown m_numericUpDown1;
  private System.Windows.Forms.Button m_valueTypeButton;
  private System.Windows.Forms.Label m_cellValueLabel;
  private System.Windows.Forms.ComboBox m_itemsComboBox2;
  private System.Windows.Forms.ListBox m_itemsListBox;
  private System.Windows.Forms.Button m_addBtn;
  private System.Windows.Forms.ComboBox m_itemsComboBox1;
  private CellStylePreviewPanel m_preview;
  private System.Windows.Forms.TableLayoutPanel m_tableLayoutPanel1;

}
