using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents the Code 128 bar code, which has no options.</summary>
    [Serializable]
    public sealed class Code128 : BarCodeType
    {
        /// <summary>Initializes a new instance of the <see cref="Code128"/> class.</summary>
        public Code128()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="Code128"/> class from serialized data (the kind has no options to read).</summary>
        public Code128(SerializationInfo info, StreamingContext context)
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

        /// <summary>Returns the name of the kind, "Code128".</summary>
        public override string ToString()
        {
            return "Code128";
        }
    }
}
