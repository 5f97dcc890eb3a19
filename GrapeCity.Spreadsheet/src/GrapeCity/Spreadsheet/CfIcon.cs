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
            Name = null;
        }

        public static readonly CfIcon NoIcon = new CfIcon(IconSetType.NoIcons, 0);

        public IconSetType IconSet { get; }

        public int IconId { get; }

        /// <summary>The icon's own name (a host's custom icon), or null for the set's icon.</summary>
        public string Name { get; private set; }

        /// <summary>The same icon under a name of its own.</summary>
        public CfIcon WithName(string name) => new CfIcon(IconSet, IconId) { Name = name };

        public bool IsNoIcon() => IconSet == IconSetType.NoIcons;

        /// <summary>The name of the icon: its own, or the set name and index ("ThreeArrows_2").</summary>
        public string GetName() => Name ?? (IsNoIcon() ? "NoIcons" : IconSet + "_" + IconId);

        public static int GetIconCount(IconSetType set)
        {
            if (set == IconSetType.NoIcons) return 0;
            string n = set.ToString();
            return n.StartsWith("Three", StringComparison.Ordinal) ? 3 : n.StartsWith("Four", StringComparison.Ordinal) ? 4 : 5;
        }

        public bool Equals(CfIcon other) => IconSet == other.IconSet && IconId == other.IconId && Name == other.Name;

        public override bool Equals(object obj) => obj is CfIcon i && Equals(i);

        public override int GetHashCode() => ((int)IconSet << 4) ^ IconId;
    }
}
