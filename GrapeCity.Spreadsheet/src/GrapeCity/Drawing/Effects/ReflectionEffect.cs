namespace GrapeCity.Drawing.Effects
{
    /// <summary>A reflection under a shape fading from a start to an end transparency.</summary>
    public class ReflectionEffect : Effect
    {
        public double Radius { get; set; }

        public double Distance { get; set; }

        public double StartAlpha { get; set; } = 0.5;

        public double EndAlpha { get; set; }

        public double StartAlphaPosition { get; set; }

        public double EndAlphaPosition { get; set; } = 1;

        public override Rectangle Transform(Rectangle bounds, Rectangle clip, GrapeCity.Spreadsheet.Drawing.Rotation rotation, double angle, bool flipH, bool flipV, double zoom)
        {
            var r = bounds;
            r.Height += (Distance + bounds.Height * EndAlphaPosition) * zoom;
            return r;
        }
    }
}
