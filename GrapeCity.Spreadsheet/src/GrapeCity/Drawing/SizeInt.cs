/*
 * Holds a whole-number width and height, compared by value, with the all-zero default as Empty.
 */
using System;

namespace GrapeCity.Drawing
{
    /// <summary>A whole-pixel width and height.</summary>
    [Serializable]
    public struct SizeInt : IEquatable<SizeInt>
    {
        public SizeInt(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public static readonly SizeInt Empty = default(SizeInt);

        public int Width { get; set; }

        public int Height { get; set; }

        public bool Equals(SizeInt other) => Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is SizeInt s && Equals(s);

        /// <summary>
        /// For example, a size of 2 by 3 hashes to 2 * 397 ^ 3 = 794 ^ 3 = 793.
        /// </summary>
        public override int GetHashCode() => Width * 397 ^ Height;
    }
}
