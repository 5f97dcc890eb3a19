using System;
using System.ComponentModel;

namespace FarPoint.Excel
{
    /// <summary>
    /// The interface is used to implement multi-threading.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public interface IThreadPoolData
    {
        /// <summary>
        /// Settable so a worker can record the exception it hit.
        /// </summary>
        Exception Exception { get; set;}
    }
}
