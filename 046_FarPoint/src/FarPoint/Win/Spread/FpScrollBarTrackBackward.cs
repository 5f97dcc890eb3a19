using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The part of the track before the thumb; pressing it scrolls one page back.
    /// </summary>
    [Serializable]
    public class FpScrollBarTrackBackward : FpScrollBarTrack, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarTrackBackward"/> class.
        /// </summary>
        public FpScrollBarTrackBackward() : this(null)
        {
        }

        internal FpScrollBarTrackBackward(object parent) : base(parent)
        {
            ChangeType = ChangeType.LargeChange;
            ChangeValue = -1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarTrackBackward(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarTrackBackward copy = new FpScrollBarTrackBackward();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
