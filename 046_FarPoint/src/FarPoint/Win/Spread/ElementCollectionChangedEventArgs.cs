using System;

namespace FarPoint.Win.Spread
{
    /// <summary>A change of the status bar's element collection: what happened (First: added, Second: removed,
    /// Third: cleared) and the elements it happened to.</summary>
    internal class ElementCollectionChangedEventArgs : EventArgs
    {
        public ElementCollectionChangedEventArgs(Order2 type, IFpStatusBarElement[] elements)
        {
            this.Type = type;
            this.Elements = elements;
        }

        public Order2 Type { get; }

        public IFpStatusBarElement[] Elements { get; }
    }
}
