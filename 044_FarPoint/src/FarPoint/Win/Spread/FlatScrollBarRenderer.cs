using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread;
using System;
using System.Drawing.Design;
using System.Windows.Forms.Design;
namespace FarPoint.Win.Spread
{
	#region Flat ScrollBar Renderer
	/// <summary>
	/// Represents a scrollbar rendered with no gradient and simple rectangular shape and colors.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(FlatScrollBarRendererConverter))]
	[DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class FlatScrollBarRenderer : IScrollBarRenderer, ICloneable, ISerializeSupport
	{
		/// <summary>
		/// Defaults are static so Clone and Serialize can compare against them; changing one
		/// changes which values get copied or written out.
		/// </summary>
		static Color defaultTrackBarBackColor = Color.FromArgb(234, 234, 234);
		static Color defaultBackColor = Color.FromArgb(255, 255, 255);
		static Color defaultBorderColor = Color.FromArgb(171, 171, 171);
		static Color defaultBorderActiveColor = Color.FromArgb(119, 119, 119);
		/// <summary>
		/// Arrow and grip sizes are in pixels at 96 DPI and are scaled by the device DPI before
		/// drawing.
		/// </summary>
		const int arrowWidth = 9;
		const int arrowHeight = 5;
		const int gripWidth = 5;
		const int gripHeight = 9;
		Color trackBarBackColor = defaultTrackBarBackColor;
		Color backColor = defaultBackColor;
		/// <summary>
		/// Color.Empty means "no hover color set": the hover branches then fall back to backColor.
		/// </summary>
		Color mouseHoverBackColor = Color.Empty;
		Color mouseHoverArrowButtonBackColor = Color.Empty;
		Color borderColor = defaultBorderColor;
		Color borderActive = defaultBorderActiveColor;
		/// <summary>
		/// Arrow color shares its default with the active border color, so Clone and Serialize
		/// compare it against defaultBorderActiveColor.
		/// </summary>
		Color arrowColor = defaultBorderActiveColor;

		/// <summary>
		/// Initializes a new instance of the FlatScrollBarRenderer class.
		/// </summary>
		public FlatScrollBarRenderer()
		{}

		internal Color MouseHoverBackColor
		{
			get
			{
				return mouseHoverBackColor;
			}
			set
			{
				mouseHoverBackColor = value;
			}
		}
		
		internal Color MouseHoverArrowButtonBackColor
		{
			get
			{
				return mouseHoverArrowButtonBackColor;
			}
			set
			{
				mouseHoverArrowButtonBackColor = value;
			}
		}
		
		/// <summary>
		/// Gets and Sets the track bar background color.
		/// </summary>
		[DefaultValue(typeof(Color), "234, 234, 234")]
		[FpDescription("FlatScrollBarRenderer.TrackBarBackColor")]
		public Color TrackBarBackColor
		{
			get
			{
				return trackBarBackColor;
			}
			set
			{
				trackBarBackColor = value;
			}
		}

		/// <summary>
		/// Gets and Sets the background color.
		/// </summary>
		[DefaultValue(typeof(Color), "255, 255, 255")]
		[FpDescription("FlatScrollBarRenderer.BackColor")]
		public Color BackColor
		{
			get
			{
				return backColor;
			}
			set
			{
				backColor = value;
			}
		}
		
		/// <summary>
		/// Gets and Sets the border color.
		/// </summary>
		[DefaultValue(typeof(Color), "171, 171, 171")]
		[FpDescription("FlatScrollBarRenderer.BorderColor")]
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		/// <summary>
		/// Gets and Sets the border active color.
		/// </summary>
		[DefaultValue(typeof(Color), "119, 119, 119")]
		[FpDescription("FlatScrollBarRenderer.BorderActiveColor")]
		public Color BorderActiveColor
		{
			get
			{
				return borderActive;
			}
			set
			{
				borderActive = value;
			}
		}

		/// <summary>
		/// Gets and Sets the arrow mark color.
		/// </summary>
		[DefaultValue(typeof(Color), "119, 119, 119")]
		[FpDescription("FlatScrollBarRenderer.ArrowColor")]
		public Color ArrowColor
		{
			get
			{
				return arrowColor;
			}
			set
			{
				arrowColor = value;
			}
		}

		/// <summary>
		/// Draws an arrow button,
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawArrowButton(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			//Rectangle
			float scale = g.DpiX / 96;
			// For horizontal arrows the triangle is 5 wide by 9 tall; at 144 DPI the scale is 1.5,
			// giving 7 by 13.
			int width = (int)(arrowHeight * scale);
			int height = (int)(arrowWidth * scale);
			// For vertical arrows the box is 9 wide by 5 tall, reusing gripHeight and arrowHeight
			// as the swapped dimensions.
			int gwidth = (int)(gripHeight * scale);
			int gheight = (int)(arrowHeight * scale);
			
			//Brush
			Brush brush = null;
			// Hot or pressed buttons get the active border color; the outer fill becomes a
			// one-pixel border once the inner fill covers the rest.
			if (element.State == ScrollBarState.Hot || element.State == ScrollBarState.Pressed)
			{
				brush = new SolidBrush(borderActive);
			}
			else
			{
				brush = new SolidBrush(borderColor);
			}
			g.FillRectangle(brush, bound);
			brush.Dispose();
			// The hover fill applies only when a hover arrow color has been set; otherwise
			// backColor is used even while hot.
			if ((element.State == ScrollBarState.Hot || element.State == ScrollBarState.Pressed) && (!mouseHoverArrowButtonBackColor.IsEmpty))
			{
				brush = new SolidBrush(mouseHoverArrowButtonBackColor);
			}
			else
			{
				brush = new SolidBrush(backColor);
			}
			// Shrinking by one pixel on each side leaves the border ring visible; the rectangle is
			// restored afterwards because the arrow is centered on the full bound.
			bound.Inflate(-1, -1);
			g.FillRectangle(brush, bound);
			brush.Dispose();
			bound.Inflate(1, 1);

			//Mark Color
			brush = new SolidBrush(arrowColor);

			//draw arrow
			Rectangle rect = Rectangle.Empty;
			if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				rect = new Rectangle(0, 0, width, height);
				// Centering uses integer division, so an odd leftover pixel goes to the right or
				// bottom side.
				rect.X += (bound.X + (bound.Width - rect.Width) / 2);
				rect.Y += (bound.Y + (bound.Height - rect.Height) / 2);
				if ((element is FpScrollBarButtonBackwardLine)
					|| (element is FpScrollBarButtonBackwardPage)
					|| (element is FpScrollBarButtonBackwardHome))
				{
					//left
					if (element is FpScrollBarButtonBackwardPage)
					{
						// Page buttons shift the triangle two pixels so the two extra bars beside
						// it stay centered as a group.
						rect.X -= 2;
						g.FillRectangle(brush, new Rectangle(rect.Right + 2, rect.Y, 1, rect.Height));
						g.FillRectangle(brush, new Rectangle(rect.Right + 4, rect.Y, 1, rect.Height));
					}
					else if (element is FpScrollBarButtonBackwardHome)
					{
						g.FillRectangle(brush, new Rectangle(rect.X - 1, rect.Y, 1, rect.Height));
					}
					// The left-pointing triangle is built from one-pixel columns that start full
					// height at the right edge and move left while shrinking one pixel at each
					// end. For example, 9 tall at 96 DPI gives columns of 9, 7, 5, 3 and 1 pixels.
					Rectangle gripRect = new Rectangle(rect.Right, rect.Y, 1, rect.Height);
					// The loop runs width times, one column per pixel of the scaled arrow width.
					for (int i = 0; i < width; i++)
					{
						g.FillRectangle(brush, gripRect);
						gripRect.Inflate(0, -1);
						gripRect.Offset(-1, 0);
					}
				}
				else
				{
					//right
					if (element is FpScrollBarButtonForwardPage)
					{
						rect.X += 2;
						g.FillRectangle(brush, new Rectangle(rect.X - 2, rect.Y, 1, rect.Height));
						g.FillRectangle(brush, new Rectangle(rect.X - 4, rect.Y, 1, rect.Height));
					}
					else if (element is FpScrollBarButtonForwardEnd)
					{
						g.FillRectangle(brush, new Rectangle(rect.Right - 1, rect.Y, 1, rect.Height));
					}
					// The right-pointing triangle mirrors the left one: it starts full height at
					// rect.X and steps rightward.
					Rectangle gripRect = new Rectangle(rect.X, rect.Y, 1, rect.Height);
					for (int i = 0; i < width; i++)
					{
						g.FillRectangle(brush, gripRect);
						gripRect.Inflate(0, -1);
						gripRect.Offset(1, 0);
					}
				}
			}
			else
			{
				rect = new Rectangle(0, 0, gwidth, gheight);
				rect.X += (bound.X + (bound.Width - rect.Width) / 2);
				rect.Y += (bound.Y + (bound.Height - rect.Height) / 2);
				if ((element is FpScrollBarButtonBackwardLine)
					|| (element is FpScrollBarButtonBackwardPage)
					|| (element is FpScrollBarButtonBackwardHome))
				{
					//up
					if (element is FpScrollBarButtonBackwardPage)
					{
						rect.Y -= 2;
						g.FillRectangle(brush, new Rectangle(rect.X, rect.Bottom + 2, rect.Width, 1));
						g.FillRectangle(brush, new Rectangle(rect.X, rect.Bottom + 4, rect.Width, 1));
					}
					else if (element is FpScrollBarButtonBackwardHome)
					{
						g.FillRectangle(brush, new Rectangle(rect.X, rect.Y - 1, rect.Width, 1));
					}
					// The upward triangle starts full width one pixel below rect, at rect.Bottom,
					// and moves up while narrowing one pixel at each end.
					Rectangle gripRect = new Rectangle(rect.X, rect.Bottom, rect.Width, 1);
					for (int i = 0; i < gheight; i++)
					{
						g.FillRectangle(brush, gripRect);
						gripRect.Inflate(-1, 0);
						gripRect.Offset(0, -1);
					}
				}
				else
				{
					//down
					if (element is FpScrollBarButtonForwardPage)
					{
						rect.Y += 2;
						g.FillRectangle(brush, new Rectangle(rect.X, rect.Y - 2, rect.Width, 1));
						g.FillRectangle(brush, new Rectangle(rect.X, rect.Y - 4, rect.Width, 1));
					}
					else if (element is FpScrollBarButtonForwardEnd)
					{
						g.FillRectangle(brush, new Rectangle(rect.X, rect.Bottom + 1, rect.Width, 1));
					}
					// The downward triangle starts full width at the top of rect and moves down
					// while narrowing.
					Rectangle gripRect = new Rectangle(rect.X, rect.Y, rect.Width, 1);
					for (int i = 0; i < gheight; i++)
					{
						g.FillRectangle(brush, gripRect);
						gripRect.Inflate(-1, 0);
						gripRect.Offset(0, 1);
					}
				}
			}
			// This brush is shared by every mark drawn above and is released only after the last
			// fill.
			brush.Dispose();
		}

		/// <summary>
		/// Draws an horizontal thumb.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawHorizontalThumb(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			Brush brush = null;
			if (element.State == ScrollBarState.Hot || element.State == ScrollBarState.Pressed)
			{
				brush = new SolidBrush(borderActive);
			}
			else
			{
				brush = new SolidBrush(borderColor);
			}
			g.FillRectangle(brush, bound);
			brush.Dispose();
			
			// The hover back color applies only when one is set and the thumb is hot or pressed.
			if (MouseHoverBackColor != Color.Empty && (element.State == ScrollBarState.Hot || element.State == ScrollBarState.Pressed))
			{
				brush = new SolidBrush(MouseHoverBackColor);
			}
			else
			{
				brush = new SolidBrush(backColor);
			}
			// Insetting by one pixel leaves the border color showing as a one-pixel frame around
			// the thumb.
			bound.Inflate(-1, -1);
			g.FillRectangle(brush, bound);
			brush.Dispose();
		}

