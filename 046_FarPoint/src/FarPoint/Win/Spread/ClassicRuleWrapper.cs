using System;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.ConditionalFormatting;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The classic worksheet rule of a grid highlight rule: it holds the rule's condition and
    /// formatting in the worksheet, and knows the grid rule it stands for.
    /// </summary>
    internal class ClassicRuleWrapper : SpreadClassicRule, IRuleProvider
    {
        private readonly IConditionalFormattingRule rule;

        public ClassicRuleWrapper(IConditionalFormattingRule rule, ClassicCfRuleType ruleType)
            : base(ruleType)
        {
            this.rule = rule;
        }

        /// <summary>
        /// Gets the grid rule the classic rule stands for.
        /// </summary>
        public IConditionalFormattingRule Rule
        {
            get { return rule; }
        }
    }
}
