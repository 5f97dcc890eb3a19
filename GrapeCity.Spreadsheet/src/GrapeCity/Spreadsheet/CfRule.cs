using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A conditional format rule: the ranges it covers, its priority, its thresholds, and what it does to a matching cell.</summary>
    public abstract class CfRule
    {
        private List<Reference> ranges = new List<Reference>();
        private FormatConditions owner;
        private List<CfValue> values = new List<CfValue>();

        protected CfRule()
        {
        }

        internal int Priority { get; set; }

        /// <summary>When a cell matches, the rules of lower priority don't run.</summary>
        public bool StopIfTrue { get; set; }

        public IList<Reference> Ranges => ranges;

        /// <summary>The group the rule belongs to, or null.</summary>
        public ConditionalFormatting RangeItem { get; set; }

        /// <summary>Gives the rule its group's cells.</summary>
        internal void SetRanges(Reference[] references)
        {
            ranges.Clear();
            if (references != null) ranges.AddRange(references);
            GetWorksheet()?.Workbook?.Invalidate();
        }

        /// <summary>A detached copy of the rule (its thresholds and ranges copied, no group).</summary>
        public virtual CfRule Clone()
        {
            var copy = (CfRule)MemberwiseClone();
            copy.ranges = new List<Reference>(ranges);
            copy.values = new List<CfValue>(values);
            copy.owner = null;
            copy.Priority = 0;
            copy.RangeItem = null;
            return copy;
        }

        internal void Attach(FormatConditions conditions, int priority)
        {
            owner = conditions;
            Priority = priority;
        }

        public int GetPriority() => Priority;

        /// <summary>Moves the rule to a priority (1 runs first), shifting the others.</summary>
        public void SetPriority(int priority)
        {
            if (owner == null) { Priority = priority; return; }
            foreach (var r in owner.Rules)
                if (r != this && r.Priority >= priority && r.Priority < Priority) r.Priority++;
                else if (r != this && r.Priority <= priority && r.Priority > Priority) r.Priority--;
            Priority = priority;
            owner.Renumber();
        }

        public FormatConditions GetFormatConditions() => owner;

        /// <summary>The conditional format (the group with its ranges) holding the rule, or null when the rule is on no sheet.</summary>
        public ConditionalFormatting GetRangeItem() => owner == null ? null : RangeItem;

        public Worksheet GetWorksheet() => owner?.Worksheet;

        public bool IsAttachedWorksheet() => owner != null;

        public void Delete() => owner?.Remove(this);

        public bool Contains(int row, int column)
        {
            foreach (var r in ranges)
                if (r.Contains(row, column)) return true;
            return false;
        }

        public int GetValuesCount() => values.Count;

        public CfValue GetValue(int index) => index >= 0 && index < values.Count ? values[index] : CfValue.Undefined;

        public bool SetValue(int index, CfValue value)
        {
            if (index < 0) return false;
            while (values.Count <= index) values.Add(CfValue.Undefined);
            values[index] = value;
            GetWorksheet()?.Workbook?.Invalidate();
            return true;
        }

        /// <summary>Formula thresholds that named deleted cells read #REF! afterwards: nothing to keep for constants.</summary>
        public void AdjustValueAfterRemoved(FormulaEngine engine)
        {
        }

        /// <summary>Applies the rule to a cell's render result; true when the cell matched.</summary>
        internal abstract bool Execute(Worksheet sheet, int row, int column, ref CfExecutedResult result);

        /// <summary>The numbers of the rule's ranges, sorted.</summary>
        internal double[] RangeNumbers(Worksheet sheet)
        {
            var list = new List<double>();
            foreach (var r in ranges)
            {
                sheet.GetUsedBounds(out int lastRow, out int lastCol);
                for (int i = r.Row; i <= Math.Min(r.Row2, lastRow); i++)
                    for (int j = r.Column; j <= Math.Min(r.Column2, lastCol); j++)
                        if (CellValue.Normalize(sheet.GetValue(i, j)) is double d) list.Add(d);
            }
            list.Sort();
            return list.ToArray();
        }
    }
}
