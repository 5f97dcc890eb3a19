using System;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// An object with a text to show it by (in lists of rules).
    /// </summary>
    internal interface IDisplayTextProvider
    {
        string DisplayText { get; }
    }
}
