using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml;

namespace FarPoint.Win
{
	/// <summary>
	/// Represents a border with a raised or lowered bevel.
	/// </summary>
	[Serializable(), DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a"), TypeConverter(typeof(BorderConverter))]
	public class BevelBorder : IBorder, IBorder2, ISerializeSupport, ICloneable, IComparable, IBorder3, IBorderGrayscaleSupport, IEnhancedBorder
	{
		/// <summary>
		/// Toggled only through IBorderGrayscaleSupport.GrayscaleSetting; when set, both pens are
		/// converted to grayscale at paint time while the stored colours stay unchanged.
		/// </summary>
		private bool grayscale;
		private BevelBorderType bevelType;
		private Color highlightColor;
		private Color shadowColor;
		private int borderThickness;
		/// <summary>
		/// Kept in step with the thickness and sides by the constructors, but Deserialize can load
		/// it independently, so it need not match Thickness afterwards.
		/// </summary>
		private Inset borderInset;
		private bool hasLeft = true;
		private bool hasTop = true;
		private bool hasRight = true;
		private bool hasBottom = true;

		/// <summary>
		/// Create a simple bevel with default highlight and shadow colors
		/// </summary>
		/// <param name="type">
		/// </param>
		public BevelBorder(BevelBorderType type) : this(type, SystemColors.ControlLightLight, SystemColors.ControlDark, 1)
		{
		}

		/// <summary>
		/// Create a simple bevel with the specified highlight and shadow colors
		/// </summary>
		/// <param name="type">
		/// </param>
		/// <param name="highlight">
		/// </param>
		/// <param name="shadow">
		/// </param>
		public BevelBorder(BevelBorderType type, Color highlight, Color shadow) : this(type, highlight, shadow, 1)
		{
		}

		/// <summary>
		/// Create a BevelBorder with the specified bevel type, highlight and shadow colors and thickness
		/// </summary>
		/// <param name="type">
		/// </param>
		/// <param name="highlight">
		/// </param>
		/// <param name="shadow">
		/// </param>
		/// <param name="thickness">
		/// </param>
		public BevelBorder(BevelBorderType type, Color highlight, Color shadow, int thickness)
		{
			// Zero is accepted and gives a border that draws nothing and has a zero inset.
			if (thickness < 0)
			{
				throw new ArgumentException(FpWinResource.ResourceManager.GetString("BrareMex.InvalidThickness"));
			}
			bevelType = type;
			highlightColor = highlight;
			shadowColor = shadow;
			borderThickness = thickness;
			hasLeft = true;
			hasTop = true;
			hasRight = true;
			hasBottom = true;
			// Every side is on here, so all four inset edges equal the thickness; a thickness of 2
			// gives an inset of 2 on each side.
			borderInset = new Inset(thickness);
		}

		/// <summary>
		/// Create a BevelBorder with the specified bevel type, highlight and shadow colors, thickness  and sides
		/// </summary>
		/// <param name="type">
		/// </param>
		/// <param name="highlight">
		/// </param>
		/// <param name="shadow">
		/// </param>
		/// <param name="thickness">
		/// </param>
		/// <param name="left">
		/// </param>
		/// <param name="top">
		/// </param>
		/// <param name="right">
		/// </param>
		/// <param name="bottom">
		/// </param>
		public BevelBorder(BevelBorderType type, Color highlight, Color shadow, int thickness, bool left, bool top, bool right, bool bottom)
		{
			if (thickness < 0)
			{
				throw new ArgumentException(FpWinResource.ResourceManager.GetString("BrareMex.InvalidThickness"));
			}
			bevelType = type;
			highlightColor = highlight;
			shadowColor = shadow;
			borderThickness = thickness;
			hasLeft = left;
			hasTop = top;
			hasRight = right;
			hasBottom = bottom;
			// A side that is off adds nothing to the inset; thickness 3 with only left and top
			// gives an inset of (3, 3, 0, 0).
			borderInset = new Inset((left ? thickness : 0), (top ? thickness : 0), (right? thickness : 0), (bottom ? thickness : 0));
		}

		internal BevelBorder()
		{
			// Matches the DefaultValue attributes on the properties, so a border built here and
			// then filled by Deserialize starts from those defaults.
			hasLeft = (hasTop = (hasRight = (hasBottom = true)));
			highlightColor = SystemColors.ControlLightLight;
			shadowColor = SystemColors.ControlDark;
			bevelType = BevelBorderType.Lowered;
			borderThickness = 1;
			borderInset = new Inset(1);
		}

		/// <summary>
		/// Gets the type of the bevel border
		/// </summary>
		[DefaultValue(BevelBorderType.Lowered), PropertyKey("BevelBorder.Type")]
		public BevelBorderType Type
		{
			get
			{
				return bevelType;
			}
		}

		/// <summary>
		/// Gets the highlight color of the bevel border
		/// </summary>
		[DefaultValue(typeof(Color), "ControlLightLight"), PropertyKey("BevelBorder.Highlight")]
		public Color Highlight
		{
			get
			{
				return highlightColor;
			}
		}

		/// <summary>
		/// Gets the shadow color of the bevel border
		/// </summary>
		[DefaultValue(typeof(Color), "ControlDark"), PropertyKey("BevelBorder.Shadow")]
		public Color Shadow
		{
			get
			{
				return shadowColor;
			}
		}

		/// <summary>
		/// Gets the thickness of the bevel border
		/// </summary>
		[DefaultValue(1), PropertyKey("BevelBorder.Thickness")]
		public int Thickness
		{
			get
			{
				return borderThickness;
			}
		}

		/// <summary>
		/// Gets the inset of the bevel border
		/// </summary>
		[Browsable(false)]
		public Inset Inset
		{
			get
			{
				return borderInset;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a border on the left
		/// </summary>
		[DefaultValue(true), PropertyKey("BevelBorder.Left")]
		public bool Left
		{
			get
			{
				return hasLeft;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a border on the top
		/// </summary>
		[DefaultValue(true), PropertyKey("BevelBorder.Top")]
		public bool Top
		{
			get
			{
				return hasTop;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a border on the right
		/// </summary>
		[DefaultValue(true), PropertyKey("BevelBorder.Right")]
		public bool Right
		{
			get
			{
				return hasRight;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance has a border on the bottom
		/// </summary>
		[DefaultValue(true), PropertyKey("BevelBorder.Bottom")]
		public bool Bottom
		{
			get
			{
				return hasBottom;
			}
		}

		/// <summary>
		/// Paints the bevel border
		/// </summary>
		/// <param name="g">
		/// The Graphics object used to draw the object.
		/// </param>
		/// <param name="x">
		/// The horizontal coordinate of the object to paint.
		/// </param>
		/// <param name="y">
		/// The vertical coordinate of the object to paint.
		/// </param>
		/// <param name="width">
		/// The width of the object to paint.
		/// </param>
		/// <param name="height">
		/// The height of the object to paint.
		/// </param>
		public void PaintLowered(Graphics g, int x, int y, int width, int height)
		{
			this.PaintLowered(g, x, y, width, height, false);
		}

		/// <summary>
		/// Paints the bevel border  given the specified bounds
		/// </summary>
		/// <param name="g">
		/// The Graphics object used to paint the border.
		/// </param>
		/// <param name="x">
		/// The horizontal coordinate of the object to paint.
		/// </param>
		/// <param name="y">
		/// The vertical coordinate of the object to paint.
		/// </param>
		/// <param name="width">
		/// The width of the object to paint.
		/// </param>
		/// <param name="height">
		/// The height of the object to paint.
		/// </param>
		/// <param name="rightToLeft">
		/// true if right-to-ledt layout; otherwise false.
		/// </param>
		public void PaintLowered(Graphics g, int x, int y, int width, int height, bool rightToLeft)
		{
			this.PaintLoweredCore(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft);
		}

		private void PaintLoweredCore(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			object obj2 = null;
			obj2 = g.Save();
			// The clip is applied after Save so that Restore removes it again; lines at the far
			// edge can then never spill outside the given rectangle.
			g.IntersectClip(new Region(new RectangleF(x, y, width, height)));
			// In right-to-left layout the leading edge is the right side, so the origin only moves
			// inward when that side is drawn.
			int num = ((rightToLeft ? this.hasRight : this.hasLeft) ? 1 : 0);
			int num2 = (this.hasTop ? 1 : 0);
			// Width and height shrink by one pixel for each drawn side, so each pass draws one
			// ring inside the last one.
			int num3 = ((this.hasLeft ? 1 : 0) + (this.hasRight ? 1 : 0));
			int num4 = ((this.hasTop ? 1 : 0) + (this.hasBottom ? 1 : 0));
			Pen pen = new Pen(this.grayscale ? ElementWindowless.ToGrayscale(this.shadowColor) : this.shadowColor);
			Pen pen2 = new Pen(this.grayscale ? ElementWindowless.ToGrayscale(this.highlightColor) : this.highlightColor);
			int num5 = 0;
			// Stops early once the rectangle collapses, so a thickness larger than half the cell
			// cannot draw lines with negative size. With width 5, both sides on and thickness 4,
			// only three rings are drawn, because width goes 5, 3, 1 and then -1.
			while (num5 < this.borderThickness && (0f < width && 0f < height))
			{
				// Lowered uses the shadow pen on the leading and top edges and the highlight pen
				// on the trailing and bottom edges; Raised swaps them.
				if ((rightToLeft ? this.hasRight : this.hasLeft))
				{
					// The far coordinate is width - 1, because a one-pixel line at x + width would
					// fall just outside the clip.
					g.DrawLine(pen, x, y, x, y + height - 1f);
				}
				if (this.hasTop)
				{
					g.DrawLine(pen, x, y, x + width - 1f, y);
				}
				// The trailing edge swaps sides in right-to-left layout, mirroring the
				// leading-edge test above.
				if ((rightToLeft ? this.hasLeft : this.hasRight))
				{
					g.DrawLine(pen2, x + width - 1f, y, x + width - 1f, y + height - 1f);
				}
				if (this.hasBottom)
				{
					g.DrawLine(pen2, x, y + height - 1f, x + width - 1f, y + height - 1f);
				}
				num5++;
				x += num;
				y += num2;
				width -= num3;
				height -= num4;
			}
			pen.Dispose();
			pen2.Dispose();
			// Put back the clip and transform state that was saved before the loop.
			g.Restore(obj2);
		}

		/// <summary>
		/// Paints the bevel border
		/// </summary>
		/// <param name="g">
		/// The Graphics object used to draw the object.
		/// </param>
		/// <param name="x">
		/// The horizontal coordinate of the object to paint.
		/// </param>
		/// <param name="y">
		/// The vertical coordinate of the object to paint.
		/// </param>
		/// <param name="width">
		/// The width of the object to paint.
		/// </param>
		/// <param name="height">
		/// The height of the object to paint.
		/// </param>
		public void PaintRaised(Graphics g, int x, int y, int width, int height)
		{
			this.PaintRaised(g, x, y, width, height, false);
		}

		/// <summary>
		/// Paints the bevel border given the specified bounds
		/// </summary>
		/// <param name="g">
		/// The Graphics object used to paint the border.
		/// </param>
		/// <param name="x">
		/// The horizontal coordinate of the object to paint.
		/// </param>
		/// <param name="y">
		/// The vertical coordinate of the object to paint.
		/// </param>
		/// <param name="width">
		/// The width of the object to paint.
		/// </param>
		/// <param name="height">
		/// The height of the object to paint.
		/// </param>
		/// <param name="rightToLeft">
		/// true if right-to-ledt layout; otherwise false.
		/// </param>
		public void PaintRaised(Graphics g, int x, int y, int width, int height, bool rightToLeft)
		{
			this.PaintRaisedCore(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft);
		}

		private void PaintRaisedCore(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			object obj2 = null;
			obj2 = g.Save();
			g.IntersectClip(new Region(new RectangleF(x, y, width, height)));
			int num = ((rightToLeft ? this.hasRight : this.hasLeft) ? 1 : 0);
			int num2 = (this.hasTop ? 1 : 0);
			int num3 = ((this.hasLeft ? 1 : 0) + (this.hasRight ? 1 : 0));
			int num4 = ((this.hasTop ? 1 : 0) + (this.hasBottom ? 1 : 0));
			Pen pen = new Pen(this.grayscale ? ElementWindowless.ToGrayscale(this.shadowColor) : this.shadowColor);
			Pen pen2 = new Pen(this.grayscale ? ElementWindowless.ToGrayscale(this.highlightColor) : this.highlightColor);
			int num5 = 0;
			// Same loop as PaintLoweredCore, with the highlight and shadow pens swapped.
			while (num5 < this.borderThickness && (0f < width && 0f < height))
			{
				if ((rightToLeft ? this.hasRight : this.hasLeft))
				{
					g.DrawLine(pen2, x, y, x, y + height - 1f);
				}
				if (this.hasTop)
				{
					g.DrawLine(pen2, x, y, x + width - 1f, y);
				}
				if ((rightToLeft ? this.hasLeft : this.hasRight))
				{
					g.DrawLine(pen, x + width - 1f, y, x + width - 1f, y + height - 1f);
				}
				if (this.hasBottom)
				{
					g.DrawLine(pen, x, y + height - 1f, x + width - 1f, y + height - 1f);
				}
				num5++;
				x += num;
				y += num2;
				width -= num3;
				height -= num4;
			}
			pen2.Dispose();
			pen.Dispose();
			g.Restore(obj2);
		}

		/// <summary>
		/// Paints the bevel border
		/// </summary>
		/// <param name="g">
		/// The Graphics object used to draw the object.
		/// </param>
		/// <param name="x">
		/// The horizontal coordinate of the object to paint.
		/// </param>
		/// <param name="y">
		/// The vertical coordinate of the object to paint.
		/// </param>
		/// <param name="width">
		/// The width of the object to paint.
		/// </param>
		/// <param name="height">
		/// The height of the object to paint.
		/// </param>
		public void Paint(Graphics g, int x, int y, int width, int height)
		{
			this.Paint(g, x, y, width, height, false);
		}

		/// <summary>
		/// Paints the bevel border given the specified bounds
		/// </summary>
		/// <param name="g">
		/// The Graphics object used to paint the border.
		/// </param>
		/// <param name="x">
		/// The horizontal coordinate of the object to paint.
		/// </param>
		/// <param name="y">
		/// The vertical coordinate of the object to paint.
		/// </param>
		/// <param name="width">
		/// The width of the object to paint.
		/// </param>
		/// <param name="height">
		/// The height of the object to paint.
		/// </param>
		/// <param name="rightToLeft">
		/// true if right-to-ledt layout; otherwise false.
		/// </param>
		public void Paint(Graphics g, int x, int y, int width, int height, bool rightToLeft)
		{
			if (this.bevelType == BevelBorderType.Lowered)
			{
				this.PaintLowered(g, x, y, width, height, rightToLeft);
			}
			else
			{
				this.PaintRaised(g, x, y, width, height, rightToLeft);
			}
		}

		/// <summary>
		/// Paints the border for rendering with GDI+
		/// </summary>
		/// <param name="g">
		/// The IBorderGraphics object to paint with.
		/// </param>
		/// <param name="x">
		/// The x position to paint at.
		/// </param>
		/// <param name="y">
		/// The y position to paint at.
		/// </param>
		/// <param name="width">
		/// The width to paint.
		/// </param>
		/// <param name="height">
		/// The height to paint.
		/// </param>
		/// <param name="rightToLeft">
		/// true if the control is right to left otherwise; false.
		/// </param>
		public void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			// Any type other than Lowered is painted as raised.
			if (this.bevelType == BevelBorderType.Lowered)
			{
				this.PaintLowered(g, x, y, width, height, rightToLeft);
			}
			else
			{
				this.PaintRaised(g, x, y, width, height, rightToLeft);
			}
		}

		public void PaintRaised(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			this.PaintRaisedCore(g, x, y, width, height, rightToLeft);
		}

		public void PaintLowered(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
		{
			this.PaintLoweredCore(g, x, y, width, height, rightToLeft);
		}

		/// <summary>
		/// Saves the border to Xml
		/// </summary>
		/// <param name="w">
		/// The Xml output to save the border.
		/// </param>
		/// <returns>
		/// true if the border has been saved; otherwise false.
		/// </returns>
		public virtual bool Serialize(XmlTextWriter w)
		{
			// The order of elements written here matters: Deserialize finishes the Inset only when
			// it reads Top, and stops reading at the end of Type, so Inset must stay first and
			// Type last.
			w.WriteStartElement("Inset");
			w.WriteElementString("Bottom", this.borderInset.Bottom.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("Left", this.borderInset.Left.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("Right", this.borderInset.Right.ToString(CultureInfo.InvariantCulture));
			w.WriteElementString("Top", this.borderInset.Top.ToString(CultureInfo.InvariantCulture));
			w.WriteEndElement();
			Serializer.SerializeColor(this.highlightColor, "Highlight", w);
			Serializer.SerializeColor(this.shadowColor, "Shadow", w);
			w.WriteStartElement("Sides");
			// bool.ToString writes "True" or "False"; Deserialize lower-cases the text before
			// XmlConvert.ToBoolean reads it.
			w.WriteElementString("Bottom", this.hasBottom.ToString());
			w.WriteElementString("Left", this.hasLeft.ToString());
			w.WriteElementString("Right", this.hasRight.ToString());
			w.WriteElementString("Top", this.hasTop.ToString());
			w.WriteEndElement();
			w.WriteElementString("Thickness", this.borderThickness.ToString(CultureInfo.InvariantCulture));
			Serializer.SerializeEnum(this.bevelType, "Type", w);
			return true;
		}

		/// <summary>
		/// Loads the border from Xml
		/// </summary>
		/// <param name="r">
		/// The Xml reader to read from.
		/// </param>
		/// <returns>
		/// true if the state has been restored; otherwise false.
		/// </returns>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			bool inInset = false;
			bool inBottom = false;
			bool inLeft = false;
			bool inRight = false;
			bool inTop = false;
			bool inHighlight = false;
			bool inSides = false;
			bool inShadow = false;
			bool inThickness = false;
			bool inType = false;
			// Start from the current inset so that any edge missing from the XML keeps its value;
			// the top value is taken only from the Top element itself.
			int bottom = this.borderInset.Bottom;
			int left = this.borderInset.Left;
			int right = this.borderInset.Right;
			// An empty element leaves every field as it was.
			if (r.IsEmptyElement)
			{
				return true;
			}
			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("Inset"))
						{
							inInset = true;
						}
						else if (r.Name.Equals("Sides"))
						{
							inSides = true;
						}
						else if (inInset || inSides)
						{
							if (r.Name.Equals("Bottom"))
							{
								inBottom = true;
							}
							else if (r.Name.Equals("Left"))
							{
								inLeft = true;
							}
							else if (r.Name.Equals("Right"))
							{
								inRight = true;
							}
							else if (r.Name.Equals("Top"))
							{
								inTop = true;
							}
						}
						else if (r.Name.Equals("Highlight"))
						{
							inHighlight = true;
						}
						else if (r.Name.Equals("Shadow"))
						{
							inShadow = true;
						}
						else if (r.Name.Equals("Thickness"))
						{
							inThickness = true;
						}
						else if (r.Name.Equals("Type"))
						{
							inType = true;
						}
						break;

					case XmlNodeType.Text:
						if (inInset)
						{
							if (inBottom)
							{
								bottom = XmlConvert.ToInt32(r.Value);
							}
							else if (inLeft)
							{
								left = XmlConvert.ToInt32(r.Value);
							}
							else if (inRight)
							{
								right = XmlConvert.ToInt32(r.Value);
							}
							else if (inTop)
							{
								// The inset is rebuilt only when Top arrives, using the Bottom,
								// Left and Right values read before it; if the Top element is
								// missing, the inset stays as it was.
								this.borderInset = new Inset(left, XmlConvert.ToInt32(r.Value), right, bottom);
							}
						}
						else if (inSides)
						{
							if (inBottom)
							{
								this.hasBottom = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if (inLeft)
							{
								this.hasLeft = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if (inRight)
							{
								this.hasRight = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
							else if (inTop)
							{
								this.hasTop = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
							}
						}
						else if (inHighlight)
						{
							this.highlightColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if (inShadow)
						{
							this.shadowColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if (inThickness)
						{
							this.borderThickness = XmlConvert.ToInt32(r.Value);
						}
						else if (inType)
						{
							this.bevelType = (BevelBorderType) Serializer.DeserializeEnumValue(r.Value, typeof(BevelBorderType));
						}
						break;

					case XmlNodeType.EndElement:
						if ((inInset && r.Name.Equals("Inset")))
						{
							inInset = false;
						}
						else if ((inSides && r.Name.Equals("Sides")))
						{
							inSides = false;
						}
						else if (inInset || inSides)
						{
							if ((inBottom && r.Name.Equals("Bottom")))
							{
								inBottom = false;
							}
							else if ((inLeft && r.Name.Equals("Left")))
							{
								inLeft = false;
							}
							else if ((inRight && r.Name.Equals("Right")))
							{
								inRight = false;
							}
							else if ((inTop && r.Name.Equals("Top")))
							{
								inTop = false;
							}
						}
						else if ((inHighlight && r.Name.Equals("Highlight")))
						{
							inHighlight = false;
						}
						else if ((inShadow && r.Name.Equals("Shadow")))
						{
							inShadow = false;
						}
						else if ((inThickness && r.Name.Equals("Thickness")))
						{
							inThickness = false;
						}
						else if ((inType && r.Name.Equals("Type")))
						{
							// The end of Type ends this border's data; the reader is left there so
							// the caller can continue with what follows.
							return true;
						}
						break;
				}
			}
			return true;
		}

		/// <summary>
		/// Clones this instance.
		/// </summary>
		/// <returns>
		/// A new object that is a copy of this instance..
		/// </returns>
		public virtual object Clone()
		{
			// Walks past any nested Clone frames to find the real caller.
			StackFrame frame = new StackFrame(1);
			MethodInfo info = frame.GetMethod() as MethodInfo;
			int skipFrames = 2;
			while ((info != null) && info.Name.Equals("Clone"))
			{
				frame = new StackFrame(skipFrames++);
				info = frame.GetMethod() as MethodInfo;
			}
			// When the caller is MergePropertyDescriptor.CopyValue, the same instance is returned
			// instead of a shallow copy.
			if (((info != null) && info.Name.Equals("CopyValue")) && info.DeclaringType.Name.Equals("MergePropertyDescriptor"))
			{
				return this;
			}
			// A shallow copy is enough, because every field is a value type.
			return this.MemberwiseClone();
		}

		/// <summary>
		/// Returns information that indicates whether this instance precedes, follows, or appears in the same position in the sort order as the specified object.
		/// </summary>
		/// <param name="obj">
		/// A <see cref="T:System.Object" /> to compare to this instance.
		/// </param>
		/// <returns>
		/// A signed number indicating the relative values of this instance and the <paramref name="obj" /> parameter.
		/// Number Description Less than zero This instance precedes <paramref name="obj" /> in the sort order.
		/// Zero This instance occurs in the same position in the sort order as <paramref name="obj" />. Greater than zero
		/// This instance follows <paramref name="obj" /> in the sort order.
		/// </returns>
		/// <exception cref="T:System.ArgumentException">
		/// <paramref name="obj" /> is not the same type as this instance.
		/// </exception>
		public int CompareTo(object obj)
		{
			int num = 0;
			// CompareBase settles null, a different type and reference identity; only after that
			// is obj known to be a BevelBorder.
			if (BorderComparer.CompareBase(this, obj, out num))
			{
				return num;
			}
			BevelBorder border = obj as BevelBorder;
			// Ordered by sides, then thickness, then type, then highlight colour, then shadow
			// colour. Grayscale and Inset take no part, so two borders can compare equal while
			// having different insets.
			if ((num = this.Bottom.CompareTo(border.Bottom)) != 0)
			{
				return num;
			}
			if ((num = this.Left.CompareTo(border.Left)) != 0)
			{
				return num;
			}
			if ((num = this.Right.CompareTo(border.Right)) != 0)
			{
				return num;
			}
			if ((num = this.Top.CompareTo(border.Top)) != 0)
			{
				return num;
			}
			if ((num = this.Thickness.CompareTo(border.Thickness)) != 0)
			{
				return num;
			}
			if ((num = this.Type.CompareTo(border.Type)) != 0)
			{
				return num;
			}
			if ((num = BorderComparer.CompareColor(this.Highlight, border.Highlight)) != 0)
			{
				return num;
			}
			return BorderComparer.CompareColor(this.Shadow, border.Shadow);
		}
		/// <summary>
		/// Returns true if the object is equal to this instance.
		/// </summary>
		/// <param name="o">
		/// A <see cref="T:System.Object" /> to compare to this instance.
		/// </param>
		/// <returns>
		/// true if this instance is equal to the <paramref name="o" /> object;
		/// otherwise, false.
		/// </returns>
		public override bool Equals(object o)
		{
			// Equality is defined through CompareTo, so any field left out of the comparison is
			// also ignored here.
			return (this.CompareTo(o) == 0);
		}

		object IBorderGrayscaleSupport.GrayscaleSetting(object grayScale)
		{
			// Returns the previous setting so the caller can restore it after painting.
			bool flag = this.grayscale;
			this.grayscale = (bool) grayScale;
			return flag;
		}
		/// <summary>
		/// Gets the line information for a border.
		/// </summary>
		/// <param name="index">
		/// BordersIndex value representing the border to retrieve information on.
		/// </param>
		/// <param name="color">
		/// Returns the border line color for the specified border.
		/// </param>
		/// <param name="width">
		/// Returns the width, in pixels, of the border line for the specified border.
		/// </param>
		/// <param name="style">
		/// Returns the line style for the specified border.
		/// </param>
		void IEnhancedBorder.GetBorderLine(GrapeCity.Spreadsheet.BordersIndex index, out Color color, out int width, out ComplexBorderSideStyle style)
		{
			// A side that is off, or an index that is not an outer edge, reports an empty colour,
			// width -1 and no style.
			color = Color.Empty;
			width = -1;
			style = ComplexBorderSideStyle.None;
			switch (index)
			{
				case GrapeCity.Spreadsheet.BordersIndex.EdgeLeft:
					if (this.hasLeft)
					{
						break;
					}
					return;

				case GrapeCity.Spreadsheet.BordersIndex.EdgeTop:
					if (this.hasTop)
					{
						break;
					}
					return;

				case GrapeCity.Spreadsheet.BordersIndex.EdgeRight:
					if (this.hasRight)
					{
						break;
					}
					return;

				case GrapeCity.Spreadsheet.BordersIndex.EdgeBottom:
					if (this.hasBottom)
					{
						break;
					}
					return;

				default:
					return;
			}
			// Only the highlight colour is reported for every side, whatever the bevel type.
			color = this.highlightColor;
			width = this.borderThickness;
		}
	}
}
