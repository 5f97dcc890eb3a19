using System.Drawing;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Where a printed column lies on the page: its left edge and width.
	/// </summary>
	internal class ColumnLayout
	{
		private int column;
		private int x;
		private int width;

		public ColumnLayout(int column, int x, int width)
		{
			this.column = column;
			this.x = x;
			this.width = width;
		}

		public int Column
		{
			get { return column; }
		}

		public int X
		{
			get { return x; }
		}

		public int Width
		{
			get { return width; }
		}

		public bool ContainsX(int x)
		{
			return this.x <= x && x < this.x + width;
		}

		/// <summary>
		/// True when the column overlaps the rectangle horizontally.
		/// </summary>
		public bool Intersects(Rectangle rect)
		{
			return x < rect.Right && rect.X < x + width;
		}
	}
}
