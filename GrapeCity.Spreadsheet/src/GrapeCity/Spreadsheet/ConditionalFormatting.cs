using System.Collections.Generic;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A group of conditional format rules sharing cell ranges (a conditional formatting of a sheet): the rules run
    /// over the group's cells; on a sheet it holds a slot of the sheet's <see cref="GrapeCity.Spreadsheet.FormatConditions"/>.
    /// </summary>
    public class ConditionalFormatting : ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject
    {
        public ConditionalFormatting()
        {
        }

        /// <summary>A group meant for the conditions given (it takes its slot when added to them).</summary>
        public ConditionalFormatting(FormatConditions formatConditions)
        {
            intended = formatConditions;
        }

        private FormatConditions intended;

        /// <summary>The sheet's conditions holding the group, or null while detached.</summary>
        public FormatConditions FormatConditions => Manager as FormatConditions;

        /// <summary>The group's slot in the sheet's conditions, -1 while detached.</summary>
        public int CfIndex => Index;

        /// <summary>The rules of the group.</summary>
        public CfRule[] SpreadCommonRules => GetItems();

        public int GetRuleLength() => GetItemCount();

        /// <summary>Adds a rule to the group (to the sheet's rules too when the group is on one).</summary>
        public void AddSpreadCommonRule(CfRule rule)
        {
            if (rule == null) return;
            AddItemCore(rule);
            rule.RangeItem = this;
            rule.SetRanges(RangeReferences);
            AdjustRuleData(rule);
            FormatConditions?.Add(rule);
        }

        /// <summary>Takes a rule out of the group (and off the sheet).</summary>
        public void RemoveScRuleFromtConditionalFormatting(CfRule rule)
        {
            if (rule == null || !RemoveItemCore(rule)) return;
            rule.RangeItem = null;
            if (rule.GetFormatConditions() != null) rule.Delete();
        }

        protected override void OnRangesChanged()
        {
            foreach (var rule in GetItems())
                rule.SetRanges(RangeReferences);
        }

        protected override void OnAttached()
        {
            var conditions = FormatConditions;
            if (conditions == null) return;
            intended = conditions;
            foreach (var rule in GetItems())
                if (rule.GetFormatConditions() != conditions)
                {
                    AdjustRuleData(rule);
                    conditions.Add(rule);
                }
        }

        /// <summary>A detached copy of the group: its rules copied, with its cells unless <paramref name="ignoreRanges"/>.</summary>
        public ConditionalFormatting CloneWithRangesRules(bool ignoreRanges)
        {
            var copy = CreateNewInstance();
            copy.intended = intended;
            if (!ignoreRanges)
                copy.SetRangesReferenceInternal(RangeReferences);
            foreach (var rule in GetItems())
                copy.AddSpreadCommonRule(rule.Clone());
            return copy;
        }

        internal override ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>.ConditionalObject CloneGroup(bool ignoreRanges) => CloneWithRangesRules(ignoreRanges);

        /// <summary>Repaints the group's cells.</summary>
        public void InvalidateUI()
        {
            var sheet = FormatConditions?.Worksheet ?? intended?.Worksheet;
            if (sheet == null) return;
            sheet.Workbook?.Invalidate();
            var ui = sheet.WorkbookSet?.UIManager;
            foreach (var r in RangeReferences)
                ui?.NotifyInvalidate(sheet, r.Row, r.Column, r.Row2, r.Column2, UI.ActionCategory.Style);
        }

        /// <summary>A new empty group of the same kind (a host's own group type overrides it).</summary>
        internal virtual ConditionalFormatting CreateNewInstance() => new ConditionalFormatting();

        /// <summary>Lets a host fit a rule to the group as the rule joins it.</summary>
        internal virtual void AdjustRuleData(CfRule rule)
        {
        }
    }
}
