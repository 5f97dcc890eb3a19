using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The grip mark drawn in the middle of a scroll thumb; it does not scroll.
    /// </summary>
    [Serializable]
    public class FpScrollBarGripper : FpScrollBarButton, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarGripper"/> class.
        /// </summary>
        public FpScrollBarGripper() : this(null)
        {
        }

        internal FpScrollBarGripper(object parent) : base(parent)
        {
            ChangeType = ChangeType.None;
            ChangeValue = 0;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarGripper(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarGripper copy = new FpScrollBarGripper();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
