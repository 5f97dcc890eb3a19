namespace GrapeCity.Drawing
{
    /// <summary>A fill taken from another brush (the group's), over its bounds.</summary>
    public class InheritedBrush : Brush
    {
        public InheritedBrush(Brush brush)
        {
            Brush = brush;
        }

        public Brush Brush { get; set; }

        public Rectangle Bounds { get; set; }
    }
}
