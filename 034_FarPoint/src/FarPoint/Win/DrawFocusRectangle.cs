namespace FarPoint.Win
{
    /// <summary>
    /// Where an element draws its focus rectangle.
    /// </summary>
    public enum DrawFocusRectangle
    {
        /// <summary>
        /// The element's own choice, which is around its edge.
        /// </summary>
        Default,
        None,
        AroundEdge,
        AroundText,
        AroundPicture,
        AroundTextAndPicture
    }
}
