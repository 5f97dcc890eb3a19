using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The conditional formats of a worksheet: rules over ranges, run in priority order when a cell renders.</summary>
    public class FormatConditions
    {
        private readonly List<CfRule> rules = new List<CfRule>();

        public FormatConditions(Worksheet worksheet)
        {
            Worksheet = worksheet;
        }

        public Worksheet Worksheet { get; }

        public int Count => rules.Count;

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

        public void Clear()
        {
            foreach (var r in rules) r.Attach(null, 0);
            rules.Clear();
            Worksheet.Workbook?.Invalidate();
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
