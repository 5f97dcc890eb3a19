using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The style for chart marker
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public enum MarkerType : short
    {
        /// <summary>
        /// Values are implicit: None is 0, Square 1, and so on up to AutoMarker at 10. Inserting a
        /// member shifts every later value.
        /// </summary>
        None,
        /// <summary>
        /// Square 
        /// </summary>
        Square,
        /// <summary>
        /// Diamond shaped 
        /// </summary>
        Diamond_shaped,
        /// <summary>
        /// Triangular 
        /// </summary>
        Triangular,
        /// <summary>
        /// Square X         
        /// </summary>
        Square_X,
        /// <summary>
        /// Square*
        /// </summary>
        Square_Asterisk,
        ShortBar,
        LongBar,
        /// <summary>
        /// Circular 
        /// </summary>
        Circular,
        /// <summary>
        /// Square+ 
        /// </summary>
        Square_PlusSign,
        AutoMarker,
    }
}
