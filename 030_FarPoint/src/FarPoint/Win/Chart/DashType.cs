namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the dash style of a line.</summary>
    public enum DashType
    {
        /// <summary>Specifies a dashed width.</summary>
        Dash = 0,
        /// <summary>Specifies a dashed, dotted width.</summary>
        DashDot = 1,
        /// <summary>Specifies a dot width.</summary>
        Dot = 2,
        /// <summary>Specifies a big dash width.</summary>
        LgDash = 3,
        /// <summary>Specifies a big dash, dot width.</summary>
        LgDashDot = 4,
        /// <summary>Specifies a big dash, dot, dot width.</summary>
        LgDashDotDot = 5,
        /// <summary>Specifies a solid width.</summary>
        Solid = 6,
        /// <summary>Specifies a round dot width.</summary>
        RoundDot = 7
    }
}
