namespace GrapeCity.Drawing
{
    /// <summary>An arrowhead at an end of a line: its style, width and length.</summary>
    public class CustomLineEnd
    {
        public CustomLineEnd(ArrowheadStyle type, ArrowheadWidth width, ArrowheadLength length)
        {
            Type = type;
            Width = width;
            Length = length;
        }

        public ArrowheadStyle Type { get; set; }

        public ArrowheadWidth Width { get; set; }

        public ArrowheadLength Length { get; set; }

        /// <summary>The size of the arrowhead relative to the line width.</summary>
        public double LineCapScale => (Width == ArrowheadWidth.Wide ? 3 : Width == ArrowheadWidth.Narrow ? 1.5 : 2) * (Length == ArrowheadLength.Long ? 1.5 : Length == ArrowheadLength.Short ? 0.75 : 1);
    }
}
