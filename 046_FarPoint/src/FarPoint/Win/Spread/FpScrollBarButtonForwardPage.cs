using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The button that scrolls one page forward.
    /// </summary>
    [Serializable]
    public class FpScrollBarButtonForwardPage : FpScrollBarButton, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarButtonForwardPage"/> class.
        /// </summary>
        public FpScrollBarButtonForwardPage() : this(null)
        {
        }

        internal FpScrollBarButtonForwardPage(object parent) : base(parent)
        {
            ChangeType = ChangeType.LargeChange;
            ChangeValue = 1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarButtonForwardPage(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarButtonForwardPage copy = new FpScrollBarButtonForwardPage();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
