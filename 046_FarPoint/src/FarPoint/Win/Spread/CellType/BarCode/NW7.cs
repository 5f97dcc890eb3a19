using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents the NW-7 (Codabar) bar code, which has no options.</summary>
    [Serializable]
    public sealed class NW7 : BarCodeType
    {
        /// <summary>Initializes a new instance of the <see cref="NW7"/> class.</summary>
        public NW7()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="NW7"/> class from serialized data (the kind has no options to read).</summary>
        public NW7(SerializationInfo info, StreamingContext context)
        {
        }

        /// <summary>Two instances of the kind are equal; equality compares the text forms.</summary>
        public override bool Equals(object obj)
        {
            return obj != null && obj.ToString() == this.ToString();
        }

        /// <summary>Returns the hash code for the current object.</summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>Returns the name of the kind, "NW7".</summary>
        public override string ToString()
        {
            return "NW7";
        }
    }
}
