using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A conditional format rule: the ranges it covers, its priority, its thresholds, and what it does to a matching cell.</summary>
    public abstract class CfRule
    {
        private readonly List<Reference> ranges = new List<Reference>();
        private FormatConditions owner;
        private readonly List<CfValue> values = new List<CfValue>();

        protected CfRule()
        {
        }

        internal int Priority { get; set; }

        /// <summary>When a cell matches, the rules of lower priority don't run.</summary>
        public bool StopIfTrue { get; set; }

        public IList<Reference> Ranges => ranges;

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
