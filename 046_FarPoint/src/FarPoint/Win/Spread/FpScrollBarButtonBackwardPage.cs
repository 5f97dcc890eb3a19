using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The button that scrolls one page back.
    /// </summary>
    [Serializable]
    public class FpScrollBarButtonBackwardPage : FpScrollBarButton, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarButtonBackwardPage"/> class.
        /// </summary>
        public FpScrollBarButtonBackwardPage() : this(null)
        {
        }

        internal FpScrollBarButtonBackwardPage(object parent) : base(parent)
        {
            ChangeType = ChangeType.LargeChange;
            ChangeValue = -1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarButtonBackwardPage(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarButtonBackwardPage copy = new FpScrollBarButtonBackwardPage();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
