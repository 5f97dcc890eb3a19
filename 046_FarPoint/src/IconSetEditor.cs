/*
 * Edits an icon set conditional formatting rule inside the edit form. Choosing an icon style, or
 * loading a rule, rebuilds a grid of rows through SetRows, which fills four parallel control
 * arrays indexed by row. The icon picker array has one entry per row; the operator, value and type
 * arrays are one shorter, because the last row has no threshold. SaveRule reads the rows back into
 * the rule's set in reverse order. Code that sets the style picker or the reverse box detaches
 * their change handlers first, so setting them from code does not rebuild the rows or swap the
 * icons again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using Workbook = GrapeCity.Spreadsheet.Workbook;

/// <summary>
/// Panel of the icon set rule in the edit form: the icon style, "reverse icon order" and "show
/// icon only", and one row per icon of the set, from the highest threshold down: the icon, the
/// comparison (&gt;= or &gt;), the value and its type. The last row holds the icon used below every
/// threshold, so it has no value.
/// </summary>
internal class IconSetEditor : AllCellsRuleEditor
{
    private static string iconStyleText = SpreadResources.ResourceStrings2.GetString("CFAllCellsIconSetsEditEditor.IconStyle");
    private static string reverseText = SpreadResources.ResourceStrings2.GetString("CFAllCellsIconSetsEditEditor.ReverseIconOrder");
    private static string showIconOnlyText = SpreadResources.ResourceStrings2.GetString("CFAllCellsIconSetsEditEditor.ShowIconOnly");
    private static string whenValueText = SpreadResources.ResourceStrings2.GetString("CFAllCellsIconSetsEditEditor.WhenValueIs");
    private static string whenLessText = SpreadResources.ResourceStrings2.GetString("CFAllCellsIconSetsEditEditor.WhenLessThan");

    /// <summary>
    /// The types the type combo offers; an entry whose type is not in this list is shown as
    /// Percent.
    /// </summary>
    private static readonly ConditionalFormattingValueType[] valueTypes =
    {
        ConditionalFormattingValueType.Number,
        ConditionalFormattingValueType.Percent,
        ConditionalFormattingValueType.Formula,
        ConditionalFormattingValueType.Percentile
    };

    internal IconSetPickerItem iconStylePicker;
    private Label iconStyleLabel;
    private CheckBox reverseCheckBox;
    private CheckBox showIconOnlyCheckBox;
    private TableLayoutPanel iconLayout;
    /// <summary>
    /// These start empty so the Focus methods and OnReverseChanged do nothing before any rows
    /// exist; SetRows replaces all four together.
    /// </summary>
    private IconPickerItem[] iconPickers = new IconPickerItem[0];
    private ComboBox[] operatorCombos = new ComboBox[0];
    private ModelessTextBox[] valueBoxes = new ModelessTextBox[0];
    private ComboBox[] typeCombos = new ComboBox[0];

    public IconSetEditor(ConditionalFormatEditForm editForm)
        : this(editForm, null)
    {
    }

    /// <summary>
    /// With no rule, the panel starts on the ThreeColoredArrows style with its default thresholds.
    /// </summary>
    public IconSetEditor(ConditionalFormatEditForm editForm, IconSetConditionalFormattingRule rule)
        : base(editForm)
    {
        this.InitializeComponent();
        this.FormatStyleCombo.SelectedItem = AllCellsRuleEditor.IconSetText;
        if (rule != null)
        {
            this.LoadRule(rule);
        }
        else
        {
            this.SetIconStyle(ConditionalFormattingIconSetStyle.ThreeColoredArrows);
        }
    }

    /// <summary>
    /// Each new icon picker gets this workbook; it is null while the form or its active inner text
    /// box is missing.
    /// </summary>
    private Workbook Workbook
    {
        get { return this.EditForm != null && this.EditForm.ActiveInnerTextBox != null ? (Workbook)this.EditForm.ActiveInnerTextBox.AsWorkbook() : null; }
    }

    /// <summary>
    /// Shows the icons and default thresholds of a predefined icon set style (percents spread
    /// evenly over the icons).
    /// </summary>
    internal void SetIconStyle(ConditionalFormattingIconSetStyle style)
    {
        this.SetRows(new ConditionalFormattingIconRuleSet(style));
        // Setting the picker with its handler attached would call SetIconStyle again and rebuild
        // the rows a second time.
        this.iconStylePicker.ValueChanged -= this.OnIconStyleChanged;
        this.iconStylePicker.IconSetStyle = style;
        this.iconStylePicker.ValueChanged += this.OnIconStyleChanged;
    }

    internal void FocusFirstValueBox()
    {
        if (this.valueBoxes.Length > 0)
            this.valueBoxes[0].Focus();
    }

    internal void FocusFirstTypeBox()
    {
        if (this.typeCombos.Length > 0)
            this.typeCombos[0].Focus();
    }

    internal void FocusFirstIconPicker()
    {
        if (this.iconPickers.Length > 0)
            this.iconPickers[0].Focus();
    }

    private void OnIconStyleChanged(object sender, EventArgs e)
    {
        // Custom has no predefined set, so choosing it leaves the current rows as they are.
        if (this.iconStylePicker.IconSetStyle != ConditionalFormattingIconSetStyle.Custom)
            this.SetIconStyle(this.iconStylePicker.IconSetStyle);
    }

    /// <summary>Reversing swaps the icons of the rows; thresholds stay where they are.</summary>
    private void OnReverseChanged(object sender, EventArgs e)
    {
        // Mirrors the icons around the middle: with 4 rows, rows 0 and 3 swap, then rows 1 and 2;
        // with 5 rows, row 2 stays put.
        int n = this.iconPickers.Length;
        for (int i = 0; i < n / 2; i++)
        {
            ConditionalFormattingIconSetIndex icon = this.iconPickers[i].Picker.SelectedIcon;
            this.iconPickers[i].Picker.SelectedIcon = this.iconPickers[n - 1 - i].Picker.SelectedIcon;
            this.iconPickers[n - 1 - i].Picker.SelectedIcon = icon;
        }
    }

    private void OnValueBoxEnter(object sender, EventArgs e)
    {
        this.EditForm.OnTextBoxEnter((ModelessTextBox)sender);
    }

    private void OnValueBoxLeave(object sender, EventArgs e)
    {
        this.EditForm.OnTextBoxSelectionDone((ModelessTextBox)sender);
    }

    /// <summary>
    /// One row per entry of the set, the highest entry first; row r shows entry count - 1 - r.
    /// </summary>
    private void SetRows(ConditionalFormattingIconRuleSet set)
    {
        int count = set.Count;
        this.SuspendLayout();
        this.iconLayout.SuspendLayout();
        // Old rows and styles are cleared before RowCount is set, so the grid holds only the rows
        // of the new set.
        this.iconLayout.Controls.Clear();
        this.iconLayout.RowStyles.Clear();
        this.iconLayout.RowCount = count;
        this.iconPickers = new IconPickerItem[count];
        // The last row holds the icon used below every threshold, so it has no operator, value box
        // or type combo.
        this.operatorCombos = new ComboBox[count - 1];
        this.valueBoxes = new ModelessTextBox[count - 1];
        this.typeCombos = new ComboBox[count - 1];
        for (int r = 0; r < count; r++)
        {
            // For a set of 3 entries, row 0 shows set[2] and row 2 shows set[0], the lowest entry.
            ConditionalFormattingIconValue entry = set[count - 1 - r];
            this.iconLayout.RowStyles.Add(new RowStyle());
            IconPickerItem picker = new IconPickerItem(this.Workbook);
            // A custom set has no predefined icon list, so its pickers offer the
            // three-colored-arrows icons while still selecting each entry's own icon.
            picker.Picker.SetIcons(ConditionalFormattingIconSetIndex.GetPredefinedIconSet(set.IconSetStyle == ConditionalFormattingIconSetStyle.Custom ? ConditionalFormattingIconSetStyle.ThreeColoredArrows : set.IconSetStyle));
            picker.Picker.SelectedIcon = entry.IconSetIndex;
            picker.Size = new Size(60, 21);
            this.iconPickers[r] = picker;
            this.iconLayout.Controls.Add(picker, 0, r);
            Label label = new Label();
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            label.Text = r < count - 1 ? whenValueText : whenLessText;
            this.iconLayout.Controls.Add(label, 1, r);
            // The lowest row stops after its "when less than" label.
            if (r == count - 1)
                break;
            ComboBox op = new ComboBox();
            op.DropDownStyle = ComboBoxStyle.DropDownList;
            op.Items.AddRange(new object[] { ">=", ">" });
            // Item 0 is ">=" and item 1 is ">"; SaveRule maps them back with the same indexes.
            op.SelectedIndex = entry.IsGreaterOrEquals ? 0 : 1;
            op.Width = 45;
            this.operatorCombos[r] = op;
            this.iconLayout.Controls.Add(op, 2, r);
            ModelessTextBox box = new ModelessTextBox();
            // Names are txtFirstValue, then txtValue1, txtValue2 and so on, written with
            // invariant-culture digits.
            box.Name = r == 0 ? "txtFirstValue" : "txtValue" + r.ToString(System.Globalization.CultureInfo.InvariantCulture);
            box.Size = new Size(100, 21);
            box.Text = FormatValueText(entry);
            box.Enter += this.OnValueBoxEnter;
            box.Leave += this.OnValueBoxLeave;
            this.valueBoxes[r] = box;
            this.iconLayout.Controls.Add(box, 3, r);
            ComboBox type = new ComboBox();
            type.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (ConditionalFormattingValueType t in valueTypes)
                type.Items.Add(t);
            // A value type missing from valueTypes would not match any combo item, so Percent is
            // selected instead.
            type.SelectedItem = Array.IndexOf(valueTypes, entry.Type) >= 0 ? (object)entry.Type : ConditionalFormattingValueType.Percent;
            type.Width = 90;
            this.typeCombos[r] = type;
            this.iconLayout.Controls.Add(type, 4, r);
        }
        this.iconLayout.ResumeLayout(false);
        this.iconLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Gives an empty string for a missing value. Numbers and non-formula types appear as plain
    /// text. Formula text gets a leading "=" when it lacks one, so "A1*2" shows as "=A1*2".
    /// </summary>
    private static string FormatValueText(ConditionalFormattingValue value)
    {
        if (value == null || value.Value == null)
            return string.Empty;
        if (CalcConvert.IsNumber(value.Value) || value.Type != ConditionalFormattingValueType.Formula)
            return value.Value.ToString();
        string text = value.Value.ToString();
        return text.StartsWith("=") ? text : "=" + text;
    }

    public override void LoadRule(IConditionalFormattingRule rule)
    {
        base.LoadRule(rule);
        IconSetConditionalFormattingRule iconRule = rule as IconSetConditionalFormattingRule;
        if (iconRule == null)
            return;
        // With the handler attached, setting the style would rebuild the rows with default
        // thresholds; SetRows then loads the rule's own entries.
        this.iconStylePicker.ValueChanged -= this.OnIconStyleChanged;
        this.iconStylePicker.IconSetStyle = iconRule.IconRuleSet.IconSetStyle;
        this.iconStylePicker.ValueChanged += this.OnIconStyleChanged;
        this.SetRows(iconRule.IconRuleSet);
        // The rule's icons already sit in their reversed places, so firing OnReverseChanged here
        // would swap them back.
        this.reverseCheckBox.CheckedChanged -= this.OnReverseChanged;
        this.reverseCheckBox.Checked = iconRule.Reversed;
        this.reverseCheckBox.CheckedChanged += this.OnReverseChanged;
        this.showIconOnlyCheckBox.Checked = iconRule.ShowConditionalFormatOnly;
    }

    /// <summary>
    /// Writes the rows into the rule's set, lowest entry first; the lowest entry keeps its own
    /// threshold, the others take the typed value and type.
    /// </summary>
    public override void SaveRule(IConditionalFormattingRule rule)
    {
        base.SaveRule(rule);
        IconSetConditionalFormattingRule iconRule = rule as IconSetConditionalFormattingRule;
        if (iconRule == null)
            return;
        ConditionalFormattingIconRuleSet set = iconRule.IconRuleSet;
        // Taking the smaller count keeps the loop inside both the set and the rows when their
        // sizes differ.
        int count = Math.Min(set.Count, this.iconPickers.Length);
        for (int r = 0; r < count; r++)
        {
            // Uses the same row-to-entry mapping as SetRows: row r writes entry count - 1 - r.
            int index = count - 1 - r;
            ConditionalFormattingIconValue entry = set[index];
            // A picker with no selected icon keeps the icon the entry already has.
            ConditionalFormattingIconSetIndex icon = this.iconPickers[r].Picker.SelectedIcon ?? entry.IconSetIndex;
            // The lowest entry keeps its value, type and operator; only its icon can change.
            if (r == count - 1)
            {
                set.SetItem(index, new ConditionalFormattingIconValue(entry.Value, entry.Type, entry.IsGreaterOrEquals, icon));
                continue;
            }
            ConditionalFormattingValueType type = (ConditionalFormattingValueType)this.typeCombos[r].SelectedItem;
            // The edit form updates the box's formula reference before the box's text is read.
            this.EditForm.UpdateFormulaReference(this.valueBoxes[r]);
            string text = this.valueBoxes[r].Text;
            // Text that starts with "=" is resolved as a formula whatever the combo shows, but the
            // entry still stores the type chosen in the combo.
            object value = ConditionalFormattingUtils.ResolveValueForRule(this.EditForm.ActiveInnerTextBox, this.EditForm.StartSheet2, rule, text, text.StartsWith("=") ? ConditionalFormattingValueType.Formula : type);
            // When resolving gives nothing for non-formula text, the text is parsed as a number or
            // kept as a string.
            if (value == null && !text.StartsWith("="))
                value = ConditionalFormattingUtils.ParseNumberOrString(text);
            // The first operator item (">=") makes the entry greater-or-equals.
            set.SetItem(index, new ConditionalFormattingIconValue(value, type, this.operatorCombos[r].SelectedIndex == 0, icon));
        }
        iconRule.ShowConditionalFormatOnly = this.showIconOnlyCheckBox.Checked;
    }

    public override IConditionalFormattingRule GetRule()
    {
        // A new rule of the picked style, which SaveRule then fills from the rows.
        IconSetConditionalFormattingRule rule = new IconSetConditionalFormattingRule(true, this.iconStylePicker.IconSetStyle);
        this.SaveRule(rule);
        return rule;
    }

    public override IConditionalFormattingRule CreateDefaultRule()
    {
        return new IconSetConditionalFormattingRule(true, this.iconStylePicker.IconSetStyle);
    }

    /// <summary>
    /// Places the style label, style picker and reverse box in row 2 of HeaderLayout and the
    /// show-icon-only box in row 3. The five-column icon grid, holding icon, label, operator, value
    /// and type, goes into row 1 of MainLayout.
    /// </summary>
    private void InitializeComponent()
    {
        this.iconStyleLabel = new Label();
        this.iconStylePicker = new IconSetPickerItem();
        this.reverseCheckBox = new CheckBox();
        this.showIconOnlyCheckBox = new CheckBox();
        this.iconLayout = new TableLayoutPanel();
        this.SuspendLayout();
        this.MainLayout.SuspendLayout();
        this.HeaderLayout.SuspendLayout();
        this.iconStyleLabel.AutoSize = true;
        this.iconStyleLabel.Anchor = AnchorStyles.Left;
        this.iconStyleLabel.Text = iconStyleText;
        this.iconStylePicker.Size = new Size(160, 23);
        this.iconStylePicker.ValueChanged += this.OnIconStyleChanged;
        this.reverseCheckBox.AutoSize = true;
        this.reverseCheckBox.Text = reverseText;
        this.reverseCheckBox.CheckedChanged += this.OnReverseChanged;
        this.showIconOnlyCheckBox.AutoSize = true;
        this.showIconOnlyCheckBox.Text = showIconOnlyText;
        this.HeaderLayout.RowCount = 4;
        this.HeaderLayout.RowStyles.Add(new RowStyle());
        this.HeaderLayout.RowStyles.Add(new RowStyle());
        this.HeaderLayout.Controls.Add(this.iconStyleLabel, 0, 2);
        this.HeaderLayout.Controls.Add(this.iconStylePicker, 1, 2);
        this.HeaderLayout.Controls.Add(this.reverseCheckBox, 2, 2);
        this.HeaderLayout.Controls.Add(this.showIconOnlyCheckBox, 2, 3);
        this.iconLayout.AutoSize = true;
        this.iconLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.iconLayout.Dock = DockStyle.Top;
        this.iconLayout.ColumnCount = 5;
        for (int i = 0; i < 5; i++)
            this.iconLayout.ColumnStyles.Add(new ColumnStyle());
        this.iconLayout.Name = "tblIcons";
        this.MainLayout.RowCount = 2;
        this.MainLayout.RowStyles.Add(new RowStyle());
        this.MainLayout.Controls.Add(this.iconLayout, 0, 1);
        this.HeaderLayout.ResumeLayout(false);
        this.HeaderLayout.PerformLayout();
        this.MainLayout.ResumeLayout(false);
        this.MainLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
        this.Name = "CFAllCellsIconSetsEditor";
    }
}
