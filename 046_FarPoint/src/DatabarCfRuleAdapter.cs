using System;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

/// <summary>
/// The worksheet's data bar rule standing for a data bar rule of the grid (whose settings live
/// here while the grid rule uses it).
/// </summary>
internal sealed class DatabarCfRuleAdapter : DatabarCfRule, IRuleProvider
{
    private DatabarConditionalFormattingRule rule;

    /// <summary>A rule standing for no grid rule yet.</summary>
    internal DatabarCfRuleAdapter()
    {
    }

    /// <summary>The worksheet rule of a grid rule.</summary>
    public DatabarCfRuleAdapter(DatabarConditionalFormattingRule rule)
    {
        this.rule = rule;
    }

    /// <summary>Gets the grid rule the rule stands for (made for a rule built without one).</summary>
    public IConditionalFormattingRule Rule
    {
        get
        {
            if (rule == null)
                rule = new DatabarConditionalFormattingRule(false, false);
            return rule;
        }
    }
}
