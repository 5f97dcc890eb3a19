using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The button that scrolls to the start.
    /// </summary>
    [Serializable]
    public class FpScrollBarButtonBackwardHome : FpScrollBarButton, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarButtonBackwardHome"/> class.
        /// </summary>
        public FpScrollBarButtonBackwardHome() : this(null)
        {
        }

        internal FpScrollBarButtonBackwardHome(object parent) : base(parent)
        {
            ChangeType = ChangeType.MoveToHome;
            ChangeValue = -1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarButtonBackwardHome(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarButtonBackwardHome copy = new FpScrollBarButtonBackwardHome();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
