/*
 * Runs a value-field settings dialog for one data field of a pivot table, identified by its
 * position in DataFields and its source field's index in PivotFields. On Load, the method order
 * matters. InitializeResources first binds the localized option lists, TabPageSummaryValueField
 * then sets the selections from the data field, and AddEventPivotSetting only then attaches the
 * handlers, so the initial selections never rewrite the custom name. The base-item list always
 * starts with two reserved rows, Previous and Next, followed by the base field's pivot items, so
 * list rows and pivot item indexes differ by two. On OK, the choices become one field-settings
 * command that is executed through the spread's undo manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.PivotTables;
using GrapeCity.Spreadsheet;
using System.Resources;

internal partial class ConsolidateResources : Form
{
    #region Private Fields

    /// <summary>
    /// These are sentinel base-item indexes rather than positions. SetLstBaseItemControl maps
    /// PreviousItemIndex to list row 0 and NextItemIndex to row 1, and BtnOk_Click maps those rows
    /// back to these values.
    /// </summary>
    const int PreviousItemIndex = 1048828;
    const int NextItemIndex = 1048829;

    RalraNo _spread;
    GrapeCity.Spreadsheet.PivotTables.IPivotTable _pivotTable;
    /// <summary>
    /// _fieldPosition indexes _pivotTable.DataFields. _fieldIndex indexes _pivotTable.PivotFields
    /// and is used only to get the source field name for generated captions.
    /// </summary>
    int _fieldPosition;
    int _fieldIndex;
    /// <summary>
    /// These are the captions of the two reserved base-item rows. They are loaded in
    /// InitializeResources and must be set before SetLstBaseItemControl first fills the list.
    /// </summary>
    string _previousString;
    string _nextString;
    /// <summary>
    /// It stays NumberFormat.Empty until the user confirms a non-empty format, and BtnOk_Click
    /// derives a format only while it is still empty.
    /// </summary>
    NumberFormat _numberFormat;
    bool _isAdd;

    #endregion

    #region Ctor

    /// <summary>
    /// Only the field's position and index are stored, so every handler re-reads
    /// DataFields[_fieldPosition] and sees the table's current state.
    /// </summary>
    public ConsolidateResources(RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotField pivotField, bool isAdd = true)
    {
        InitializeComponent();
        _spread = spread;
        _pivotTable = pivotField.PivotTable;
        _fieldPosition = pivotField.Position;
        _fieldIndex = pivotField.Index;
        _isAdd = isAdd;
        _numberFormat = NumberFormat.Empty;
    }

    #endregion

    #region Override

    protected override void OnShown(EventArgs e)
    {
        // The name text is focused and selected so typing replaces it. When adding, tab 0
        // (summary) opens; otherwise the Show Values As tab opens.
        txtCustomName.Focus();
        txtCustomName.SelectAll();
        tabControl.SelectedIndex = _isAdd ? 0: 1;
        base.OnShown(e);
    }

    #endregion

    #region Private Events

    private void PivotValueFiledSettingsForm_Load(object sender, EventArgs e)
    {
        InitializeResources();
        TabPageSummaryValueField();
        AddEventPivotSetting();
    }

    #endregion

    #region Private Methods

    private void TabPageSummaryValueField()
    {
        // DataFields and PivotFields are both read here: the custom name comes from the data
        // field, while the base-field list is filled from all pivot fields.
        IPivotField pivotField = _pivotTable.DataFields[_fieldPosition];
        lblSourceNameValue.Text = pivotField.SourceName;
        txtCustomName.Text = pivotField.Name;

        ConsolidationFunction consolidationFunction = pivotField.Function;
        switch(consolidationFunction)
        {
            // GetFunctionList leaves CountNumbers out of the bound list, so selecting it would
            // match no row; it is shown as Count instead.
            case ConsolidationFunction.CountNumbers:
                lstSummaryValue.SelectedValue = ConsolidationFunction.Count;
                break;
            default:
                lstSummaryValue.SelectedValue = consolidationFunction;
                break;
        }

        cboShowValuesAs.SelectedValue = pivotField.Calculation; 

        var pivotFields = _pivotTable.PivotFields;
        // Names are added in PivotFields order, so a list row equals a PivotFields index, and a
        // BaseField.Index can be used directly as SelectedIndex.
        for(int i = 0, len = pivotFields.Count; i < len; i ++)
        {
            lstBaseField.Items.Add(pivotFields[i].Name);
        }

        var baseField = pivotField.BaseField;
        if(baseField == null)
        {
            // With no base field, the first row is still selected so later code that reads
            // SelectedIndex gets a valid index.
            lstBaseField.SelectedIndex = 0;
            lstBaseField.Enabled = false;
        }
        else
        {
            lstBaseField.SelectedIndex = pivotField.BaseField.Index;
        }

        // This re-evaluates the enabled state of both base lists and fills the base items for the
        // selected calculation.
        SetCboShowValuesAsItemsControl();
    }

    private void AddEventPivotSetting()
    {
        // The handlers are attached only after the initial values are set, which keeps the
        // constructor-time selections from triggering name regeneration or list rebuilds.
        lstSummaryValue.SelectedIndexChanged += LstSummaryValue_SelectedIndexChanged;
        cboShowValuesAs.SelectedIndexChanged += CboShowValuesAs_SelectedIndexChanged;
        lstBaseField.SelectedIndexChanged += LstBaseField_SelectedIndexChanged;
        btnNumberFormat.Click += BtnNumberFormat_Click;
        btnOk.Click += BtnOk_Click;
    }

    private void InitializeResources()
    {
        // The whole dialog's texts come from this type's resources rather than the designer
        // strings.
        ResourceManager rm = new ResourceManager(typeof(ConsolidateResources));
        this.Text = rm.GetString("this.Text");
        lblSourceName.Text = rm.GetString("lblSourceName.Text"); ;
        lblCustomName.Text = rm.GetString("lblCustomName.Text");
        btnNumberFormat.Text = rm.GetString("btnNumberFormat.Text");
        btnOk.Text = rm.GetString("btnOk.Text");
        btnCancel.Text = rm.GetString("btnCancel.Text");

        tabPageSummary.Text = rm.GetString("tabPageSummary.Text");
        lblSummaryValueFieldBy.Text = rm.GetString("lblSummaryValueFieldBy.Text");
        lblSummaryValueFieldByDesc1.Text = rm.GetString("lblSummaryValueFieldByDesc1.Text");
        lblSummaryValueFieldByDesc2.Text = rm.GetString("lblSummaryValueFieldByDesc2.Text");

        // Set the summary option
        lstSummaryValue.DataSource = new BindingSource(GetFunctionList(rm.GetString("SummaryValueField.Items.Text").Split('#')), null);
        // Item1 makes SelectedValue the enum value that the handlers cast, and Item2 supplies the
        // shown caption.
        lstSummaryValue.ValueMember = "Item1";
        lstSummaryValue.DisplayMember = "Item2";


        tabPageShowValuesAs.Text = rm.GetString("tabPageShowValue.Text");
        lblShowValuesAs.Text = rm.GetString("lblShowValuesAs.Text");

        // Set the show value as option
        cboShowValuesAs.DataSource = new BindingSource(GetCalculationList(rm.GetString("ShowValuesAs.Items.Text").Split('#')), null);
        cboShowValuesAs.ValueMember = "Item1";
        cboShowValuesAs.DisplayMember = "Item2";
        lblBaseField.Text = rm.GetString("lblBaseField.Text");
        lblBaseItem.Text = rm.GetString("lblBaseItem.Text");
        _previousString = rm.GetString("lblBaseItem.Previous.Text");
        _nextString = rm.GetString("lblBaseItem.Next.Text");
    }

    /// <summary>
    /// The pairs are built in a fixed order, with the caption at position i paired with the i-th
    /// calculation listed here.
    /// </summary>
    static List<Tuple<PivotFieldCalculation, string>> GetCalculationList(string[] valuesArray)
    {
        List<Tuple<PivotFieldCalculation, string>> values = new List<Tuple<PivotFieldCalculation, string>>();
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.NoAdditionalCalculation, valuesArray[0]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentOfTotal, valuesArray[1]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentOfColumn, valuesArray[2]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentOfRow, valuesArray[3]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentOf, valuesArray[4]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentOfParentRow, valuesArray[5]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentOfParentColumn, valuesArray[6]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentOfParent, valuesArray[7]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.DifferenceFrom, valuesArray[8]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentDifferenceFrom, valuesArray[9]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.RunningTotal, valuesArray[10]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.PercentRunningTotal, valuesArray[11]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.RankAscending, valuesArray[12]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.RankDescending, valuesArray[13]));
        values.Add(new Tuple<PivotFieldCalculation, string>(PivotFieldCalculation.Index, valuesArray[14]));
        
        return values;
    }

    /// <summary>
    /// Enum values are taken in the order Enum.GetValues returns, with CountNumbers and Unknown
    /// skipped. index advances only for kept values, so the captions must follow that filtered
    /// order.
    /// </summary>
    static List<Tuple<ConsolidationFunction, string>> GetFunctionList(string[] valuesArray)
    {
        List<Tuple<ConsolidationFunction, string>> values = new List<Tuple<ConsolidationFunction, string>>();
        var functionValues = Enum.GetValues(typeof(ConsolidationFunction));
        int index = 0;
        foreach (ConsolidationFunction item in functionValues)
        {
            if (item == ConsolidationFunction.CountNumbers || item == ConsolidationFunction.Unknown) continue;
            values.Add(new Tuple<ConsolidationFunction, string>(item, valuesArray[index++]));
        }
        return values;
    }

    private void LstSummaryValue_SelectedIndexChanged(object sender, EventArgs e)
    {
        var dataField = _pivotTable.DataFields[_fieldPosition];
        ConsolidationFunction function = (ConsolidationFunction)lstSummaryValue.SelectedValue;
        // The string from GetFunctionName is used as a format with the source field's name as
        // argument {0}, so changing the function overwrites any name the user typed.
        txtCustomName.Text = string.Format(PivotTableHelper.GetFunctionName(function), _pivotTable.PivotFields[_fieldIndex].Name);
    }

    private void CboShowValuesAs_SelectedIndexChanged(object sender, EventArgs e)
    {
        SetCboShowValuesAsItemsControl();
    }

    private void SetCboShowValuesAsItemsControl(bool keepBaseItem = true)
    {
        PivotFieldCalculation pivotFieldCalculation = (PivotFieldCalculation)cboShowValuesAs.SelectedValue;
        bool hasBaseField;
        bool hasBaseItem;

        // UsesBaseField reports from the stored data field whether it has a base field and,
        // through the out parameter, a base item, independently of the calculation just picked.
        hasBaseField = ShowValuesAsForm.UsesBaseField(_pivotTable, _fieldPosition, out hasBaseItem);

        var dataField = _pivotTable.DataFields[_fieldPosition];

        var baseFieldIndex = hasBaseField ? dataField.BaseField.Index : -1;
        // Without a base item, the fallback is pivot item 0, which becomes list row 2.
        var baseItemIndex = hasBaseItem ? dataField.BaseItem.Index : 0;

        if (hasBaseField)
        {
            lstBaseField.SelectedIndex = baseFieldIndex;
        }
        else
        {
            // Starting from -1 and 0, the helper fills both indexes by reference from the active
            // worksheet. Setting SelectedIndex fires LstBaseField_SelectedIndexChanged once the
            // handlers are attached.
            PivotTableHelper.GetBaseFieldItemIndexes(_spread.ActiveSheet.AsWorksheet(), _pivotTable, ref baseFieldIndex, ref baseItemIndex);
            lstBaseField.SelectedIndex = baseFieldIndex;
        }


        // These calculations need a base field. Only those whose enum value lies between
        // DifferenceFrom and PercentDifferenceFrom also need a base item, so this check depends on
        // the enum's numeric order.
        switch (pivotFieldCalculation)
        {
            case PivotFieldCalculation.DifferenceFrom:
            case PivotFieldCalculation.PercentOf:
            case PivotFieldCalculation.PercentDifferenceFrom:
            case PivotFieldCalculation.RunningTotal:
            case PivotFieldCalculation.PercentOfParent:
            case PivotFieldCalculation.PercentRunningTotal:
            case PivotFieldCalculation.RankAscending:
            case PivotFieldCalculation.RankDescending:
                {
                    bool isOldEnabled = lstBaseItem.Enabled;

                    lstBaseField.Enabled = true;
                    lstBaseItem.Enabled = pivotFieldCalculation >= PivotFieldCalculation.DifferenceFrom
                        && pivotFieldCalculation <= PivotFieldCalculation.PercentDifferenceFrom;

                    // When the item list was already enabled and filled, false is passed as the
                    // refresh flag, so the existing rows are kept and only the selection is
                    // reapplied.
                    if (isOldEnabled
                        && lstBaseItem.Enabled
                        && lstBaseItem.Items.Count > 0) keepBaseItem = false;
                }
                break;
            default:
                lstBaseField.Enabled = false;
                lstBaseItem.Enabled = false;
                break;
        }

        // keepBaseItem is passed as refreshBaseItems, so true rebuilds the item rows.
        SetLstBaseItemControl(keepBaseItem, false, baseItemIndex);
    }

    /// <summary>
    /// A disabled list is emptied. A base field with no pivot items leaves the list untouched and
    /// returns. Otherwise the two reserved rows are ensured, the item rows are optionally rebuilt,
    /// and the row for itemIndex is selected.
    /// </summary>
    private void SetLstBaseItemControl(bool refreshBaseItems = true, bool refreshNeeded = false, int itemIndex = 0)
    {
        if (lstBaseItem.Enabled == false)
        {
            lstBaseItem.Items.Clear();
            return;
        }

        var pivotFields = _pivotTable.PivotFields;
        var baseItemCount = pivotFields[lstBaseField.SelectedIndex].PivotItems.Count;

        if (baseItemCount == 0) return;

        const int reservedItemCount = 2;

        if (lstBaseItem.Items.Count == 0)
        {
            lstBaseItem.Items.Add(_previousString);
            lstBaseItem.Items.Add(_nextString);
        }

        if (refreshBaseItems)
        {
            // Everything after the two reserved rows is removed before re-adding, so switching
            // base fields never leaves items from the previous field.
            if (lstBaseItem.Items.Count > reservedItemCount)
            {
                while (lstBaseItem.Items.Count > reservedItemCount)
                    lstBaseItem.Items.RemoveAt(reservedItemCount);
            }
            var pivotItems = pivotFields[lstBaseField.SelectedIndex].PivotItems;

            for (int i = 0; i < baseItemCount; ++i)
            {
                lstBaseItem.Items.Add(pivotItems[i].Caption);
            }
            // On a normal refresh, the data field's stored base item overrides the passed index. A
            // refresh triggered by the user (refreshNeeded true) keeps the passed index.
            if (refreshNeeded == false)
            {
                var dataField = _pivotTable.DataFields[_fieldPosition];
                var baseItem = dataField.BaseItem;
                if (baseItem != null)
                    itemIndex = baseItem.Index;
            }
        }

        switch (itemIndex)
        {
            case PreviousItemIndex:
                itemIndex = 0;
                break;
            case NextItemIndex:
                itemIndex = 1;
                break;
            default:
                // For example, pivot item 3 becomes list row 5, while the sentinels become rows 0
                // and 1.
                itemIndex += reservedItemCount;
                break;
        }

        lstBaseItem.SelectedIndex = itemIndex;
    }

    private void LstBaseField_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Picking another base field reloads its items and selects its first pivot item, row 2,
        // ignoring the stored base item.
        SetLstBaseItemControl(true, true, 0);
    }

    private void BtnNumberFormat_Click(object sender, EventArgs e)
    {
        // The dialog starts from the data field's current format. A non-negative built-in id uses
        // the built-in format object; otherwise the format string is wrapped.
        StyleFormat styleFormat = StyleFormat.Empty;
        var numberFormat = _pivotTable.DataFields[_fieldPosition].NumberFormat;
        int builtId = BuiltInNumberFormats.GetBuiltInId(numberFormat);
        if(builtId >= 0)
        {
            styleFormat.NumberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(builtId, null);
        }
        else
        {
            styleFormat.NumberFormat = new NumberFormat(numberFormat);
        }

        var sheetView = _spread.ActiveSheet;
        // The active cell's value is passed along with the format.
        var formatCells = FormatCells.NumberFormat(styleFormat, sheetView.Worksheet, sheetView.ActiveCell.Value);
        
        formatCells.ShowNormalFont = false;
        formatCells.StartPosition = FormStartPosition.CenterParent;

        // The format is kept only after OK with a non-empty result. It is applied to the field
        // only when BtnOk_Click runs.
        if (formatCells.ShowDialog(_spread.TopLevelControl) == DialogResult.OK)
        {
            var newStyleFormat = formatCells.StyleFormat;
            if(!newStyleFormat.IsEmpty())
            {
                _numberFormat = newStyleFormat.NumberFormat;
            }
        }
    }

    private void BtnOk_Click(object sender, EventArgs e)
    {
        if (CanBeExecuted())
        {
            // Both stay null when their list is disabled, so the command receives no base field or
            // base item.
            int? baseFieldIndex = null;
            int? baseItemIndex = null;

            if(lstBaseField.Enabled)
            {
                baseFieldIndex = lstBaseField.SelectedIndex;
                if(lstBaseItem.Enabled)
                {
                    switch (lstBaseItem.SelectedIndex)
                    {
                        case 0:
                            baseItemIndex = PreviousItemIndex;
                            break;
                        case 1:
                            baseItemIndex = NextItemIndex;
                            break;
                        default:
                            // Rows past the two reserved ones map back to pivot item indexes; for
                            // example, row 4 becomes item 2.
                            baseItemIndex = lstBaseItem.SelectedIndex - 2;
                            break;
                    }
                }
            }

            var numberFormat = _numberFormat;
            var pivotField = _pivotTable.DataFields[_fieldPosition];
            var fieldCalculation = (PivotFieldCalculation)cboShowValuesAs.SelectedValue;
            var pivotFields = _pivotTable.PivotFields;
            // When the chosen calculation needs a base item but the base field has none, the
            // dialog closes with OK and no command is created.
            if (pivotFields[lstBaseField.SelectedIndex].PivotItems.Count == 0 && fieldCalculation >= PivotFieldCalculation.DifferenceFrom && fieldCalculation <= PivotFieldCalculation.PercentDifferenceFrom)
            {
                Close();
                DialogResult = DialogResult.OK;
                return;
            }

            var consolidationFunction = (ConsolidationFunction)lstSummaryValue.SelectedValue;

            // Without a user-chosen format, one is derived from the workbook, field, calculation
            // and function.
            if (numberFormat.IsEmpty())
            {
                numberFormat = PivotTableHelper.GetUpdateNumberFormat((IWorkbook)_spread.Workbook, pivotField, fieldCalculation, consolidationFunction);
            }

            var command = PivotTableCommand.CreateFieldSettings(_pivotTable, pivotField, txtCustomName.Text,
                consolidationFunction, fieldCalculation,
                numberFormat, baseFieldIndex, baseItemIndex);
            // The dialog is closed and its result set before the command runs through the undo
            // manager, so the change can be undone as one step.
            Close();
            DialogResult = DialogResult.OK;
            _spread.UndoManager.Execute(command);
        }
    }

    /// <summary>
    /// The checks run in order: is the function allowed for the table, is the name non-empty, and
    /// is the name unused by any other pivot field. Only the first failure also closes the dialog;
    /// the others refocus the name box.
    /// </summary>
    private bool CanBeExecuted()
    {
        if (PivotTableHelper.CanChangeFieldFunction(_pivotTable,
            (ConsolidationFunction)lstSummaryValue.SelectedValue) == false)
        {
            var needMessage = new ResourceManager(typeof(ConsolidateResources)).GetString("InvalidConsolidateFuncMessage");
            MessageBox.Show(needMessage,
                _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Close();
            return false;
        }

        var fieldName = txtCustomName.Text;
        if(string.IsNullOrEmpty(fieldName))
        {
            ResourceManager rm = new ResourceManager(typeof(ConsolidateResources));
            string strEmpty = rm.GetString("FieldNameEmptyErrorMessage.Text");
            MessageBox.Show(strEmpty, _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
            txtCustomName.Focus();
            return false;
        }

        IPivotField pivotField = _pivotTable.DataFields[_fieldPosition];
        // Keeping the field's own current caption is allowed, and any other name that matches an
        // existing pivot field is rejected.
        if (pivotField.Caption != fieldName && _pivotTable.PivotFields[fieldName] != null)
        {
            // This message is read from PivotFieldSettingsForm's resources, not from this
            // dialog's.
            var nameExistMessage = new ResourceManager(typeof(PivotFieldSettingsForm)).GetString("FieldNameExistErrorMessage");
            MessageBox.Show(nameExistMessage,
                _spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            txtCustomName.Focus();
            return false;
        }
        return true;
    }
    #endregion
}
