namespace FarPoint.Win
{
	using global::System;
	using global::System.ComponentModel;
	using global::System.ComponentModel.Design.Serialization;
	using global::System.Diagnostics;
	using global::System.Drawing;
	using global::System.Drawing.Drawing2D;
	using global::System.Globalization;
	using global::System.Reflection;
	using global::System.Xml;

  /// <summary>
  /// Provides a line border for a border element.
  /// </summary>
  /// <remarks>
  /// <para>An <i>element</i> is a graphical item in a window, implemented by FarPoint.Win, which can have a border. A border is an area of an element between its outside edge and its inside edge.</para>
  /// <para>Interface <see cref="IBorder"/> provides properties and methods that control border behavior.</para>
  /// <para>Class <see cref="LineBorder"/> implements <see cref="IBorder"/>.</para>
  /// <para>Class <see cref="LineBorder"/> implements <see cref="Clone"/> provided by <see cref="System.ICloneable"/> to make a deep copy of a border.</para>
  /// </remarks>
  [System.ComponentModel.TypeConverter(typeof(BorderConverter))]
  [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [Serializable]
  public class LineBorder : IBorder, IBorder2, ISerializeSupport, ICloneable, IComparable, IBorderGrayscaleSupport, IBorder3, IEnhancedBorder
  {
    /// <summary>
    /// This is toggled only through IBorderGrayscaleSupport.GrayscaleSetting and is read at paint
    /// time.
    /// </summary>
    internal bool grayscale = false;
    private Color m_color;
    private int m_thickness;

    private bool m_left;
    private bool m_top;
    private bool m_right;
    private bool m_bottom;
    private Inset m_inset;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="color">Border color.</param>
    public LineBorder(Color color) : this(color, 1)
    {
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    public LineBorder(Color color, int thickness)
    {
      // Zero is allowed and yields an inset of zero on every side.
      if (thickness < 0)
        throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidThickness"));
      m_color = color;
      m_thickness = thickness;
      m_left = true;
      m_top = true;
      m_right = true;
      m_bottom = true;
      // All four sides are on, so the inset equals the thickness on every side.
      m_inset = new Inset(thickness);
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="color">Border color.</param>
    /// <param name="thickness">Border's thickness.</param>
    /// <param name="left">true to display a bevel along the "left" border edge. Otherwise, false.</param>
    /// <param name="top">true to display a bevel along the "top" border edge. Otherwise, false.</param>
    /// <param name="right">true to display a bevel along the "right" border edge. Otherwise, false.</param>
    /// <param name="bottom">true to display a bevel along the "bottom" border edge. Otherwise, false.</param>
    public LineBorder(Color color, int thickness, bool left, bool top, bool right, bool bottom)
    {
      if (thickness < 0)
        throw new ArgumentException(FpWinResource.ResourceManager.GetString("FpWin.InvalidThickness"));
      m_color = color;
      m_thickness = thickness;
      m_left = left;
      m_top = top;
      m_right = right;
      m_bottom = bottom;
      // A hidden side reserves no space, so the inset matches only the sides that are drawn.
      m_inset = new Inset(left ? thickness : 0, top ? thickness : 0,
        right ? thickness : 0, bottom ? thickness : 0);
    }

    /// <summary>
    /// Prevents the creation of a line border object without parameters.
    /// </summary>
    internal LineBorder()
    {
      // A parameterless border uses the declared defaults of WindowFrame and thickness 1, so
      // designer default detection stays consistent.
      m_color = SystemColors.WindowFrame;
      m_thickness = 1;
      m_left = m_top = m_right = m_bottom = true;
      m_inset = new Inset(1);
    }

    /// <summary>
    /// Gets the border color.
    /// </summary>
    [DefaultValue(typeof(Color), "WindowFrame")]
    [PropertyKey("LineBorder.Color")]
    public Color Color => m_color;

		/// <summary>
    /// Gets the border thickness.
    /// </summary>
    [Browsable(false)]
    public Inset Inset => m_inset;

		/// <summary>
    /// Gets the border's thickness.
    /// </summary>
    [DefaultValue(1)]
    [PropertyKey("LineBorder.Thickness")]
    public int Thickness => m_thickness;

		/// <summary>
    /// Gets whether the "left" bevel edge is used.
    /// </summary>
    [DefaultValue(true)]
    [PropertyKey("LineBorder.Left")]
    public bool Left => m_left;

		/// <summary>
    /// Gets whether the "top" bevel edge is used.
    /// </summary>
    [DefaultValue(true)]
    [PropertyKey("LineBorder.Top")]
    public bool Top => m_top;

		/// <summary>
    /// Gets whether the "right" bevel edge is used.
    /// </summary>
    [DefaultValue(true)]
    [PropertyKey("LineBorder.Right")]
    public bool Right => m_right;

		/// <summary>
    /// Gets whether the "bottom" bevel edge is used.
    /// </summary>
    [DefaultValue(true)]
    [PropertyKey("LineBorder.Bottom")]
    public bool Bottom => m_bottom;

		/// <summary>
    /// Not used by users.
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Height of the outside border edge.</param>
    public virtual void Paint(Graphics g, int x, int y, int width, int height) => Paint(g, x, y, width, height, false);

		/// <summary>
		/// Returns 48/DpiX, for example 0.5 at 96 DPI and 0.25 at 192 DPI. It is subtracted from
		/// line end points to shorten them.
		/// </summary>
		internal static float GetLineScale(Graphics g) => (48 / g.DpiX);

		/// <summary>
    /// Not used by users.
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Length of the outside border edge.</param>
    /// <param name="rightToLeft">true if the style for the "right" and "left" bevels are switched. Otherwise, false.</param>
    public virtual void Paint(Graphics g, int x, int y, int width, int height, bool rightToLeft) => Paint(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft, GetLineScale(g));

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public void Paint(Graphics g, float x, float y, float width, float height, bool rightToLeft) => Paint(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft, GetLineScale(g));

		/// <summary>
		/// When dpiAdjustment is left at 0, as the IBorderGraphics overload passes it, the lines
		/// run the full width and height.
		/// </summary>
		private void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft, float dpiAdjustment = 0.0f) => PaintCore(g, x, y, width, height, rightToLeft, LineCap.Flat, LineCap.Flat, dpiAdjustment);

		private void PaintCore(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft, LineCap startCap, LineCap endCap, float dpiAdjustment = 0.0f)
    {
			// don't paint if width and/or height is 0.
			if (width <= 0 || height <= 0)
				return;
		
			// Only the painted colour is converted; the stored colour remains unchanged.
			Color color = grayscale ? ElementWindowless.ToGrayscale(m_color) : m_color;
      float w = (float)Convert.ToSingle(m_thickness);
			// A GDI+ pen is centred on its line, so each edge is shifted by half the width to keep
			// the stroke inside the bounds. For example, at thickness 4 the left line sits at x+2
			// and covers x through x+4.
			var halfWidth = w / 2.0f;
			// One pen is shared by all four edges and is disposed at the end.
			var pen = new Pen(color, w);
      // left line
      if (rightToLeft ? m_right : m_left)
      {
        x += halfWidth;
        g.DrawLine(pen, x, y, x, (y + height) - dpiAdjustment);
        // x is restored after each edge so that later edges start from the original origin.
        x -= halfWidth;
      }
      // top line
      if (m_top)
      {
        y += halfWidth;
        g.DrawLine(pen, x, y, (x + width) - dpiAdjustment, y);
        y -= halfWidth;
      }
      // right line
      if (rightToLeft ? m_left : m_right)
      {
        x += halfWidth;
        // The right line is centred at x + width - thickness/2, so the stroke ends flush at x +
        // width.
        g.DrawLine(pen, (x + width) - pen.Width, y, (x + width) - pen.Width, (y + height) - dpiAdjustment);
        x -= halfWidth;
      }
      // bottom line
      if (m_bottom)
      {
        y += halfWidth;
        // The bottom line is centred at y + height - thickness/2, so the stroke ends flush at y +
        // height.
        g.DrawLine(pen, x, (y + height) - pen.Width, (x + width) - dpiAdjustment, (y + height) - pen.Width);
        y -= halfWidth;
      }

			if(pen != null)
				pen.Dispose();
    }

		/// <summary>
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Length of the outside border edge.</param>
    /// <param name="rightToLeft">true if the style for the "right" and "left" bevels are switched. Otherwise, false.</param>
    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public void Print(Graphics g, float x, float y, float width, float height, bool rightToLeft) => PaintCore(new GraphicsBorderWrapper(g), x, y, width, height, rightToLeft, LineCap.Flat, LineCap.Flat, LineBorder.GetLineScale(g));

		/// <summary>
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Length of the outside border edge.</param>
    /// <param name="rightToLeft">true if the style for the "right" and "left" bevels are switched. Otherwise, false.</param>
    [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
    public void Print(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft) => PaintCore(g, x, y, width, height, rightToLeft, LineCap.Flat, LineCap.Flat);

		/// <summary>
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Length of the outside border edge.</param>
    /// <param name="rightToLeft">true if the style for the "right" and "left" bevels are switched. Otherwise, false.</param>
    public virtual void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft) => Paint(g, x, y, width, height, rightToLeft, 0.0f);
    /// <summary>
    /// Serialize
    /// </summary>
    /// <param name="w">The writer</param>
    /// <returns>is serialized</returns>
    public virtual bool Serialize(XmlTextWriter w)
		{
			// Unlike EmptyBorder, the inset and sides here use the current culture's ToString;
			// only Thickness uses the invariant culture.
			var writer = w;
			writer.WriteStartElement("Inset");
			writer.WriteElementString("Bottom", m_inset.Bottom.ToString());
			writer.WriteElementString("Left", m_inset.Left.ToString());
			writer.WriteElementString("Right", m_inset.Right.ToString());
			writer.WriteElementString("Top", m_inset.Top.ToString());
			writer.WriteEndElement();
			// The elements are written in the order Inset, Color, Sides, Thickness. Deserialize
			// returns when Thickness closes, so Thickness must remain last.
			Serializer.SerializeColor(m_color, "Color", writer);
			writer.WriteStartElement("Sides");
			// Bool.ToString writes "True" and "False". Deserialize lowercases these values before
			// XmlConvert.ToBoolean, which accepts only lowercase.
			writer.WriteElementString("Bottom", m_bottom.ToString());
			writer.WriteElementString("Left", m_left.ToString());
			writer.WriteElementString("Right", m_right.ToString());
			writer.WriteElementString("Top", m_top.ToString());
			writer.WriteEndElement();
			writer.WriteElementString("Thickness", m_thickness.ToString(CultureInfo.InvariantCulture));
			return true;
		}

    /// <summary>
    /// Deserialize
    /// </summary>
    /// <param name="r">the XmlNodeReader</param>
    /// <returns>is serialized</returns>
    public virtual bool Deserialize(XmlNodeReader r)
		{
			var reader = r;
			var inset = false;
			var bottom = false;
			var left = false;
			var right = false;
			var top = false;
			var sides = false;
			var color = false;
			var thickness = false;
			// Unwritten inset sides keep their current values until the Top text rebuilds the
			// Inset.
			var bottom1 = m_inset.Bottom;
			var left1 = m_inset.Left;
			var right1 = m_inset.Right;
			if (reader.IsEmptyElement)
				return true;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("Inset"))
							inset = true;
						else if (reader.Name.Equals("Color"))
							color = true;
						else if (reader.Name.Equals("Sides"))
							sides = true;
						else if (inset ||sides)
						{
							if (reader.Name.Equals("Bottom"))
								bottom = true;
							else if (reader.Name.Equals("Left"))
								left = true;
							else if (reader.Name.Equals("Right"))
								right = true;
							else if (reader.Name.Equals("Top"))
								top = true;
						}
						else if (reader.Name.Equals("Thickness"))
						{
							thickness = true;
						}
						continue;
					case XmlNodeType.Text:
						if (inset)
						{
							if (bottom)
							{
								bottom1 = XmlConvert.ToInt32(reader.Value);
							}
							else if (left)
							{
								left1 = XmlConvert.ToInt32(reader.Value);
							}
							else if (right)
							{
								right1 = XmlConvert.ToInt32(reader.Value);
							}
							else if (top)
							{
								// The Inset constructor takes left, top, right, bottom, while the
								// XML order is Bottom, Left, Right, Top.
								m_inset = new Inset(left1, XmlConvert.ToInt32(reader.Value), right1, bottom1);
							}
						}	
						else if (sides)
						{
							if (bottom)
								m_bottom = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							else if (left)
								m_left = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							else if (right)
								m_right = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							else if (top)
							{
								m_top = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
							}
						}
						else if (color)
						{
							m_color = Serializer.DeserializeColorValue(reader.Value);
						}
						else if (thickness)
						{
							// Thickness is read back without the non-negative check the
							// constructors apply, and the inset is not recalculated from it.
							m_thickness = XmlConvert.ToInt32(reader.Value);
						}
						continue;
					case XmlNodeType.EndElement:
						if (inset && reader.Name.Equals("Inset"))
						{
							inset = false;
						}
						else if (color && reader.Name.Equals("Color"))
						{
							color = false;
						}
						else if (sides && reader.Name.Equals("Sides"))
						{
							sides = false;
						}
						else if (inset || sides)
						{
							if (bottom && reader.Name.Equals("Bottom"))
								bottom = false;
							else if (left && reader.Name.Equals("Left"))
								left = false;
							else if (right && reader.Name.Equals("Right"))
								right = false;
							else if (top && reader.Name.Equals("Top"))
								top = false;
						}
						else if (thickness && reader.Name.Equals("Thickness"))
						{
							return true;
						}
						continue;
					default:
						continue;
				}
			}
			return true;
		}
		/// <summary>
		/// create a clone of the object
		/// </summary>
		/// <returns>a new object that is a copy of this instance</returns>
		public virtual object Clone()
		{
			// Same caller check as EmptyBorder: a merged property grid copy shares this instance,
			// while any other caller gets a shallow copy. Colour and value fields need no deeper
			// copy.
			var frame = new StackFrame(1);
			var method = frame.GetMethod() as MethodInfo;
			int i = 1;
			while (method != null && method.Name.Equals("Clone"))
			{
				frame = new StackFrame(++i);
				method = frame.GetMethod() as MethodInfo;
			}
			if (method != null && method.Name.Equals("CopyValue") && method.DeclaringType.Name.Equals("MergePropertyDescriptor"))
				return this;
			return MemberwiseClone();
		}
		/// <summary>
		/// Compares and orders the 
		/// This method implements the <see cref='System.IComparable'/> 
		/// interface, and provides an ordering sequency so objects can 
		/// be sorted into a well defined order.
		/// </summary>
		/// <param name="obj">Object to compare.</param>
		/// <returns>The sort return value, which is one of the following:<br></br>
		/// Less than zero: This instance is less than passed-in object.<br></br>
		/// Zero: This instance is equal to passed-in object.<br></br>
		/// Greater than zero: This instance is greater than passed-in object.</returns>
		public int CompareTo(object obj)
		{
			int result = 0;

			// CompareBase returns true, with result set, when obj is null, this same border or
			// another border type. Otherwise obj is a LineBorder.
			if (BorderComparer.CompareBase(this, obj, out result))
				return result;
			var lineBorder = obj as LineBorder;

			// The order is sides first, then thickness, then colour; grayscale and inset are not
			// compared.
			if ((result = Bottom.CompareTo(lineBorder.Bottom)) != 0)
				return result;
			if ((result = Left.CompareTo(lineBorder.Left)) != 0)
				return result;
			if ((result = Right.CompareTo(lineBorder.Right)) != 0)
				return result;
			if ((result = Top.CompareTo(lineBorder.Top)) != 0)
				return result;
			if ((result = Thickness.CompareTo(lineBorder.Thickness)) != 0)
				return result;
			return BorderComparer.CompareColor(Color, lineBorder.Color);
		}
		/// <summary>
    /// Compares the specified object to this border to
    /// determine whether they are equal.
    /// </summary>
    /// <param name="o">Object to test.</param>
    /// <returns>true if this border is equivalent
    /// to <paramref name="o"/>; otherwise, the value false.</returns>
    ///
    public override bool Equals(object o) => (this.CompareTo(o) == 0);

