using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
    /// <summary>The elements of a status bar, in their order; each addition, removal and clearing is announced.</summary>
    public class FpStatusBarElementCollection : IEnumerable<IFpStatusBarElement>
    {
        private readonly List<IFpStatusBarElement> items = new List<IFpStatusBarElement>();

        /// <summary>Raised after elements were added or removed, or the collection was cleared.</summary>
        internal event DataHandler Changed;

        public int Count
        {
            get { return this.items.Count; }
        }

        public IFpStatusBarElement this[int index]
        {
            get { return this.items[index]; }
        }

        public void Add(IFpStatusBarElement element)
        {
            this.items.Add(element);
            this.OnChanged(Order2.First, element);
        }

        public void AddRange(IFpStatusBarElement[] elements)
        {
            foreach (IFpStatusBarElement element in elements)
            {
                this.Add(element);
            }
        }

        public bool Remove(IFpStatusBarElement element)
        {
            if (!this.items.Remove(element))
            {
                return false;
            }
            this.OnChanged(Order2.Second, element);
            return true;
        }

        /// <summary>Clearing is announced before the elements go, so that they can still be detached.</summary>
        public void Clear()
        {
            this.OnChanged(Order2.Third, this.items.ToArray());
            this.items.Clear();
        }

        public int IndexOf(IFpStatusBarElement element)
        {
            return this.items.IndexOf(element);
        }

        public IEnumerator<IFpStatusBarElement> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        private void OnChanged(Order2 type, params IFpStatusBarElement[] elements)
        {
            DataHandler handler = this.Changed;
            if (handler != null)
            {
                handler(this, new ElementCollectionChangedEventArgs(type, elements));
            }
        }
    }
}
