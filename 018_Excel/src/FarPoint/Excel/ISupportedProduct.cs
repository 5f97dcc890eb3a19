using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// An interface for internal use.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface ISupportedProduct
    {
        /// <summary>
        /// Gets the product of which the object belongs to.
        /// </summary>
        SupportedProduct Product { get;}
    }
}
