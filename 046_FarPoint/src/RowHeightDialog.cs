/*
 * Modal prompt for a row height: the text box accepts only digits, control keys and one decimal
 * point, and OK parses the text, checks it lies between 0 and 9999999, rounds it into RowHeight
 * and closes with OK. Invalid input shows a warning captioned from the RalraNo passed in and keeps
 * the dialog open; Cancel closes through its button's DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;
using System.Resources;
using FarPoint.Win;
using FarPoint.Win.Spread;

internal class RowHeightDialog : System.Windows.Forms.Form
{
    private RalraNo spread;
    private int rowHeight;
    private System.ComponentModel.Container components = null;
    protected internal System.Windows.Forms.Label rowHeightLabel;
    protected internal TextBox rowHeightInput;
    protected System.Windows.Forms.Button okButton;
    protected System.Windows.Forms.Button cancelButton;

    /// <summary>
    /// Set only by a successful OK; after Cancel it keeps its default of 0.
    /// </summary>
    public int RowHeight
    {
        get { return this.rowHeight; }
        private set { this.rowHeight = value; }
    }

    #region Constructor and Dispose
    public RowHeightDialog(RalraNo ralraNo1, string title, string label1, string textBox1)
    {
        spread = ralraNo1;

        InitializeComponent();
        this.Text = title;
        rowHeightLabel.Text = label1;
        rowHeightInput.Text = textBox1;
        okButton.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.OK"); ;
        cancelButton.Text = SpreadResources.ResourceStrings2.GetString("RalraNo.Cancel");

        // On load the dialog takes its owner's icon, when it has an owner.
        this.Load += new EventHandler(RowHeightDlg_Load);

    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    [DebuggerStepThrough]
    private void InitializeComponent()
    {
        this.rowHeightLabel = new System.Windows.Forms.Label();
        this.rowHeightInput = new System.Windows.Forms.TextBox();
        this.rowHeightInput.KeyPress += new KeyPressEventHandler(InputRowHeight_KeyPress);
        this.okButton = new System.Windows.Forms.Button();
        this.okButton.Click += new EventHandler(RowHeightOK_Click);
        this.cancelButton = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // LabelRowHeight
        // 
        this.rowHeightLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.rowHeightLabel.Location = new System.Drawing.Point(16, 16);
        this.rowHeightLabel.Name = "LabelRowHeight";
        this.rowHeightLabel.Size = new System.Drawing.Size(80, 16);
        this.rowHeightLabel.TabIndex = 0;
        this.rowHeightLabel.Text = "&Row Height:";
        // 
        // InputRowHeight
        // 
        this.rowHeightInput.Location = new System.Drawing.Point(120, 16);
        this.rowHeightInput.Name = "InputRowHeight";
        this.rowHeightInput.Size = new System.Drawing.Size(56, 20);
        this.rowHeightInput.TabIndex = 1;
        this.rowHeightInput.Text = "";
        // 
        // RowHeightOK
        // 
        this.okButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.okButton.Location = new System.Drawing.Point(16, 56);
        this.okButton.Name = "RowHeightOK";
        this.okButton.Size = new System.Drawing.Size(80, 24);
        this.okButton.TabIndex = 2;
        this.okButton.Text = "OK";
        // 
        // RowHeightCancel
        // 
        this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.cancelButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
        this.cancelButton.Location = new System.Drawing.Point(104, 56);
        this.cancelButton.Name = "RowHeightCancel";
        this.cancelButton.Size = new System.Drawing.Size(80, 24);
        this.cancelButton.TabIndex = 3;
        this.cancelButton.Text = "Cancel";
        // 
        // RowHeightDlg
        // 
        this.AcceptButton = this.okButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new System.Drawing.Size(192, 94);
        this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      this.cancelButton,
                                                                      this.okButton,
                                                                      this.rowHeightInput,
                                                                      this.rowHeightLabel});
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;

        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f); 
        this.KeyPreview = true;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "RowHeightDlg";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Row Height";
        this.ResumeLayout(false);
    }
    #endregion


    private void InputRowHeight_KeyPress(object sender, KeyPressEventArgs e)
    {
        // Control characters such as Backspace always pass; a '.' passes only while the text has
        // none, so "1.5" can be typed but a second '.' is rejected with a warning and swallowed
        // through Handled.
        if (!Char.IsDigit(Convert.ToChar(e.KeyChar)) && !Char.IsControl(Convert.ToChar(e.KeyChar)))
        {
            if (e.KeyChar != '.' || this.rowHeightInput.Text.IndexOf(".") != -1)
            {
                FarPoint.MultilingualResourcesManager msgManager = new FarPoint.MultilingualResourcesManager(typeof(RowHeightDialog));
                System.Windows.Forms.MessageBox.Show(msgManager.GetString("OnlyNumbersWarning"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Handled = true;
            }
        }
    }


    private void RowHeightOK_Click(object sender, System.EventArgs e)
    {
        
        // Key filtering does not guarantee a number, e.g. a lone "." passes it but fails TryParse
        // and lands in the warning branch below.
        string s = rowHeightInput.Text;
        FarPoint.MultilingualResourcesManager msgMgr = new FarPoint.MultilingualResourcesManager(typeof(RowHeightDialog));
        Single number;
        // Convert.ToInt32 rounds to the nearest integer with halves to even: 12.6 becomes 13, 2.5
        // becomes 2.
        if (!String.IsNullOrEmpty(s) && Single.TryParse(s,out number))
        {
            // Out-of-range values keep the dialog open with the text selected for correction.
            if ((number < 0) || (number > 9999999f))
            {
                MessageBox.Show(msgMgr.GetString("HeightWidthWarning"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                rowHeightInput.Focus();
                rowHeightInput.SelectAll();

                return;
            }
            else
                RowHeight = Convert.ToInt32(number); 
        }
        else
        {
            System.Windows.Forms.MessageBox.Show(msgMgr.GetString("OnlyNumbersWarning"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
        }
        // Reached only after a valid value is stored; setting DialogResult closes the dialog.
        this.DialogResult = DialogResult.OK;

    }

    private void RowHeightDlg_Load(object sender, EventArgs e)
    {
        if (this.Owner != null)
        {
            this.Icon = this.Owner.Icon;
        }
    }
}
