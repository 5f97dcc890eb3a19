/// <summary>
/// Shows a dialog for editing one pivot-table value field: its display name, summary function,
/// "show values as" calculation with base field and base item, and number format. On Load,
/// localized texts and the two option lists are bound first, then the field's current settings are
/// loaded, and only then are change handlers attached, so loading does not rewrite the name or
/// rebuild lists. The base-item list holds two fixed rows (previous, next) followed by the base
/// field's item captions, and a pair of sentinel constants convert those two rows to and from item
/// indexes. Number format edits go through a separate format-cells dialog and are held in a field
/// until OK. On OK the inputs are validated, a missing number format is computed, and one
/// field-settings command built from the selections is run through the spread's undo manager.
/// </summary>
internal class PivotValueFieldSettingsForm : System.Windows.Forms.Form {
    /// <summary>
    /// Sentinel base-item values for the fixed "previous" and "next" rows of lstBaseItem.
    /// SetBaseFieldItemList maps them to rows 0 and 1, and BtnOk_Click maps rows 0 and 1 back to
    /// them, so both places must keep using these two constants.
    /// </summary>
    private const int PreviousItemIndex = 1048828;
    private const int NextItemIndex = 1048829;
    /// <summary>
    /// Host control that supplies the active sheet, workbook, undo manager, message box caption and
    /// dialog owner used below.
    /// </summary>
    private FarPoint.Win.Spread.RalraNo _spread;
    private GrapeCity.Spreadsheet.PivotTables.IPivotTable _pivotTable;
    /// <summary>
    /// Position in the pivot table's DataFields; every method re-reads the data field through it
    /// instead of keeping the field object.
    /// </summary>
    private int _dataFieldPosition;
    /// <summary>
    /// Index into PivotFields of the field the data field summarizes; used only to fetch that
    /// field's name when the summary function changes.
    /// </summary>
    private int _dataFieldIndex;
    /// <summary>
    /// Localized captions for the two fixed base-item rows. ApplyLocalization loads them and
    /// SetBaseFieldItemList inserts them, so ApplyLocalization must run first.
    /// </summary>
    private string _baseItemPrevious;
    private string _baseItemNext;
    /// <summary>
    /// Format picked in the format-cells dialog. It stays Empty until that dialog returns OK with a
    /// non-empty style, and Empty at OK means a format is computed instead.
    /// </summary>
    private GrapeCity.Spreadsheet.NumberFormat _numberFormat;
    /// <summary>
    /// Picks the tab selected in OnShown: true opens the summary tab, false the show-values-as tab.
    /// </summary>
    private bool _isSummaryPageOpen;
    private System.ComponentModel.IContainer _components;
    private System.Windows.Forms.TableLayoutPanel tblMain;
    private System.Windows.Forms.Label lblSourceNameValue;
    private System.Windows.Forms.Label lblSourceName;
    private System.Windows.Forms.Label lblCustomName;
    private System.Windows.Forms.TextBox txtCustomName;
    private System.Windows.Forms.TabControl tabControl;
    private System.Windows.Forms.TabPage tabPageSummary;
    private System.Windows.Forms.TableLayoutPanel tblSummary;
    private System.Windows.Forms.Label lblSummaryValueFieldBy;
    private System.Windows.Forms.Label lblSummaryValueFieldByDesc1;
    private System.Windows.Forms.ListBox lstSummaryValue;
    private System.Windows.Forms.Panel plnSummaryLine;
    private System.Windows.Forms.TabPage tabPageShowValuesAs;
    private System.Windows.Forms.TableLayoutPanel tblShowValue;
    private System.Windows.Forms.Panel pnlShowValueLine;
    private System.Windows.Forms.Label lblShowValuesAs;
    private System.Windows.Forms.ComboBox cboShowValuesAs;
    private System.Windows.Forms.TableLayoutPanel tblShowValueBaseFiled;
    private System.Windows.Forms.ListBox lstBaseItem;
    private System.Windows.Forms.Label lblBaseItem;
    private System.Windows.Forms.Label lblBaseField;
    private System.Windows.Forms.ListBox lstBaseField;
    private System.Windows.Forms.TableLayoutPanel tblButtons;
    private System.Windows.Forms.Button btnNumberFormat;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.Button btnOk;
    private System.Windows.Forms.Label lblSummaryValueFieldByDesc2;

    /// <summary>
    /// Only the data field's position and indexes are kept; the form reads the field's current
    /// state from the pivot table when it loads.
    /// </summary>
    public PivotValueFieldSettingsForm(FarPoint.Win.Spread.RalraNo spread, GrapeCity.Spreadsheet.PivotTables.IPivotField dataField, bool isSummaryPageOpen = true) {
        InitializeComponent();
        _spread = spread;
        _pivotTable = dataField.PivotTable;
        _dataFieldPosition = dataField.Position;
        _dataFieldIndex = dataField.Index;
        _isSummaryPageOpen = isSummaryPageOpen;
        _numberFormat = GrapeCity.Spreadsheet.NumberFormat.Empty;
    }

    /// <summary>
    /// Order matters here. ApplyLocalization binds the option lists and base-item captions that
    /// LoadValues selects from and uses. SetEvents comes last, so the selections made while loading
    /// do not fire handlers that would overwrite the stored custom name or rebuild the base lists.
    /// </summary>
    private void PivotValueFieldSettingsForm_Load(object sender, System.EventArgs e) {
        ApplyLocalization();
        LoadValues();
        SetEvents();
    }

