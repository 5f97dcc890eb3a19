using System;
using System.Collections;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The filters of a column definition, in the order they are offered.
	/// </summary>
	[Serializable]
	public class FilterItemCollection : IEnumerable
	{
		private ArrayList items = new ArrayList();

		public IFilterItem this[int index]
		{
			get { return (IFilterItem)items[index]; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public int Add(IFilterItem item)
		{
			return items.Add(item);
		}

		public void Insert(int index, IFilterItem item)
		{
			items.Insert(index, item);
		}

		public IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}
