using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The button that scrolls to the end.
    /// </summary>
    [Serializable]
    public class FpScrollBarButtonForwardEnd : FpScrollBarButton, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarButtonForwardEnd"/> class.
        /// </summary>
        public FpScrollBarButtonForwardEnd() : this(null)
        {
        }

        internal FpScrollBarButtonForwardEnd(object parent) : base(parent)
        {
            ChangeType = ChangeType.MoveToEnd;
            ChangeValue = 1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarButtonForwardEnd(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarButtonForwardEnd copy = new FpScrollBarButtonForwardEnd();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
