namespace FarPoint.Win
{
  using global::System;
  using global::System.ComponentModel;
  using global::System.ComponentModel.Design.Serialization;
  using global::System.Diagnostics;
  using global::System.Drawing;
  using global::System.Globalization;
  using global::System.Reflection;
  using global::System.Xml;

  /// <summary>
  /// Provides a no-space border for a border element.
  /// </summary>
  /// <remarks>
  /// <para>An <i>element</i> is a graphical item in a window, implemented by FarPoint.Win, which can have a border. A border is an area of an element between its outside edge and its inside edge.</para>
  /// <para>Interface <see cref="IBorder"/> provides properties and methods that control border behavior.</para>
  /// <para>Class <see cref="EmptyBorder"/> implements <see cref="IBorder"/>.</para>
  /// <para>Class <see cref="EmptyBorder"/> implements <see cref="Clone"/> provided by <see cref="System.ICloneable"/> to make a deep copy of a border.</para>
  /// </remarks>
  [System.ComponentModel.TypeConverter(typeof(BorderConverter))]
  [DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
  [Serializable]
  public class EmptyBorder : IBorder, IBorder2, ISerializeSupport, ICloneable, IComparable, IBorder3
  {
    /// <summary>
    /// Always zero on every side, since this border takes no space; only Deserialize replaces it.
    /// </summary>
    private Inset m_inset;

		/// <summary>
    /// Default constructor.
    /// </summary>
    public EmptyBorder() => m_inset = new Inset(0, 0, 0, 0);

    /// <summary>
    /// Gets the border thickness.
    /// </summary>
    [Browsable(false)]
    public Inset Inset => m_inset;

		/// <summary>
    /// Not used by users.
    /// Paints the border on the specified graphics object.
    /// </summary>
    /// <param name="g">Graphics object on which to paint the border.</param>
    /// <param name="x">The x-coordinate of the outside border edge.</param>
    /// <param name="y">The y-coordinate of the outside border edge.</param>
    /// <param name="width">Width of the outside border edge.</param>
    /// <param name="height">Height of the outside border edge.</param>
    public void Paint(Graphics g, int x, int y, int width, int height) => Paint(g, x, y, width, height, false);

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
    public void Paint(Graphics g, int x, int y, int width, int height, bool rightToLeft)
    {
    }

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
    public void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft)
    {
    }

		/// <summary>
    /// Not used by users.
    /// Writes border settings in XML format.
    /// </summary>
    /// <param name="w">XmlTextWriter object in which to store the XML.</param>
    public virtual bool Serialize(XmlTextWriter w)
		{
			// The inset is written as four child elements in Bottom, Left, Right, Top order, using
			// the invariant culture so the digits read back the same under any locale.
			var writer = w;
			writer.WriteStartElement("Inset");
			writer.WriteElementString("Bottom", m_inset.Bottom.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Left", m_inset.Left.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Right", m_inset.Right.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Top", m_inset.Top.ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
			return true;
		}

		/// <summary>
    /// Not used by users.
    /// Reads border settings in XML format.
    /// </summary>
    /// <param name="r">Object containing border settings in XML format.</param>
    public virtual bool Deserialize(XmlNodeReader r)
		{
			// Each flag marks which element is open, so the text node that follows is routed to
			// the right side.
			var reader = r;
			var inset = false;
			var bottom = false;
			var left = false;
			var right = false;
			var top = false;
			// Bottom, left and right are held in locals because the inset is only rebuilt when the
			// Top text is read; without a Top element the stored inset stays unchanged.
			var bottom1 = m_inset.Bottom;
			var left1 = m_inset.Left;
			var right1 = m_inset.Right;
			// A self-closing border element carries no settings, and reading past it would consume
			// the following sibling nodes.
			if (reader.IsEmptyElement)
				return true;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("Inset"))
							inset = true;
						else if (inset)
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
						// Side element names count only inside Inset, so an unrelated Bottom
						// elsewhere is ignored.
						continue;
					case XmlNodeType.Text:
						// Top is written last, so by the time its text arrives the other three
						// sides have already been read.
						if (bottom)
						{
							bottom1 = XmlConvert.ToInt32(reader.Value);
							continue;
						}
						if (left)
						{
							left1 = XmlConvert.ToInt32(reader.Value);
							continue;
						}
						if (right)
						{
							right1 = XmlConvert.ToInt32(reader.Value);
							continue;
						}
						if (top)
						{
							// Inset takes left, top, right, bottom in that order, which differs
							// from the Bottom, Left, Right, Top order of the XML.
							m_inset = new Inset(left1, XmlConvert.ToInt32(reader.Value), right1, bottom1);
							continue;
						}
						continue;
					case XmlNodeType.EndElement:
						// Leaving Inset stops the read at the end of this border's data and leaves
						// the reader for the caller.
						if (inset && reader.Name.Equals("Inset"))
							return true;
						if (inset)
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
			// This walks up past every nested Clone frame to find the real caller.
			var frame = new StackFrame(1);
			var method = frame.GetMethod() as MethodInfo;
			int i = 1;
			while (method != null && method.Name.Equals("Clone"))
			{
				frame = new StackFrame(++i);
				method = frame.GetMethod() as MethodInfo;
			}
			// A merged property grid copying a value gets this same instance rather than a copy;
			// every other caller gets a shallow copy, which is enough since Inset is the only
			// field.
			if (method != null && method.Name.Equals("CopyValue") && method.DeclaringType.Name.Equals("MergePropertyDescriptor"))
				return this;
			return MemberwiseClone();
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

		/// <summary>
		/// Compare to other
		/// </summary>
		/// <param name="obj">The compared object</param>
		/// <returns>the result of camparison</returns>
		public int CompareTo(object obj)
		{
			// Any two non-null empty borders compare equal, because there is no state to order by.
			int result = 0;
			BorderComparer.CompareBase(this, obj, out result);
			return result;
		}
  }
}
