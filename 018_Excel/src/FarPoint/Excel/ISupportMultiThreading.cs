using System.ComponentModel;
using System.Security.Cryptography;
using FarPoint.Excel.EntityClassLibrary.SpreadsheetML;

namespace FarPoint.Excel
{
    /// <summary>
    /// The interface can be used for multi-threading.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface ISupportMultiThreading
    {
        /// <summary>
        /// Gets or set whether using multi-threader for import and export Excel file
        /// </summary>
        bool MultiThreading { get ; set; }
    }
}
