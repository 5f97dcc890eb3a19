using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>One border line: its style and colour. <see cref="Empty"/> sets nothing; <see cref="NoLine"/> sets "no line".</summary>
    [Serializable]
    public struct BorderLine : IEquatable<BorderLine>
    {
        private readonly BorderLineStyle style;
        private readonly Color color;
        private readonly bool set;

        public BorderLine(BorderLineStyle style, Color color)
        {
            this.style = style;
            this.color = color;
            set = true;
        }

        public static readonly BorderLine Empty = default(BorderLine);

        public static readonly BorderLine NoLine = new BorderLine(BorderLineStyle.None, Color.Empty);

        public BorderLineStyle Style => style;

        public Color Color => color;

        public bool HasSetting() => set;

        public bool Equals(BorderLine other) => set == other.set && style == other.style && color == other.color;

        public override bool Equals(object obj) => obj is BorderLine b && Equals(b);

        public override int GetHashCode() => ((int)style * 397) ^ color.GetHashCode() ^ (set ? 1 : 0);

        public static bool operator ==(BorderLine a, BorderLine b) => a.Equals(b);

        public static bool operator !=(BorderLine a, BorderLine b) => !a.Equals(b);
    }
}
