/*
 * Provides the data-bar page of the conditional formatting dialog, where the minimum and maximum
 * points, fill, border, bar direction and negative-value settings are edited and shown in a live
 * preview. LoadRule copies a DatabarConditionalFormattingRule into the controls, and SaveRule
 * validates the entered values and writes them back. GetRule builds the rule that SaveRule fills.
 * The bar's negative-value and axis settings live in a separate rule object. The two-argument
 * constructor seeds that object, or OnNegativeValueClick creates it on first use, and GetRule then
 * reuses the same object as its result so those settings survive a save. Changes to the type,
 * fill, border and color controls update default texts and enabled states and repaint the preview
 * panel.
 */
using FarPoint.CalcEngine;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using ColorPicker = FarPoint.Win.Spread.Controls.ColorPicker;
using GrapeCity.Spreadsheet.DataVisualization;
using GrapeCity.Spreadsheet.Win;
using SPColors = GrapeCity.Spreadsheet.Color;
using Workbook = GrapeCity.Spreadsheet.Workbook;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

/// <summary>
/// Editor page for data-bar rules. It reuses the header layout, format style combo and EditForm
/// from AllCellsRuleEditor and replaces the main layout body with its own controls.
/// </summary>
internal class DataBarRuleEditor : AllCellsRuleEditor
{
    /// <summary>
    /// Localized combo item strings. The same string instances are added to the combos and later
    /// compared with == against SelectedItem, so the combos must keep exactly these objects as
    /// their items.
    /// </summary>
    private static string solidFillText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.SolidFillString");
    private static string gradientFillText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.GradientFillString");
    private static string noBorderText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.NoBorderString");
    private static string solidBorderText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.SolidBorderString");
    private static string contextText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.ContextString");
    private static string leftToRightText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.LeftToRightString");
    private static string rightToLeftText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.RightToLeftString");

    /// <summary>
    /// Label captions. Several are shared with the color-scale editor's resource keys, and
    /// minimumLabelText and maximumLabelText also serve as placeholder text in the value boxes.
    /// </summary>
    private static string valueLabelText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelValueText");
    private static string minimumLabelText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelMinimumText");
    private static string typeLabelText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelTypeText");
    private static string maximumLabelText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelMaximumText");
    private static string showBarOnlyText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.CheckBoxShowBarOnlyText");
    private static string barAppearanceText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.LabelBarAppearanceText");
    private static string fillText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.LabelFillText");
    private static string fillColorText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.LabelFillColorText");
    private static string borderText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.LabelBorderText");
    private static string borderColorText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.LabelBorderColorText");
    private static string negativeValueText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.ButtonNegativeValueText");
    private static string barDirectionText = SpreadResources.ResourceStrings2.GetString("CFAllCellsDataBarEditEditor.LabelBarDirectionText");
    private static string previewText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelPreviewText");

    /// <summary>
    /// Holds the negative-fill, negative-border and axis settings. It stays null until an existing
    /// rule is loaded or the negative-value button is first clicked, and when set, GetRule returns
    /// this same instance after saving into it.
    /// </summary>
    private DatabarConditionalFormattingRule negativeSettingsRule;

    #region code from designer
    private IContainer components = null;
    internal ModelessTextBox MinValueBox;
    private Label valueLabel;
    private Label minimumLabel;
    private NameStyleComboBox minTypeCombo;
    private Label typeLabel;
    private ModelessTextBox maxValueBox;
    private Label maximumLabel;
    private NameStyleComboBox maxTypeCombo;
    private CheckBox showBarOnlyCheckBox;
    private Label barAppearanceLabel;
    private Label fillLabel;
    private Label fillColorLabel;
    private Label borderLabel;
    private Label borderColorLabel;
    private NameStyleComboBox fillCombo;
    private NameStyleComboBox borderCombo;
    internal ColorPicker FillColorPicker;
    internal ColorPicker BorderColorPicker;
    private Button negativeValueButton;
    private Label barDirectionLabel;
    private NameStyleComboBox barDirectionCombo;
    private Panel previewPanel;
    private Label previewLabel;
    private TableLayoutPanel appearanceLayout;
    private TableLayoutPanel valuesLayout;
    private TableLayoutPanel barAppearanceLayout;
    private TableLayoutPanel directionLayout;
    private TableLayoutPanel previewLayout;

