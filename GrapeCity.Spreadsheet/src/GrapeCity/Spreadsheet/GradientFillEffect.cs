using System;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet
{
    /// <summary>A gradient cell fill: linear at an angle, or a path from a rectangle, through colour stops.</summary>
    [Serializable]
    public struct GradientFillEffect : IEquatable<GradientFillEffect>
    {
        private Stop[] stops;

        public static readonly GradientFillEffect Empty = default(GradientFillEffect);

        /// <summary>One colour of the gradient at a position from 0 to 1.</summary>
        [Serializable]
        public struct Stop : IEquatable<Stop>
        {
            public Stop(double position, Color color)
            {
                Position = position;
                Color = color;
            }

            public double Position { get; }

            public Color Color { get; }

            public bool Equals(Stop other) => Position == other.Position && Color == other.Color;

            public override bool Equals(object obj) => obj is Stop s && Equals(s);

            public override int GetHashCode() => Position.GetHashCode() ^ Color.GetHashCode();
        }

        /// <summary>True for a path gradient, false for a linear one.</summary>
        public bool IsPath { get; set; }

        /// <summary>The angle of a linear gradient in degrees.</summary>
        public double Degree { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public int Count => stops?.Length ?? 0;

        public Stop this[int index] => stops[index];

        /// <summary>Adds a stop, keeping the stops ordered by position.</summary>
        public void Add(double position, Color color)
        {
            var list = new List<Stop>(stops ?? new Stop[0]) { new Stop(position, color) };
            list.Sort((a, b) => a.Position.CompareTo(b.Position));
            stops = list.ToArray();
        }

        public bool IsEmpty() => Count == 0;

        public bool Equals(GradientFillEffect other)
        {
            if (IsPath != other.IsPath || Degree != other.Degree || Left != other.Left || Top != other.Top || Right != other.Right || Bottom != other.Bottom || Count != other.Count)
                return false;
            for (int i = 0; i < Count; i++)
                if (!stops[i].Equals(other.stops[i])) return false;
            return true;
        }

        public override bool Equals(object obj) => obj is GradientFillEffect g && Equals(g);

        public override int GetHashCode() => Degree.GetHashCode() ^ Count ^ (IsPath ? 1 : 0);
    }
}
