using System.ComponentModel;
using System.Windows.Forms;

partial class LabelNumberFormatDialog
{
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.NumericUpDown nmDecimalPlaces;
    private System.Windows.Forms.CheckBox cbThousandSeparator;
    private System.Windows.Forms.ComboBox cmbCurrencySymbol;
    private System.Windows.Forms.Label lbCurrencySymbol;
    private System.Windows.Forms.ListBox lbFormatType;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.Panel pnlSubcontrol;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.TextBox txtFormatCode;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox lblHelpText;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.Label lblDescriptionText;



    #region Windows フォーム デザイナーで生成されたコード

    /// <summary>
    /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディターで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {

        this.nmDecimalPlaces = new System.Windows.Forms.NumericUpDown();
        this.cbThousandSeparator = new System.Windows.Forms.CheckBox();
        this.cmbCurrencySymbol = new System.Windows.Forms.ComboBox();
        this.lbCurrencySymbol = new System.Windows.Forms.Label();
        this.lbFormatType = new System.Windows.Forms.ListBox();
        this.label1 = new System.Windows.Forms.Label();
        this.pnlSubcontrol = new System.Windows.Forms.Panel();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.txtFormatCode = new System.Windows.Forms.TextBox();
        this.label3 = new System.Windows.Forms.Label();
        this.lblHelpText = new System.Windows.Forms.TextBox();
        this.label2 = new System.Windows.Forms.Label();
        this.lblDescriptionText = new System.Windows.Forms.Label();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        ((System.ComponentModel.ISupportInitialize)(this.nmDecimalPlaces)).BeginInit();
        this.pnlSubcontrol.SuspendLayout();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // nmDecimalPlaces
        // 
        this.nmDecimalPlaces.Location = new System.Drawing.Point(98, 10);
        this.nmDecimalPlaces.Name = "nmDecimalPlaces";
        this.nmDecimalPlaces.Size = new System.Drawing.Size(43, 20);
        this.nmDecimalPlaces.TabIndex = 1;
        this.nmDecimalPlaces.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        this.nmDecimalPlaces.Value = new decimal(new int[] {
        2,
        0,
        0,
        0});
        this.nmDecimalPlaces.ValueChanged += new System.EventHandler(this.nmDecimalPlaces_ValueChanged);
        // 
        // cbThousandSeparator
        // 
        this.cbThousandSeparator.AutoSize = true;
        this.cbThousandSeparator.Checked = true;
        this.cbThousandSeparator.CheckState = System.Windows.Forms.CheckState.Checked;
        this.cbThousandSeparator.Location = new System.Drawing.Point(11, 35);
        this.cbThousandSeparator.Name = "cbThousandSeparator";
        this.cbThousandSeparator.Size = new System.Drawing.Size(124, 17);
        this.cbThousandSeparator.TabIndex = 2;
        this.cbThousandSeparator.Text = "Use 1000 &Separator ";
        this.cbThousandSeparator.UseVisualStyleBackColor = true;
        this.cbThousandSeparator.Visible = false;
        this.cbThousandSeparator.CheckedChanged += new System.EventHandler(this.cbThousandSeparator_CheckedChanged);
        // 
        // cmbCurrencySymbol
        // 
        this.cmbCurrencySymbol.Anchor = ((System.Windows.Forms.AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
        | AnchorStyles.Right)));
        this.cmbCurrencySymbol.FormattingEnabled = true;
        this.cmbCurrencySymbol.Location = new System.Drawing.Point(14, 55);
        this.cmbCurrencySymbol.Name = "cmbCurrencySymbol";
        this.cmbCurrencySymbol.Size = new System.Drawing.Size(180, 21);
        this.cmbCurrencySymbol.TabIndex = 4;
        this.cmbCurrencySymbol.Text = "$";
        this.cmbCurrencySymbol.Visible = false;
        this.cmbCurrencySymbol.SelectedIndexChanged += new System.EventHandler(this.cmbCurrencySymbol_SelectedIndexChanged);
        // 
        // lbCurrencySymbol
        // 
        this.lbCurrencySymbol.AutoSize = true;
        this.lbCurrencySymbol.Location = new System.Drawing.Point(11, 35);
        this.lbCurrencySymbol.Name = "lbCurrencySymbol";
        this.lbCurrencySymbol.Size = new System.Drawing.Size(89, 13);
        this.lbCurrencySymbol.TabIndex = 3;
        this.lbCurrencySymbol.Text = "C&urrency Symbol:";
        this.lbCurrencySymbol.Visible = false;
        // 
        // lbFormatType
        // 
        this.lbFormatType.FormattingEnabled = true;
        this.lbFormatType.Location = new System.Drawing.Point(11, 46);
        this.lbFormatType.Name = "lbFormatType";
        this.lbFormatType.Size = new System.Drawing.Size(80, 121);
        this.lbFormatType.TabIndex = 1;
        this.lbFormatType.SelectedIndexChanged += new System.EventHandler(this.lbFormatType_SelectedIndexChanged);
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Location = new System.Drawing.Point(9, 12);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(83, 13);
        this.label1.TabIndex = 0;
        this.label1.Text = "&Decimal Places:";
        // 
        // pnlSubcontrol
        // 
        this.pnlSubcontrol.Anchor = ((System.Windows.Forms.AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
        | AnchorStyles.Right)));
        this.pnlSubcontrol.Controls.Add(this.nmDecimalPlaces);
        this.pnlSubcontrol.Controls.Add(this.cbThousandSeparator);
        this.pnlSubcontrol.Controls.Add(this.cmbCurrencySymbol);
        this.pnlSubcontrol.Controls.Add(this.lbCurrencySymbol);
        this.pnlSubcontrol.Controls.Add(this.label1);
        this.pnlSubcontrol.Location = new System.Drawing.Point(96, 30);
        this.pnlSubcontrol.Name = "pnlSubcontrol";
        this.pnlSubcontrol.Size = new System.Drawing.Size(197, 79);
        this.pnlSubcontrol.TabIndex = 2;
        // 
        // btnOK
        // 
        this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnOK.Location = new System.Drawing.Point(210, 243);
        this.btnOK.Name = "btnOK";
        this.btnOK.Size = new System.Drawing.Size(75, 23);
        this.btnOK.TabIndex = 5;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(291, 243);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 23);
        this.btnCancel.TabIndex = 6;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        // 
        // txtFormatCode
        // 
        this.txtFormatCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
        | AnchorStyles.Right)));
        this.txtFormatCode.Location = new System.Drawing.Point(11, 191);
        this.txtFormatCode.Name = "txtFormatCode";
        this.txtFormatCode.Size = new System.Drawing.Size(368, 20);
        this.txtFormatCode.TabIndex = 4;
        this.txtFormatCode.Text = "#,##0.00";
        // 
        // label3
        // 
        this.label3.AutoSize = true;
        this.label3.Location = new System.Drawing.Point(8, 175);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(70, 13);
        this.label3.TabIndex = 3;
        this.label3.Text = "&Format Code:";
        //
        // lblHelpText
        // 
        this.lblHelpText.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.lblHelpText.Location = new System.Drawing.Point(108, 40);
        this.lblHelpText.Multiline = true;
        this.lblHelpText.Name = "lblHelpText";
        this.lblHelpText.ReadOnly = true;
        this.lblHelpText.Size = new System.Drawing.Size(185, 65);
        this.lblHelpText.TabIndex = 34;
        this.lblHelpText.TabStop = false;
        this.lblHelpText.Dock = System.Windows.Forms.DockStyle.Fill;
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(12, 30);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(52, 13);
        this.label2.TabIndex = 0;
        this.label2.Text = "&Category:";
        // 
        // lblDescriptionText
        // 
        this.lblDescriptionText.AutoSize = true;
        this.lblDescriptionText.Location = new System.Drawing.Point(8, 9);
        this.lblDescriptionText.Name = "lblDescriptionText";
        this.lblDescriptionText.Size = new System.Drawing.Size(0, 13);
        this.lblDescriptionText.TabIndex = 35;
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
        | AnchorStyles.Right)));
        this.tableLayoutPanel1.Location = new System.Drawing.Point(11, 46);
        this.tableLayoutPanel1.Size = new System.Drawing.Size(372, 145);
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 30F));
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 70F));
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.lbFormatType.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Controls.Add(this.lbFormatType, 0, 0);
        this.pnlSubcontrol.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Controls.Add(this.lblHelpText, 1, 0);
        this.tableLayoutPanel1.Controls.Add(this.pnlSubcontrol, 1, 0);
        // 
        // LabelNumberFormatDialog
        // 
        this.AcceptButton = this.btnOK;
        this.CancelButton = this.btnCancel;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.ClientSize = new System.Drawing.Size(382, 272);
        this.Controls.Add(this.lblDescriptionText);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.tableLayoutPanel1);
        this.Controls.Add(this.btnOK);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.txtFormatCode);
        this.Controls.Add(this.label3);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LabelNumberFormatDialog";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Label Number Format Dialog";
        ((System.ComponentModel.ISupportInitialize)(this.nmDecimalPlaces)).EndInit();
        this.pnlSubcontrol.ResumeLayout(false);
        this.pnlSubcontrol.PerformLayout();
        this.tableLayoutPanel1.ResumeLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
