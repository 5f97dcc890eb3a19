/*
 * The dialog takes the selection of the active sheet, builds its three tab pages in code, finds
 * the active cell's built-in validation and loads it (or the defaults) into the controls. The
 * kinds, operators and error styles sit in arrays whose order matches their combo box items, so a
 * selected index maps straight to an enum value and back. UpdateEnabled runs again on each change
 * of kind, operator or message switch. OK checks the required values, then passes every setting to
 * the sheet's AddValidation for all selected ranges in one call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// The Excel-style data validation dialog of the grid (RalraNo.ShowDataValidationForm): what the
/// selected cells allow (any value, whole numbers, decimals, a list, dates, times, text lengths or
/// a custom formula) with its comparison and values, the input message shown when such a cell is
/// selected, and the error alert shown for a wrong entry. It opens with the validation of the active
/// cell; OK applies the settings to every selected range (settings all at their defaults take the
/// validation off the cells), Clear All resets the settings.
/// </summary>
internal class DataValidationForm : Form
{
    /// <summary>
    /// Parallel to AllowedTypeTexts: entry i is item i of allowBox, so a new kind needs an entry at
    /// the same position in both arrays, or LoadSettings and SelectedType would pick the wrong
    /// item.
    /// </summary>
    private static readonly DataValidationType[] AllowedTypes =
    {
        DataValidationType.AnyValue, DataValidationType.WholeNumber, DataValidationType.Decimal, DataValidationType.List,
        DataValidationType.Date, DataValidationType.Time, DataValidationType.TextLength, DataValidationType.Custom,
    };

    private static readonly string[] AllowedTypeTexts =
    {
        "Any value", "Whole number", "Decimal", "List", "Date", "Time", "Text length", "Custom",
    };

    /// <summary>
    /// Parallel to OperatorTexts in the same way; Between is at index 0, which is the fallback when
    /// an index is missing and the operator sent for kinds that do not compare.
    /// </summary>
    private static readonly DataValidationOperator[] Operators =
    {
        DataValidationOperator.Between, DataValidationOperator.NotBetween, DataValidationOperator.EqualTo,
        DataValidationOperator.NotEqualTo, DataValidationOperator.GreaterThan, DataValidationOperator.LessThan,
        DataValidationOperator.GreaterThanOrEqualTo, DataValidationOperator.LessThanOrEqualTo,
    };

    private static readonly string[] OperatorTexts =
    {
        "between", "not between", "equal to", "not equal to", "greater than", "less than",
        "greater than or equal to", "less than or equal to",
    };

    /// <summary>
    /// Same order as the three items BuildLayout adds to errorStyleBox.
    /// </summary>
    private static readonly DataValidationErrorStyle[] ErrorStyles =
    {
        DataValidationErrorStyle.Stop, DataValidationErrorStyle.Warning, DataValidationErrorStyle.Information,
    };

    private readonly RalraNo spread;
    private readonly SheetView sheet;
    private readonly CellRange[] selections;

    private readonly ComboBox allowBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly ComboBox operatorBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly Label formula1Label = new Label { AutoSize = true };
    private readonly TextBox formula1Box = new TextBox();
    private readonly Label formula2Label = new Label { AutoSize = true };
    private readonly TextBox formula2Box = new TextBox();
    private readonly CheckBox ignoreBlankBox = new CheckBox { Text = "Ignore blank", AutoSize = true };
    private readonly CheckBox inCellDropdownBox = new CheckBox { Text = "In-cell dropdown", AutoSize = true };
    private readonly CheckBox showInputBox = new CheckBox { Text = "Show input message when cell is selected", AutoSize = true };
    private readonly TextBox inputTitleBox = new TextBox();
    private readonly TextBox inputMessageBox = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical };
    private readonly CheckBox showErrorBox = new CheckBox { Text = "Show error alert after invalid data is entered", AutoSize = true };
    private readonly ComboBox errorStyleBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    private readonly TextBox errorTitleBox = new TextBox();
    private readonly TextBox errorMessageBox = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical };

    /// <summary>
    /// Opens for the selection of the spread's active sheet. When some selected cells lack the
    /// active cell's validation, the user is asked whether to extend it to them (autoYes answers
    /// yes without asking); no starts from empty settings.
    /// </summary>
    public DataValidationForm(RalraNo spread, bool autoYes)
    {
        this.spread = spread;
        this.sheet = spread.ActiveSheet;
        CellRange[] selected = this.sheet.GetSelections();
        // With no selection, a 1x1 range at the active cell is used, so selections always holds at
        // least one range for CoversSelection and AddValidation.
        if (selected == null || selected.Length == 0)
            selected = new CellRange[] { new CellRange(this.sheet.ActiveRowIndex, this.sheet.ActiveColumnIndex, 1, 1) };
        this.selections = selected;

        BuildLayout();

        BuiltInDataValidation current = FindActiveValidation();
        // A null validation skips the question, so the dialog opens with the defaults.
        if (current != null && !CoversSelection(current))
        {
            bool extend = autoYes || MessageBox.Show(
                "The selection contains some cells without these data validation settings. Do you want to extend data validation to these cells?",
                spread.MessageBoxCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
            // Answering no drops the found validation, and the dialog opens with the defaults
            // instead of the active cell's settings.
            if (!extend)
                current = null;
        }
        LoadSettings(current);
    }

    private BuiltInDataValidation FindActiveValidation()
    {
        // ValidationsInternal may be null, which yields a null list. When several built-in
        // validations cover the active cell, the last one in the list is used; the cast gives null
        // if it is not a BuiltInDataValidation.
        List<DataValidation> found = this.sheet.ValidationsInternal?.Find(this.sheet.ActiveRowIndex, this.sheet.ActiveColumnIndex, 1, 1, DataValidationEnum.Built_In);
        return found == null || found.Count == 0 ? null : found[found.Count - 1] as BuiltInDataValidation;
    }

    /// <summary>Whether every selected cell lies in the ranges of the validation.</summary>
    private bool CoversSelection(DataValidation validation)
    {
        Reference[] ranges = validation.GetRangeRefs();
        foreach (CellRange selection in this.selections)
        {
            // The check goes cell by cell against every range. For example, a selection of rows 2
            // to 4 in column 1 against one range covering rows 2 and 3 fails at cell (4, 1).
            for (int r = selection.Row; r < selection.Row + selection.RowCount; r++)
            {
                for (int c = selection.Column; c < selection.Column + selection.ColumnCount; c++)
                {
                    bool inside = false;
                    foreach (Reference range in ranges)
                    {
                        if (range.Contains(r, c))
                        {
                            inside = true;
                            break;
                        }
                    }
                    // The first uncovered cell ends the check.
                    if (!inside)
                        return false;
                }
            }
        }
        return true;
    }

    private void BuildLayout()
    {
        Text = "Data Validation";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        // The layout below uses fixed pixel positions in this client area. The tab control spans y
        // 8 to 278, and the buttons sit under it at y 290.
        ClientSize = new Size(420, 330);

        var tabs = new TabControl { Location = new Point(8, 8), Size = new Size(404, 270) };
        var settings = new TabPage("Settings");
        var input = new TabPage("Input Message");
        var error = new TabPage("Error Alert");
        tabs.TabPages.AddRange(new[] { settings, input, error });

        allowBox.Items.AddRange(AllowedTypeTexts);
        operatorBox.Items.AddRange(OperatorTexts);
        errorStyleBox.Items.AddRange(new object[] { "Stop", "Warning", "Information" });

        // AddRow puts the box 18 pixels under its caption, so each row's top value leaves room for
        // the previous row, for example 12 then 70 on the Settings page.
        AddRow(settings, "Allow:", allowBox, 12);
        settings.Controls.Add(ignoreBlankBox);
        // Places the check box beside the Allow box, which AddRow puts at y 30.
        ignoreBlankBox.Location = new Point(210, 36);
        AddRow(settings, "Data:", operatorBox, 70);
        formula1Label.Location = new Point(12, 110);
        formula1Box.SetBounds(12, 128, 370, 22);
        formula2Label.Location = new Point(12, 158);
        formula2Box.SetBounds(12, 176, 370, 22);
        inCellDropdownBox.Location = new Point(12, 208);
        settings.Controls.AddRange(new Control[] { formula1Label, formula1Box, formula2Label, formula2Box, inCellDropdownBox });

        showInputBox.Location = new Point(12, 12);
        input.Controls.Add(showInputBox);
        AddRow(input, "Title:", inputTitleBox, 44);
        input.Controls.Add(new Label { Text = "Input message:", AutoSize = true, Location = new Point(12, 100) });
        inputMessageBox.SetBounds(12, 118, 370, 110);
        input.Controls.Add(inputMessageBox);

        showErrorBox.Location = new Point(12, 12);
        error.Controls.Add(showErrorBox);
        AddRow(error, "Style:", errorStyleBox, 44);
        AddRow(error, "Title:", errorTitleBox, 100);
        error.Controls.Add(new Label { Text = "Error message:", AutoSize = true, Location = new Point(12, 156) });
        errorMessageBox.SetBounds(12, 174, 370, 60);
        error.Controls.Add(errorMessageBox);

        var clearAll = new Button { Text = "Clear All", Location = new Point(8, 290), Size = new Size(90, 26) };
        var ok = new Button { Text = "OK", Location = new Point(236, 290), Size = new Size(84, 26) };
        // DialogResult Cancel together with CancelButton lets Escape close the dialog without
        // applying anything.
        var cancel = new Button { Text = "Cancel", Location = new Point(328, 290), Size = new Size(84, 26), DialogResult = DialogResult.Cancel };
        // Clear All only reloads the defaults into the controls; nothing reaches the sheet until
        // OK.
        clearAll.Click += (s, e) => LoadSettings(null);
        ok.Click += OnOk;
        cancel.Click += (s, e) => Close();
        AcceptButton = ok;
        CancelButton = cancel;
        Controls.AddRange(new Control[] { tabs, clearAll, ok, cancel });

        // BuildLayout runs before LoadSettings, so these handlers already fire while LoadSettings
        // sets the boxes. The explicit UpdateEnabled call at the end of LoadSettings covers the
        // case where no value changed.
        allowBox.SelectedIndexChanged += (s, e) => UpdateEnabled();
        operatorBox.SelectedIndexChanged += (s, e) => UpdateEnabled();
        showInputBox.CheckedChanged += (s, e) => UpdateEnabled();
        showErrorBox.CheckedChanged += (s, e) => UpdateEnabled();
    }

    private static void AddRow(Control page, string caption, Control box, int top)
    {
        page.Controls.Add(new Label { Text = caption, AutoSize = true, Location = new Point(12, top) });
        box.SetBounds(12, top + 18, 180, 22);
        page.Controls.Add(box);
    }

    /// <summary>Shows a validation's settings, or the defaults (any value, messages on) for null.</summary>
    private void LoadSettings(BuiltInDataValidation validation)
    {
        // Array.IndexOf returns -1 for a kind that is not in the array, and Math.Max turns that
        // into index 0, so such a validation shows as Any value. A null validation also maps to
        // Any value.
        allowBox.SelectedIndex = Math.Max(0, Array.IndexOf(AllowedTypes, validation?.Type ?? DataValidationType.AnyValue));
        operatorBox.SelectedIndex = Math.Max(0, Array.IndexOf(Operators, validation?.Operator ?? DataValidationOperator.Between));
        formula1Box.Text = validation?.Formula1 ?? string.Empty;
        formula2Box.Text = validation?.Formula2 ?? string.Empty;
        // With no validation, all four check boxes start checked.
        ignoreBlankBox.Checked = validation?.IgnoreBlank ?? true;
        inCellDropdownBox.Checked = validation?.InCellDropdown ?? true;
        showInputBox.Checked = validation?.ShowInput ?? true;
        inputTitleBox.Text = validation?.InputTitle ?? string.Empty;
        inputMessageBox.Text = validation?.InputMessage ?? string.Empty;
        showErrorBox.Checked = validation?.ShowError ?? true;
        errorStyleBox.SelectedIndex = Math.Max(0, Array.IndexOf(ErrorStyles, validation?.AlertStyle ?? DataValidationErrorStyle.Stop));
        errorTitleBox.Text = validation?.ErrorTitle ?? string.Empty;
        errorMessageBox.Text = validation?.ErrorMessage ?? string.Empty;
        UpdateEnabled();
    }

    /// <summary>
    /// Math.Max reads index 0 when the box has no selection (SelectedIndex -1).
    /// </summary>
    private DataValidationType SelectedType => AllowedTypes[Math.Max(0, allowBox.SelectedIndex)];

    private DataValidationOperator SelectedOperator => Operators[Math.Max(0, operatorBox.SelectedIndex)];

    /// <summary>
    /// Shows only what the chosen kind uses: a list takes its source, a custom rule its formula,
    /// the comparisons one value or (between, not between) a minimum and a maximum.
    /// </summary>
    private void UpdateEnabled()
    {
        DataValidationType type = SelectedType;
        // Only whole number, decimal, date, time and text length compare against values; Any
        // value, List and Custom leave the operator box disabled.
        bool compares = type != DataValidationType.AnyValue && type != DataValidationType.List && type != DataValidationType.Custom;
        bool twoValues = compares && (SelectedOperator == DataValidationOperator.Between || SelectedOperator == DataValidationOperator.NotBetween);
        operatorBox.Enabled = compares;
        formula1Label.Visible = formula1Box.Visible = type != DataValidationType.AnyValue;
        formula2Label.Visible = formula2Box.Visible = twoValues;
        // For example, Whole number with between is labelled "Minimum:", and with greater than it
        // is labelled "Value:".
        formula1Label.Text = type == DataValidationType.List ? "Source:" : type == DataValidationType.Custom ? "Formula:" : twoValues ? "Minimum:" : "Value:";
        // This label never changes; formula2's visibility decides whether it shows.
        formula2Label.Text = "Maximum:";
        ignoreBlankBox.Enabled = type != DataValidationType.AnyValue;
        inCellDropdownBox.Visible = type == DataValidationType.List;
        inputTitleBox.Enabled = inputMessageBox.Enabled = showInputBox.Checked;
        errorStyleBox.Enabled = errorTitleBox.Enabled = errorMessageBox.Enabled = showErrorBox.Checked;
    }

    /// <summary>
    /// Applies the settings to the selected ranges (a list, custom or compared value needs its first
    /// value, a between comparison both). The dialog stays open when a value is missing.
    /// </summary>
    private void OnOk(object sender, EventArgs e)
    {
        DataValidationType type = SelectedType;
        bool compares = type != DataValidationType.AnyValue && type != DataValidationType.List && type != DataValidationType.Custom;
        bool twoValues = compares && (SelectedOperator == DataValidationOperator.Between || SelectedOperator == DataValidationOperator.NotBetween);
        // Trimming makes a value of only spaces count as missing. Any value sends no first value
        // at all.
        string formula1 = type == DataValidationType.AnyValue ? null : formula1Box.Text.Trim();
        // The second value is sent only for between and not between, even if the hidden box still
        // holds text from an earlier choice.
        string formula2 = twoValues ? formula2Box.Text.Trim() : null;
        // For example, Decimal with between, a first value of "1" and an empty second value shows
        // the message and focuses formula2Box.
        if ((type != DataValidationType.AnyValue && string.IsNullOrEmpty(formula1)) || (twoValues && string.IsNullOrEmpty(formula2)))
        {
            // Focus goes to the first box if it is empty, otherwise to the second.
            MessageBox.Show(this, "You must enter a value.", spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            (string.IsNullOrEmpty(formula1) ? formula1Box : formula2Box).Focus();
            return;
        }

        // Kinds that do not compare send Between, and the error style index is guarded like the
        // kind's index. Message texts are not trimmed; empty ones are sent as null through
        // NullIfEmpty.
        this.sheet.AddValidation(this.selections, type, compares ? SelectedOperator : DataValidationOperator.Between,
            ErrorStyles[Math.Max(0, errorStyleBox.SelectedIndex)], formula1, formula2,
            ignoreBlankBox.Checked, inCellDropdownBox.Checked, showInputBox.Checked,
            NullIfEmpty(inputTitleBox.Text), NullIfEmpty(inputMessageBox.Text), showErrorBox.Checked,
            NullIfEmpty(errorTitleBox.Text), NullIfEmpty(errorMessageBox.Text));
        // Setting OK lets the caller of ShowDialog tell an applied dialog from a cancelled one.
        DialogResult = DialogResult.OK;
        Close();
    }

    private static string NullIfEmpty(string text)
    {
        return string.IsNullOrEmpty(text) ? null : text;
    }
}
