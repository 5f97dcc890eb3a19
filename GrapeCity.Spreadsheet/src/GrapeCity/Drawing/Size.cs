/*
 * Holds a width and height as doubles and compares them by value. Two sizes are equal only when
 * both members are equal, and the all-zero default serves as Empty.
 */
using System;

namespace GrapeCity.Drawing
{
    /// <summary>A width and height of the drawing layer.</summary>
    [Serializable]
    public struct Size : IEquatable<Size>
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public static readonly Size Empty = default(Size);

        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>
        /// Empty only when both members are zero, so a size of 0 by 5 is not empty.
        /// </summary>
        public bool IsEmpty => Width == 0 && Height == 0;

        public bool Equals(Size other) => Width == other.Width && Height == other.Height;

        public override bool Equals(object obj) => obj is Size s && Equals(s);

        /// <summary>
        /// The width's hash is multiplied by 397 before the XOR, so that swapped pairs such as 3 by
        /// 5 and 5 by 3 hash differently.
        /// </summary>
        public override int GetHashCode() => Width.GetHashCode() * 397 ^ Height.GetHashCode();

        public static bool operator ==(Size a, Size b) => a.Equals(b);

        public static bool operator !=(Size a, Size b) => !a.Equals(b);

        public override string ToString() => "{Width=" + Width + ",Height=" + Height + "}";
    }
}
