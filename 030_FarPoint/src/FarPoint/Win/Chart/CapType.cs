namespace FarPoint.Win.Chart
{
    /// <summary>Specifies how the end points of a line are drawn.</summary>
    public enum CapType
    {
        /// <summary>Specifies a square cap that extends past the end point of the line by half of the line width.</summary>
        Square = 0,
        /// <summary>Specifies a circular cap that extends past the end point of the line by half of the line width.</summary>
        Round = 1,
        /// <summary>Specifies a flat cap that does not extend past the end point of the line.</summary>
        Flat = 2
    }
}
