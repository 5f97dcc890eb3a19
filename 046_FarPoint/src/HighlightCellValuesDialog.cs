/*
 * Lets the user edit one conditional-formatting rule and previews it live on the spread; the rule
 * kinds handled are unary comparison, text, unique/duplicate and time period. Open fills the input
 * box with a default value, fills the style combo and runs FormatValue. After that, each edit
 * re-runs FormatValue: text edits, drop-down choices, style choices and spread selection changes.
 * FormatValue writes the inputs into cfEditor, applies either a differential format or legacy
 * named-style colours, registers cf and repaints. OK validates the entry and closes with isLoaded
 * set, so the FormClosing handler records an undo action through RefreshRules. Cancel, or closing
 * without OK, removes cf from the active sheet instead.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;
using StyleFormat = GrapeCity.Spreadsheet.StyleFormat;
using GradientFillEffect = GrapeCity.Spreadsheet.GradientFillEffect;
using ClassicCfRule = GrapeCity.Spreadsheet.ClassicCfRule;
using ExpressionUtils = GrapeCity.Spreadsheet.Win.ExpressionUtils;

/// <summary>
/// Represents the Conditional Formatting Highlight Cells Values Form. 
/// </summary>
internal class HighlightCellValuesDialog : ConditionalFormatForm
{
    /// <summary>
    /// Set true in Open for three Slot values; CanApply then allows a preview even when the formula
    /// box is empty.
    /// </summary>
    private bool _isEditorMode;
    /// <summary>
    /// Localized text of the style-combo entry that opens a format dialog instead of selecting a
    /// named style; cbNameStyle.Text is compared against it.
    /// </summary>
    private string cutsomFormat;
    /// <summary>
    /// The rule being edited; its runtime type chooses the FormatValue branch, the caption and
    /// whether tbFormula or tbColor is the input control.
    /// </summary>
    private IConditionalFormattingRule cfEditor;
    /// <summary>
    /// Formatting passed to RegisterFormatting and used by the undo state; it is removed from the
    /// active sheet when the dialog closes without OK.
    /// </summary>
    private ConditionalFormatting cf;
    /// <summary>
    /// Drop-down shown instead of tbFormula for time-period and unique/duplicate rules; its items
    /// are the localized labels below.
    /// </summary>
    private NameStyleComboBox tbColor;
    /// <summary>
    /// Legacy-mode style whose colours, border and formatter are copied into the rule; null makes
    /// FormatValue look it up again by cbNameStyle.Text.
    /// </summary>
    private NamedStyle ruleStyle;
    /// <summary>
    /// Differential format copied into the rule's inner formatting and handed to the undo state in
    /// RefreshRules; starts empty.
    /// </summary>
    private StyleFormat formatStyle_orig;
    /// <summary>
    /// Gradient fill paired with formatStyle_orig; it stays empty unless the format dialog returned
    /// a gradient fill.
    /// </summary>
    private GradientFillEffect formatCell_orig;
    /// <summary>
    /// Cell type shared by all target cells, set by GetHighStartValueString and passed to
    /// ResolveFormulaAndValue; null when the cells have no common type.
    /// </summary>
    private FarPoint.Win.Spread.CellType.ICellType ctb;
    /// <summary>
    /// True when formatStyle_orig came from a named style, so the custom format dialog opens with
    /// an empty format rather than that style.
    /// </summary>
    private bool isDefaultFormatValue;
    /// <summary>
    /// Font style chosen in the legacy format dialog; it is applied to the rule only in legacy
    /// style mode.
    /// </summary>
    private SpreadFontStyle _fontStyle;
    private System.ComponentModel.IContainer components;
    private FarPoint.Win.Spread.ModelessTextBox tbFormula;
    private System.Windows.Forms.Label lbDesc;
    private NameStyleComboBox cbNameStyle;
    private System.Windows.Forms.Label lbWith2;
    private System.Windows.Forms.Button btnOK;
    private System.Windows.Forms.Button btnCancel;
    private System.Windows.Forms.TableLayoutPanel tblControls;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelButton;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="HighlightCellValuesDialog"/> class.
    /// </summary>
    public HighlightCellValuesDialog(RalraNo spread)
        : base(spread, false)
    {
        // Both formats start empty, so a rule previewed before any style is chosen copies an empty
        // differential format.
        this.formatCell_orig = GrapeCity.Spreadsheet.GradientFillEffect.Empty;
        this.formatStyle_orig = GrapeCity.Spreadsheet.StyleFormat.Empty;

        // Controls are created here, so this call must come before any tbFormula or label access
        // below.
        InitializeComponent();

        this.spread = spread;
        this.tbFormula.AutoExcludeSheetName = true;
        this.tbFormula.PreferModifyRangeReference = false;
        // Gives the generic caption; Open later overwrites it with the rule-specific text from
        // InitializeStringsWithEditor.
        InitializeStrings();
    }

    /// <summary>
    /// Read once per type; the same strings are the drop-down items and the values compared in
    /// FormatValue, so a selected item always matches exactly.
    /// </summary>
    static string _duplicateValue = SpreadResources.ResourceStrings2.GetString("UniqueOrDuplicatedConditionalFormattingRule.DuplicateName");
    static string _uniqueValue = SpreadResources.ResourceStrings2.GetString("UniqueOrDuplicatedConditionalFormattingRule.UniqueName");

    /// <summary>
    /// Ten time-period labels, mapped back to TimePeriod values by GetBeginingAndEndingDate.
    /// </summary>
    static string cuYesterday = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.Yesterday");
    static string cuTomorrow = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.Tomorrow");
    static string cuToday = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.Today");
    static string cuThisWeek = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.ThisWeek");

    static string cuThisMonth = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.ThisMonth");

    static string cuNextWeek = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.NextWeek");
    static string cuNextMonth = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.NextMonth");

    static string cuLastWeek = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.LastWeek");
    static string cuLast7days = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.LastSevenDays");

    static string cuLastMonth = SpreadResources.ResourceStrings2.GetString("CFOnlyCellsContainDatesOccurringRuleEditor.LastMonth");


    /// <summary>
    /// Constructor for editing a given rule; for time-period and unique/duplicate rules it swaps
    /// the formula box for the tbColor drop-down.
    /// </summary>
    public HighlightCellValuesDialog(RalraNo spread, ConditionalFormatting cf, IConditionalFormattingRule editorCF)
        : base(spread, false)
    {
        this.formatCell_orig = GrapeCity.Spreadsheet.GradientFillEffect.Empty;
        this.formatStyle_orig = GrapeCity.Spreadsheet.StyleFormat.Empty;
        InitializeComponent();

        this.tbFormula.AutoExcludeSheetName = true;
        this.tbFormula.PreferModifyRangeReference = false;

        this.cfEditor = editorCF;
        this.cf = cf;

        InitializeStrings();

        if (cfEditor is TimePeriodConditionalFormattingRule || cfEditor is UniqueOrDuplicatedConditionalFormattingRule)
        {
            if (cfEditor is TimePeriodConditionalFormattingRule)
            {
                // Yesterday is first, so index 0, selected below, is the starting period.
                this.tbColor.Items.AddRange(new object[] {
                    cuYesterday,
                    cuToday,
                    cuTomorrow,
                    cuLast7days,

                    cuLastWeek,
                    cuThisWeek,
                    cuNextWeek,

                    cuLastMonth,
                    cuThisMonth,
                    cuNextMonth
                });

            }
            else if (cfEditor is UniqueOrDuplicatedConditionalFormattingRule)
            {
                // Duplicate comes first, so the initial selection gives IsUnique false.
                this.tbColor.Items.Add(_duplicateValue);
                this.tbColor.Items.Add(_uniqueValue);
            }

            this.tbFormula.Visible = false;
            this.tbColor.Visible = true;
            // The selection is set before the handlers are attached, so it does not trigger
            // FormatValue; the first preview comes from Open.
            this.tbColor.SelectedIndex = 0;
            // These handlers are detached in the FormClosing handler.
            this.tbColor.KeyDown += new KeyEventHandler(tbColor_KeyDown);
            this.tbColor.SelectedIndexChanged += new EventHandler(tbColor_SelectedIndexChanged);
        }

    }

    /// <summary>
    /// Handles the tbColor_KeyDown event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
    void tbColor_KeyDown(object sender, KeyEventArgs e)
    {
        // Arrow keys open the list only while it is closed; once it is open the combo handles them
        // itself.
        if (!this.tbColor.DroppedDown)
        {
            if (e.KeyData == Keys.Up || e.KeyData == Keys.Down || e.KeyData == Keys.Left || e.KeyData == Keys.Right)
            {
                this.tbColor.ShowDropDown();
            }
        }
    }

    /// <summary>
    /// Handles the tbColor_SelectedIndexChanged event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    void tbColor_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Each new period or unique/duplicate choice re-applies the preview at once.
        FormatValue();
    }

    /// <summary>
    /// Handles the SelectionChange event of the spread.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="SelectionChangedEventArgs"/> that contains the event data.</param>
    private void spread_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Ignored while the dialog is hidden; otherwise the base ClearConditionalFormats2 runs
        // before FormatValue registers the rule again for the new selection.
        if (this.Visible)
        {
            base.ClearConditionalFormats2();
            FormatValue();
            spread.Invalidate();
        }
    }

    internal override void ResetSettingValue()
    {
        // The base reset runs first so the preview is rebuilt from the reset values.
        base.ResetSettingValue();
        FormatValue();
    }


    /// <summary>
    /// Writes the current inputs into cfEditor and registers cf so the spread shows the result.
    /// Exceptions inside the try are swallowed; they end the update early but the final Invalidate
    /// still runs.
    /// </summary>
    void FormatValue()
    {
        // Stops before the try, so nothing is registered or repainted while CanApply is false.
        if (!CanApply())
            return;
        try
        {
            // In legacy mode the style is cached; the dialog's namedStyles list is searched before
            // the spread's own NamedStyles, and if neither has the name FormatValue stops without
            // repainting.
            if (spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
            {
                if (ruleStyle == null)
                    ruleStyle = namedStyles.Find(cbNameStyle.Text);

                if (ruleStyle == null)
                {
                    ruleStyle = spread.NamedStyles.Find(cbNameStyle.Text);
                    if (ruleStyle == null) return;
                }
            }

            if (cfEditor is UnaryComparisonConditionalFormattingRule)
            {
                UnaryComparisonConditionalFormattingRule rule = cfEditor as UnaryComparisonConditionalFormattingRule;

                string value1;
                object v;
                // Splits the box text into a formula string (value1) and a value (v); ctb lets the
                // value be read with the target cells' common type.
                ConditionalFormattingUtils.ResolveFormulaAndValue(spread, startSheet, cfEditor, tbFormula.Text, out value1, out v, ctb);
                object val = null;
                // Used only when value1 is empty and v is non-null.
                string val2 = (v != null) ? v.ToString() : string.Empty;
                // A formula string wins: it is stored as Value if it parses as a literal, else as
                // a display formula.
                if (!string.IsNullOrEmpty(value1))
                {
                    if (ConditionalFormattingUtils.TryParseValueLiteral(value1, out val))
                        rule.Value = val;
                    else
                        rule.Formula = ToDisplayFormula(value1);
                }
                else if (v != null)
                {
                    // With only a value: a literal or anything parsable as a cell value becomes
                    // Value. Text starting with "=" is parsed, and is stored as Value only when it
                    // resolves to a single cell or external cell reference; any other expression
                    // becomes Formula.
                    if (ConditionalFormattingUtils.TryParseValueLiteral(val2, out val))
                        rule.Value = val;
                    else if (!ConditionalFormattingUtils.IsParsableAsCellValue(val2))
                    {
                        try
                        {
                            if (val2.StartsWith("="))
                            {

                                SheetView parentSheetView = null;

                                List<CellRange> outsideRanges = new List<CellRange>();

                                // The parent sheet and outside ranges filled by GetExpression are
                                // not used here; only the expression type matters.
                                FarPoint.CalcEngine.Expression expression = GetExpression(val2, out parentSheetView, outsideRanges);



                                if (expression is FarPoint.CalcEngine.CellExpression || expression is FarPoint.CalcEngine.ExternalCellExpression)
                                {

                                    rule.Value = v;
                                }
                                else
                                    rule.Formula = val2;
                            }
                            else
                                rule.Value = v;
                        }
                        catch
                        {
                            // If the parse throws, the raw value is kept as Value instead of
                            // losing the entry.
                            rule.Value = v;
                        }
                    }
                    else
                        rule.Value = v;
                }
                if (!spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
                {
                    // RegisterFormatting must run before InnerRule is read, since the copy
                    // below writes the differential format into the rule that registration
                    // produced.
                    RegisterFormatting(cf);
                    ClassicCfRule newCfRule = (ClassicCfRule)rule.InnerRule;
                    // The copy is skipped when the registered rule has no format conditions, so
                    // the previous inner formatting stays.
                    if (newCfRule.GetFormatConditions() != null)
                    {
                        ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, newCfRule.Formatting, ref formatStyle_orig, ref formatCell_orig);
                    }
                }
                else
                {
                    // Legacy order is reversed: style parts are set on the rule first and
                    // registration comes after, so the registered rule already carries them.
                    rule.BackColor = ruleStyle.BackColor;
                    rule.Border = ruleStyle.Border;
                    rule.ForeColor = ruleStyle.ForeColor;
                    rule.FontStyle = _fontStyle;
                    rule.Formatter = ruleStyle.Formatter;
                    RegisterFormatting(cf);
                }
            }
            else if (cfEditor is TextConditionalFormattingRule)
            {
                TextConditionalFormattingRule rule = cfEditor as TextConditionalFormattingRule;

                string val1;
                object v;
                // Unlike the comparison branch, this call takes no cell type; a formula string
                // becomes Formula, otherwise the raw box text is matched as Text.
                ConditionalFormattingUtils.GetFormulaAndValue(spread, startSheet, cfEditor, tbFormula.Text, out val1, out v);


                if (!string.IsNullOrEmpty(val1))
                {
                    rule.Formula = ToDisplayFormula(val1);
                }
                else
                    rule.Text = tbFormula.Text;
                // An empty box is reached only in editor mode or when the box is hidden, because
                // CanApply rejects it otherwise. An empty format, or a fresh NamedStyle's values
                // in legacy mode, is applied, and formatStyle_orig is left unchanged.
                if (String.IsNullOrEmpty(tbFormula.Text))
                {
                    if (!spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
                    {
                        StyleFormat emptyStyle = StyleFormat.Empty;
                        GradientFillEffect emptyFill = GrapeCity.Spreadsheet.GradientFillEffect.Empty;

                        RegisterFormatting(cf);
                        ClassicCfRule newCfRule = (ClassicCfRule)rule.InnerRule;
                        if (newCfRule.GetFormatConditions() != null)
                        {
                            ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, newCfRule.Formatting, ref emptyStyle, ref emptyFill);
                        }
                    }
                    else
                    {
                        // A new NamedStyle supplies the default colours, border and formatter for
                        // the legacy empty case.
                        NamedStyle defaultST = new NamedStyle();

                        rule.BackColor = defaultST.BackColor;
                        rule.Border = defaultST.Border;
                        rule.ForeColor = defaultST.ForeColor;
                        rule.FontStyle = _fontStyle;
                        rule.Formatter = defaultST.Formatter;
                        RegisterFormatting(cf);
                    }
                }
                else
                {
                    if (!spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
                    {
                        RegisterFormatting(cf);
                        ClassicCfRule newCfRule = (ClassicCfRule)rule.InnerRule;
                        if (newCfRule.GetFormatConditions() != null)
                        {
                            ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, newCfRule.Formatting, ref formatStyle_orig, ref formatCell_orig);
                        }
                    }
                    else
                    {
                        rule.BackColor = ruleStyle.BackColor;
                        rule.Border = ruleStyle.Border;
                        rule.ForeColor = ruleStyle.ForeColor;
                        rule.FontStyle = _fontStyle;
                        rule.Formatter = ruleStyle.Formatter;
                        RegisterFormatting(cf);
                    }
                }
            }
            else if (cfEditor is UniqueOrDuplicatedConditionalFormattingRule)
            {
                UniqueOrDuplicatedConditionalFormattingRule rule = cfEditor as UniqueOrDuplicatedConditionalFormattingRule;

                // IsUnique is true only when the chosen item is exactly the unique label; every
                // other item means duplicate.
                rule.IsUnique = tbColor.SelectedItem.ToString() == _uniqueValue;

                if (!spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
                {
                    RegisterFormatting(cf);
                    ClassicCfRule newCfRule = (ClassicCfRule)rule.InnerRule;
                    if (newCfRule.GetFormatConditions() != null)
                    {
                        ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, newCfRule.Formatting, ref formatStyle_orig, ref formatCell_orig);
                    }
                }
                else
                {
                    rule.BackColor = ruleStyle.BackColor;
                    rule.Border = ruleStyle.Border;
                    rule.ForeColor = ruleStyle.ForeColor;
                    rule.FontStyle = _fontStyle;
                    rule.Formatter = ruleStyle.Formatter;
                    RegisterFormatting(cf);
                }
            }
            else if (cfEditor is TimePeriodConditionalFormattingRule)
            {
                TimePeriodConditionalFormattingRule rule = cfEditor as TimePeriodConditionalFormattingRule;
                // The localized label is mapped back to its TimePeriod value; an unknown label
                // yields Yesterday.
                rule.TimePeriod = GetBeginingAndEndingDate(this.tbColor.SelectedItem.ToString());
                if (!spread.LegacyBehaviors.HasFlag(LegacyBehaviors.Style))
                {
                    RegisterFormatting(cf);

                    ClassicCfRule newCfRule = (ClassicCfRule)rule.InnerRule;
                    if (newCfRule.GetFormatConditions() != null)
                    {
                        ConditionalFormattingUtils.CopyToDifferentialFormat(spread.Workbook, newCfRule.Formatting, ref formatStyle_orig, ref formatCell_orig);
                    }
                }
                else
                {
                    rule.BackColor = ruleStyle.BackColor;
                    rule.Border = ruleStyle.Border;
                    rule.ForeColor = ruleStyle.ForeColor;
                    rule.FontStyle = _fontStyle;
                    rule.Formatter = ruleStyle.Formatter;
                    RegisterFormatting(cf);
                }

            }

            if (cfEditor != null)
            {
                // The previewed rule's priority is set to 1 on every update.
                cfEditor.Priority = 1;
            }
            if (cf != null)
            {
                // Tells the calculation engine that the active sheet's cf ranges changed visually;
                // skipped when cf is null.
                spread.Workbook.WorkbookSet.CalculationEngine.NotifyVisualChanged(spread.Workbook.ActiveSheet, cf.RangeReferences);
            }

        }
        catch
        {
            //CF exception, do nothing
        }
        // Outside the try, so it runs after success or a swallowed exception, but not after the
        // early returns above.
        spread.Invalidate();
    }

    #endregion Constructor

    #region InitializeString

    /// <summary>
    /// Handles the TextEdited event of the formula text box.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    void tb_InitialEnded(object sender, EventArgs e)
    {
        // Attached to tbFormula.TextEdited in OnShown, only when the formula box is visible.
        FormatValue();
    }

    /// <summary>
    /// Initializes the strings with editor;
    /// </summary>
    void InitializeStringsWithEditor()
    {
        // Like InitializeStrings, but also sets the description label and caption from the rule
        // type; Open calls it after base.Open, so its text replaces the generic title.
        System.Resources.ResourceManager resources = null;
        resources = SpreadResources.ResourceStrings2;

        lbWith2.Text = resources.GetString("Label.With");
        btnOK.Text = resources.GetString("Button.OK");
        btnCancel.Text = resources.GetString("Button.Cancel");
        cutsomFormat = resources.GetString("ConditionalEqualForm.CutsomFormat");

        if (cfEditor != null)
        {
            if (cfEditor is TimePeriodConditionalFormattingRule)
            {
                lbDesc.Text = resources.GetString("TimePeriodConditionalFormattingRule.Text");
                this.Text = resources.GetString("TimePeriodConditionalFormattingRule.Title");
            }
            else if (cfEditor is TextConditionalFormattingRule)
            {
                lbDesc.Text = resources.GetString("TextConditionalFormattingRule.Text");
                this.Text = resources.GetString("TextConditionalFormattingRule.Title");
            }
            else if (cfEditor is UniqueOrDuplicatedConditionalFormattingRule)
            {
                lbDesc.Text = resources.GetString("UniqueOrDuplicatedConditionalFormattingRule.Text");
                this.Text = resources.GetString("UniqueOrDuplicatedConditionalFormattingRule.Title");
            }
            else if (cfEditor is UnaryComparisonConditionalFormattingRule)
            {
                UnaryComparisonConditionalFormattingRule cf = cfEditor as UnaryComparisonConditionalFormattingRule;
                string op = string.Empty;
                // Operators other than these three leave op empty, giving an empty caption and a
                // description that ends in " :".
                switch (cf.Operator)
                {
                    case UnaryComparisonOperator.GreaterThan:
                        op = resources.GetString("UnaryComparisonOperator.GreaterThan.Text");
                        break;
                    case UnaryComparisonOperator.EqualTo:
                        op = resources.GetString("UnaryComparisonOperator.EqualTo.Text");
                        break;
                    case UnaryComparisonOperator.LessThan:
                        op = resources.GetString("UnaryComparisonOperator.LessThan.Text");
                        break;
                }

                // Comparison rules use the operator text itself as the caption, e.g. GreaterThan
                // gives its localized operator text as the title and "<rule text> <operator
                // text>:" as the description.
                this.Text = op;
                lbDesc.Text = resources.GetString("UnaryComparisonConditionalFormattingRule.Text") + " " + op + ":";
            }
        }

    }
    /// <summary>
    /// Raises the Load event of the form.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnLoad(System.EventArgs e)
    {
        // Enabled before base.OnLoad so the base load already sees text syncing on selection
        // turned on.
        SyncTextOnSelectionEnabled = true;
        base.OnLoad(e);
    }

    /// <summary>
    /// Initializes the strings.
    /// </summary>
    void InitializeStrings()
    {
        System.Resources.ResourceManager resources = null;
        resources = SpreadResources.ResourceStrings2;

        // Generic caption used until Open replaces it with rule-specific text.
        this.Text = resources.GetString("ConditionalEqualForm.Title");
        lbWith2.Text = resources.GetString("Label.With");
        btnOK.Text = resources.GetString("Button.OK");
        btnCancel.Text = resources.GetString("Button.Cancel");
        cutsomFormat = resources.GetString("ConditionalEqualForm.CutsomFormat");
    }

    /// <summary>
    /// Raises the Shown event of the form.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnShown(EventArgs e)
    {
        // TextEdited is hooked here rather than in the constructor, so text set in Open does not
        // trigger a preview through this handler.
        if (this.tbFormula.Visible)
        {
            this.tbFormula.TextEdited += new EventHandler(tb_InitialEnded);
        }
        if (spread != null)
        {
            // Modeless selection is turned off for the drop-down rule kinds and on when the
            // formula box is visible; otherwise, as in editor mode with the box hidden, it is left
            // unchanged.
            if (cfEditor is TimePeriodConditionalFormattingRule || cfEditor is UniqueOrDuplicatedConditionalFormattingRule)
            {
                spread.ActiveView.IsModelessSelecting = false;
            }
            else if (this.tbFormula.Visible)
            {
                spread.ActiveView.IsModelessSelecting = true;
            }
        }
        base.OnShown(e);
    }

    /// <summary>
    /// Handles the FormClosing event of the form.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="FormClosingEventArgs"/> that contains the event data.</param>
    void CFHighlightCellsValuesForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            // isLoaded is true here only when btnOK_Click passed validation and set it just before
            // Close, so only an accepted edit is recorded through RefreshRules.
            if (isLoaded)
            {
                RefreshRules();
            }
            else
            {
                // Without OK, the previewed cf is removed from the active sheet if it is still
                // there.
                if (activeSheet == null) return;
                if (activeSheet.ConditionalFormatting.Contains(cf))
                    activeSheet.ConditionalFormatting.Remove(cf);
            }

            if (tbColor != null)
            {
                tbColor.KeyDown -= tbColor_KeyDown;
            }

            if (cbNameStyle != null)
            {
                cbNameStyle.KeyDown -= cbName_KeyDown;
            }

            spread.Invalidate();

            this.tbFormula.TextEdited -= tb_InitialEnded;

            if (tbColor != null)
            {
                tbColor.SelectedIndexChanged -= tbColor_SelectedIndexChanged;
            }

            // A new delegate for the same method and target compares equal, so this removes the
            // handler added in Open.
            spread.SelectionChanged -= new SelectionChangedEventHandler(spread_SelectionChanged);
        
        }
        catch (Exception ex)
        {
            // Any error during closing is shown and the close is cancelled, so the dialog stays
            // open.
            MessageBox.Show(ex.Message);
            e.Cancel = true;
        }
    }

    /// <summary>
    /// Raises the Closed event of the form. 
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
    }

    /// <summary>
    /// Raises the PropertyChanged event of the form.
    /// </summary>
    /// <param name="e">A <see cref="PropertyChangedEventArgs"/> that contains the event data.</param>
    protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
    {
        // On a CompactMode change, focus returns to the active text box and both buttons are shown
        // again.
        if (e.PropertyName == "CompactMode")
        {
            ActiveTextBox.Focus();
            this.btnOK.Visible = true;
            this.btnCancel.Visible = true;
        }
        base.OnPropertyChanged(e);
    }

    /// <summary>
    /// Initializes this control before showing.
    /// </summary>
    /// <param name="ss">The RalraNo object that you want to show conditional formatting.</param>
    /// <param name="sheetName">Not use now.</param>
    /// <param name="rangeString">The string that defines the range you want to show conditional formatting.</param>
    /// <param name="condType">A <see cref="Slot"/> value that defines the conditional formatting type.</param>
    /// <param name="ranges">A list of <see cref="CellRange"/> objects that define the range you want to show conditional formatting.</param>
    public override void Open(RalraNo ss, string sheetName, string rangeString, Slot condType, CellRange[] ranges)
    {
        // The base Open runs first; the fields used below, such as startSheet, targetRanges and
        // activeSheet, are read after it.
        base.Open(ss, sheetName, rangeString, condType, ranges);

        // For these three Slot values the dialog becomes a style-only editor: the box and "with"
        // label are hidden and the style combo is moved to (10, 36) with the form width minus 28.
        if (condType == Slot.Slot10 || condType == Slot.Slot0 || condType == Slot.Slot1)
        {
            this._isEditorMode = true;
            this.tbFormula.Visible = false;
            this.lbWith2.Visible = false;
            this.cbNameStyle.Location = new Point(10, 36);
            this.cbNameStyle.Width = this.Width - 28;
        }
        else if (condType == Slot.Slot11)
        {
            Cell activeCell = spread.ActiveSheet.ActiveCell;
            if (activeCell != null && string.IsNullOrEmpty(activeCell.Formula))
            {
                try
                {
                    GrapeCity.CalcEngine.Expression expr;
                    Features2 valueType;
                    // The cell text is parsed as a number-typed rule formula; only the resulting
                    // expression type is used.
                    ConditionalFormattingUtils.ParseRuleFormulaCore(ss, startSheet, cfEditor, activeCell.Text, ConditionalFormattingValueType.Number, true, out expr, out valueType);

                    // Constants and operator expressions (string, double, integer, bool, unary or
                    // binary) leave the box empty; any other or null expression, or a parse error,
                    // copies the cell text.
                    if (expr != null && (ExpressionUtils.IsStringExpression(expr) || ExpressionUtils.IsDoubleExpression(expr) || ExpressionUtils.IsBoolExpression(expr) || ExpressionUtils.IsBinaryOperatorExpression(expr) || ExpressionUtils.IsUnaryExpression(expr) || ExpressionUtils.IsIntegerExpression(expr)))
                    {
                        this.tbFormula.Text = string.Empty;
                    }
                    else
                        this.tbFormula.Text = spread.ActiveSheet.ActiveCell.Text;
                }
                catch
                {
                    this.tbFormula.Text = spread.ActiveSheet.ActiveCell.Text;
                }
            }
            else
            {
                this.tbFormula.Text = string.Empty;
            }

        }
        else
        {
            // Other kinds start with the midpoint of the target values or dates from
            // GetHighStartValueString.
            this.tbFormula.Text = GetHighStartValueString();
        }

        // Called after base.Open so the caption reflects cfEditor.
        this.InitializeStringsWithEditor();

        // Subscribed here and removed in the FormClosing handler.
        spread.SelectionChanged += new SelectionChangedEventHandler(spread_SelectionChanged);
        // Any cbNameStyle selection change raised while isEnabled is still true only records a
        // default style and does not preview; clearing isEnabled below makes later choices run the
        // full handler.
        this.FillStyleComboBox(cbNameStyle, cutsomFormat, spread);

        // First preview of the rule with the default entry and style.
        FormatValue();
        spread.Invalidate();
        isEnabled = false;
    }

    protected override bool CanApply()
    {
        // False only outside editor mode with a visible, empty formula box; drop-down rule kinds
        // hide the box, so they always pass.
        if (!_isEditorMode && this.tbFormula.Visible && string.IsNullOrEmpty(tbFormula.Text)) return false;
        return true;
    }


    protected override void RefreshRules()
    {
        // Runs only for an accepted edit, with undo enabled and target ranges set; otherwise
        // nothing is recorded.
        if (isLoaded && spread.AllowUndo && targetRanges != null)
        {
            // The state captures the sheet, formatting, rule and current formats so the undo
            // manager can restore them.
            ConditionalFormattingState editAction = new ConditionalFormattingState(startSheet, this.cf, this.cfEditor, formatStyle_orig, formatCell_orig);

            editAction.ChangeKind = Phase.Initial;

            ConditionalFormattingState[] mulActions = new ConditionalFormattingState[] { editAction };

            // A single state is wrapped in an array because the undo action takes several states.
            ConditionalFormattingUndoAction furtherAction = new ConditionalFormattingUndoAction(mulActions);


            this.spread.UndoManager.PerformUndoAction(furtherAction);
            // Registration is repeated after the undo action is performed.
            RegisterFormatting(cf);
        }
    }

    /// <summary>
    /// Compares the label against each localized string in turn; an unmatched label falls through
    /// to Yesterday.
    /// </summary>
    TimePeriod GetBeginingAndEndingDate(string val1)
    {
        if (cuYesterday == val1)
        {
            return TimePeriod.Yesterday;
        }
        else if (cuTomorrow == val1)
        {
            return TimePeriod.Tomorrow;
        }
        else if (cuToday == val1)
        {
            return TimePeriod.Today;
        }
        else if (cuThisWeek == val1)
        {
            return TimePeriod.ThisWeek;
        }
        else if (cuThisMonth == val1)
        {
            return TimePeriod.ThisMonth;
        }
        else if (cuNextWeek == val1)
        {
            return TimePeriod.NextWeek;
        }
        else if (cuNextMonth == val1)
        {
            return TimePeriod.NextMonth;
        }
        else if (cuLastWeek == val1)
        {
            return TimePeriod.LastWeek;
        }
        else if (cuLastMonth == val1)
        {
            return TimePeriod.LastMonth;
        }
        else if (cuLast7days == val1)
        {
            return TimePeriod.Last7Days;
        }

        return TimePeriod.Yesterday;
    }

    /// <summary>
    /// Gets the high start value string.
    /// </summary>
    /// <returns></returns>
    private string GetHighStartValueString()
    {
        // ctb is reset first so a cell type from an earlier call is never reused.
        ctb = null;
        // Both date bounds still at their sentinels means no dates were found, so the numeric path
        // is used; if dates were found the date path wins even when numbers exist.
        if (maxDate == DateTime.MinValue && minDate == DateTime.MaxValue)
        {
            // If either numeric bound is still a sentinel there is nothing to average, and the box
            // starts empty.
            if (maxValue == double.MinValue || minValue == double.MaxValue)
            {
                return "";
            }
            bool rs = ConditionalFormattingUtils.TryGetUniformCellType(startSheet, this.targetRanges, out ctb);

            // Midpoint of the range, e.g. minValue 10 and maxValue 30 give 20.
            double val = (minValue + maxValue) / 2;
            if (rs && ctb != null)
            {
                string str = ctb.Format(val);
                double v2 = Double.MaxValue;
                // If the formatted text reads back as a different number, the raw midpoint is used
                // instead, e.g. 1.5 formatted as "2" reads back as 2, so "1.5" is returned.
                if (Double.TryParse(str, out v2))
                {
                    if (v2 != val)
                        return val.ToString();
                    else
                        return ctb.Format(val);
                }

                return ctb.Format(val);

            }

            // No common cell type, so ctb stays null and the midpoint is written with default
            // number formatting.
            ctb = null;
            return val.ToString();
        }
        else
        {
            // Average of the two tick counts, e.g. ticks 100 and 300 give 200.
            long num = (maxDate.Ticks + minDate.Ticks) / 2;
            bool rs = ConditionalFormattingUtils.TryGetUniformCellType(startSheet, targetRanges, out ctb);
            DateTime val = new DateTime(num);
            if (rs && ctb != null)
            {
                return ctb.Format(val.ToString());
            }

            ctb = null;
            // Without a common cell type the date uses the short date pattern "d".
            return val.ToString("d");
        }
    }

    /// <summary>
    /// Handles the SelectedIndexChanged event of the cbNameStyle control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    private void cbNameStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
        // While isEnabled is set, as during Open, a selection only records style 1 in non-legacy
        // mode and returns without previewing.
        if (isEnabled)
        {
            if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                formatStyle_orig = CreateStyleFormat(1);
                isDefaultFormatValue = true;
            }
            return;
        }

        if (cbNameStyle.Text.Equals(cutsomFormat))
        {
            // The list is closed before the modal format dialog opens over it.
            if (cbNameStyle.DroppedDown)
            {
                cbNameStyle.HideDropDown();
            }



            if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                SpreadWorksheet2 wksheet = startSheet.Worksheet;
                object val = null;
                // The active cell's value is passed to the format dialog only when both active
                // indices are valid; otherwise null.
                if (startSheet.ActiveRowIndex >= 0 && startSheet.ActiveColumnIndex >= 0)
                {
                    val = wksheet.GetValue(startSheet.ActiveRowIndex, startSheet.ActiveColumnIndex);
                }

                // Seeded with the current custom format, or with empty formats when the current
                // one came from a named style.
                FormatCells formatCell = new FormatCells(isDefaultFormatValue ? StyleFormat.Empty : this.formatStyle_orig, isDefaultFormatValue ? GradientFillEffect.Empty : this.formatCell_orig, val, wksheet, FormatCells.FormatCellsTab.Number, true, true);
                formatCell.ShowNormalFont = false;
                formatCell.ShowDialog();
                if (formatCell.DialogResult == DialogResult.OK)
                {
                    formatStyle_orig = formatCell.StyleFormat;
                    // A non-gradient result resets the fill to empty, so an older gradient cannot
                    // carry over.
                    if (formatCell.isGradientFill)
                    {
                        formatCell_orig = formatCell.gradientFill;
                    }
                    else
                    {
                        formatCell_orig = GradientFillEffect.Empty;
                    }
                    // The custom format is kept and the next dialog opens with it.
                    isDefaultFormatValue = false;
                }
            }
            else
            {
                // Created on demand so the legacy dialog's values have a style to go into.
                if (ruleStyle == null)
                {
                    ruleStyle = new NamedStyle();
                }
                LegacyFormatDialog frm = new LegacyFormatDialog();
                frm.ShowDialog();
                if (frm.DialogResult == DialogResult.OK)
                {
                    ruleStyle.Formatter = frm.Formatter;
                    ruleStyle.ForeColor = frm.TextColor;
                    _fontStyle = frm.FontStyle;
                    ruleStyle.Border = frm.CellBorder;
                    ruleStyle.BackColor = frm.FillColor;
                }

            }
            // The custom entry path also ends initialization mode before the preview below.
            isEnabled = false;
        }
        else
        {
            isEnabled = false;
            if ((spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
            {
                // Non-legacy mode builds the format from the style id stored for the chosen name.
                formatStyle_orig = CreateStyleFormat(styleIds[cbNameStyle.Text]);
                isDefaultFormatValue = true;
            }
            else
            {
                // Clearing ruleStyle makes FormatValue look the legacy style up again by the newly chosen
                // name.
                ruleStyle = null;
            }
        }
        // Every path except the isEnabled early return ends with a fresh preview.
        FormatValue();
    }

  

    /// <summary>
    /// Handles the Click event of the btnOK control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    private void btnOK_Click(object sender, EventArgs e)
    {
        try
        {
            GrapeCity.CalcEngine.Expression expr = null;
            Features2 valueType = Features2.None;
            // Drop-down rule kinds have no typed entry, so they skip validation.
            if (!(cfEditor is TimePeriodConditionalFormattingRule) && !(cfEditor is UniqueOrDuplicatedConditionalFormattingRule))
            {
                // Text starting with "=" is checked as a formula; anything else, including empty
                // text, is checked as a number.
                if (!string.IsNullOrEmpty(tbFormula.Text) && tbFormula.Text.StartsWith("="))
                {
                    ConditionalFormattingUtils.ParseRuleFormula(spread, startSheet, cfEditor, tbFormula.Text, ConditionalFormattingValueType.Formula, out expr, out valueType);
                }
                else
                {
                    ConditionalFormattingUtils.ParseRuleFormula(spread, startSheet, cfEditor, tbFormula.Text, ConditionalFormattingValueType.Number, out expr, out valueType);
                }
            }

        }
        catch (Exception ex)
        {
            // An invalid entry is reported and the dialog stays open with focus back in the active
            // text box.
            MessageBox.Show(ex.Message, spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            this.isLoaded = false;

            if (ActiveTextBox != null)
            {
                ActiveTextBox.Focus();
            }

            return;
        }
        // isLoaded must be true during Close so the FormClosing handler records the edit; it is
        // cleared afterwards and the original active sheet is restored.
        this.isLoaded = true;
        this.Close();
        isLoaded = false;
        spread.ActiveSheet = activeSheet;
    }

    /// <summary>
    /// Handles the Click event of the btnCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        // Cancel clears isLoaded and removes the previewed cf itself; with no active sheet it
        // returns without closing.
        this.isLoaded = false;
        if (activeSheet == null) return;
        if (activeSheet.ConditionalFormatting.Contains(cf))
            activeSheet.ConditionalFormatting.Remove(cf);
        spread.ActiveSheet = activeSheet;
        this.Close();
    }

    /// <summary>
    /// Handles the cbName_KeyDown event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
    private void cbName_KeyDown(object sender, KeyEventArgs e)
    {
        // Same arrow-key behaviour as tbColor_KeyDown, applied to the style combo.
        if (!this.cbNameStyle.DroppedDown)
        {
            if (e.KeyData == Keys.Up || e.KeyData == Keys.Down || e.KeyData == Keys.Left || e.KeyData == Keys.Right)
            {
                this.cbNameStyle.ShowDropDown();
            }
        }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="HighlightCellValuesDialog"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
        // The components container is disposed only on explicit disposal and only when it exists.
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Initialize the controls.
    /// </summary>
    void InitializeComponent()
    {
        this.tblControls = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelButton = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
        this.tbFormula = new FarPoint.Win.Spread.ModelessTextBox();
        this.lbDesc = new System.Windows.Forms.Label();
        this.cbNameStyle = new NameStyleComboBox();
        this.tbColor = new NameStyleComboBox();
        lbWith2 = new System.Windows.Forms.Label();
        this.btnOK = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.tableLayoutPanelMain.SuspendLayout();
        this.tblControls.SuspendLayout();
        this.tableLayoutPanelButton.SuspendLayout();
        this.SuspendLayout();
        // 
        // tbFormula
        // 
        this.tbFormula.DisableText = "";
        this.tbFormula.IsCompact = false;
        this.tbFormula.PreferModifyRangeReference = false;
        this.tbFormula.LastText = "";
        this.tbFormula.Name = "tbFormula";
        this.tbFormula.Size = new System.Drawing.Size(180,  23);
        this.tbFormula.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tbFormula.TabIndex = 0;
        // 
        // lbDesc
        // 
        this.lbDesc.AutoSize = true;
        this.lbDesc.Font = new System.Drawing.Font(this.Font.FontFamily, base.Font.Size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
        this.lbDesc.Dock = System.Windows.Forms.DockStyle.Left;
        this.lbDesc.Name = "lbDesc";
        this.lbDesc.TabIndex = 1;
        this.lbDesc.Text = "label1";
        // 
        // cbNameStyle
        // 
        this.cbNameStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbNameStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.cbNameStyle.FormattingEnabled = true;
        this.cbNameStyle.Name = "cbNameStyle";
        this.cbNameStyle.Size = new System.Drawing.Size(191, 30);
        this.cbNameStyle.TabIndex = 2;
        this.cbNameStyle.SelectedIndexChanged += new System.EventHandler(this.cbNameStyle_SelectedIndexChanged);
        this.cbNameStyle.Dock = DockStyle.Fill;
        this.cbNameStyle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cbName_KeyDown);
        // 
        // lbWith2
        // 
        this.lbWith2.AutoSize = true;
        this.lbWith2.Name = "label2";
        lbWith2.MinimumSize = new System.Drawing.Size(0, 21);
        this.lbWith2.TabIndex = 3;
        this.lbWith2.Text = "with";
        this.lbWith2.Dock = DockStyle.Left;
        this.lbWith2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        // 
        // btnOK
        // 
        this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
        this.btnOK.Name = "button1";
        this.btnOK.Size = new System.Drawing.Size(75, 25);
        this.btnOK.TabIndex = 4;
        this.btnOK.Text = "OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Name = "button2";
        this.btnCancel.Size = new System.Drawing.Size(75, 25);
        this.btnCancel.TabIndex = 5;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // tbColor
        // 
        this.tbColor.TabIndex = 0;
        this.tbColor.Size = new System.Drawing.Size(120, 21);
        this.tbColor.Dock = DockStyle.Fill;
        this.tbColor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.tbColor.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
        this.tbColor.Visible = false;
        // 
        //tblControls
        //
        this.tblControls.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tblControls.AutoSize = true;
        this.tblControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tblControls.ColumnCount = 4;
        this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblControls.Controls.Add(this.tbColor, 0, 0);
        this.tblControls.Controls.Add(this.tbFormula, 1, 0);
        this.tblControls.Controls.Add(this.lbWith2, 2, 0);
        this.tblControls.Controls.Add(this.cbNameStyle, 3, 0);
        this.tblControls.Name = "tblControls";
        this.tblControls.RowCount = 1;
        this.tblControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblControls.Margin = new System.Windows.Forms.Padding(0);
        this.tblControls.TabIndex = 1;
        //tableLayoutPanelButton
        //
        this.tableLayoutPanelButton.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelButton.AutoSize = true;
        this.tableLayoutPanelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelButton.ColumnCount = 3;
        this.tableLayoutPanelButton.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanelButton.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelButton.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelButton.Controls.Add(this.btnOK, 1, 0);
        this.tableLayoutPanelButton.Controls.Add(this.btnCancel, 2, 0);
        this.tableLayoutPanelButton.Name = "tableLayoutPanelButton";
        this.tableLayoutPanelButton.RowCount = 1;
        this.tableLayoutPanelButton.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelButton.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelButton.TabIndex = 6;
        //
        //tableLayoutPanelMain
        //
        this.tableLayoutPanelMain.AutoSize = true;
        this.tableLayoutPanelMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.tableLayoutPanelMain.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanelMain.ColumnCount = 1;
        this.tableLayoutPanelMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tableLayoutPanelMain.Controls.Add(this.lbDesc, 0, 0);
        this.tableLayoutPanelMain.Controls.Add(this.tblControls, 0, 1);
        this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelButton, 0, 2);
        this.tableLayoutPanelMain.Location = new System.Drawing.Point(3, 36);
        this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
        this.tableLayoutPanelMain.RowCount = 3;
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tableLayoutPanelMain.Margin = new System.Windows.Forms.Padding(0);
        this.tableLayoutPanelMain.TabIndex = 0;
        // 
        // HighlightCellValuesDialog
        // 
        this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CFHighlightCellsValuesForm_FormClosing);
        this.AcceptButton = this.btnOK;
        this.CancelButton = this.btnCancel;
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.tableLayoutPanelMain);
        this.Name = "CFHighlightCellsValuesForm";
        this.tableLayoutPanelButton.ResumeLayout(false);
        this.tableLayoutPanelButton.PerformLayout();
        this.tblControls.ResumeLayout(false);
        this.tblControls.PerformLayout();
        this.tableLayoutPanelMain.ResumeLayout(false);
        this.tableLayoutPanelMain.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion InitializeString
}
