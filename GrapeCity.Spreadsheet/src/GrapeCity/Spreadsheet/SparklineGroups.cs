using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The sparklines of the cells of a range, to clear, group and ungroup them (<see cref="IRange.SparklineGroups"/>).</summary>
    public sealed class SparklineGroups
    {
        private readonly Worksheet sheet;
        private readonly Reference[] areas;

        internal SparklineGroups(Worksheet sheet, Reference[] areas)
        {
            this.sheet = sheet;
            this.areas = areas;
        }

        private List<Sparkline> InRange()
        {
            var found = new List<Sparkline>();
            if (!sheet.IsSparklineAvailable()) return found;
            for (int i = 0; i < sheet.Sparklines.SparklineGroupCount; i++)
                foreach (var s in sheet.Sparklines.GetSparklineGroup(i))
                    if (areas.Any(a => a.Contains(s.Row, s.Column))) found.Add(s);
            return found;
        }

        /// <summary>Removes the sparklines of the range's cells.</summary>
        public void Clear()
        {
            foreach (var a in areas)
                sheet.Sparklines.Clear(a.Row, a.Column, a.Row2, a.Column2, true, true);
        }

        /// <summary>Removes every group that has a sparkline in the range, with all its sparklines.</summary>
        public void ClearGroups()
        {
            foreach (var g in InRange().Select(s => s.Group).Distinct().ToList())
                g.Delete();
        }

        /// <summary>Puts the sparklines of the range into the group of the sparkline at (row, column); false when that cell has none.</summary>
        public bool Group(int row, int column)
        {
            if (!sheet.IsSparklineAvailable()) return false;
            var lead = sheet.Sparklines[row, column];
            if (lead?.Group == null) return false;
            var target = lead.Group;
            foreach (var s in InRange())
            {
                var old = s.Group;
                if (old == target) continue;
                old.Remove(s);
                target.Add(s.Row, s.Column, s.DataRange?.Formula);
                if (old.Count == 0) old.Delete();
            }
            return true;
        }

        /// <summary>Gives each sparkline of the range a group of its own, with its old group's type and settings.</summary>
        public void Ungroup()
        {
            foreach (var s in InRange())
            {
                var old = s.Group;
                if (old.Count == 1) continue;
                old.Remove(s);
                var single = new SparklineGroup(sheet) { Type = old.Type, Setting = old.Setting.Clone() };
                single.ModifyDateRange(old.DateRange.Formula);
                single.Add(s.Row, s.Column, s.DataRange?.Formula);
            }
        }
    }
}