    /// <summary>
    /// Runs after Load, so the name box already holds the field's name when its text is selected.
    /// </summary>
    protected override void OnShown(System.EventArgs e) {
        txtCustomName.Focus();
        txtCustomName.SelectAll();
        tabControl.SelectedIndex = _isSummaryPageOpen ? 0 : 1;
        base.OnShown(e);
    }

    /// <summary>
    /// Fills the controls from the data field's current name, function and calculation, then lists
    /// every pivot field as a base-field candidate.
    /// </summary>
    private void LoadValues() {
        GrapeCity.Spreadsheet.PivotTables.IPivotField dataField = _pivotTable.DataFields[_dataFieldPosition];
        lblSourceNameValue.Text = dataField.SourceName;
        txtCustomName.Text = dataField.Name;
        GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction function = dataField.Function;
        lstSummaryValue.SelectedValue = (function == GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Average)
            ? GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.StdDevP
            : function;
        cboShowValuesAs.SelectedValue = dataField.Calculation;
        GrapeCity.Spreadsheet.PivotTables.IPivotFields pivotFields = _pivotTable.PivotFields;
        // Base-field rows are added in PivotFields order, so a row index equals a PivotFields
        // index. SetBaseFieldItemList and BtnOk_Click index PivotFields by
        // lstBaseField.SelectedIndex on that basis.
        for (int i = 0, count = pivotFields.Count; i < count; i++) {
            lstBaseField.Items.Add(pivotFields[i].Name);
        }
        GrapeCity.Spreadsheet.PivotTables.IPivotField baseField = dataField.BaseField;
        // With no base field, row 0 is selected and the list is disabled, unless SetBaseFieldItem
        // re-enables it for the current calculation.
        if (baseField == null) {
            lstBaseField.SelectedIndex = 0;
            lstBaseField.Enabled = false;
        } else {
            lstBaseField.SelectedIndex = dataField.BaseField.Index;
        }
        // Recomputes the base field selection, both enabled states and the base-item rows from the
        // calculation just selected.
        SetBaseFieldItem();
    }

    private void SetEvents() {
        lstSummaryValue.SelectedIndexChanged += LstSummaryValue_SelectedIndexChanged;
        cboShowValuesAs.SelectedIndexChanged += CboShowValuesAs_SelectedIndexChanged;
        lstBaseField.SelectedIndexChanged += LstBaseField_SelectedIndexChanged;
        btnNumberFormat.Click += BtnNumberFormat_Click;
        btnOk.Click += BtnOk_Click;
    }

