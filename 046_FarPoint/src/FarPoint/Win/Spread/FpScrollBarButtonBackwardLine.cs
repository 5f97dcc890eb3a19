using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The arrow button that scrolls one small step back (left or up).
    /// </summary>
    [Serializable]
    public class FpScrollBarButtonBackwardLine : FpScrollBarButton, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarButtonBackwardLine"/> class.
        /// </summary>
        public FpScrollBarButtonBackwardLine() : this(null)
        {
        }

        internal FpScrollBarButtonBackwardLine(object parent) : base(parent)
        {
            ChangeType = ChangeType.SmallChange;
            ChangeValue = -1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarButtonBackwardLine(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarButtonBackwardLine copy = new FpScrollBarButtonBackwardLine();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
