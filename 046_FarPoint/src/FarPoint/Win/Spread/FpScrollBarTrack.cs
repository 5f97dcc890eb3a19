using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A part of the scroll track on either side of the thumb. Pressing and holding it scrolls
    /// by its change until the thumb reaches the pointer; tracks are never drawn hot.
    /// </summary>
    [Serializable]
    public abstract class FpScrollBarTrack : FpScrollBarButton
    {
        internal FpScrollBarTrack(object parent) : base(parent)
        {
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected FpScrollBarTrack(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
