using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The arrow button that scrolls one small step forward (right or down).
    /// </summary>
    [Serializable]
    public class FpScrollBarButtonForwardLine : FpScrollBarButton, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarButtonForwardLine"/> class.
        /// </summary>
        public FpScrollBarButtonForwardLine() : this(null)
        {
        }

        internal FpScrollBarButtonForwardLine(object parent) : base(parent)
        {
            ChangeType = ChangeType.SmallChange;
            ChangeValue = 1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarButtonForwardLine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarButtonForwardLine copy = new FpScrollBarButtonForwardLine();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
