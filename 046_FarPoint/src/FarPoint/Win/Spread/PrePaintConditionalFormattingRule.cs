/*
 * Combines an ordered list of pre-paint conditional formatting rules into one result. SetRules
 * stores the rules sorted by the shared priority comparer, sorting only when they arrive out of
 * order. Execute walks them in that order and merges the style of each rule that succeeds. It
 * stops early at a successful rule that asks to stop, and reports a priority as the result's
 * Order. The rule list is not part of serialized state, so after deserialization or copy
 * construction it is empty until SetRules is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.Serialization;
using System.Drawing.Imaging;
using System.Drawing.Design;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Represents a set of rules that is used to pre-paint a cell.
    /// </summary>

    [Serializable]
    public class PrePaintConditionalFormattingRule : ConditionalFormattingRule, IPrePaintConditionalFormattingRule
    {
        /// <summary>
        /// Not written by GetObjectData and not set by the deserializing constructor, so it is null
        /// after deserialization.
        /// </summary>
        [NonSerialized]
        private IPrePaintConditionalFormattingRule[] rules;

        private const int SaveVersion = 0;

        /// <summary>
        /// Gets the result of executing the current rule.
        /// </summary>
        [Obsolete()]
        public virtual PrePaintResult Execute(object value)
        {
            // Evaluates with row and column both 0.
            return Execute(0, 0, value);
        }

        /// <summary>
        /// Gets the result of executing the current rule.
        /// </summary>
        [Obsolete()]
        public virtual PrePaintResult Execute(int row, int column, object value)
        {
            HighlightConditionalFormattingStyle style = new HighlightConditionalFormattingStyle();
            // The result is created with the same style instance that successful rules are merged
            // into below.
            PrePaintResult result = new PrePaintResult(style, false);
            // With no rules, the result is returned untouched: no style is merged and Order is not
            // assigned.
            if (this.rules != null && this.rules.Length != 0)
            {
                for (int i = 0; i < this.rules.Length; i++)
                {
                    PrePaintResult result2 = this.rules[i].Execute(row, column, value);
                    if (result2.Success)
                    {
                        result.Success = true;
                        // Styles accumulate in priority order, so each later successful rule
                        // merges on top of the earlier ones.
                        style.MergeFrom(result2.Style);
                        IStopablePrePaintConditionalFormattingRule rule = this.rules[i] as IStopablePrePaintConditionalFormattingRule;
                        // A successful rule that opts to stop ends evaluation; Dirty records this
                        // so the fallback below keeps this rule's priority as Order.
                        if ((rule != null) && rule.StopIfTrue)
                        {
                            result.Dirty = true;
                            result.Order = this.rules[i].Priority;
                            break;
                        }
                    }
                }
                if (!result.Dirty)
                {
                    // When no rule stopped evaluation, Order is the priority of the last rule in
                    // sorted order, whether or not that rule succeeded.
                    result.Order = this.rules[this.rules.Length - 1].Priority;
                }
            }
            return result;
        }

        internal void SetRules(IPrePaintConditionalFormattingRule[] rules)
        {
            // A null array counts as sorted and is stored as null.
            if (!IsSorted(rules))
            {
                // Sorting a List copy leaves the caller's array untouched; List.Sort is not
                // stable, so rules that compare equal may change relative order.
                List<IPrePaintConditionalFormattingRule> list = new List<IPrePaintConditionalFormattingRule>(rules);
                list.Sort(new Comparison<IPrePaintConditionalFormattingRule>(global::RulePriorityComparer.RuleComparer.Compare));
                this.rules = list.ToArray();
            }
            else
            {
                // An array that is already sorted is stored by reference, so later changes to it
                // by the caller affect this rule.
                this.rules = rules;
            }
        }
        /// <summary>
        /// Gets an array of the PrePaintconditionaLFormattingRules that are being used.
        /// </summary>
        /// <returns>An array of the PrePaintconditionaLFormattingRules that is being used.</returns>
        public virtual IPrePaintConditionalFormattingRule[] GetAllRules()
        {
            if ((this.rules != null) && (this.rules.Length != 0))
            {
                // Returns a copy so callers cannot reorder the stored rules; a null or empty rule
                // list gives null, not an empty array.
                IPrePaintConditionalFormattingRule[] rulesB = new IPrePaintConditionalFormattingRule[this.rules.Length];
                Array.Copy(this.rules, rulesB, this.rules.Length);
                return rulesB;
            }
            return null;
        }

        // Constructor
        protected internal PrePaintConditionalFormattingRule()
        {
        }

        /// <summary>
        /// Only base state is copied; the rule list stays null.
        /// </summary>
        internal PrePaintConditionalFormattingRule(PrePaintConditionalFormattingRule value)
            : base(value)
        {
        }

        internal PrePaintConditionalFormattingRule(IPrePaintConditionalFormattingRule[] rules)
        {
            SetRules(rules);
        }
        // Serialization
        protected PrePaintConditionalFormattingRule(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The version key must be present or GetInt32 throws; its value does not change what
            // is restored.
            int saveVersion = info.GetInt32("PrePaintConditionalFormattingRuleSaveVersion");
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PrePaintConditionalFormattingRuleSaveVersion", SaveVersion);
        }

        /// <summary>
        /// Sorted means no adjacent pair compares greater than zero; null or fewer than two rules
        /// return true without comparing.
        /// </summary>
        internal static bool IsSorted(IPrePaintConditionalFormattingRule[] rules)
        {
            if ((rules != null) && (rules.Length >= 2))
            {
                for (int i = 1; i < rules.Length; i++)
                {
                    if (global::RulePriorityComparer.RuleComparer.Compare(rules[i - 1], rules[i]) > 0)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps this rule in an adapter instead of copying its rules.
        /// </summary>
        internal override GrapeCity.Spreadsheet.CfRule CreateWorksheetRule() => new global::CfRuleAdapter(this);
    }
}
