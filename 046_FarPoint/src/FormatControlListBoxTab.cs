/*
 * Edits a list-box form control in a dialog tab, writing back only the fields the user changed.
 * Each edit handler ORs a bit into _changes, and AcceptData copies a value onto the
 * FormatControlCommand only when its bit is set. LoadControl fills the fields and then clears the
 * mask, because its own assignments raise the same handlers. ValidateData checks both references
 * against the hosting form's spread and stops at the first invalid one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using FarPoint;
using FarPoint.Win.Spread.Dialogs;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;

internal sealed class FormatControlListBoxTab : UserControl, IDataAcceptor
{
    /// <summary>
    /// This field is used only for the message box caption.
    /// </summary>
    private RalraNo _spread;
    /// <summary>
    /// The bits are 1 cell link, 2 input range, 4 selection type and 8 3-D shading.
    /// </summary>
    private int _changes;
    private System.ComponentModel.IContainer _components;
    private Label lbInputRange;
    private ModelessTextBox txtInputRange;
    private Label lbCellLink;
    private ModelessTextBox txtCellLink;
    private GroupBox grSelectionType;
    private RadioButton rdExtend;
    private RadioButton rdMulti;
    private RadioButton rdSingle;
    private CheckBox ckb3DShading;
    private TableLayoutPanel tblMain;
    private TableLayoutPanel tblSelectionType;

    internal FormatControlListBoxTab(RalraNo spread)
    {
        this._spread = spread;
        InitializeComponent();
        txtInputRange.TextBox.TextChanged += OnInputRangeChanged;
        txtCellLink.TextBox.TextChanged += OnCellLinkChanged;
        // All three radio buttons share one handler. Switching from Single to Multi raises
        // CheckedChanged on both buttons, and each call sets bit 4.
        rdMulti.CheckedChanged += OnSelectionTypeChanged;
        rdSingle.CheckedChanged += OnSelectionTypeChanged;
        rdExtend.CheckedChanged += OnSelectionTypeChanged;
        ckb3DShading.CheckedChanged += On3DShadingChanged;
        InitResource();
    }

    private void On3DShadingChanged(object sender, EventArgs e)
    {
        _changes |= 8;
    }

    private void OnSelectionTypeChanged(object sender, EventArgs e)
    {
        _changes |= 4;
    }

    private void OnCellLinkChanged(object sender, EventArgs e)
    {
        _changes |= 1;
    }

    private void OnInputRangeChanged(object sender, EventArgs e)
    {
        _changes |= 2;
    }

    public void LoadControl(GrapeCity.Spreadsheet.FormControls.Control control)
    {
        var format = control.Shape.ControlFormat;

        this.txtCellLink.Text = format.LinkedCell;
        this.txtInputRange.Text = format.ListFillRange;

        // Any other MultiSelect value leaves the radio buttons unchanged.
        switch (format.MultiSelect)
        {
            case GrapeCity.Spreadsheet.Drawing.SelectionMode.One:
                rdSingle.Checked = true;
                break;
            case GrapeCity.Spreadsheet.Drawing.SelectionMode.MultiSimple:
                rdMulti.Checked = true;
                break;
            case GrapeCity.Spreadsheet.Drawing.SelectionMode.MultiExtended:
                rdExtend.Checked = true;
                break;
        }

        // The control must be a ListBox, or this cast throws.
        this.ckb3DShading.Checked = ((GrapeCity.Spreadsheet.FormControls.ListBox) control).Display3DShading;

        // The assignments above fired the change handlers. Without this reset, every loaded value
        // would be written back as if edited.
        _changes = 0;
    }

    public void AcceptData(IShape shape)
    {
    }

    public void AcceptData(FormatControlCommand command)
    {
        // For example, after editing the cell link and toggling shading, _changes is 1|8 = 9, so
        // only LinkedCell and Display3DShading are set.
        if ((_changes & 1) != 0)
        {
            command.LinkedCell = txtCellLink.Text;
        }

        if ((_changes & 2) != 0)
        {
            command.ListFillRange = txtInputRange.Text;
        }

        if ((_changes & 4) != 0)
        {
            // If no button is checked, MultiSelect stays unset even though bit 4 is on.
            if (rdSingle.Checked)
            {
                command.MultiSelect = GrapeCity.Spreadsheet.Drawing.SelectionMode.One;
            }
            else if (rdMulti.Checked)
            {
                command.MultiSelect = GrapeCity.Spreadsheet.Drawing.SelectionMode.MultiSimple;
            }
            else if (rdExtend.Checked)
            {
                command.MultiSelect = GrapeCity.Spreadsheet.Drawing.SelectionMode.MultiExtended;
            }
        }

        if ((_changes & 8) != 0)
        {
            command.Display3DShading = ckb3DShading.Checked;
        }
    }

    public bool ValidateData()
    {
        // The tab must sit inside a ModelessFormBase. FindForm returning null or another form type
        // makes this line throw.
        var sheet = (Worksheet)(object)((ModelessFormBase) FindForm()).StartSheet.AsWorksheet();
        // The input range is checked before the cell link, so only one message appears per
        // attempt.
        if (!CheckReferenceValid(txtInputRange.TextBox, sheet)) return false;
        if (!CheckReferenceValid(txtCellLink.TextBox, sheet)) return false;
        return true;
    }

    private bool CheckReferenceValid(FormulaTextBox textBox, Worksheet sheet)
    {
        // The reference is checked against the form's OwnerSpread, while the caption comes from
        // _spread.
        if (!FormatControlCheckBoxTab.IsValidReference(textBox.Text, ((ModelessFormBase) FindForm()).OwnerSpread))
        {
            ResourceManager resource = new System.Resources.ResourceManager(typeof(GoalSeekForm));
            string message = resource.GetString("ReferenceInvalid");
            MessageBox.Show(message, _spread.MessageBoxCaption, MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
            // Focus and selection happen after the message box closes, so the user can retype the
            // bad reference at once.
            textBox.Focus();
            textBox.SelectAll();
            return false;
        }

        return true;
    }

    private void InitResource()
    {
        // Shared captions come from the check-box tab's resources; list-box-specific captions come
        // from this tab's own resources.
        MultilingualResourcesManager cmdMgr = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab));
        this.lbCellLink.Text = cmdMgr.GetString("CellLink.Text");
        this.ckb3DShading.Text = cmdMgr.GetString("3DShading.Text");
        MultilingualResourcesManager myMgr = new MultilingualResourcesManager(typeof(FormatControlListBoxTab));
        this.lbInputRange.Text = myMgr.GetString("FormatControlListBoxTab.InputRange");
        this.rdSingle.Text = myMgr.GetString("FormatControlListBoxTab.Single");
        this.rdMulti.Text = myMgr.GetString("FormatControlListBoxTab.Multi");
        this.rdExtend.Text = myMgr.GetString("FormatControlListBoxTab.Extend");
        this.grSelectionType.Text = myMgr.GetString("FormatControlListBoxTab.SelectionType");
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
    /// The selection group spans both main columns. Its radio buttons sit in a nested table whose
    /// first column is a fixed 6-pixel indent.
    /// </summary>
    private void InitializeComponent()
    {
        this.lbInputRange = new Label();
        this.lbCellLink = new Label();
        this.grSelectionType = new GroupBox();
        this.rdExtend = new RadioButton();
        this.rdMulti = new RadioButton();
        this.rdSingle = new RadioButton();
        this.ckb3DShading = new CheckBox();
        this.txtCellLink = new ModelessTextBox();
        this.txtInputRange = new ModelessTextBox();
        this.tblMain = new TableLayoutPanel();
        this.tblSelectionType = new TableLayoutPanel();
        this.grSelectionType.SuspendLayout();
        this.tblMain.SuspendLayout();
        this.tblSelectionType.SuspendLayout();
        this.SuspendLayout();

        this.lbInputRange.AutoSize = true;
        this.lbInputRange.TextAlign = ContentAlignment.MiddleLeft;
        this.lbInputRange.Dock = DockStyle.Left;
        this.lbInputRange.Name = "lbInputRange";
        this.lbInputRange.Text = "&Input range:";

        this.lbCellLink.AutoSize = true;
        this.lbCellLink.TextAlign = ContentAlignment.MiddleLeft;
        this.lbCellLink.Dock = DockStyle.Left;
        this.lbCellLink.Name = "lbCellLink";
        this.lbCellLink.Text = "&Cell link:";

        this.grSelectionType.AutoSize = true;
        this.grSelectionType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.grSelectionType.MinimumSize = new System.Drawing.Size(120, 100);
        this.grSelectionType.Controls.Add(this.tblSelectionType);
        this.grSelectionType.Name = "grSelectionType";
        this.grSelectionType.TabStop = false;
        this.grSelectionType.Text = "Selection type";
        this.tblMain.SetColumnSpan(this.grSelectionType, 2);

        this.rdExtend.AutoSize = true;
        this.rdExtend.Name = "rdExtend";
        this.rdExtend.TabStop = true;
        this.rdExtend.Text = "&Extend";
        this.rdExtend.UseVisualStyleBackColor = true;

        this.rdMulti.AutoSize = true;
        this.rdMulti.Name = "rdMulti";
        this.rdMulti.TabStop = true;
        this.rdMulti.Text = "&Multi";
        this.rdMulti.UseVisualStyleBackColor = true;

        this.rdSingle.AutoSize = true;
        this.rdSingle.Name = "rdSingle";
        this.rdSingle.TabStop = true;
        this.rdSingle.Text = "&Single";
        this.rdSingle.UseVisualStyleBackColor = true;

        this.ckb3DShading.AutoSize = true;
        this.ckb3DShading.Name = "ckb3DShading";
        this.ckb3DShading.Text = "&3-D shading";
        this.ckb3DShading.UseVisualStyleBackColor = true;
        this.tblMain.SetColumnSpan(this.ckb3DShading, 2);

        this.txtCellLink.AutoExcludeSheetName = true;
        this.txtCellLink.AutoIncludeEqualSign = false;
        this.txtCellLink.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.txtCellLink.Width = 240;
        this.txtCellLink.Margin = new Padding(3);
        this.txtCellLink.Name = "txtCellLink";
        this.txtCellLink.PreferModifyRangeReference = false;
        this.txtCellLink.RightToLeft = System.Windows.Forms.RightToLeft.No;

        this.txtInputRange.AutoExcludeSheetName = true;
        this.txtInputRange.AutoIncludeEqualSign = false;
        this.txtInputRange.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        this.txtInputRange.Width = 240;
        this.txtInputRange.Margin = new Padding(3);
        this.txtInputRange.Name = "txtInputRange";
        this.txtInputRange.PreferModifyRangeReference = false;
        this.txtInputRange.RightToLeft = System.Windows.Forms.RightToLeft.No;

        this.tblMain.AutoSize = true;
        this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain.ColumnCount = 2;
        this.tblMain.ColumnStyles.Add(new ColumnStyle());
        this.tblMain.ColumnStyles.Add(new ColumnStyle());
        this.tblMain.Controls.Add(this.lbInputRange, 0, 0);
        this.tblMain.Controls.Add(this.txtInputRange, 1, 0);
        this.tblMain.Controls.Add(this.lbCellLink, 0, 1);
        this.tblMain.Controls.Add(this.txtCellLink, 1, 1);
        this.tblMain.Controls.Add(this.grSelectionType, 0, 2);
        this.tblMain.Controls.Add(this.ckb3DShading, 0, 3);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 4;
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());

        this.tblSelectionType.AutoSize = true;
        this.tblSelectionType.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblSelectionType.ColumnCount = 2;
        this.tblSelectionType.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 6F));
        this.tblSelectionType.ColumnStyles.Add(new ColumnStyle());
        this.tblSelectionType.Controls.Add(this.rdSingle, 1, 0);
        this.tblSelectionType.Controls.Add(this.rdMulti, 1, 1);
        this.tblSelectionType.Controls.Add(this.rdExtend, 1, 2);
        this.tblSelectionType.Name = "tblSelectionType";
        this.tblSelectionType.RowCount = 3;
        this.tblSelectionType.RowStyles.Add(new RowStyle());
        this.tblSelectionType.RowStyles.Add(new RowStyle());
        this.tblSelectionType.RowStyles.Add(new RowStyle());
        this.tblSelectionType.Dock = DockStyle.Fill;

        this.tblMain.TabIndex = 0;
        this.lbInputRange.TabIndex = 1;
        this.txtInputRange.TabIndex = 2;
        this.lbCellLink.TabIndex = 3;
        this.txtCellLink.TabIndex = 4;
        this.grSelectionType.TabIndex = 5;
        this.tblSelectionType.TabIndex = 6;
        this.rdSingle.TabIndex = 7;
        this.rdMulti.TabIndex = 8;
        this.rdExtend.TabIndex = 9;
        this.ckb3DShading.TabIndex = 10;

        this.AutoScaleDimensions = new SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.AutoSize = true;
        this.Controls.Add(this.tblMain);
        this.Name = "FormatControlListBoxTab";
        this.grSelectionType.ResumeLayout(false);
        this.grSelectionType.PerformLayout();
        this.tblSelectionType.ResumeLayout(false);
        this.tblSelectionType.PerformLayout();
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
