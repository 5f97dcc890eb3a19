namespace FarPoint.Win.Spread 
{
    using GrapeCity.Spreadsheet;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System;

    /// <summary>
    /// The pre paint conditional formatting rule that executes at cell level using conditional formatting rules.
    /// Suggested usage: create your own class derived from PrePaintConditionalFormattingRule and add it to the control's conditional formats.
    /// Spread control will execute these rules when painting each cell.
    /// </summary>
    [Serializable]
    public class PrePaintConditionalFormattingRule : ConditionalFormattingRule, IPrePaintConditionalFormattingRule
    {
        ///Target sub rules to check for evaluation
        [NonSerialized]
        private IPrePaintConditionalFormattingRule[] _m;

        private const int SaveVersion = 0;


        #region Implementation of the IPrepaintConditionalFormattingRule
        /// <summary>
        /// Represents the method executed for each cell being painted using this rule 
        /// Override this method to do the cell level evaluation using this rule. 
        /// </summary>
        /// <param name="value">The data value for the current cell being painted.</param>
        /// <remarks>Currently only used for cell level evaluation; the control passes the data value of the cell being evaluated.
        /// Use with caution if using row level or beyond evaluation within the Execute method, please note that the 
        /// control will continue to paint based on the returned value. 
        /// Avoid any direct or indirect modification of the control or other potentially performance intensive tasks.</remarks>
        [System.Obsolete]
        public virtual PrePaintResult Execute(object value)
        {
            return this.Execute(0, 0, value);
        }

        /// <summary>
        /// Executes the specified row.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <param name="column">The column.</param>
        /// <param name="value">The value.</param>
        [System.Obsolete]
        public virtual PrePaintResult Execute(int row, int column, object value)
        {
            HighlightConditionalFormattingStyle rulestyle = new HighlightConditionalFormattingStyle();
            PrePaintResult result = new PrePaintResult(rulestyle, false);

            // _m is not serialized, so it is null after deserialization or when no rules were set.
            // The loop then does nothing and the result fails with an empty style.
            for (int i = 0; _m != null && i < this._m.Length; i++)
            {
                PrePaintResult ruleResult = this._m[i].Execute(row, column, value);
                if (ruleResult.Success)
                {
                    result.Success = true;
                    // The styles of every matching sub-rule are merged in array order. Since _m is
                    // kept sorted by the rule comparer, that order decides which settings win.
                    rulestyle.CopyDefaultsFrom(ruleResult.Style);

                    IStopablePrePaintConditionalFormattingRule toCheckStop = this._m[i] as IStopablePrePaintConditionalFormattingRule;
                    // A matching sub-rule with StopIfTrue ends evaluation, and its own priority is
                    // reported.
                    if (toCheckStop != null && toCheckStop.StopIfTrue)
                    {
                        result.SubRuleStopped = true;
                        result.RulePriority = this._m[i].Priority;
                        break;
                    }
                }
            }
            // Unless evaluation was stopped, the reported priority is that of the last sub-rule,
            // whether or not that rule matched.
            if (result.SubRuleStopped == false && _m != null && this._m.Length > 0)
            {
                result.RulePriority = this._m[this._m.Length - 1].Priority;
            }
            return result;
        }

        internal void SetRules(IPrePaintConditionalFormattingRule[] member)
        {
            // The input is sorted only when it is out of order, and the sort works on a list copy
            // so the caller's array is not reordered. An array that is already sorted is stored as
            // is, so it stays shared with the caller.
            if (!AreRulesSorted(member))
            {
                List<IPrePaintConditionalFormattingRule> localMembers = new List<IPrePaintConditionalFormattingRule>(member);
                localMembers.Sort(PrePaintRuleComparer.PrePaintRuleComparer2.Compare);
                this._m = localMembers.ToArray();
            }
            else
            {
                this._m = member;
            }
        }

        /// <summary>
        /// Gets all rules.
        /// </summary>
        /// <returns>Returns all sub-rules of the current page render rule</returns>
        public virtual IPrePaintConditionalFormattingRule[] GetAllRules()
        {
            // A missing or empty rule set returns null rather than an empty array. Otherwise a
            // copy is returned, so callers cannot reorder the stored rules.
            if (this._m == null || this._m.Length == 0)
            {
                return null;
            }
            var newArray = new IPrePaintConditionalFormattingRule[this._m.Length];
            Array.Copy(this._m, newArray, this._m.Length);
            return newArray;

        }
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PrePaintConditionalFormattingRule"/> class.
        /// </summary>
        protected internal PrePaintConditionalFormattingRule()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrePaintConditionalFormattingRule"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        internal PrePaintConditionalFormattingRule(PrePaintConditionalFormattingRule source)
            : base(source)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PrePaintConditionalFormattingRule"/> class.
        /// </summary>
        internal PrePaintConditionalFormattingRule(IPrePaintConditionalFormattingRule[] source)
        {
            this.SetRules(source);
        }
        #endregion

        #region Deserialize

        /// <summary>
        /// Initializes a new instance of the <see cref="PrePaintConditionalFormattingRule"/> class.
        /// </summary>
        /// <param name="info">The info</param>
        /// <param name="context">The context</param>
        protected PrePaintConditionalFormattingRule(SerializationInfo info, StreamingContext context)
          : base(info, context)
        {
            var saveVersion = info.GetInt32("PrePaintConditionalFormattingRuleSaveVersion");
        }
        #endregion

        #region Serialize
        /// <summary>
        /// When overridden in a derived class, sets a System.Runtime.Serialization.SerializationInfo
        /// with all the data needed to serialize the target object.
        /// </summary>
        /// <param name="info">The info</param>
        /// <param name="context">The context</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("PrePaintConditionalFormattingRuleSaveVersion", 0);
        }
        #endregion
        

        #region Implementation of IConditionalFormattingRule

        internal static bool AreRulesSorted(IPrePaintConditionalFormattingRule[] member)
        {
            // A null array, or one with fewer than two rules, counts as sorted.
            if (member == null || member.Length < 2)
            {
                return true;
            }
            // Only adjacent pairs are compared, so the result is meaningful only if the comparer
            // is consistent and transitive.
            for (int i = 1; i < member.Length; i++)
            {
                if (PrePaintRuleComparer.PrePaintRuleComparer2.Compare(member[i - 1], member[i]) > 0)
                {
                    return false;
                }
            }
            return true;
        }
        internal override CfRule CreateCfRule()
        {
            return new ConditionalRuleAdapter(this);
        }
        #endregion
    }
}
