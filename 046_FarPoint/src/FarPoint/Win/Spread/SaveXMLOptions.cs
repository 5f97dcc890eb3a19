namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies which of the Spread pages to save with the SaveXML method.
    /// </summary>
    public enum SaveXMLOptions
    {
        /// <summary>
        /// Specifies that everything is saved with the SaveXML method.
        /// </summary>
        All,
        /// <summary>
        /// Specifies that only the sheet with set values are saved in an XML document
        /// when calling the SaveXML method.
        /// </summary>
        DataOnly,
        /// <summary>
        /// Specifies that all cell styles are save in an XML document
        /// when calling the SaveXML method. The styles will be in a single
        /// node and duplicate styles may be stored.
        /// </summary>
        AllAndStyleMerging
    }
}
