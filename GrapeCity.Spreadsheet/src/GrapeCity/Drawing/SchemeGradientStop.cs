using System;
using GrapeCity.Core;

namespace GrapeCity.Drawing
{
    /// <summary>A colour of a gradient at a position (0..100000 in file units, or 0..1).</summary>
    [Serializable]
    public struct SchemeGradientStop
    {
        public SchemeGradientStop(SchemeColor color, double position)
        {
            Color = color;
            Position = position;
        }

        public SchemeColor Color { get; }

        public double Position { get; set; }
    }
}
