/*
 * Edits the current value, range, step sizes, linked cell and 3-D shading of a spreadsheet spinner
 * or scroll-bar form control in a WinForms tab. LoadControl fills the editors from the control and
 * hooks the change handlers only afterwards, so the initial fill sets no change flags. Each
 * handler raises a per-field flag. ValidateData checks the edits and shows a warning box on the
 * first failure. AcceptData copies only flagged fields onto a FormatControlCommand. LoadControl
 * must run before ValidateData, because the reference check reads the worksheet that LoadControl
 * stores.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet.Drawing;

internal class FormatControlSpinnerTab : UserControl, IDataAcceptor
{
    private GrapeCity.Spreadsheet.Worksheet worksheet;
    /// <summary>
    /// Bounds as loaded; ValidateData uses them in place of a minimum or maximum box whose text the
    /// user has cleared.
    /// </summary>
    private Decimal originalMinimum;
    private Decimal originalMaximum;
    /// <summary>
    /// Change flags, raised only by the handlers hooked at the end of LoadControl; AcceptData
    /// writes a field only when its flag is set.
    /// </summary>
    private bool currentValueChanged;
    private bool maximumChanged;
    private bool minimumChanged;
    private bool incrementChanged;
    private bool pageChanged;
    private bool cellLinkChanged;
    private bool shadingChanged;
    private IContainer components;
    private Label lbCurrentValue;
    private TextBox tbCurrentValue;
    private Label lbMinimumValue;
    private Label lbMaximumValue;
    private Label lbIncrement;
    private Label lbPageChange;
    private Label lbCellLink;
    private TableLayoutPanel tblMain;
    private UnitNumericUpDown nmMinimum;
    private UnitNumericUpDown nmMaximum;
    private UnitNumericUpDown nmIncremental;
    private UnitNumericUpDown nmPage;
    private ModelessTextBox tbFormula;
    private CheckBox cbShading;

    public FormatControlSpinnerTab()
    {
        InitializeComponent();
        InitMultilingualResource();
    }
    public void LoadControl(GrapeCity.Spreadsheet.FormControls.Control a)
    {
        worksheet = a.WorksheetDrawing.Worksheet;
        cbShading.Checked = a.Display3DShading;
        IControlFormat format = a;
        bool loadValues = true;
        // A spinner has no page step, so its page-change row is removed from the table. A scroll
        // bar also loads LargeChange. Any other control type skips loading and leaves the designer
        // defaults.
        switch (a.Shape.FormControlType)
        {
            case FormControl.Spinner:
                tblMain.Controls.Remove(lbPageChange);
                tblMain.Controls.Remove(nmPage);
                break;
            case FormControl.ScrollBar:
                nmPage.Value = format.LargeChange;
                break;
            default:
                loadValues = false;
                break;
        }

        if (loadValues)
        {
            tbCurrentValue.Text = format.Value.ToString();
            // The chained assignment shows the loaded bound and also keeps it as the fallback for
            // ValidateData.
            originalMinimum = nmMinimum.Value = (Decimal)format.Min;
            originalMaximum = nmMaximum.Value = (Decimal)format.Max;
            nmIncremental.Value = (Decimal)format.SmallChange;
            tbFormula.Text = format.LinkedCell;
        }

        tbCurrentValue.TextChanged += changed_Value;

        nmMaximum.ValueChanged += changed_NumericUpDownValue;
        nmMinimum.ValueChanged += changed_NumericUpDownValue;
        nmIncremental.ValueChanged += changed_NumericUpDownValue;
        // After the spinner case removes nmPage from the table its Parent is null, so no handler
        // is hooked for it.
        if (nmPage.Parent != null)
        {
            nmPage.ValueChanged += changed_NumericUpDownValue;
        }

        tbFormula.TextChanged += changed_Value;
        cbShading.CheckedChanged += changedShading;
    }

    private void changedShading(object a, EventArgs b)
    {
        // With |= a flag stays set once raised, even if the user toggles the box back.
        shadingChanged |= a == cbShading;
    }

    private void changed_NumericUpDownValue(object a, EventArgs b)
    {
        // One handler serves all four numeric boxes; comparing the sender picks which flag to
        // raise.
        maximumChanged |= a == nmMaximum;
        minimumChanged |= a == nmMinimum;
        incrementChanged |= a == nmIncremental;
        pageChanged |= a == nmPage;
    }

    private void changed_Value(object a, EventArgs b)
    {
        currentValueChanged |= a == tbCurrentValue;
        cellLinkChanged |= a == tbFormula;
    }

    private void InitMultilingualResource()
    {
        MultilingualResourcesManager allMessage = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab));
        
        this.lbCurrentValue.Text = allMessage.GetString("CurrentValue.Text");
        this.lbMinimumValue.Text = allMessage.GetString("MinimumValue.Text");
        this.lbMaximumValue.Text = allMessage.GetString("MaximumValue.Text");
        this.lbIncrement.Text = allMessage.GetString("IncrementalChange.Text");
        this.lbPageChange.Text = allMessage.GetString("PageChange.Text");
        this.lbCellLink.Text = allMessage.GetString("CellLink.Text2");
        this.cbShading.Text = allMessage.GetString("3DShading.Text");
    }
    #region ValidateData
    public bool ValidateData()
    {
        // Empty text means the box was cleared, so the loaded bound stands in. For example, with
        // minimum cleared, an original minimum of 5 and a maximum of 3, the check fails.
        Decimal min = !String.IsNullOrEmpty(this.nmMinimum.Text) ? nmMinimum.Value : originalMinimum;
        Decimal max = !String.IsNullOrEmpty(this.nmMaximum.Text) ? nmMaximum.Value : originalMaximum;
        string error=null;

        // Checks run in order: range, then current value, then cell link. Only the first failure
        // is focused and reported.
        if (max < min)
        {
            error = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab)).GetString("ScrollBar.ErrorMaxMin");
            nmMaximum.Focus();
            nmMaximum.Select(0, nmMaximum.Text.Length);
        }
        else if (ValidateTextBox(this.tbCurrentValue, out error))
        {
            // SpreadControl is derived from the worksheet stored by LoadControl.
            if (!FormatControlCheckBoxTab.IsValidReference(this.tbFormula.Text, SpreadControl))
            {
                this.tbFormula.TextBox.Focus();
                this.tbFormula.TextBox.SelectAll();
                error = new MultilingualResourcesManager(typeof(GoalSeekForm)).GetString("ReferenceParsedError");
            }
            else
            {
                return true;
            }
        }
        MessageBox.Show(error, SpreadControl.MessageBoxCaption,MessageBoxButtons.OK,MessageBoxIcon.Warning);
        return false;
    }

    private RalraNo SpreadControl
    {
        get { return ((SpreadWorksheet2)(object)worksheet).SheetView.RalraNo; }
    }

    /// <summary>
    /// Empty text passes. Otherwise the text must parse as an int within 0..30000 inclusive: "-1"
    /// parses but fails the range test, and "1.5" fails to parse. On failure the box is focused and
    /// selected, and b carries the message.
    /// </summary>
    internal static bool ValidateTextBox(TextBox a, out string b)
    {
        b=null;
        if (!string.IsNullOrEmpty(a.Text))
        {
            int value;
            if (!int.TryParse(a.Text, out value))
            {
                b = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab)).GetString("ScrollBar.ErrorInvalidValue");
            }
            else if (!IsInRange(value, 30000, 0))
            {
                b = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab)).GetString("ScrollBar.ErrorContrainValue");
            }
        }
        if (b!=null)
        {
            a.Focus();
            a.SelectAll();
            return false;
        }
        return true;
    }
    /// <summary>
    /// Arguments are value, upper bound, lower bound, both bounds inclusive.
    /// </summary>
    private static bool IsInRange(int a, int b, int c)
    {
        return a >= c && a <= b;
    }

    #endregion

    public void AcceptData(IShape a)
    {
    }

    public void AcceptData(GrapeCity.Spreadsheet.Commands.FormatControlCommand a)
    {
        // int.Parse assumes ValidateData has already passed. Cleared text leaves the command's
        // value unchanged.
        if (currentValueChanged && !string.IsNullOrEmpty(tbCurrentValue.Text))
        {
            a.Value = int.Parse(tbCurrentValue.Text);
        }
        if (maximumChanged && !string.IsNullOrEmpty(nmMaximum.Text))
        {
            // The cast to int drops any fractional part of the decimal.
            a.Max = (int)nmMaximum.Value;
        }

        if (minimumChanged && !string.IsNullOrEmpty(nmMinimum.Text))
        {
            a.Min = (int)nmMinimum.Value;
        }

        if (incrementChanged && !string.IsNullOrEmpty(nmIncremental.Text))
        {
            a.SmallChange = (int)nmIncremental.Value;
        }

        if (pageChanged && !string.IsNullOrEmpty(nmPage.Text))
        {
            a.LargeChange = (int)nmPage.Value;
        }
        // Unlike the numeric fields, the link is written even when empty, so clearing the box
        // sends an empty link.
        if (cellLinkChanged)
        {
            a.LinkedCell=tbFormula.Text;
        }
        if (shadingChanged)
        {
            a.Display3DShading =cbShading.Checked;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out a three-column, seven-row table. The numeric boxes are capped at 30000 with
    /// MinimumWhenEmpty off, so an empty box stays empty and the empty-text checks elsewhere see
    /// it. The shading check box spans all three columns.
    /// </summary>
    private void InitializeComponent()
    {
        this.lbCurrentValue = new Label();
        this.tbCurrentValue = new TextBox();
        this.lbMinimumValue = new Label();
        this.lbMaximumValue = new Label();
        this.lbIncrement = new Label();
        this.lbPageChange = new Label();
        this.lbCellLink = new Label();
        this.tblMain = new TableLayoutPanel();
        this.nmPage = new UnitNumericUpDown();
        this.nmIncremental = new UnitNumericUpDown();
        this.nmMaximum = new UnitNumericUpDown();
        this.nmMinimum = new UnitNumericUpDown();
        this.tbFormula = new ModelessTextBox();
        this.cbShading = new CheckBox();
        this.tblMain.SuspendLayout();
        ((ISupportInitialize)this.nmPage).BeginInit();
        ((ISupportInitialize)this.nmIncremental).BeginInit();
        ((ISupportInitialize)this.nmMaximum).BeginInit();
        ((ISupportInitialize)this.nmMinimum).BeginInit();
        this.SuspendLayout();
        // 
        // lbCurrentValue
        // 
        this.lbCurrentValue.Dock = DockStyle.Left;
        this.lbCurrentValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbCurrentValue.AutoSize = true;
        this.lbCurrentValue.Name = "lbCurrentValue";
        this.lbCurrentValue.TabIndex = 0;
        this.lbCurrentValue.Text = "&CurrentValue:";
        // 
        // tbCurrentValue
        // 
        this.tbCurrentValue.Name = "tbCurrentValue";
        this.tbCurrentValue.Width = 83;
        this.tbCurrentValue.TabIndex = 1;
        // 
        // lbMinimumValue
        // 
        this.lbMinimumValue.Dock = DockStyle.Left;
        this.lbMinimumValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbMinimumValue.AutoSize = true;
        this.lbMinimumValue.Name = "lbMinimumValue";
        this.lbMinimumValue.TabIndex = 2;
        this.lbMinimumValue.Text = "&Minimum value:";
        // 
        // lbMaximumValue
        // 
        this.lbMaximumValue.Dock = DockStyle.Left;
        this.lbMaximumValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbMaximumValue.AutoSize = true;
        this.lbMaximumValue.Name = "lbMaximumValue";
        this.lbMaximumValue.TabIndex = 4;
        this.lbMaximumValue.Text = "Ma&ximum value:";
        // 
        // lbIncrement
        // 
        this.lbIncrement.Dock = DockStyle.Left;
        this.lbIncrement.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbIncrement.AutoSize = true;
        this.lbIncrement.Name = "lbIncrement";
        this.lbIncrement.TabIndex = 6;
        this.lbIncrement.Text = "&Incremental change:";
        // 
        // lbPageChange
        // 
        this.lbPageChange.Dock = DockStyle.Left;
        this.lbPageChange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbPageChange.AutoSize = true;
        this.lbPageChange.Name = "lbPageChange";
        this.lbPageChange.TabIndex = 8;
        this.lbPageChange.Text = "Page change:";
        // 
        // lbCellLink
        // 
        this.lbCellLink.Dock = DockStyle.Left;
        this.lbCellLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lbCellLink.AutoSize = true;
        this.lbCellLink.Name = "lbCellLink";
        this.lbCellLink.TabIndex = 10;
        this.lbCellLink.Text = "Cell &link:";
        // 
        // tblMain
        // 
        this.tblMain.AutoSize = true;
        this.tblMain.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.tblMain.ColumnCount = 3;
        this.tblMain.ColumnStyles.Add(new ColumnStyle());
        this.tblMain.ColumnStyles.Add(new ColumnStyle());
        this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.tblMain.Controls.Add(this.nmPage, 1, 4);
        this.tblMain.Controls.Add(this.lbCellLink, 0, 5);
        this.tblMain.Controls.Add(this.lbCurrentValue, 0, 0);
        this.tblMain.Controls.Add(this.nmIncremental, 1, 3);
        this.tblMain.Controls.Add(this.tbCurrentValue, 1, 0);
        this.tblMain.Controls.Add(this.lbPageChange, 0, 4);
        this.tblMain.Controls.Add(this.nmMaximum, 1, 2);
        this.tblMain.Controls.Add(this.lbMinimumValue, 0, 1);
        this.tblMain.Controls.Add(this.nmMinimum, 1, 1);
        this.tblMain.Controls.Add(this.lbIncrement, 0, 3);
        this.tblMain.Controls.Add(this.lbMaximumValue, 0, 2);
        this.tblMain.Controls.Add(this.tbFormula, 1, 5);
        this.tblMain.Controls.Add(this.cbShading, 0, 6);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 7;
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.TabIndex = 0;
        // 
        // nmPage
        // 
        this.nmPage.UseCurrencyFormat = false;
        this.nmPage.Maximum = new Decimal(30000);
        this.nmPage.Name = "nmPage";
        this.nmPage.Width = 99;
        this.nmPage.TabIndex = 9;
        this.nmPage.MinimumWhenEmpty = false;
        this.nmPage.Suffix = null;
        // 
        // nmIncremental
        // 
        this.nmIncremental.UseCurrencyFormat = false;
        this.nmIncremental.Maximum = new Decimal(30000);
        this.nmIncremental.Name = "nmIncremental";
        this.nmIncremental.Width = 99;
        this.nmIncremental.TabIndex = 7;
        this.nmIncremental.MinimumWhenEmpty = false;
        this.nmIncremental.Suffix = null;
        // 
        // nmMaximum
        // 
        this.nmMaximum.UseCurrencyFormat = false;
        this.nmMaximum.Maximum = new Decimal(30000);
        this.nmMaximum.Name = "nmMaximum";
        this.nmMaximum.Width = 99;
        this.nmMaximum.TabIndex = 5;
        this.nmMaximum.MinimumWhenEmpty = false;
        this.nmMaximum.Suffix = null;
        // 
        // nmMinimum
        // 
        this.nmMinimum.UseCurrencyFormat = false;
        this.nmMinimum.Maximum = new Decimal(30000);
        this.nmMinimum.Name = "nmMinimum";
        this.nmMinimum.Width = 99;
        this.nmMinimum.TabIndex = 3;
        this.nmMinimum.MinimumWhenEmpty = false;
        this.nmMinimum.Suffix = null;
        // 
        // tbFormula
        // 
        this.tbFormula.AutoIncludeEqualSign = false;
        this.tbFormula.FormulaAsRelative = false;
        this.tbFormula.Width = 188;
        this.tbFormula.Name = "tbFormula";
        this.tbFormula.PreferModifyRangeReference = false;
        this.tbFormula.TabIndex = 11;
        this.tbFormula.Margin = new Padding(3);
        // 
        // cbShading
        // 
        this.cbShading.AutoSize = true;
        this.cbShading.Checked = true;
        this.cbShading.CheckState = CheckState.Checked;
        this.cbShading.Margin = new Padding(6, 9, 3, 3);
        this.cbShading.Name = "cbShading";
        this.cbShading.Text = "&3-D shading";
        this.cbShading.UseVisualStyleBackColor = true;
        this.cbShading.TabIndex = 12;
        this.tblMain.SetColumnSpan(this.cbShading, 3);
        // 
        // FormatControlSpinnerTab
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Controls.Add(this.tblMain);
        this.Name = "FormatControlSpinnerTab";
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        ((ISupportInitialize)this.nmPage).EndInit();
        ((ISupportInitialize)this.nmIncremental).EndInit();
        ((ISupportInitialize)this.nmMaximum).EndInit();
        ((ISupportInitialize)this.nmMinimum).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
