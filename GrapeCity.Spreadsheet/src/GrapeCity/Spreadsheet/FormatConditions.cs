using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Conditional;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The conditional formats of a worksheet: rules over ranges, run in priority order when a cell renders; rules
    /// sharing ranges form groups (<see cref="ConditionalFormatting"/>), each in a slot of its own.
    /// </summary>
    public class FormatConditions : ConditionalObjects<CfRule, ConditionalFormatting, CfExecutedResult>
    {
        private readonly List<CfRule> rules = new List<CfRule>();

        public FormatConditions(Worksheet worksheet)
            : base(worksheet)
        {
        }

        public int Count => rules.Count;

        /// <summary>Puts a group of rules on the sheet over <paramref name="ranges"/>; it gets the next slot (<see cref="ConditionalFormatting.CfIndex"/>).</summary>
        public void Add(Reference[] ranges, ConditionalFormatting item, bool notify)
        {
            if (item == null) return;
            AddGroup(item, ranges ?? item.RangeReferences);
            if (notify) item.InvalidateUI();
        }

        /// <summary>Puts one rule on the sheet over <paramref name="ranges"/>, in a group of its own (given back).</summary>
        public ConditionalFormatting Add(Reference[] ranges, CfRule rule, bool notify)
        {
            if (rule == null) return null;
            var group = new ConditionalFormatting(this);
            group.AddSpreadCommonRule(rule);
            Add(ranges, group, notify);
            return group;
        }

        /// <summary>A host's mark that it is loading rules (it sets it around a load and reads it back).</summary>
        public bool suspendParser;

        /// <summary>The groups of rules, in slot order.</summary>
        public ConditionalFormatting[] ConditionalFormattings => System.Linq.Enumerable.ToArray(Groups);

        /// <summary>The index-th group (removed slots not counted), or null.</summary>
        public ConditionalFormatting GetConditionalFormattingByIndex(int index)
        {
            foreach (var g in Groups)
                if (index-- == 0) return g;
            return null;
        }

        /// <summary>The group of a slot (its <see cref="ConditionalFormatting.CfIndex"/>), or null.</summary>
        public ConditionalFormatting GetCFByDirectIndex(int cfIndex) => GetGroup(cfIndex);

        /// <summary>The slots of the groups over (part of) the block (-1: whole rows or columns), or null when none is.</summary>
        public int[] GetConditionalFormattingIndexes(int row, int column, int row2, int column2)
        {
            var found = new List<int>();
            for (int i = 0; i < ObjLength; i++)
            {
                var g = GetGroup(i);
                if (g == null) continue;
                foreach (var r in g.RangeReferences)
                    if (r.IsIntersected(row, column, row2, column2)) { found.Add(i); break; }
            }
            return found.Count == 0 ? null : found.ToArray();
        }

        /// <summary>True when the group of that slot was removed (or never was).</summary>
        public bool IsDeleteCfIndex(int cfIndex) => IsRemovedSlot(cfIndex);

        protected override void OnGroupRemoved(ConditionalFormatting group)
        {
            foreach (var rule in group.GetItems())
                if (rule.GetFormatConditions() == this) Remove(rule);
        }

        public override void Clear()
        {
            base.Clear();
            foreach (var r in rules) r.Attach(null, 0);
            rules.Clear();
            Worksheet.Workbook?.Invalidate();
        }

        private double[] GroupNumbers(int cfIndex)
        {
            var group = GetGroup(cfIndex);
            if (group == null) return new double[0];
            var list = new List<double>();
            Worksheet.GetUsedBounds(out int lastRow, out int lastColumn);
            foreach (var r in group.RangeReferences)
                for (int i = Math.Max(0, r.Row); i <= Math.Min(r.Row < 0 ? lastRow : r.Row2, lastRow); i++)
                    for (int j = Math.Max(0, r.Column); j <= Math.Min(r.Column < 0 ? lastColumn : r.Column2, lastColumn); j++)
                        if (CellValue.Normalize(Worksheet.GetValue(i, j)) is double d) list.Add(d);
            return list.ToArray();
        }

        /// <summary>The average of the numbers of a group's cells (0 when none).</summary>
        public double GetCfAverageValue(int cfIndex)
        {
            var numbers = GroupNumbers(cfIndex);
            return numbers.Length == 0 ? 0 : numbers.Average();
        }

        /// <summary>The (population) standard deviation of the numbers of a group's cells (0 when none).</summary>
        public double GetCfStdevValue(int cfIndex)
        {
            var numbers = GroupNumbers(cfIndex);
            if (numbers.Length == 0) return 0;
            double mean = numbers.Average();
            return Math.Sqrt(numbers.Sum(x => (x - mean) * (x - mean)) / numbers.Length);
        }

        /// <summary>
        /// Why <paramref name="expression"/> can't be a threshold of <paramref name="rule"/> on the sheet: references
        /// to other workbooks, array constants, references that were deleted, names not defined, and (for the
        /// range-scaled rules: color scales, data bars, icon sets) relative references or references of several cells.
        /// </summary>
        public static DataRestrictions GetDataRestriction(Worksheet sheet, Expression expression, CfRule rule)
        {
            bool scaled = !(rule is ClassicCfRule);
            return Check(sheet, expression, scaled);
        }

        private static DataRestrictions Check(Worksheet sheet, Expression e, bool scaled)
        {
            switch (e)
            {
                case null: return DataRestrictions.None;
                case ArrayExpression _: return DataRestrictions.ReferenceOperatorsOrArrayConstants;
                case ErrorExpression er: return er.Error == CalcError.Reference ? DataRestrictions.InvalidReference : DataRestrictions.None;
                case ReferenceExpression re:
                    if (re.SheetName != null && re.SheetName.StartsWith("[", StringComparison.Ordinal)) return DataRestrictions.External;
                    if (re.Reference.IsError) return DataRestrictions.InvalidReference;
                    if (re.SheetName != null && sheet?.Workbook?.FindSheet(re.SheetName) == null) return DataRestrictions.InvalidReference;
                    if (scaled && (re.Reference.Relation != CellRelation.Absolute || re.Reference.Relation2 != CellRelation.Absolute)) return DataRestrictions.RelativeReference;
                    if (scaled && !re.Reference.IsSingleCell) return DataRestrictions.MultiReference;
                    return DataRestrictions.None;
                case NameExpression n:
                    return sheet != null && (sheet.Names.Find(n.Name) != null || sheet.Workbook.Names.Find(n.Name) != null) ? DataRestrictions.None : DataRestrictions.InvalidDefinedName;
                case ParenthesesExpression p: return Check(sheet, p.Inner, scaled);
                case OperatorExpression o:
                    var left = Check(sheet, o.Left, scaled);
                    return left != DataRestrictions.None ? left : Check(sheet, o.Right, scaled);
                case FunctionExpression f: return CheckArguments(sheet, f.Arguments);
                case CallExpression call:
                    var callee = Check(sheet, call.Callee, false);
                    return callee != DataRestrictions.None ? callee : CheckArguments(sheet, call.Arguments);
                default: return DataRestrictions.None;
            }
        }

        private static DataRestrictions CheckArguments(Worksheet sheet, Expression[] arguments)
        {
            foreach (var a in arguments)
            {
                var r = Check(sheet, a, false);
                if (r != DataRestrictions.None) return r;
            }
            return DataRestrictions.None;
        }

        public CfRule this[int index] => rules[index];

        internal IList<CfRule> Rules => rules;

        /// <summary>Adds a rule with the lowest priority.</summary>
        public void Add(CfRule rule)
        {
            rule.Attach(this, rules.Count + 1);
            rules.Add(rule);
            Worksheet.Workbook?.Invalidate();
        }

        public void Remove(CfRule rule)
        {
            if (rules.Remove(rule))
            {
                rule.Attach(null, 0);
                Renumber();
                Worksheet.Workbook?.Invalidate();
            }
        }

        internal void Renumber()
        {
            rules.Sort((a, b) => a.GetPriority().CompareTo(b.GetPriority()));
            for (int i = 0; i < rules.Count; i++) rules[i].Priority = i + 1;
        }

        /// <summary>The rules covering a cell, by priority.</summary>
        public IEnumerable<CfRule> GetRules(int row, int column)
        {
            foreach (var r in rules)
                if (r.Contains(row, column)) yield return r;
        }

        /// <summary>What the rules covering a cell give it (its format, data bar, icon), the cell's own style left out; <paramref name="context"/> is unused.</summary>
        public CfExecutedResult Execute(int row, int column, object context)
        {
            var result = CfExecutedResult.Empty;
            Execute(row, column, ref result);
            return result;
        }

        /// <summary>Runs the rules of a cell over <paramref name="result"/>; true when one matched.</summary>
        internal bool Execute(int row, int column, ref CfExecutedResult result)
        {
            bool any = false;
            foreach (var r in rules)
            {
                if (!r.Contains(row, column)) continue;
                if (r.Execute(Worksheet, row, column, ref result))
                {
                    any = true;
                    result.AddMatched(r);
                    if (r.StopIfTrue) break;
                }
            }
            return any;
        }
    }
}
