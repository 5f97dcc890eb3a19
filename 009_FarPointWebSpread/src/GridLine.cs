using System.Drawing;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A grid line of a printed sheet: its kind, its colors and width, and how much of each cell
	/// edge it takes. A flat line takes its whole width on the right and bottom edges; a 3D line
	/// half of it on every edge.
	/// </summary>
	internal class GridLine
	{
		private GridLineType type;
		private Color color;
		private Color highlightColor;
		private Color shadowColor;
		private int width;

		public GridLine(GridLineType type) : this(type, Color.Empty, Color.Empty, Color.Empty, 1)
		{
		}

		public GridLine(GridLineType type, Color color, Color highlightColor, Color shadowColor, int width)
		{
			this.type = type;
			this.color = color;
			this.highlightColor = highlightColor;
			this.shadowColor = shadowColor;
			this.width = width;
		}

		public GridLineType Type
		{
			get { return type; }
		}

		public Color Color
		{
			get { return color; }
		}

		public Color HighlightColor
		{
			get { return highlightColor; }
		}

		public Color ShadowColor
		{
			get { return shadowColor; }
		}

		private bool Is3D
		{
			get { return type == GridLineType.Raised || type == GridLineType.Lowered; }
		}

		public int GetInsetLeft()
		{
			return Is3D ? width / 2 : 0;
		}

		public int GetInsetTop()
		{
			return Is3D ? width / 2 : 0;
		}

		public int GetInsetRight()
		{
			return type == GridLineType.Flat ? width : (Is3D ? width / 2 : 0);
		}

		public int GetInsetBottom()
		{
			return type == GridLineType.Flat ? width : (Is3D ? width / 2 : 0);
		}
	}
}
