using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using FarPoint.Win.Spread.Design;
using System.Xml;
using FarPoint.Win;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UpgradeWizard;
using FarPoint.Win.Spread.CellType;
namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Renders row headers with flat backgrounds and grid lines whose colors
	/// reflect the selection, active and mouse over state of the header.
	/// </summary>
	[ Serializable()]
	[ DesignerSerializer( typeof(IRendererCodeDomSerializer), typeof (CodeDomSerializer)), 
	  System.ComponentModel.TypeConverter(typeof(RendererTypeConverter)) ]
	public class EnhancedRowHeaderRenderer :  ColumnHeaderRenderer, IRenderCellGridLine,
									 	  					ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Initial values must match the DefaultValue attributes on the properties below, which
		/// designers use to decide whether a value is persisted and what Reset restores. An empty
		/// normal background means the appearance back colour is used when painting.
		/// </summary>
		private Color m_normalBackgroundColor = Color.Empty;
        private Color m_selectedBackgroundColor = Color.FromArgb(255, 213, 141);
        private Color m_selectedActiveBackgroundColor = Color.FromArgb(241, 192, 92);
        private Color m_activeBackgroundColor = Color.FromArgb(187, 196, 209);
		private Color m_normalGridLineColor = Color.FromArgb(158, 182, 206);
        private Color m_selectedGridLineColor = Color.FromArgb(242, 149, 54);
		private const int ARROW_HEADER_SPACE = 2;

		/// <summary>
		/// Initializes a new instance of the EnhancedRowHeaderRenderer class.
		/// </summary>
		/// <param name="activeBackgroundColor">Background Color for active cell in row header</param>
		/// <param name="normalBackgroundColor">Background Color for row header</param>
		/// <param name="normalGridLineColor">Gridline color for non selected row header</param>
		/// <param name="selectedActiveBackgroundColor">Background Color for active cell in selected row header</param>
		/// <param name="selectedBackgroundColor">Background Color for selected row header</param>
		/// <param name="selectedGridLineColor">Gridline color for selected row header</param>
		public EnhancedRowHeaderRenderer(Color activeBackgroundColor, Color normalBackgroundColor, Color normalGridLineColor, Color selectedActiveBackgroundColor, Color selectedBackgroundColor, Color selectedGridLineColor)
		{
			// Colours are stored as given, with no checks. Color.Empty is valid for the normal
			// background and falls back to the appearance back colour.
			this.NormalBackgroundColor = normalBackgroundColor;
			this.SelectedBackgroundColor = selectedBackgroundColor;
			this.SelectedActiveBackgroundColor = selectedActiveBackgroundColor;
			this.ActiveBackgroundColor = activeBackgroundColor;
			this.NormalGridLineColor = normalGridLineColor;
			this.SelectedGridLineColor = selectedGridLineColor;
		}

		/// <summary>
		/// Initializes a new instance of the EnhancedRowHeaderRenderer class.
		/// </summary>
		public EnhancedRowHeaderRenderer()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the EnhancedRowHeaderRenderer class.
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		protected EnhancedRowHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Names must match those written by GetObjectData. A stream missing any of them makes
			// GetValue throw, so all six must always be written together.
			m_normalBackgroundColor = (Color)info.GetValue("normalColor", typeof (Color));
			m_selectedBackgroundColor = (Color)info.GetValue("selectedColor", typeof (Color));
			m_selectedActiveBackgroundColor = (Color)info.GetValue("selectedActiveColor", typeof (Color));
			m_activeBackgroundColor= (Color)info.GetValue("activeBackgroundColor", typeof(Color));
			m_normalGridLineColor = (Color)info.GetValue("gridlineNormalColor", typeof (Color));
			m_selectedGridLineColor = (Color)info.GetValue("gridlineSelectedColor", typeof (Color));
		}
		
		/// <summary>
		/// Normal button background color
		/// </summary>
		[DefaultValue(typeof(Color), ""),
		FpDescription("EnhancedRowHeaderRenderer.NormalBackgroundColor")]
		public Color NormalBackgroundColor
		{
			// Empty is a valid value here and means the appearance back colour is painted instead.
			get {return m_normalBackgroundColor;}
			set {m_normalBackgroundColor = value;}
		}

		/// <summary>
		/// Selected button background color
		/// </summary>
		[DefaultValue(typeof(Color), "255, 213, 141"),
		FpDescription("EnhancedRowHeaderRenderer.SelectedBackgroundColor")]
		public Color SelectedBackgroundColor
		{
			get {return m_selectedBackgroundColor;}
			set {m_selectedBackgroundColor = value;}
		}

		/// <summary>
		/// Selected button background color with active shown
		/// </summary>
		[DefaultValue(typeof(Color), "241, 192, 92"),
		FpDescription("EnhancedRowHeaderRenderer.SelectedActiveBackgroundColor")]
		public Color SelectedActiveBackgroundColor
		{
			get {return m_selectedActiveBackgroundColor;}
			set {m_selectedActiveBackgroundColor = value;}
		}

		/// <summary>
		/// No selection, active show background color
		/// </summary>
		[DefaultValue(typeof(Color), "187, 196, 209"),
		FpDescription("EnhancedRowHeaderRenderer.ActiveBackgroundColor")]
		public Color ActiveBackgroundColor
		{
			get {return m_activeBackgroundColor;}
			set {m_activeBackgroundColor = value;}
		}

		/// <summary>
		/// Grid line color for non selected header cells
		/// </summary>
		[DefaultValue(typeof(Color), "158, 182, 206"),
		FpDescription("EnhancedRowHeaderRenderer.NormalGridLineColor")]
		public Color NormalGridLineColor
		{
			get {return m_normalGridLineColor;}
			set {m_normalGridLineColor = value;}
		}

		/// <summary>
		/// Grid line color for selected header cells
		/// </summary>
		[DefaultValue(typeof(Color), "242, 149, 54"),
		FpDescription("EnhancedRowHeaderRenderer.SelectedGridLineColor")]
		public Color SelectedGridLineColor
		{
			get {return m_selectedGridLineColor;}
			set {m_selectedGridLineColor = value;}
		}

        /// <summary>
        /// Paints the header at a zoom level of 1, using the fore color set in the appearance
        /// for the current mouse over or selection state.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="r">Bounds rectangle</param>
        /// <param name="rectTextIn">Text rectangle</param>
        /// <param name="backColor">Background color</param>
        /// <param name="foreColor">Foreground color</param>
        /// <param name="font">Font</param>
        /// <param name="halign">Horizontal alignment</param>
        /// <param name="valign">Vertical alignment</param>
        /// <param name="pressed">If button is pressed</param>
        /// <param name="focus">If Button has focus</param>
        /// <param name="text">Text for the button</param>
        /// <param name="textDown">Alternate text for pushed state</param>
        /// <param name="nAlign">Text alignment, indicates text/image alignment</param>
        /// <param name="textOrientation">Text orientation, auto (standard)is the only supported option</param>
        /// <param name="wordWrap">Text wordwrap</param>
        /// <param name="shadowSize">Shadow width</param>
        /// <param name="darkColor">Shadow color</param>
        /// <param name="lightColor">Specular color</param>
        /// <param name="pictUp">Image for standard state</param>
        /// <param name="pictDown">Image for pushed state</param>
        /// <param name="bLocked">If locked</param>
        /// <param name="prefix">Hot key prefix</param>
        /// <param name="style">Visual style</param>
        /// <param name="mouseOver">If mouse is over the button</param>
        /// <param name="rightToLeft">If the text is drawn right to left or not</param>
        /// <param name="appearance">The button cell appearance</param>
        /// <param name="textRotationAngle">Text rotation angle</param>
		public override void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font, 
			HorizontalAlignment halign, VerticalAlignment valign, bool pressed, bool focus, string text, 
			string textDown, ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor, 
			System.Drawing.Image pictUp, System.Drawing.Image pictDown, bool bLocked, HotkeyPrefix prefix, VisualStyles style, bool mouseOver, bool rightToLeft, 
            Appearance appearance, double textRotationAngle)
		{
			// prepare colors.
			if ( appearance.MouseOver && !appearance.rowBackColor.IsEmpty )
				foreColor = appearance.rowBackColor;
			else if ( appearance.hasCustomAppearance && !appearance.headerForeColor.IsEmpty )
				foreColor = appearance.headerForeColor;
			else if ( appearance.ContainsSelection && !appearance.rowForeColor.IsEmpty )
				foreColor = appearance.rowForeColor;

			// Delegates at zoom 1. The fore colour rule is: the first set colour wins, mouse over
			// first, then custom appearance, then selection, otherwise the caller's colour stays.
			// The zoomed overload applies the same rule to the same appearance and gets the same
			// result, so any change must be made in both overloads.
			this.PaintHeader(g, r, rectTextIn, backColor, foreColor, font, halign, valign, pressed,
				focus, text, textDown, nAlign, textOrientation, wordWrap, shadowSize, darkColor, lightColor,
				pictUp,  pictDown, bLocked, prefix, style, mouseOver, rightToLeft, appearance, textRotationAngle, 1.0f);
		}

        /// <summary>
        /// Paints the header with visual styles turned off, using the fore color set in the
        /// appearance for the current mouse over or selection state.
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="r">Bounds rectangle</param>
        /// <param name="rectTextIn">Text rectangle</param>
        /// <param name="backColor">Background color</param>
        /// <param name="foreColor">Foreground color</param>
        /// <param name="font">Font</param>
        /// <param name="halign">Horizontal alignment</param>
        /// <param name="valign">Vertical alignment</param>
        /// <param name="pressed">If button is pressed</param>
        /// <param name="focus">If Button has focus</param>
        /// <param name="text">Text for the button</param>
        /// <param name="textDown">Alternate text for pushed state</param>
        /// <param name="nAlign">Text alignment, indicates text/image alignment</param>
        /// <param name="textOrientation">Text orientation, auto (standard)is the only supported option</param>
        /// <param name="wordWrap">Text wordwrap</param>
        /// <param name="shadowSize">Shadow width</param>
        /// <param name="darkColor">Shadow color</param>
        /// <param name="lightColor">Specular color</param>
        /// <param name="pictUp">Image for standard state</param>
        /// <param name="pictDown">Image for pushed state</param>
        /// <param name="bLocked">If locked</param>
        /// <param name="prefix">Hot key prefix</param>
        /// <param name="style">Visual style</param>
        /// <param name="mouseOver">If mouse is over the button</param>
        /// <param name="rightToLeft">If the text is drawn right to left or not</param>
        /// <param name="appearance">The button cell appearance</param>
        /// <param name="textRotationAngle">Text rotation angle</param>
        /// <param name="zoomFactor">Zoom level</param>
		public override void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font, 
			HorizontalAlignment halign, VerticalAlignment valign, bool pressed, bool focus, string text, 
			string textDown, ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor, 
			System.Drawing.Image pictUp, System.Drawing.Image pictDown, bool bLocked, HotkeyPrefix prefix, VisualStyles style, bool mouseOver, 
			bool rightToLeft, Appearance appearance, double textRotationAngle, float zoomFactor)
		{
			// prepare colors.
			if ( appearance.MouseOver && !appearance.rowBackColor.IsEmpty )
				foreColor = appearance.rowBackColor;
			else if ( appearance.hasCustomAppearance && !appearance.headerForeColor.IsEmpty )
				foreColor = appearance.headerForeColor;
			else if ( appearance.ContainsSelection && !appearance.rowForeColor.IsEmpty )
				foreColor = appearance.rowForeColor;

			// Visual styles are forced off whatever the caller passed, so the base never receives
			// a styled mode.
			style = VisualStyles.Off;
			base.PaintHeader (g, r, rectTextIn, backColor, foreColor, font, halign, valign,
				pressed, focus, text, textDown, nAlign, textOrientation, wordWrap, shadowSize, 
				darkColor, lightColor, pictUp, pictDown, bLocked, prefix, style, 
				mouseOver, rightToLeft, appearance, textRotationAngle, zoomFactor);
		}

		/// <summary>
		/// Paints the background of the button, specialized for row headers.
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="useXpStyles">Indicates if xp styles should be used or w2k</param>
		/// <param name="toscreen">Painting on screen or printer</param>
		/// <param name="pressed">If button is pressed</param>
		/// <param name="focus">If Button has focus</param>
		/// <param name="r">Bounds rectangle</param>
		/// <param name="dpx">Device x DPI</param>
		/// <param name="dpy">Device y DPI</param>
		/// <param name="rightToLeft">If right to left</param>
		/// <param name="style">VisualStyles</param>
		/// <param name="backColor">Background color</param>
		protected override void PaintBackground(Graphics g, ref bool useXpStyles, bool toscreen,
			bool pressed, bool focus, Rectangle r, int dpx, int dpy, VisualStyles style, bool rightToLeft, Color backColor)
		{
			// Background precedence, first match wins. Mouse over with gridForeColor comes first,
			// then custom appearance with gridBackColor, then selection with headerBackColor. Next
			// come this renderer's selected, selected active or active colour, chosen by
			// ContainsSelection and ShowActive. Otherwise the normal colour applies, or
			// appearance.BackColor when the normal colour is empty.
			Color bgColor = m_normalBackgroundColor;
			// The ref result tells the caller whether visual styles are in effect for style,
			// although the fill below is flat either way.
			useXpStyles = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
			if (bgColor.IsEmpty)
				bgColor = appearance.BackColor;
			else if (appearance.IsGrayscale)
				bgColor = ElementWindowless.ToGrayscale(bgColor);

			if (appearance.MouseOver && !appearance.gridForeColor.IsEmpty)
				bgColor = appearance.gridForeColor;
			else if (appearance.hasCustomAppearance && !appearance.gridBackColor.IsEmpty)
				bgColor = appearance.gridBackColor;
			else if (appearance.ContainsSelection && !appearance.headerBackColor.IsEmpty)
				bgColor = appearance.headerBackColor;
			else if (appearance.ContainsSelection && !appearance.ShowActive)
				bgColor = this.m_selectedBackgroundColor;
			else if (appearance.ContainsSelection && appearance.ShowActive)
				bgColor = this.m_selectedActiveBackgroundColor;
			else if (!appearance.ContainsSelection && appearance.ShowActive)
				bgColor = this.m_activeBackgroundColor;

			using (Brush b = new SolidBrush(bgColor))
			{
				g.FillRectangle(b, RectangleClamp.ClampRectangle(r));
			}
		}

		/// <summary>
		/// Used to paint the non-text parts of the row and column header e.g. gridlines on appropriate sides
		/// </summary>
		/// <param name="g">Graphics</param>
		/// <param name="r">Bounds rectangle</param>
		/// <param name="appearance">The cell appearance</param>
		/// <param name="value">Cell value</param>
		/// <param name="isSelected">If the cell is selected</param>
		/// <param name="isLocked">If the cell is locked</param>
		/// <param name="zoomFactor">Zoom level</param>
		public override void PaintCell(Graphics g, Rectangle r, FarPoint.Win.Spread.Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// Background and text paint inside r shrunk by the grid insets, while the grid lines
			// use the full r and so cover the edge strips outside the shrunk bounds.
			Rectangle adjustedrect = this.GetGridLineBounds(r, appearance);
			base.PaintCell(g, adjustedrect, appearance, value, isSelected, isLocked, zoomFactor);
			// paint gridlines after the background
			this.PaintCellGridLine(g, r.X, r.Y, r.Width, r.Height, appearance);

		}

        /// <summary>
        /// Paints the gridlines of the header cell on the right (on the left when
        /// right to left) and at the bottom
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="x">Bounds rectangle x coordinate</param>
        /// <param name="y">Bounds rectangle y coordinate</param>
        /// <param name="width">Bounds rectangle width</param>
        /// <param name="height">Bounds rectangle height</param>
        /// <param name="appearance">The cell appearance</param>
		public void PaintCellGridLine(Graphics g, int x, int y, int width, int height, FarPoint.Win.Spread.Appearance appearance)
		{
            // Index 2 is the side line thickness and index 3 the bottom thickness. For x 0, y 0
            // and 60 by 20 with both at 1, the lines fill (59,0,1,20) and (0,19,60,1). Right to
            // left, the side line is (0,0,1,20).
            int[] insets = this.GridInsets;
            int sideInset = insets[2];
            int bottomInset = insets[3];
            Color gridlineColor = this.m_normalGridLineColor;
            // Selection picks the selected colour. Grayscale is applied afterwards, so it covers
            // both colours.
            if (appearance.ContainsSelection)
                gridlineColor = this.m_selectedGridLineColor;
			if (appearance.IsGrayscale)
				gridlineColor = ElementWindowless.ToGrayscale(gridlineColor);

			using (SolidBrush sb = new SolidBrush(gridlineColor))
			{
				if (!appearance.RightToLeft)
				{
					g.FillRectangle(sb, RectangleClamp.CreateClampedRectangle(x + width - sideInset, y, sideInset, height));
					g.FillRectangle(sb, RectangleClamp.CreateClampedRectangle(x, y + height - bottomInset, width, bottomInset));
				}
				else
				{
					g.FillRectangle(sb, RectangleClamp.CreateClampedRectangle(x, y, sideInset, height));
					g.FillRectangle(sb, RectangleClamp.CreateClampedRectangle(x, y + height - bottomInset, width, bottomInset));
				}
			}
		}

		#region ISerializable Members

		/// <summary>
		/// Implements ISerializable.
		/// </summary>
		/// <param name="info">SerializationInfo</param>
		/// <param name="context">StreamingContext</param>
		public new void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Because this class lists ISerializable again, the formatter's interface call reaches
			// this method even though it hides the base one with new. Base data goes first, and
			// the six names must match the reading constructor.
			base.GetObjectData(info, context);
			info.AddValue("normalColor", m_normalBackgroundColor);
			info.AddValue("selectedColor", m_selectedBackgroundColor);
			info.AddValue("selectedActiveColor", m_selectedActiveBackgroundColor);
			info.AddValue("activeBackgroundColor", m_activeBackgroundColor);
			info.AddValue("gridlineNormalColor", m_normalGridLineColor);
			info.AddValue("gridlineSelectedColor", m_selectedGridLineColor);
		}

		#endregion

		/// <summary>
		/// Implements ToString.
		/// </summary>
		/// <returns>String representation</returns>
		public override string ToString()
		{
			return "EnhancedRowHeaderRenderer";
		}

        #region ISerializeSupport
        /// <summary>
        /// ISerializeSupport is listed again on this class, so interface calls land on this
        /// explicit implementation. Calls through the class type reach the base public Serialize
        /// instead.
        /// </summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            base.Serialize(w);
            // Element names must match those read in Deserialize. SelectedGridLineColor must stay
            // last, because reading stops at its end tag.
            Serializer.SerializeColor(this.m_activeBackgroundColor, "ActiveBackgroundColor", w);
            Serializer.SerializeColor(this.m_normalBackgroundColor, "NormalBackgroundColor", w);
            Serializer.SerializeColor(this.m_normalGridLineColor, "NormalGridLineColor", w);
            Serializer.SerializeColor(this.m_selectedActiveBackgroundColor, "SelectedActiveBackgroundColor", w);
            Serializer.SerializeColor(this.m_selectedBackgroundColor, "SelectedBackgroundColor", w);
            Serializer.SerializeColor(this.m_selectedGridLineColor, "SelectedGridLineColor", w);
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            // Reading continues from where the base left the reader. Each flag marks which
            // element's text is currently being read.
            base.Deserialize(r);
            bool inActiveBackgroundColor = false;
            bool inNormalBackgroundColor = false;
            bool inNormalGridLineColor = false;
            bool inSelectedActiveBackgroundColor = false;
            bool inSelectedBackgroundColor = false;
            bool inSelectedGridLineColor = false;
            // Without a SelectedGridLineColor end tag, the loop reads on until the reader is
            // exhausted.
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Names compare case-sensitively. Unknown element names set no flag.
                        if (r.Name.Equals("ActiveBackgroundColor"))
                            inActiveBackgroundColor = true;
                        else if (r.Name.Equals("NormalBackgroundColor"))
                            inNormalBackgroundColor = true;
                        else if (r.Name.Equals("NormalGridLineColor"))
                            inNormalGridLineColor = true;
                        else if (r.Name.Equals("SelectedActiveBackgroundColor"))
                            inSelectedActiveBackgroundColor = true;
                        else if (r.Name.Equals("SelectedBackgroundColor"))
                            inSelectedBackgroundColor = true;
                        else if (r.Name.Equals("SelectedGridLineColor"))
                            inSelectedGridLineColor = true;
                        break;

                    // Text goes to the first element whose flag is set.
                    case XmlNodeType.Text:
                        if (inActiveBackgroundColor)
                            this.m_activeBackgroundColor = Serializer.DeserializeColorValue(r.Value);
                        else if (inNormalBackgroundColor)
                            this.m_normalBackgroundColor = Serializer.DeserializeColorValue(r.Value);
                        else if (inNormalGridLineColor)
                            this.m_normalGridLineColor = Serializer.DeserializeColorValue(r.Value);
                        else if (inSelectedActiveBackgroundColor)
                            this.m_selectedActiveBackgroundColor = Serializer.DeserializeColorValue(r.Value);
                        else if (inSelectedBackgroundColor)
                            this.m_selectedBackgroundColor = Serializer.DeserializeColorValue(r.Value);
                        else if (inSelectedGridLineColor)
                            this.m_selectedGridLineColor = Serializer.DeserializeColorValue(r.Value);
                        break;

                    case XmlNodeType.EndElement:
                        if (inActiveBackgroundColor && r.Name.Equals("ActiveBackgroundColor"))
                            inActiveBackgroundColor = false;
                        else if (inNormalBackgroundColor && r.Name.Equals("NormalBackgroundColor"))
                            inNormalBackgroundColor = false;
                        else if (inNormalGridLineColor && r.Name.Equals("NormalGridLineColor"))
                            inNormalGridLineColor = false;
                        else if (inSelectedActiveBackgroundColor && r.Name.Equals("SelectedActiveBackgroundColor"))
                            inSelectedActiveBackgroundColor = false;
                        else if (inSelectedBackgroundColor && r.Name.Equals("SelectedBackgroundColor"))
                            inSelectedBackgroundColor = false;
                        else if (inSelectedGridLineColor && r.Name.Equals("SelectedGridLineColor"))
                            return true;
                        break;
                }
            }
            return true;
        }
        #endregion
	}
}