    public DataBarRuleEditor(ConditionalFormatEditForm dialog) : base(dialog)
    {
        this.InitializeComponent();
        this.valueLabel.Text = valueLabelText;
        this.minimumLabel.Text = minimumLabelText;
        this.typeLabel.Text = typeLabelText;
        this.maximumLabel.Text = maximumLabelText;
        this.showBarOnlyCheckBox.Text = showBarOnlyText;
        this.barAppearanceLabel.Text = barAppearanceText;
        this.fillLabel.Text = fillText;
        this.fillColorLabel.Text = fillColorText;
        this.borderLabel.Text = borderText;
        this.borderColorLabel.Text = borderColorText;
        this.negativeValueButton.Text = negativeValueText;
        this.barDirectionLabel.Text = barDirectionText;
        this.previewLabel.Text = previewText;
        this.EditForm = dialog;

        // Both type lists are filled in the same order, so index 5 selects AutoMin here and
        // AutoMax below. The Tag links each combo to its value box, and OnValueTypeChanged reads
        // that box from the Tag.
        this.minTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.minTypeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.minTypeCombo.Items.Add(ConditionalFormattingValueType.Min);
        this.minTypeCombo.Items.Add(ConditionalFormattingValueType.Number);
        this.minTypeCombo.Items.Add(ConditionalFormattingValueType.Percent);
        this.minTypeCombo.Items.Add(ConditionalFormattingValueType.Formula);
        this.minTypeCombo.Items.Add(ConditionalFormattingValueType.Percentile);
        this.minTypeCombo.Items.Add(ConditionalFormattingValueType.AutoMin);
        this.minTypeCombo.Tag = this.MinValueBox;
        // Setting SelectedIndex raises SelectedIndexChanged, which was wired in
        // InitializeComponent, so OnValueTypeChanged already fills and disables the value box
        // during construction.
        this.minTypeCombo.SelectedIndex = 5;

        this.maxTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.maxTypeCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.maxTypeCombo.Items.Add(ConditionalFormattingValueType.Max);
        this.maxTypeCombo.Items.Add(ConditionalFormattingValueType.Number);
        this.maxTypeCombo.Items.Add(ConditionalFormattingValueType.Percent);
        this.maxTypeCombo.Items.Add(ConditionalFormattingValueType.Formula);
        this.maxTypeCombo.Items.Add(ConditionalFormattingValueType.Percentile);
        this.maxTypeCombo.Items.Add(ConditionalFormattingValueType.AutoMax);
        this.maxTypeCombo.Tag = this.maxValueBox;
        this.maxTypeCombo.SelectedIndex = 5;

        this.fillCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.fillCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.fillCombo.Items.Add(solidFillText);
        this.fillCombo.Items.Add(gradientFillText);
        // Sizes the fill combo to its wider item plus two scrollbar widths, leaving room for the
        // drop-down arrow. The border combo below repeats this.
        int width = Math.Max(TextRenderer.MeasureText(solidFillText, this.fillCombo.Font).Width, TextRenderer.MeasureText(gradientFillText, this.fillCombo.Font).Width);
        this.fillCombo.Width = width + 2 * SystemInformation.VerticalScrollBarWidth;
        this.fillCombo.SelectedIndex = 0;

        // Both pickers are attached to the workbook of the dialog's active text box so that theme
        // colors resolve against it. The same workbook is used later when converting picker colors
        // to drawing colors.
        this.FillColorPicker.Attach((Workbook)dialog.ActiveInnerTextBox.AsWorkbook());
        this.FillColorPicker.GenerateStandardItems(ColorPicker.StandardColorSet.FillEffects);
        this.FillColorPicker.Color = SPColors.FromArgb(99, 142, 198);
        this.FillColorPicker.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
        this.FillColorPicker.Dock = System.Windows.Forms.DockStyle.Fill;

        this.borderCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.borderCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.borderCombo.Items.Add(noBorderText);
        this.borderCombo.Items.Add(solidBorderText);
        width = Math.Max(TextRenderer.MeasureText(noBorderText, this.borderCombo.Font).Width, TextRenderer.MeasureText(solidBorderText, this.borderCombo.Font).Width);
        this.borderCombo.Width = width + 2 * SystemInformation.VerticalScrollBarWidth;
        this.borderCombo.SelectedIndex = 0;

        this.BorderColorPicker.Attach((Workbook)dialog.ActiveInnerTextBox.AsWorkbook());
        this.BorderColorPicker.GenerateStandardItems(ColorPicker.StandardColorSet.FillEffects);
        this.BorderColorPicker.Color = SPColors.FromArgb(0, 0, 0);

        this.barDirectionCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.barDirectionCombo.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.barDirectionCombo.Items.Add(contextText);
        this.barDirectionCombo.Items.Add(leftToRightText);
        this.barDirectionCombo.Items.Add(rightToLeftText);
        this.barDirectionCombo.SelectedIndex = 0;

        // Selecting the data-bar entry keeps the shared format style combo consistent with this
        // page.
        this.FormatStyleCombo.SelectedItem = AllCellsRuleEditor.DataBarText;
    }

