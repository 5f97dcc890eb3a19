using System;
using GrapeCity.Core;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A colour of the worksheet model: empty, automatic, an ARGB value, an index of the workbook palette,
    /// a theme colour, or a known colour; indexed, theme and known colours may carry a tint (-1 darker .. 1 lighter).
    /// </summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private readonly ColorType type;
        private readonly uint argb;
        private readonly int index;
        private readonly double tint;

        private Color(ColorType type, uint argb, int index, double tint)
        {
            this.type = type;
            this.argb = argb;
            this.index = index;
            this.tint = tint;
        }

        public static readonly Color Empty = default(Color);

        /// <summary>The automatic colour (the window text colour for fonts and borders).</summary>
        public static readonly Color Auto = new Color(ColorType.Auto, 0, 0, 0);

        /// <summary>The system window background (palette index 65).</summary>
        public static readonly Color Window = new Color(ColorType.Indexed, 0, 65, 0);

        /// <summary>The system window text (palette index 64).</summary>
        public static readonly Color WindowText = new Color(ColorType.Indexed, 0, 64, 0);

        public static Color FromArgb(int argb) => new Color(ColorType.RGB, unchecked((uint)argb), 0, 0);

        public static Color FromArgb(int a, int r, int g, int b) => new Color(ColorType.RGB, ((uint)(byte)a << 24) | ((uint)(byte)r << 16) | ((uint)(byte)g << 8) | (byte)b, 0, 0);

        /// <summary>An opaque colour from its red, green and blue parts.</summary>
        public static Color FromArgb(int r, int g, int b) => FromArgb(255, r, g, b);

        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);

        public static Color FromIndexedColor(int index) => FromIndexedColor(index, 0);

        public static Color FromIndexedColor(int index, double tint) => new Color(ColorType.Indexed, 0, index, tint);

        public static Color FromThemeColor(ThemeColors themeColor, double tint) => new Color(ColorType.Theme, 0, (int)themeColor, tint);

        public static Color FromKnownColor(KnownColor knownColor) => FromKnownColor(knownColor, 0);

        public static Color FromKnownColor(KnownColor knownColor, double tint) => new Color(ColorType.Known, 0, (int)knownColor, tint);

        /// <summary>The colour a number-format colour code names; the default and none give the empty colour.</summary>
        public static Color FromFormatColorEnum(FormatColorEnum color)
        {
            switch (color)
            {
                case FormatColorEnum.Black: return FromKnownColor(KnownColor.Black);
                case FormatColorEnum.Blue: return FromKnownColor(KnownColor.Blue);
                case FormatColorEnum.Cyan: return FromArgb(0, 255, 255);
                case FormatColorEnum.Green: return FromArgb(0, 255, 0);
                case FormatColorEnum.Magenta: return FromArgb(255, 0, 255);
                case FormatColorEnum.Red: return FromKnownColor(KnownColor.Red);
                case FormatColorEnum.White: return FromKnownColor(KnownColor.White);
                case FormatColorEnum.Yellow: return FromKnownColor(KnownColor.Yellow);
                default: return Empty;
            }
        }

        public ColorType Type => type;

        public double Tint => tint;

        public byte A => (byte)(ToArgb() >> 24);

        public byte R => (byte)(ToArgb() >> 16);

        public byte G => (byte)(ToArgb() >> 8);

        public byte B => (byte)ToArgb();

        public bool IsEmpty() => type == ColorType.None;

        public bool IsAutoColor() => type == ColorType.Auto;

        /// <summary>Neither a value nor automatic: nothing says what to paint.</summary>
        public bool IsNoDefinedColor() => type == ColorType.None;

        public bool IsKnownColor() => type == ColorType.Known;

        public bool IsNamedColor => type == ColorType.Known;

        public string Name
        {
            get
            {
                switch (type)
                {
                    case ColorType.Known: return ((KnownColor)index).ToString();
                    case ColorType.Theme: return ((ThemeColors)index).ToString();
                    case ColorType.Indexed: return "Indexed" + index;
                    case ColorType.Auto: return "Auto";
                    case ColorType.RGB: return argb.ToString("X8");
                    default: return "Empty";
                }
            }
        }

        public int ToIndexedColor() => type == ColorType.Indexed ? index : -1;

        public KnownColor ToKnownColor() => type == ColorType.Known ? (KnownColor)index : 0;

        public ThemeColors ToThemeColors() => type == ColorType.Theme ? (ThemeColors)index : ThemeColors.Text1;

        /// <summary>The ARGB value with the default palette and theme (automatic is black, empty is transparent).</summary>
        public int ToArgb() => ToArgb(null);

        /// <summary>The ARGB value, theme colours taken from <paramref name="theme"/> (the default theme when null).</summary>
        public int ToArgb(int[] theme)
        {
            uint v;
            switch (type)
            {
                case ColorType.RGB: return unchecked((int)argb);
                case ColorType.Auto: return unchecked((int)0xFF000000);
                case ColorType.Indexed: v = ColorPalette.Indexed(index); break;
                case ColorType.Theme:
                    var t = theme ?? ColorPalette.DefaultTheme;
                    v = index >= 0 && index < t.Length ? unchecked((uint)t[index]) : 0xFF000000; break;
                case ColorType.Known: v = unchecked((uint)System.Drawing.Color.FromKnownColor((System.Drawing.KnownColor)index).ToArgb()); break;
                default: return 0;
            }
            return unchecked((int)ColorPalette.ApplyTint(v, tint));
        }

        public bool Equals(Color other) => type == other.type && argb == other.argb && index == other.index && tint == other.tint;

        public bool Equals(System.Drawing.Color other) => type != ColorType.None && ToArgb() == other.ToArgb();

        public override bool Equals(object obj) => obj is Color c && Equals(c);

        public override int GetHashCode() => ((int)type * 397) ^ (int)argb ^ (index << 8) ^ tint.GetHashCode();

        public static bool operator ==(Color a, Color b) => a.Equals(b);

        public static bool operator !=(Color a, Color b) => !a.Equals(b);

        public override string ToString() => type == ColorType.None ? "Empty" : Name + (tint != 0 ? " " + tint.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
    }
}
