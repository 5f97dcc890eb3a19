using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.CellType.BarCode
{
    /// <summary>Represents the JAN 8 (EAN 8) bar code, which has no options.</summary>
    [Serializable]
    public sealed class JAN8 : BarCodeType
    {
        /// <summary>Initializes a new instance of the <see cref="JAN8"/> class.</summary>
        public JAN8()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="JAN8"/> class from serialized data (the kind has no options to read).</summary>
        public JAN8(SerializationInfo info, StreamingContext context)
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

        /// <summary>Returns the name of the kind, "JAN8".</summary>
        public override string ToString()
        {
            return "JAN8";
        }
    }
}
