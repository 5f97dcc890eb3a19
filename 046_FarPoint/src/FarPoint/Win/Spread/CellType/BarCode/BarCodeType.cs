using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>
    /// Base of the bar code kinds a <see cref="FarPoint.Win.Spread.CellType.BarCodeCellType"/> draws.
    /// The kind is told by the class; kinds with options (Code39, Code49, ITF, PDF417, QRCode, UPC)
    /// hold them as properties and notify the owning settings when one changes.
    /// </summary>
    [Serializable]
    public abstract class BarCodeType : ValueBase, ISerializable
    {
        /// <summary>
        /// Writes the options of the kind; kinds without options write nothing.
        /// </summary>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
