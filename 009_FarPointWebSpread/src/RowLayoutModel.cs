using System.Collections;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The printed rows of a page area, in order.
	/// </summary>
	internal class RowLayoutModel
	{
		private ArrayList items = new ArrayList();

		public RowLayout this[int index]
		{
			get { return (RowLayout)items[index]; }
		}

		public int Count
		{
			get { return items.Count; }
		}

		public void Add(RowLayout rowLayout)
		{
			items.Add(rowLayout);
		}
	}
}
