namespace FarPoint.Win.SuperEdit
{
    /// <summary>
    /// Specifies what type arrow keys are accepted by the control.
    /// </summary>
    public enum AcceptsArrowKeys
    {
        /// <summary>
        /// Not specified. Defaults to None.
        /// </summary>
        None,
        /// <summary>
        /// Accepts Up and Left arrow keys.
        /// </summary>
        Arrows,
        /// <summary>
        /// Accepts CtrlUp and CtrlLeft arrow keys.
        /// </summary>
        CtrlArrows,
        /// <summary>
        /// Accepts Up, Down, Left and Right arrow keys.
        /// </summary>
        AllArrows,
        /// <summary>
        /// Accepts Up, Down, Left and Right arrow keys and
        /// ignores multiline text areas.
        /// </summary>
        AllArrowsIgnoringMultiline
    }
}
