namespace GrapeCity.Drawing
{
    /// <summary>How a shape or text is filled.</summary>
    public abstract class Brush
    {
        /// <summary>No fill.</summary>
        public static readonly Brush Empty = new SolidColorBrush(null) { Visible = false };

        /// <summary>The fill of the group a shape is in.</summary>
        public static readonly Brush Group = new InheritedBrush(null);

        public bool Visible { get; set; } = true;

        /// <summary>How transparent the fill is, 0 (opaque) to 1.</summary>
        public double Transparency { get; set; }

        public bool RotateWithShape { get; set; } = true;

        public void ResetTransparency() => Transparency = 0;

        public virtual Brush Clone() => (Brush)MemberwiseClone();
    }
}
