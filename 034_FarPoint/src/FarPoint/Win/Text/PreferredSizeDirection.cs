namespace FarPoint.Win.Text
{
    /// <summary>
    /// PreferredSizeDirection tells the control to prefer the width or the height.
    /// Used in conjunction with the PreferredSize property of GcTextBox(and other text controls) MultiLine property 
    /// The GcTextBox control prefers the width/height if the non-preferred
    /// dimension is set, otherwise it uses > 0 as the preferred dimensions.
    /// </summary>
    public enum PreferredSizeDirection
    {
        /// <summary>
        /// Neither direction is preferred. Setting the GcTextBox control to this value will cause it to behave as it did in previous releases of the product.
        /// </summary>
        NotSet,
        /// <summary>
        /// The Row is preferred
        /// </summary>
        Row,
        /// <summary>
        /// Column is preferred 
        /// </summary>
        Column

    }
}
