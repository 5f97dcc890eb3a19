using System;
using System.Drawing;
using System.Xml;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Enhanced indicator that paints an inverted frame around the current cell.
	/// </summary>
	[Serializable]
	[DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0,Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(FocusIndicatorRendererConverter))]
	public class EnhancedFocusIndicatorRenderer : IFocusIndicatorRenderer, ISerializeSupport
	{ 
        /// <summary>
        /// Creates an instance of the EnhancedFocusIndicatorRenderer class.
        /// </summary>
        public EnhancedFocusIndicatorRenderer()
            : this(3)
		{
		}

        /// <summary>
        /// Creates an instance of the EnhancedFocusIndicatorRenderer class and sets the Thickness.
        /// </summary>
        /// <param name="thickness">The desired thickness.</param>
        public EnhancedFocusIndicatorRenderer(int thickness)
        {
            // The constructor stores the value as given and skips the 1 to 16 check of the
            // Thickness setter, so zero or negative values can reach Paint, which then draws
            // nothing.
            this.thickness = thickness;
        }

        /// <summary>
        /// Returns a copy.
        /// </summary>
        /// <returns>A copy of the EnhancedFocusIndicatorRenderer.</returns>
		public virtual object Clone()
		{
			// The cast to object routes the call to the internal copy constructor rather than the
			// int overload.
			return new EnhancedFocusIndicatorRenderer(this);
		}

        /// <summary>
        /// Starts from the default thickness of 3 and copies Thickness only when value is an
        /// EnhancedFocusIndicatorRenderer; null or any other type yields a default instance.
        /// </summary>
        internal EnhancedFocusIndicatorRenderer(object value)
            : this()
		{
            if (null != value && value is EnhancedFocusIndicatorRenderer)
			{
				EnhancedFocusIndicatorRenderer r = (EnhancedFocusIndicatorRenderer)value;
				thickness = r.Thickness;	
			}
		}

        /// <summary>
        /// Returns a string.
        /// </summary>
        /// <returns>"EnhancedFocusIndicatorRenderer"</returns>	
		public override string ToString()
		{
			return "EnhancedFocusIndicatorRenderer";
		}

        /// <summary>
        /// Paints the rectangle.
        /// </summary>
        /// <param name="g">The Graphics object.</param>
        /// <param name="x">The x location.</param>
        /// <param name="y">The y location.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="left">A value indicating whether the left side of the rectangle is part of the selection.</param>
        /// <param name="top">A value indicating whether the top of the rectangle is part of the selection.</param>
        /// <param name="right">A value indicating whether the right side of the rectangle is part of the selection.</param>
        /// <param name="bottom">A value indicating whether the bottom of the rectangle is part of the selection.</param>
		public virtual void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
		{
            // A thickness of zero or less paints nothing and leaves the device context untouched.
            if (thickness <= 0)
                return;

            // Grows the rectangle by one pixel on every side so the frame sits just outside the
            // cell: x and y move back by one and width and height gain two.
            x--; y--;
            width += 2;
            height += 2;
            // The clip is read before GetHdc, because the Graphics object cannot be used again
            // until ReleaseHdc.
            RectangleF clip = g.ClipBounds;

            IntPtr hdc = g.GetHdc();
            // SaveDC pairs with the RestoreDC at the end, so the clip change below does not
            // outlast this call.
            int save = NativeGdi.SaveDC(hdc);
            // Carries the Graphics clip over to the raw device context; GDI calls on the handle do
            // not see the GDI+ clip on their own.
            ClipRegion (hdc, new Rectangle ((int) clip.Left, (int) clip.Top, (int) clip.Width, (int) clip.Height), CombineMode.Intersect);

                // fill the border
                IntPtr brush = VisualStyle.CreateSolidBrush(Color.Black.ToArgb());

                // is the area is non-empty
                if (width > 0 && height > 0)
                {
                    // The band width is capped by the smaller side, so a thickness of 3 on a 2
                    // pixel tall area paints 2 pixel bands.
                    int w = Math.Min(thickness, Math.Min(width, height));

                    // A second one-pixel shift up and left; after it a cell passed in 1 pixel wide
                    // arrives here 3 wide, which the cases below handle separately.
                    x--; y--; width++; height++;

                    // A 3 pixel side fully inside the selection leaves a one-pixel middle line
                    // between the edge bands; these cases paint that line too.
                    if ((width == 3 || height == 3) && left && right && top && bottom)
                    {
                        if (width == 3 && height > 3)
                        {
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + 1, y + 2, 1, height - 4));
                        }
                        else if (height == 3 && width > 3)
                        {
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + 2, y + 1, width - 4, 1));
                        }
                        else if (width == 3 && height == 3)
                        {
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + 1, y + 1, 1, 1));
                        }
                    }
                    else if (height == 3 && (!left || !right) && top && bottom && width > 3)
                    {
                        // A 3 pixel tall strip open on the left or right gets its middle line from
                        // here, starting half a band in.
                        PaintEmbossedFrame(hdc, brush, new Rectangle(x + w / 2, y + 1, width - w, 1));
                    }

                    if (left)
                        PaintEmbossedFrame(hdc, brush, new Rectangle(x, y, w, height));

                    if (top)
                    {
                        // The top and bottom bands are trimmed where the side bands already paint,
                        // because each inverting pass cancels the one before; painting a corner
                        // twice would restore the original pixels.
                        if (!left && !right)
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + 2, y, width - 3, w));
                        else if (!left)
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + 2, y, width - 2 - w, w));
                        else if (!right)
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + w, y, width - w - 1, w));
                        else
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + w, y, width - w * 2, w));
                    }

                    if (right)
                        PaintEmbossedFrame(hdc, brush, new Rectangle(x + width - w, y, w, height));

                    if (bottom)
                    {
                        if (!left && !right)
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + 2, y + height - w, width - 3, w));
                        else if (!left)
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + 2, y + height - w, width - 2 - w, w));
                        else if (!right)
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + w, y + height - w, width - w - 1, w));
                        else
                            PaintEmbossedFrame(hdc, brush, new Rectangle(x + w, y + height - w, width - w * 2, w));
                    }
                }

                // The brush is freed before RestoreDC; PaintEmbossedFrame selects it into the
                // device context and restores the previous brush after each use.
                NativeGdi.DeleteObject(brush);
            
            // Must run before ReleaseHdc so the device context goes back to GDI+ with its saved
            // clip.
            NativeGdi.RestoreDC(hdc, save);
            g.ReleaseHdc();
		}
       
        #region Private methods

        /// <summary>
        /// Shared by every instance, so save and restore pairs from two calls at once would
        /// overwrite each other.
        /// </summary>
        private static int oldRop2;

        static private void SaveRop2(IntPtr hdc)
        {
            oldRop2 = VisualStyle.SetROP2(hdc, 10);
        }

        static private void RestoreRop2(IntPtr hdc)
        {
            VisualStyle.SetROP2(hdc, oldRop2);
        }

		static private void PaintEmbossedFrame(IntPtr hdc, IntPtr brush, Rectangle r)
        {
            // GetLogical is passed Color.Empty, whose brightness is 0, so the first raster
            // operation code is always chosen.
            int src = GetLogical(Color.Empty, 0x00A50065, 0x005A0049);
            // GetLogical returns 6 for both branches, so the mix mode set here is always 6.
            int dest = GetLogical(Color.Empty, 6, 6);
            int old = VisualStyle.SetROP2(hdc, dest);
            
            IntPtr oldBrush = NativeGdi.SelectObject(hdc,brush);
            VisualStyle.PatBlt(hdc, r.X, r.Y, r.Width, r.Height, src);
            // The previous brush and the mix mode are put back.
            NativeGdi.SelectObject(hdc, oldBrush);
            VisualStyle.SetROP2(hdc, old);
        }

		/// <summary>
		/// Picks bw when dark has brightness of 0.5 or more, and colored otherwise.
		/// </summary>
		static private int GetLogical(Color dark, int colored, int bw)
		{
			return (dark.GetBrightness() >= 0.5) ? bw : colored;
		}

		// Makes a region that is the result of a combination
        private static void ClipRegion(IntPtr hdc, Rectangle rect, CombineMode combineMode)
		{
			IntPtr hRegion = IntPtr.Zero;
            switch (combineMode)
            {
                case CombineMode.Exclude:
                    NativeGdi.ExcludeClipRect(hdc, rect.Left, rect.Top, rect.Right, rect.Bottom);
                    // Exclude and Intersect alter the current clip directly and create no region,
                    // so they return without reaching the cleanup below.
                    return;
                case CombineMode.Intersect:
                    NativeGdi.IntersectClipRect(hdc, rect.Left, rect.Top, rect.Right, rect.Bottom);
                    return;
                case CombineMode.Union:
			        hRegion = NativeGdi.CreateRectRgn(rect.Left, rect.Top, rect.Right, rect.Bottom);
			        NativeGdi.ExtSelectClipRgn(hdc, hRegion, 2);
                    break;
                case CombineMode.Xor:
			        hRegion = NativeGdi.CreateRectRgn(rect.Left, rect.Top, rect.Right, rect.Bottom);
			        NativeGdi.ExtSelectClipRgn(hdc, hRegion, 3);
                    break;
                case CombineMode.Replace:
				    // Rectangle.Empty with Replace passes a null region, which removes the clip
				    // entirely.
				    if (rect != Rectangle.Empty)
				    {
                        hRegion = NativeGdi.CreateRectRgn(rect.Left, rect.Top, rect.Right, rect.Bottom);
					    NativeGdi.ExtSelectClipRgn(hdc, hRegion, 5);
				    }
				    else
				    {
					    NativeGdi.ExtSelectClipRgn(hdc, IntPtr.Zero, 5);
				    }
				    break;
            }
            
            // ExtSelectClipRgn works from a copy of the region, so the handle created above can be
            // freed at once.
            if (hRegion != IntPtr.Zero)
                NativeGdi.DeleteObject(hRegion);
        }
		#endregion

        // ISerializeSupport Members

        #region Serialization

        /// <summary>
        /// Called to serialize the indicator to an XmlTextWriter.
        /// </summary>
        /// <param name="w">The XmlTextWriter that will be written to.</param>
        /// <returns>True if the object has been serialized, false otherwise</returns>
        public bool Serialize(XmlTextWriter w)
        {
            // InvariantCulture keeps the digits readable by XmlConvert.ToInt32 in Deserialize,
            // whatever the current culture.
            w.WriteElementString("Thickness", thickness.ToString(System.Globalization.CultureInfo.InvariantCulture));

            return true;
        }

        /// <summary>
        /// Called to deserialize the object from an XmlNodeReader.
        /// </summary>
        /// <param name="r">The XmlNodeReader that contains the serialized object.</param>
        /// <returns>True if the object has been deserialized, false otherwise</returns>
        public bool Deserialize(XmlNodeReader r)
        {
            bool readnext = true;
            bool isThickness = false;

            // readnext is always set back to true and never cleared, so every pass reads one node;
            // the loop runs to the end of the reader.
            while (!readnext || (r.Read()))
            {
                readnext = true;
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element: // The node is an element.
                        if (r.Name.Equals("Thickness"))
                        {
                            isThickness = true;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text: //The text in each element.
                        // Text is taken only between the Thickness start and end tags; text of
                        // other elements is ignored.
                        if (isThickness)
                        {
                            // The value is stored without the 1 to 16 range check of the setter;
                            // malformed text makes XmlConvert throw.
                            this.thickness = XmlConvert.ToInt32(r.Value);
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement: //Display the end of the element.
                        if (isThickness)
                        {
                            if (r.Name.Equals("Thickness"))
                            {
                                isThickness = false;
                            }

                        }
                        break;
                }
            }

            return true;
        }
        #endregion
        /// <summary>
        /// Gets and sets the thickness.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">The value must be between 1 and 16.</exception>
        [FpDescription("EnhancedFocusIndicatorRenderer.Thickness")]
        [DefaultValue(3)]
        public int Thickness
        {
            get
            {
                return this.thickness;
            }
            set
            {
                // Values outside 1 to 16 throw, and the current thickness stays unchanged.
                if (value < 1 || value > 16)
                {
                    throw new ArgumentOutOfRangeException("Thickness", SpreadResources.ResourceStrings2.GetString("ThicknessOutOfRange"));
                }
                else
                {
                    this.thickness = value;
                }
                
            }
        }

        /// <summary>
        /// Data member for Thickness property.
        /// </summary>
        private int thickness = 3;
		
    }
}
