namespace FarPoint.Win.Chart
{
    /// <summary>Specifies how joins between lines are drawn.</summary>
    public enum JoinType
    {
        /// <summary>Specifies a rounded join.</summary>
        Round = 0,
        /// <summary>Specifies a beveled join.</summary>
        Bevel = 1,
        /// <summary>Specifies a mitered join. In this case, MiterLimit can be specified.</summary>
        Miter = 2
    }
}
