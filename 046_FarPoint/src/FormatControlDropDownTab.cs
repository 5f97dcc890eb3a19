/*
 * Edits a drop-down form control in a dialog tab. LoadControl copies the control's input range,
 * cell link, drop-down line count and 3-D shading flag into the fields. ValidateData then checks
 * the two references and the line count, and AcceptData writes all four values onto a
 * FormatControlCommand. LoadControl must run before ValidateData, because the Spread property
 * reads the worksheet that LoadControl stores.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using System.Resources;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;

internal sealed class FormatControlDropDownTab : UserControl, IDataAcceptor
{
    private Worksheet _sheet;
    private System.ComponentModel.IContainer _components;
    private TableLayoutPanel tableLayoutPanel1;
    private Label lblInputRange;
    private Label lblCellLink;
    private CheckBox chk3DShading;
    private ModelessTextBox txtCellLink;
    private ModelessTextBox txtInputRange;
    private Label lblDropdownLines;
    private System.Windows.Forms.TextBox txtDropdownLines;

    public FormatControlDropDownTab()
    {
        InitializeComponent();
        InitResource();
    }

    public void LoadControl(GrapeCity.Spreadsheet.FormControls.Control control)
    {
        // Spread reads this field, so ValidateData would throw a NullReferenceException if
        // LoadControl had not set it first.
        this._sheet = control.WorksheetDrawing.Worksheet;
        this.chk3DShading.Checked = control.Display3DShading;
        // The control must implement IControlFormat, or this cast throws InvalidCastException.
        var excelControl = (IControlFormat)control;
        this.txtInputRange.Text = excelControl.ListFillRange;
        this.txtCellLink.Text = excelControl.LinkedCell;
        this.txtDropdownLines.Text = excelControl.DropDownLines.ToString();
    }

    private void InitResource()
    {
        // The labels use strings from the check-box tab's resources, looked up by their shared
        // keys.
        MultilingualResourcesManager mgr = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab));
        this.lblInputRange.Text = mgr.GetString("InputRange.Text");
        this.lblCellLink.Text = mgr.GetString("CellLink.Text");
        this.lblDropdownLines.Text = mgr.GetString("DropdownLines.Text");
        this.chk3DShading.Text = mgr.GetString("3DShading.Text");
    }

    private RalraNo Spread
    {
        // The cast goes through object, so a worksheet that is not a SpreadWorksheet2 throws here.
        get { return ((SpreadWorksheet2)(object)_sheet).SheetView.RalraNo; }
    }

    public bool ValidateData()
    {
        // The checks run in order: input range, cell link, then line count. The first failure
        // focuses and selects its box, and its message is shown.
        string message; var spread = this.Spread;
        if (!FormatControlCheckBoxTab.IsValidReference(this.txtInputRange.Text, spread))
        {
            this.txtInputRange.TextBox.Focus();
            this.txtInputRange.TextBox.SelectAll();
            message = (new MultilingualResourcesManager(typeof(GoalSeekForm))).GetString("ReferenceParsedError");
        }
        else if (!FormatControlCheckBoxTab.IsValidReference(this.txtCellLink.Text, spread))
        {
            this.txtCellLink.TextBox.Focus();
            this.txtCellLink.TextBox.SelectAll();
            message = (new MultilingualResourcesManager(typeof(GoalSeekForm))).GetString("ReferenceParsedError");
        }
        else if((FormatControlSpinnerTab.ValidateTextBox(this.txtDropdownLines, out message)) == true)
        {
            return true;
        }
        // Control reaches here only on a failed check.
        MessageBox.Show(message, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        return false;
    }

    /// <summary>
    /// This tab writes nothing to the shape itself.
    /// </summary>
    public void AcceptData(GrapeCity.Spreadsheet.Drawing.IShape shape)
    {
    } 

    public void AcceptData(FormatControlCommand command)
    {
        command.LinkedCell = txtCellLink.Text;
        command.ListFillRange = txtInputRange.Text;
        // Empty text leaves DropDownLines untouched. int.Parse depends on ValidateData having
        // accepted the text; otherwise it can throw.
        if(!string.IsNullOrEmpty(txtDropdownLines.Text))
            command.DropDownLines = int.Parse(txtDropdownLines.Text);
        command.Display3DShading = chk3DShading.Checked;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Four rows hold the label/field pairs and the check box, which spans both columns. The fifth
    /// row is sized at 100 percent and takes up any extra height.
    /// </summary>
    private void InitializeComponent()
    {
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this.txtCellLink = new ModelessTextBox();
        this.lblInputRange = new Label();
        this.lblCellLink = new Label();
        this.chk3DShading = new CheckBox();
        this.txtInputRange = new ModelessTextBox();
        this.txtDropdownLines = new System.Windows.Forms.TextBox();
        this.lblDropdownLines = new Label();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();

        this.tableLayoutPanel1.AutoSize = true;
        this.tableLayoutPanel1.ColumnCount = 2;
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
        this.tableLayoutPanel1.Controls.Add(this.txtCellLink, 1, 1);
        this.tableLayoutPanel1.Controls.Add(this.lblInputRange, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this.lblCellLink, 0, 1);
        this.tableLayoutPanel1.Controls.Add(this.lblDropdownLines, 0, 2);
        this.tableLayoutPanel1.Controls.Add(this.chk3DShading, 0, 3);
        this.tableLayoutPanel1.Controls.Add(this.txtInputRange, 1, 0);
        this.tableLayoutPanel1.Controls.Add(this.txtDropdownLines, 1, 2);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 5;
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
        this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        this.tableLayoutPanel1.Dock = DockStyle.Fill;
        this.tableLayoutPanel1.TabIndex = 0;

        this.txtCellLink.AutoIncludeEqualSign = false;
        this.txtCellLink.FormulaAsRelative = false;
        this.txtCellLink.Name = "txtCellLink";
        this.txtCellLink.PreferModifyRangeReference = false;
        this.txtCellLink.Width = 194;
        this.txtCellLink.TabIndex = 4;
        this.txtCellLink.Margin = new Padding(3);

        this.lblInputRange.AutoSize = true;
        this.lblInputRange.Dock = DockStyle.Left;
        this.lblInputRange.Name = "lblInputRange";
        this.lblInputRange.TabIndex = 1;
        this.lblInputRange.Text = "&Input range:";
        this.lblInputRange.TextAlign = ContentAlignment.MiddleLeft;

        this.lblCellLink.AutoSize = true;
        this.lblCellLink.Dock = DockStyle.Left;
        this.lblCellLink.Name = "lblCellLink";
        this.lblCellLink.TabIndex = 3;
        this.lblCellLink.Text = "Cell &link:";
        this.lblCellLink.TextAlign = ContentAlignment.MiddleLeft;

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
        this.txtInputRange.Margin = new Padding(3);

        this.txtDropdownLines.MaxLength = 10;
        this.txtDropdownLines.Name = "txtDropdownLines";
        this.txtDropdownLines.Width = 42;
        this.txtDropdownLines.TabIndex = 6;

        this.lblDropdownLines.AutoSize = true;
        this.lblDropdownLines.Dock = DockStyle.Left;
        this.lblDropdownLines.Name = "lblDropdownLines";
        this.lblDropdownLines.TabIndex = 5;
        this.lblDropdownLines.Text = "&Drop down lines:";
        this.lblDropdownLines.TextAlign = ContentAlignment.MiddleLeft;

        this.AutoScaleDimensions = new SizeF(96F, 96F);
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
}