    /// <summary>
    /// Copies only the negative and axis properties from the incoming rule into a fresh rule, so
    /// the copy is independent of the original. It then loads the remaining properties into the
    /// controls through LoadRule.
    /// </summary>
    public DataBarRuleEditor(ConditionalFormatEditForm dialog, DatabarConditionalFormattingRule rule) : this(dialog)
    {
        this.negativeSettingsRule = new DatabarConditionalFormattingRule(true);
        this.negativeSettingsRule.UseNegativeFillColor = rule.UseNegativeFillColor;
        this.negativeSettingsRule.NegativeFillColor = rule.NegativeFillColor;
        this.negativeSettingsRule.UseNegativeBorderColor = rule.UseNegativeBorderColor;
        this.negativeSettingsRule.NegativeBorderColor = rule.NegativeBorderColor;
        this.negativeSettingsRule.AxisPosition = rule.AxisPosition;
        this.negativeSettingsRule.AxisColor = rule.AxisColor;

        this.LoadRule(rule);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Alt-style shortcuts for the two color pickers, matching the mnemonics in "&Color" and
        // "Co&lor". Masking with 0xffff strips the modifier bits so that only the key code is
        // compared. Any other key goes to the base handler.
        if (InputFormulaForm.NeedProcessKey(keyData, base.ActiveControl))
        {
            switch ((Keys)(((int)keyData) & 0xffff))
            {
                case Keys.C:
                    this.FillColorPicker.ShowDropDown();
                    return true;

                case Keys.L:
                    this.BorderColorPicker.ShowDropDown();
                    return true;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Turns a stored point value into box text. Numbers are shown as they are. Other values are
    /// test-parsed as a formula by prefixing "=". If that parse succeeds, the text becomes "=" plus
    /// the value, and otherwise it becomes a quoted string formula, for example abc becomes ="abc".
    /// Null, or a null inner value, gives an empty string.
    /// </summary>
    private string FormatValueText(ConditionalFormattingValue value)
    {
        string result = string.Empty;
        if (value != null)
        {
            if (CalcConvert.IsNumber(value.Value))
            {
                result = value.Value.ToString();
            }
            else
            {
                bool style = (value.Value != null) ? ConditionalFormattingUtils.TryParseRuleValue(this.EditForm.ActiveInnerTextBox, this.EditForm.StartSheet2, this.EditForm.OwnerSpread, "=" + value.Value.ToString(), value.Type) : false;
                if (style)
                {
                    result = "=" + value.Value.ToString();
                }
                else if (value.Value != null)
                {
                    result = "=\"" + value.Value.ToString() + "\"";
                }
            }
        }
        return result;
    }

    public override void LoadRule(IConditionalFormattingRule rule)
    {
        // The base class loads the shared parts first. A rule of any other type leaves these
        // controls at their constructor defaults.
        base.LoadRule(rule);

        if (rule != null && rule is DatabarConditionalFormattingRule)
        {
            DatabarConditionalFormattingRule item = (DatabarConditionalFormattingRule)rule;
            
            this.showBarOnlyCheckBox.Checked = item.ShowConditionalFormatOnly;

            // The type must be selected before the text is written, because the selection change
            // runs OnValueTypeChanged, which overwrites the box with a default such as "0" or
            // "10". Writing the text afterwards keeps the loaded value.
            this.minTypeCombo.SelectedItem = item.Minimum.Type;
            object value = item.Minimum.Value;
            if (value != null)
            {
                this.MinValueBox.Text = this.FormatValueText(item.Minimum);
            }
            else if (item.Minimum.Type == ConditionalFormattingValueType.AutoMin)
            {
                this.MinValueBox.Text = "(" + SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.AutoMin") + ")";
            }
            else
            {
                this.MinValueBox.Text = "(" + minimumLabelText + ")";
            }

            this.maxTypeCombo.SelectedItem = item.Maximum.Type;
            value = item.Maximum.Value;
            if (value != null)
            {
                this.maxValueBox.Text = this.FormatValueText(item.Maximum);
            }
            else if (item.Maximum.Type == ConditionalFormattingValueType.AutoMax)
            {
                this.maxValueBox.Text = "(" + SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValueType.AutoMax") + ")";
            }
            else
            {
                this.maxValueBox.Text = "(" + maximumLabelText + ")";
            }

            // SelectedItem is set to the shared static string instances, which keeps the reference
            // comparisons in SaveRule and OnPreviewPaint valid.
            this.fillCombo.SelectedItem = item.Gradient ? gradientFillText : solidFillText;
            this.FillColorPicker.Color = item.FillColor.ToColorData();

            this.borderCombo.SelectedItem = item.ShowBorder ? solidBorderText : noBorderText;

            this.BorderColorPicker.Color = item.BorderColor.ToColorData();

            // Directions other than the three RightToLeft values leave the combo's selection
            // unchanged.
            switch (item.Direction)
            {
                case RightToLeft.Inherit:
                    barDirectionCombo.SelectedItem = contextText;
                    break;
                case RightToLeft.No:
                    barDirectionCombo.SelectedItem = leftToRightText;
                    break;
                case RightToLeft.Yes:
                    barDirectionCombo.SelectedItem = rightToLeftText;
                    break;
            }
        }
    }

    /// <summary>
    /// A leading "=" forces the text to be resolved as a formula, but the returned value still
    /// carries the type chosen in the combo. For example, Number with "=A1" is resolved as a
    /// formula and stored as Number.
    /// </summary>
    private ConditionalFormattingValue CreateValue(IConditionalFormattingRule rule, ConditionalFormattingValueType newType, string newValue)
    {
        object value = ConditionalFormattingUtils.ResolveValueForRule(this.EditForm.ActiveInnerTextBox, this.EditForm.StartSheet2, rule, newValue, newValue.StartsWith("=") ? ConditionalFormattingValueType.Formula : newType);
        return new ConditionalFormattingValue(value, newType);
    }

    public override void SaveRule(IConditionalFormattingRule rule)
    {
        base.SaveRule(rule);
        if (rule != null && rule is DatabarConditionalFormattingRule)
        {
            // Rejects a percentile point given as a formula before any property of the rule is
            // changed, so a failed save leaves the rule untouched.
            if ((((ConditionalFormattingValueType)this.minTypeCombo.SelectedItem == ConditionalFormattingValueType.Percentile && this.MinValueBox.Text.StartsWith("="))) ||
                ((ConditionalFormattingValueType)this.maxTypeCombo.SelectedItem == ConditionalFormattingValueType.Percentile && this.maxValueBox.Text.StartsWith("=")))
            {
                throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ColorScaleDataBar.CannotAddConditionalFormatting."));
            }

            DatabarConditionalFormattingRule item = (DatabarConditionalFormattingRule)rule;
            item.ShowConditionalFormatOnly = this.showBarOnlyCheckBox.Checked;

            ConditionalFormattingValueType newType = (ConditionalFormattingValueType)this.minTypeCombo.SelectedItem;
            // UpdateFormulaReference runs on the box before its text is read, so the value saved
            // is the text as it stands after that call.
            this.EditForm.UpdateFormulaReference(MinValueBox);
            string text = this.MinValueBox.Text;
            Workbook wwindow=(Workbook)this.EditForm.ActiveInnerTextBox.AsWorkbook();
            try
            {
                // For the Formula type, text without "=" is checked: numeric text gets "="
                // prepended, so 5 becomes =5, while other text is passed through unchanged to be
                // resolved as given.
                if ((newType == ConditionalFormattingValueType.Formula) && (text != null) && !text.StartsWith("="))
                {
                    object value = ConditionalFormattingUtils.ParseNumberOrString(text);
                    if (!CalcConvert.IsNumber(value))
                    {
                        item.Minimum = this.CreateValue(rule, newType, text);
                    }
                    else
                    {
                        item.Minimum = this.CreateValue(rule, newType, "=" + text);
                    }
                }
                else
                {
                    item.Minimum = this.CreateValue(rule, newType, text);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                if (newType == ConditionalFormattingValueType.Percent || newType == ConditionalFormattingValueType.Percentile)
                {
                    throw new ArgumentOutOfRangeException(string.Empty, SpreadResources.ResourceStrings2.GetString("DatabarConditionalFormattingRule.MinPercentException"));
                }
            }

            newType = (ConditionalFormattingValueType)this.maxTypeCombo.SelectedItem;
            this.EditForm.UpdateFormulaReference(this.maxValueBox);
            text = this.maxValueBox.Text;

            try
            {
                if ((newType == ConditionalFormattingValueType.Formula) && (text != null) && !text.StartsWith("="))
                {
                    object value = ConditionalFormattingUtils.ParseNumberOrString(text);
                    if (!CalcConvert.IsNumber(value))
                    {
                        item.Maximum = this.CreateValue(rule, newType, text);
                    }
                    else
                    {
                        item.Maximum = this.CreateValue(rule, newType, "=" + text);
                    }
                }
                else
                {
                    item.Maximum = this.CreateValue(rule, newType, text);
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                if (newType == ConditionalFormattingValueType.Percent || newType == ConditionalFormattingValueType.Percentile)
                {
                    throw new ArgumentOutOfRangeException(string.Empty, SpreadResources.ResourceStrings2.GetString("DatabarConditionalFormattingRule.MaxPercentException"));
                }
            }

            // Reference comparison with the shared item string. Any selection other than the
            // gradient text saves a solid fill.
            item.Gradient = this.fillCombo.SelectedItem == (object)gradientFillText;
            item.FillColor = this.FillColorPicker.Color.ToDrawingColor(wwindow);

            item.ShowBorder = (this.borderCombo.SelectedItem == (object)solidBorderText);
            item.BorderColor = this.BorderColorPicker.Color.ToDrawingColor(wwindow);

            // The last branch catches every remaining selection, so anything that is neither
            // context nor left-to-right saves as RightToLeft.Yes.
            if (this.barDirectionCombo.SelectedItem == (object)contextText)
                item.Direction = RightToLeft.Inherit;
            else if (this.barDirectionCombo.SelectedItem == (object)leftToRightText)
                item.Direction = RightToLeft.No;
            else
                item.Direction = RightToLeft.Yes;
        }
    }        

    public override IConditionalFormattingRule GetRule()
    {
        // Without stored negative settings, a new rule is created on each call. Otherwise the same
        // object is filled again and returned, carrying its negative and axis values through
        // because SaveRule never touches them.
        IConditionalFormattingRule result = (this.negativeSettingsRule == null) ? new DatabarConditionalFormattingRule(true) : this.negativeSettingsRule;
        SaveRule(result);
        return result;
    }

    private void OnValueTypeChanged(object sender, EventArgs e)
    {
        ComboBox box = (ComboBox)sender;
        ModelessTextBox tag = (ModelessTextBox)box.Tag;
        ConditionalFormattingValueType selectedItem = (ConditionalFormattingValueType)box.SelectedItem;
        // The value box is editable only for types that need user input. Min, Max, AutoMin and
        // AutoMax compute their point themselves.
        tag.Enabled = ((selectedItem != ConditionalFormattingValueType.Min) && (selectedItem != ConditionalFormattingValueType.Max) && (selectedItem != ConditionalFormattingValueType.AutoMin) && (selectedItem != ConditionalFormattingValueType.AutoMax));
        // Removing the handlers before the switch lets the Formula case and the lines at the end
        // attach them again.
        tag.Enter -= new EventHandler(this.OnValueBoxEnter);
        tag.Leave -= new EventHandler(this.OnValueBoxLeave);
        switch (selectedItem)
        {
            case ConditionalFormattingValueType.AutoMin:
            case ConditionalFormattingValueType.AutoMax:
            {
                string samplestr = AllCellsRuleEditor.GetValueTypeText(selectedItem);
                string str2 = AllCellsRuleEditor.AutoMinText;
                if (selectedItem == ConditionalFormattingValueType.Max)
                {
                    str2 = AllCellsRuleEditor.AutoMaxText;
                }
                // Shows the localized type name in parentheses, or the AutoMin caption when no
                // such name is available.
                tag.Text = string.IsNullOrEmpty(samplestr) ? ("(" + str2 + ")") : ("(" + samplestr + ")");
                break;
            }
            case ConditionalFormattingValueType.Max:
            case ConditionalFormattingValueType.Min:
            {
                string str3 = AllCellsRuleEditor.GetValueTypeText(selectedItem);
                string str4 = minimumLabelText;
                if (selectedItem == ConditionalFormattingValueType.Max)
                {
                    str4 = maximumLabelText;
                }
                tag.Text = string.IsNullOrEmpty(str3) ? ("(" + str4 + ")") : ("(" + str3 + ")");
                break;
            }
            case ConditionalFormattingValueType.Formula:
            {
                tag.Text = "";
                tag.Enter += new EventHandler(this.OnValueBoxEnter);
                tag.Leave += new EventHandler(this.OnValueBoxLeave);
                break;
            }
            case ConditionalFormattingValueType.Number:
            {
                tag.Text = "0";
                break;
            }
            // Percent and Percentile defaults depend on which combo raised the event: 0 and 100
            // for Percent, 10 and 90 for Percentile.
            case ConditionalFormattingValueType.Percent:
            {
                if (box == minTypeCombo)
                {
                    tag.Text = "0";
                    break;
                }
                tag.Text = "100";
                break;
            }
            case ConditionalFormattingValueType.Percentile:
            {
                if (box == minTypeCombo)
                {
                    tag.Text = "10";
                    break;
                }
                tag.Text = "90";
                break;
            }
        }
        // Focus changes on both value boxes are routed to the edit form's enter and selection-done
        // handlers.
        this.maxValueBox.Enter += new EventHandler(this.OnValueBoxEnter);
        MinValueBox.Enter += new EventHandler(this.OnValueBoxEnter);
        this.maxValueBox.Leave += new EventHandler(this.OnValueBoxLeave);
        MinValueBox.Leave += new EventHandler(this.OnValueBoxLeave);
    }

    private void OnValueBoxEnter(object sender, EventArgs e)
    {
        // Lets the edit form treat this box as the active reference input while it has focus.
        this.EditForm.OnTextBoxEnter((ModelessTextBox)sender);
    }

    private void OnValueBoxLeave(object sender, EventArgs e)
    {
        this.EditForm.OnTextBoxSelectionDone((ModelessTextBox)sender);
    }

    private void OnPreviewPaint(object sender, PaintEventArgs e)
    {
        Graphics graphics = e.Graphics;
        // The bar fills three quarters of the panel after a 3-pixel inset. For right-to-left it is
        // moved right by one quarter. For example, a client width of 148 becomes 142 after the
        // inset, the bar is 142*3/4 = 106 wide, and right-to-left shifts X by 142/4 = 35.
        Rectangle bounds = previewPanel.ClientRectangle;
        bounds.Inflate(-3, -3);
        bool flag = false;
        if (this.barDirectionCombo.SelectedItem == (object)rightToLeftText)
        {
            flag = true;
        }
        if (flag)
        {
            bounds.X += bounds.Width / 4;
        }
        bounds.Width = (bounds.Width * 3) / 4;
        Brush brush = null;
        // Picker colors can be theme-based, so they are converted against the active workbook
        // before painting.
        Workbook wwindow = (Workbook)this.EditForm.ActiveInnerTextBox.AsWorkbook();
        System.Drawing.Color fillColor = this.FillColorPicker.Color.ToDrawingColor(wwindow);


        if (this.fillCombo.SelectedItem == (object)solidFillText)
        {
            brush=new SolidBrush(fillColor);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
        }
        else
        {
            // The gradient runs from the fill color to white, starting at the side the bar grows
            // from. The brush is created on the full bar rectangle before the 1-pixel inset, so
            // the gradient spans the outer bar.
            if (flag)
            {
                brush= new LinearGradientBrush(bounds, Color.White, fillColor, LinearGradientMode.Horizontal);
            }
            else
            {
                brush=new LinearGradientBrush(bounds, fillColor, Color.White, LinearGradientMode.Horizontal);
            }
            bounds.Inflate(-1, -1);
            graphics.FillRectangle(brush, bounds);
            brush.Dispose();
        }

        // When a gradient is used, the border is drawn on the already inset rectangle.
        if (this.borderCombo.SelectedItem == (object)solidBorderText)
        {
            System.Drawing.Color borderColor = this.BorderColorPicker.Color.ToDrawingColor(wwindow);
            Pen borderPen = new Pen(borderColor, 1f);
            graphics.DrawRectangle(borderPen, bounds);
            borderPen.Dispose();
        }
    }

    private void OnDirectionChanged(object sender, EventArgs e)
    {
        // Keeps the stored negative settings rule in step with the chosen direction, so the rule
        // passed to the negative-value dialog reflects it.
        if (this.negativeSettingsRule != null)
        {
            if (this.barDirectionCombo.SelectedItem == (object)contextText)
                this.negativeSettingsRule.Direction = RightToLeft.Inherit;
            else if (this.barDirectionCombo.SelectedItem == (object)leftToRightText)
                this.negativeSettingsRule.Direction = RightToLeft.No;
            else
                this.negativeSettingsRule.Direction = RightToLeft.Yes;
        }

        this.previewPanel.Invalidate();
    }

    // refresh preview after selecting recent color
    private void OnColorSelected(object sender, QueryValueEventArgs args)
    {
        // Adds the picked color to the picker's recent list and shares that list with the active
        // text box, so both pickers and the text box show the same recent colors.
        ColorPicker picker = (ColorPicker)sender;
        picker.AddRecentSelectedColor((GrapeCity.Spreadsheet.Color)args.Result);
        this.EditForm.ActiveInnerTextBox.ColorPalette = picker.RecentColors;
        this.previewPanel.Invalidate();
    }

    private void OnAppearanceChanged(object sender, EventArgs e)
    {
        // The border color controls are disabled while "no border" is selected. Every appearance
        // change, including a fill change, repaints the preview.
        if (sender == this.borderCombo)
        {
            ComboBox box = (ComboBox)sender;
            if (box.SelectedItem == (object)noBorderText)
            {
                this.BorderColorPicker.Enabled = false;
                this.borderColorLabel.Enabled = false;
            }
            else
            {
                this.BorderColorPicker.Enabled = true;
                this.borderColorLabel.Enabled = true;
            }
        }
        this.previewPanel.Invalidate();
    }

    private void OnNegativeValueClick(object sender, EventArgs e)
    {
        // True when a border is selected. It is passed to the negative-value dialog.
        bool flag = !(this.borderCombo.SelectedItem == (object)noBorderText);

        // On first use, default negative and axis settings are created: red negative fill, no
        // separate negative border, black border and axis colors, and automatic axis position.
        if (this.negativeSettingsRule == null)
        {
            this.negativeSettingsRule = new DatabarConditionalFormattingRule(true);
            this.negativeSettingsRule.UseNegativeFillColor = true;
            this.negativeSettingsRule.NegativeFillColor = Color.Red;
            this.negativeSettingsRule.UseNegativeBorderColor = false;
            this.negativeSettingsRule.NegativeBorderColor = Color.Black;
            this.negativeSettingsRule.AxisPosition = DataBarAxisPosition.Automatic;
            this.negativeSettingsRule.AxisColor = Color.Black;
        }

        // The dialog receives the shared settings rule object itself, the same one GetRule later
        // fills and returns.
        NegativeValueAxisSettingsForm dialog = new NegativeValueAxisSettingsForm((Workbook)this.EditForm.ActiveInnerTextBox.AsWorkbook(), this.negativeSettingsRule, flag);

        // The edit form is hidden while the modal dialog runs and shown again afterwards. The
        // dialog is disposed explicitly because ShowDialog does not dispose it.
        this.EditForm.Hide();
        dialog.ShowDialog(this.EditForm);
        this.EditForm.Show();
        dialog.Dispose();
    }

    protected override void Dispose(bool disposing)
    {
        // Releases designer components only on explicit disposal, then lets the base class dispose
        // the rest.
        if (disposing && (this.components != null))
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the layout. The values grid has a caption column, a minimum column, a 6-pixel gap and
    /// a maximum column. The appearance grid stacks values, bar appearance caption, fill and border
    /// grid, negative-value and direction row, and preview. MainLayout is cleared and rebuilt with
    /// the header above this grid, and the show-bar-only checkbox goes into the header at column 2,
    /// row 1.
    /// </summary>
    private void InitializeComponent()
    {
        this.valuesLayout = new System.Windows.Forms.TableLayoutPanel();
        this.barAppearanceLayout = new System.Windows.Forms.TableLayoutPanel();
        this.directionLayout = new System.Windows.Forms.TableLayoutPanel();
        this.previewLayout = new System.Windows.Forms.TableLayoutPanel();
        this.appearanceLayout = new System.Windows.Forms.TableLayoutPanel();
        this.MinValueBox = new FarPoint.Win.Spread.ModelessTextBox();
        this.valueLabel = new System.Windows.Forms.Label();
        this.minimumLabel = new System.Windows.Forms.Label();
        this.minTypeCombo = new NameStyleComboBox();
        this.typeLabel = new System.Windows.Forms.Label();
        this.maxValueBox = new FarPoint.Win.Spread.ModelessTextBox();
        this.maximumLabel = new System.Windows.Forms.Label();
        this.maxTypeCombo = new NameStyleComboBox();
        this.showBarOnlyCheckBox = new System.Windows.Forms.CheckBox();
        this.barAppearanceLabel = new System.Windows.Forms.Label();
        this.fillLabel = new System.Windows.Forms.Label();
        this.fillColorLabel = new System.Windows.Forms.Label();
        this.borderLabel = new System.Windows.Forms.Label();
        this.borderColorLabel = new System.Windows.Forms.Label();
        this.fillCombo = new NameStyleComboBox();
        this.borderCombo = new NameStyleComboBox();
        this.FillColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
        this.BorderColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
        this.negativeValueButton = new System.Windows.Forms.Button();
        this.barDirectionLabel = new System.Windows.Forms.Label();
        this.barDirectionCombo = new NameStyleComboBox();
        this.previewPanel = new System.Windows.Forms.Panel();
        this.previewLabel = new System.Windows.Forms.Label();
        this.SuspendLayout();
        this.previewPanel.SuspendLayout();
        this.MainLayout.SuspendLayout();
        this.HeaderLayout.SuspendLayout();
        this.appearanceLayout.SuspendLayout();
        this.valuesLayout.SuspendLayout();
        this.barAppearanceLayout.SuspendLayout();
        this.directionLayout.SuspendLayout();
        this.FormatStyleCombo.TabIndex = 1;
        this.FormatStyleCombo.Size = new System.Drawing.Size(130, 21);
        this.FormatStyleLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.FormatStyleLabel.TabIndex = 0;
        this.MinValueBox.Dock = System.Windows.Forms.DockStyle.Top;
        this.MinValueBox.Margin = new System.Windows.Forms.Padding(0);
        this.MinValueBox.DisableText = "";
        this.MinValueBox.IsCompact = false;
        this.MinValueBox.LastText = "";
        this.MinValueBox.Name = "txtMinValue";
        this.MinValueBox.Size = new System.Drawing.Size(90, 23);
        this.MinValueBox.TabIndex = 2;
        this.MinValueBox.AutoExcludeSheetName = true;
        this.MinValueBox.PreferModifyRangeReference = false;
        this.valueLabel.AutoSize = true;
        this.valueLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.valueLabel.Name = "lblValue";
        this.valueLabel.TabIndex = 6;
        this.valueLabel.Text = "&Value:";
        this.valueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.minimumLabel.AutoSize = true;
        this.minimumLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.minimumLabel.Name = "lblMinimum";
        this.minimumLabel.TabIndex = 1;
        this.minimumLabel.Text = "Minimum";
        this.minimumLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.minimumLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.minTypeCombo.FormattingEnabled = true;
        this.minTypeCombo.Name = "cmbTypeMin";
        this.minTypeCombo.Size = new System.Drawing.Size(100, 21);
        this.minTypeCombo.TabIndex = 0;
        this.minTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
        this.minTypeCombo.SelectedIndexChanged += this.OnValueTypeChanged;
        this.minTypeCombo.Margin = new System.Windows.Forms.Padding(0);
        this.typeLabel.AutoSize = true;
        this.typeLabel.Name = "lblType";
        this.typeLabel.TabIndex = 0;
        this.typeLabel.Text = "&Type:";
        this.typeLabel.MinimumSize = new System.Drawing.Size(0, 21);

        this.typeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.maxValueBox.DisableText = "";
        this.maxValueBox.IsCompact = false;
        this.maxValueBox.LastText = "";
        this.maxValueBox.Name = "txtMaxValue";
        this.maxValueBox.Size = new System.Drawing.Size(90, 23);
        this.maxValueBox.Dock = System.Windows.Forms.DockStyle.Top;
        this.maxValueBox.TabIndex = 3;
        this.maxValueBox.Margin = new System.Windows.Forms.Padding(0);
        this.maxValueBox.AutoExcludeSheetName = true;
        this.maxValueBox.PreferModifyRangeReference = false;
        this.maximumLabel.AutoSize = true;
        this.maximumLabel.Name = "lblMaximum";
        this.maximumLabel.TabIndex = 2;
        this.maximumLabel.Text = "Maximum";
        this.maximumLabel.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this.maximumLabel.Dock = System.Windows.Forms.DockStyle.Left;
        this.maximumLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.maxTypeCombo.FlatStyle = System.Windows.Forms.FlatStyle.System;
        this.maxTypeCombo.FormattingEnabled = true;
        this.maxTypeCombo.Name = "cmbTypeMax";
        this.maxTypeCombo.Size = new System.Drawing.Size(100, 21);
        this.maxTypeCombo.TabIndex = 1;
        this.maxTypeCombo.Dock = System.Windows.Forms.DockStyle.Fill;
        this.maxTypeCombo.SelectedIndexChanged += this.OnValueTypeChanged;
        this.maxTypeCombo.Margin = new System.Windows.Forms.Padding(0);
        this.valuesLayout.AutoSize = true;
        this.valuesLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.valuesLayout.Dock = System.Windows.Forms.DockStyle.Top;
        this.valuesLayout.ColumnCount = 4;
        this.valuesLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.valuesLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.valuesLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 6F));
        this.valuesLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.valuesLayout.RowCount = 3;
        this.valuesLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.valuesLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.valuesLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.valuesLayout.Controls.Add(this.minimumLabel, 1, 0);
        this.valuesLayout.Controls.Add(this.maximumLabel, 3, 0);
        this.valuesLayout.Controls.Add(this.typeLabel, 0, 1);
        this.valuesLayout.Controls.Add(this.minTypeCombo, 1, 1);
        this.valuesLayout.Controls.Add(this.maxTypeCombo, 3, 1);
        this.valuesLayout.Controls.Add(this.valueLabel, 0, 2);
        this.valuesLayout.Controls.Add(this.MinValueBox, 1, 2);
        this.valuesLayout.Controls.Add(this.maxValueBox, 3, 2);
        this.valuesLayout.Name = "tblValues";
        this.valuesLayout.TabIndex = 3;
        this.showBarOnlyCheckBox.AutoSize = true;
        this.showBarOnlyCheckBox.Name = "cbShowBarOnly";
        this.showBarOnlyCheckBox.TabIndex = 2;
        this.showBarOnlyCheckBox.Text = "Show &Bar Only";
        this.showBarOnlyCheckBox.UseVisualStyleBackColor = true;
        this.showBarOnlyCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
        this.barAppearanceLabel.AutoSize = true;
        this.barAppearanceLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.barAppearanceLabel.Name = "lblBarAppearance";
        this.barAppearanceLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.barAppearanceLabel.TabIndex = 9;
        this.barAppearanceLabel.Text = "Bar Appearance:";
        this.barAppearanceLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
        this.barAppearanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.fillLabel.AutoSize = true;
        this.fillLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
        this.fillLabel.Name = "lblFill";
        this.fillLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.fillLabel.TabIndex = 10;
        this.fillLabel.Text = "&Fill";
        this.fillLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.fillColorLabel.AutoSize = true;
        this.fillColorLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
        this.fillColorLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.fillColorLabel.Name = "lblFillColor";
        this.fillColorLabel.TabIndex = 12;
        this.fillColorLabel.Text = "&Color";
        this.fillColorLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.borderLabel.AutoSize = true;
        this.borderLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
        this.borderLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.borderLabel.Name = "lblBorder";
        this.borderLabel.TabIndex = 14;
        this.borderLabel.Text = "Bo&rder";
        this.borderLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.borderColorLabel.AutoSize = true;
        this.borderColorLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
        this.borderColorLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.borderColorLabel.Name = "lblBorderColor";
        this.borderColorLabel.TabIndex = 16;
        this.borderColorLabel.Text = "Co&lor";
        this.borderColorLabel.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.fillCombo.Anchor = System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right ;
        this.fillCombo.FormattingEnabled = true;
        this.fillCombo.Name = "cmbFill";
        this.fillCombo.Size = new System.Drawing.Size(130, 21);
        this.fillCombo.TabIndex = 11;
        this.fillCombo.SelectedIndexChanged += this.OnAppearanceChanged;
        this.FillColorPicker.BackColor = System.Drawing.SystemColors.Window;
        this.FillColorPicker.Name = "cmbFillColor";
        this.FillColorPicker.Size = new System.Drawing.Size(60, 21);
        this.FillColorPicker.Dock = System.Windows.Forms.DockStyle.Top;
        this.FillColorPicker.TabIndex = 13;
        this.FillColorPicker.ColorSelected += new QueryValueHandler(this.OnColorSelected);
        this.borderCombo.Anchor = (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        this.borderCombo.FormattingEnabled = true;
        this.borderCombo.Name = "cmbBorder";
        this.borderCombo.Size = new System.Drawing.Size(120, 21);
        this.borderCombo.TabIndex = 15;
        this.borderCombo.SelectedIndexChanged += this.OnAppearanceChanged;
        this.BorderColorPicker.BackColor = System.Drawing.SystemColors.Window;
        this.BorderColorPicker.Name = "cmbBorderColor";
        this.BorderColorPicker.Size = new System.Drawing.Size(60, 21);
        this.BorderColorPicker.TabIndex = 17;
        this.BorderColorPicker.Dock = System.Windows.Forms.DockStyle.Top;
        this.BorderColorPicker.ColorSelected += new QueryValueHandler(this.OnColorSelected);
        this.negativeValueButton.Name = "btnNegativeValue";
        this.negativeValueButton.MinimumSize = new System.Drawing.Size(100, 21);
        this.negativeValueButton.Size = new System.Drawing.Size(160, 21);
        this.negativeValueButton.TabIndex = 5;
        this.negativeValueButton.Text = "&Negative Value And Axis...";
        this.negativeValueButton.UseVisualStyleBackColor = true;
        this.negativeValueButton.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        this.negativeValueButton.Click += this.OnNegativeValueClick;
        this.barDirectionLabel.AutoSize = true;
        this.barDirectionLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
        this.barDirectionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.barDirectionLabel.Name = "lblBarDirection";
        this.barDirectionLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.barDirectionLabel.TabIndex = 6;
        this.barDirectionLabel.Text = "Bar &Direction:";
        this.barDirectionCombo.FormattingEnabled = true;
        this.barDirectionCombo.Name = "cmbBarDirection";
        this.barDirectionCombo.Size = new System.Drawing.Size(134, 21);
        this.barDirectionCombo.TabIndex = 7;
        this.barDirectionCombo.SelectedIndexChanged += this.OnDirectionChanged;
        this.barDirectionCombo.Dock = System.Windows.Forms.DockStyle.Top;
        this.previewPanel.BackColor = System.Drawing.Color.White;
        this.previewPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.previewPanel.Margin = System.Windows.Forms.Padding.Empty;
        this.previewPanel.Name = "pnlPreview";
        this.previewPanel.MinimumSize = new System.Drawing.Size(150, 26);
        this.previewPanel.Size = new System.Drawing.Size(150, 26);
        this.previewPanel.Dock = System.Windows.Forms.DockStyle.Top;
        this.previewPanel.TabIndex = 8;
        this.previewPanel.Paint += this.OnPreviewPaint;
        this.previewLabel.AutoSize = true;
        this.previewLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
        this.previewLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.previewLabel.Name = "lblPreview";
        this.previewLabel.MinimumSize = new System.Drawing.Size(0, 21);
        this.previewLabel.TabIndex = 21;
        this.previewLabel.Text = "Preview:";
        this.barAppearanceLayout.AutoSize = true;
        this.barAppearanceLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.barAppearanceLayout.Dock = System.Windows.Forms.DockStyle.Top;
        this.barAppearanceLayout.ColumnCount = 4;
        this.barAppearanceLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.barAppearanceLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.barAppearanceLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
        this.barAppearanceLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
        this.barAppearanceLayout.Controls.Add(this.fillLabel, 0, 0);
        this.barAppearanceLayout.Controls.Add(this.fillColorLabel, 1, 0);
        this.barAppearanceLayout.Controls.Add(this.borderLabel, 2, 0);
        this.barAppearanceLayout.Controls.Add(this.borderColorLabel, 3, 0);
        this.barAppearanceLayout.Controls.Add(this.fillCombo, 0, 1);
        this.barAppearanceLayout.Controls.Add(this.FillColorPicker, 1, 1);
        this.barAppearanceLayout.Controls.Add(this.borderCombo, 2, 1);
        this.barAppearanceLayout.Controls.Add(this.BorderColorPicker, 3, 1);
        this.barAppearanceLayout.Name = "tblBarAppearance";
        this.barAppearanceLayout.RowCount = 2;
        this.barAppearanceLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.barAppearanceLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.barAppearanceLayout.TabIndex = 4;
        this.barAppearanceLayout.Margin = new System.Windows.Forms.Padding(0);
        this.previewLayout.AutoSize = true;
        this.previewLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.previewLayout.Dock = System.Windows.Forms.DockStyle.Top;
        this.previewLayout.ColumnCount = 2;
        this.previewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.previewLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.previewLayout.Controls.Add(this.previewLabel, 0, 0);
        this.previewLayout.Controls.Add(this.previewPanel, 1, 0);
        this.previewLayout.RowCount = 1;
        this.previewLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.directionLayout.AutoSize = true;
        this.directionLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.directionLayout.Dock = System.Windows.Forms.DockStyle.Top;
        this.directionLayout.ColumnCount = 4;
        this.directionLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.directionLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.directionLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.directionLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.directionLayout.Controls.Add(this.negativeValueButton, 0, 0);
        this.directionLayout.Controls.Add(this.barDirectionLabel, 2, 0);
        this.directionLayout.Controls.Add(this.barDirectionCombo, 3, 0);
        this.directionLayout.RowCount = 1;
        this.directionLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.directionLayout.Margin = System.Windows.Forms.Padding.Empty;
        this.appearanceLayout.AutoSize = true;
        this.appearanceLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.appearanceLayout.Dock = System.Windows.Forms.DockStyle.Top;
        this.appearanceLayout.ColumnCount = 1;
        this.appearanceLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.appearanceLayout.Controls.Add(this.valuesLayout, 0, 0);
        this.appearanceLayout.Controls.Add(this.barAppearanceLabel, 0, 1);
        this.appearanceLayout.Controls.Add(this.barAppearanceLayout, 0, 2);
        this.appearanceLayout.Controls.Add(this.directionLayout, 0, 3);
        this.appearanceLayout.Controls.Add(this.previewLayout, 0, 4);
        this.appearanceLayout.RowCount = 5;
        this.appearanceLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.appearanceLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.appearanceLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.appearanceLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.appearanceLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.HeaderLayout.Controls.Add(this.showBarOnlyCheckBox, 2, 1);
        this.MainLayout.AutoSize = true;
        this.MainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.MainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
        this.MainLayout.ColumnStyles.Clear();
        this.MainLayout.ColumnCount = 1;
        this.MainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.MainLayout.RowStyles.Clear();
        this.MainLayout.RowCount = 2;
        this.MainLayout.Controls.Clear();
        this.MainLayout.Controls.Add(this.HeaderLayout, 0, 0);
        this.MainLayout.Controls.Add(this.appearanceLayout, 0, 1);
        this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.Name = "CFAllCellsDataBarEditEditor";
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoSize = true;
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Dock = System.Windows.Forms.DockStyle.Top;
        this.previewPanel.ResumeLayout(false);
        this.previewPanel.PerformLayout();
        this.valuesLayout.ResumeLayout(false);
        this.valuesLayout.PerformLayout();
        this.barAppearanceLayout.ResumeLayout(false);
        this.barAppearanceLayout.PerformLayout();
        this.directionLayout.ResumeLayout(false);
        this.directionLayout.PerformLayout();
        this.appearanceLayout.ResumeLayout(false);
        this.appearanceLayout.PerformLayout();
        this.HeaderLayout.ResumeLayout(false);
        this.HeaderLayout.PerformLayout();
        this.MainLayout.ResumeLayout(false);
        this.MainLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
