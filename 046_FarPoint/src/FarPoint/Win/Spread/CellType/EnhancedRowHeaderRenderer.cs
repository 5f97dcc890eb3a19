/*
 * Paints row header cells with a flat background whose colour depends on state, plus a coloured
 * grid-line strip on the trailing and bottom edges. The PaintHeader overloads replace the
 * foreground colour with a hover, focus or pressed colour and force visual styles on before
 * handing off to the base header painter. PaintBackground overrides the base fill with a colour
 * chosen from the appearance and the six configured colours. PaintCell paints the base cell inside
 * bounds shrunk by the margins, then draws the grid lines over the margin using the full bounds.
 * The six colours travel through binary serialization under field-named keys and through XML under
 * property-named elements, read back in the order Serialize writes them.
 */
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
namespace FarPoint.Win.Spread.CellType
{
	[Serializable]
	[DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(RendererTypeConverter))]
	public class EnhancedRowHeaderRenderer : ColumnHeaderRenderer, IRenderCellGridLine, ISerializable, ISerializeSupport
	{
		private const int GridLineWidth = 2;
		/// <summary>
		/// Empty by default, which makes PaintBackground fall back to the appearance's own back
		/// colour.
		/// </summary>
		private Color normalColor = Color.Empty;
		
		/// <summary>
		/// These initial values match the DefaultValue attributes on the matching properties, so a
		/// default-constructed renderer shows the declared defaults.
		/// </summary>
		private Color selectedColor = Color.FromArgb(255, 213, 141);
		private Color selectedActiveColor = Color.FromArgb(241, 192, 92);
		private Color activeBackgroundColor = Color.FromArgb(187, 196, 209);
		
		private Color gridlineNormalColor = Color.FromArgb(158, 182, 206);
		private Color gridlineSelectedColor = Color.FromArgb(242, 149, 54);


        /// <param name="activeBackgroundColor"></param>
        /// <param name="normalBackgroundColor"></param>
        /// <param name="normalGridLineColor"></param>
        /// <param name="selectedActiveBackgroundColor"></param>
        /// <param name="selectedBackgroundColor"></param>
        /// <param name="selectedGridLineColor"></param>
        public EnhancedRowHeaderRenderer(Color activeBackgroundColor, Color normalBackgroundColor, Color normalGridLineColor, Color selectedActiveBackgroundColor, Color selectedBackgroundColor, Color selectedGridLineColor)
			: this(activeBackgroundColor, normalBackgroundColor, normalGridLineColor, selectedActiveBackgroundColor, selectedBackgroundColor, selectedGridLineColor, null)
		{
		}

		/// <summary>The colours as above; a flat look of false leaves no strip for the grid lines around the face.</summary>
		internal EnhancedRowHeaderRenderer(Color activeBackgroundColor, Color normalBackgroundColor, Color normalGridLineColor, Color selectedActiveBackgroundColor, Color selectedBackgroundColor, Color selectedGridLineColor, bool? flatLook)
			: base(flatLook)
		{
			this.NormalBackgroundColor = normalBackgroundColor;
			this.SelectedBackgroundColor = selectedBackgroundColor;
			this.SelectedActiveBackgroundColor = selectedActiveBackgroundColor;
			this.ActiveBackgroundColor = activeBackgroundColor;
			this.NormalGridLineColor = normalGridLineColor;
			this.SelectedGridLineColor = selectedGridLineColor;
		}


        /// <summary>
        /// Leaves every colour at its field initializer.
        /// </summary>
        public EnhancedRowHeaderRenderer()
		{
		}

		/// <summary>
		/// EnhancedRowHeaderRenderer deserialization constructor
		/// </summary>
		protected EnhancedRowHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Keys must match those written by GetObjectData; each value is read back as a Color.
			normalColor = (Color) info.GetValue("normalColor", typeof(Color));
			selectedColor = (Color) info.GetValue("selectedColor", typeof(Color));
			selectedActiveColor = (Color) info.GetValue("selectedActiveColor", typeof(Color));
			activeBackgroundColor = (Color) info.GetValue("activeBackgroundColor", typeof(Color));
			gridlineNormalColor = (Color) info.GetValue("gridlineNormalColor", typeof(Color));
			gridlineSelectedColor = (Color) info.GetValue("gridlineSelectedColor", typeof(Color));
		}


		[DefaultValue(typeof(System.Drawing.Color), "")]
		 [FpDescription("EnhancedRowHeaderRenderer.NormalBackgroundColor")]
		public Color NormalBackgroundColor
		{
			get { return normalColor; }
			set { normalColor = value; }
		}


		/// <summary>
		/// Used by PaintBackground when the row contains the selection and ShowActive is false.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color),"255, 213, 141")]
		 [FpDescription("EnhancedRowHeaderRenderer.SelectedBackgroundColor")]
		public Color SelectedBackgroundColor
		{
			get { return selectedColor; }
			set { selectedColor = value; }
		}


		/// <summary>
		/// Used by PaintBackground when the row contains the selection and ShowActive is true.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color),"241, 192, 92")]
		 [FpDescription("EnhancedRowHeaderRenderer.SelectedActiveBackgroundColor")]
		public Color SelectedActiveBackgroundColor
		{
			get { return selectedActiveColor; }
			set { selectedActiveColor = value; }
		}


        /// <summary>
        /// Used by PaintBackground when ShowActive is true but the row holds no selection.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "187, 196, 209")]
		 [FpDescription("EnhancedRowHeaderRenderer.ActiveBackgroundColor")]
		public Color ActiveBackgroundColor
		{
			get { return activeBackgroundColor; }
			set { activeBackgroundColor = value; }
		}


		/// <summary>
		/// Colour of the grid-line strips when the row holds no selection.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color),"158, 182, 206")]
		 [FpDescription("EnhancedRowHeaderRenderer.NormalGridLineColor")]
		public Color NormalGridLineColor
		{
			get { return gridlineNormalColor; }
			set { gridlineNormalColor = value; }
		}


		/// <summary>
		/// Colour of the grid-line strips when the row contains the selection.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color),"242, 149, 54")]
		 [FpDescription("EnhancedRowHeaderRenderer.SelectedGridLineColor")]
		public Color SelectedGridLineColor
		{
			get { return gridlineSelectedColor; }
			set { gridlineSelectedColor = value; }
		}

		public override void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn,
			Color backColor, Color foreColor, Font font,
			HorizontalAlignment halign, VerticalAlignment valign,
			bool pressed, bool focus, string text, string textDown,
			ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, 
			int shadowSize,
			Color darkColor, Color lightColor, Image pictUp, Image pictDown, bool bLocked, HotkeyPrefix prefix, VisualStyles style, bool mouseOver, bool rightToLeft,
			Appearance appearance, double textRotationAngle)
		{
			// Priority is the hover colour, then the focus colour for a dirty header, then the
			// pressed colour for a selection; an empty colour skips its case.
			if (appearance.MouseOver && !appearance.HoverColor.IsEmpty)
                foreColor = appearance.HoverColor;
            else if (appearance.IsDirty && !appearance.FocusColor.IsEmpty)
                foreColor = appearance.FocusColor;
            else if (appearance.ContainsSelection && !appearance.PressedColor.IsEmpty)
                foreColor = appearance.PressedColor;

            // Forwards with zoom 1; the zoom overload repeats the same checks, which pick the same
            // colour.
            PaintHeader(g, r, rectTextIn,
				backColor, foreColor, font,
				halign, valign,
				pressed, focus, text, textDown,
				nAlign, textOrientation, wordWrap,
				shadowSize,
				darkColor, lightColor, pictUp, pictDown, bLocked, prefix, style, mouseOver, rightToLeft,
				appearance, textRotationAngle, 1);
		}

		public override void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn,
			Color backColor, Color foreColor, Font font,
			HorizontalAlignment halign, VerticalAlignment valign,
			bool pressed, bool focus, string text, string textDown,
			ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, 
			int shadowSize,
			Color darkColor, Color lightColor, Image pictUp, Image pictDown, bool bLocked, HotkeyPrefix prefix, VisualStyles style, bool mouseOver, bool rightToLeft,
			Appearance appearance, double textRotationAngle, float zoomFactor)
		{
			if (appearance.MouseOver && !appearance.HoverColor.IsEmpty)
                foreColor = appearance.HoverColor;
            else if (appearance.IsDirty && !appearance.FocusColor.IsEmpty)
                foreColor = appearance.FocusColor;
            else if (appearance.ContainsSelection && !appearance.PressedColor.IsEmpty)
                foreColor = appearance.PressedColor;

            // Visual styles are forced on whatever the caller passed, so the base always receives
            // VisualStyles.On.
            style = VisualStyles.On;
            base.PaintHeader(g, r, rectTextIn,
				backColor, foreColor, font,
				halign, valign,
				pressed, focus, text, textDown,
				nAlign, textOrientation, wordWrap,
				shadowSize,
				darkColor, lightColor, pictUp, pictDown, bLocked, prefix, style, mouseOver, rightToLeft,
                appearance, textRotationAngle, zoomFactor);
        }


        /// <param name="g"></param>
        /// <param name="useXpStyles"></param>
        /// <param name="toscreen"></param>
        /// <param name="pressed"></param>
        /// <param name="focus"></param>
        /// <param name="r"></param>
        /// <param name="dpx"></param>
        /// <param name="dpy"></param>
        /// <param name="style"></param>
        /// <param name="rightToLeft"></param>
        /// <param name="backColor"></param>
        protected override void PaintBackground(Graphics g,
			ref bool useXpStyles,
			bool toscreen,
			bool pressed,
			bool focus,
			Rectangle r,
			int dpx,
			int dpy,
			VisualStyles style,
			bool rightToLeft,
			Color backColor)
		{
			// Reads the appearance field declared in a base class, not a parameter; the backColor
			// argument plays no part in the fill.
			Color clrShadow = normalColor;
            // Reports through the ref parameter whether themed drawing applies, for the caller to
            // use after this fill.
            useXpStyles = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);

            // Grayscale conversion applies only to the configured normal colour; the fallback and
            // the state colours below are used as they are.
            if (clrShadow.IsEmpty)
            {
                // This is used when the normalColor is set to Empty in the constructor
                clrShadow = appearance.BackColor;
            }
            else if (appearance.IsGrayscale)
            {
                clrShadow = ElementWindowless.ToGrayscale(clrShadow);
            }
                  

            // The first match wins: hover border, dirty border, selection shadow, then the
            // built-in colours by selection and ShowActive. A selected row with ShowActive and no
            // border colours set gets SelectedActiveBackgroundColor (default 241,192,92); a row
            // with neither selection nor ShowActive keeps the normal colour.
            if (appearance.MouseOver && !appearance.BorderHighlightColor.IsEmpty)
                clrShadow = appearance.BorderHighlightColor;
            else if (appearance.IsDirty && !appearance.BorderColor.IsEmpty)
                clrShadow = appearance.BorderColor;
            else if (appearance.ContainsSelection && !appearance.BorderShadowColor.IsEmpty)
                clrShadow = appearance.BorderShadowColor;
            else if (appearance.ContainsSelection && !appearance.ShowActive)
                clrShadow = selectedColor;
            else if (appearance.ContainsSelection && appearance.ShowActive)
                clrShadow = selectedActiveColor;
            else if (!appearance.ContainsSelection && appearance.ShowActive)
                clrShadow = activeBackgroundColor;

			using(Brush bBackr = new SolidBrush(clrShadow))
			{
                // The rectangle goes through RectangleClamp before filling, and the brush is
                // disposed by the using block.
                g.FillRectangle(bBackr, RectangleClamp.ClampRectangle(r));
            }
		}


        /// <param name="g"></param>
        /// <param name="r"></param>
        /// <param name="appearance"></param>
        /// <param name="value"></param>
        /// <param name="isSelected"></param>
        /// <param name="isLocked"></param>
        /// <param name="zoomFactor"></param>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// Inner bounds come from an AdjustCellBounds overload that takes the appearance; the
			// grid lines then use the unshrunk r, so they fall in the margin left outside r2.
			Rectangle r2 = AdjustCellBounds(r, appearance);
			base.PaintCell(g, r2, appearance, value, isSelected, isLocked, zoomFactor);
			PaintCellGridLine(g, r.X, r.Y, r.Width, r.Height, appearance);
		}


        /// <param name="g"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="appearance"></param>
        public void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
		{
			// Index 2 of the insets gives the width of the vertical strip and index 3 the height
			// of the bottom strip.
			int[] gridLineInsets = CellMargins;
			int num = gridLineInsets[2];
			int num1 = gridLineInsets[3];
			Color color = gridlineNormalColor;
			// Selection switches to the selected grid-line colour; grayscale is applied afterward
			// to whichever colour was chosen.
			if (appearance.ContainsSelection)
			{
				color = gridlineSelectedColor;
			}
			if (appearance.IsGrayscale)
			{
				color = ElementWindowless.ToGrayscale(color);
			}
			using (SolidBrush solidBrush = new SolidBrush(color))
			{
				// Left-to-right puts the vertical strip on the right edge: with x 0, width 80 and
				// an index-2 inset of 1 it covers column 79. Right-to-left puts it at x instead;
				// the bottom strip is the same in both layouts.
				if (!appearance.RightToLeft)
				{
                    g.FillRectangle(solidBrush, RectangleClamp.CreateClampedRectangle(x + width - num, y, num, height));
                    g.FillRectangle(solidBrush, RectangleClamp.CreateClampedRectangle(x, y + height - num1, width, num1));
					return;
				}
                g.FillRectangle(solidBrush, RectangleClamp.CreateClampedRectangle(x, y, num, height));
                g.FillRectangle(solidBrush, RectangleClamp.CreateClampedRectangle(x, y + height - num1, width, num1));
            }
		}


		/// <summary>
		/// Adds the six colours under their field names after the base data; the deserialization
		/// constructor reads the same keys.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info,context);
			info.AddValue("normalColor", normalColor);
			info.AddValue("selectedColor", selectedColor);
			info.AddValue("selectedActiveColor", selectedActiveColor);
			info.AddValue("activeBackgroundColor", activeBackgroundColor);
			info.AddValue("gridlineNormalColor", gridlineNormalColor);
			info.AddValue("gridlineSelectedColor", gridlineSelectedColor);
		}


		public override string ToString()
		{
			return "EnhancedRowHeaderRenderer";
		}

		#region ISerialize

		/// <summary>
		/// The base writes its data first, then six colour elements in a fixed order ending with
		/// SelectedGridLineColor, which is where Deserialize stops.
		/// </summary>
		bool ISerializeSupport.Serialize(XmlTextWriter w)
		{
			base.Serialize(w);
			Serializer.SerializeColor(activeBackgroundColor, "ActiveBackgroundColor", w);
			Serializer.SerializeColor(normalColor, "NormalBackgroundColor", w);
			Serializer.SerializeColor(gridlineNormalColor, "NormalGridLineColor", w);
			Serializer.SerializeColor(selectedActiveColor, "SelectedActiveBackgroundColor", w);
			Serializer.SerializeColor(selectedColor, "SelectedBackgroundColor", w);
			Serializer.SerializeColor(gridlineSelectedColor, "SelectedGridLineColor", w);
			return true;
		}

		/// <param name="r"></param>
		/// <returns></returns>
		bool ISerializeSupport.Deserialize(XmlNodeReader r)
		{
			// The base reads its own part of the stream first; this loop then reads the colour
			// elements that follow.
			base.Deserialize(r);
			bool read = true;

			bool activeBackgroundColorRead = false;
			bool normalBackgroundColorRead = false;
			bool normalGridlineColorRead = false;
			bool selectedActivecolorRead = false;
			bool selectedBackgroundColorRead = false;
			bool selectedGridlineColorRead = false;

			// Runs until the reader has no more nodes or until the closing SelectedGridLineColor
			// tag returns early.
			while (read ? r.Read() : true)
			{
				read = true;

				switch (r.NodeType)
				{
					// An opening tag raises the flag for its colour; any other element name raises
					// none.
					case XmlNodeType.Element:
                        if (r.Name.Equals("ActiveBackgroundColor"))
							activeBackgroundColorRead = true;
                        else if (r.Name.Equals("NormalBackgroundColor"))
							normalBackgroundColorRead = true;
                        else if (r.Name.Equals("NormalGridLineColor"))
							normalGridlineColorRead = true;
                        else if (r.Name.Equals("SelectedActiveBackgroundColor"))
							selectedActivecolorRead = true;
                        else if (r.Name.Equals("SelectedBackgroundColor"))
							selectedBackgroundColorRead = true;
                        else if (r.Name.Equals("SelectedGridLineColor"))
							selectedGridlineColorRead = true;
						break;

					// The text is parsed into the colour of the first raised flag, in the order of
					// this chain.
					case XmlNodeType.Text:
						if (activeBackgroundColorRead)
							activeBackgroundColor = Serializer.DeserializeColorValue(r.Value);
						else if (normalBackgroundColorRead)
							normalColor = Serializer.DeserializeColorValue(r.Value);
						else if (normalGridlineColorRead)
							gridlineNormalColor = Serializer.DeserializeColorValue(r.Value);
						else if (selectedActivecolorRead)
							selectedActiveColor = Serializer.DeserializeColorValue(r.Value);
						else if (selectedBackgroundColorRead)
							selectedColor = Serializer.DeserializeColorValue(r.Value);
						else if (selectedGridlineColorRead)
							gridlineSelectedColor = Serializer.DeserializeColorValue(r.Value);
						break;

					// Only the matching closing tag lowers a flag; closing SelectedGridLineColor
					// returns at once, leaving the reader on that tag for the caller.
					case XmlNodeType.EndElement:
						if(activeBackgroundColorRead && r.Name.Equals("ActiveBackgroundColor"))
							activeBackgroundColorRead = false;
						else if(normalBackgroundColorRead && r.Name.Equals("NormalBackgroundColor"))
							normalBackgroundColorRead = false;
						else if(normalGridlineColorRead && r.Name.Equals("NormalGridLineColor"))
							normalGridlineColorRead = false;
						else if(selectedActivecolorRead && r.Name.Equals("SelectedActiveBackgroundColor"))
							selectedActivecolorRead = false;
						else if(selectedBackgroundColorRead && r.Name.Equals("SelectedBackgroundColor"))
							selectedBackgroundColorRead = false;
						else if(selectedGridlineColorRead && r.Name.Equals("SelectedGridLineColor"))
						{
							selectedGridlineColorRead = false;
							return true;
						}
						break;
				}
			}
			return true;
		}


		#endregion ISerialize

    }

}