		/// <summary>
		/// Draws an horizontal thumb grip if it has been implemented.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawHorizontalThumbGrip(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
		}

        /// <summary>
        /// Draws the left horizontal track bar.
        /// </summary>
        /// <param name="g">A Graphics object that represents the graphics to draw to.</param>
        /// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
        /// <param name="element">The element to draw.</param>
		public void DrawLeftHorizontalTrack(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			Brush brush = new SolidBrush(trackBarBackColor);
			g.FillRectangle(brush, bound);
			brush.Dispose();
		}

		/// <summary>
		/// Draws the lower vertical track bar.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawLowerVerticalTrack(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			Brush brush = new SolidBrush(trackBarBackColor);
			g.FillRectangle(brush, bound);
			brush.Dispose();
		}

		/// <summary>
		/// Draws the right horizontal track bar.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawRightHorizontalTrack(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			Brush brush = new SolidBrush(trackBarBackColor);
			g.FillRectangle(brush, bound);
			brush.Dispose();
		}

		/// <summary>
		/// Draws the upper vertical track bar.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawUpperVerticalTrack(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			Brush brush = new SolidBrush(trackBarBackColor);
			g.FillRectangle(brush, bound);
			brush.Dispose();
		}

		/// <summary>
		/// Draws a vertical thumb.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawVerticalThumb(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			Brush brush = null;
			if (element.State == ScrollBarState.Hot || element.State == ScrollBarState.Pressed)
			{
				brush = new SolidBrush(borderActive);
			}
			else
			{
				brush = new SolidBrush(borderColor);
			}
			g.FillRectangle(brush, bound);
			brush.Dispose();
			
			if (MouseHoverBackColor != Color.Empty && (element.State == ScrollBarState.Hot || element.State == ScrollBarState.Pressed))
			{
				brush = new SolidBrush(MouseHoverBackColor);
			}
			else
			{
				brush = new SolidBrush(backColor);
			}
			bound.Inflate(-1, -1);
			g.FillRectangle(brush, bound);
			brush.Dispose();
		}

		/// <summary>
		/// Draws a vertical thumb grip if it has been implemented.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public void DrawVerticalThumbGrip(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
		}

		/// <summary>
		/// Draws a custom scrollbar element.
		/// </summary>
		/// <param name="g">A Graphics object that represents the graphics to draw to.</param>
		/// <param name="bound">A Rectangle that indicates the dimensions of the element.</param>
		/// <param name="element">The element to draw.</param>
		public virtual void DrawCustomButton(Graphics g, Rectangle bound, FpScrollBarButton element)
		{
			// Custom buttons are drawn as plain thumbs along the element's own orientation.
			if (element.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				this.DrawHorizontalThumb(g, bound, element);
			}
			else
			{
				this.DrawVerticalThumb(g, bound, element);
			}
		}

		/// <summary>
		/// Clones a new instance of this class.
		/// </summary>
		/// <returns>A new instance of this class.</returns>
		public object Clone()
		{
			FlatScrollBarRenderer rend = new FlatScrollBarRenderer();
			// Only values that differ from the defaults are copied; any other field keeps the
			// default set by the constructor, so the result is the same either way.
			if (this.mouseHoverBackColor != Color.Empty)
			{
				rend.mouseHoverBackColor = this.mouseHoverBackColor;
			}
			if (this.mouseHoverArrowButtonBackColor != Color.Empty)
			{
				rend.mouseHoverArrowButtonBackColor = this.mouseHoverArrowButtonBackColor;
			}
			if (this.trackBarBackColor != defaultTrackBarBackColor)
			{
				rend.trackBarBackColor = this.trackBarBackColor;
			}
			if (this.backColor != defaultBackColor)
			{
				rend.backColor = this.backColor;
			}
			if (this.borderColor != defaultBorderColor)
			{
				rend.borderColor = this.borderColor;
			}
			if (this.borderActive != defaultBorderActiveColor)
			{
				rend.borderActive = this.borderActive;
			}
			if (this.arrowColor != defaultBorderActiveColor)
			{
				rend.arrowColor = this.arrowColor;
			}
			return rend;
		}

		/// <summary>
		/// Serializes this class.
		/// </summary>
		/// <param name="w">An instance of the XmlTextWriter class.</param>
		/// <returns>True if added successfully, otherwise false.</returns>
		public bool Serialize(XmlTextWriter w)
		{
			// Only values that differ from the defaults are written, so the XML is empty when
			// nothing has been changed.
			if (this.mouseHoverBackColor != Color.Empty)
			{
				Serializer.SerializeColor(this.mouseHoverBackColor, "MouseHoverBackColor", w);
			}
			if (this.mouseHoverArrowButtonBackColor != Color.Empty)
			{
				Serializer.SerializeColor(this.mouseHoverArrowButtonBackColor, "MouseHoverArrowButtonBackColor", w);
			}
			// ToArgb compares only the color channels, so a named color with the same ARGB as the
			// default is treated as the default and is not written.
			if (this.TrackBarBackColor.ToArgb() != FlatScrollBarRenderer.defaultTrackBarBackColor.ToArgb())
			{
				Serializer.SerializeColor(this.TrackBarBackColor, "TrackBarBackColor", w);

			}
			if (this.BackColor.ToArgb() != FlatScrollBarRenderer.defaultBackColor.ToArgb())
			{
				Serializer.SerializeColor(this.BackColor, "BackColor", w);
			}
			if (this.BorderColor.ToArgb() != FlatScrollBarRenderer.defaultBorderColor.ToArgb())
			{
				Serializer.SerializeColor(this.BorderColor, "BorderColor", w);
			}
			if (this.BorderActiveColor.ToArgb() != FlatScrollBarRenderer.defaultBorderActiveColor.ToArgb())
			{
				Serializer.SerializeColor(this.BorderActiveColor, "BorderActiveColor", w);
			}
			if (this.ArrowColor.ToArgb() != FlatScrollBarRenderer.defaultBorderActiveColor.ToArgb())
			{
				Serializer.SerializeColor(this.ArrowColor, "ArrowColor", w);
			}
			return true;
		}

		/// <summary>
		/// Deserializes this class.
		/// </summary>
		/// <param name="r">An instance of the XmlNodeReader class.</param>
		/// <returns>True if restored successfully, otherwise false.</returns>
		public bool Deserialize(XmlNodeReader r)
		{
			// readRead is always reset to true, so every pass reads the next node.
			bool readRead = true;
			// These locals shadow the fields; each one marks that the reader is inside that
			// element, so the following text node is applied to the matching field.
			bool mouseHoverBackColor = false;
			bool mouseHoverArrowButtonBackColor = false;
			bool trackBarBackColor = false;
			bool backColor = false;
			bool borderColor = false;
			bool borderActive = false;
			bool arrowColor = false;

			while ((readRead && r.Read()) || (!readRead))
			{
				readRead = true;
				switch (r.NodeType)
				{
					case (XmlNodeType.Element):
						// Element names are matched exactly and are case-sensitive; names that are
						// not recognized are ignored.
						if (r.Name.Equals("MouseHoverBackColor"))
						{
							mouseHoverBackColor = true;
						}
						if (r.Name.Equals("MouseHoverArrowButtonBackColor"))
						{
							mouseHoverArrowButtonBackColor = true;
						}
						if (r.Name.Equals("TrackBarBackColor"))
						{
							trackBarBackColor = true;
						}
						if (r.Name.Equals("BackColor"))
						{
							backColor = true;
						}
						if (r.Name.Equals("BorderColor"))
						{
							borderColor = true;
						}
						if (r.Name.Equals("BorderActiveColor"))
						{
							borderActive = true;
						}
						if (r.Name.Equals("ArrowColor"))
						{
							arrowColor = true;
						}
						break;
					case (XmlNodeType.Text):
						if (mouseHoverBackColor)
						{
							this.mouseHoverBackColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (mouseHoverArrowButtonBackColor)
						{
							this.mouseHoverArrowButtonBackColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (trackBarBackColor)
						{
							this.trackBarBackColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (backColor)
						{
							this.backColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (borderColor)
						{
							this.borderColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (borderActive)
						{
							this.borderActive = Serializer.DeserializeColorValue(r.Value);
						}
						if (arrowColor)
						{
							this.arrowColor = Serializer.DeserializeColorValue(r.Value);
						}
						break;
					// A flag is cleared only on its own end element, so text is never applied to
					// the wrong field.
					case (XmlNodeType.EndElement):
						if (mouseHoverBackColor)
						{
							if (r.Name.Equals("MouseHoverBackColor"))
							{
								mouseHoverBackColor = false;
							}
						}
						if (mouseHoverArrowButtonBackColor)
						{
							if (r.Name.Equals("MouseHoverArrowButtonBackColor"))
							{
								mouseHoverArrowButtonBackColor = false;
							}
						}
						if (trackBarBackColor)
						{
							if (r.Name.Equals("TrackBarBackColor"))
							{
								trackBarBackColor = false;
							}
						}
						if (backColor)
						{
							if (r.Name.Equals("BackColor"))
							{
								backColor = false;
							}
						}
						if (borderColor)
						{
							if (r.Name.Equals("BorderColor"))
							{
								borderColor = false;
							}
						}
						if (borderActive)
						{
							if (r.Name.Equals("BorderActiveColor"))
							{
								borderActive = false;
							}
						}
						if (arrowColor)
						{
							if (r.Name.Equals("ArrowColor"))
							{
								arrowColor = false;
								// Reading stops as soon as the ArrowColor end element is reached.
								// If ArrowColor was not serialized because it equals the default,
								// reading continues until the reader runs out of nodes.
								return true;
							}
						}
						break;
					default:
						break;
				}
				continue;
			}
			// This is reached when the reader is exhausted; true is returned even if no known
			// element was found.
			return true;
		}

		public override string ToString()
		{
			return "FlatScrollBarRenderer";
		}
	}

	#endregion
}
