using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Names, on an operator enum field, the resource key of the text the rule editors show for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal sealed class DisplayTextAttribute : Attribute
    {
        public DisplayTextAttribute(string resxName)
        {
            ResxName = resxName;
        }

        /// <summary>
        /// The resource key of the text.
        /// </summary>
        public string ResxName { get; }
    }
}
