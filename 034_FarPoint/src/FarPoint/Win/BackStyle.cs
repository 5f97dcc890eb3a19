namespace FarPoint.Win
{
    /// <summary>
    /// How the background of a button is filled.
    /// </summary>
    public enum BackStyle
    {
        /// <summary>
        /// A plain fill with the back color.
        /// </summary>
        Default,
        /// <summary>
        /// A gradient from the back color to the second back color.
        /// </summary>
        Gradient
    }
}
