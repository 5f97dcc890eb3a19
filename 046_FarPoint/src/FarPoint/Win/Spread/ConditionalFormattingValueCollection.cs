/*
 * Serializable list of ConditionalFormattingValue items, optionally created with an initial
 * capacity passed to ListBase.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class ConditionalFormattingValueCollection : ListBase<ConditionalFormattingValue>
    {
        public ConditionalFormattingValueCollection()
        {
        }

        public ConditionalFormattingValueCollection(int capacity) : base (capacity)
        {
        }
    }
}
