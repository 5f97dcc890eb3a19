using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A rule that shows an icon of a set in each cell: the thresholds (one per icon after the first) split the
    /// range's values, and the highest threshold a value passes picks the icon.
    /// </summary>
    public class IconSetCfRule : CfRule
    {
        private IconSetType iconSet;
        private CfIcon[] icons;

        public IconSetCfRule(IconSetType iconSet)
        {
            IconSet = iconSet;
        }

        /// <summary>The set; changing it puts its icons and evenly split percent thresholds in place.</summary>
        public IconSetType IconSet
        {
            get => iconSet;
            set
            {
                iconSet = value;
                int n = CfIcon.GetIconCount(value);
                icons = new CfIcon[n];
                for (int i = 0; i < n; i++) icons[i] = new CfIcon(value, i);
                SetValue(0, CfValue.FromPercent(0));
                for (int i = 1; i < n; i++) SetValue(i, CfValue.FromPercent(100.0 * i / n));
            }
        }

        public bool ShowIconOnly { get; set; }

        public bool ReverseOrder { get; private set; }

        public int IconCount => icons.Length;

        /// <summary>A copy with its own icons (the thresholds are copied by the base).</summary>
        public override CfRule Clone()
        {
            var copy = (IconSetCfRule)base.Clone();
            copy.icons = (CfIcon[])icons.Clone();
            return copy;
        }

        public CfIcon GetIcon(int index) => icons[index];

        public void SetIcon(int index, CfIcon icon) => icons[index] = icon;

        /// <summary>Reverses the order of the icons.</summary>
        public void Reverse()
        {
            System.Array.Reverse(icons);
            ReverseOrder = !ReverseOrder;
        }

        internal override bool Execute(Worksheet sheet, int row, int column, ref CfExecutedResult result)
        {
            if (icons.Length == 0 || !(CellValue.Normalize(sheet.GetValue(row, column)) is double d)) return false;
            var nums = RangeNumbers(sheet);
            if (nums.Length == 0) return false;
            int pick = 0;
            for (int i = 1; i < icons.Length; i++)
            {
                var t = GetValue(i);
                double th = t.Resolve(sheet, row, column, nums[0], nums[nums.Length - 1], nums);
                if (t.GreaterThanOrEquals ? d >= th : d > th) pick = i;
            }
            result.Icon = icons[pick];
            result.IconSetRule = this;
            return true;
        }
    }
}
