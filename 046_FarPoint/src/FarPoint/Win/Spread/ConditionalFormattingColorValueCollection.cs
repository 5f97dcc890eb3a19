using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Provides a collection of objects derived from the ConditionalFormattingColorValue class.
    /// </summary>    
    [Serializable]
    public class ConditionalFormattingColorValueCollection : ListBase<ConditionalFormattingColorValue>
    {
        /// <summary>
        /// Initializes a new instance of the FarPoint.Win.Spread.ConditionalFormattingColorValueCollection class.
        /// </summary>
        public ConditionalFormattingColorValueCollection()
        {
        }
        /// <summary>
        /// Initializes a new instance of the FarPoint.Win.Spread.ConditionalFormattingColorValueCollection class.
        /// </summary>
        /// <param name="capacity">A number indicating the initial capacity of the new collection. The collection can be resized if necessary.</param>
        public ConditionalFormattingColorValueCollection(int capacity)
            : base(capacity)
        {
        }
    }
}
