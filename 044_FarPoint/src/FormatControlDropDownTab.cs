/*
 * Provides a settings tab for drop-down list form controls that covers the list's input range, the
 * linked cell, the number of visible drop-down lines and 3-D shading. LoadControl copies these
 * from a control and records its worksheet, which UsingSpread then uses, so LoadControl must run
 * before ValidateData. ValidateData checks both references with
 * FormatControlCheckBoxTab.IsValidReference and then the line count. AcceptData writes the values
 * onto a FormatControlCommand.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using FarPoint;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;

internal sealed class FormatControlDropDownTab : UserControl, IControlDataBinder
{

    /// <summary>
    /// Worksheet of the loaded control. It is set only in LoadControl and stays null until then.
    /// </summary>
    private GrapeCity.Spreadsheet.Worksheet sheet;

    private System.ComponentModel.IContainer _commonComponents;

    #region Controls

    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    private ModelessTextBox txtCellLink;

    private System.Windows.Forms.Label lblInputRange;

    private System.Windows.Forms.Label lblCellLink;

    private System.Windows.Forms.CheckBox chk3DShading;

    private ModelessTextBox txtInputRange;

    private System.Windows.Forms.Label lblDropdownLines;

    private System.Windows.Forms.TextBox txtDropdownLines;

    #endregion

    public FormatControlDropDownTab()
    {
        InitializeComponent();
        InitializeText();
    }

    public void LoadControl(GrapeCity.Spreadsheet.FormControls.Control ctrl)
    {
        // The control is cast to a drawing object to reach the worksheet that hosts it.
        this.sheet = ((GrapeCity.Spreadsheet.Drawing.DrawingObject)ctrl).WorksheetDrawing.Worksheet;
        this.chk3DShading.Checked = ctrl.Display3DShading;
        GrapeCity.Spreadsheet.Drawing.IControlFormat ctrlFormat = ctrl;
        this.txtInputRange.Text = ctrlFormat.ListFillRange;
        this.txtCellLink.Text = ctrlFormat.LinkedCell;
        this.txtDropdownLines.Text = ctrlFormat.DropDownLines.ToString();
    }

    private void InitializeText()
    {
        // Strings come from the check box tab's resources, so both tabs share the same resource
        // keys.
        MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab));
        this.lblInputRange.Text = rm.GetString("InputRange.Text");
        this.lblCellLink.Text = rm.GetString("CellLink.Text");
        this.lblDropdownLines.Text = rm.GetString("DropdownLines.Text");
        this.chk3DShading.Text = rm.GetString("3DShading.Text");
    }

    private RalraNo UsingSpread
    {
        get
        {
            // Assumes the worksheet is a SpreadWorksheetAdapter, whose active view supplies the
            // spread used for parsing references and for the message caption.
            return ((SpreadWorksheetAdapter)sheet).ActiveView.RalraNo;
        }
    }

    /// <summary>
    /// Checks the input range, the cell link and the drop-down lines in that order, and stops at
    /// the first failure. A bad reference focuses and selects its box before showing a parse error.
    /// The line-count check supplies its own message through the out parameter.
    /// </summary>
    public Boolean ValidateData()
    {
        string message;
        RalraNo spread = UsingSpread;
        if (!FormatControlCheckBoxTab.IsValidReference(this.txtInputRange.Text, spread)) {
          this.txtInputRange.TextBox.Focus();
          this.txtInputRange.TextBox.SelectAll();
          message = new MultilingualResourcesManager(typeof(GoalSeekForm)).GetString("ReferenceParsedError");
        } else if (!FormatControlCheckBoxTab.IsValidReference(this.txtCellLink.Text, spread)) {
          this.txtCellLink.TextBox.Focus();
          this.txtCellLink.TextBox.SelectAll();
          message = new MultilingualResourcesManager(typeof(GoalSeekForm)).GetString("ReferenceParsedError");
        } else if (ListControlOptions.ValidateDropDownLines(this.txtDropdownLines, out message)) {
          return true;
        }
        MessageBox.Show(message, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return false;
    }

    public void AcceptData(IShape shape)
    {
    }

    public void AcceptData(FormatControlCommand ctrl)
    {
        ctrl.LinkedCell = this.txtCellLink.Text;
        ctrl.ListFillRange = this.txtInputRange.Text;
        // An empty line-count box leaves the command's DropDownLines unchanged. int.Parse throws
        // on text that is not a whole number, so this should run only after ValidateData succeeds.
        if (!(string.IsNullOrEmpty(this.txtDropdownLines.Text)))
        {
            ctrl.DropDownLines = int.Parse(this.txtDropdownLines.Text);
        }
        ctrl.Display3DShading = this.chk3DShading.Checked;
    }
    #region Dispose

    protected override void Dispose( bool disposing )
    {
        if( disposing )
        {
            if( _commonComponents != null )
                _commonComponents.Dispose();
        }        
        base.Dispose( disposing );
    }

    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Sets up and manages the display of a control
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.txtCellLink = new ModelessTextBox();
        this.lblInputRange = new System.Windows.Forms.Label();
        this.lblCellLink = new System.Windows.Forms.Label();
        this.chk3DShading = new System.Windows.Forms.CheckBox();
        this.txtInputRange = new ModelessTextBox();
        this.txtDropdownLines = new System.Windows.Forms.TextBox();
        this.lblDropdownLines = new System.Windows.Forms.Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        this.tableLayoutPanel1.AutoSize = true;
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tableLayoutPanel1.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle()));
        this.tableLayoutPanel1.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle()));
        this.tableLayoutPanel1.Controls.Add(this.txtCellLink, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.lblInputRange, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.lblCellLink, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.lblDropdownLines, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.chk3DShading, 0, 3);
        this.tableLayoutPanel1.Controls.Add(this.txtInputRange, 1, 0);
        this.tableLayoutPanel1.Controls.Add(this.txtDropdownLines, 1, 2);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 5;
        this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle()));
        this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle()));
        this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle()));
        this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle()));
        this.tableLayoutPanel1.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F)));
        this.tableLayoutPanel1.TabIndex = 0;
        this.txtCellLink.AutoIncludeEqualSign = false;
        this.txtCellLink.FormulaAsRelative = false;
        this.txtCellLink.Name = "txtCellLink";
        this.txtCellLink.PreferModifyRangeReference = false;
        this.txtCellLink.Width = 194;
        this.txtCellLink.TabIndex = 4;
        this.txtCellLink.Margin = new System.Windows.Forms.Padding(3);
        this.lblInputRange.AutoSize = true;
        this.lblInputRange.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblInputRange.Name = "lblInputRange";
        this.lblInputRange.TabIndex = 1;
        this.lblInputRange.Text = "&Input range:";
        this.lblInputRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblCellLink.AutoSize = true;
        this.lblCellLink.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblCellLink.Name = "lblCellLink";
        this.lblCellLink.TabIndex = 3;
        this.lblCellLink.Text = "Cell &link:";
        this.lblCellLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.chk3DShading.AutoSize = true;
        this.chk3DShading.Name = "chk3DShading";
        this.chk3DShading.TabIndex = 7;
        this.chk3DShading.Text = "&3-D shading";
        this.chk3DShading.UseVisualStyleBackColor = true;
        this.tableLayoutPanel1.SetColumnSpan(this.chk3DShading, 2);
        this.txtInputRange.AutoIncludeEqualSign = false;
        this.txtInputRange.FormulaAsRelative = false;
        this.txtInputRange.Name = "txtInputRange";
        this.txtInputRange.PreferModifyRangeReference = false;
        this.txtInputRange.Width = 194;
        this.txtInputRange.TabIndex = 2;
        this.txtInputRange.Margin = new System.Windows.Forms.Padding(3);
        this.txtDropdownLines.MaxLength = 10;
        this.txtDropdownLines.Name = "txtDropdownLines";
        this.txtDropdownLines.Width = 42;
        this.txtDropdownLines.TabIndex = 6;
        this.lblDropdownLines.AutoSize = true;
        this.lblDropdownLines.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblDropdownLines.Name = "lblDropdownLines";
        this.lblDropdownLines.TabIndex = 5;
        this.lblDropdownLines.Text = "&Drop down lines:";
        this.lblDropdownLines.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "FormatControlDropDownTab";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
