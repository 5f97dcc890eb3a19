/*
 * Edits a two- or three-color scale conditional formatting rule in a panel built on
 * AllCellsRuleEditor. The constructor builds the controls and fills the three type combos. It
 * links each type combo to its value box through Tag, then loads a rule or applies add-mode
 * defaults. LoadRule copies a rule's minimum, maximum and, for three-color rules, midpoint into
 * the controls. SaveRule checks the entered values and writes them back; GetRule creates a new
 * rule of the selected style and fills it through SaveRule. Switching the format style shows or
 * hides the midpoint column, and the preview panel paints a horizontal gradient from the picked
 * colors.
 */
#pragma warning disable 1591
using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using System.Drawing.Drawing2D;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.CalcEngine;

using Excel = GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

#region ColorScaleEditor
/// <summary>
/// 3 Color or 2 Color scale conditional formatting editor
/// </summary>
internal class ColorScaleEditor : AllCellsRuleEditor
{
    // Label texts
    private static string sLabelMinimumText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelMinimumText");
    /// <summary>
    /// The label texts are loaded once per type and reused at run time: LoadRule and OnTypeChanged
    /// wrap the minimum, midpoint and maximum texts in parentheses as placeholder values.
    /// </summary>
    private static string sLabelValueText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelValueText");
    private static string sLabelColorText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelColorText");
    private static string sLabelMidPointText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelMidPointText");
    private static string sLabelMaximumText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelMaximumText");
    private static string sLabelPreviewText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelPreviewText");
    private static string sLabelTypeText = SpreadResources.ResourceStrings2.GetString("CFAllCellsColorScaleEditEditor.LabelTypeText");

    #region Fields
    /// <summary>
    /// Disposed in Dispose when it is not null.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Label lblType;
    /// <summary>
    /// Its Tag is set to MinTextBox in the constructor, which is how OnTypeChanged finds the box to
    /// update; cmbTypeMid and cmbTypeMax are paired the same way.
    /// </summary>
    private NameStyleComboBox cmbTypeMin;
    private System.Windows.Forms.Label lblMinimum;
    private System.Windows.Forms.Label lblValue;
    /// <summary>
    /// Besides normal clicks, its drop-down is opened from ProcessCmdKey when C is pressed.
    /// </summary>
    internal FarPoint.Win.Spread.Controls.ColorPicker MinColorPicker;
    private System.Windows.Forms.Label lblColor;
    private FarPoint.Win.Spread.Controls.ColorPicker cmbColorMid;
    private System.Windows.Forms.Label lblMidPoint;
    private NameStyleComboBox cmbTypeMid;
    private FarPoint.Win.Spread.Controls.ColorPicker cmbColorMax;
    private System.Windows.Forms.Label lblMaximum;
    private NameStyleComboBox cmbTypeMax;
    private System.Windows.Forms.Label lblPreview;
    private System.Windows.Forms.Panel pnlPreview;
    internal FarPoint.Win.Spread.ModelessTextBox MinTextBox;
    private FarPoint.Win.Spread.ModelessTextBox txtMidValue;
    private FarPoint.Win.Spread.ModelessTextBox txtMaxValue;
    private System.Windows.Forms.TableLayoutPanel tblCFAllCellsColorScale;
    private System.Windows.Forms.TableLayoutPanel tblPreview;
    #endregion

    #region Constructor
    /// <summary>
    /// Create a new all cells format dialog
    /// </summary>
    /// <param name="owner">owner form</param>
    /// <param name="isAddCF">indicates if it is invoked from addCF button</param>
    public ColorScaleEditor(ConditionalFormatEditForm owner, bool isAddCF)
        : this(owner, null)
    {
        // The delegated constructor has already selected the two-color text, because it loaded a
        // null rule; this line replaces that choice in add mode.
        if (isAddCF)
        {
            this.FormatStyleCombo.SelectedItem = AllCellsRuleEditor.ThreeColorScaleText;
        }
        else
        {
            this.FormatStyleCombo.SelectedItem = AllCellsRuleEditor.TwoColorScaleText;
        }

        // Runs last, so its types and colors overwrite the combo defaults set by the delegated
        // constructor.
        this.SetDefaultColors(isAddCF);
    }

    /// <summary>
    /// Create a new all cells format dialog
    /// </summary>
    /// <param name="owner">owner form</param>
    /// <param name="conditionalFormattingRule"></param>
    public ColorScaleEditor(ConditionalFormatEditForm owner, TwoColorScaleConditionalFormattingRule conditionalFormattingRule)
        : base(owner)
    {
        // Must run first, since every following line uses the controls it creates.
        InitializeComponent();

        #region Resource text
        this.lblMinimum.Text = ColorScaleEditor.sLabelMinimumText;
        this.lblValue.Text = ColorScaleEditor.sLabelValueText;
        this.lblColor.Text = ColorScaleEditor.sLabelColorText;
        this.lblMidPoint.Text = ColorScaleEditor.sLabelMidPointText;
        this.lblMaximum.Text = ColorScaleEditor.sLabelMaximumText;
        this.lblPreview.Text = ColorScaleEditor.sLabelPreviewText;
        this.lblType.Text = ColorScaleEditor.sLabelTypeText;

        #endregion
        // The workbook is needed to attach each color picker before its standard items are
        // generated.
        var workbook = (Excel.Workbook)owner.ActiveInnerTextBox.AsWorkbook();

        // color pickers
        this.cmbColorMax.Attach(workbook);
        this.cmbColorMax.GenerateStandardItems(FarPoint.Win.Spread.Controls.ColorPicker.StandardColorSet.FillEffects);
        this.MinColorPicker.Attach(workbook);
        this.MinColorPicker.GenerateStandardItems(FarPoint.Win.Spread.Controls.ColorPicker.StandardColorSet.FillEffects);
        this.cmbColorMid.Attach(workbook);
        this.cmbColorMid.GenerateStandardItems(FarPoint.Win.Spread.Controls.ColorPicker.StandardColorSet.FillEffects);

        // min value
        this.cmbTypeMin.Items.Add(ConditionalFormattingValueType.Min);
        this.cmbTypeMin.Items.Add(ConditionalFormattingValueType.Number);
        this.cmbTypeMin.Items.Add(ConditionalFormattingValueType.Percent);
        this.cmbTypeMin.Items.Add(ConditionalFormattingValueType.Formula);
        this.cmbTypeMin.Items.Add(ConditionalFormattingValueType.Percentile);
        // Tag is assigned before SelectedItem, because setting SelectedItem raises
        // SelectedIndexChanged and OnTypeChanged casts Tag to the value box; here it writes the
        // parenthesised minimum text into MinTextBox.
        this.cmbTypeMin.Tag = this.MinTextBox;
        this.cmbTypeMin.SelectedItem = ConditionalFormattingValueType.Min;

        // midpoint value
        this.cmbTypeMid.Items.Add(ConditionalFormattingValueType.Number);
        this.cmbTypeMid.Items.Add(ConditionalFormattingValueType.Percent);
        this.cmbTypeMid.Items.Add(ConditionalFormattingValueType.Formula);
        this.cmbTypeMid.Items.Add(ConditionalFormattingValueType.Percentile);
        this.cmbTypeMid.Tag = this.txtMidValue;
        this.cmbTypeMid.SelectedItem = ConditionalFormattingValueType.Number;

        // max value
        this.cmbTypeMax.Items.Add(ConditionalFormattingValueType.Max);
        this.cmbTypeMax.Items.Add(ConditionalFormattingValueType.Number);
        this.cmbTypeMax.Items.Add(ConditionalFormattingValueType.Percent);
        this.cmbTypeMax.Items.Add(ConditionalFormattingValueType.Formula);
        this.cmbTypeMax.Items.Add(ConditionalFormattingValueType.Percentile);
        this.cmbTypeMax.Tag = this.txtMaxValue;
        this.cmbTypeMax.SelectedItem = ConditionalFormattingValueType.Max;

        // With a null rule the defaults above are kept; otherwise the rule's values overwrite
        // them.
        LoadRule(conditionalFormattingRule);
        // ThreeColorScaleConditionalFormattingRule is tested as a kind of
        // TwoColorScaleConditionalFormattingRule here and in LoadRule and SaveRule. Any rule that
        // is not three-color selects the two-color style.
        if (conditionalFormattingRule is ThreeColorScaleConditionalFormattingRule)
        {
            this.FormatStyleCombo.SelectedItem = AllCellsRuleEditor.ThreeColorScaleText;
        }
        else
        {
            this.FormatStyleCombo.SelectedItem = AllCellsRuleEditor.TwoColorScaleText;
        }
    }
    #endregion

