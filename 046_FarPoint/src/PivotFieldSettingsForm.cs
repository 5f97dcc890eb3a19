/*
 * Edits the settings of one pivot field in a dialog. On Load, the control texts and the subtotal
 * function list are filled from resources, then the controls are set from the field. On OK, each
 * control is compared with the field, and only changed values go into nullable arguments of a
 * single field-settings command, which runs through the spread's undo manager. The field itself is
 * not stored: its orientation and position are kept, and GetPivotField finds it again whenever it
 * is needed.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

/// <summary>
/// Represents the field settings form.
/// </summary>
internal partial class PivotFieldSettingsForm : Form
{
    /// <summary>
    /// Host control: supplies the message box caption, the undo manager, the active sheet for the
    /// number format preview, and the owner of that dialog.
    /// </summary>
    RalraNo _spread;
    IPivotTable _pivotTable;
    /// <summary>
    /// Stays NumberFormat.Empty until the number format button is clicked; from then on it holds
    /// the field's format or the one confirmed in the dialog.
    /// </summary>
    NumberFormat _numberFormat;
    /// <summary>
    /// Index of the field within the collection chosen by _orientation; both feed GetPivotField.
    /// </summary>
    int _position;
    PivotFieldOrientation _orientation;
    /// <summary>
    /// Ratio of the current auto-scale width to 96, used for the extra width in OnShown; for
    /// example, 144 DPI gives 1.5.
    /// </summary>
    float _dpiScale;

    /// <summary>
    /// Initializes a new instance of the <see cref="PivotFieldSettingsForm"/> class.
    /// </summary>
    /// <param name="spread">The spread.</param>
    /// <param name="field">The pivot field.</param>
    public PivotFieldSettingsForm(RalraNo spread, IPivotField field)
    {
        InitializeComponent();
        _spread = spread;
        _pivotTable = field.PivotTable;
        _position = field.Position;
        _orientation = field.Orientation;
        _numberFormat = NumberFormat.Empty;
        _dpiScale = this.CurrentAutoScaleDimensions.Width / 96.0f;
    }

    /// <summary>
    /// Keeps _dpiScale equal to the width factor of the latest scaling pass, so OnShown pads with
    /// the scale actually applied.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
        base.ScaleControl(factor, specified);
        if (_dpiScale != factor.Width)
        {
            _dpiScale = factor.Width;
        }
    }

    private void PivotFieldSettings_Load(object sender, EventArgs e)
    {
        // ApplyResources must run before LoadFields, because LoadFields walks the function list
        // items that ApplyResources creates.
        ApplyResources();
        LoadFields();
        AttachEventHandlers();
    }

    protected override void OnShown(EventArgs e)
    {
        // Widens the form to fit the wider of the function table and the layout table; at a scale
        // of 1.5 the padding is Math.Round(40.5), which rounds to even and gives 40. The height is
        // left unchanged.
        int width = System.Math.Max(tblSelectFunction.PreferredSize.Width, tblLayout.PreferredSize.Width);
        this.ClientSize = new System.Drawing.Size(width + (int)System.Math.Round(27 * _dpiScale), this.ClientSize.Height);
        base.OnShown(e);
    }

    private void AttachEventHandlers()
    {
        // Only the button clicks are wired here; the two CheckedChanged handlers are wired in
        // InitializeComponent.
        btnOk.Click += btnOk_Click;
        btnCancel.Click += btnCancel_Click;
        btnNumberFormat.Click += btnNumberFormat_Click;
    }

    private IPivotField GetPivotField()
    {
        // Any orientation other than column, row or page falls back to the row fields, so
        // _position must be valid for that collection.
        switch (_orientation)
        {
            case PivotFieldOrientation.Column: return _pivotTable.ColumnFields[_position];
            case PivotFieldOrientation.Row: return _pivotTable.RowFields[_position];
            case PivotFieldOrientation.Page: return _pivotTable.PageFields[_position];
            default: return _pivotTable.RowFields[_position];
        }
    }

    private void LoadFields()
    {
        var field = GetPivotField();
        lblSourceNameValue.Text = field.SourceName;
        txtCustomName.Text = field.Caption;
        chkIncludeNewItems.Checked = field.IncludeNewItemsInFilter;

        // Automatic and None are single values; any other value is treated as a flag combination
        // of custom functions.
        var consolidationFunction = field.Subtotals;
        if (consolidationFunction == ConsolidationFunction.Automatic)
        {
            rdoAutomatic.Checked = true;
            lstFunctions.Enabled = false;
        }
        else if (consolidationFunction == ConsolidationFunction.None)
        {
            rdoNone.Checked = true;
            lstFunctions.Enabled = false;
        }
        else
        {
            rdoCustom.Checked = true;
            lstFunctions.Enabled = true;
            var fieldSubtotals = field.Subtotals;
            int count = lstFunctions.Items.Count;
            // Each list item carries one function flag, and it is selected when that bit is set in
            // the field's subtotals; for example, a field with Sum and Count set selects exactly
            // those two items.
            for (int i = 0; i < count; i++)
            {
                var item = (Tuple<ConsolidationFunction, string>)lstFunctions.Items[i];
                var subtotal = item.Item1;
                lstFunctions.SetSelected(i, (fieldSubtotals & subtotal) != 0);
            }
        }

        rdoShowInTabularForm.Checked = field.LayoutForm == LayoutFormType.Tabular;
        chkDisplayLabels.Checked = field.LayoutCompactRow;
        chkDisplaySubtotals.Checked = field.LayoutSubtotalLocation == SubtotalLocationType.AtTop;
        // The outline radio is set as the inverse of the tabular one, so any layout form other
        // than Tabular shows as outline.
        rdoShowInOutlineForm.Checked = !rdoShowInTabularForm.Checked;
        chkRepeatItemLabels.Checked = field.RepeatLabels;
        chkInsertBlankLine.Checked = field.LayoutBlankLine;
        chkShowItemsNoData.Checked = field.ShowAllItems;

        // Number Format
        btnNumberFormat.Visible = field.NumberFormat != null && (field.DataType == PivotFieldDataType.Number ||
            field.DataType == PivotFieldDataType.Date || UIHelper.IsGroupField(field, out _, out _));

        // The compact-row and top-subtotal options apply only to outline form;
        // rdoShowInOutlineForm_CheckedChanged keeps this in step afterwards.
        chkDisplayLabels.Enabled = chkDisplaySubtotals.Enabled = rdoShowInOutlineForm.Checked;
    }

    private void ApplyResources()
    {
        var resources = new ResourceManager(typeof(PivotFieldSettingsForm));
        this.Text = resources.GetString("FieldSettings");

        lblSourceName.Text = resources.GetString("lblSourceName.Text");
        lblCustomName.Text = resources.GetString("lblCustomName.Text");

        // tabPageSubtotalsAndFilters
        tabPageSubtotalsAndFilters.Text = resources.GetString("tabPageSubtotalsAndFilters.Text");
        lblSubtotals.Text = resources.GetString("lblSubtotals.Text");
        rdoAutomatic.Text = resources.GetString("rdoAutomatic.Text");
        rdoCustom.Text = resources.GetString("rdoCustom.Text");
        rdoNone.Text = resources.GetString("rdoNone.Text");

        // Clearing first keeps a repeated call from adding each function twice.
        lstFunctions.Items.Clear();
        lblSelectFunctions.Text = resources.GetString("lblSelectFunctions.Text");
        // Builds one item per function from the enum, skipping None and Automatic, which are the
        // radio choices. Each item pairs the flag with its localized text.
        foreach (ConsolidationFunction consolidationFunction in Enum.GetValues(typeof(ConsolidationFunction)))
        {
            if (consolidationFunction == ConsolidationFunction.None || consolidationFunction == ConsolidationFunction.Automatic)
                continue;

            var key = "CustomFunction." + consolidationFunction + ".Text";
            var value = resources.GetString(key);
            lstFunctions.Items.Add(new Tuple<ConsolidationFunction, string>(consolidationFunction, value));
        }
        // Item2 is shown in the list; Item1 is the flag that LoadFields and GetSelectedFunction
        // read.
        lstFunctions.ValueMember = "Item1";
        lstFunctions.DisplayMember = "Item2";
        lblFilter.Text = resources.GetString("lblFilter.Text");
        chkIncludeNewItems.Text = resources.GetString("chkIncludeNewItems.Text");

        // tabPagePrintAndLayout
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

        // button
        btnNumberFormat.Text = resources.GetString("btnNumberFormat.Text");
        btnOk.Text = resources.GetString("btnOk.Text");
        btnCancel.Text = resources.GetString("btnCancel.Text");
    }

    private void rdoCustom_CheckedChanged(object sender, EventArgs e)
    {
        lstFunctions.Enabled = rdoCustom.Checked;
    }

    private void rdoShowInOutlineForm_CheckedChanged(object sender, EventArgs e)
    {
        chkDisplayLabels.Enabled = chkDisplaySubtotals.Enabled = rdoShowInOutlineForm.Checked;
    }

    /// <summary>
    /// Rejects an empty custom name, and a new name that another pivot field already uses. Keeping
    /// the field's own current caption is allowed. On failure, focus returns to the name box.
    /// </summary>
    private bool ValidateFields()
    {
        var customName = txtCustomName.Text;
        if (string.IsNullOrEmpty(customName))
        {
            ResourceManager resources = new ResourceManager(typeof(PivotFieldSettingsForm));
            var message = resources.GetString("FieldNameEmptyErrorMessage.Text");
            MessageBox.Show(message, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCustomName.Focus();
            return false;
        }

        IPivotField pivotField = GetPivotField();
        if (pivotField.Caption != customName && _pivotTable.PivotFields[customName] != null)
        {
            ResourceManager resources = new ResourceManager(typeof(PivotFieldSettingsForm));
            var message = resources.GetString("FieldNameExistErrorMessage");
            MessageBox.Show(message, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCustomName.Focus();
            return false;
        }

        return true;
    }

    /// <summary>
    /// For Custom, ORs the flags of all selected items; for example, Sum and Count give Sum |
    /// Count. Custom with nothing selected returns None, the same as the None radio.
    /// </summary>
    private ConsolidationFunction GetSelectedFunction()
    {
        if (rdoNone.Checked)
            return ConsolidationFunction.None;
        if (rdoAutomatic.Checked)
            return ConsolidationFunction.Automatic;

        var customFunction = ConsolidationFunction.None;
        foreach (var item in lstFunctions.SelectedItems)
        {
            var result = (Tuple<ConsolidationFunction, string>)item;
            customFunction = customFunction | result.Item1;
        }

        return customFunction;
    }

    /// <summary>
    /// Every setting stays null unless its control differs from the field, so the command changes
    /// only what the user edited. If nothing changed, no command is created and the dialog just
    /// closes with OK.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
        if (!ValidateFields())
            return;

        Command command = null;
        var modified = false;
        string hide = null;
        string format = null;

        ConsolidationFunction? subtotals = null;
        bool? includeNewItems = null;
        LayoutFormType? layoutForm = null;
        bool? layoutCompactRow = null;
        bool? repeatLabels = null;
        bool? insertBlankLine = null;
        bool? showAllItems = null;
        SubtotalLocationType? layoutSubtotalLocation = null;

        var field = GetPivotField();
        if (txtCustomName.Text != field.Caption)
        {
            // hide carries the new caption into the command.
            hide = txtCustomName.Text;
            modified = true;
        }
        var selected = GetSelectedFunction();
        if (selected != field.Subtotals)
        {
            modified = true;
            subtotals = selected;
        }
        if (chkIncludeNewItems.Checked != field.IncludeNewItemsInFilter)
        {
            modified = true;
            includeNewItems = chkIncludeNewItems.Checked;
        }

        if (rdoShowInOutlineForm.Checked != (field.LayoutForm == LayoutFormType.Outline))
        {
            modified = true;
            layoutForm = rdoShowInOutlineForm.Checked ? LayoutFormType.Outline : LayoutFormType.Tabular;
        }

        // In tabular form the compact-row and subtotal-location checkboxes are disabled, so they
        // are not compared and stay null.
        if (rdoShowInOutlineForm.Checked)
        {
            if (chkDisplayLabels.Checked != field.LayoutCompactRow)
            {
                modified = true;
                layoutCompactRow = chkDisplayLabels.Checked;
            }
            if (chkDisplaySubtotals.Checked != (field.LayoutSubtotalLocation == SubtotalLocationType.AtTop))
            {
                modified = true;
                layoutSubtotalLocation = chkDisplaySubtotals.Checked ? SubtotalLocationType.AtTop : SubtotalLocationType.AtBottom;
            }
        }

        if (chkRepeatItemLabels.Checked != field.RepeatLabels)
        {
            modified = true;
            repeatLabels = chkRepeatItemLabels.Checked;
        }
        if (chkInsertBlankLine.Checked != field.LayoutBlankLine)
        {
            modified = true;
            insertBlankLine = chkInsertBlankLine.Checked;
        }
        if (chkShowItemsNoData.Checked != field.ShowAllItems)
        {
            modified = true;
            showAllItems = chkShowItemsNoData.Checked;
        }
        // _numberFormat stays NumberFormat.Empty unless the number format dialog was opened and
        // confirmed; an empty one leaves the field's format as it is.
        if (!_numberFormat.IsEmpty() && _numberFormat.FormatCode != field.NumberFormat)
        {
            modified = true;
            format = _numberFormat.FormatCode;
        }

        if (modified)
        {
            // The field is passed by its Index together with every collected value.
            command = PivotTableCommand.CreateFieldSettings(_pivotTable, field.Index, hide, subtotals,
                includeNewItems, layoutForm, layoutCompactRow, layoutSubtotalLocation, repeatLabels,
                insertBlankLine, showAllItems, format);
        }

        // The dialog closes before the command runs, and the command goes through the undo manager
        // so the change can be undone.
        Close();
        DialogResult = DialogResult.OK;

        if (command != null)
            _spread.UndoManager.Execute(command);
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        Close();
        DialogResult = DialogResult.Cancel;
    }

    private void btnNumberFormat_Click(object sender, EventArgs e)
    {
        // On the first click, _numberFormat is taken from the field: a built-in id of 0 or more
        // uses the matching built-in format, and anything else wraps the field's format code.
        // Later clicks reuse the value already cached.
        var styleFormat = StyleFormat.Empty;
        if (_numberFormat.IsEmpty())
        {
            var pivotField = GetPivotField();
            var formatKey = BuiltInNumberFormats.GetBuiltInId(pivotField.NumberFormat);
            if (formatKey >= 0)
            {
                _numberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(formatKey, null);
            }
            else
            {
                _numberFormat = new NumberFormat(pivotField.NumberFormat);
            }
        }

        styleFormat.NumberFormat = _numberFormat;

        // The dialog previews with the active cell's value and is owned by the spread's top-level
        // control.
        var formatDialog = FormatCells.NumberFormat(styleFormat, _spread.ActiveSheet.Worksheet, _spread.ActiveSheet.ActiveCell.Value);
        formatDialog.ShowNormalFont = false;
        formatDialog.StartPosition = FormStartPosition.CenterParent;
        if (formatDialog.ShowDialog(_spread.TopLevelControl) == DialogResult.OK)
        {
            // The format is kept only when the dialog returns OK with a non-empty style format;
            // otherwise the earlier value remains.
            var newStyleFormat = formatDialog.StyleFormat;
            if (!newStyleFormat.IsEmpty())
                _numberFormat = newStyleFormat.NumberFormat;
        }
    }
}
