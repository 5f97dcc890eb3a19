using System.Collections;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The printed spans and merges of a page area.
	/// </summary>
	internal class CellLayoutModel
	{
		private ArrayList items = new ArrayList();

		public int Count
		{
			get { return items.Count; }
		}

		public CellLayout this[int index]
		{
			get { return (CellLayout)items[index]; }
		}

		public void Add(CellLayout cellLayout)
		{
			items.Add(cellLayout);
		}

		/// <summary>
		/// The block that holds the cell, or null for a cell painted on its own.
		/// </summary>
		public CellLayout FindCell(int row, int column)
		{
			foreach (CellLayout cell in items)
				if (cell.Contains(row, column))
					return cell;
			return null;
		}
	}
}
