using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>One icon of an icon set (its set and its index within the set).</summary>
    [Serializable]
    public struct CfIcon : IEquatable<CfIcon>
    {
        public CfIcon(IconSetType iconSet, int iconId)
        {
            IconSet = iconSet;
            IconId = iconId;
        }

        public static readonly CfIcon NoIcon = new CfIcon(IconSetType.NoIcons, 0);

        public IconSetType IconSet { get; }

        public int IconId { get; }

        public bool IsNoIcon() => IconSet == IconSetType.NoIcons;

        /// <summary>The name of the icon, as set name and index ("ThreeArrows_2").</summary>
        public string GetName() => IsNoIcon() ? "NoIcons" : IconSet + "_" + IconId;

        public static int GetIconCount(IconSetType set)
        {
            if (set == IconSetType.NoIcons) return 0;
            string n = set.ToString();
            return n.StartsWith("Three", StringComparison.Ordinal) ? 3 : n.StartsWith("Four", StringComparison.Ordinal) ? 4 : 5;
        }

        public bool Equals(CfIcon other) => IconSet == other.IconSet && IconId == other.IconId;

        public override bool Equals(object obj) => obj is CfIcon i && Equals(i);

        public override int GetHashCode() => ((int)IconSet << 4) ^ IconId;
    }
}
