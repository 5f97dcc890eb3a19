using System.Collections.Generic;

namespace GrapeCity.Drawing
{
    /// <summary>A fill through colour stops: linear at an angle, or a path from a rectangle.</summary>
    public class GradientBrush : Brush
    {
        public List<SchemeGradientStop> GradientStops { get; } = new List<SchemeGradientStop>();

        /// <summary>The angle of a linear gradient in degrees.</summary>
        public double Angle { get; set; }

        public bool Scaled { get; set; }

        /// <summary>The kind of path gradient (circle, rectangle, shape), or None for a linear one.</summary>
        public PathShadeType PathShadeType { get; set; }

        public Rectangle FillToRect { get; set; }

        public Rectangle TileRect { get; set; }

        public TileFlipMode TileFlipMode { get; set; }

        public int GradientStyle { get; set; }

        public int PresetGradientType { get; set; }

        public int Variant { get; set; } = 1;

        /// <summary>Gives the stops from <paramref name="start"/> to <paramref name="end"/> transparency from the first to the last.</summary>
        public void ApplyTransparent(double start, double end)
        {
            for (int i = 0; i < GradientStops.Count; i++)
            {
                double t = GradientStops.Count == 1 ? start : start + (end - start) * i / (GradientStops.Count - 1);
                GradientStops[i].Color?.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.Alpha, 1 - t));
            }
        }

        public override Brush Clone()
        {
            return (GradientBrush)base.Clone();
        }
    }
}
