using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win
{
	/// <summary>Draws a two-line border around a cell.</summary>
	[Serializable]
	[System.ComponentModel.TypeConverter(typeof(FarPoint.Win.BorderConverter)), DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class DoubleLineBorder : LineBorder, IBorderGrayscaleSupport
	{
		#region Properties

		/// <summary>Gets the thickness of the double line in border.</summary>
		[Browsable(false)]
		public int Thickness
		{
			// Fixed at 3 to match the width passed to the base constructors, which leaves room for
			// two 1-pixel lines with a 1-pixel gap.
			get {return 3;}
		}
		#endregion

		#region Methods
		/// <overload>
		/// <para>Creates a two-line border without right or left borders.</para>
		/// <para>Creates a two-line border with specified left, top, right, and bottom borders.</para>
		/// </overload>
		/// <summary>Creates a two-line border without right or left borders.</summary>
		/// <param name="color">Value from the Color enumeration that indicates the border color.</param>
		public DoubleLineBorder(Color color) : base(color, 3)
		{
		}

		/// <overload>
		/// <para>Creates a two-line border without right or left borders.</para>
		/// <para>Creates a two-line border with specified left, top, right, and bottom borders.</para>
		/// </overload>
		/// <summary>Creates a two-line border with specified left, top, right, and bottom borders.</summary>
		/// <param name="color">Value from the Color enumeration that indicates the border color.</param>
		/// <param name="right">true to show the right border; otherwise, false.</param>
		/// <param name="left">true to show the left border; otherwise, false.</param>
		/// <param name="bottom">true to show the bottom border; otherwise, false.</param>
		/// <param name="top">true to show the top border; otherwise, false.</param>
		public DoubleLineBorder(Color color, bool left, bool top, bool right, bool bottom) : base (color, 3, left, top, right, bottom)
		{
		}

		/// <summary>
		/// Used where no color is given, so the border falls back to the system window frame color.
		/// </summary>
		internal DoubleLineBorder () : base(SystemColors.WindowFrame, 3)
		{
		}

		/// <overload>
		/// <para>Paints a border with the specified parameters.</para>
		/// <para><i>Supported by the .NET Compact Framework.</i></para>
		/// </overload>
		/// <summary>Paints a border with the specified parameters.</summary>
		/// <param name="width">Amount that must be clipped off of the top and left to draw the border correctly.</param>
		/// <param name="height">Amount that must be clipped off of the bottom and right to draw the border correctly.</param>
		/// <param name="x">Horizontal coordinate of the upper left corner.</param>
		/// <param name="y">Vertical coordinate of the upper left corner.</param>
		/// <param name="g">Graphics object to use to draw the border.</param>
		public override void Paint(Graphics g, int x, int y, int width, int height)
		{
			// The overload without a direction always paints left to right.
			this.Paint(g, x, y, width, height, false);
		}

		/// <overload>
		/// <para>Paints a border with the specified parameters.</para>
		/// <para><i>Supported by the .NET Compact Framework.</i></para>
		/// </overload>
		/// <summary>Paints a border with the specified parameters.</summary>
		/// <param name="width">Amount that must be clipped off of the top and left to draw the border correctly.</param>
		/// <param name="height">Amount that must be clipped off of the bottom and right to draw the border correctly.</param>
		/// <param name="x">Horizontal coordinate of the upper left corner.</param>
		/// <param name="y">Vertical coordinate of the upper left corner.</param>
		/// <param name="g">Graphics object to use to draw the border.</param>
		/// <param name="rightToLeft">True if the leftish side of the border is actually the right half.</param>
		public override void Paint(Graphics g, int x, int y, int width, int height, bool rightToLeft)
		{
			// Wraps the Graphics so this path and the IBorderGraphics overload share a single
			// painting routine.
			this.PaintBorder(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft);
		}

		void PaintBorder(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			// A zero-size area gets no lines, which avoids drawing with coordinates derived from
			// negative extents.
			if (width == 0 || height == 0)
				return;

			// Offset of the inner line from the outer one; the inner line starts 2 pixels in,
			// leaving a 1-pixel gap.
			float s = 2;

			// Last pixel row and column inside the area; a width of 10 at x 0 gives an outer right
			// line at x 9.
			float hm = width - 1;
			float vm = height - 1;

			// Position of the inner far lines; a width of 10 gives fullWidth 7, so the inner right
			// line sits at x 7, two pixels inside the outer one at x 9.
			float fullHeight = height - 3;
			float fullWidth = width - 3;

			float bottomY = y + vm;
			float innerBottomY = y + s;
			float bottomY2 = y + fullHeight;
			float rightX = x + hm;
			float innerRightX = x + s;
			float rightX2 = x + fullWidth;
			// When the cell is narrower than 3 pixels, the two vertical lines cannot fit apart, so
			// they collapse onto x or x + 1.
			if (fullWidth < 0)
			{
				// In right-to-left mode only, a width under 2 puts every vertical line at x.
				if (rightToLeft == false || (rightToLeft == true && width >= s))
				{
					rightX2 = rightX = x + 1;
					innerRightX = x;
				}
				else
				{
					rightX2 = rightX = innerRightX = x;
				}
			}
			// When the cell is shorter than 3 pixels, all horizontal lines collapse onto the top
			// row.
			if (fullHeight < 0)
			{
				bottomY = bottomY2 = innerBottomY = y;
			}

			// In grayscale mode only the pen color changes; the geometry stays the same.
			Color col = this.grayscale ? ElementWindowless.ToGrayscale(this.Color) : this.Color;
			Pen p = new Pen(col);
			// In right-to-left mode the Right flag is painted on the near (x) side, mirroring the
			// border.
			if (rightToLeft ? Right : Left)
			{
				g.DrawLine(p, x, y, x, bottomY);
				// The inner vertical line stops at the inner horizontal lines of any drawn top or
				// bottom, so the corners join without crossing.
				if (Top && Bottom)
					g.DrawLine(p, innerRightX, innerBottomY, innerRightX, bottomY2);
				else if (Top)
					g.DrawLine(p, innerRightX, innerBottomY, innerRightX, bottomY);
				else if (Bottom)
					g.DrawLine(p, innerRightX, y, innerRightX, bottomY2);
				else
					g.DrawLine(p, innerRightX, y, innerRightX, bottomY);
			}
			// Horizontal lines are never mirrored, but their inner line is shortened at whichever
			// end has a vertical side drawn.
			if (Top)
			{
				g.DrawLine(p, x, y, rightX, y);
				if (Left && Right)
					g.DrawLine(p, innerRightX, innerBottomY, rightX2, innerBottomY);
				else if (rightToLeft ? Right : Left)
					g.DrawLine(p, innerRightX, innerBottomY, rightX, innerBottomY);
				else if (rightToLeft ? Left : Right)
					g.DrawLine(p, x, innerBottomY, rightX2, innerBottomY);
				else
					g.DrawLine(p, x, innerBottomY, rightX, innerBottomY);
			}
			// The far side uses the mirror of the flag used for the near side, so each flag is
			// drawn exactly once.
			if (rightToLeft ? Left : Right)
			{
				g.DrawLine(p, rightX, y, rightX, bottomY);
				if (Top && Bottom)
					g.DrawLine(p, rightX2, innerBottomY, rightX2, bottomY2);
				else if (Top)
					g.DrawLine(p, rightX2, innerBottomY, rightX2, bottomY);
				else if (Bottom)
					g.DrawLine(p, rightX2, y, rightX2, bottomY2);
				else
					g.DrawLine(p, rightX2, y, rightX2, bottomY);
			}
			if (Bottom)
			{
				g.DrawLine(p, x, bottomY, rightX, bottomY);
				if (Left && Right)
					g.DrawLine(p, innerRightX, bottomY2, rightX2, bottomY2);
				else if (rightToLeft ? Right : Left)
					g.DrawLine(p, innerRightX, bottomY2, rightX, bottomY2);
				else if (rightToLeft ? Left : Right)
					g.DrawLine(p, x, bottomY2, rightX2, bottomY2);
				else
					g.DrawLine(p, x, bottomY2, rightX, bottomY2);
			}
			// The pen is made on every paint and freed here, so nothing holds it between paints.
			p.Dispose();
		}

		/// <summary>Paints a border with the specified parameters.</summary>
		/// <param name="g">Border graphics object to use to draw the border.</param>
		/// <param name="x">Horizontal coordinate of the upper left corner.</param>
		/// <param name="y">Vertical coordinate of the upper left corner.</param>
		/// <param name="width">Width of the border area.</param>
		/// <param name="height">Height of the border area.</param>
		/// <param name="rightToLeft">True if the leftish side of the border is actually the right half.</param>
		public override void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			this.PaintBorder(g, x, y, width, height, rightToLeft);
		}

		/// <summary>Saves the border to the specified XmlTextWriter.</summary>
		/// <param name="w">XmlTextWriter to save the border to.</param>
		/// <returns>Value indicating whether the border serialized correctly.</returns>
		public override bool Serialize(XmlTextWriter w)
		{
			return base.Serialize(w);
		}

		/// <overload>
		/// <para>Loads the border from the specified XmlNodeReader.</para>
		/// <para><i>Supported by the .NET Compact Framework.</i></para>
		/// </overload>
		/// <summary>Loads the border from the specified XmlNodeReader.</summary>
		/// <param name="r">Specifies the XmlNode to load the border from.</param>
		/// <returns>Value indicating whether the border was successfully serialized.</returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			return base.Deserialize(r);
		}
		#endregion
	}
}
