using System.Drawing;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Where a printed row lies on the page: its top edge and height.
	/// </summary>
	internal class RowLayout
	{
		private int row;
		private int y;
		private int height;

		public RowLayout(int row, int y, int height)
		{
			this.row = row;
			this.y = y;
			this.height = height;
		}

		public int Row
		{
			get { return row; }
		}

		public int Y
		{
			get { return y; }
		}

		public int Height
		{
			get { return height; }
		}

		/// <summary>
		/// True when the row overlaps the rectangle vertically.
		/// </summary>
		public bool Intersects(Rectangle rect)
		{
			return y < rect.Bottom && rect.Y < y + height;
		}
	}
}
