using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The part of the track after the thumb; pressing it scrolls one page forward.
    /// </summary>
    [Serializable]
    public class FpScrollBarTrackForward : FpScrollBarTrack, ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FpScrollBarTrackForward"/> class.
        /// </summary>
        public FpScrollBarTrackForward() : this(null)
        {
        }

        internal FpScrollBarTrackForward(object parent) : base(parent)
        {
            ChangeType = ChangeType.LargeChange;
            ChangeValue = 1;
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarTrackForward(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Creates a copy of the part with the same change and visibility.
        /// </summary>
        public override object Clone()
        {
            FpScrollBarTrackForward copy = new FpScrollBarTrackForward();
            copy.ChangeType = ChangeType;
            copy.ChangeValue = ChangeValue;
            copy.Visible = Visible;
            return copy;
        }
    }
}
