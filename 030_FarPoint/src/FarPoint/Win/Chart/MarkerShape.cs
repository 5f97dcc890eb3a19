namespace FarPoint.Win.Chart
{
    /// <summary>The MarkerShape enumeration is used to specify the marker shape in chart.</summary>
    public enum MarkerShape
    {
        /// <summary>Specifies the square shape.</summary>
        Square = 0,
        /// <summary>Specifies the diamond shape.</summary>
        Diamond = 1,
        /// <summary>Specifies the triangle shape.</summary>
        Triangle = 2,
        /// <summary>Specifies the circle shape.</summary>
        Circle = 3,
        /// <summary>Specifies the plus shape.</summary>
        Plus = 4,
        /// <summary>Specifies the X shape.</summary>
        X = 5,
        /// <summary>Specifies the star shape.</summary>
        Star = 6,
        /// <summary>Specifies the dot shape.</summary>
        Dot = 7,
        /// <summary>Specifies the dash shape.</summary>
        Dash = 8
    }
}
