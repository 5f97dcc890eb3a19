/*
 * Shows a settings dialog for one field of a pivot table and turns the user's edits into a single
 * undoable command. The constructor records the table, the field's orientation and position, and a
 * DPI factor. On Load the form fills its texts and function list from resources, then copies the
 * field's current values into the controls, then wires the buttons. GetField looks the field up
 * again from orientation and position whenever it is needed. On OK the caption is validated, each
 * control is compared with the field, only differing values go to
 * PivotTableCommand.CreateFieldSettings, and the command runs through the UndoManager of the
 * RalraNo passed in.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.UI;
using System.Resources;
using FarPoint.Win.Spread;

internal class PivotFieldSettingsForm : Form
{
    /// <summary>
    /// Keeps the pivot table plus the field's position and orientation rather than the field
    /// object; every later read goes through GetField, which resolves the field again in the
    /// matching collection.
    /// </summary>
    public PivotFieldSettingsForm(RalraNo spread, IPivotField field)
    {
        InitializeComponent();
        _spread = spread;
        _pivotTable = field.PivotTable;
        _fieldPosition = field.Position;
        _fieldOrientation = field.Orientation;
        // Empty means the number format dialog has not been used yet; btnOk_Click sends a format
        // code only once this is no longer empty.
        _numberFormat = GrapeCity.Spreadsheet.NumberFormat.Empty;
        // Ratio of the current DPI to the 96 DPI design base: at 144 DPI the width is 144, so the
        // factor is 1.5.
        _autoScaleFactor = CurrentAutoScaleDimensions.Width / 96;
    }

    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        // Tracks the factor actually applied by scaling, so the margin added in OnShown matches
        // the scaled controls.
        if (_autoScaleFactor != factor.Width)
        {
            _autoScaleFactor = factor.Width;
        }
    }

    private void OnLoad(object sender, EventArgs e)
    {
        // Order matters: ApplyResources fills lstFunctions, and InitializeFields then walks those
        // items to select the field's subtotal functions; reversed, the list would still be empty
        // and nothing would be selected.
        ApplyResources();
        InitializeFields();
        RegisterEvents();
    }

    protected override void OnShown(EventArgs e)
    {
        // Width becomes the wider of the two tab layouts plus a margin scaled by _autoScaleFactor;
        // at 1.5 the margin is 27 × 1.5 = 40.5, rounded away from zero to 41 pixels. The height is
        // left as it is.
        var width = Math.Max(tblLayoutAndPrint.PreferredSize.Width, tblSubtotalsAndFilters.PreferredSize.Width);
        ClientSize = new Size(width + (int)Math.Round(27 * _autoScaleFactor, MidpointRounding.AwayFromZero), ClientSize.Height);
        base.OnShown(e);
    }

    #region Initialize

    private void RegisterEvents()
    {
        btnOk.Click += btnOk_Click;
        btnCancel.Click += btnCancel_Click;
        btnNumberFormat.Click += btnNumberFormat_Click;
    }

    /// <summary>
    /// Indexes the collection for the stored orientation with the stored position; any orientation
    /// other than column or page, row included, reads from RowFields.
    /// </summary>
    private IPivotField GetField()
    {
        IPivotField field;
        switch (_fieldOrientation)
        {
            case PivotFieldOrientation.RowField:
                field = _pivotTable.RowFields[_fieldPosition];
                break;
            case PivotFieldOrientation.ColumnField:
                field = _pivotTable.ColumnFields[_fieldPosition];
                break;
            case PivotFieldOrientation.PageField:
                field = _pivotTable.PageFields[_fieldPosition];
                break;
            default:
                field = _pivotTable.RowFields[_fieldPosition];
                break;
        }
        return field;
    }

    private void InitializeFields()
    {
        var field = GetField();

        lblSourceNameValue.Text = field.SourceName;
        txtCustomName.Text = field.Caption;
        chkIncludeNewItems.Checked = field.IncludeNewItemsInFilter;

        //Data for subtotals.
        var function = field.Subtotals;
        // Automatic and None each stand alone and disable the function list; any other value is
        // treated as a combination of custom function flags.
        if (function == ConsolidationFunction.Automatic)
        {
            rdoAutomatic.Checked = true;
            lstFunctions.Enabled = false;
        }
        else if (function == ConsolidationFunction.None)
        {
            rdoNone.Checked = true;
            lstFunctions.Enabled = false;
        }
        else
        {
            rdoCustom.Checked = true;
            lstFunctions.Enabled = true;

            var functions = field.Subtotals;
            int count = lstFunctions.Items.Count;

            // Selects each list item whose flag shares a bit with the field's subtotals; a value
            // combining two functions selects exactly those two items and clears the rest.
            for (int i = 0; i < count; i++)
            {
                Tuple<ConsolidationFunction, string> item = (Tuple<ConsolidationFunction, string>)lstFunctions.Items[i];
                ConsolidationFunction v = item.Item1;
                lstFunctions.SetSelected(i, ((functions & v) != 0));
            }
        }

        //Data for layout and print.
        rdoShowInTabularForm.Checked = field.LayoutForm == LayoutFormType.Tabular;
        chkDisplayLabels.Checked = field.LayoutCompactRow;
        chkDisplaySubtotals.Checked = field.LayoutSubtotalLocation == SubtotalLocationType.Top;
        // Set as the opposite of the tabular radio, so exactly one of the pair ends up checked.
        rdoShowInOutlineForm.Checked = !rdoShowInTabularForm.Checked;
        chkRepeatItemLabels.Checked = field.RepeatLabels;
        chkInsertBlankLine.Checked = field.LayoutBlankLine;
        chkShowItemsNoData.Checked = field.ShowAllItems;

        int idx;
        bool isGroupField;
        // The number format button shows only when the field has a format code and is numeric,
        // currency, or accepted by UIHelper.IsGroupField; that call's out values are not used
        // here.
        btnNumberFormat.Visible = field.NumberFormat != null && (
            field.DataType == PivotFieldDataType.Numeric ||
            field.DataType == PivotFieldDataType.Currency ||
            UIHelper.IsGroupField(field, out idx, out isGroupField));

        // Compact-row and subtotal-at-top only apply to outline form, so they are enabled only
        // while it is selected; rdoShowInOutlineForm_CheckedChanged keeps this in step afterwards.
        chkDisplayLabels.Enabled = chkDisplaySubtotals.Enabled = rdoShowInOutlineForm.Checked;
    }

    private void ApplyResources()
    {
        var resources = new ResourceManager(typeof(PivotFieldSettingsForm));
        this.Text = resources.GetString("FieldSettings");

        //Source
        lblSourceName.Text = resources.GetString("lblSourceName.Text");
        lblCustomName.Text = resources.GetString("lblCustomName.Text");

        //Subtotals & Filters
        tabPageSubtotalsAndFilters.Text = resources.GetString("tabPageSubtotalsAndFilters.Text");
        lblSubtotals.Text = resources.GetString("lblSubtotals.Text");
        rdoAutomatic.Text = resources.GetString("rdoAutomatic.Text");
        rdoCustom.Text = resources.GetString("rdoCustom.Text");
        rdoNone.Text = resources.GetString("rdoNone.Text");

        // Cleared first so a repeated call does not add every function twice.
        lstFunctions.Items.Clear();
        lblSelectFunctions.Text = resources.GetString("lblSelectFunctions.Text");
        // Adds one item per ConsolidationFunction value other than None and Automatic, pairing the
        // value with its localized text from a key of the form CustomFunction.<name>.Text. Item1
        // is what the selection code reads; Item2 is what the list shows.
        foreach (var function in Enum.GetValues(typeof(ConsolidationFunction)))
        {
            if ((ConsolidationFunction)function != ConsolidationFunction.None && (ConsolidationFunction)function != ConsolidationFunction.Automatic)
            {
                var key = $"CustomFunction.{function}.Text";
                var text = resources.GetString(key);
                lstFunctions.Items.Add(new Tuple<ConsolidationFunction, string>((ConsolidationFunction)function, text));
            }
        }
        lstFunctions.ValueMember = "Item1";
        lstFunctions.DisplayMember = "Item2";

        lblFilter.Text = resources.GetString("lblFilter.Text");
        chkIncludeNewItems.Text = resources.GetString("chkIncludeNewItems.Text");

        //Layout & Print
        tabPageLayoutAndPrint.Text = resources.GetString("tabPagePrintAndLayout.Text");
        lblLayout.Text = resources.GetString("lblLayout.Text");
        rdoShowInOutlineForm.Text = resources.GetString("rdoShowInOutlineForm.Text");
        chkDisplayLabels.Text = resources.GetString("chkDisplayLabels.Text");
        chkDisplaySubtotals.Text = resources.GetString("chkDisplaySubtotals.Text");
        rdoShowInTabularForm.Text = resources.GetString("rdoShowInTabularForm.Text");
        chkRepeatItemLabels.Text = resources.GetString("chkRepeatItemLabels.Text");
        chkInsertBlankLine.Text = resources.GetString("chkInsertBlankLine.Text");
        chkShowItemsNoData.Text = resources.GetString("chkShowItemsNoData.Text");
        lblPrint.Text = resources.GetString("lblPrint.Text");
        chkInsertPageBreak.Text = resources.GetString("chkInsertPageBreak.Text");

        btnNumberFormat.Text = resources.GetString("btnNumberFormat.Text");
        btnOk.Text = resources.GetString("btnOk.Text");
        btnCancel.Text = resources.GetString("btnCancel.Text");
    }

    #endregion

    private void rdoCustom_CheckedChanged(object sender, EventArgs e)
    {
        // Custom is the only subtotal mode whose functions can be picked, so the list follows this
        // radio.
        lstFunctions.Enabled = rdoCustom.Checked;
    }

    private void rdoShowInOutlineForm_CheckedChanged(object sender, EventArgs e)
    {
        chkDisplayLabels.Enabled = chkDisplaySubtotals.Enabled = rdoShowInOutlineForm.Checked;
    }

    #region Validation

    /// <summary>
    /// Returns false, after a warning and focusing the name box, when the custom name is empty or
    /// already names a field of the pivot table. Keeping the field's own caption passes, because
    /// the PivotFields lookup runs only when the name differs from it.
    /// </summary>
    private Boolean CanSetFieldCaption()
    {
        String capName = this.txtCustomName.Text;

        if (String.IsNullOrEmpty(capName))
        {
            ResourceManager resources = new ResourceManager(typeof(PivotFieldSettingsForm));
            string message = resources.GetString("FieldNameEmptyErrorMessage.Text");
            MessageBox.Show(message, this._spread.MessageBoxCaption, MessageBoxButtons.OK,
                 MessageBoxIcon.Exclamation);
            txtCustomName.Focus();
            return false;
        }

        var sourceField = GetField();

        if (sourceField.Caption != capName
            && _pivotTable.PivotFields[capName] != null)
        {
            ResourceManager resources = new ResourceManager(typeof(PivotFieldSettingsForm));
            string message = resources.GetString("FieldNameExistErrorMessage");
            MessageBox.Show(message, this._spread.MessageBoxCaption, MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation);
            txtCustomName.Focus();
            return false;
        }

        return true;
    }

    #endregion

    #region Subtotals And Filters

    /// <summary>
    /// Maps the radios to one value: None or Automatic directly, otherwise the bitwise OR of all
    /// selected functions. Custom with nothing selected yields None.
    /// </summary>
    private ConsolidationFunction GetConsolidationFunction()
    {
        if (rdoNone.Checked)
            return ConsolidationFunction.None;
        if (rdoAutomatic.Checked)
            return ConsolidationFunction.Automatic;

        ConsolidationFunction flag = ConsolidationFunction.None;
        foreach (var item in lstFunctions.SelectedItems)
        {
            var tp = (Tuple<ConsolidationFunction, string>)item;
            flag |= tp.Item1;
        }
        return flag;
    }

    #endregion

    #region Events

    private void btnOk_Click(object sender, EventArgs e)
    {
        // When validation fails nothing is applied and the dialog stays open.
        if (CanSetFieldCaption())
        {
            Command cmd = null;
            bool hasChanged = false;
            String newName = null;
            String numberFormat = null;

            //Subtotals&Filters
            ConsolidationFunction? Subtotals = null;
            // Each nullable stays null unless its control differs from the field, so the command
            // receives only changed settings.
            bool? IncludeNewItemsInFilter = null;

            //Layout & Print
            LayoutFormType? LayoutForm = null;
            bool? LayoutCompactRow = null;
            bool? LayoutRepeatLabels = null;
            bool? LayoutBlankLine = null;
            bool? ShowAllItems = null;
            SubtotalLocationType? LayoutSubtotalLocation = null;

            var field = GetField();

            //Source
            if (this.txtCustomName.Text != field.Caption)
            {
                newName = txtCustomName.Text;
                hasChanged = true;
            }

            //Subtotals & Filters
            var function = GetConsolidationFunction();
            if (function != field.Subtotals)
            {
                hasChanged = true;
                Subtotals = function;
            }
            if (chkIncludeNewItems.Checked != field.IncludeNewItemsInFilter)
            {
                hasChanged = true;
                IncludeNewItemsInFilter = chkIncludeNewItems.Checked;
            }

            //Layout & Print
            if (rdoShowInOutlineForm.Checked != (field.LayoutForm == LayoutFormType.Outline))
            {
                hasChanged = true;
                LayoutForm = rdoShowInOutlineForm.Checked ? LayoutFormType.Outline : LayoutFormType.Tabular;
            }
            // Compact-row and subtotal location are compared only in outline form; in tabular form
            // they stay null even if their checkboxes differ from the field.
            if (rdoShowInOutlineForm.Checked)
            {
                if (chkDisplayLabels.Checked != field.LayoutCompactRow)
                {
                    hasChanged = true;
                    LayoutCompactRow = chkDisplayLabels.Checked;
                }
                if (chkDisplaySubtotals.Checked != (field.LayoutSubtotalLocation == SubtotalLocationType.Top))
                {
                    hasChanged = true;
                    // Unchecked maps to Bottom, so the checkbox chooses between the only two
                    // locations this dialog sets.
                    LayoutSubtotalLocation = chkDisplaySubtotals.Checked ? SubtotalLocationType.Top : SubtotalLocationType.Bottom;
                }
            }
            if (chkRepeatItemLabels.Checked != field.RepeatLabels)
            {
                hasChanged = true;
                LayoutRepeatLabels = chkRepeatItemLabels.Checked;
            }
            if (chkInsertBlankLine.Checked != field.LayoutBlankLine)
            {
                hasChanged = true;
                LayoutBlankLine = chkInsertBlankLine.Checked;
            }
            if (chkShowItemsNoData.Checked != field.ShowAllItems)
            {
                hasChanged = true;
                ShowAllItems = chkShowItemsNoData.Checked;
            }

            // _numberFormat is non-empty only after btnNumberFormat_Click has run, so a field
            // whose format was never opened here sends no number format.
            if (!_numberFormat.IsEmpty() && _numberFormat.FormatCode != field.NumberFormat)
            {
                hasChanged = true;
                numberFormat = _numberFormat.FormatCode;
            }

            if (hasChanged)
            {
                // One command carries every change, so a single undo reverts them together; the
                // field is identified by its Index.
                cmd = PivotTableCommand.CreateFieldSettings(_pivotTable, field.Index, newName,
                    Subtotals, IncludeNewItemsInFilter, LayoutForm,
                    LayoutCompactRow, LayoutSubtotalLocation, LayoutRepeatLabels, LayoutBlankLine, ShowAllItems,
                    numberFormat);
            }

            // The form closes and sets its result before the command runs through the UndoManager;
            // with no changes it still closes with OK and executes nothing.
            Close();
            DialogResult = DialogResult.OK;
            if (cmd != null)
                this._spread.UndoManager.Execute(cmd);
        }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        Close();
        DialogResult = DialogResult.Cancel;
    }

    private void btnNumberFormat_Click(object sender, EventArgs e)
    {
        var style = GrapeCity.Spreadsheet.StyleFormat.Empty;
        // Seeds _numberFormat from the field's format code on first use: a code that
        // BuiltInNumberFormats recognizes (id of 0 or more) becomes that built-in format, any
        // other code is wrapped as a custom NumberFormat. Later clicks reuse the value edited
        // before.
        if (_numberFormat.IsEmpty())
        {
            var field = GetField();
            int builtInIndex = GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInId(field.NumberFormat);
            if (builtInIndex >= 0)
                _numberFormat = GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInNumberFormat(builtInIndex, null);
            else
                _numberFormat = new GrapeCity.Spreadsheet.NumberFormat(field.NumberFormat);
        }

        style.NumberFormat = _numberFormat;
        // Opens the number format dialog on the active sheet's worksheet with the active cell's
        // value, centered on and owned by the spread's top-level control.
        var formatCellsDialog = FormatCells.NumberFormat(style, _spread.ActiveSheet.Worksheet, _spread.ActiveSheet.ActiveCell.Value);
        formatCellsDialog.ShowNormalFont = false;
        formatCellsDialog.StartPosition = FormStartPosition.CenterParent;
        if (formatCellsDialog.ShowDialog(_spread.TopLevelControl) == DialogResult.OK)
        {
            var destStyle = formatCellsDialog.StyleFormat;
            // Cancelling or an empty result keeps the previous format; the field itself is not
            // changed until OK is pressed on this form.
            if (!destStyle.IsEmpty())
            {
                _numberFormat = destStyle.NumberFormat;
            }
        }
    }

    #endregion

    #region Dispose

    protected override void Dispose(bool disposing)
    {
        // components is non-null only when a container was created; child controls are disposed by
        // the base Form.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Windows Form Designer generated code

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor. The Forms designer might
    /// not be able to load this method if it was changed manually.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblMain = new System.Windows.Forms.TableLayoutPanel();
        this.lblSourceNameValue = new System.Windows.Forms.Label();
        this.lblSourceName = new System.Windows.Forms.Label();
        this.lblCustomName = new System.Windows.Forms.Label();
        this.tabMain = new System.Windows.Forms.TabControl();
        this.tabPageSubtotalsAndFilters = new System.Windows.Forms.TabPage();
        this.tblSubtotalsAndFilters = new System.Windows.Forms.TableLayoutPanel();
        this.lblSubtotals = new System.Windows.Forms.Label();
        this.pnlSubtotalsLine = new System.Windows.Forms.Panel();
        this.pnlSubtotals = new System.Windows.Forms.TableLayoutPanel();
        this.rdoCustom = new System.Windows.Forms.RadioButton();
        this.rdoNone = new System.Windows.Forms.RadioButton();
        this.rdoAutomatic = new System.Windows.Forms.RadioButton();
        this.tblSelectFunction = new System.Windows.Forms.TableLayoutPanel();
        this.lblSelectFunctions = new System.Windows.Forms.Label();
        this.lstFunctions = new System.Windows.Forms.ListBox();
        this.lblFilter = new System.Windows.Forms.Label();
        this.pnlFilterLine = new System.Windows.Forms.Panel();
        this.chkIncludeNewItems = new System.Windows.Forms.CheckBox();
        this.tabPageLayoutAndPrint = new System.Windows.Forms.TabPage();
        this.tblLayoutAndPrint = new System.Windows.Forms.TableLayoutPanel();
        this.lblLayout = new System.Windows.Forms.Label();
        this.pnlLayoutLine = new System.Windows.Forms.Panel();
        this.pnlLayout = new System.Windows.Forms.Panel();
        this.tblLayout = new System.Windows.Forms.TableLayoutPanel();
        this.rdoShowInOutlineForm = new System.Windows.Forms.RadioButton();
        this.chkDisplayLabels = new System.Windows.Forms.CheckBox();
        this.chkDisplaySubtotals = new System.Windows.Forms.CheckBox();
        this.rdoShowInTabularForm = new System.Windows.Forms.RadioButton();
        this.chkRepeatItemLabels = new System.Windows.Forms.CheckBox();
        this.chkInsertBlankLine = new System.Windows.Forms.CheckBox();
        this.chkShowItemsNoData = new System.Windows.Forms.CheckBox();
        this.lblPrint = new System.Windows.Forms.Label();
        this.pnlPrintLine = new System.Windows.Forms.Panel();
        this.chkInsertPageBreak = new System.Windows.Forms.CheckBox();
        this.txtCustomName = new System.Windows.Forms.TextBox();
        this.tblButtons = new System.Windows.Forms.TableLayoutPanel();
        this.btnNumberFormat = new System.Windows.Forms.Button();
        this.btnOk = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.tblMain.SuspendLayout();
        this.tabMain.SuspendLayout();
        this.tabPageSubtotalsAndFilters.SuspendLayout();
        this.tblSubtotalsAndFilters.SuspendLayout();
        this.pnlSubtotals.SuspendLayout();
        this.tblSelectFunction.SuspendLayout();
        this.tabPageLayoutAndPrint.SuspendLayout();
        this.tblLayoutAndPrint.SuspendLayout();
        this.pnlLayout.SuspendLayout();
        this.tblLayout.SuspendLayout();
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
        this.tblMain.Controls.Add(this.tabMain, 0, 2);
        this.tblMain.Controls.Add(this.tblButtons, 0, 3);
        this.tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblMain.Location = new System.Drawing.Point(3, 3);
        this.tblMain.Name = "tblMain";
        this.tblMain.Padding = new System.Windows.Forms.Padding(3);
        this.tblMain.RowCount = 4;
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblMain.Size = new System.Drawing.Size(395, 374);
        this.tblMain.AutoSize = true;
        this.tblMain.TabIndex = 0;
        // 
        // lblSourceNameValue
        // 
        this.lblSourceNameValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSourceNameValue.AutoSize = true;
        this.lblSourceNameValue.Location = new System.Drawing.Point(85, 8);
        this.lblSourceNameValue.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        this.lblSourceNameValue.Name = "lblSourceNameValue";
        this.lblSourceNameValue.Size = new System.Drawing.Size(41, 13);
        this.lblSourceNameValue.TabIndex = 2;
        this.lblSourceNameValue.Text = "Source";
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
        // 
        // lblCustomName
        // 
        this.lblCustomName.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblCustomName.AutoSize = true;
        this.lblCustomName.Location = new System.Drawing.Point(6, 32);
        this.lblCustomName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
        this.lblCustomName.Name = "lblCustomName";
        this.lblCustomName.Size = new System.Drawing.Size(76, 13);
        this.lblCustomName.TabIndex = 3;
        this.lblCustomName.Text = "Custom Na&me:";
        // 
        // tabMain
        // 
        this.tblMain.SetColumnSpan(this.tabMain, 2);
        this.tabMain.Controls.Add(this.tabPageSubtotalsAndFilters);
        this.tabMain.Controls.Add(this.tabPageLayoutAndPrint);
        this.tabMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tabMain.Location = new System.Drawing.Point(6, 55);
        this.tabMain.Name = "tabMain";
        this.tabMain.Padding = new System.Drawing.Point(6, 3);
        this.tabMain.SelectedIndex = 0;
        this.tabMain.Size = new System.Drawing.Size(383, 277);
        this.tabMain.TabIndex = 5;
        // 
        // tabPageSubtotalsAndFilters
        // 
        this.tabPageSubtotalsAndFilters.Controls.Add(this.tblSubtotalsAndFilters);
        this.tabPageSubtotalsAndFilters.Location = new System.Drawing.Point(4, 22);
        this.tabPageSubtotalsAndFilters.Name = "tabPageSubtotalsAndFilters";
        this.tabPageSubtotalsAndFilters.RightToLeft = System.Windows.Forms.RightToLeft.No;
        this.tabPageSubtotalsAndFilters.Size = new System.Drawing.Size(375, 251);
        this.tabPageSubtotalsAndFilters.TabIndex = 0;
        this.tabPageSubtotalsAndFilters.Text = "Subtotals & Filters ";
        this.tabPageSubtotalsAndFilters.UseVisualStyleBackColor = true;
        // 
        // tblSubtotalsAndFilters
        // 
        this.tblSubtotalsAndFilters.ColumnCount = 1;
        this.tblSubtotalsAndFilters.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblSubtotalsAndFilters.Controls.Add(this.lblSubtotals, 0, 0);
        this.tblSubtotalsAndFilters.Controls.Add(this.pnlSubtotalsLine, 0, 1);
        this.tblSubtotalsAndFilters.Controls.Add(this.pnlSubtotals, 0, 2);
        this.tblSubtotalsAndFilters.Controls.Add(this.tblSelectFunction, 0, 3);
        this.tblSubtotalsAndFilters.Controls.Add(this.lblFilter, 0, 4);
        this.tblSubtotalsAndFilters.Controls.Add(this.pnlFilterLine, 0, 5);
        this.tblSubtotalsAndFilters.Controls.Add(this.chkIncludeNewItems, 0, 6);
        this.tblSubtotalsAndFilters.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblSubtotalsAndFilters.Location = new System.Drawing.Point(0, 0);
        this.tblSubtotalsAndFilters.Name = "tblSubtotalsAndFilters";
        this.tblSubtotalsAndFilters.RowCount = 7;
        this.tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSubtotalsAndFilters.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblSubtotalsAndFilters.AutoSize = true;
        this.tblSubtotalsAndFilters.Size = new System.Drawing.Size(375, 251);
        this.tblSubtotalsAndFilters.TabIndex = 0;
        // 
        // lblSubtotals
        // 
        this.lblSubtotals.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSubtotals.AutoSize = true;
        this.lblSubtotals.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblSubtotals.Location = new System.Drawing.Point(0, 8);
        this.lblSubtotals.Margin = new System.Windows.Forms.Padding(0, 8, 3, 0);
        this.lblSubtotals.Name = "lblSubtotals";
        this.lblSubtotals.Size = new System.Drawing.Size(60, 13);
        this.lblSubtotals.TabIndex = 0;
        this.lblSubtotals.Text = "Subtotals";
        // 
        // pnlSubtotalsLine
        // 
        this.pnlSubtotalsLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnlSubtotalsLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        this.pnlSubtotalsLine.Location = new System.Drawing.Point(3, 24);
        this.pnlSubtotalsLine.Name = "pnlSubtotalsLine";
        this.pnlSubtotalsLine.Size = new System.Drawing.Size(369, 1);
        this.pnlSubtotalsLine.TabIndex = 1;
        // 
        // pnlSubtotals
        // 
        this.pnlSubtotals.Margin = new System.Windows.Forms.Padding(0);
        this.pnlSubtotals.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.pnlSubtotals.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.pnlSubtotals.AutoSize = true;
        this.pnlSubtotals.Controls.Add(this.rdoAutomatic, 0, 0);
        this.pnlSubtotals.Controls.Add(this.rdoNone, 0, 1);
        this.pnlSubtotals.Controls.Add(this.rdoCustom, 0, 2);
        this.pnlSubtotals.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlSubtotals.Location = new System.Drawing.Point(3, 28);
        this.pnlSubtotals.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
        this.pnlSubtotals.Name = "pnlSubtotals";
        this.pnlSubtotals.Size = new System.Drawing.Size(369, 51);
        this.pnlSubtotals.TabIndex = 2;
        // 
        // rdoCustom
        // 
        this.rdoCustom.AutoSize = true;
        this.rdoCustom.Dock = System.Windows.Forms.DockStyle.Top;
        this.rdoCustom.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.rdoCustom.Location = new System.Drawing.Point(0, 34);
        this.rdoCustom.Name = "rdoCustom";
        this.rdoCustom.Size = new System.Drawing.Size(369, 17);
        this.rdoCustom.TabIndex = 2;
        this.rdoCustom.Text = "&Custom";
        this.rdoCustom.UseVisualStyleBackColor = true;
        this.rdoCustom.CheckedChanged += new System.EventHandler(this.rdoCustom_CheckedChanged);
        // 
        // rdoNone
        // 
        this.rdoNone.AutoSize = true;
        this.rdoNone.Dock = System.Windows.Forms.DockStyle.Top;
        this.rdoNone.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.rdoNone.Location = new System.Drawing.Point(0, 17);
        this.rdoNone.Name = "rdoNone";
        this.rdoNone.Size = new System.Drawing.Size(369, 17);
        this.rdoNone.TabIndex = 1;
        this.rdoNone.Text = "Non&e";
        this.rdoNone.UseVisualStyleBackColor = true;
        // 
        // rdoAutomatic
        // 
        this.rdoAutomatic.AutoSize = true;
        this.rdoAutomatic.Checked = true;
        this.rdoAutomatic.Dock = System.Windows.Forms.DockStyle.Top;
        this.rdoAutomatic.Margin = new System.Windows.Forms.Padding(3, 1, 3, 1);
        this.rdoAutomatic.Location = new System.Drawing.Point(0, 0);
        this.rdoAutomatic.Name = "rdoAutomatic";
        this.rdoAutomatic.Size = new System.Drawing.Size(369, 17);
        this.rdoAutomatic.TabIndex = 0;
        this.rdoAutomatic.TabStop = true;
        this.rdoAutomatic.Text = "&Automatic";
        this.rdoAutomatic.UseVisualStyleBackColor = true;
        // 
        // tblSelectFunction
        // 
        this.tblSelectFunction.ColumnCount = 2;
        this.tblSelectFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblSelectFunction.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblSelectFunction.Controls.Add(this.lblSelectFunctions, 1, 0);
        this.tblSelectFunction.Controls.Add(this.lstFunctions, 1, 1);
        this.tblSelectFunction.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblSelectFunction.Location = new System.Drawing.Point(0, 82);
        this.tblSelectFunction.Margin = new System.Windows.Forms.Padding(0);
        this.tblSelectFunction.Name = "tblSelectFunction";
        this.tblSelectFunction.RowCount = 2;
        this.tblSelectFunction.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblSelectFunction.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblSelectFunction.Size = new System.Drawing.Size(375, 108);
        this.tblSelectFunction.AutoSize = true;
        this.tblSelectFunction.TabIndex = 3;
        // 
        // lblSelectFunctions
        // 
        this.lblSelectFunctions.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblSelectFunctions.AutoSize = true;
        this.lblSelectFunctions.Location = new System.Drawing.Point(18, 0);
        this.lblSelectFunctions.Margin = new System.Windows.Forms.Padding(21, 0, 0, 3);
        this.lblSelectFunctions.Name = "lblSelectFunctions";
        this.lblSelectFunctions.Size = new System.Drawing.Size(145, 13);
        this.lblSelectFunctions.TabIndex = 0;
        this.lblSelectFunctions.Text = "Select one or more functions:";
        // 
        // lstFunctions
        // 
        this.lstFunctions.Dock = System.Windows.Forms.DockStyle.Left;
        this.lstFunctions.FormattingEnabled = true;
        this.lstFunctions.Location = new System.Drawing.Point(21, 16);
        this.lstFunctions.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
        this.lstFunctions.Name = "lstFunctions";
        this.lstFunctions.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
        this.lstFunctions.Size = new System.Drawing.Size(300, 110);
        this.lstFunctions.TabIndex = 1;
        // 
        // lblFilter
        // 
        this.lblFilter.AutoSize = true;
        this.lblFilter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblFilter.Location = new System.Drawing.Point(0, 193);
        this.lblFilter.Margin = new System.Windows.Forms.Padding(0, 1, 3, 1);
        this.lblFilter.Name = "lblFilter";
        this.lblFilter.Size = new System.Drawing.Size(35, 13);
        this.lblFilter.TabIndex = 4;
        this.lblFilter.Text = "Filter";
        // 
        // pnlFilterLine
        // 
        this.pnlFilterLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnlFilterLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        this.pnlFilterLine.Location = new System.Drawing.Point(3, 209);
        this.pnlFilterLine.Name = "pnlFilterLine";
        this.pnlFilterLine.Size = new System.Drawing.Size(369, 1);
        this.pnlFilterLine.TabIndex = 5;
        // 
        // chkIncludeNewItems
        // 
        this.chkIncludeNewItems.AutoSize = true;
        this.chkIncludeNewItems.Location = new System.Drawing.Point(3, 216);
        this.chkIncludeNewItems.Name = "chkIncludeNewItems";
        this.chkIncludeNewItems.Size = new System.Drawing.Size(181, 17);
        this.chkIncludeNewItems.TabIndex = 6;
        this.chkIncludeNewItems.Text = "&Include new items in manual filter";
        this.chkIncludeNewItems.UseVisualStyleBackColor = true;
        // 
        // tabPageLayoutAndPrint
        // 
        this.tabPageLayoutAndPrint.Controls.Add(this.tblLayoutAndPrint);
        this.tabPageLayoutAndPrint.Location = new System.Drawing.Point(4, 22);
        this.tabPageLayoutAndPrint.Name = "tabPageLayoutAndPrint";
        this.tabPageLayoutAndPrint.Size = new System.Drawing.Size(375, 251);
        this.tabPageLayoutAndPrint.TabIndex = 1;
        this.tabPageLayoutAndPrint.Text = "Layout & Print ";
        this.tabPageLayoutAndPrint.UseVisualStyleBackColor = true;
        // 
        // tblLayoutAndPrint
        // 
        this.tblLayoutAndPrint.AutoSize = true;
        this.tblLayoutAndPrint.ColumnCount = 1;
        this.tblLayoutAndPrint.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLayoutAndPrint.Controls.Add(this.lblLayout, 0, 0);
        this.tblLayoutAndPrint.Controls.Add(this.pnlLayoutLine, 0, 1);
        this.tblLayoutAndPrint.Controls.Add(this.pnlLayout, 0, 2);
        this.tblLayoutAndPrint.Controls.Add(this.lblPrint, 0, 3);
        this.tblLayoutAndPrint.Controls.Add(this.pnlPrintLine, 0, 4);
        this.tblLayoutAndPrint.Controls.Add(this.chkInsertPageBreak, 0, 5);
        this.tblLayoutAndPrint.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblLayoutAndPrint.Location = new System.Drawing.Point(0, 0);
        this.tblLayoutAndPrint.Name = "tblLayoutAndPrint";
        this.tblLayoutAndPrint.RowCount = 6;
        this.tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayoutAndPrint.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayoutAndPrint.Size = new System.Drawing.Size(375, 251);
        this.tblLayoutAndPrint.TabIndex = 0;
        // 
        // lblLayout
        // 
        this.lblLayout.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblLayout.AutoSize = true;
        this.lblLayout.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblLayout.Location = new System.Drawing.Point(0, 8);
        this.lblLayout.Margin = new System.Windows.Forms.Padding(0, 8, 3, 0);
        this.lblLayout.Name = "lblLayout";
        this.lblLayout.Size = new System.Drawing.Size(45, 13);
        this.lblLayout.TabIndex = 0;
        this.lblLayout.Text = "Layout";
        // 
        // pnlLayoutLine
        // 
        this.pnlLayoutLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnlLayoutLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        this.pnlLayoutLine.Location = new System.Drawing.Point(3, 24);
        this.pnlLayoutLine.Name = "pnlLayoutLine";
        this.pnlLayoutLine.Size = new System.Drawing.Size(369, 1);
        this.pnlLayoutLine.TabIndex = 1;
        // 
        // pnlLayout
        // 
        this.pnlLayout.AutoSize = true;
        this.pnlLayout.Controls.Add(this.tblLayout);
        this.pnlLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlLayout.Location = new System.Drawing.Point(0, 28);
        this.pnlLayout.Margin = new System.Windows.Forms.Padding(0);
        this.pnlLayout.Name = "pnlLayout";
        this.pnlLayout.Size = new System.Drawing.Size(375, 177);
        this.pnlLayout.TabIndex = 2;
        // 
        // tblLayout
        // 
        this.tblLayout.ColumnCount = 2;
        this.tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.tblLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLayout.Controls.Add(this.rdoShowInOutlineForm, 0, 0);
        this.tblLayout.Controls.Add(this.chkDisplayLabels, 1, 1);
        this.tblLayout.Controls.Add(this.chkDisplaySubtotals, 1, 2);
        this.tblLayout.Controls.Add(this.rdoShowInTabularForm, 0, 3);
        this.tblLayout.Controls.Add(this.chkRepeatItemLabels, 0, 5);
        this.tblLayout.Controls.Add(this.chkInsertBlankLine, 0, 6);
        this.tblLayout.Controls.Add(this.chkShowItemsNoData, 0, 7);
        this.tblLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblLayout.Location = new System.Drawing.Point(0, 0);
        this.tblLayout.Margin = new System.Windows.Forms.Padding(0);
        this.tblLayout.Name = "tblLayout";
        this.tblLayout.RowCount = 9;
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLayout.AutoSize = true;
        this.tblLayout.TabIndex = 0;
        // 
        // rdoShowInOutlineForm
        // 
        this.rdoShowInOutlineForm.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.rdoShowInOutlineForm.AutoSize = true;
        this.rdoShowInOutlineForm.Checked = true;
        this.tblLayout.SetColumnSpan(this.rdoShowInOutlineForm, 2);
        this.rdoShowInOutlineForm.Location = new System.Drawing.Point(3, 3);
        this.rdoShowInOutlineForm.Name = "rdoShowInOutlineForm";
        this.rdoShowInOutlineForm.Size = new System.Drawing.Size(172, 17);
        this.rdoShowInOutlineForm.TabIndex = 0;
        this.rdoShowInOutlineForm.TabStop = true;
        this.rdoShowInOutlineForm.Text = "&Show item labels in outline form";
        this.rdoShowInOutlineForm.UseVisualStyleBackColor = true;
        this.rdoShowInOutlineForm.CheckedChanged += new System.EventHandler(this.rdoShowInOutlineForm_CheckedChanged);
        // 
        // chkDisplayLabels
        // 
        this.chkDisplayLabels.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.chkDisplayLabels.AutoSize = true;
        this.chkDisplayLabels.Checked = true;
        this.chkDisplayLabels.CheckState = System.Windows.Forms.CheckState.Checked;
        this.chkDisplayLabels.Location = new System.Drawing.Point(23, 23);
        this.chkDisplayLabels.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this.chkDisplayLabels.Name = "chkDisplayLabels";
        this.chkDisplayLabels.Size = new System.Drawing.Size(343, 17);
        this.chkDisplayLabels.TabIndex = 1;
        this.chkDisplayLabels.Text = "&Display labels from the next field in the same column (compact form)";
        this.chkDisplayLabels.UseVisualStyleBackColor = true;
        // 
        // chkDisplaySubtotals
        // 
        this.chkDisplaySubtotals.AutoSize = true;
        this.chkDisplaySubtotals.Checked = true;
        this.chkDisplaySubtotals.CheckState = System.Windows.Forms.CheckState.Checked;
        this.chkDisplaySubtotals.Location = new System.Drawing.Point(23, 40);
        this.chkDisplaySubtotals.Margin = new System.Windows.Forms.Padding(12, 3, 3, 3);
        this.chkDisplaySubtotals.Name = "chkDisplaySubtotals";
        this.chkDisplaySubtotals.Size = new System.Drawing.Size(222, 17);
        this.chkDisplaySubtotals.TabIndex = 2;
        this.chkDisplaySubtotals.Text = "Display sub&totals at the top of each group";
        this.chkDisplaySubtotals.UseVisualStyleBackColor = true;
        // 
        // rdoShowInTabularForm
        // 
        this.rdoShowInTabularForm.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.rdoShowInTabularForm.AutoSize = true;
        this.tblLayout.SetColumnSpan(this.rdoShowInTabularForm, 2);
        this.rdoShowInTabularForm.Location = new System.Drawing.Point(3, 60);
        this.rdoShowInTabularForm.Name = "rdoShowInTabularForm";
        this.rdoShowInTabularForm.Size = new System.Drawing.Size(173, 17);
        this.rdoShowInTabularForm.TabIndex = 3;
        this.rdoShowInTabularForm.Text = "Show &item labels in tabular form";
        this.rdoShowInTabularForm.UseVisualStyleBackColor = true;
        // 
        // chkRepeatItemLabels
        // 
        this.chkRepeatItemLabels.AutoSize = true;
        this.tblLayout.SetColumnSpan(this.chkRepeatItemLabels, 2);
        this.chkRepeatItemLabels.Location = new System.Drawing.Point(3, 86);
        this.chkRepeatItemLabels.Name = "chkRepeatItemLabels";
        this.chkRepeatItemLabels.Size = new System.Drawing.Size(113, 17);
        this.chkRepeatItemLabels.TabIndex = 4;
        this.chkRepeatItemLabels.Text = "&Repeat item labels";
        this.chkRepeatItemLabels.UseVisualStyleBackColor = true;
        // 
        // chkInsertBlankLine
        // 
        this.chkInsertBlankLine.AutoSize = true;
        this.tblLayout.SetColumnSpan(this.chkInsertBlankLine, 2);
        this.chkInsertBlankLine.Location = new System.Drawing.Point(3, 103);
        this.chkInsertBlankLine.Name = "chkInsertBlankLine";
        this.chkInsertBlankLine.Size = new System.Drawing.Size(198, 17);
        this.chkInsertBlankLine.TabIndex = 5;
        this.chkInsertBlankLine.Text = "Insert &blank line after each item label";
        this.chkInsertBlankLine.UseVisualStyleBackColor = true;
        // 
        // chkShowItemsNoData
        // 
        this.chkShowItemsNoData.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.chkShowItemsNoData.AutoSize = true;
        this.tblLayout.SetColumnSpan(this.chkShowItemsNoData, 2);
        this.chkShowItemsNoData.Location = new System.Drawing.Point(3, 120);
        this.chkShowItemsNoData.Name = "chkShowItemsNoData";
        this.chkShowItemsNoData.Size = new System.Drawing.Size(141, 17);
        this.chkShowItemsNoData.TabIndex = 6;
        this.chkShowItemsNoData.Text = "Sho&w items with no data";
        this.chkShowItemsNoData.UseVisualStyleBackColor = true;
        // 
        // lblPrint
        // 
        this.lblPrint.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.lblPrint.AutoSize = true;
        this.lblPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lblPrint.Location = new System.Drawing.Point(0, 208);
        this.lblPrint.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        this.lblPrint.Name = "lblPrint";
        this.lblPrint.Size = new System.Drawing.Size(33, 13);
        this.lblPrint.TabIndex = 3;
        this.lblPrint.Text = "Print";
        this.lblPrint.Visible = false;
        // 
        // pnlPrintLine
        // 
        this.pnlPrintLine.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.pnlPrintLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        this.pnlPrintLine.Location = new System.Drawing.Point(3, 224);
        this.pnlPrintLine.Name = "pnlPrintLine";
        this.pnlPrintLine.Size = new System.Drawing.Size(369, 1);
        this.pnlPrintLine.TabIndex = 4;
        this.pnlPrintLine.Visible = false;
        // 
        // chkInsertPageBreak
        // 
        this.chkInsertPageBreak.AutoSize = true;
        this.chkInsertPageBreak.Location = new System.Drawing.Point(3, 231);
        this.chkInsertPageBreak.Name = "chkInsertPageBreak";
        this.chkInsertPageBreak.Size = new System.Drawing.Size(182, 17);
        this.chkInsertPageBreak.TabIndex = 5;
        this.chkInsertPageBreak.Text = "Insert &page break after each item";
        this.chkInsertPageBreak.UseVisualStyleBackColor = true;
        this.chkInsertPageBreak.Visible = false;
        // 
        // txtCustomName
        // 
        this.txtCustomName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
        this.txtCustomName.Location = new System.Drawing.Point(88, 29);
        this.txtCustomName.Name = "txtCustomName";
        this.txtCustomName.Size = new System.Drawing.Size(301, 20);
        this.txtCustomName.TabIndex = 4;
        // 
        // tblButtons
        // 
        this.tblButtons.ColumnCount = 3;
        this.tblMain.SetColumnSpan(this.tblButtons, 2);
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblButtons.Controls.Add(this.btnNumberFormat, 0, 0);
        this.tblButtons.Controls.Add(this.btnOk, 1, 0);
        this.tblButtons.Controls.Add(this.btnCancel, 2, 0);
        this.tblButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.tblButtons.Location = new System.Drawing.Point(3, 335);
        this.tblButtons.Margin = new System.Windows.Forms.Padding(0, 6, 0, 3);
        this.tblButtons.Name = "tblButtons";
        this.tblButtons.RowCount = 1;
        this.tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblButtons.AutoSize = true;
        this.tblButtons.TabIndex = 6;
        // 
        // btnNumberFormat
        // 
        this.btnNumberFormat.AutoSize = true;
        this.btnNumberFormat.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        this.btnNumberFormat.Location = new System.Drawing.Point(3, 11);
        this.btnNumberFormat.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
        this.btnNumberFormat.MinimumSize = new Size(90, 25);
        this.btnNumberFormat.Name = "btnNumberFormat";
        this.btnNumberFormat.Size = new System.Drawing.Size(90, 25);
        this.btnNumberFormat.TabIndex = 0;
        this.btnNumberFormat.Text = "&Number Format";
        this.btnNumberFormat.UseVisualStyleBackColor = true;
        this.btnNumberFormat.Visible = false;
        // 
        // btnOk
        // 
        this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnOk.Location = new System.Drawing.Point(227, 11);
        this.btnOk.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
        this.btnOk.MinimumSize = new Size(75, 25);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(75, 25);
        this.btnOk.TabIndex = 1;
        this.btnOk.Text = "OK";
        this.btnOk.UseVisualStyleBackColor = true;
        // 
        // btnCancel
        // 
        this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(308, 11);
        this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
        this.btnCancel.MinimumSize = new Size(75, 25);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(75, 25);
        this.btnCancel.TabIndex = 2;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        // 
        // PivotFieldSettingsForm
        // 
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(417, 419);
        this.Controls.Add(this.tblMain);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "PivotFieldSettingsForm";
        this.Padding = new System.Windows.Forms.Padding(3);
        this.ShowIcon = false;
        this.Text = "Field Settings";
        this.Load += new System.EventHandler(this.OnLoad);
        this.tblMain.ResumeLayout(false);
        this.tabMain.ResumeLayout(false);
        this.tabPageSubtotalsAndFilters.ResumeLayout(false);
        this.tblSubtotalsAndFilters.ResumeLayout(false);
        this.pnlSubtotals.ResumeLayout(false);
        this.tblSelectFunction.ResumeLayout(false);
        this.tabPageLayoutAndPrint.ResumeLayout(false);
        this.tblLayoutAndPrint.ResumeLayout(false);
        this.pnlLayout.ResumeLayout(false);
        this.tblLayout.ResumeLayout(false);
        this.tblButtons.ResumeLayout(false);
        this.ResumeLayout(false);

    }
    #endregion

    #region Fields

    /// <summary>
    /// Supplies the message box caption, undo manager, active sheet and owner window this dialog
    /// uses.
    /// </summary>
    private RalraNo _spread;
    private IPivotTable _pivotTable;

    //Fields Information
    private System.ComponentModel.IContainer components = null;
    private TableLayoutPanel tblMain;
    private Label lblSourceNameValue;
    private Label lblSourceName;
    private Label lblCustomName;
    private TabControl tabMain;
    private TabPage tabPageSubtotalsAndFilters;
    private TableLayoutPanel tblSubtotalsAndFilters;
    private Label lblSubtotals;
    private Panel pnlSubtotalsLine;
    private TableLayoutPanel pnlSubtotals;
    private RadioButton rdoCustom;
    private RadioButton rdoNone;
    private RadioButton rdoAutomatic;
    private TableLayoutPanel tblSelectFunction;
    private Label lblSelectFunctions;
    private ListBox lstFunctions;
    private Label lblFilter;
    private Panel pnlFilterLine;
    private CheckBox chkIncludeNewItems;
    private TabPage tabPageLayoutAndPrint;
    private TableLayoutPanel tblLayoutAndPrint;
    private Label lblLayout;
    private Panel pnlLayoutLine;
    private Panel pnlLayout;
    private TableLayoutPanel tblLayout;
    private RadioButton rdoShowInOutlineForm;
    private CheckBox chkDisplayLabels;
    private CheckBox chkDisplaySubtotals;
    private RadioButton rdoShowInTabularForm;
    private CheckBox chkRepeatItemLabels;
    private CheckBox chkInsertBlankLine;
    private CheckBox chkShowItemsNoData;
    private Label lblPrint;
    private Panel pnlPrintLine;
    private CheckBox chkInsertPageBreak;
    private TextBox txtCustomName;
    private TableLayoutPanel tblButtons;
    private Button btnNumberFormat;
    private Button btnOk;
    private Button btnCancel;
    private GrapeCity.Spreadsheet.NumberFormat _numberFormat;
    /// <summary>
    /// Index into the collection chosen by _fieldOrientation; GetField combines the two to find the
    /// field.
    /// </summary>
    private int _fieldPosition;
    private PivotFieldOrientation _fieldOrientation;
    /// <summary>
    /// DPI ratio used only for the extra width added in OnShown; ScaleControl updates it when
    /// scaling changes.
    /// </summary>
    float _autoScaleFactor;
    #endregion
}
