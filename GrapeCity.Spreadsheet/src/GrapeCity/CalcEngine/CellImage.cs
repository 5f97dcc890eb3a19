namespace GrapeCity.CalcEngine
{
    /// <summary>A picture a cell holds as its value (the result of an image formula, or a picture put in the cell), and how it is sized there.</summary>
    public abstract class CellImage
    {
        /// <summary>How the picture fits the cell: to the cell keeping its shape, stretched, its own size, or <see cref="Width"/> x <see cref="Height"/>.</summary>
        public SizingMode Sizing { get; set; }

        /// <summary>The size (pixels) with <see cref="SizingMode.Custom"/>.</summary>
        public double Width { get; set; }

        public double Height { get; set; }

        /// <summary>The text shown for the picture where it cannot be shown.</summary>
        public string AlternativeText { get; set; }
    }
}
