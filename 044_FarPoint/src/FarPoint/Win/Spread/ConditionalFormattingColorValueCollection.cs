namespace FarPoint.Win.Spread
{
    using System;

    /// <summary>
    /// Represents a collection of <see cref="ConditionalFormattingColorValue"/> objects to use in creating rules of Color-Scales.
    /// </summary>
    [Serializable]
    public class ConditionalFormattingColorValueCollection : ListBase<ConditionalFormattingColorValue>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingColorValueCollection"/> class.
        /// </summary>
        public ConditionalFormattingColorValueCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConditionalFormattingColorValueCollection"/> class.
        /// </summary>
        /// <param name="capacity">The capacity.</param>
        public ConditionalFormattingColorValueCollection(int capacity)
            : base(capacity)
        {
        }
    }
}
