using System;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Spreadsheet.Win.ConditionalFormatting
{
    /// <summary>
    /// What the grid asks of a worksheet rule and of a conditional formatting: priority, the
    /// conditional formatting a rule belongs to, its worksheet, its values.
    /// </summary>
    public static class SCConditionFormattingExtensions
    {
        // The conditional formatting each rule belongs to; a rule removed from every formatting
        // is mapped to null. Weak, so a dropped rule does not stay alive through this table.
        private static readonly ConditionalWeakTable<CfRule, RangeItemHolder> rangeItems = new ConditionalWeakTable<CfRule, RangeItemHolder>();

        private sealed class RangeItemHolder
        {
            public GrapeCity.Spreadsheet.ConditionalFormatting Item;
        }

        public static int GetPriority(CfRule rule)
        {
            return rule.GetPriority();
        }

        public static void SetPriority(CfRule rule, int priority)
        {
            rule.SetPriority(priority);
        }

        /// <summary>
        /// Gets the conditional formatting the rule belongs to, or null.
        /// </summary>
        public static GrapeCity.Spreadsheet.ConditionalFormatting GetRangeItem(CfRule rule)
        {
            RangeItemHolder holder;
            if (rule != null && rangeItems.TryGetValue(rule, out holder))
                return holder.Item;
            return null;
        }

        /// <summary>
        /// Sets the conditional formatting the rule belongs to (null: none).
        /// </summary>
        public static void SetRangeItem(this CfRule rule, GrapeCity.Spreadsheet.ConditionalFormatting item)
        {
            if (rule == null)
                return;
            rangeItems.GetValue(rule, r => new RangeItemHolder()).Item = item;
        }

        public static Worksheet GetWorksheet(CfRule rule)
        {
            return rule == null ? null : rule.GetWorksheet();
        }

        public static FormatConditions GetFormatConditions(CfRule rule)
        {
            return rule == null ? null : rule.GetFormatConditions();
        }

        public static int GetValuesCount(CfRule rule)
        {
            return rule.GetValuesCount();
        }

        public static CfRule[] GetItems(GrapeCity.Spreadsheet.ConditionalFormatting formatting)
        {
            return formatting.GetItems();
        }

        /// <summary>
        /// Gets the top left cell of the ranges of the conditional formatting, which relative
        /// references of its formulas are taken from.
        /// </summary>
        public static void FindTopLeft(GrapeCity.Spreadsheet.ConditionalFormatting formatting, out int row, out int column)
        {
            formatting.FindTopLeft(out row, out column);
        }

        /// <summary>
        /// Parses the formula text of a value with the engine (whose context the caller entered at
        /// the top left cell of the ranges); a value with no formula text is left as it is.
        /// </summary>
        public static void SpreadParseCfValueFormulas(ref CfValue value, FormulaEngine engine)
        {
            if (engine == null || value.Formula != null || string.IsNullOrEmpty(value.FormulaText))
                return;
            value = CfValue.FromFormula(value.FormulaText, value.ValueType, engine);
        }
    }
}
