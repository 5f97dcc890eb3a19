/*
 * Provides a settings tab for check-box and option-button form controls that covers the check
 * state, the linked cell and 3-D shading. LoadControl fills the state buttons and link box from an
 * existing control and hides the fields that control type lacks. ValidateData checks the link
 * text, and AcceptData then copies the choices onto a FormatControlCommand. The static
 * IsValidReference is also called by the drop-down tab to check its reference boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;
using FarPoint;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;

internal sealed class FormatControlCheckBoxTab : UserControl, IDataAcceptor
{

    #region Controls

    /// <summary>
    /// Single-column table that stacks the value label, the three state buttons, the link row and
    /// the shading box, with the last row taking the leftover height.
    /// </summary>
    private System.Windows.Forms.TableLayoutPanel tblMain;

    private System.Windows.Forms.TableLayoutPanel tblTop;

    private System.Windows.Forms.Panel pnlMain;

    private UnderlinedLabel lblValue;
    private System.Windows.Forms.RadioButton rdoUnchecked;

    private System.Windows.Forms.RadioButton rdoChecked;

    private System.Windows.Forms.RadioButton rdoMixed;

    private System.Windows.Forms.Label lblCellLink;

    private ModelessTextBox txtCellLink;

    private System.Windows.Forms.CheckBox chk3DShading;

    #endregion

    /// <summary>
    /// Spread passed in by the owner. In this class it only supplies the message box caption,
    /// because validation resolves references through the owning form's spread.
    /// </summary>
    private RalraNo _spread;

    private System.ComponentModel.IContainer _commonComponents;

    /// <summary>
    /// InitializeText must run after InitializeComponent, since it overwrites the designer's
    /// default captions on controls that exist only once that call returns.
    /// </summary>
    public FormatControlCheckBoxTab(RalraNo spread)
    {
        this._spread = spread;
        InitializeComponent();
        InitializeText();
    }

    public void AcceptData(IShape shape)
    {
    }

    /// <summary>
    /// The check state stays null when no state button is selected, for example when LoadControl
    /// hid all three and none was ever checked. The command then receives a null CheckState.
    /// </summary>
    public void AcceptData(FormatControlCommand ctrl)
    {
        ctrl.LinkedCell = this.txtCellLink.Text;
        FormatControlCommand argctrl = ctrl;
        GrapeCity.Spreadsheet.FormControls.CheckState? checkState = null;
        if ((this.rdoChecked.Checked))
        {
            checkState = GrapeCity.Spreadsheet.FormControls.CheckState.Checked;
        }
        else if ((this.rdoMixed.Checked))
        {
            checkState = GrapeCity.Spreadsheet.FormControls.CheckState.Indeterminate;
        }
        else if ((this.rdoUnchecked.Checked))
        {
            checkState = GrapeCity.Spreadsheet.FormControls.CheckState.Unchecked;
        }
        argctrl.CheckState = checkState;
        ctrl.Display3DShading = this.chk3DShading.Checked;
    }

    public void LoadControl(GrapeCity.Spreadsheet.FormControls.Control ctrl)
    {
        if (ctrl is ICheckBox)
        {
            // For a check box, the link is read through the shape's control format rather than
            // from the control itself.
            this.txtCellLink.Text = ((IShapeBase)ctrl.Shape).ControlFormat.LinkedCell;
            // A state outside these three cases leaves the buttons as they were.
            switch (((ICheckBox)ctrl).CheckState)
            {
                case GrapeCity.Spreadsheet.FormControls.CheckState.Checked:
                    this.rdoChecked.Checked = true;
                    break;
                case GrapeCity.Spreadsheet.FormControls.CheckState.Indeterminate:
                    this.rdoMixed.Checked = true;
                    break;
                case GrapeCity.Spreadsheet.FormControls.CheckState.Unchecked:
                    this.rdoUnchecked.Checked = true;
                    break;
            }
        }
        else if (ctrl is IOptionButton)
        {
            // Option buttons have no mixed state, so that choice is hidden and only checked or
            // unchecked is mapped.
            this.rdoMixed.Visible = false;
            this.txtCellLink.Text = ((IOptionButton)ctrl).LinkedCell;
            if (((IOptionButton)ctrl).Checked)
            {
                this.rdoChecked.Checked = true;
            }
            else
            {
                this.rdoUnchecked.Checked = true;
            }
        }
        else
        {
            // Any other control type keeps only the 3-D shading setting, so the value and link
            // fields are hidden.
            this.lblValue.Visible = false;
            this.lblCellLink.Visible = false;
            this.txtCellLink.Visible = false;
            this.rdoChecked.Visible = false;
            this.rdoMixed.Visible = false;
            this.rdoUnchecked.Visible = false;
        }
        // This runs after every branch, so ctrl must implement IFormControl whatever its type.
        this.chk3DShading.Checked = ((IFormControl)ctrl).Display3DShading;
    }
    /// <summary>
    /// Returns true for null or empty text, so a blank link counts as valid. Otherwise the text is
    /// parsed and evaluated as a formula anchored at row 0, column 0 of the active sheet. It is
    /// valid only when the result is a reference whose source is a worksheet, so a parse failure or
    /// a non-reference result yields false.
    /// </summary>
    internal static bool IsValidReference(string text, RalraNo spread)
    {
        if (string.IsNullOrEmpty(text))
        {
            return true;
        }
        GrapeCity.Spreadsheet.Worksheet sheet = spread.ActiveSheet.Worksheet;
        // The flag passed as ParseFormula's fourth argument is true when the engine uses the A1
        // reference style.
        Boolean R1C1mode = sheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
        GrapeCity.CalcEngine.Expression formula = sheet.ParseFormula(text, 0, 0, R1C1mode, true);
        if ((!(formula == null)))
        {
            GrapeCity.CalcEngine.IValue value;
            sheet.Evaluate(0, 0, formula, out value, true);
            switch (value.ValueType)
            {
                case GrapeCity.CalcEngine.ValueType.Reference:
                case GrapeCity.CalcEngine.ValueType.UniReference:
                case GrapeCity.CalcEngine.ValueType.ReferenceArray:
                    {
                        return value.GetReferenceSource((GrapeCity.CalcEngine.IEvaluationContext)null) is WorksheetBase;
                    }
            }
        }
        return false;
    }

    public Boolean ValidateData()
    {
        // The reference is resolved against the spread of the hosting ModelessFormBase, so this
        // tab must sit on such a form before validation or the cast fails.
        if (!IsValidReference(this.txtCellLink.Text, ((ModelessFormBase)(this.FindForm())).OwnerSpread)) {
          System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(GoalSeekForm));
          string message = rm.GetString("ReferenceInvalid");
          MessageBox.Show(message, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
          // Focusing the link box and selecting all its text lets the user retype it straight away
          // after closing the message.
          this.txtCellLink.TextBox.Focus();
          this.txtCellLink.TextBox.SelectAll();
          return false;
        }
        return true;
    }

    /// <summary>
    /// Captions come from localized resources keyed per control. This tab uses CellLink.Text2,
    /// while the drop-down tab reads CellLink.Text from the same resource type.
    /// </summary>
    private void InitializeText()
    {
        MultilingualResourcesManager rm = new MultilingualResourcesManager(typeof(FormatControlCheckBoxTab));
        this.lblValue.Text = rm.GetString("Value.Text");
        this.rdoUnchecked.Text = rm.GetString("UnChecked.Text");
        this.rdoChecked.Text = rm.GetString("Checked.Text");
        this.rdoMixed.Text = rm.GetString("Mixed.Text");
        this.lblCellLink.Text = rm.GetString("CellLink.Text2");
        this.chk3DShading.Text = rm.GetString("3DShading.Text");
    }

    #region Dispose

    /// <summary>
    /// Releases the component container only on explicit disposal, then lets the base class release
    /// the child controls.
    /// </summary>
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
        this.lblValue = new UnderlinedLabel();
        this.pnlMain = new System.Windows.Forms.Panel();
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.tblTop = new System.Windows.Forms.TableLayoutPanel();
        this.rdoUnchecked = new System.Windows.Forms.RadioButton();
        this.rdoChecked = new System.Windows.Forms.RadioButton();
        this.rdoMixed = new System.Windows.Forms.RadioButton();
        this.lblCellLink = new System.Windows.Forms.Label();
        this.txtCellLink = new FarPoint.Win.Spread.ModelessTextBox();
        this.chk3DShading = new System.Windows.Forms.CheckBox();
        this.tblTop.SuspendLayout();
        this.tblMain.SuspendLayout();
        this.SuspendLayout();
        this.lblValue.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.lblValue.AutoSize = true;
        this.lblValue.Name = "lblValue";
        this.lblValue.TabIndex = 1;
        this.lblValue.Text = "Value";
        this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblValue.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
        this.tblTop.AutoSize = true;
        this.tblTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblTop.ColumnCount = 2;
        this.tblTop.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle()));
        this.tblTop.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle()));
        this.tblTop.Controls.Add(this.lblCellLink, 0, 0);
        this.tblTop.Controls.Add(this.txtCellLink, 1, 0);
        this.tblTop.Name = "tblTop";
        this.tblTop.RowCount = 1;
        this.tblTop.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize)));
        this.tblTop.Margin = new System.Windows.Forms.Padding(0, 3, 3, 30);
        this.tblTop.TabIndex = 2;
        this.rdoUnchecked.AutoSize = true;
        this.rdoUnchecked.Name = "rdoUnchecked";
        this.rdoUnchecked.TabIndex = 1;
        this.rdoUnchecked.TabStop = true;
        this.rdoUnchecked.Text = "&Unchecked";
        this.rdoUnchecked.UseVisualStyleBackColor = true;
        this.rdoUnchecked.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.rdoChecked.AutoSize = true;
        this.rdoChecked.Name = "rdoChecked";
        this.rdoChecked.TabIndex = 1;
        this.rdoChecked.TabStop = true;
        this.rdoChecked.Text = "&Checked";
        this.rdoChecked.UseVisualStyleBackColor = true;
        this.rdoChecked.Margin = new System.Windows.Forms.Padding(15, 3, 3, 3);
        this.rdoMixed.AutoSize = true;
        this.rdoMixed.Name = "rdoMixed";
        this.rdoMixed.TabIndex = 1;
        this.rdoMixed.TabStop = true;
        this.rdoMixed.Text = "&Mixed";
        this.rdoMixed.UseVisualStyleBackColor = true;
        this.rdoMixed.Margin = new System.Windows.Forms.Padding(15, 3, 3, 6);
        this.lblCellLink.AutoSize = true;
        this.lblCellLink.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblCellLink.Name = "lblCellLink";
        this.lblCellLink.TabIndex = 0;
        this.lblCellLink.Text = "Cell &link:";
        this.lblCellLink.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblCellLink.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.txtCellLink.AutoExcludeSheetName = true;
        this.txtCellLink.AutoIncludeEqualSign = false;
        this.txtCellLink.DisableText = "";
        this.txtCellLink.FormulaAsRelative = false;
        this.txtCellLink.IsCompact = false;
        this.txtCellLink.LastText = "";
        this.txtCellLink.Name = "txtCellLink";
        this.txtCellLink.PreferModifyRangeReference = false;
        this.txtCellLink.SeparatorChar = ',';
        this.txtCellLink.Width = 170;
        this.txtCellLink.TabIndex = 1;
        this.chk3DShading.AutoSize = true;
        this.chk3DShading.Name = "chk3DShading";
        this.chk3DShading.TabIndex = 3;
        this.chk3DShading.Text = "&3-D shading";
        this.chk3DShading.UseVisualStyleBackColor = true;
        this.tblMain.AutoSize = true;
        this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblMain.ColumnCount = 1;
        this.tblMain.ColumnStyles.Add((new System.Windows.Forms.ColumnStyle()));
        this.tblMain.Controls.Add(this.lblValue, 0, 0);
        this.tblMain.Controls.Add(this.rdoUnchecked, 0, 1);
        this.tblMain.Controls.Add(this.rdoChecked, 0, 2);
        this.tblMain.Controls.Add(this.rdoMixed, 0, 3);
        this.tblMain.Controls.Add(this.tblTop, 0, 4);
        this.tblMain.Controls.Add(this.chk3DShading, 0, 5);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 6;
        this.tblMain.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize)));
        this.tblMain.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize)));
        this.tblMain.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize)));
        this.tblMain.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize)));
        this.tblMain.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize)));
        this.tblMain.RowStyles.Add((new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F)));
        this.tblMain.TabIndex = 0;
        this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.tblMain);
        this.Name = "FormatControlCheckBoxTab";
        this.tblTop.ResumeLayout(false);
        this.tblTop.PerformLayout();
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion
}
