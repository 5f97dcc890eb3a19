using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// A cell style whose appearance depends on conditions on the cell value (its conditional
    /// style items).
    /// </summary>
    [Serializable]
    public class ConditionalStyleInfo : AppearanceStyleInfo
    {
        public ConditionalStyleInfo()
        {
        }

        public ConditionalStyleInfo(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
