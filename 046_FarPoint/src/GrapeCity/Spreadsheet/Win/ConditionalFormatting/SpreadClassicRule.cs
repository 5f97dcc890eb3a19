using System;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// A classic worksheet rule with the settings the grid's highlight rules read and write:
    /// the above/below average settings, the percent of a top/bottom rule, the dates of a time
    /// period rule.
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
        /// Gets or sets whether an average rule also matches values equal to the average.
        /// </summary>
        public bool EqualsIncluded { get; set; }

        /// <summary>
        /// Gets or sets the number of standard deviations (0 to 3) an average rule compares with;
        /// 0 compares with the average itself.
        /// </summary>
        public int StdDev { get; set; }

        /// <summary>
        /// Gets or sets whether the rank of a top/bottom rule is a percent of the values.
        /// </summary>
        public bool IsPercent
        {
            get { return Percent; }
            set { Percent = value; }
        }

        /// <summary>
        /// Gets or sets the dates a time period rule matches.
        /// </summary>
        public DateOperator DateOperator { get; set; }

        /// <summary>
        /// Gets the differential format of the rule.
        /// </summary>
        public DifferentialFormat GetFormattingInternal()
        {
            return Formatting;
        }
    }
}
