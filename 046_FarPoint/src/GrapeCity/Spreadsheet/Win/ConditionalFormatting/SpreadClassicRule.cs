using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// A classic worksheet rule with the settings the grid's highlight rules read and write under
    /// their own names: above (not below) the average, the percent of a top/bottom rule.
    /// </summary>
    public class SpreadClassicRule : ClassicCfRule
    {
        public SpreadClassicRule(ClassicCfRuleType ruleType)
            : base(ruleType)
        {
        }

        /// <summary>
        /// Changes the type of the rule.
        /// </summary>
        public void SetRuleType(ClassicCfRuleType ruleType)
        {
            RuleType = ruleType;
        }

        /// <summary>
        /// Gets or sets whether an average rule matches values above (not below) the average.
        /// </summary>
        public bool AboveAverage
        {
            get { return !BelowAverage; }
            set { BelowAverage = !value; }
        }

        /// <summary>
        /// Gets or sets whether the rank of a top/bottom rule is a percent of the values.
        /// </summary>
        public bool IsPercent
        {
            get { return Percent; }
            set { Percent = value; }
        }

        /// <summary>
        /// Gets the differential format of the rule.
        /// </summary>
        public DifferentialFormat GetFormattingInternal()
        {
            return Formatting;
        }
    }
}