    /// <summary>
    /// Replaces the design-time texts with resource strings. Each option list comes from one string
    /// split on '#' into tuples whose Item1 is the enum value (ValueMember, so SelectedValue
    /// returns the enum) and Item2 the display text.
    /// </summary>
    private void ApplyLocalization() {
        System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PivotValueFieldSettingsForm));
        Text = resources.GetString("this.Text");
        lblSourceName.Text = resources.GetString("lblSourceName.Text");
        lblCustomName.Text = resources.GetString("lblCustomName.Text");
        btnNumberFormat.Text = resources.GetString("btnNumberFormat.Text");
        btnOk.Text = resources.GetString("btnOk.Text");
        btnCancel.Text = resources.GetString("btnCancel.Text");
        tabPageSummary.Text = resources.GetString("tabPageSummary.Text");
        lblSummaryValueFieldBy.Text = resources.GetString("lblSummaryValueFieldBy.Text");
        lblSummaryValueFieldByDesc1.Text = resources.GetString("lblSummaryValueFieldByDesc1.Text");
        lblSummaryValueFieldByDesc2.Text = resources.GetString("lblSummaryValueFieldByDesc2.Text");
        lstSummaryValue.DataSource = new System.Windows.Forms.BindingSource(CreateSummaryValueFieldList(resources.GetString("SummaryValueField.Items.Text").Split('#')), null);
        lstSummaryValue.ValueMember = "Item1";
        lstSummaryValue.DisplayMember = "Item2";
        tabPageShowValuesAs.Text = resources.GetString("tabPageShowValue.Text");
        lblShowValuesAs.Text = resources.GetString("lblShowValuesAs.Text");
        // ShowValuesAs.Items.Text must split into at least 15 parts, since CreateShowValueAsList
        // reads items[0] through items[14]; any extra parts are ignored.
        cboShowValuesAs.DataSource = new System.Windows.Forms.BindingSource(CreateShowValueAsList(resources.GetString("ShowValuesAs.Items.Text").Split('#')), null);
        cboShowValuesAs.ValueMember = "Item1";
        cboShowValuesAs.DisplayMember = "Item2";
        lblBaseField.Text = resources.GetString("lblBaseField.Text");
        lblBaseItem.Text = resources.GetString("lblBaseItem.Text");
        _baseItemPrevious = resources.GetString("lblBaseItem.Previous.Text");
        _baseItemNext = resources.GetString("lblBaseItem.Next.Text");
    }

    /// <summary>
    /// Pairs a fixed order of fifteen calculations with the localized texts by position: items[0]
    /// labels NoCalculation and items[14] labels Index. Reordering either the resource text or
    /// these lines changes which label goes with which calculation.
    /// </summary>
    private static System.Collections.Generic.List<System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>> CreateShowValueAsList(string[] items) {
        System.Collections.Generic.List<System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>> ret = new System.Collections.Generic.List<System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>>();
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.NoCalculation, items[0]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfTotal, items[1]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfColumn, items[2]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfRow, items[3]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOf, items[4]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParentRow, items[5]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParentColumn, items[6]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParent, items[7]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.DifferenceFrom, items[8]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentDifferenceFrom, items[9]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RunningTotal, items[10]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentRunningTotal, items[11]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankAscending, items[12]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankDescending, items[13]));
        ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation, string>(GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.Index, items[14]));
        return ret;
    }

    /// <summary>
    /// Walks ConsolidationFunction in the order Enum.GetValues returns (sorted by underlying
    /// value), skips Average and None, and gives each kept value the next text. Because i advances
    /// only on kept values, the first kept value gets items[0] even when None or Average come
    /// before it, and items needs at least one part per kept value.
    /// </summary>
    private static System.Collections.Generic.List<System.Tuple<GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction, string>> CreateSummaryValueFieldList(string[] items) {
        System.Collections.Generic.List<System.Tuple<GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction, string>> ret = new System.Collections.Generic.List<System.Tuple<GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction, string>>();
        int i = 0;
        foreach (GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction function in (GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction[])System.Enum.GetValues(typeof(GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction))) {
            if (function != GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.Average && function != GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction.None) {
                ret.Add(new System.Tuple<GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction, string>(function, items[i++]));
            }
        }
        return ret;
    }

    /// <summary>
    /// Replaces the name box text with a name built from the function's format string and the
    /// source field's name, so picking a function discards a typed custom name.
    /// </summary>
    private void LstSummaryValue_SelectedIndexChanged(object sender, System.EventArgs e) {
        GrapeCity.Spreadsheet.PivotTables.IPivotField dataField = _pivotTable.DataFields[_dataFieldPosition];
        GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction function = (GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction)lstSummaryValue.SelectedValue;
        txtCustomName.Text = string.Format(GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetFunctionName(function), _pivotTable.PivotFields[_dataFieldIndex].Name);
    }

    /// <summary>
    /// A new calculation can change which base lists are enabled and what they hold.
    /// </summary>
    private void CboShowValuesAs_SelectedIndexChanged(object sender, System.EventArgs e) {
        SetBaseFieldItem();
    }

    /// <summary>
    /// Rebuilds the item rows for the newly chosen field. isSetBaseField true keeps index 0, which
    /// maps to row 2, the field's first item, instead of the data field's stored base item.
    /// </summary>
    private void LstBaseField_SelectedIndexChanged(object sender, System.EventArgs e) {
        SetBaseFieldItemList(true, true, 0);
    }

    /// <summary>
    /// Chooses the base field and item to show for the current calculation and sets which lists are
    /// enabled. When CalculationUsesBaseField succeeds, the data field's own BaseField is selected;
    /// otherwise PivotTableHelper.GetBaseFieldItemIndexes derives both indexes from the active
    /// worksheet and the pivot table.
    /// </summary>
    private void SetBaseFieldItem(bool isReSelect = true) {
        GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation calculation = (GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation)cboShowValuesAs.SelectedValue;
        bool success = ShowValuesAsForm.CalculationUsesBaseField(_pivotTable, _dataFieldPosition, out bool isSetBaseField);
        GrapeCity.Spreadsheet.PivotTables.IPivotField dataField = _pivotTable.DataFields[_dataFieldPosition];
        int baseFieldIndex = success ? dataField.BaseField.Index : -1;
        // The stored base item is read only when CalculationUsesBaseField reports one is set;
        // otherwise 0, the first real item, is used.
        int baseItem = isSetBaseField ? dataField.BaseItem.Index : 0;
        if (success) {
            lstBaseField.SelectedIndex = baseFieldIndex;
        } else {
            GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetBaseFieldItemIndexes(
                _spread.ActiveSheet.AsWorksheet(),
                _pivotTable,
                out baseFieldIndex,
                out baseItem);
            lstBaseField.SelectedIndex = baseFieldIndex;
        }
        // These eight calculations enable the base-field list. Any other calculation disables both
        // lists, which makes BtnOk_Click pass null for both field and item.
        if (calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.DifferenceFrom ||
            calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOf ||
            calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentDifferenceFrom ||
            calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RunningTotal ||
            calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOfParent ||
            calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentRunningTotal ||
            calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankAscending ||
            calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.RankDescending) {
            // Captures whether the item list was enabled before this call.
            bool baseFieldDisabled = lstBaseItem.Enabled;
            lstBaseField.Enabled = true;
            // The item list is enabled only when the calculation's underlying enum value lies
            // between DifferenceFrom and PercentDifferenceFrom inclusive.
            lstBaseItem.Enabled = calculation >= GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.DifferenceFrom &&
                                  calculation <= GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentDifferenceFrom;
            // If the item list was enabled before, is still enabled and already has rows, those
            // rows are kept rather than rebuilt, and only the selection is set again.
            if (baseFieldDisabled && lstBaseItem.Enabled && lstBaseItem.Items.Count > 0)
                isReSelect = false;
        } else {
            lstBaseField.Enabled = false;
            lstBaseItem.Enabled = false;
        }
        // isSetBaseField false makes a rebuild reselect the data field's stored base item when it
        // has one.
        SetBaseFieldItemList(isReSelect, isSetBaseField: false, baseItem);
    }

    /// <summary>
    /// Keeps lstBaseItem as two fixed rows (previous, next) followed by the captions of the
    /// selected base field's items, then selects a row from index. index is an item index or one of
    /// the sentinel constants. With isReSelect true and isSetBaseField false, it is replaced by the
    /// data field's stored base item if there is one.
    /// </summary>
    private void SetBaseFieldItemList(bool isReSelect = true, bool isSetBaseField = false, int index = 0) {
        // A disabled item list is emptied, so a later enable starts fresh and re-adds the fixed
        // rows.
        if (lstBaseItem.Enabled == false) {
            lstBaseItem.Items.Clear();
            return;
        }
        GrapeCity.Spreadsheet.PivotTables.IPivotItems pivotItems = _pivotTable.PivotFields[lstBaseField.SelectedIndex].PivotItems;
        int count = pivotItems.Count;
        // A field without items leaves the list and its selection as they are.
        if (count == 0) {
            return;
        }
        int defaultItemLength = 2;
        // The fixed rows are added only to an empty list, so they stay at rows 0 and 1 across
        // rebuilds.
        if (lstBaseItem.Items.Count == 0) {
            lstBaseItem.Items.Add(_baseItemPrevious);
            lstBaseItem.Items.Add(_baseItemNext);
        }
        if (isReSelect) {
            if (lstBaseItem.Items.Count > defaultItemLength) {
                // Removing at defaultItemLength each time drops every item row while keeping the
                // two fixed rows.
                while (lstBaseItem.Items.Count > defaultItemLength) {
                    lstBaseItem.Items.RemoveAt(defaultItemLength);
                }
            }
            for (int i = 0; i < count; i++) {
                lstBaseItem.Items.Add(pivotItems[i].Caption);
            }
            if (isSetBaseField == false) {
                var dataField = _pivotTable.DataFields[_dataFieldPosition];
                var baseItem = dataField.BaseItem;
                if (baseItem != null)
                    index = baseItem.Index;
            }
        }
        // Maps the index to a row: PreviousItemIndex to 0, NextItemIndex to 1, and any item index
        // i to i + 2. For example, base item 3 selects row 5.
        switch (index) {
            case PreviousItemIndex:
                index = 0;
                break;
            case NextItemIndex:
                index = 1;
                break;
            default:
                index += defaultItemLength;
                break;
        }
        lstBaseItem.SelectedIndex = index;
    }

    /// <summary>
    /// Opens the format-cells dialog seeded with the data field's current number format. Only OK
    /// with a non-empty style updates _numberFormat, and nothing reaches the pivot table until OK
    /// on this form.
    /// </summary>
    private void BtnNumberFormat_Click(object sender, System.EventArgs e) {
        GrapeCity.Spreadsheet.StyleFormat styleFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;
        string numberFormat = _pivotTable.DataFields[_dataFieldPosition].NumberFormat;
        // A non-negative id means the format string matches a built-in format, which is used as
        // is; otherwise a custom NumberFormat is built from the string.
        int builtInNumberFormatId = GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInId(numberFormat);
        if (builtInNumberFormatId >= 0) {
            styleFormat.NumberFormat = GrapeCity.Spreadsheet.BuiltInNumberFormats.GetBuiltInNumberFormat(builtInNumberFormatId, null);
        } else {
            styleFormat.NumberFormat = new GrapeCity.Spreadsheet.NumberFormat(numberFormat);
        }
        var sheetView = _spread.ActiveSheet;

        // The worksheet and the active cell's value are passed along with the seeded style.
        var formatCellsForm = FarPoint.Win.Spread.FormatCells.NumberFormat(
            styleFormat,
            sheetView.Worksheet,
            sheetView.ActiveCell.Value);
        formatCellsForm.ShowNormalFont = false;
        formatCellsForm.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        var result = formatCellsForm.ShowDialog(_spread.TopLevelControl);
        if (result == System.Windows.Forms.DialogResult.OK) {
            GrapeCity.Spreadsheet.StyleFormat newStyleFormat = formatCellsForm.StyleFormat;
            if (!newStyleFormat.IsEmpty())
                _numberFormat = newStyleFormat.NumberFormat;
        }
    }

    /// <summary>
    /// Validates the inputs, turns the selections into nullable indexes, and runs one
    /// field-settings command through the spread's undo manager.
    /// </summary>
    private void BtnOk_Click(object sender, System.EventArgs e) {
        if (CheckValue()) {
            int? baseFieldIndex = null;
            int? baseItemIndex = null;
            // A disabled list contributes null: no base field when lstBaseField is disabled, and
            // no base item when lstBaseItem is disabled.
            if (lstBaseField.Enabled) {
                baseFieldIndex = lstBaseField.SelectedIndex;
                if (lstBaseItem.Enabled) {
                    switch (lstBaseItem.SelectedIndex) {
                        case 0:
                            baseItemIndex = PreviousItemIndex;
                            break;
                        case 1:
                            baseItemIndex = NextItemIndex;
                            break;
                        default:
                            // Inverse of SetBaseFieldItemList's mapping: row 0 gives
                            // PreviousItemIndex, row 1 gives NextItemIndex, and row 5 gives item
                            // 3.
                            baseItemIndex = lstBaseItem.SelectedIndex - 2; // the offset 2 of 'lstBaseItem.SelectedIndex' is for 'Previous' and 'Next'
                            break;
                    }
                }
            }
            GrapeCity.Spreadsheet.NumberFormat numberFormat = _numberFormat;
            GrapeCity.Spreadsheet.PivotTables.IPivotField field = _pivotTable.DataFields[_dataFieldPosition];
            GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation calculation = (GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation)cboShowValuesAs.SelectedValue;
            // This lookup uses lstBaseField.SelectedIndex even when the list is disabled, relying
            // on the row that LoadValues or SetBaseFieldItem selected.
            GrapeCity.Spreadsheet.PivotTables.IPivotItems pivotItems = _pivotTable.PivotFields[lstBaseField.SelectedIndex].PivotItems;
            // For these three calculations, a base field without items closes the dialog with OK
            // without building or running a command.
            if (pivotItems.Count == 0 &&
                (calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.DifferenceFrom ||
                 calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentOf ||
                 calculation == GrapeCity.Spreadsheet.PivotTables.PivotFieldCalculation.PercentDifferenceFrom)) {
                Close();
                DialogResult = System.Windows.Forms.DialogResult.OK;
                return;
            }

            GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction function = (GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction)lstSummaryValue.SelectedValue;
            // With no format picked in the format dialog, PivotTableHelper.GetUpdateNumberFormat
            // supplies one from the workbook, field, calculation and function.
            if (numberFormat.IsEmpty()) {
                numberFormat = GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetUpdateNumberFormat(_spread.Workbook, field, calculation, function);
            }
            var customName = txtCustomName.Text;
            GrapeCity.Spreadsheet.Commands.Command command = GrapeCity.Spreadsheet.Commands.PivotTables.PivotTableCommand.CreateFieldSettings(
                _pivotTable,
                field,
                customName,
                function,
                calculation,
                numberFormat,
                baseFieldIndex,
                baseItemIndex);
            // The command runs after the dialog result is set, against the pivot table captured at
            // construction.
            Close();
            DialogResult = System.Windows.Forms.DialogResult.OK;
            _spread.UndoManager.Execute(command);
        }
    }

    /// <summary>
    /// Runs three checks in order and returns true only if all pass: the pivot table must accept
    /// the chosen function, the name must be non-empty, and a changed name must not match an
    /// existing pivot field name.
    /// </summary>
    private bool CheckValue() {
        if (GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.CanChangeFieldFunction(_pivotTable, (GrapeCity.Spreadsheet.PivotTables.ConsolidationFunction)lstSummaryValue.SelectedValue) == false) {
            string infoText = new System.Resources.ResourceManager(typeof(PivotValueFieldSettingsForm)).GetString("InvalidConsolidateFuncMessage");
            System.Windows.Forms.MessageBox.Show(
                infoText,
                _spread.MessageBoxCaption,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Warning);
            // An unacceptable function closes the whole dialog, while a failed name check returns
            // focus to the name box and keeps the dialog open.
            Close();
            return false;
        }
        var fieldName = txtCustomName.Text;
        if (string.IsNullOrEmpty(fieldName)) {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PivotValueFieldSettingsForm));
            string errorMessage = resources.GetString("FieldNameEmptyErrorMessage.Text");
            System.Windows.Forms.MessageBox.Show(
                errorMessage,
                _spread.MessageBoxCaption,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Information);
            txtCustomName.Focus();
            return false;
        }
        GrapeCity.Spreadsheet.PivotTables.IPivotField dataField = _pivotTable.DataFields[_dataFieldPosition];
        // Keeping the current caption passes even though a field of that name exists; only a
        // changed name is looked up in PivotFields.
        if (dataField.Caption != fieldName && _pivotTable.PivotFields[fieldName] != null) {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PivotFieldSettingsForm));
            string infoText = resources.GetString("FieldNameExistErrorMessage");
            System.Windows.Forms.MessageBox.Show(
                infoText,
                _spread.MessageBoxCaption,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Warning);
            txtCustomName.Focus();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Disposes the components container when present, then the base form and its controls.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && (_components != null)) {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds and lays out the controls. ApplyLocalization later replaces their design-time texts,
    /// and the Load handler attached here starts the loading. Cancel works through CancelButton and
    /// DialogResult.Cancel, OK through AcceptButton and BtnOk_Click.
    /// </summary>
    private void InitializeComponent() {
        tblMain = new System.Windows.Forms.TableLayoutPanel();
        lblSourceNameValue = new System.Windows.Forms.Label();
        lblSourceName = new System.Windows.Forms.Label();
        lblCustomName = new System.Windows.Forms.Label();
        txtCustomName = new System.Windows.Forms.TextBox();
        tabControl = new System.Windows.Forms.TabControl();
        tabPageSummary = new System.Windows.Forms.TabPage();
        tblSummary = new System.Windows.Forms.TableLayoutPanel();
        lblSummaryValueFieldByDesc2 = new System.Windows.Forms.Label();
        lblSummaryValueFieldBy = new System.Windows.Forms.Label();
        lblSummaryValueFieldByDesc1 = new System.Windows.Forms.Label();
        lstSummaryValue = new System.Windows.Forms.ListBox();
        plnSummaryLine = new System.Windows.Forms.Panel();
        tabPageShowValuesAs = new System.Windows.Forms.TabPage();
        tblShowValue = new System.Windows.Forms.TableLayoutPanel();
        pnlShowValueLine = new System.Windows.Forms.Panel();
        lblShowValuesAs = new System.Windows.Forms.Label();
        tblShowValueBaseFiled = new System.Windows.Forms.TableLayoutPanel();
        lstBaseItem = new System.Windows.Forms.ListBox();
        lblBaseItem = new System.Windows.Forms.Label();
        lblBaseField = new System.Windows.Forms.Label();
        lstBaseField = new System.Windows.Forms.ListBox();
        cboShowValuesAs = new System.Windows.Forms.ComboBox();
        tblButtons = new System.Windows.Forms.TableLayoutPanel();
        btnNumberFormat = new System.Windows.Forms.Button();
        btnCancel = new System.Windows.Forms.Button();
        btnOk = new System.Windows.Forms.Button();
        tblMain.SuspendLayout();
        tabControl.SuspendLayout();
        tabPageSummary.SuspendLayout();
        tblSummary.SuspendLayout();
        tabPageShowValuesAs.SuspendLayout();
        tblShowValue.SuspendLayout();
        tblShowValueBaseFiled.SuspendLayout();
        tblButtons.SuspendLayout();
        SuspendLayout();
        //
        // tblMain
        //
        tblMain.ColumnCount = 2;
        tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tblMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblMain.Controls.Add(lblSourceNameValue, 1, 0);
        tblMain.Controls.Add(lblSourceName, 0, 0);
        tblMain.Controls.Add(lblCustomName, 0, 1);
        tblMain.Controls.Add(txtCustomName, 1, 1);
        tblMain.Controls.Add(tabControl, 0, 2);
        tblMain.Controls.Add(tblButtons, 1, 3);
        tblMain.Dock = System.Windows.Forms.DockStyle.Fill;
        tblMain.Location = new System.Drawing.Point(3, 3);
        tblMain.Name = "tblMain";
        tblMain.Padding = new System.Windows.Forms.Padding(3);
        tblMain.RowCount = 4;
        tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblMain.Size = new System.Drawing.Size(441, 475);
        tblMain.TabIndex = 1;
        //
        // lblSourceNameValue
        //
        lblSourceNameValue.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblSourceNameValue.AutoSize = true;
        lblSourceNameValue.Location = new System.Drawing.Point(88, 8);
        lblSourceNameValue.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
        lblSourceNameValue.Name = "lblSourceNameValue";
        lblSourceNameValue.Size = new System.Drawing.Size(70, 13);
        lblSourceNameValue.TabIndex = 2;
        lblSourceNameValue.Text = "Source name";
        lblSourceNameValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblSourceName
        //
        lblSourceName.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblSourceName.AutoSize = true;
        lblSourceName.Location = new System.Drawing.Point(6, 8);
        lblSourceName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
        lblSourceName.Name = "lblSourceName";
        lblSourceName.Size = new System.Drawing.Size(75, 13);
        lblSourceName.TabIndex = 0;
        lblSourceName.Text = "Source Name:";
        lblSourceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblCustomName
        //
        lblCustomName.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblCustomName.AutoSize = true;
        lblCustomName.Location = new System.Drawing.Point(6, 32);
        lblCustomName.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
        lblCustomName.Name = "lblCustomName";
        lblCustomName.Size = new System.Drawing.Size(76, 13);
        lblCustomName.TabIndex = 0;
        lblCustomName.Text = "&Custom Name:";
        lblCustomName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // txtCustomName
        //
        txtCustomName.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        txtCustomName.Location = new System.Drawing.Point(88, 29);
        txtCustomName.Name = "txtCustomName";
        txtCustomName.Size = new System.Drawing.Size(347, 20);
        txtCustomName.TabIndex = 1;
        //
        // tabControl
        //
        tblMain.SetColumnSpan(tabControl, 2);
        tabControl.Controls.Add(tabPageSummary);
        tabControl.Controls.Add(tabPageShowValuesAs);
        tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
        tabControl.Location = new System.Drawing.Point(6, 55);
        tabControl.Name = "tabControl";
        tabControl.SelectedIndex = 0;
        tabControl.Size = new System.Drawing.Size(429, 386);
        tabControl.TabIndex = 2;
        //
        // tabPageSummary
        //
        tabPageSummary.Controls.Add(tblSummary);
        tabPageSummary.Location = new System.Drawing.Point(4, 22);
        tabPageSummary.Name = "tabPageSummary";
        tabPageSummary.Padding = new System.Windows.Forms.Padding(3);
        tabPageSummary.Size = new System.Drawing.Size(421, 360);
        tabPageSummary.TabIndex = 0;
        tabPageSummary.Text = "Summarize Values By";
        tabPageSummary.UseVisualStyleBackColor = true;
        //
        // tblSummary
        //
        tblSummary.ColumnCount = 1;
        tblSummary.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblSummary.Controls.Add(lblSummaryValueFieldByDesc2, 0, 3);
        tblSummary.Controls.Add(lblSummaryValueFieldBy, 0, 0);
        tblSummary.Controls.Add(lblSummaryValueFieldByDesc1, 0, 2);
        tblSummary.Controls.Add(lstSummaryValue, 0, 4);
        tblSummary.Controls.Add(plnSummaryLine, 0, 1);
        tblSummary.Dock = System.Windows.Forms.DockStyle.Fill;
        tblSummary.Location = new System.Drawing.Point(3, 3);
        tblSummary.Margin = new System.Windows.Forms.Padding(0);
        tblSummary.Name = "tblSummary";
        tblSummary.RowCount = 5;
        tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblSummary.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
        tblSummary.Size = new System.Drawing.Size(415, 354);
        tblSummary.TabIndex = 0;
        //
        // lblSummaryValueFieldByDesc2
        //
        lblSummaryValueFieldByDesc2.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblSummaryValueFieldByDesc2.AutoSize = true;
        lblSummaryValueFieldByDesc2.Font = new System.Drawing.Font("Tahoma", 8.25F);
        lblSummaryValueFieldByDesc2.Location = new System.Drawing.Point(0, 48);
        lblSummaryValueFieldByDesc2.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        lblSummaryValueFieldByDesc2.Name = "lblSummaryValueFieldByDesc2";
        lblSummaryValueFieldByDesc2.Size = new System.Drawing.Size(134, 13);
        lblSummaryValueFieldByDesc2.TabIndex = 4;
        lblSummaryValueFieldByDesc2.Text = "data from the selected field";
        lblSummaryValueFieldByDesc2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblSummaryValueFieldBy
        //
        lblSummaryValueFieldBy.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblSummaryValueFieldBy.AutoSize = true;
        lblSummaryValueFieldBy.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        lblSummaryValueFieldBy.Location = new System.Drawing.Point(0, 3);
        lblSummaryValueFieldBy.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        lblSummaryValueFieldBy.Name = "lblSummaryValueFieldBy";
        lblSummaryValueFieldBy.Size = new System.Drawing.Size(147, 13);
        lblSummaryValueFieldBy.TabIndex = 0;
        lblSummaryValueFieldBy.Text = "&Summarize value field by";
        lblSummaryValueFieldBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblSummaryValueFieldByDesc1
        //
        lblSummaryValueFieldByDesc1.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblSummaryValueFieldByDesc1.AutoSize = true;
        lblSummaryValueFieldByDesc1.Font = new System.Drawing.Font("Tahoma", 8.25F);
        lblSummaryValueFieldByDesc1.Location = new System.Drawing.Point(0, 29);
        lblSummaryValueFieldByDesc1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        lblSummaryValueFieldByDesc1.Name = "lblSummaryValueFieldByDesc1";
        lblSummaryValueFieldByDesc1.Size = new System.Drawing.Size(313, 13);
        lblSummaryValueFieldByDesc1.TabIndex = 2;
        lblSummaryValueFieldByDesc1.Text = "Choose the type of calculation that you want to use to summarize";
        lblSummaryValueFieldByDesc1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lstSummaryValue
        //
        lstSummaryValue.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left;
        lstSummaryValue.FormattingEnabled = true;
        lstSummaryValue.Location = new System.Drawing.Point(3, 67);
        lstSummaryValue.Name = "lstSummaryValue";
        lstSummaryValue.ScrollAlwaysVisible = true;
        lstSummaryValue.Size = new System.Drawing.Size(220, 277);
        lstSummaryValue.TabIndex = 1;
        //
        // plnSummaryLine
        //
        plnSummaryLine.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        plnSummaryLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        plnSummaryLine.Location = new System.Drawing.Point(3, 19);
        plnSummaryLine.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
        plnSummaryLine.Name = "plnSummaryLine";
        plnSummaryLine.Size = new System.Drawing.Size(409, 1);
        plnSummaryLine.TabIndex = 3;
        //
        // tabPageShowValuesAs
        //
        tabPageShowValuesAs.Controls.Add(tblShowValue);
        tabPageShowValuesAs.Location = new System.Drawing.Point(4, 22);
        tabPageShowValuesAs.Name = "tabPageShowValuesAs";
        tabPageShowValuesAs.Size = new System.Drawing.Size(421, 360);
        tabPageShowValuesAs.TabIndex = 1;
        tabPageShowValuesAs.Text = "Show Values As";
        tabPageShowValuesAs.UseVisualStyleBackColor = true;
        //
        // tblShowValue
        //
        tblShowValue.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
        tblShowValue.ColumnCount = 1;
        tblShowValue.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblShowValue.Controls.Add(pnlShowValueLine, 0, 1);
        tblShowValue.Controls.Add(lblShowValuesAs, 0, 0);
        tblShowValue.Controls.Add(tblShowValueBaseFiled, 0, 3);
        tblShowValue.Controls.Add(cboShowValuesAs, 0, 2);
        tblShowValue.Location = new System.Drawing.Point(3, 3);
        tblShowValue.Margin = new System.Windows.Forms.Padding(0);
        tblShowValue.Name = "tblShowValue";
        tblShowValue.RowCount = 4;
        tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblShowValue.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblShowValue.Size = new System.Drawing.Size(415, 354);
        tblShowValue.TabIndex = 0;
        //
        // pnlShowValueLine
        //
        pnlShowValueLine.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        pnlShowValueLine.BackColor = System.Drawing.SystemColors.ScrollBar;
        pnlShowValueLine.Location = new System.Drawing.Point(3, 19);
        pnlShowValueLine.Margin = new System.Windows.Forms.Padding(3, 3, 3, 6);
        pnlShowValueLine.Name = "pnlShowValueLine";
        pnlShowValueLine.Size = new System.Drawing.Size(409, 1);
        pnlShowValueLine.TabIndex = 4;
        //
        // lblShowValuesAs
        //
        lblShowValuesAs.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblShowValuesAs.AutoSize = true;
        lblShowValuesAs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        lblShowValuesAs.Location = new System.Drawing.Point(0, 3);
        lblShowValuesAs.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        lblShowValuesAs.Name = "lblShowValuesAs";
        lblShowValuesAs.Size = new System.Drawing.Size(96, 13);
        lblShowValuesAs.TabIndex = 0;
        lblShowValuesAs.Text = "Show v&alues as";
        lblShowValuesAs.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // tblShowValueBaseFiled
        //
        tblShowValueBaseFiled.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
        tblShowValueBaseFiled.ColumnCount = 3;
        tblShowValueBaseFiled.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tblShowValueBaseFiled.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
        tblShowValueBaseFiled.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        tblShowValueBaseFiled.Controls.Add(lstBaseItem, 2, 1);
        tblShowValueBaseFiled.Controls.Add(lblBaseItem, 2, 0);
        tblShowValueBaseFiled.Controls.Add(lblBaseField, 0, 0);
        tblShowValueBaseFiled.Controls.Add(lstBaseField, 0, 1);
        tblShowValueBaseFiled.Location = new System.Drawing.Point(0, 53);
        tblShowValueBaseFiled.Margin = new System.Windows.Forms.Padding(0);
        tblShowValueBaseFiled.Name = "tblShowValueBaseFiled";
        tblShowValueBaseFiled.RowCount = 2;
        tblShowValueBaseFiled.RowStyles.Add(new System.Windows.Forms.RowStyle());
        tblShowValueBaseFiled.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblShowValueBaseFiled.Size = new System.Drawing.Size(415, 301);
        tblShowValueBaseFiled.TabIndex = 2;
        //
        // lstBaseItem
        //
        lstBaseItem.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
        lstBaseItem.FormattingEnabled = true;
        lstBaseItem.Location = new System.Drawing.Point(215, 22);
        lstBaseItem.Name = "lstBaseItem";
        lstBaseItem.ScrollAlwaysVisible = true;
        lstBaseItem.Size = new System.Drawing.Size(197, 264);
        lstBaseItem.TabIndex = 3;
        //
        // lblBaseItem
        //
        lblBaseItem.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblBaseItem.AutoSize = true;
        lblBaseItem.Location = new System.Drawing.Point(212, 3);
        lblBaseItem.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        lblBaseItem.Name = "lblBaseItem";
        lblBaseItem.Size = new System.Drawing.Size(56, 13);
        lblBaseItem.TabIndex = 2;
        lblBaseItem.Text = "Base &item:";
        lblBaseItem.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblBaseField
        //
        lblBaseField.Anchor = System.Windows.Forms.AnchorStyles.Left;
        lblBaseField.AutoSize = true;
        lblBaseField.Location = new System.Drawing.Point(0, 3);
        lblBaseField.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        lblBaseField.Name = "lblBaseField";
        lblBaseField.Size = new System.Drawing.Size(56, 13);
        lblBaseField.TabIndex = 0;
        lblBaseField.Text = "Base &field:";
        lblBaseField.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lstBaseField
        //
        lstBaseField.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
        lstBaseField.FormattingEnabled = true;
        lstBaseField.Location = new System.Drawing.Point(3, 22);
        lstBaseField.Name = "lstBaseField";
        lstBaseField.ScrollAlwaysVisible = true;
        lstBaseField.Size = new System.Drawing.Size(196, 264);
        lstBaseField.TabIndex = 1;
        //
        // cboShowValuesAs
        //
        cboShowValuesAs.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        cboShowValuesAs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        cboShowValuesAs.FormattingEnabled = true;
        cboShowValuesAs.Location = new System.Drawing.Point(3, 29);
        cboShowValuesAs.Name = "cboShowValuesAs";
        cboShowValuesAs.Size = new System.Drawing.Size(409, 21);
        cboShowValuesAs.TabIndex = 1;
        //
        // tblButtons
        //
        tblButtons.BackColor = System.Drawing.SystemColors.Control;
        tblButtons.ColumnCount = 3;
        tblMain.SetColumnSpan(tblButtons, 2);
        tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tblButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        tblButtons.Controls.Add(btnNumberFormat, 0, 0);
        tblButtons.Controls.Add(btnCancel, 2, 0);
        tblButtons.Controls.Add(btnOk, 1, 0);
        tblButtons.Dock = System.Windows.Forms.DockStyle.Fill;
        tblButtons.Location = new System.Drawing.Point(3, 444);
        tblButtons.Margin = new System.Windows.Forms.Padding(0);
        tblButtons.Name = "tblButtons";
        tblButtons.RowCount = 1;
        tblButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        tblButtons.Size = new System.Drawing.Size(435, 28);
        tblButtons.TabIndex = 3;
        //
        // btnNumberFormat
        //
        btnNumberFormat.Anchor = System.Windows.Forms.AnchorStyles.Left;
        btnNumberFormat.AutoSize = true;
        btnNumberFormat.Location = new System.Drawing.Point(3, 3);
        btnNumberFormat.MinimumSize = new System.Drawing.Size(90, 25);
        btnNumberFormat.Name = "btnNumberFormat";
        btnNumberFormat.Size = new System.Drawing.Size(90, 25);
        btnNumberFormat.TabIndex = 0;
        btnNumberFormat.Text = "&Number Format";
        btnNumberFormat.UseVisualStyleBackColor = true;
        //
        // btnCancel
        //
        btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
        btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        btnCancel.Location = new System.Drawing.Point(342, 3);
        btnCancel.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
        btnCancel.MinimumSize = new System.Drawing.Size(90, 25);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new System.Drawing.Size(90, 25);
        btnCancel.TabIndex = 2;
        btnCancel.Text = "Cancel";
        btnCancel.UseVisualStyleBackColor = true;
        //
        // btnOk
        //
        btnOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
        btnOk.Location = new System.Drawing.Point(242, 3);
        btnOk.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
        btnOk.MinimumSize = new System.Drawing.Size(90, 25);
        btnOk.Name = "btnOk";
        btnOk.Size = new System.Drawing.Size(90, 25);
        btnOk.TabIndex = 1;
        btnOk.Text = "OK";
        btnOk.UseVisualStyleBackColor = true;
        //
        // PivotValueFieldSettingsForm
        //
        AcceptButton = btnOk;
        CancelButton = btnCancel;
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        ClientSize = new System.Drawing.Size(447, 481);
        Controls.Add(tblMain);
        MinimumSize = new System.Drawing.Size(365, 365);
        Name = "PivotValueFieldSettingsForm";
        Padding = new System.Windows.Forms.Padding(3);
        ShowIcon = false;
        Text = "Value Field Settings";
        Load += PivotValueFieldSettingsForm_Load;
        tblMain.ResumeLayout(false);
        tblMain.PerformLayout();
        tabControl.ResumeLayout(false);
        tabPageSummary.ResumeLayout(false);
        tblSummary.ResumeLayout(false);
        tblSummary.PerformLayout();
        tabPageShowValuesAs.ResumeLayout(false);
        tblShowValue.ResumeLayout(false);
        tblShowValue.PerformLayout();
        tblShowValueBaseFiled.ResumeLayout(false);
        tblShowValueBaseFiled.PerformLayout();
        tblButtons.ResumeLayout(false);
        ResumeLayout(false);
    }
}
