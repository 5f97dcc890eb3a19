using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace FarPoint.Win
{
	/// <summary>
	/// One side (or the diagonal) of a ComplexBorder: whether it is drawn, its color, width, dash
	/// and compound stripes. A named style fixes width, dash and stripes; a side built from
	/// explicit values has the style UserDefined. Instances do not change once built.
	/// </summary>
	[Serializable]
	public class ComplexBorderSide
	{
		private static readonly float[] NoValues = new float[0];
		private static readonly float[] DoubleStripes = new float[] { 0f, 1f / 3f, 2f / 3f, 1f };

		private readonly bool draw;
		private readonly Color color;
		private readonly int width;
		private readonly DashStyle dashStyle;
		private readonly float[] dashPattern;
		private readonly float[] compoundArray;
		private readonly ComplexBorderSideStyle style;

		/// <summary>
		/// A side that is not drawn.
		/// </summary>
		public static ComplexBorderSide Empty
		{
			get { return new ComplexBorderSide(ComplexBorderSideStyle.None); }
		}

		public ComplexBorderSide(ComplexBorderSideStyle style) : this(style, Color.Black)
		{
		}

		/// <summary>
		/// Builds a side of a named style: widths 1, 2 and 3 for thin, medium and thick lines,
		/// dashes for the dashed styles, three stripes for the double line. UserDefined gives a
		/// thin solid line.
		/// </summary>
		public ComplexBorderSide(ComplexBorderSideStyle style, Color color)
		{
			this.style = style;
			this.color = color;
			this.draw = style != ComplexBorderSideStyle.None;
			this.dashStyle = DashStyle.Solid;
			this.dashPattern = NoValues;
			this.compoundArray = NoValues;
			switch (style)
			{
				case ComplexBorderSideStyle.None:
					this.width = 0;
					break;
				case ComplexBorderSideStyle.MediumLine:
					this.width = 2;
					break;
				case ComplexBorderSideStyle.ThickLine:
					this.width = 3;
					break;
				case ComplexBorderSideStyle.Dashed:
					this.width = 1;
					this.dashStyle = DashStyle.Dash;
					break;
				case ComplexBorderSideStyle.MediumDashed:
					this.width = 2;
					this.dashStyle = DashStyle.Dash;
					break;
				case ComplexBorderSideStyle.Dotted:
					this.width = 1;
					this.dashStyle = DashStyle.Dot;
					break;
				case ComplexBorderSideStyle.HairLine:
					this.width = 1;
					this.dashStyle = DashStyle.Custom;
					this.dashPattern = new float[] { 1f, 1f };
					break;
				case ComplexBorderSideStyle.DoubleLine:
					this.width = 3;
					this.compoundArray = (float[])DoubleStripes.Clone();
					break;
				case ComplexBorderSideStyle.DashDot:
					this.width = 1;
					this.dashStyle = DashStyle.DashDot;
					break;
				case ComplexBorderSideStyle.MediumDashDot:
				case ComplexBorderSideStyle.SlantedDashDot:
					this.width = 2;
					this.dashStyle = DashStyle.DashDot;
					break;
				case ComplexBorderSideStyle.DashDotDot:
					this.width = 1;
					this.dashStyle = DashStyle.DashDotDot;
					break;
				case ComplexBorderSideStyle.MediumDashDotDot:
					this.width = 2;
					this.dashStyle = DashStyle.DashDotDot;
					break;
				default:
					this.width = 1;
					break;
			}
		}

		/// <summary>
		/// Builds a UserDefined side from explicit values. Null dash pattern or compound array
		/// mean none.
		/// </summary>
		/// <summary>
		/// Initializes a new instance with a solid line one pixel wide in <paramref name="color"/>.
		/// </summary>
		public ComplexBorderSide(Color color) : this(true, color, 1, DashStyle.Solid, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance with a solid line <paramref name="width"/> pixels wide in
		/// <paramref name="color"/> (a width of 0 draws no line).
		/// </summary>
		public ComplexBorderSide(Color color, int width) : this(width > 0, color, width, DashStyle.Solid, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance with a line <paramref name="width"/> pixels wide in
		/// <paramref name="color"/>, dashed as <paramref name="dashStyle"/> says (a width of 0 draws
		/// no line).
		/// </summary>
		public ComplexBorderSide(Color color, int width, DashStyle dashStyle) : this(width > 0, color, width, dashStyle, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance that draws (or not) a black solid line one pixel wide.
		/// </summary>
		public ComplexBorderSide(bool draw) : this(draw, Color.Black, 1, DashStyle.Solid, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance that draws (or not) a solid line of the colour and width given.
		/// </summary>
		public ComplexBorderSide(bool draw, Color color, int width) : this(draw, color, width, DashStyle.Solid, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance that draws (or not) a line of the colour, width and dash style
		/// given.
		/// </summary>
		public ComplexBorderSide(bool draw, Color color, int width, DashStyle dashStyle) : this(draw, color, width, dashStyle, null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance that draws (or not) a line of the colour, width and dash style
		/// given, with the dash pattern of a custom dash style.
		/// </summary>
		public ComplexBorderSide(bool draw, Color color, int width, DashStyle dashStyle, float[] dashPattern) : this(draw, color, width, dashStyle, dashPattern, null)
		{
		}

		/// <summary>
		/// A copy of <paramref name="source"/>.
		/// </summary>
		public ComplexBorderSide(ComplexBorderSide source)
		{
			this.style = source.style;
			this.draw = source.draw;
			this.color = source.color;
			this.width = source.width;
			this.dashStyle = source.dashStyle;
			this.dashPattern = (float[])source.dashPattern.Clone();
			this.compoundArray = (float[])source.compoundArray.Clone();
		}

		public ComplexBorderSide(bool draw, Color color, int width, DashStyle dashStyle, float[] dashPattern, float[] compoundArray)
		{
			this.style = ComplexBorderSideStyle.UserDefined;
			this.draw = draw;
			this.color = color;
			this.width = width;
			this.dashStyle = dashStyle;
			this.dashPattern = dashPattern == null ? NoValues : (float[])dashPattern.Clone();
			this.compoundArray = compoundArray == null ? NoValues : (float[])compoundArray.Clone();
		}

		public bool Draw
		{
			get { return draw; }
		}

		public Color Color
		{
			get { return color; }
		}

		public int Width
		{
			get { return width; }
		}

		public DashStyle DashStyle
		{
			get { return dashStyle; }
		}

		/// <summary>
		/// Lengths of dashes and gaps for DashStyle.Custom; empty when there is none.
		/// </summary>
		public float[] DashPattern
		{
			get { return dashPattern; }
		}

		/// <summary>
		/// Stripe boundaries across the line width (0 to 1); empty for a single stripe.
		/// </summary>
		public float[] CompoundArray
		{
			get { return compoundArray; }
		}

		public ComplexBorderSideStyle Style
		{
			get { return style; }
		}

		public override bool Equals(object obj)
		{
			ComplexBorderSide other = obj as ComplexBorderSide;
			if (other == null)
			{
				return false;
			}
			return other.style == style && other.draw == draw && other.color.ToArgb() == color.ToArgb()
				&& other.width == width && other.dashStyle == dashStyle
				&& SameValues(other.dashPattern, dashPattern) && SameValues(other.compoundArray, compoundArray);
		}

		private static bool SameValues(float[] a, float[] b)
		{
			if (a.Length != b.Length)
			{
				return false;
			}
			for (int i = 0; i < a.Length; i++)
			{
				if (a[i] != b[i])
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Orders sides by style, then drawn before not drawn, colour, width and dash style;
		/// 0 for sides that are equal.
		/// </summary>
		public int CompareTo(ComplexBorderSide other)
		{
			if (other == null)
			{
				return 1;
			}
			if (Equals(other))
			{
				return 0;
			}
			int result = ((int)style).CompareTo((int)other.style);
			if (result == 0) result = other.draw.CompareTo(draw);
			if (result == 0) result = color.ToArgb().CompareTo(other.color.ToArgb());
			if (result == 0) result = width.CompareTo(other.width);
			if (result == 0) result = ((int)dashStyle).CompareTo((int)other.dashStyle);
			if (result == 0) result = dashPattern.Length.CompareTo(other.dashPattern.Length);
			if (result == 0) result = compoundArray.Length.CompareTo(other.compoundArray.Length);
			// Same lengths, other values: ordered by their first differing value.
			for (int i = 0; result == 0 && i < dashPattern.Length; i++) result = dashPattern[i].CompareTo(other.dashPattern[i]);
			for (int i = 0; result == 0 && i < compoundArray.Length; i++) result = compoundArray[i].CompareTo(other.compoundArray[i]);
			return result;
		}

		public override int GetHashCode()
		{
			return color.ToArgb() ^ (width << 8) ^ ((int)dashStyle << 16) ^ ((int)style << 20) ^ (draw ? 1 << 28 : 0);
		}
	}
}
