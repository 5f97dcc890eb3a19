using System;
using System.Collections;

namespace FarPoint.Web.Spread.Model
{
	/// <summary>
	/// A set of objects (the listeners of a calculation node), each held once by its own equality.
	/// </summary>
	[Serializable]
	internal class HashSet : IEnumerable
	{
		private Hashtable items = new Hashtable();

		public int Count
		{
			get { return items.Count; }
		}

		public void Add(object item)
		{
			items[item] = item;
		}

		public void Remove(object item)
		{
			items.Remove(item);
		}

		/// <summary>
		/// Enumerates a copy, so listeners may be added or removed while the set is walked.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new ArrayList(items.Keys).GetEnumerator();
		}
	}
}
