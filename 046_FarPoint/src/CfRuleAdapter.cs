using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// The worksheet rule of a grid rule whose condition is the grid's own code (a pre-paint rule
/// or a user rule): the worksheet runs it by asking the grid rule.
/// </summary>
internal class CfRuleAdapter : CfRule, IRuleProvider
{
    private readonly IConditionalFormattingRule rule;

    public CfRuleAdapter(IConditionalFormattingRule rule)
    {
        this.rule = rule;
    }

    public CfRuleAdapter(IPrePaintConditionalFormattingRule rule)
        : this((IConditionalFormattingRule)rule)
    {
    }

    public CfRuleAdapter(IPrePaintTextConditionalFormattingRule rule)
        : this((IConditionalFormattingRule)rule)
    {
    }

    /// <summary>
    /// Gets the grid rule the worksheet rule stands for.
    /// </summary>
    public IConditionalFormattingRule Rule
    {
        get { return rule; }
    }

    /// <summary>
    /// A pre-paint rule is met when the grid rule says so, and its style is merged into the
    /// cell's format. A pre-paint text rule is always met: the grid paints it (data bar, icon)
    /// when it renders the cell.
    /// </summary>
    internal override bool Execute(Worksheet sheet, int row, int column, ref CfExecutedResult result)
    {
        IPrePaintConditionalFormattingRule prePaint = rule as IPrePaintConditionalFormattingRule;
        if (prePaint != null)
        {
            PrePaintResult painted = prePaint.Execute(row, column, sheet.GetValue(row, column));
            if (painted == null || !painted.Success)
                return false;
            SpreadWorkbookImpl book = sheet.Workbook as SpreadWorkbookImpl;
            if (painted.Style != null && book != null)
                result.Format.Merge(painted.Style.CreateDifferentialFormat(book).StyleFormat, true);
            return true;
        }
        return rule is IPrePaintTextConditionalFormattingRule;
    }
}
