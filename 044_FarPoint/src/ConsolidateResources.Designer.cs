partial class ConsolidateResources
{
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.lblSourceName = new System.Windows.Forms.Label();
        this.lblSourceNameValue = new System.Windows.Forms.Label();
        this.lblCustomName = new System.Windows.Forms.Label();
        this.txtCustomName = new System.Windows.Forms.TextBox();
        this.tabControl = new System.Windows.Forms.TabControl();
        this.tabPageSummary = new System.Windows.Forms.TabPage();
        this.tblSummary = new System.Windows.Forms.TableLayoutPanel();
        this.lblSummaryValueFieldByDesc2 = new System.Windows.Forms.Label();
        this.lblSummaryValueFieldBy = new System.Windows.Forms.Label();
        this.lblSummaryValueFieldByDesc1 = new System.Windows.Forms.Label();
        this.lstSummaryValue = new System.Windows.Forms.ListBox();
        this.pnlSummaryLine = new System.Windows.Forms.Panel();
        this.tabPageShowValuesAs = new System.Windows.Forms.TabPage();
        this.tblShowValue = new System.Windows.Forms.TableLayoutPanel();
        this.pnlShowValueLine = new System.Windows.Forms.Panel();
        this.lblShowValuesAs = new System.Windows.Forms.Label();
        this.tblShowValueBaseFiled = new System.Windows.Forms.TableLayoutPanel();
        this.lstBaseItem = new System.Windows.Forms.ListBox();
        this.lblBaseItem = new System.Windows.Forms.Label();
        this.lblBaseField = new System.Windows.Forms.Label();
        this.lstBaseField = new System.Windows.Forms.ListBox();
        this.cboShowValuesAs = new System.Windows.Forms.ComboBox();
        this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
        this.btnNumberFormat = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.btnOk = new System.Windows.Forms.Button();
        this.tblMain.SuspendLayout();
        this.tabControl.SuspendLayout();
        this.tabPageSummary.SuspendLayout();
        this.tblSummary.SuspendLayout();
        this.tabPageShowValuesAs.SuspendLayout();
        this.tblShowValue.SuspendLayout();
        this.tblShowValueBaseFiled.SuspendLayout();
        this.tblButtons.SuspendLayout();
        this.SuspendLayout();
        // 
        // tblMain
        // 
        this.tblMain.ColumnCount = 2;
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.Controls.Add(this.lblSourceNameValue, 1, 0);
        this.tblMain.Controls.Add(this.lblSourceName, 0, 0);
        this.tblMain.Controls.Add(this.lblCustomName, 0, 1);
        this.tblMain.Controls.Add(this.txtCustomName, 1, 1);
        this.tblMain.Controls.Add(this.tabControl, 0, 2);
        this.tblMain.Controls.Add(this.tblButtons, 1, 3);
        this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain.Location = new System.Drawing.Point(3, 3);
        this.tblMain.Name = "tblMain";
        this.tblMain.Padding = new System.Windows.Forms.Padding(3);
        this.tblMain.RowCount = 4;
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.Size = new System.Drawing.Size(441, 475);
        this.tblMain.TabIndex = 1;
        // 
        // lblSourceName
        // 
        this.lblSourceName.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSourceName.AutoSize = true;
        this.lblSourceName.Location = new System.Drawing.Point(6, 8);
        this.lblSourceName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
        this.lblSourceName.Name = "lblSourceName";
        this.lblSourceName.Size = new System.Drawing.Size(75, 13);
        this.lblSourceName.TabIndex = 0;
        this.lblSourceName.Text = "Source Name:";
        this.lblSourceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblSourceNameValue
        // 
        this.lblSourceNameValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSourceNameValue.AutoSize = true;
        this.lblSourceNameValue.Location = new System.Drawing.Point(88, 8);
        this.lblSourceNameValue.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
        this.lblSourceNameValue.Name = "lblSourceNameValue";
        this.lblSourceNameValue.Size = new System.Drawing.Size(70, 13);
        this.lblSourceNameValue.TabIndex = 2;
        this.lblSourceNameValue.Text = "Source name";
        this.lblSourceNameValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblCustomName
        // 
        this.lblCustomName.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblCustomName.AutoSize = true;
        this.lblCustomName.Location = new System.Drawing.Point(6, 32);
        this.lblCustomName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
        this.lblCustomName.Name = "lblCustomName";
        this.lblCustomName.Size = new System.Drawing.Size(76, 13);
        this.lblCustomName.TabIndex = 0;
        this.lblCustomName.Text = "&Custom Name:";
        this.lblCustomName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // txtCustomName
        // 
        this.txtCustomName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.txtCustomName.Location = new System.Drawing.Point(88, 29);
        this.txtCustomName.Name = "txtCustomName";
        this.txtCustomName.Size = new System.Drawing.Size(347, 20);
        this.txtCustomName.TabIndex = 1;
        // 
        // tabControl
        // 
        this.tblMain.SetColumnSpan(this.tabControl, 2);
        this.tabControl.Controls.Add(this.tabPageSummary);
        this.tabControl.Controls.Add(this.tabPageShowValuesAs);
        this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabControl.Location = new System.Drawing.Point(6, 55);
        this.tabControl.Name = "tabControl";
        this.tabControl.SelectedIndex = 0;
        this.tabControl.Size = new System.Drawing.Size(429, 386);
        this.tabControl.TabIndex = 2;
        // 
        // tabPageSummary
        // 
        this.tabPageSummary.Controls.Add(this.tblSummary);
        this.tabPageSummary.Location = new System.Drawing.Point(4, 22);
        this.tabPageSummary.Name = "tabPageSummary";
        this.tabPageSummary.Padding = new System.Windows.Forms.Padding(3);
        this.tabPageSummary.Size = new System.Drawing.Size(421, 360);
        this.tabPageSummary.TabIndex = 0;
        this.tabPageSummary.Text = "Summarize Values By";
        this.tabPageSummary.UseVisualStyleBackColor = true;
        // 
        // tblSummary
        // 
        this.tblSummary.ColumnCount = 1;
        this.tblSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblSummary.Controls.Add(this.lblSummaryValueFieldByDesc2, 0, 3);
        this.tblSummary.Controls.Add(this.lblSummaryValueFieldBy, 0, 0);
        this.tblSummary.Controls.Add(this.lblSummaryValueFieldByDesc1, 0, 2);
        this.tblSummary.Controls.Add(this.lstSummaryValue, 0, 4);
        this.tblSummary.Controls.Add(this.pnlSummaryLine, 0, 1);
        this.tblSummary.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblSummary.Location = new System.Drawing.Point(3, 3);
        this.tblSummary.Margin = new System.Windows.Forms.Padding(0);
        this.tblSummary.Name = "tblSummary";
        this.tblSummary.RowCount = 5;
        this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        this.tblSummary.Size = new System.Drawing.Size(415, 354);
        this.tblSummary.TabIndex = 0;
        // 
        // lblSummaryValueFieldByDesc2
        // 
        this.lblSummaryValueFieldByDesc2.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSummaryValueFieldByDesc2.AutoSize = true;
        this.lblSummaryValueFieldByDesc2.Font = new System.Drawing.Font("Tahoma", 8.25F);
        this.lblSummaryValueFieldByDesc2.Location = new System.Drawing.Point(0, 48);
        this.lblSummaryValueFieldByDesc2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.lblSummaryValueFieldByDesc2.Name = "lblSummaryValueFieldByDesc2";
        this.lblSummaryValueFieldByDesc2.Size = new System.Drawing.Size(134, 13);
        this.lblSummaryValueFieldByDesc2.TabIndex = 4;
        this.lblSummaryValueFieldByDesc2.Text = "data from the selected field";
        this.lblSummaryValueFieldByDesc2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblSummaryValueFieldBy
        // 
        this.lblSummaryValueFieldBy.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSummaryValueFieldBy.AutoSize = true;
        this.lblSummaryValueFieldBy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblSummaryValueFieldBy.Location = new System.Drawing.Point(0, 3);
        this.lblSummaryValueFieldBy.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        this.lblSummaryValueFieldBy.Name = "lblSummaryValueFieldBy";
        this.lblSummaryValueFieldBy.Size = new System.Drawing.Size(147, 13);
        this.lblSummaryValueFieldBy.TabIndex = 0;
        this.lblSummaryValueFieldBy.Text = "&Summarize value field by";
        this.lblSummaryValueFieldBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblSummaryValueFieldByDesc1
        // 
        this.lblSummaryValueFieldByDesc1.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSummaryValueFieldByDesc1.AutoSize = true;
        this.lblSummaryValueFieldByDesc1.Font = new System.Drawing.Font("Tahoma", 8.25F);
        this.lblSummaryValueFieldByDesc1.Location = new System.Drawing.Point(0, 29);
        this.lblSummaryValueFieldByDesc1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.lblSummaryValueFieldByDesc1.Name = "lblSummaryValueFieldByDesc1";
        this.lblSummaryValueFieldByDesc1.Size = new System.Drawing.Size(313, 13);
        this.lblSummaryValueFieldByDesc1.TabIndex = 2;
        this.lblSummaryValueFieldByDesc1.Text = "Choose the type of calculation that you want to use to summarize";
        this.lblSummaryValueFieldByDesc1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lstSummaryValue
        // 
        this.lstSummaryValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left)));
        this.lstSummaryValue.FormattingEnabled = true;
        this.lstSummaryValue.Location = new System.Drawing.Point(3, 67);
        this.lstSummaryValue.Name = "lstSummaryValue";
        this.lstSummaryValue.ScrollAlwaysVisible = true;
        this.lstSummaryValue.Size = new System.Drawing.Size(220, 277);
        this.lstSummaryValue.TabIndex = 1;
        // 
        // pnlSummaryLine
        // 
        this.pnlSummaryLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlSummaryLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        this.pnlSummaryLine.Location = new System.Drawing.Point(3, 19);
        this.pnlSummaryLine.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
        this.pnlSummaryLine.Name = "plnSummaryLine";
        this.pnlSummaryLine.Size = new System.Drawing.Size(409, 1);
        this.pnlSummaryLine.TabIndex = 3;
        // 
        // tabPageShowValuesAs
        // 
        this.tabPageShowValuesAs.Controls.Add(this.tblShowValue);
        this.tabPageShowValuesAs.Location = new System.Drawing.Point(4, 22);
        this.tabPageShowValuesAs.Name = "tabPageShowValuesAs";
        this.tabPageShowValuesAs.Size = new System.Drawing.Size(421, 360);
        this.tabPageShowValuesAs.TabIndex = 1;
        this.tabPageShowValuesAs.Text = "Show Values As";
        this.tabPageShowValuesAs.UseVisualStyleBackColor = true;
        // 
        // tblShowValue
        // 
        this.tblShowValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.tblShowValue.ColumnCount = 1;
        this.tblShowValue.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblShowValue.Controls.Add(this.pnlShowValueLine, 0, 1);
        this.tblShowValue.Controls.Add(this.lblShowValuesAs, 0, 0);
        this.tblShowValue.Controls.Add(this.tblShowValueBaseFiled, 0, 3);
        this.tblShowValue.Controls.Add(this.cboShowValuesAs, 0, 2);
        this.tblShowValue.Location = new System.Drawing.Point(3, 3);
        this.tblShowValue.Margin = new System.Windows.Forms.Padding(0);
        this.tblShowValue.Name = "tblShowValue";
        this.tblShowValue.RowCount = 4;
        this.tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblShowValue.Size = new System.Drawing.Size(415, 354);
        this.tblShowValue.TabIndex = 0;
        // 
        // pnlShowValueLine
        // 
        this.pnlShowValueLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.pnlShowValueLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        this.pnlShowValueLine.Location = new System.Drawing.Point(3, 19);
        this.pnlShowValueLine.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
        this.pnlShowValueLine.Name = "pnlShowValueLine";
        this.pnlShowValueLine.Size = new System.Drawing.Size(409, 1);
        this.pnlShowValueLine.TabIndex = 4;
        // 
        // lblShowValuesAs
        // 
        this.lblShowValuesAs.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblShowValuesAs.AutoSize = true;
        this.lblShowValuesAs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblShowValuesAs.Location = new System.Drawing.Point(0, 3);
        this.lblShowValuesAs.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        this.lblShowValuesAs.Name = "lblShowValuesAs";
        this.lblShowValuesAs.Size = new System.Drawing.Size(96, 13);
        this.lblShowValuesAs.TabIndex = 0;
        this.lblShowValuesAs.Text = "Show v&alues as";
        this.lblShowValuesAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // tblShowValueBaseFiled
        // 
        this.tblShowValueBaseFiled.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.tblShowValueBaseFiled.ColumnCount = 3;
        this.tblShowValueBaseFiled.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblShowValueBaseFiled.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        this.tblShowValueBaseFiled.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.tblShowValueBaseFiled.Controls.Add(this.lstBaseItem, 2, 1);
        this.tblShowValueBaseFiled.Controls.Add(this.lblBaseItem, 2, 0);
        this.tblShowValueBaseFiled.Controls.Add(this.lblBaseField, 0, 0);
        this.tblShowValueBaseFiled.Controls.Add(this.lstBaseField, 0, 1);
        this.tblShowValueBaseFiled.Location = new System.Drawing.Point(0, 53);
        this.tblShowValueBaseFiled.Margin = new System.Windows.Forms.Padding(0);
        this.tblShowValueBaseFiled.Name = "tblShowValueBaseFiled";
        this.tblShowValueBaseFiled.RowCount = 2;
        this.tblShowValueBaseFiled.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblShowValueBaseFiled.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblShowValueBaseFiled.Size = new System.Drawing.Size(415, 301);
        this.tblShowValueBaseFiled.TabIndex = 2;
        // 
        // lstBaseItem
        // 
        this.lstBaseItem.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lstBaseItem.FormattingEnabled = true;
        this.lstBaseItem.Location = new System.Drawing.Point(215, 22);
        this.lstBaseItem.Name = "lstBaseItem";
        this.lstBaseItem.ScrollAlwaysVisible = true;
        this.lstBaseItem.Size = new System.Drawing.Size(197, 264);
        this.lstBaseItem.TabIndex = 3;
        // 
        // lblBaseItem
        // 
        this.lblBaseItem.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblBaseItem.AutoSize = true;
        this.lblBaseItem.Location = new System.Drawing.Point(212, 3);
        this.lblBaseItem.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.lblBaseItem.Name = "lblBaseItem";
        this.lblBaseItem.Size = new System.Drawing.Size(56, 13);
        this.lblBaseItem.TabIndex = 2;
        this.lblBaseItem.Text = "Base &item:";
        this.lblBaseItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lblBaseField
        // 
        this.lblBaseField.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblBaseField.AutoSize = true;
        this.lblBaseField.Location = new System.Drawing.Point(0, 3);
        this.lblBaseField.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.lblBaseField.Name = "lblBaseField";
        this.lblBaseField.Size = new System.Drawing.Size(56, 13);
        this.lblBaseField.TabIndex = 0;
        this.lblBaseField.Text = "Base &field:";
        this.lblBaseField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // lstBaseField
        // 
        this.lstBaseField.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.lstBaseField.FormattingEnabled = true;
        this.lstBaseField.Location = new System.Drawing.Point(3, 22);
        this.lstBaseField.Name = "lstBaseField";
        this.lstBaseField.ScrollAlwaysVisible = true;
        this.lstBaseField.Size = new System.Drawing.Size(196, 264);
        this.lstBaseField.TabIndex = 1;
        // 
        // cboShowValuesAs
        // 
        this.cboShowValuesAs.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.cboShowValuesAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cboShowValuesAs.FormattingEnabled = true;
        this.cboShowValuesAs.Location = new System.Drawing.Point(3, 29);
        this.cboShowValuesAs.Name = "cboShowValuesAs";
        this.cboShowValuesAs.Size = new System.Drawing.Size(409, 21);
        this.cboShowValuesAs.TabIndex = 1;
        // 
        // tblButtons
        // 
        this.tblButtons.BackColor = System.Drawing.SystemColors.Control;
        this.tblButtons.ColumnCount = 3;
        this.tblMain.SetColumnSpan(this.tblButtons, 2);
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtons.Controls.Add(this.btnNumberFormat, 0, 0);
        this.tblButtons.Controls.Add(this.btnCancel, 2, 0);
        this.tblButtons.Controls.Add(this.btnOk, 1, 0);
        this.tblButtons.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblButtons.Location = new System.Drawing.Point(3, 444);
        this.tblButtons.Margin = new System.Windows.Forms.Padding(0);
        this.tblButtons.Name = "tblButtons";
        this.tblButtons.RowCount = 1;
        this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblButtons.Size = new System.Drawing.Size(435, 28);
        this.tblButtons.TabIndex = 3;
        // 
        // btnNumberFormat
        // 
        this.btnNumberFormat.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.btnNumberFormat.AutoSize = true;
        this.btnNumberFormat.Location = new System.Drawing.Point(3, 3);
        this.btnNumberFormat.MinimumSize = new System.Drawing.Size(90, 25);
        this.btnNumberFormat.Name = "btnNumberFormat";
        this.btnNumberFormat.Size = new System.Drawing.Size(90, 25);
        this.btnNumberFormat.TabIndex = 0;
        this.btnNumberFormat.Text = "&Number Format";
        this.btnNumberFormat.UseVisualStyleBackColor = true;
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(342, 3);
        this.btnCancel.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
        this.btnCancel.MinimumSize = new System.Drawing.Size(90, 25);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(90, 25);
        this.btnCancel.TabIndex = 2;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        // 
        // btnOk
        // 
        this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
        this.btnOk.Location = new System.Drawing.Point(242, 3);
        this.btnOk.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
        this.btnOk.MinimumSize = new System.Drawing.Size(90, 25);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(90, 25);
        this.btnOk.TabIndex = 1;
        this.btnOk.Text = "OK";
        this.btnOk.UseVisualStyleBackColor = true;
        // 
        // PivotValueFieldSettingsForm
        // 
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(447, 481);
        this.Controls.Add(this.tblMain);
        this.MinimumSize = new System.Drawing.Size(365, 365);
        this.Name = "PivotValueFieldSettingsForm";
        this.Padding = new System.Windows.Forms.Padding(3);
        this.ShowIcon = false;
        this.Text = "Value Field Settings";
        this.Load += new System.EventHandler(this.PivotValueFiledSettingsForm_Load);
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.tabControl.ResumeLayout(false);
        this.tabPageSummary.ResumeLayout(false);
        this.tblSummary.ResumeLayout(false);
        this.tblSummary.PerformLayout();
        this.tabPageShowValuesAs.ResumeLayout(false);
        this.tblShowValue.ResumeLayout(false);
        this.tblShowValue.PerformLayout();
        this.tblShowValueBaseFiled.ResumeLayout(false);
        this.tblShowValueBaseFiled.PerformLayout();
        this.tblButtons.ResumeLayout(false);
        this.ResumeLayout(false);

    }

    private System.Windows.Forms.TableLayoutPanel tblMain;
    private System.Windows.Forms.Label lblSourceName;
    private System.Windows.Forms.Label lblSourceNameValue;
    private System.Windows.Forms.Label lblCustomName;
    private System.Windows.Forms.TextBox txtCustomName;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tabPageSummary;
    private System.Windows.Forms.TableLayoutPanel tblSummary;
    private System.Windows.Forms.Label lblSummaryValueFieldByDesc2;
    private System.Windows.Forms.Label lblSummaryValueFieldBy;
    private System.Windows.Forms.Label lblSummaryValueFieldByDesc1;
    private System.Windows.Forms.ListBox lstSummaryValue;
    private System.Windows.Forms.Panel pnlSummaryLine;
    private System.Windows.Forms.TabPage tabPageShowValuesAs;
    private System.Windows.Forms.TableLayoutPanel tblShowValue;
    private System.Windows.Forms.Panel pnlShowValueLine;
    private System.Windows.Forms.Label lblShowValuesAs;
    private System.Windows.Forms.ComboBox cboShowValuesAs;
    private System.Windows.Forms.TableLayoutPanel tblButtons;
    private System.Windows.Forms.Button btnNumberFormat;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.TableLayoutPanel tblShowValueBaseFiled;
    private System.Windows.Forms.ListBox lstBaseItem;
    private System.Windows.Forms.Label lblBaseItem;
    private System.Windows.Forms.Label lblBaseField;
    private System.Windows.Forms.ListBox lstBaseField;
}
