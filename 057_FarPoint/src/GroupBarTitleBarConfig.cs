/*
 * Provides a wizard page that edits row grouping on the active sheet and the title bars of the
 * whole Spread and of the active sheet. CanShow copies the current Spread settings into the check
 * boxes and text boxes. The CheckedChanged and TextChanged handlers wired in InitializeComponent
 * write user edits back to Spread and then ask Host to reapply the selected style. The shared
 * bEventsOn flag keeps that refresh from being taken as user edits.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.Design;

[ToolboxItem(false)]
internal class GroupBarTitleBarConfig : WizardPage
{
    public GroupBarTitleBarConfig()
    {
        //This call is required by the Windows.Forms Designer.
        InitializeComponent();

        StepName = "Grouping, Title";
        this.initLocalization();
    }
    #region Class Code
   
    /// <summary>
    /// False only while CanShow runs UpdateCtrl; both handlers return at once while it is false, so
    /// loading control values from Spread is not written back to Spread.
    /// </summary>
    private bool bEventsOn = true;


    public override bool CanShow()
    {
        // The finally block restores bEventsOn even if UpdateCtrl throws; a flag stuck at false
        // would make every later edit on this page be ignored.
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
        // The resource manager is shared through common and loaded on first use; if it stays null
        // the designer texts and step name are kept.
        if (common.rm == null)
        {
            common.LoadResourceManagerForStrings();
        }

        if (common.rm != null)
        {
            this.titleGroup.Text = common.rm.GetString("Wizard_grp_titleBar");
            this.titleNoteLabel.Text = common.rm.GetString("Wizard_GroupingTitle_Label3");
            this.spreadTitleVisibleCheck.Text = common.rm.GetString("Wizard_chk_SpreadTitleBar_visible");
            this.sheetTitleVisibleCheck.Text = common.rm.GetString("Wizard_chk_sheetTitleBar_visible");
            this.sheetTitleLabel.Text = common.rm.GetString("Wizard_lblSheetTitle");
            this.spreadTitleLabel.Text = common.rm.GetString("Wizard_lbSpreadlTitle");
            this.groupBarGroup.Text = common.rm.GetString("Wizard_grp_groupBar");
            this.Grouping_Note.Text = common.rm.GetString("Wizard_Grouping_Note");
            this.enableGroupingCheck.Text = common.rm.GetString("Wizard_chk_groupBar_EnableGroupFunction");

            StepName = common.rm.GetString("Wizard_StepName_GroupingTitle");
        }

        // May need to extend the textboxes for translated strings
        int grp = sheetTitleLabel.Right + 2 - sheetTitleBox.Location.X;
        // Each text box is moved so its left edge sits 2 pixels right of its auto-sized label,
        // while its right edge stays put. With the designer sizes, label Right is 22 + 30 = 52, so
        // grp = 52 + 2 - 59 = -5, and the box moves to X = 54 and widens from 354 to 359, keeping
        // its right edge at 413.
        changeControlLocationSize(sheetTitleBox, grp);
        grp = spreadTitleLabel.Right + 2 - spreadTitleBox.Location.X;
        changeControlLocationSize(spreadTitleBox, grp);
    }

    /// <summary>
    /// Shifts ctrl right by value and shrinks its width by the same amount, so its right edge is
    /// unchanged; a negative value moves it left and widens it.
    /// </summary>
    private void changeControlLocationSize(System.Windows.Forms.Control ctrl, int value)
    {
        Point loc = new Point();
        loc = ctrl.Location;
        loc.X += value;
        ctrl.Location = loc;

        // The Point is reused to carry the size, with X as width and Y as height, so only the
        // width changes.
        loc = new Point(ctrl.Size);
        loc.X -= value;
        ctrl.Size = new Size(loc);
    }

    private void UpdateCtrl()
    {
        // Shown as enabled only when AllowGroup, GroupBarVisible and ColumnHeaderVisible are all
        // true, which is what checking the box in OnCheckChanged sets.
        this.enableGroupingCheck.Checked = Spread.ActiveSheet.AllowGroup &&
            Spread.ActiveSheet.GroupBarVisible && Spread.ActiveSheet.ColumnHeaderVisible;
        this.spreadTitleVisibleCheck.Checked = Spread.TitleInfo.Visible;
        this.spreadTitleBox.Text = Spread.TitleInfo.Text;
        this.sheetTitleVisibleCheck.Checked = Spread.ActiveSheet.TitleInfo.Visible;
        this.sheetTitleBox.Text = Spread.ActiveSheet.TitleInfo.Text;
    }

    public void OnCheckChanged(object sender, System.EventArgs e)
    {
        if (!this.bEventsOn)
            return;
        if (Spread == null)
            return;

        // casting the sender to the proper control allows you to find out which exact button was hit
        CheckBox chk = (CheckBox)sender;
        if (chk == null)
            return;

        // Cases match the Name values assigned in InitializeComponent, so renaming a control there
        // silently stops its updates.
        switch (chk.Name)
        {
            case "chk_groupBar_EnableGroupFunction":
                this.Spread.ActiveSheet.AllowGroup = this.enableGroupingCheck.Checked;
                this.Spread.ActiveSheet.GroupBarVisible = enableGroupingCheck.Checked;
                // Enabling grouping also forces a hidden column header visible; unchecking leaves
                // the header as it is.
                if (this.Spread.ActiveSheet.ColumnHeaderVisible != true && enableGroupingCheck.Checked == true)
                    this.Spread.ActiveSheet.ColumnHeaderVisible = this.enableGroupingCheck.Checked;
                break;
            case "chk_SpreadTitleBar_visible":
                   this.Spread.TitleInfo.Visible = this.spreadTitleVisibleCheck.Checked;
                break;
            case "chk_sheetTitleBar_visible":
                this.Spread.ActiveSheet.TitleInfo.Visible = this.sheetTitleVisibleCheck.Checked;
                break;
        }
        this.Host.UpdateSpreadWithSelectedStyle();
    }

    public void OnTitleTextChanged(object sender, EventArgs e)
    {
        if (!this.bEventsOn)
            return;
        
        // The sender is compared by reference to pick which title gets the text, and each
        // keystroke writes straight through to Spread.
        if (sender == this.spreadTitleBox )
            this.Spread.TitleInfo.Text = this.spreadTitleBox.Text;
        else if (sender == this.sheetTitleBox)
            this.Spread.ActiveSheet.TitleInfo.Text = this.sheetTitleBox.Text;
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

    internal System.Windows.Forms.GroupBox titleGroup;
    internal System.Windows.Forms.Label titleNoteLabel;
    internal System.Windows.Forms.TextBox spreadTitleBox;
    internal System.Windows.Forms.CheckBox spreadTitleVisibleCheck;
    internal System.Windows.Forms.CheckBox sheetTitleVisibleCheck;
    internal System.Windows.Forms.Label sheetTitleLabel;
    internal System.Windows.Forms.Label spreadTitleLabel;
    internal System.Windows.Forms.TextBox sheetTitleBox;
    internal System.Windows.Forms.GroupBox groupBarGroup;
    internal System.Windows.Forms.CheckBox enableGroupingCheck;
    private System.Windows.Forms.Label Grouping_Note;
    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    [DebuggerStepThrough()]
    private void InitializeComponent()
    {
        this.titleGroup = new System.Windows.Forms.GroupBox();
        this.titleNoteLabel = new System.Windows.Forms.Label();
        this.spreadTitleBox = new System.Windows.Forms.TextBox();
        this.spreadTitleBox.TextChanged += new System.EventHandler(this.OnTitleTextChanged);
        this.spreadTitleVisibleCheck = new System.Windows.Forms.CheckBox();
        this.spreadTitleVisibleCheck.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
        this.sheetTitleVisibleCheck = new System.Windows.Forms.CheckBox();
        this.sheetTitleVisibleCheck.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
        this.sheetTitleLabel = new System.Windows.Forms.Label();
        this.spreadTitleLabel = new System.Windows.Forms.Label();
        this.sheetTitleBox = new System.Windows.Forms.TextBox();
        this.sheetTitleBox.TextChanged += new System.EventHandler(this.OnTitleTextChanged);
        this.groupBarGroup = new System.Windows.Forms.GroupBox();
        this.Grouping_Note = new System.Windows.Forms.Label();
        this.enableGroupingCheck = new System.Windows.Forms.CheckBox();
        this.enableGroupingCheck.CheckedChanged += new System.EventHandler(this.OnCheckChanged);
        this.titleGroup.SuspendLayout();
        this.groupBarGroup.SuspendLayout();
        this.SuspendLayout();
        // 
        // titleGroup
        // 
        this.titleGroup.Controls.Add(this.titleNoteLabel);
        this.titleGroup.Controls.Add(this.spreadTitleBox);
        this.titleGroup.Controls.Add(this.spreadTitleVisibleCheck);
        this.titleGroup.Controls.Add(this.sheetTitleVisibleCheck);
        this.titleGroup.Controls.Add(this.sheetTitleLabel);
        this.titleGroup.Controls.Add(this.spreadTitleLabel);
        this.titleGroup.Controls.Add(this.sheetTitleBox);
        this.titleGroup.Cursor = System.Windows.Forms.Cursors.Default;
        this.titleGroup.Location = new System.Drawing.Point(20, 148);
        this.titleGroup.Name = "grp_titleBar";
        this.titleGroup.Size = new System.Drawing.Size(435, 180);
        this.titleGroup.TabIndex = 1;
        this.titleGroup.TabStop = false;
        this.titleGroup.Text = "Title";
        // 
        // titleNoteLabel
        // 
        this.titleNoteLabel.Cursor = System.Windows.Forms.Cursors.Default;
        this.titleNoteLabel.Location = new System.Drawing.Point(22, 132);
        this.titleNoteLabel.Name = "Label3";
        this.titleNoteLabel.Size = new System.Drawing.Size(391, 35);
        this.titleNoteLabel.TabIndex = 6;
        this.titleNoteLabel.Text = "Note: Title bar represents the information of the title. You can set title for th" +
            "e whole Spread or a sheet. ";
        // 
        // spreadTitleBox
        // 
        this.spreadTitleBox.Cursor = System.Windows.Forms.Cursors.Default;
        this.spreadTitleBox.Location = new System.Drawing.Point(59, 49);
        this.spreadTitleBox.Name = "txt_spread_title";
        this.spreadTitleBox.Size = new System.Drawing.Size(354, 20);
        this.spreadTitleBox.TabIndex = 2;
        // 
        // spreadTitleVisibleCheck
        // 
        this.spreadTitleVisibleCheck.AutoSize = true;
        this.spreadTitleVisibleCheck.Cursor = System.Windows.Forms.Cursors.Default;
        this.spreadTitleVisibleCheck.Location = new System.Drawing.Point(22, 26);
        this.spreadTitleVisibleCheck.Name = "chk_SpreadTitleBar_visible";
        this.spreadTitleVisibleCheck.Size = new System.Drawing.Size(111, 17);
        this.spreadTitleVisibleCheck.TabIndex = 0;
        this.spreadTitleVisibleCheck.Text = "&Spread title visible";
        this.spreadTitleVisibleCheck.UseVisualStyleBackColor = true;
        // 
        // sheetTitleVisibleCheck
        // 
        this.sheetTitleVisibleCheck.AutoSize = true;
        this.sheetTitleVisibleCheck.Cursor = System.Windows.Forms.Cursors.Default;
        this.sheetTitleVisibleCheck.Location = new System.Drawing.Point(22, 80);
        this.sheetTitleVisibleCheck.Name = "chk_sheetTitleBar_visible";
        this.sheetTitleVisibleCheck.Size = new System.Drawing.Size(105, 17);
        this.sheetTitleVisibleCheck.TabIndex = 3;
        this.sheetTitleVisibleCheck.Text = "S&heet title visible";
        this.sheetTitleVisibleCheck.UseVisualStyleBackColor = true;
        // 
        // sheetTitleLabel
        // 
        this.sheetTitleLabel.AutoSize = true;
        this.sheetTitleLabel.Cursor = System.Windows.Forms.Cursors.Default;
        this.sheetTitleLabel.Location = new System.Drawing.Point(22, 107);
        this.sheetTitleLabel.Name = "lblSheetTitle";
        this.sheetTitleLabel.Size = new System.Drawing.Size(30, 13);
        this.sheetTitleLabel.TabIndex = 4;
        this.sheetTitleLabel.Text = "T&itle:";
        // 
        // spreadTitleLabel
        // 
        this.spreadTitleLabel.AutoSize = true;
        this.spreadTitleLabel.Cursor = System.Windows.Forms.Cursors.Default;
        this.spreadTitleLabel.Location = new System.Drawing.Point(22, 53);
        this.spreadTitleLabel.Name = "lbSpreadlTitle";
        this.spreadTitleLabel.Size = new System.Drawing.Size(30, 13);
        this.spreadTitleLabel.TabIndex = 1;
        this.spreadTitleLabel.Text = "&Title:";
        // 
        // sheetTitleBox
        // 
        this.sheetTitleBox.Cursor = System.Windows.Forms.Cursors.Default;
        this.sheetTitleBox.Location = new System.Drawing.Point(59, 103);
        this.sheetTitleBox.Name = "txt_sheet_title";
        this.sheetTitleBox.Size = new System.Drawing.Size(354, 20);
        this.sheetTitleBox.TabIndex = 5;
        // 
        // groupBarGroup
        // 
        this.groupBarGroup.Controls.Add(this.Grouping_Note);
        this.groupBarGroup.Controls.Add(this.enableGroupingCheck);
        this.groupBarGroup.Cursor = System.Windows.Forms.Cursors.Default;
        this.groupBarGroup.Location = new System.Drawing.Point(20, 20);
        this.groupBarGroup.Name = "grp_groupBar";
        this.groupBarGroup.Size = new System.Drawing.Size(435, 108);
        this.groupBarGroup.TabIndex = 0;
        this.groupBarGroup.TabStop = false;
        this.groupBarGroup.Text = "Grouping";
        // 
        // Grouping_Note
        // 
        this.Grouping_Note.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.Grouping_Note.Cursor = System.Windows.Forms.Cursors.Default;
        this.Grouping_Note.Location = new System.Drawing.Point(22, 61);
        this.Grouping_Note.Name = "Grouping_Note";
        this.Grouping_Note.Size = new System.Drawing.Size(391, 35);
        this.Grouping_Note.TabIndex = 1;
        this.Grouping_Note.Text = "Note: The feature allows Outlook-style grouping of rows. It\'s helpful to display the large amounts of data in the users order.";
        // 
        // enableGroupingCheck
        // 
        this.enableGroupingCheck.AutoSize = true;
        this.enableGroupingCheck.Cursor = System.Windows.Forms.Cursors.Default;
        this.enableGroupingCheck.Location = new System.Drawing.Point(22, 26);
        this.enableGroupingCheck.Name = "chk_groupBar_EnableGroupFunction";
        this.enableGroupingCheck.Size = new System.Drawing.Size(103, 17);
        this.enableGroupingCheck.TabIndex = 0;
        this.enableGroupingCheck.Text = "Enable &grouping";
        this.enableGroupingCheck.UseVisualStyleBackColor = true;
        // 
        // GroupBarTitleBarConfig
        // 
        this.Controls.Add(this.titleGroup);
        this.Controls.Add(this.groupBarGroup);
        this.Cursor = System.Windows.Forms.Cursors.Default;
        this.Name = "FpGroupBarTitleBarConfig";
        this.Size = new System.Drawing.Size(475, 370);
        this.StepName = "Grouping, Title";
        this.titleGroup.ResumeLayout(false);
        this.titleGroup.PerformLayout();
        this.groupBarGroup.ResumeLayout(false);
        this.groupBarGroup.PerformLayout();
        this.ResumeLayout(false);

    }
    #endregion
    #endregion

}
