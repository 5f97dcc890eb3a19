namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the style of gradient fill.</summary>
    public enum GradientStyle
    {
        /// <summary>Specifies a horizontal gradient.</summary>
        Horizontal = 0,
        /// <summary>Specifies a vertical gradient.</summary>
        Vertical = 1,
        /// <summary>Specifies a diagonal gradient from the upper-left to lower-right.</summary>
        ForwardDiagonal = 2,
        /// <summary>Specifies a diagonal gradient from the lower-left to upper-right.</summary>
        BackwardDiagonal = 3
    }
}