		//NOTE: Practically internal, so the modifier is not public to make it more hidden.
		object IBorderGrayscaleSupport.GrayscaleSetting(object value)
		{
			// Returns the previous setting so the caller can restore it after painting.
			bool oldValue = grayscale;
			grayscale = (bool)value;
			return oldValue;
		}

    void IEnhancedBorder.GetBorderLine(GrapeCity.Spreadsheet.BordersIndex index, out Color color, out int width, out ComplexBorderSideStyle style)
    {
      // These sentinels, Empty colour, width -1 and style -1, mean the side is not drawn or the
      // index is not an edge.
      color = Color.Empty;
      width = -1;
      style = (ComplexBorderSideStyle)(-1);
      switch (index)
      {
        case GrapeCity.Spreadsheet.BordersIndex.EdgeLeft:
          if (!this.m_left)
            return;
          break;
        case GrapeCity.Spreadsheet.BordersIndex.EdgeRight:
          if (!this.m_right)
            return;
          break;
        case GrapeCity.Spreadsheet.BordersIndex.EdgeTop:
          if (!this.m_top)
            return;
          break;
        case GrapeCity.Spreadsheet.BordersIndex.EdgeBottom:
          if (!this.m_bottom)
            return;
          break;
        // Diagonal and inside indexes have no line in this border.
        default:
          return;
      }
      color = this.m_color;
      width = this.m_thickness;
      // A drawn side reports the border's own colour and thickness, with style None.
      style = ComplexBorderSideStyle.None;
    }
  }
}
