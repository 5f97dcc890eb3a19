/*
 * Holds a cell fill as an immutable value: a pattern type with pattern and background colours, or
 * a nonzero id naming a gradient. A set flag separates a constructed fill from default(Fill), so
 * Empty (nothing set) differs from NoFill (pattern None, set). Equality compares every field,
 * including the flag.
 */
using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// The fill of a cell style: a pattern drawn in the pattern colour over the background colour (a solid fill
    /// shows the background colour), or a gradient kept in the workbook's style table.
    /// </summary>
    [Serializable]
    public struct Fill : IEquatable<Fill>
    {
        private readonly PatternType patternType;
        private readonly Color patternColor;
        private readonly Color backgroundColor;
        /// <summary>
        /// Zero means no gradient. HasGradientEffect and IsNoFill both test for zero, so a real
        /// gradient id must be nonzero.
        /// </summary>
        private readonly int gradient;
        private readonly bool set;

        public static readonly Fill Empty = default(Fill);

        /// <summary>A fill that sets "no fill".</summary>
        public static readonly Fill NoFill = new Fill(PatternType.None);

        public Fill(PatternType patternType)
            : this(patternType, Color.Empty, Color.Empty)
        {
        }

        /// <summary>A solid fill of one colour.</summary>
        public Fill(Color backgroundColor)
            : this(PatternType.Solid, Color.Empty, backgroundColor)
        {
        }

        public Fill(PatternType patternType, Color patternColor, Color backgroundColor)
        {
            this.patternType = patternType;
            this.patternColor = patternColor;
            this.backgroundColor = backgroundColor;
            gradient = 0;
            set = true;
        }

        /// <summary>
        /// Gradient fills take the LinearGradient pattern with empty colours. Passing 0 gives a set
        /// fill whose HasGradientEffect is false.
        /// </summary>
        internal Fill(int gradientId)
        {
            patternType = PatternType.LinearGradient;
            patternColor = Color.Empty;
            backgroundColor = Color.Empty;
            gradient = gradientId;
            set = true;
        }

        public PatternType PatternType => patternType;

        public Color PatternColor => patternColor;

        public Color BackgroundColor => backgroundColor;

        public bool HasGradientEffect => gradient != 0;

        internal int GradientId => gradient;

        public bool IsEmpty() => !set;

        /// <summary>
        /// A gradient fill is never NoFill, whatever its pattern type.
        /// </summary>
        public bool IsNoFill() => set && gradient == 0 && patternType == PatternType.None;

        public bool Equals(Fill other) => set == other.set && patternType == other.patternType && patternColor == other.patternColor
            && backgroundColor == other.backgroundColor && gradient == other.gradient;

        public override bool Equals(object obj) => obj is Fill f && Equals(f);

        /// <summary>
        /// The set flag is left out, so some unequal fills can share a hash, but equal fills still
        /// hash alike.
        /// </summary>
        public override int GetHashCode() => ((int)patternType * 397) ^ patternColor.GetHashCode() ^ (backgroundColor.GetHashCode() << 1) ^ gradient;

        public static bool operator ==(Fill a, Fill b) => a.Equals(b);

        public static bool operator !=(Fill a, Fill b) => !a.Equals(b);
    }
}