    #region Overrides

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Only keys that InputFormulaForm.NeedProcessKey accepts for the focused control are
        // handled here; everything else goes straight to the base class.
        bool bNeedProcessKey = GrapeCity.Spreadsheet.DataVisualization.InputFormulaForm.NeedProcessKey(keyData, this.ActiveControl);

        if (bNeedProcessKey)
        {
            // Masking with KeyCode removes the modifier bits, so C matches whatever modifiers
            // NeedProcessKey accepted.
            Keys k = (keyData & Keys.KeyCode);

            if (k == Keys.C)
            {
                this.MinColorPicker.ShowDropDown();
                // Returning true consumes the key, so the base class never sees it.
                return true;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    /// <summary>
    /// Get value to be used in editor
    /// </summary>
    /// <param name="duValue"></param>
    /// <returns></returns>
    private string GetValueText(ConditionalFormattingColorValue duValue)
    {
        // Stays empty when duValue is null, which LoadRule shows as an empty value box.
        string sResultText = string.Empty;

        if (duValue != null)
        {
            // Numbers are shown as their plain ToString text, for example 50 shows as "50".
            if (CalcConvert.IsNumber(duValue.Value))
            {
                sResultText = duValue.Value.ToString();
            }
            else
            {
                string s = duValue.Value == null ? string.Empty : duValue.Value.ToString();
                // A lone "=" has length 1, so it does not count as already prefixed.
                bool bStartsWithFormula = !string.IsNullOrEmpty(s) && s.Length > 1 && s.StartsWith("=");
                // A null Value skips parsing. Otherwise the text is tried as a formula, with "="
                // added when missing, against the active text box, start sheet and owner spread
                // for the value's type.
                bool bFomular = duValue.Value == null ? false : ConditionalFormattingUtils.TryParseRuleValue(EditForm.ActiveInnerTextBox, EditForm.StartSheet2, EditForm.OwnerSpread, bStartsWithFormula ? s : "=" + s, duValue.Type);

                if (bFomular)
                {
                    // For example a stored "A1" that parses gives "=A1"; "=A1" is kept as it is.
                    sResultText = bStartsWithFormula ? s : "=" + s;
                }
                else
                {
                    // Text that does not parse is still shown with a leading "=".
                    if (duValue.Value != null)
                    {
                        sResultText = "=" + s;
                    }
                }
            }
        }
        return sResultText;
    }

    /// <summary>
    /// Set default value to UI control.
    /// </summary>
    /// <param name="conditionalFormattingRule">Selected conditional formatting rule.</param>
    public override void LoadRule(IConditionalFormattingRule conditionalFormattingRule)
    {
        // The base class handles the shared state first; a null rule then leaves every control
        // unchanged.
        base.LoadRule(conditionalFormattingRule);

        if (conditionalFormattingRule != null)
        {
            var workbook = (Excel.Workbook)this.EditForm.ActiveInnerTextBox.AsWorkbook();

            if (conditionalFormattingRule is TwoColorScaleConditionalFormattingRule)
            {
                TwoColorScaleConditionalFormattingRule twoColorScaleCFRule = ((TwoColorScaleConditionalFormattingRule)conditionalFormattingRule);

                // min value
                ConditionalFormattingColorValue duValue = null;
                duValue = twoColorScaleCFRule.MinValue;
                // Each end's color is copied even when its value is null, so only the type and
                // text fall back to the placeholder.
                this.MinColorPicker.Color = twoColorScaleCFRule.MinValue.Color.ToColorData();
                if (duValue != null && duValue.Value != null)
                {
                    // The type is selected before the text is written. Setting SelectedItem fires
                    // OnTypeChanged, which writes a default such as "0" that the next line must
                    // replace.
                    this.cmbTypeMin.SelectedItem = duValue.Type;
                    this.MinTextBox.Text = GetValueText(duValue);
                }
                else
                {
                    // When Value is null the type combo keeps its current selection, and the box
                    // shows the parenthesised label.
                    this.MinTextBox.Text = "(" + sLabelMinimumText + ")";
                }

                // max value
                duValue = twoColorScaleCFRule.MaxValue;
                this.cmbColorMax.Color = twoColorScaleCFRule.MaxValue.Color.ToColorData();
                if (duValue != null && duValue.Value != null)
                {
                    this.cmbTypeMax.SelectedItem = duValue.Type;
                    this.txtMaxValue.Text = GetValueText(duValue);
                }
                else
                {
                    this.txtMaxValue.Text = "(" + sLabelMaximumText + ")";
                }

                // Only three-color rules carry a midpoint; for two-color rules the midpoint
                // controls keep their current values.
                if (conditionalFormattingRule is ThreeColorScaleConditionalFormattingRule)
                {
                    // mid value
                    ThreeColorScaleConditionalFormattingRule threeColorScaleCFRule = ((ThreeColorScaleConditionalFormattingRule)conditionalFormattingRule);
                    duValue = threeColorScaleCFRule.MidValue;
                    this.cmbColorMid.Color = threeColorScaleCFRule.MidValue.Color.ToColorData();
                    if (duValue != null && duValue.Value != null)
                    {
                        this.cmbTypeMid.SelectedItem = duValue.Type;
                        this.txtMidValue.Text = GetValueText(duValue);
                    }
                    else
                    {
                        this.txtMidValue.Text = "(" + sLabelMidPointText + ")";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Create conditional value with formula parser.
    /// </summary>
    /// <param name="cfRule">Formula parser source.</param>
    /// <param name="color">Font color.</param>
    /// <param name="strValue">Percent value.</param>
    /// <param name="valueType">Value type.</param>
    /// <returns>Conditional value.</returns>
    private ConditionalFormattingColorValue CreateConditionalValue(IConditionalFormattingRule cfRule, System.Drawing.Color color, string strValue, ConditionalFormattingValueType valueType)
    {
        // Text starting with "=" is resolved as a formula whatever the selected type. The returned
        // value still records the selected type, so "=A1" under Number is resolved as a formula
        // but stored as Number.
        object objValue = ConditionalFormattingUtils.ResolveValueForRule(EditForm.ActiveInnerTextBox, EditForm.StartSheet2, cfRule, strValue, strValue.StartsWith("=") ? ConditionalFormattingValueType.Formula : valueType);
        return new ConditionalFormattingColorValue(color, objValue, valueType);
    }

    /// <summary>
    /// Returns false only when neither side is Formula, both values are numbers, and the first,
    /// lower bound is greater than the second. For example 60 against 50 fails, 50 against 50
    /// passes, and non-numeric text such as "(Minimum)" or "=A1" passes.
    /// </summary>
    private bool ValidateFormulaRanceValue(object dValue, object objMinPercent, ConditionalFormattingValueType minPercentType, ConditionalFormattingValueType percentType)
    {
        if (minPercentType == ConditionalFormattingValueType.Formula || percentType == ConditionalFormattingValueType.Formula)
        {
            return true;
        }
        if (CalcConvert.IsNumber(dValue) && CalcConvert.IsNumber(objMinPercent) && ((double)dValue) > (double)objMinPercent)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Fills a conditional format from the condition editor
    /// </summary>
    public override void SaveRule(IConditionalFormattingRule conditionalFormattingRule)
    {
        // The base class saves shared state first; a null rule or a rule that is not two-color
        // gets nothing more.
        base.SaveRule(conditionalFormattingRule);

        if (conditionalFormattingRule != null)
        {
            var workbook = (Excel.Workbook)this.EditForm.ActiveInnerTextBox.AsWorkbook();

            if (conditionalFormattingRule is TwoColorScaleConditionalFormattingRule)
            {
                // Percentile ends may not hold a leading-"=" formula; this is checked before
                // anything is written to the rule.
                if (((ConditionalFormattingValueType)this.cmbTypeMin.SelectedItem == ConditionalFormattingValueType.Percentile
                                        && this.MinTextBox.Text.StartsWith("="))
                    || ((ConditionalFormattingValueType)this.cmbTypeMax.SelectedItem == ConditionalFormattingValueType.Percentile
                                        && this.txtMaxValue.Text.StartsWith("=")))
                {
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ColorScaleDataBar.CannotAddConditionalFormatting."));
                }

                TwoColorScaleConditionalFormattingRule twoColorScaleCFRule = ((TwoColorScaleConditionalFormattingRule)conditionalFormattingRule);
                System.Drawing.Color colorMin = this.MinColorPicker.Color.ToDrawingColor(workbook);

                //Min value
                EditForm.UpdateFormulaReference(this.MinTextBox);
                EditForm.UpdateFormulaReference(this.txtMaxValue);
                string sMinValue = this.MinTextBox.Text;
                // Each box is parsed once; the results feed both the ordering checks and the
                // decision whether to prefix "=" below.
                object objMinPercent = ConditionalFormattingUtils.ParseNumberOrString(this.MinTextBox.Text);
                object objMaxPercent = ConditionalFormattingUtils.ParseNumberOrString(this.txtMaxValue.Text);

                ConditionalFormattingValueType minPropertyType;
                if (conditionalFormattingRule is ThreeColorScaleConditionalFormattingRule)
                {
                    // Mid value
                    object objMidPercent = ConditionalFormattingUtils.ParseNumberOrString(this.txtMidValue.Text);
                    // For three-color rules the order checked is minimum ≤ midpoint, then midpoint
                    // ≤ maximum, then minimum ≤ maximum. For example minimum 10 and midpoint 5
                    // raises the midpoint-smaller-than-minimum message.
                    if (!ValidateFormulaRanceValue(objMinPercent, objMidPercent, (ConditionalFormattingValueType)this.cmbTypeMin.SelectedItem, (ConditionalFormattingValueType)this.cmbTypeMid.SelectedItem))
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ColorScaleDataBar.MidPointSmallerThanMinimum"));
                    }

                    if (!ValidateFormulaRanceValue(objMidPercent, objMaxPercent, (ConditionalFormattingValueType)this.cmbTypeMid.SelectedItem, (ConditionalFormattingValueType)this.cmbTypeMax.SelectedItem))
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ColorScaleDataBar.MaximumnSmallerThanMidPoint"));
                    }

                    // A Percentile midpoint between two Formula ends must be a plain number;
                    // otherwise the rule is rejected.
                    if ((ConditionalFormattingValueType)this.cmbTypeMin.SelectedItem == ConditionalFormattingValueType.Formula
                        && (ConditionalFormattingValueType)this.cmbTypeMax.SelectedItem == ConditionalFormattingValueType.Formula
                        && (ConditionalFormattingValueType)this.cmbTypeMid.SelectedItem == ConditionalFormattingValueType.Percentile
                        && !CalcConvert.IsNumber(objMidPercent))
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ColorScaleDataBar.CannotAddConditionalFormatting."));
                    }
                }
                // This check also runs for two-color rules and is the only order check they get.
                if (!ValidateFormulaRanceValue(objMinPercent, objMaxPercent, (ConditionalFormattingValueType)this.cmbTypeMin.SelectedItem, (ConditionalFormattingValueType)this.cmbTypeMax.SelectedItem))
                {
                    throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ColorScaleDataBar.MaximumnSmallerThanMinimum"));
                }

                // The same variable holds the minimum, then the maximum, then the midpoint type.
                minPropertyType = (ConditionalFormattingValueType)this.cmbTypeMin.SelectedItem;
                try
                {
                    // Under Formula, text without a leading "=" that parses as a number gets "="
                    // prepended ("5" becomes "=5"). Non-numeric text such as "A1" is passed as it
                    // is and resolved as a formula because the type is Formula.
                    if (minPropertyType == ConditionalFormattingValueType.Formula && !string.IsNullOrEmpty(sMinValue) && !sMinValue.StartsWith("="))
                    {
                        if (!CalcConvert.IsNumber(objMinPercent))
                        {
                            twoColorScaleCFRule.MinValue = CreateConditionalValue(conditionalFormattingRule, colorMin, sMinValue, minPropertyType);
                        }
                        else
                        {
                            twoColorScaleCFRule.MinValue = CreateConditionalValue(conditionalFormattingRule, colorMin, "=" + sMinValue, minPropertyType);
                        }
                    }
                    else
                    {
                        twoColorScaleCFRule.MinValue = CreateConditionalValue(conditionalFormattingRule, colorMin, sMinValue, minPropertyType);
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    throw new System.ArgumentOutOfRangeException(string.Empty, SpreadResources.ResourceStrings2.GetString("TwoColorScaleConditionalFormattingRule.MinPercentException"));
                }
                // Max value
                colorMin = this.cmbColorMax.Color.ToDrawingColor(workbook);
                string sMaxValue = this.txtMaxValue.Text;
                minPropertyType = (ConditionalFormattingValueType)this.cmbTypeMax.SelectedItem;
                try
                {
                    if (minPropertyType == ConditionalFormattingValueType.Formula && !string.IsNullOrEmpty(sMaxValue) && !sMaxValue.StartsWith("="))
                    {
                        if (!CalcConvert.IsNumber(objMaxPercent))
                        {
                            twoColorScaleCFRule.MaxValue = CreateConditionalValue(conditionalFormattingRule, colorMin, sMaxValue, minPropertyType);
                        }
                        else
                        {
                            twoColorScaleCFRule.MaxValue = CreateConditionalValue(conditionalFormattingRule, colorMin, "=" + sMaxValue, minPropertyType);
                        }
                    }
                    else
                    {
                        twoColorScaleCFRule.MaxValue = CreateConditionalValue(conditionalFormattingRule, colorMin, sMaxValue, minPropertyType);
                    }
                }
                catch (System.ArgumentOutOfRangeException)
                {
                    throw new System.ArgumentOutOfRangeException(string.Empty, SpreadResources.ResourceStrings2.GetString("TwoColorScaleConditionalFormattingRule.MaxPercentException"));
                }

                // The midpoint is written only when the style combo shows the three-color text,
                // compared by reference to the shared string, and the rule object is three-color.
                if (this.FormatStyleCombo.SelectedItem == (object)AllCellsRuleEditor.ThreeColorScaleText && conditionalFormattingRule is ThreeColorScaleConditionalFormattingRule)
                {
                    // This check runs after the minimum and maximum have already been assigned, so
                    // an exception here leaves the rule with its new ends but its old midpoint.
                    if ((ConditionalFormattingValueType)this.cmbTypeMid.SelectedItem == ConditionalFormattingValueType.Percentile
                                        && this.txtMidValue.Text.StartsWith("="))
                    {
                        throw new ArgumentException(SpreadResources.ResourceStrings2.GetString("ConditionalFormattingValue.ColorScaleDataBar.CannotAddConditionalFormatting."));
                    }
                    ThreeColorScaleConditionalFormattingRule threeColorScaleCFRule = ((ThreeColorScaleConditionalFormattingRule)conditionalFormattingRule);

                    minPropertyType = (ConditionalFormattingValueType)this.cmbTypeMid.SelectedItem;
                    var linePatternTemp = this.cmbColorMid.Color.ToDrawingColor(workbook);
                    EditForm.UpdateFormulaReference(this.txtMidValue);
                    string sMidValue = this.txtMidValue.Text;
                    try
                    {
                        if (minPropertyType == ConditionalFormattingValueType.Formula && !string.IsNullOrEmpty(sMidValue) && !sMidValue.StartsWith("="))
                        {
                            // The midpoint text is parsed again here because objMidPercent exists
                            // only inside the earlier validation block.
                            object dMidPercent = ConditionalFormattingUtils.ParseNumberOrString(sMidValue);
                            if (!CalcConvert.IsNumber(dMidPercent))
                            {
                                threeColorScaleCFRule.MidValue = CreateConditionalValue(conditionalFormattingRule, linePatternTemp, sMidValue, minPropertyType);
                            }
                            else
                            {
                                threeColorScaleCFRule.MidValue = CreateConditionalValue(conditionalFormattingRule, linePatternTemp, "=" + sMidValue, minPropertyType);
                            }
                        }
                        else
                        {
                            threeColorScaleCFRule.MidValue = CreateConditionalValue(conditionalFormattingRule, linePatternTemp, sMidValue, minPropertyType);
                        }
                    }
                    catch (System.ArgumentOutOfRangeException)
                    {
                        // Same rethrow pattern as the minimum and maximum, with the midpoint
                        // message.
                        throw new System.ArgumentOutOfRangeException(string.Empty, SpreadResources.ResourceStrings2.GetString("TwoColorScaleConditionalFormattingRule.MidPercentException"));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the conditional formatting rule from the editor
    /// </summary>
    /// <returns></returns>
    public override IConditionalFormattingRule GetRule()
    {
        IConditionalFormattingRule cFRule;
        // The two-color text yields a two-color rule; any other selection yields a three-color
        // rule.
        if (this.FormatStyleCombo.SelectedItem == (object)AllCellsRuleEditor.TwoColorScaleText)
        {
            cFRule = new TwoColorScaleConditionalFormattingRule(true);
        }
        else
        {
            cFRule = new ThreeColorScaleConditionalFormattingRule(true);
        }

        // Validation exceptions from SaveRule reach the caller, and no rule is returned.
        this.SaveRule(cFRule);

        return cFRule;
    }

    /// <summary>
    /// Set editor controls properties.
    /// </summary>
    /// <param name="enableThreeColorScale">indicates that it is in enable three colors scale state</param>
    private void ShowMidPoint(bool enableThreeColorScale)
    {
        // Midpoint values are reset only when the column is being shown. Hiding it leaves the
        // current midpoint type, text and color in place.
        if (enableThreeColorScale)
        {
            this.InitMidValue(true);
        }

        this.lblMidPoint.Visible = enableThreeColorScale;
        this.cmbTypeMid.Visible = enableThreeColorScale;
        this.txtMidValue.Visible = enableThreeColorScale;
        this.cmbColorMid.Visible = enableThreeColorScale;

        // Repainting makes OnPaintPreviewPanel redraw with two or three color stops.
        this.pnlPreview.Invalidate();
    }
    #endregion

    #region dispose
    /// <summary>
    /// Dispose all unmanaged components
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Only managed components are released when disposing; base disposal runs in both
            // cases.
            if (this.components != null) this.components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Lays out a 4-column, 5-row table. Row 0 holds the minimum, midpoint and maximum headers;
    /// rows 1 to 3 hold the type combos, value boxes and color pickers; the preview row spans all
    /// four columns. Column 0 sizes to its labels and the other three share the width at 33.3%
    /// each. Value boxes report focus to EditForm through OnFocused and OnRangeRefBoxLeaveFocus.
    /// The tab-order block reassigns TabIndex after the per-control values, so the last assignment
    /// wins; the color pickers end at 9, 10 and 11.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblCFAllCellsColorScale = new System.Windows.Forms.TableLayoutPanel();
        this.tblPreview = new System.Windows.Forms.TableLayoutPanel();
        this.txtMaxValue = new FarPoint.Win.Spread.ModelessTextBox();
        this.txtMidValue = new FarPoint.Win.Spread.ModelessTextBox();
        this.MinTextBox = new FarPoint.Win.Spread.ModelessTextBox();
        this.pnlPreview = new System.Windows.Forms.Panel();
        this.lblPreview = new System.Windows.Forms.Label();
        this.cmbColorMax = new FarPoint.Win.Spread.Controls.ColorPicker();
        this.lblMaximum = new System.Windows.Forms.Label();
        this.cmbTypeMax = new NameStyleComboBox();
        this.cmbColorMid = new FarPoint.Win.Spread.Controls.ColorPicker();
        this.lblMidPoint = new System.Windows.Forms.Label();
        this.cmbTypeMid = new NameStyleComboBox();
        this.MinColorPicker = new FarPoint.Win.Spread.Controls.ColorPicker();
        this.lblColor = new System.Windows.Forms.Label();
        this.lblValue = new System.Windows.Forms.Label();
        this.lblMinimum = new System.Windows.Forms.Label();
        this.cmbTypeMin = new NameStyleComboBox();
        this.lblType = new System.Windows.Forms.Label();
        this.SuspendLayout();
        this.MainLayout.SuspendLayout();
        this.HeaderLayout.SuspendLayout();
        this.tblCFAllCellsColorScale.SuspendLayout();
        this.tblPreview.SuspendLayout();
        this.pnlPreview.SuspendLayout();
        //
        // txtMaxValue
        //
        this.txtMaxValue.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtMaxValue.DisableText = "";
        this.txtMaxValue.IsCompact = false;
        this.txtMaxValue.LastText = "";
        this.txtMaxValue.Name = "txtMaxValue";
        this.txtMaxValue.Size = new System.Drawing.Size(140, 21);
        this.txtMaxValue.TabIndex = 10;
        this.txtMaxValue.Enter += new System.EventHandler(this.OnFocused);
        this.txtMaxValue.Leave += new System.EventHandler(this.OnRangeRefBoxLeaveFocus);
        this.txtMaxValue.AutoExcludeSheetName = true;
        this.txtMaxValue.PreferModifyRangeReference = false;
        //
        // txtMidValue
        //
        this.txtMidValue.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtMidValue.DisableText = "";
        this.txtMidValue.IsCompact = false;
        this.txtMidValue.LastText = "";
        this.txtMidValue.Name = "txtMidValue";
        this.txtMidValue.Size = new System.Drawing.Size(140, 21);
        this.txtMidValue.TabIndex = 9;
        this.txtMidValue.Enter += new System.EventHandler(this.OnFocused);
        this.txtMidValue.Leave += new System.EventHandler(this.OnRangeRefBoxLeaveFocus);
        this.txtMidValue.AutoExcludeSheetName = true;
        this.txtMidValue.PreferModifyRangeReference = false;
        //
        // MinTextBox
        //
        this.MinTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
        this.MinTextBox.DisableText = "";
        this.MinTextBox.IsCompact = false;
        this.MinTextBox.LastText = "";
        this.MinTextBox.Name = "txtMinValue";
        this.MinTextBox.Size = new System.Drawing.Size(140, 21);
        this.MinTextBox.TabIndex = 8;
        this.MinTextBox.Enter += new System.EventHandler(this.OnFocused);
        this.MinTextBox.Leave += new System.EventHandler(this.OnRangeRefBoxLeaveFocus);
        this.MinTextBox.AutoExcludeSheetName = true;
        this.MinTextBox.PreferModifyRangeReference = false;
        //
        // pnlPreview
        //
        this.pnlPreview.BackColor = System.Drawing.Color.White;
        this.pnlPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.pnlPreview.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlPreview.Name = "pnlPreview";
        this.pnlPreview.Size = new System.Drawing.Size(200, 26);
        this.pnlPreview.TabIndex = 16;
        this.pnlPreview.Paint += new System.Windows.Forms.PaintEventHandler(this.OnPaintPreviewPanel);
        //
        // lblPreview
        //
        this.lblPreview.AutoSize = true;
        this.lblPreview.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.lblPreview.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblPreview.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblPreview.Name = "lblPreview";
        this.lblPreview.MinimumSize = new System.Drawing.Size(0, 21);
        this.lblPreview.TabIndex = 15;
        this.lblPreview.Text = "Preview:";
        //
        // cmbColorMax
        //
        this.cmbColorMax.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmbColorMax.Name = "cmbColorMax";
        this.cmbColorMax.Size = new System.Drawing.Size(140, 21);
        this.cmbColorMax.TabIndex = 14;
        this.cmbColorMax.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(this.OnColorSelected);
        //
        // lblMaximum
        //
        this.lblMaximum.AutoSize = true;
        this.lblMaximum.Name = "lblMaximum";
        this.lblMaximum.MinimumSize = new System.Drawing.Size(0, 21);
        this.lblMaximum.TabIndex = 2;
        this.lblMaximum.Text = "Maximum";
        this.lblMaximum.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        //
        // cmbTypeMax
        //
        this.cmbTypeMax.AutoSize = true;
        this.cmbTypeMax.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.cmbTypeMax.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbTypeMax.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.cmbTypeMax.FormattingEnabled = true;
        this.cmbTypeMax.Name = "cmbTypeMax";
        this.cmbTypeMax.Size = new System.Drawing.Size(140, 21);
        this.cmbTypeMax.TabIndex = 6;
        this.cmbTypeMax.SelectedIndexChanged += new System.EventHandler(this.OnTypeChanged);
        //
        // cmbColorMid
        //
        this.cmbColorMid.Dock = System.Windows.Forms.DockStyle.Fill;
        this.cmbColorMid.Name = "cmbColorMid";
        this.cmbColorMid.Size = new System.Drawing.Size(140, 21);
        this.cmbColorMid.TabIndex = 13;
        this.cmbColorMid.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(this.OnColorSelected);
        //
        // lblMidPoint
        //
        this.lblMidPoint.AutoSize = true;
        this.lblMidPoint.Name = "lblMidPoint";
        this.lblMidPoint.MinimumSize = new System.Drawing.Size(0, 21);
        this.lblMidPoint.TabIndex = 1;
        this.lblMidPoint.Text = "Midpoint";
        this.lblMidPoint.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        //
        // cmbTypeMid
        //
        this.cmbTypeMid.AutoSize = true;
        this.cmbTypeMid.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.cmbTypeMid.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbTypeMid.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.cmbTypeMid.FormattingEnabled = true;
        this.cmbTypeMid.Name = "cmbTypeMid";
        this.cmbTypeMid.Size = new System.Drawing.Size(140, 21);
        this.cmbTypeMid.TabIndex = 5;
        this.cmbTypeMid.SelectedIndexChanged += new System.EventHandler(this.OnTypeChanged);
        //
        // MinColorPicker
        //
        this.MinColorPicker.Dock = System.Windows.Forms.DockStyle.Fill;
        this.MinColorPicker.BackColor = System.Drawing.SystemColors.Window;
        this.MinColorPicker.Name = "cmbColorMin";
        this.MinColorPicker.Size = new System.Drawing.Size(140, 21);
        this.MinColorPicker.TabIndex = 12;
        this.MinColorPicker.ColorSelected += new FarPoint.Win.Spread.QueryValueHandler(this.OnColorSelected);
        //
        // lblColor
        //
        this.lblColor.Name = "lblColor";
        this.lblColor.AutoSize = true;
        this.lblColor.MinimumSize = new System.Drawing.Size(0, 21);
        this.lblColor.TabIndex = 11;
        this.lblColor.Text = "&Color:";
        this.lblColor.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblColor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblValue
        //
        this.lblValue.Name = "lblValue";
        this.lblValue.AutoSize = true;
        this.lblValue.MinimumSize = new System.Drawing.Size(0, 21);
        this.lblValue.TabIndex = 7;
        this.lblValue.Text = "&Value:";
        this.lblValue.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // lblMinimum
        //
        this.lblMinimum.AutoSize = true;
        this.lblMinimum.Name = "lblMinimum";
        this.lblMinimum.MinimumSize = new System.Drawing.Size(0, 21);
        this.lblMinimum.TabIndex = 0;
        this.lblMinimum.Text = "Minimum";
        this.lblMinimum.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
        this.lblMinimum.Dock = System.Windows.Forms.DockStyle.Fill;
        //
        // cmbTypeMin
        //
        this.cmbTypeMin.AutoSize = true;
        this.cmbTypeMin.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        this.cmbTypeMin.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cmbTypeMin.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.cmbTypeMin.FormattingEnabled = true;
        this.cmbTypeMin.Name = "cmbTypeMin";
        this.cmbTypeMin.Size = new System.Drawing.Size(140, 21);
        this.cmbTypeMin.TabIndex = 4;
        this.cmbTypeMin.SelectedIndexChanged += new System.EventHandler(this.OnTypeChanged);
        //
        // lblType
        //
        this.lblType.Name = "lblType";
        this.lblType.AutoSize = true;
        this.lblType.MinimumSize = new System.Drawing.Size(0, 21);
        this.lblType.TabIndex = 3;
        this.lblType.Text = "&Type:";
        this.lblType.Dock = System.Windows.Forms.DockStyle.Left;
        this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        //
        // tblCFAllCellsColorScale
        //
        this.tblCFAllCellsColorScale.AutoSize = true;
        this.tblCFAllCellsColorScale.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblCFAllCellsColorScale.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblCFAllCellsColorScale.ColumnCount = 4;
        this.tblCFAllCellsColorScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblCFAllCellsColorScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.tblCFAllCellsColorScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.tblCFAllCellsColorScale.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.3F));
        this.tblCFAllCellsColorScale.Controls.Add(this.lblMinimum, 1, 0);
        this.tblCFAllCellsColorScale.Controls.Add(this.lblMidPoint, 2, 0);
        this.tblCFAllCellsColorScale.Controls.Add(this.lblMaximum, 3, 0);
        this.tblCFAllCellsColorScale.Controls.Add(this.lblType, 0, 1);
        this.tblCFAllCellsColorScale.Controls.Add(this.cmbTypeMin, 1, 1);
        this.tblCFAllCellsColorScale.Controls.Add(this.cmbTypeMid, 2, 1);
        this.tblCFAllCellsColorScale.Controls.Add(this.cmbTypeMax, 3, 1);
        this.tblCFAllCellsColorScale.Controls.Add(this.lblValue, 0, 2);
        this.tblCFAllCellsColorScale.Controls.Add(this.MinTextBox, 1, 2);
        this.tblCFAllCellsColorScale.Controls.Add(this.txtMidValue, 2, 2);
        this.tblCFAllCellsColorScale.Controls.Add(this.txtMaxValue, 3, 2);
        this.tblCFAllCellsColorScale.Controls.Add(this.lblColor, 0, 3);
        this.tblCFAllCellsColorScale.Controls.Add(this.MinColorPicker, 1, 3);
        this.tblCFAllCellsColorScale.Controls.Add(this.cmbColorMid, 2, 3);
        this.tblCFAllCellsColorScale.Controls.Add(this.cmbColorMax, 3, 3);
        this.tblCFAllCellsColorScale.Controls.Add(this.tblPreview, 0, 4);
        this.tblCFAllCellsColorScale.Name = "tblCFAllCellsColorScale";
        this.tblCFAllCellsColorScale.RowCount = 5;
        this.tblCFAllCellsColorScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblCFAllCellsColorScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblCFAllCellsColorScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblCFAllCellsColorScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblCFAllCellsColorScale.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblCFAllCellsColorScale.TabIndex = 0;
        this.tblCFAllCellsColorScale.SetColumnSpan(this.tblPreview, 4);
        //
        // tblPreview
        //
        this.tblPreview.AutoSize = true;
        this.tblPreview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblPreview.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblPreview.ColumnCount = 2;
        this.tblPreview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblPreview.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblPreview.Controls.Add(this.lblPreview, 0, 0);
        this.tblPreview.Controls.Add(this.pnlPreview, 1, 0);
        this.tblPreview.RowCount = 1;
        this.tblPreview.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblPreview.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
        //
        // tab order
        //
        this.FormatStyleLabel.TabIndex = 0;
        this.FormatStyleCombo.TabIndex = 1;
        this.tblCFAllCellsColorScale.TabIndex = 2;
        this.MinColorPicker.TabIndex = 3;
        this.cmbColorMid.TabIndex = 4;
        this.cmbColorMax.TabIndex = 5;
        this.MinTextBox.TabIndex = 6;
        this.txtMidValue.TabIndex = 7;
        this.txtMaxValue.TabIndex = 8;
        this.MinColorPicker.TabIndex = 9;
        this.cmbColorMid.TabIndex = 10;
        this.cmbColorMax.TabIndex = 11;
        this.pnlPreview.TabIndex = 12;
        //
        // MainLayout
        //
        this.MainLayout.BackColor = System.Drawing.Color.White;
        this.MainLayout.Controls.Add(this.tblCFAllCellsColorScale, 0, 1);
        this.MainLayout.RowCount = 2;
        this.MainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
        //
        // ColorScaleEditor
        //
        this.Name = "CFAllCellsColorScaleEditEditor";
        this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.Dock = System.Windows.Forms.DockStyle.Fill;
        this.pnlPreview.ResumeLayout(false);
        this.pnlPreview.PerformLayout();
        this.tblPreview.ResumeLayout(false);
        this.tblPreview.PerformLayout();
        this.HeaderLayout.ResumeLayout(false);
        this.HeaderLayout.PerformLayout();
        this.tblCFAllCellsColorScale.ResumeLayout(false);
        this.tblCFAllCellsColorScale.PerformLayout();
        this.MainLayout.ResumeLayout(false);
        this.MainLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// Event handler for the data type change
    /// </summary>
    /// <param name="sender">Object that sent the event</param>
    /// <param name="e">Event arguments</param>
    private void OnTypeChanged(object sender, EventArgs e)
    {
        // The sender is any of the three type combos, and its Tag must already hold the paired
        // value box.
        var cbType = (System.Windows.Forms.ComboBox)sender;
        var txtValue = (System.Windows.Forms.Control)cbType.Tag;

        var type = (ConditionalFormattingValueType)cbType.SelectedItem;
        // Min and Max take no user value, so their box is disabled; every other type enables it.
        txtValue.Enabled = (type != ConditionalFormattingValueType.Min && type != ConditionalFormattingValueType.Max);

        switch (type)
        {
            case ConditionalFormattingValueType.Min:
            case ConditionalFormattingValueType.Max:
                {
                    // The display name from GetValueTypeText is preferred; if it is null or empty,
                    // the editor's own minimum or maximum label is used instead.
                    var name = AllCellsRuleEditor.GetValueTypeText(type);
                    var defaultText = ColorScaleEditor.sLabelMinimumText;
                    if (type == ConditionalFormattingValueType.Max)
                    {
                        defaultText = ColorScaleEditor.sLabelMaximumText;
                    }
                    txtValue.Text = string.IsNullOrEmpty(name) ? "(" + defaultText + ")" : "(" + name + ")";
                    break;
                }
            case ConditionalFormattingValueType.Formula:
                // Formula clears the box for the user to type.
                txtValue.Text = "";
                break;
            case ConditionalFormattingValueType.Number:
                txtValue.Text = "0";
                break;
            // Percent defaults differ by end: minimum 0, maximum 100, midpoint 50.
            case ConditionalFormattingValueType.Percent:
                {
                    if (cbType == this.cmbTypeMin)
                    {
                        txtValue.Text = "0";
                    }
                    else if (cbType == this.cmbTypeMax)
                    {
                        txtValue.Text = "100";
                    }
                    else
                    {
                        txtValue.Text = "50";
                    }
                    break;
                }
            // Percentile defaults are minimum 10, maximum 90, midpoint 50; for example switching
            // the maximum combo to Percentile writes "90".
            case ConditionalFormattingValueType.Percentile:
                {
                    if (cbType == this.cmbTypeMin)
                    {
                        txtValue.Text = "10";
                    }
                    else if (cbType == this.cmbTypeMax)
                    {
                        txtValue.Text = "90";
                    }
                    else
                    {
                        txtValue.Text = "50";
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Event handler for selecting a color
    /// </summary>
    /// <param name="sender">Object that sent the event</param>
    /// <param name="e">Event arguments</param>
    private void OnColorSelected(object sender, FarPoint.Win.Spread.QueryValueEventArgs e)
    {
        ((System.Windows.Forms.Control)sender).Invalidate();
        // The preview reads the picker colors while painting, so it only needs a repaint.
        this.pnlPreview.Invalidate();

        var colorPicker = (FarPoint.Win.Spread.Controls.ColorPicker)sender;
        // e.Result is cast to a GrapeCity.Spreadsheet.Color and recorded in the picker's recent
        // list.
        colorPicker.AddRecentSelectedColor((GrapeCity.Spreadsheet.Color)e.Result);

        // The picker's recent colors are copied to the active inner text box's palette.
        this.EditForm.ActiveInnerTextBox.ColorPalette = colorPicker.RecentColors;
    }

    /// <summary>
    /// Event handler for the focus of the control
    /// </summary>
    /// <param name="sender">Object that sent the event</param>
    /// <param name="e">Event arguments</param>
    private void OnFocused(object sender, EventArgs e)
    {
        // Hands the entered value box to EditForm.OnTextBoxEnter.
        this.EditForm.OnTextBoxEnter((ModelessTextBox)sender);
    }

    /// <summary>
    /// Event handler for the lose of the focus of the control
    /// </summary>
    /// <param name="sender">Object that sent the event</param>
    /// <param name="e">Event arguments</param>
    private void OnRangeRefBoxLeaveFocus(object sender, EventArgs e)
    {
        // Hands the value box losing focus to EditForm.OnTextBoxSelectionDone.
        this.EditForm.OnTextBoxSelectionDone((ModelessTextBox)sender);
    }

    private void OnPaintPreviewPanel(object sender, PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        Rectangle rect = this.pnlPreview.ClientRectangle;

        Color[] arrColor = null;
        float[] arrFloat = null;
        ColorBlend cbGradient = new ColorBlend();

        // Colors are resolved against the workbook on each paint, so the preview follows the
        // pickers' current values.
        Excel.Workbook workbook = (Excel.Workbook)this.EditForm.ActiveInnerTextBox.AsWorkbook();
        Color gradientPoint1 = this.MinColorPicker.Color.ToDrawingColor(workbook);
        Color gradientPoint2 = this.cmbColorMax.Color.ToDrawingColor(workbook);
        Color gradientMid = this.cmbColorMid.Color.ToDrawingColor(workbook);

        // A selection that is neither color-scale text paints nothing, leaving the panel's white
        // background.
        if (this.FormatStyleCombo.SelectedItem == (object)AllCellsRuleEditor.TwoColorScaleText)
        {
            arrColor = new Color[] { gradientPoint1, gradientPoint2 };
            arrFloat = new float[] { 0.0f, 1.0f };
        }
        else if (this.FormatStyleCombo.SelectedItem == (object)AllCellsRuleEditor.ThreeColorScaleText)
        {
            arrColor = new Color[] { gradientPoint1, gradientMid, gradientPoint2 };
            // The midpoint stop is fixed at the center, whatever midpoint type or value is
            // entered.
            arrFloat = new float[] { 0.0f, 0.5f, 1.0f };
        }
        else
        {
            return;
        }

        cbGradient.Colors = arrColor;
        cbGradient.Positions = arrFloat;
        // Red and Green are only constructor arguments; the next line replaces them with the
        // interpolation colors.
        LinearGradientBrush brdrGradient1 = new LinearGradientBrush(rect, Color.Red, Color.Green, LinearGradientMode.Horizontal);
        brdrGradient1.InterpolationColors = cbGradient;
        g.FillRectangle(brdrGradient1, rect);

        // Clean up resources
        brdrGradient1.Dispose();
    }
    #endregion

    #region event responder
    protected override void OnFormatStyleSelectionChanged(object sender, EventArgs e)
    {
        // The cast to string makes == compare text values.
        string sSelectedItem = (string)this.FormatStyleCombo.SelectedItem;
        if (sSelectedItem == AllCellsRuleEditor.TwoColorScaleText)
        {
            // Toggles the midpoint column and returns, so no style-change event is raised for
            // color-scale switches.
            ShowMidPoint(false);
            return;
        }

        if (sSelectedItem == AllCellsRuleEditor.ThreeColorScaleText)
        {
            ShowMidPoint(true);
            return;
        }

        // Data bar and icon set selections are passed on through OnFormatStyleChanged; any other
        // text is ignored.
        if (sSelectedItem == AllCellsRuleEditor.DataBarText || sSelectedItem == AllCellsRuleEditor.IconSetText)
        {
            this.OnFormatStyleChanged(new FormatStyleEventArgs(sSelectedItem));
        }
    }
    #endregion

    #region 代码部分

    private void InitMidValue(bool enableThreeColorScale)
    {
        // If EditForm.OwnerSpread is a three-color rule, its midpoint type and color are reused.
        if (this.EditForm.OwnerSpread is ThreeColorScaleConditionalFormattingRule)
        {
            var colorScaleCFRule = this.EditForm.OwnerSpread as ThreeColorScaleConditionalFormattingRule;

            // Setting the type fires OnTypeChanged, so the box gets that type's default text, not
            // the rule's stored value.
            this.cmbTypeMid.SelectedItem = colorScaleCFRule.MidValue.Type;
            this.cmbColorMid.Color = colorScaleCFRule.MidValue.Color.ToColorData();
            return;
        }

        // Otherwise the midpoint becomes the 50th percentile with a fixed color.
        this.cmbTypeMid.SelectedItem = ConditionalFormattingValueType.Percentile;
        this.txtMidValue.Text = "50";
        this.cmbColorMid.Color = Excel.Color.FromArgb(0xFF, 0xEB, 0x84);
    }

    private void SetDefaultColors(bool isAddCF)
    {
        // Add mode sets the minimum, maximum and midpoint. The other branch sets only the minimum
        // and maximum and leaves the midpoint controls as they are.
        if (isAddCF)
        {
            // Setting Min and Max fires OnTypeChanged, which disables the boxes and writes their
            // parenthesised placeholders.
            this.cmbTypeMin.SelectedItem = ConditionalFormattingValueType.Min;
            this.MinColorPicker.Color = Excel.Color.FromArgb(0xF8, 0x69, 0x6B);
            this.cmbTypeMax.SelectedItem = ConditionalFormattingValueType.Max;
            this.cmbColorMax.Color = Excel.Color.FromArgb(0x63, 0xBE, 0x7B);
            this.cmbTypeMid.SelectedItem = ConditionalFormattingValueType.Percentile;
            // OnTypeChanged already wrote "50" for a Percentile midpoint; this sets it explicitly
            // as well.
            this.txtMidValue.Text = "50";
            this.cmbColorMid.Color = Excel.Color.FromArgb(0xFF, 0xEB, 0x84);
        }
        else
        {
            this.cmbTypeMin.SelectedItem = ConditionalFormattingValueType.Min;
            this.MinColorPicker.Color = Excel.Color.FromArgb(0xFF, 0x71, 0x28);
            this.cmbTypeMax.SelectedItem = ConditionalFormattingValueType.Max;
            this.cmbColorMax.Color = Excel.Color.FromArgb(0xFF, 0xEF, 0x9C);
        }
    }
    #endregion 代码部分
}
#endregion
#pragma warning restore 1591
