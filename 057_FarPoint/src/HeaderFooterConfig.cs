/*
 * Provides a wizard page with three check boxes that show or hide the row header, column header
 * and column footer of the active sheet. CanShow loads the boxes from Spread with bEventsOn
 * cleared, and OnCheckChanged writes each later user change back and asks Host to reapply the
 * selected style.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;

[ToolboxItem(false)]
internal class HeaderFooterConfig : WizardPage
{
    public HeaderFooterConfig()
    {
        //This call is required by the Windows.Forms Designer.
        InitializeComponent();

        StepName = "Header, Footer";
        this.initLocalization();
    }
    /// <summary>
    /// Cleared only during the refresh in CanShow, so the CheckedChanged events that refresh raises
    /// are not treated as user edits.
    /// </summary>
    private bool bEventsOn = true;

    #region Class Code

    public override bool CanShow()
    {
        // The finally block restores the flag even if UpdateCtrl throws; a flag stuck at false
        // would make OnCheckChanged ignore all later clicks.
        try
        {
            // turn off the eventhandlers
            bEventsOn = false;

            UpdateCtrl();
        }
        finally
        {
            // re-enable the eventhandlers
            bEventsOn = true;
        }
        return base.CanShow();
    }

    private void initLocalization()
    {
        // Strings load on first use into the shared common resource manager; if it is still null
        // afterwards, the designer texts and step name remain.
        if (common.rm == null)
        {
            common.LoadResourceManagerForStrings();
        }
        
        if (common.rm != null)
        {    
            this.rowHeaderVisibleCheck.Text = common.rm.GetString("Wizard_chk_rowHeader_Visible");
            this.columnHeaderVisibleCheck.Text = common.rm.GetString("Wizard_chk_columnHeader_visible");
            this.headerGroup.Text = common.rm.GetString("Wizard_grpHeader");
            this.headerNoteLabel.Text = common.rm.GetString("Wizard_HeaderFooter_Label2");
            this.footerGroup.Text = common.rm.GetString("Wizard_grpFooter");
            this.footerNoteLabel.Text = common.rm.GetString("Wizard_HeaderFooter_Label1");
            this.columnFooterVisibleCheck.Text = common.rm.GetString("Wizard_chk_columnFooter_visible");

            StepName = common.rm.GetString("Wizard_StepName_HeaderFooter");
        }
        
    }

    private void UpdateCtrl()
    {
        // Setting Checked raises CheckedChanged only when the value differs, and the cleared
        // bEventsOn keeps that event from writing back to Spread.
        this.rowHeaderVisibleCheck.Checked = this.Spread.ActiveSheet.RowHeader.Visible;
        this.columnHeaderVisibleCheck.Checked = this.Spread.ActiveSheet.ColumnHeader.Visible;
        this.columnFooterVisibleCheck.Checked = this.Spread.ActiveSheet.ColumnFooterVisible;
    }
 
    public void OnCheckChanged(object sender, System.EventArgs e)
    {
        if (!this.bEventsOn)
            return;
        if (Spread == null)
            return;

        // The sender is matched by reference rather than by control Name, so the Name values set
        // in InitializeComponent do not affect which property is written.
        if (sender == this.rowHeaderVisibleCheck)
            this.Spread.ActiveSheet.RowHeaderVisible = this.rowHeaderVisibleCheck.Checked;
        else if (sender == this.columnHeaderVisibleCheck)
            this.Spread.ActiveSheet.ColumnHeaderVisible = this.columnHeaderVisibleCheck.Checked;
        else if (sender == this.columnFooterVisibleCheck)
            this.Spread.ActiveSheet.ColumnFooterVisible = this.columnFooterVisibleCheck.Checked;
        // Reached even when the sender matches none of the three boxes, in which case the style is
        // reapplied without any property change.
        this.Host.UpdateSpreadWithSelectedStyle();
    }
    
    #endregion
    #region Component Designer generated code
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    [DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    internal System.Windows.Forms.CheckBox rowHeaderVisibleCheck;
    internal System.Windows.Forms.CheckBox columnHeaderVisibleCheck;
    internal System.Windows.Forms.GroupBox headerGroup;
    internal System.Windows.Forms.Label headerNoteLabel;
    internal System.Windows.Forms.GroupBox footerGroup;
    internal System.Windows.Forms.Label footerNoteLabel;
    internal System.Windows.Forms.CheckBox columnFooterVisibleCheck;
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
        this.rowHeaderVisibleCheck = new System.Windows.Forms.CheckBox();
        this.rowHeaderVisibleCheck.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
        this.columnHeaderVisibleCheck = new System.Windows.Forms.CheckBox();
        this.columnHeaderVisibleCheck.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
        this.headerGroup = new System.Windows.Forms.GroupBox();
        this.headerNoteLabel = new System.Windows.Forms.Label();
        this.footerGroup = new System.Windows.Forms.GroupBox();
        this.footerNoteLabel = new System.Windows.Forms.Label();
        this.columnFooterVisibleCheck = new System.Windows.Forms.CheckBox();
        this.columnFooterVisibleCheck.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
        this.headerGroup.SuspendLayout();
        this.footerGroup.SuspendLayout();
        this.SuspendLayout();
        // 
        // rowHeaderVisibleCheck
        // 
        this.rowHeaderVisibleCheck.AutoSize = true;
        this.rowHeaderVisibleCheck.Location = new System.Drawing.Point(22, 26);
        this.rowHeaderVisibleCheck.Name = "chk_rowHeader_Visible";
        this.rowHeaderVisibleCheck.Size = new System.Drawing.Size(116, 17);
        this.rowHeaderVisibleCheck.TabIndex = 0;
        this.rowHeaderVisibleCheck.Text = "&Row header visible";
        this.rowHeaderVisibleCheck.UseVisualStyleBackColor = true;
        // 
        // columnHeaderVisibleCheck
        // 
        this.columnHeaderVisibleCheck.AutoSize = true;
        this.columnHeaderVisibleCheck.Location = new System.Drawing.Point(22, 58);
        this.columnHeaderVisibleCheck.Name = "chk_columnHeader_visible";
        this.columnHeaderVisibleCheck.Size = new System.Drawing.Size(129, 17);
        this.columnHeaderVisibleCheck.TabIndex = 1;
        this.columnHeaderVisibleCheck.Text = "C&olumn header visible";
        this.columnHeaderVisibleCheck.UseVisualStyleBackColor = true;
        // 
        // headerGroup
        // 
        this.headerGroup.Controls.Add(this.headerNoteLabel);
        this.headerGroup.Controls.Add(this.rowHeaderVisibleCheck);
        this.headerGroup.Controls.Add(this.columnHeaderVisibleCheck);
        this.headerGroup.Location = new System.Drawing.Point(20, 20);
        this.headerGroup.Name = "grpHeader";
        this.headerGroup.Size = new System.Drawing.Size(435, 123);
        this.headerGroup.TabIndex = 0;
        this.headerGroup.TabStop = false;
        this.headerGroup.Text = "Header";
        // 
        // headerNoteLabel
        // 
        this.headerNoteLabel.Location = new System.Drawing.Point(22, 86);
        this.headerNoteLabel.Name = "Label2";
        this.headerNoteLabel.Size = new System.Drawing.Size(397, 30);
        this.headerNoteLabel.TabIndex = 2;
        this.headerNoteLabel.Text = "Note: Determine whether the row header or the column header of the sheet is visibl" +
            "e.";
        // 
        // footerGroup
        // 
        this.footerGroup.Controls.Add(this.footerNoteLabel);
        this.footerGroup.Controls.Add(this.columnFooterVisibleCheck);
        this.footerGroup.Location = new System.Drawing.Point(20, 163);
        this.footerGroup.Name = "grpFooter";
        this.footerGroup.Size = new System.Drawing.Size(435, 83);
        this.footerGroup.TabIndex = 1;
        this.footerGroup.TabStop = false;
        this.footerGroup.Text = "Column Footer";
        // 
        // footerNoteLabel
        // 
        this.footerNoteLabel.AutoSize = true;
        this.footerNoteLabel.Location = new System.Drawing.Point(22, 54);
        this.footerNoteLabel.Name = "Label1";
        this.footerNoteLabel.Size = new System.Drawing.Size(314, 13);
        this.footerNoteLabel.TabIndex = 1;
        this.footerNoteLabel.Text = "Note: Determine whether the column footer of the sheet is visible.";
        // 
        // columnFooterVisibleCheck
        // 
        this.columnFooterVisibleCheck.AutoSize = true;
        this.columnFooterVisibleCheck.Location = new System.Drawing.Point(22, 26);
        this.columnFooterVisibleCheck.Name = "chk_columnFooter_visible";
        this.columnFooterVisibleCheck.Size = new System.Drawing.Size(123, 17);
        this.columnFooterVisibleCheck.TabIndex = 0;
        this.columnFooterVisibleCheck.Text = "Column foo&ter visible";
        this.columnFooterVisibleCheck.UseVisualStyleBackColor = true;
        // 
        // HeaderFooterConfig
        // 
        this.Controls.Add(this.footerGroup);
        this.Controls.Add(this.headerGroup);
        this.Name = "FpHeaderFooterConfig";
        this.Size = new System.Drawing.Size(475, 370);
        this.StepName = "Header, Footer";
        this.headerGroup.ResumeLayout(false);
        this.headerGroup.PerformLayout();
        this.footerGroup.ResumeLayout(false);
        this.footerGroup.PerformLayout();
        this.ResumeLayout(false);

    }
    #endregion
    #endregion
}
