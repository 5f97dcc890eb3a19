namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the type of arrow.</summary>
    public enum ArrowType
    {
        /// <summary>Specifies no arrow.</summary>
        NoArrow = 0,
        /// <summary>Specifies an arrow.</summary>
        Arrow = 1,
        /// <summary>Specifies an opened arrow.</summary>
        OpenArrow = 2,
        /// <summary>Specifies a stealth arrow.</summary>
        StealthArrow = 3,
        /// <summary>Specifies a diamond arrow.</summary>
        DiamondArrow = 4,
        /// <summary>Specifies an oval arrow.</summary>
        OvalArrow = 5
    }
}
