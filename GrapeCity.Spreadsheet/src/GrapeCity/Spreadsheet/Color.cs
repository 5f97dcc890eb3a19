using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>An ARGB colour of the worksheet model.</summary>
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        private readonly uint argb;
        private readonly bool set;

        private Color(uint argb)
        {
            this.argb = argb;
            set = true;
        }

        public static readonly Color Empty = default(Color);

        public static Color FromArgb(int argb) => new Color(unchecked((uint)argb));

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color(((uint)a << 24) | ((uint)r << 16) | ((uint)g << 8) | b);

        public static Color FromRgb(byte r, byte g, byte b) => FromArgb(255, r, g, b);

        public bool IsEmpty => !set;

        public byte A => (byte)(argb >> 24);

        public byte R => (byte)(argb >> 16);

        public byte G => (byte)(argb >> 8);

        public byte B => (byte)argb;

        public int ToArgb() => unchecked((int)argb);

        public bool Equals(Color other) => argb == other.argb && set == other.set;

        public override bool Equals(object obj) => obj is Color c && Equals(c);

        public override int GetHashCode() => (int)argb;

        public static bool operator ==(Color a, Color b) => a.Equals(b);

        public static bool operator !=(Color a, Color b) => !a.Equals(b);

        public override string ToString() => set ? "#" + argb.ToString("X8") : "Empty";
    }
}
