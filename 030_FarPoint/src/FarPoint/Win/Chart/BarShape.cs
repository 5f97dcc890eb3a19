namespace FarPoint.Win.Chart
{
    /// <summary>Specifies the shape of a bar.</summary>
    public enum BarShape
    {
        /// <summary>Specifies a box.</summary>
        Box = 0,
        /// <summary>Specifies a full pyramid.</summary>
        FullPyramid = 1,
        /// <summary>Specifies a partial pyramid.</summary>
        PartialPyramid = 2,
        /// <summary>Specifies a cylinder.</summary>
        Cylinder = 3,
        /// <summary>Specifies a full cone.</summary>
        FullCone = 4,
        /// <summary>Specifies a partial cone.</summary>
        PartialCone = 5
    }
}
