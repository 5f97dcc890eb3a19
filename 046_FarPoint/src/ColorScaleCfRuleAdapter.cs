using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;

/// <summary>
/// The worksheet's color scale rule standing for a color scale rule of the grid (whose thresholds
/// and colors live here while the grid rule uses it).
/// </summary>
internal sealed class ColorScaleCfRuleAdapter : ColorScaleCfRule, IRuleProvider
{
    private readonly TwoColorScaleConditionalFormattingRule rule;

    /// <summary>The worksheet rule of a grid rule, with valueCount (2 or 3) thresholds.</summary>
    public ColorScaleCfRuleAdapter(TwoColorScaleConditionalFormattingRule rule, int valueCount)
        : base(valueCount)
    {
        this.rule = rule;
    }

    /// <summary>Gets the grid rule the rule stands for.</summary>
    public IConditionalFormattingRule Rule
    {
        get { return rule; }
    }
}
