namespace FarPoint.Win
{
    /// <summary>
    /// Whether a bevel border looks pressed in or raised.
    /// </summary>
    public enum BevelBorderType
    {
        /// <summary>
        /// Shadow at the top and left, highlight at the bottom and right.
        /// </summary>
        Lowered,
        /// <summary>
        /// Highlight at the top and left, shadow at the bottom and right.
        /// </summary>
        Raised
    }
}
