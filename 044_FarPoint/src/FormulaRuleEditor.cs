/*
 * Edits a formula-based conditional formatting rule on top of ConditionalFormatCellsRuleEditor,
 * using one ModelessTextBox for the formula. OnRuleApplied shows a rule by putting its formula
 * into the box with a leading "=". OnRuleReverted goes the other way and writes the box's text
 * into a rule. GetCurrentRule and CreateRule both start from a placeholder "=0" rule. While the
 * box has focus, it is attached to the host as the formula box, and it is detached when focus
 * leaves.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class FormulaRuleEditor : ConditionalFormatCellsRuleEditor
{
    private System.ComponentModel.IContainer myComponents = null;
    protected System.Windows.Forms.TableLayoutPanel formulaLayoutPanel;
    private FarPoint.Win.Spread.ModelessTextBox txtFormula;

    public FormulaRuleEditor(RuleEditorContext context)
        : base(context)
    {
        InitializeComponent();
        LocalizeText();
        if (context != null && context.Rule != null)
        {
            OnRuleApplied(context.Rule);
        }
    }

    /// <summary>
    /// Chains to the first constructor. When context also holds a rule, that rule is applied first
    /// and then overwritten by rule.
    /// </summary>
    public FormulaRuleEditor(RuleEditorContext context, FormulaConditionalFormattingRule rule)
        : this(context)
    {
        OnRuleApplied(rule);
    }

    private void txtFormula_Enter(object sender, EventArgs e)
    {
        Host.AttachFormulaBox((ModelessTextBox)sender);
    }

    private void txtFormula_Leave(object sender, EventArgs e)
    {
        Host.DetachFormulaBox((ModelessTextBox)sender);
    }

    private void LocalizeText()
    {
        this.MainLabel.Text = LocalizedText.Localize("CFUseFormatRuleEditor.MainLabel");
    }

    protected override void OnRuleApplied(IConditionalFormattingRule rule)
    {
        base.OnRuleApplied(rule);
        // A rule that is not a formula rule gets only the base handling.
        FormulaConditionalFormattingRule formulaRule = rule as FormulaConditionalFormattingRule;
        if (formulaRule != null)
        {
            this.txtFormula.Text = "=" + formulaRule.Formula;
        }
    }

    protected override void OnRuleReverted(IConditionalFormattingRule rule)
    {
        base.OnRuleReverted(rule);
        FormulaConditionalFormattingRule formulaRule = rule as FormulaConditionalFormattingRule;
        if (formulaRule == null)
        {
            return;
        }

        string formula = string.Empty;
        object value = null;
        Host.EndFormulaInput(this.txtFormula);
        string text = this.txtFormula.Text;

        // The text is stored in one of three ways. A number becomes "=" plus the text. Text that
        // GetFormulaAndValue turns into a formula becomes "=" plus that formula. Anything else
        // becomes a string literal.
        object parsed = ConditionalFormattingUtils.ParseNumberOrString(text);
        if (FarPoint.CalcEngine.CalcConvert.IsNumber(parsed))
        {
            formulaRule.Formula = "=" + text;
            return;
        }

        ConditionalFormattingUtils.GetFormulaAndValue(Host.Spread, this.ActiveSheetView, rule, text, out formula, out value);
        if (!string.IsNullOrEmpty(formula))
        {
            formulaRule.Formula = "=" + formula;
            return;
        }

        // Text already in single quotes gets another pair of quotes on each side. For example, abc
        // gives ="abc", and "abc" with its quotes gives ="""abc""". Text that starts or ends with
        // two quotes takes the plain branch.
        bool isQuoted = text.StartsWith("\"") && text.EndsWith("\"");
        bool isDoubleQuoted = text.StartsWith("\"\"") || text.EndsWith("\"\"");
        if (isQuoted && !isDoubleQuoted)
        {
            formulaRule.Formula = "=\"\"" + text + "\"\"";
            return;
        }
        formulaRule.Formula = "=\"" + text + "\"";
    }

    /// <summary>
    /// Empty text throws ArgumentNullException with a localized message. Otherwise a new rule keeps
    /// the StopIfTrue of the host's current rule when that rule supports it, and OnRuleReverted
    /// fills in the formula from the text box.
    /// </summary>
    public override IConditionalFormattingRule GetCurrentRule()
    {
        if (string.IsNullOrEmpty(this.txtFormula.Text))
        {
            throw new ArgumentNullException(string.Empty, ErrorMessages.ResourceManager.GetString("ConditionalFormattingValue.EnterFormulaInvalid"));
        }

        FormulaConditionalFormattingRule rule = new FormulaConditionalFormattingRule("=0", true);
        IStopablePrePaintConditionalFormattingRule currentRule = Host.Rule as IStopablePrePaintConditionalFormattingRule;
        if (currentRule != null)
        {
            ((IStopablePrePaintConditionalFormattingRule)rule).StopIfTrue = currentRule.StopIfTrue;
        }
        OnRuleReverted(rule);
        return rule;
    }

    public override IConditionalFormattingRule CreateRule()
    {
        IConditionalFormattingRule rule = new FormulaConditionalFormattingRule("=0", true);
        HandleRuleRemoved(rule);
        return rule;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (myComponents != null))
        {
            this.Font.Dispose();
            myComponents.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.Font = new Font("Meiryo UI", 9f);
        this.formulaLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
        this.txtFormula = new FarPoint.Win.Spread.ModelessTextBox();
        this.SuspendLayout();
        this.MainLayout.SuspendLayout();
        this.formulaLayoutPanel.SuspendLayout();
        // 
        // txtFormula
        // 
        this.txtFormula.Dock = System.Windows.Forms.DockStyle.Fill;
        this.txtFormula.DisableText = "";
        this.txtFormula.IsCompact = false;
        this.txtFormula.LastText = "";
        this.txtFormula.Name = "txtFormula";
        this.txtFormula.Size = new System.Drawing.Size(300, 21);
        this.txtFormula.TabIndex = 54;
        this.txtFormula.Enter += new System.EventHandler(this.txtFormula_Enter);
        this.txtFormula.Leave += new System.EventHandler(this.txtFormula_Leave);
        this.txtFormula.AutoExcludeSheetName = true;
        this.txtFormula.PreferModifyRangeReference = false;
        // 
        // formulaLayoutPanel
        // 
        this.formulaLayoutPanel.AutoSize = true;
        this.formulaLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.formulaLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
        this.formulaLayoutPanel.ColumnCount = 1;
        this.formulaLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.formulaLayoutPanel.Controls.Add(this.MainLabel, 0, 0);
        this.formulaLayoutPanel.Controls.Add(this.txtFormula, 0, 1);
        this.formulaLayoutPanel.Name = "tblCFUseFomula";
        this.formulaLayoutPanel.RowCount = 2;
        this.formulaLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formulaLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.formulaLayoutPanel.TabIndex = 0;
        // 
        // MainLayout
        // 
        this.MainLayout.AutoSize = true;
        this.MainLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.MainLayout.Controls.Add(this.formulaLayoutPanel, 0, 0);
        // 
        // FormulaRuleEditor
        // 
        this.AutoSize = true;
        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.formulaLayoutPanel.ResumeLayout(false);
        this.formulaLayoutPanel.PerformLayout();
        this.MainLayout.ResumeLayout(false);
        this.MainLayout.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
        this.Name = "ConditionalFormatUseFormulaRuleEditor";

    }
}
