using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.PDF.Objects
{
	/// <summary>
	/// A shading pattern that blends two colors along the direction of a linear gradient mode
	/// across a range given in page space (points, origin at the lower left).
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GradientPattern : PDFObject
	{
		private Color m_ForeColor;
		private Color m_BackColor;
		private LinearGradientMode m_Mode;
		private RectangleF m_Range;
		private string m_Pattern;

		internal GradientPattern(Color foreColor, Color backColor, LinearGradientMode mode, RectangleF drawRange)
		{
			m_ForeColor = foreColor;
			m_BackColor = backColor;
			m_Mode = mode;
			m_Range = drawRange;

			float left = drawRange.Left, right = drawRange.Right;
			float bottom = drawRange.Top, top = drawRange.Bottom;
			float[] coords;
			switch (mode)
			{
				case LinearGradientMode.Vertical:
					coords = new float[] { left, top, left, bottom };
					break;
				case LinearGradientMode.ForwardDiagonal:
					coords = new float[] { left, top, right, bottom };
					break;
				case LinearGradientMode.BackwardDiagonal:
					coords = new float[] { right, top, left, bottom };
					break;
				default:
					coords = new float[] { left, bottom, right, bottom };
					break;
			}

			DictionaryObject function = new DictionaryObject();
			function["FunctionType"] = 2;
			function["Domain"] = new ArrayObject(new object[] { 0, 1 });
			function["C0"] = ColorArray(foreColor);
			function["C1"] = ColorArray(backColor);
			function["N"] = 1;

			DictionaryObject shading = new DictionaryObject();
			shading["ShadingType"] = 2;
			shading["ColorSpace"] = "/DeviceRGB";
			shading["Coords"] = new ArrayObject(new object[] { coords[0], coords[1], coords[2], coords[3] });
			shading["Function"] = function;
			shading["Extend"] = new ArrayObject(new object[] { true, true });

			Dictionary = new DictionaryObject();
			Dictionary["Type"] = "/Pattern";
			Dictionary["PatternType"] = 2;
			Dictionary["Shading"] = shading;
		}

		private static ArrayObject ColorArray(Color c)
		{
			return new ArrayObject(new object[] { c.R / 255f, c.G / 255f, c.B / 255f });
		}

		/// <summary>
		/// Gets or sets the resource name of the pattern.
		/// </summary>
		public string Pattern
		{
			get { return m_Pattern; }
			set { m_Pattern = value; }
		}

		/// <summary>
		/// Two gradients are the same when their colors, mode and range are, so one pattern serves
		/// every fill of the same gradient.
		/// </summary>
		public override bool Equals(object obj)
		{
			GradientPattern o = obj as GradientPattern;
			if (o == null)
			{
				return false;
			}
			return m_ForeColor.ToArgb() == o.m_ForeColor.ToArgb() && m_BackColor.ToArgb() == o.m_BackColor.ToArgb()
				&& m_Mode == o.m_Mode && m_Range == o.m_Range;
		}

		public override int GetHashCode()
		{
			return m_ForeColor.ToArgb() ^ m_BackColor.ToArgb() ^ (int)m_Mode ^ m_Range.GetHashCode();
		}

		public override string ToString()
		{
			return base.ToString() + "(GradientPattern)";
		}
	}
}
