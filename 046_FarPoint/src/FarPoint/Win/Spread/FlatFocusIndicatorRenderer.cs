/*
 * Draws a spreadsheet focus frame as filled rectangles along whichever of the four edges the
 * caller asks for, scaling the bar width by the graphics DPI and optionally adding white inner
 * contrast lines and a square drag handle at the lower-right corner. Thickness, colour, background
 * colour and the drag flag are held in fields that the constructors, the property setters, binary
 * serialization and the XML Serialize/Deserialize pair all read and write, and each writer emits
 * only values that differ from the defaults. The public Paint forwards to an internal overload
 * that also takes a CellRange, and that overload ends by calling the virtual FillInterior hook
 * with the unadjusted rectangle so a subclass can paint inside the frame.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;

using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.CellType;

using System.Xml;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Renders a flat focus indicator.
	/// </summary>
	[Serializable]
	[System.ComponentModel.Design.Serialization.DesignerSerializerAttribute("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[System.ComponentModel.TypeConverterAttribute(typeof(FocusIndicatorRendererConverter))]
	public class FlatFocusIndicatorRenderer : IFocusIndicatorRenderer2, IFocusIndicatorRenderer, ISerializable, ISerializeSupport
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the FlatFocusIndicatorRenderer class.
		/// </summary>
		public FlatFocusIndicatorRenderer() : this(DefaultThickness, System.Drawing.Color.Empty, System.Drawing.Color.Empty)
		{
		}

		/// <summary>
		/// Passes the default thickness and empty colours, which the main constructor turns into
		/// DefaultColor and DefaultBackColor, so the caller chooses only the drag flag.
		/// </summary>
		internal FlatFocusIndicatorRenderer(bool showDrag) : this(DefaultThickness, System.Drawing.Color.Empty, System.Drawing.Color.Empty, showDrag)
		{

		}

		/// <summary>
		/// Initializes a new instance of the FlatFocusIndicatorRenderer class.
		/// </summary>
		/// <param name="thickness">The thickness, in pixels, of the focus indicator.</param>
		/// <param name="color">The Color of the focus indicator.</param>
		/// <param name="backColor">The background Color of the focus indicator.</param>
		public FlatFocusIndicatorRenderer(int thickness, System.Drawing.Color color, System.Drawing.Color backColor) : this(thickness, color, backColor, false)
		{
		}

		/// <summary>
		/// Every public constructor ends here. Thickness goes through the property setter, so a
		/// value outside 1 to 16 throws ArgumentOutOfRangeException before any colour is stored;
		/// empty colours fall back to the static defaults.
		/// </summary>
		internal FlatFocusIndicatorRenderer(int thickness, System.Drawing.Color color, System.Drawing.Color backColor, bool showDrag)
		{
			this.Thickness = thickness;
			if (color.IsEmpty)
				this.Color = DefaultColor;
			else
				this.Color = color;
			if (backColor.IsEmpty)
				this.backColor = DefaultBackColor;
			else
				this.backColor = backColor;
			this.showDrag = showDrag;
		}
		#endregion
		#region Fields
		/// <summary>
		/// These initial values equal the defaults, so the deserializing constructor leaves a field
		/// at its default whenever the stream has no entry for it, which is how GetObjectData omits
		/// default values.
		/// </summary>
		private int thickness = DefaultThickness;
		private System.Drawing.Color color = DefaultColor;
		private System.Drawing.Color backColor = DefaultBackColor;
		/// <summary>
		/// Colour used when none or an empty one is given; GetObjectData and Serialize leave Color
		/// out when it matches this.
		/// </summary>
		internal static System.Drawing.Color DefaultColor = System.Drawing.Color.FromArgb(33, 115, 70);
		internal static System.Drawing.Color DefaultBackColor = System.Drawing.Color.White;
		/// <summary>
		/// Paint treats exactly this value specially and derives the bar width from 1.6 times the
		/// DPI factor instead of from the number itself.
		/// </summary>
		internal const int DefaultThickness = 2;
		internal const bool DefaultShowDrag = false;
		/// <summary>
		/// When true, Paint adds one-pixel white lines inside each drawn edge, and also the drag
		/// handle if ShowDrag returns true.
		/// </summary>
		private bool showDrag;
		#endregion
		#region Properties

		#region Thickness
		/// <summary>
		/// Gets or sets the thickness, in pixels, of the focus indicator.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(DefaultThickness)]
		[FpDescriptionAttribute("FlatFocusIndicatorRenderer.Thickness")]
		public int Thickness
		{
			get
			{
				return this.thickness;
			}
			set
			{
				// Only 1 to 16 inclusive is accepted; for example 0 or 17 throws and leaves the
				// previous thickness in place.
				if (1 <= value && value <= 16)
				{
					this.thickness = value;
				}
				else
				{
					throw new ArgumentOutOfRangeException("Thickness", SpreadResources.ResourceStrings2.GetString("ThicknessOutOfRange"));
				}
			}
		}
		#endregion

		#region Color
		/// <summary>
		/// Gets or sets the Color of the focus indicator.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(typeof(System.Drawing.Color), "33, 115, 70")]
		[FpDescriptionAttribute("FlatFocusIndicatorRenderer.Color")]
		public virtual System.Drawing.Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				// Assigning Color.Empty resets the colour to DefaultColor rather than storing an
				// empty colour.
				if (value.IsEmpty)
					this.color = DefaultColor;
				else
					this.color = value;
			}
		}
		#endregion

		#region BackColor
		/// <summary>
		/// Gets or sets the background Color of the focus indicator.
		/// </summary>
		[System.ComponentModel.DefaultValueAttribute(typeof(System.Drawing.Color), "White")]
		[FpDescriptionAttribute("FlatFocusIndicatorRenderer.BackColor")]
		public System.Drawing.Color BackColor
		{
			get
			{
				return this.backColor;
			}
			set
			{
				// Maps Color.Empty to DefaultBackColor; the two deserialization paths assign the
				// backColor field directly and do not pass through this mapping.
				if (value.IsEmpty)
					this.backColor = DefaultBackColor;
				else
					this.backColor = value;
			}
		}
		#endregion

		#endregion

		#region Methods

		#region ISerializable Members

		/// <summary>/// Initializes a new instance of the FlatFocusIndicatorRenderer class.
		/// </summary>
		protected FlatFocusIndicatorRenderer(SerializationInfo info, StreamingContext context)
		{
			// Walks every entry instead of asking for each name, so entries missing from the
			// stream leave the initializer defaults in place and unknown names are ignored.
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			
			while (enumerator.MoveNext())
			{
				SerializationEntry e = enumerator.Current;
				switch (e.Name)
				{
					case "Color":
						// Color goes through the property, which maps an empty value to the
						// default, while BackColor and Thickness are written straight to the
						// fields without the setter checks.
						this.Color = (System.Drawing.Color)e.Value;
						break;
					case "BackColor":
						this.backColor = (System.Drawing.Color)e.Value;
						break;
					case "Thickness":
						this.thickness = (int)e.Value;
						break;
					case "showDrag":
						// Only the presence of the entry matters; its value is not read, matching
						// GetObjectData, which writes it only when the flag is true.
						this.showDrag = true;
						break;
				}
			}
		}

		/// <summary>
		/// Colours are compared by ARGB value, so a colour equal in value to the default is treated
		/// as the default and left out even if it was created differently.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{

			if ( Color.ToArgb() != DefaultColor.ToArgb() )
			{
				info.AddValue("Color", Color);
			}

			if ( backColor.ToArgb() != DefaultBackColor.ToArgb() )
			{
				info.AddValue("BackColor", backColor );
			}

			if (this.thickness != FlatFocusIndicatorRenderer.DefaultThickness)
			{
				info.AddValue("Thickness", thickness  );
			}
			if (showDrag)
			{
				info.AddValue("showDrag", 1);
			}
		}

		#endregion

		#region IFocusIndicatorRenderer Members

		/// <summary>
		/// Renders a focus indicator.
		/// </summary>
		/// <param name="g">The Graphics object to paint with.</param>
		/// <param name="x">The x-position of the focus.</param>
		/// <param name="y">The y-position of the focus.</param>
		/// <param name="width">The width of the focus.</param>
		/// <param name="height">The height of the focus.</param>
		/// <param name="left">True to draw the left border; otherwise false.</param>
		/// <param name="top">True to draw the top border; otherwise false.</param>
		/// <param name="right">True to draw the right border; otherwise false.</param>
		/// <param name="bottom">True to draw the bottom border; otherwise false.</param>
		public virtual void Paint(System.Drawing.Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
		{
			Paint(g, x, y, width, height, left, top, right, bottom, null);
		}

        internal virtual void Paint(System.Drawing.Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom, CellRange range)
        {
            // Guards against a non-positive thickness, which the property setter rejects but both
            // deserialization paths can store directly.
            if (thickness <= 0)
            {

                return;
            }

            // The caller's rectangle is kept as given for FillInterior, and the original width and
            // height decide below whether the right and bottom white lines and the handle's white
            // margin are drawn.
            Rectangle r = new Rectangle(x, y, width, height);

            int origw = width;
            int origh = height;

            // The frame grows one pixel up and left before the bar offset is applied; for example
            // x=10, y=20, width=50, height=30 becomes 9, 19, 51, 31.
            x--;
            y--;
            width++;
            height++;


			// dpix / 96 is integer division, so the factor is 1 from 96 up to 191 DPI and 2 at
			// 192; the default thickness gives round(1.6 × factor), which is 2 at 96 DPI and 3 at
			// 192, while any other thickness is simply multiplied by the factor.
			int dpix = (int)g.DpiX;

			int computedthickness;
			if(thickness != DefaultThickness)
				computedthickness = (int)Math.Round(((double)thickness * (dpix / 96)), MidpointRounding.AwayFromZero);
			else
				computedthickness = (int)Math.Round((1.6f * (dpix / 96)), MidpointRounding.AwayFromZero);

            
            // t is the bar width, capped by the grown frame size; focusthickness is further capped
            // at the scaled 1.6 value and tt is half of it rounded up. In the example at 96 DPI
            // t=2, focusthickness=2, tt=1, and the frame becomes x=8, y=18, width=53, height=33.
            int t = Math.Min(computedthickness, Math.Min(width, height));
            int focusthickness = Math.Min(t, (int)Math.Round((1.6f * (dpix / 96)), MidpointRounding.AwayFromZero));
            int tt = (int)Math.Round(focusthickness / 2f, MidpointRounding.AwayFromZero);

            x -= tt;
            y -= tt;
            width += 2 * tt;
            height += 2 * tt;

            System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(Color);
            System.Drawing.Brush whiteBrush = System.Drawing.Brushes.White;
            // At 96 DPI with the default thickness tt is 1, so a grown size of 3 comes from an
            // original size of 0; with all four edges requested, a one-pixel line, or a single dot
            // when both sizes are 3, is drawn in the middle.
            if ((width == 3 || height == 3) && left && right && top && bottom)
            {
                if (width == 3 && height > 3)
                {
                    g.FillRectangle(brush, new Rectangle(x + 1, y + 2, 1, height - 4));
                }
                else if (height == 3 && width > 3)
                {
                    g.FillRectangle(brush, new Rectangle(x + 2, y + 1, width - 4, 1));
                }
                else if (width == 3 && height == 3)
                {
                    g.FillRectangle(brush, new Rectangle(x + 1, y + 1, 1, 1));
                }
            }
            else if (height == 3 && (!left || !right) && bottom && top && width > 3)
            {
                g.FillRectangle(brush, new Rectangle(x + t / 2, y + 1, width - t, 1));
            }

            // Each vertical bar is shortened where a top or bottom bar is present so the corners
            // are not filled twice; with both present it spans y+t to y+height-t+1.
            if (left)
            {
                int yy;
                int hh;

                if (!top && !bottom)
                {
                    yy = y + 2;
                    hh = height - 1;

                }
                else if (!top)
                {
                    yy = y + 2;
                    hh = height - t - 1;
                }
                else if (!bottom)
                {
                    yy = y + t;
                    hh = height - t - 1;
                    
                }
                else
                {
                    yy = y + t;
                    hh = height - 2 * t + 1;
                }                
                
                g.FillRectangle(brush, new System.Drawing.Rectangle(x, yy, t, hh));
				// One pixel wide, directly inside the bar, giving the coloured frame a white inner
				// edge.
				if (showDrag)
				{
					g.FillRectangle(whiteBrush, new Rectangle(x + t, yy, 1, hh));
				}
            }
            if (top)
            {
                // With both side bars the top bar spans the full width; on a side whose bar is
                // absent it is inset by about t pixels instead.
                if (!left && !right)
                {
	                g.FillRectangle(brush,
	                                new System.Drawing.Rectangle(x + t, y, width - t*2 + 1, t));
                }
                else if (!left)
                {
                    g.FillRectangle(brush,
                                    new System.Drawing.Rectangle(x + t - 1, y, width - t + 1, t));
                }
                else if (!right)
                {
                    g.FillRectangle(brush,
                                    new System.Drawing.Rectangle(x, y, width - t + 1, t));
                }
                else
                {
                    g.FillRectangle(brush,
                                    new System.Drawing.Rectangle(x, y, width, t));
                }



				if (showDrag)
				{
					// Runs just under the top bar, between the inner edges of the two side bars.
					g.FillRectangle(whiteBrush, new Rectangle(x + t, y + t, width - t * 2, 1));
				}
            }
            if (right)
            {
                int yy;
                int hh;


                if (!top && !bottom)
                {
                    yy = y + 2;
                    hh = height - 1;

                }
                else if (!top)
                {
                    yy = y + 2;
                    hh = height - t - 1;
                }
                else if (!bottom)
                {
                    yy = y + t;
                    hh = height - t - 1;

                }
                else
                {
                    yy = y + t;
                    hh = height - 2 * t + 1;
                }                
                
                // Mirrors the left bar at the right edge, with the same shortening rules for the
                // top and bottom bars.
                g.FillRectangle(brush, new System.Drawing.Rectangle(x + width - t, yy, t, hh));
                // Skipped when the original width is 0 or 1.
                if (showDrag && origw > 1)
				{
					g.FillRectangle(whiteBrush, new Rectangle(x + width - t - 1, yy, 1, hh));
                }
            }
            if (bottom)
            {
                // Follows the top bar's inset rules, except that with the left bar absent it
                // starts at x+t rather than x+t-1.
                if (!left && !right)
                {
                    g.FillRectangle(brush,
                                    new System.Drawing.Rectangle(x + t,
                                                                 y + height - t, width - 2 * t + 1,
                                                                 t));
                } else if (!left)
                {
                    g.FillRectangle(brush,
                                    new System.Drawing.Rectangle(x + t, y + height - t, width - t, t));
                } else if (!right)
                {
                    g.FillRectangle(brush,
                                    new System.Drawing.Rectangle(x, y + height - t, width - t + 1, t));
                }
                else
                {
                    g.FillRectangle(brush,
                                    new System.Drawing.Rectangle(x, y + height - t, width, t));
                }

                if (showDrag && origh > 1)
				{
					g.FillRectangle(whiteBrush, new Rectangle(x + t, y + height - t - 1, width - t * 2, 1));
                }
            }
            
			// The handle depends on the virtual ShowDrag and a non-empty original size; ss is half
			// the size SpreadView reports for the drag indicator.
			if (ShowDrag && origw > 0 && origh > 0 )
			{
				int ss = (SpreadView.GetDragIndicatorSize() / 2);

				bool computeX = true;
				bool computeY = true;

				// When range.Row is -1 the handle no longer needs the bottom bar and sits at y+t
				// instead of against the bottom edge; when range.Column is -1 the same holds for
				// the right bar and x+t.
				if (range != null)
				{
					if (range.Row == -1)
					{
						computeY = false;
					}
					else if (range.Column == -1)
					{
						computeX = false;
					}
				}

				if ((computeX && right) || !computeX)
				{
					if ((computeY && bottom) || !computeY)
					{
						int xx = computeX ? x + width - t - ss : x + t;
						int yy = computeY ? y + height - t - ss : y + t;

						// A white square one pixel larger, shifted up and left on each computed
						// axis, is painted first so the coloured square gets a white margin there;
						// for example ss=3 and t=2 give an 8-pixel white and a 7-pixel coloured
						// square.
						if (origw > 1 && origh > 1)
						{
							g.FillRectangle(whiteBrush, new Rectangle(computeX ? xx - 1 : xx, computeY ? yy - 1 : yy, (2 * ss + t), (2 * ss + t)));
						}

						g.FillRectangle(brush, new Rectangle(xx, yy, (2 * ss + t) - 1, (2 * ss + t) - 1));
					}
				}
			}

            // FillInterior receives the caller's unadjusted rectangle and runs last, so anything a
            // subclass paints there lies over the bars where they overlap.
            FillInterior(g, r, left, top, right, bottom);
            brush.Dispose();
        }

        /// <summary>
        /// Does nothing here; HighlightFocusIndicatorRenderer overrides it to tint the area inside
        /// the frame.
        /// </summary>
        internal virtual void FillInterior(Graphics g, Rectangle r, bool left, bool top, bool right, bool bottom)
        {

        }
		#endregion
		#region ISerializeSupport Members

		/// <summary>
		/// Writes one element per non-default value as invariant-culture text, colours as ARGB
		/// integers; unlike GetObjectData, colours are compared with the Color struct's own
		/// equality rather than by ARGB.
		/// </summary>
		public bool Serialize(System.Xml.XmlTextWriter w)
		{
			if (thickness != DefaultThickness)
			{
				w.WriteElementString("Thickness", thickness.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if (Color != DefaultColor)
			{
				w.WriteElementString("Color", Color.ToArgb().ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if (backColor != DefaultBackColor)
			{
				w.WriteElementString("BackColor", backColor.ToArgb().ToString(System.Globalization.CultureInfo.InvariantCulture));
			}

			if (showDrag)
			{
				w.WriteElementString("showDrag", "1");
			}

			return true;
		}

		/// <summary>
		/// Works as a small state machine: an opening element sets its flag, the next text node is
		/// parsed into that value, and the matching closing element clears the flag. It reads until
		/// Read returns false and returns true in every case.
		/// </summary>
		public bool Deserialize(System.Xml.XmlNodeReader r)
		{
			bool hasMoreNodes = true;
			bool isThickness = false;
			bool isColor = false;
			bool isBackColor = false;
			bool isShowDrag = false;

			while (hasMoreNodes)
			{
				if (hasMoreNodes = r.Read())
				{
					switch (r.NodeType)
					{
						case XmlNodeType.Element: // The node is an element.
							if (r.Name.Equals("Thickness"))
							{
								isThickness = true;
							}
							else if (r.Name.Equals("Color"))
							{
								isColor = true;
							}
							else if (r.Name.Equals("BackColor"))
							{
								isBackColor = true;
							}
							else if (r.Name.Equals("showDrag"))
							{
								isShowDrag = true;
							}
							break;
						case XmlNodeType.Text:
							if (isThickness)
							{
								// Thickness and BackColor go straight to the fields, bypassing the
								// 1 to 16 range check and the empty-colour fallback, while Color
								// uses its property.
								thickness = XmlConvert.ToInt32(r.Value);
							}
							else if (isColor)
							{
								Color = System.Drawing.Color.FromArgb(XmlConvert.ToInt32(r.Value));
							}
							else if (isBackColor)
							{
								backColor = System.Drawing.Color.FromArgb(XmlConvert.ToInt32(r.Value));
							}
							else if (isShowDrag)
							{
								// Any text sets the flag, matching Serialize, which writes only 1.
								showDrag = true;
							}
							break;
						case XmlNodeType.EndElement:
							if (isThickness && r.Name.Equals("Thickness"))
							{
								isThickness = false;
							}
							else if (isColor && r.Name.Equals("Color"))
							{
								isColor = false;
							}
							else if (isBackColor && r.Name.Equals("BackColor"))
							{
								isBackColor = false;
							}
							else if (isShowDrag)
							{
								if (r.Name.Equals("showDrag"))
								{
									isShowDrag = false;
								}
							}
							break;
					}
				}
				else
				{
					break;
				}
			}



			return true;
		}
		#endregion

        /// <summary>
        /// Returns a <see cref="System.String">System.String</see> that represents the current <see cref="FlatFocusIndicatorRenderer">FlatFocusIndicatorRenderer</see>.
        /// </summary>
        /// <returns>A <see cref="System.String">String</see> that represents the current <see cref="FlatFocusIndicatorRenderer">FlatFocusIndicatorRenderer</see>.</returns>
        public override string ToString()
        {
			return "FlatFocusIndicatorRenderer";
		}

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current Object.</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Determines whether this instance and a specified object
		/// are equal.
		/// </summary>
		/// <param name="obj">
		/// The System.String object to compare to the current object.
		/// </param>
		/// <returns>True if obj is equal to the current object; otherwise false.</returns>
		public override bool Equals(object obj)
		{
			// Compares colours by ARGB value and thickness; showDrag is not compared, and Color is
			// read through the property on both sides, so a subclass override is used.
			if (obj is FlatFocusIndicatorRenderer)
			{
				FlatFocusIndicatorRenderer ffir = obj as FlatFocusIndicatorRenderer;
				return ffir.Color.ToArgb() == Color.ToArgb()
					&& ffir.thickness == thickness
					&& ffir.backColor.ToArgb() == backColor.ToArgb();
			}
			return false;
		}
		#endregion

        #region PaintTouchGripper
        /// <summary>
        /// Paints a touch gripper.
        /// </summary>
        /// <param name="g">Graphics to paint on</param>
        /// <param name="rect">Rectangle that is to be painted</param>
        /// <param name="thickness">Thickness for the drawing. Sent value is between 1 to 16. The renderer's thickness is taken if other value is sent</param>
        /// <param name="backColor">Back-ground color of the ellipse.</param>
        /// <param name="foreColor">Fore-ground color of the ellipse.</param>
        public void PaintTouchGripper(System.Drawing.Graphics g, System.Drawing.Rectangle rect, int thickness, System.Drawing.Color backColor, System.Drawing.Color foreColor)
        {
            // Out-of-range thickness and empty colours fall back to this renderer's own values, so
            // a caller can pass 0 and Color.Empty to use them.
            if (thickness <= 0 || thickness > 16)
                thickness = this.thickness;
            if (backColor.IsEmpty)
                backColor = this.backColor;
            if (foreColor.IsEmpty)
                foreColor = this.Color;

            // The first inset keeps the pen stroke, which is centred on the ellipse outline,
            // inside rect; the second shrinks it again for the fill. For thickness 2 a 20 by 20
            // rect is outlined at 18 by 18 and filled at 16 by 16.
            rect.Inflate(-thickness / 2, -thickness / 2);
            using (System.Drawing.Pen p = new System.Drawing.Pen(foreColor, thickness))
            {
                g.DrawEllipse(p, rect);
            }
            rect.Inflate(-thickness / 2, -thickness / 2);
            using (System.Drawing.Brush b = new System.Drawing.SolidBrush(backColor))
            {
                g.FillEllipse(b, rect);
            }
        }
        #endregion
        /// <summary>
        /// Controls only the drag handle in Paint; the white inner lines read the showDrag field
        /// directly, so an override returning false keeps those lines.
        /// </summary>
        internal virtual bool ShowDrag
        {
            get
            {
                return showDrag;
            }
        }
    }
}
