/*
 * Paints column-header cells in a flat style and saves that style's colors and active font style.
 * PaintCell shrinks the cell to its content rectangle and hands it to the base painter. Unless
 * alignment is set, it then draws grid lines on the full rectangle through the abstract
 * PaintCellGridLine, and optionally the special active-selection mark that subclasses supply.
 * PaintBackground and PaintHeader check the header's state in the same order: mouse-over, active,
 * then containing a selection. That order picks the fill color, the text color and the font.
 * Settings are saved both through SerializationInfo and as XML, and both write only values that
 * differ from the static defaults, so readers leave missing values at their field initializers.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
	[Browsable(false)]
	public abstract class BaseHeaderFlatStyleRenderer : ColumnHeaderRenderer, ISpecialSelectionRenderer, IRenderer, IRenderCellGridLine, ISerializable, ISerializeSupport
	{
		private Color activeForeColor = BaseHeaderFlatStyleRenderer.DefaultActiveForeColor;
		private Color bottomLineActiveColor = BaseHeaderFlatStyleRenderer.DefaultBottomLineActiveColor;
		private Color containSelectBackColor = BaseHeaderFlatStyleRenderer.DefaultContainSelectBackColor;
		private Color gridLineNormalColor = BaseHeaderFlatStyleRenderer.DefaultGridLineNormalColor;
		private Color gridLineActiveColor = BaseHeaderFlatStyleRenderer.DefaultGridLineActiveColor;
		private Color activeMouseOverBackColor = BaseHeaderFlatStyleRenderer.DefaultActiveMouseOverBackColor;
		private Color activeSelectedBackColor = BaseHeaderFlatStyleRenderer.DefaultActiveSelectedBackColor;
		/// <summary>
		/// Read only by subclasses when they draw grid lines; it swaps the direction of the
		/// faded-line gradient. The binary form stores it only when true.
		/// </summary>
		private bool isGridLineGradientRevert;
		/// <summary>
		/// When true, PaintCell does not call PaintSpecialActiveSelection. Only the internal
		/// constructor sets it, and neither serializer stores it.
		/// </summary>
		internal bool SkipActiveSelection;
		/// <summary>
		/// Color.Empty means no override: PaintBackground falls through to appearance.BackColor,
		/// and neither serializer writes the value.
		/// </summary>
		private Color normalBackgroundColor = Color.Empty;
		private const FontStyle DefaultActiveFontStyle = FontStyle.Bold;
		/// <summary>
		/// Bold is the default that both serializers compare against; only a different style is
		/// written.
		/// </summary>
		private FontStyle activeFontStyle = FontStyle.Bold;
		
		[FpDescription("FlatHeaderRendererBase.ActiveForeColor")]
		[DefaultValue(typeof(Color), "33, 115, 70")]
		public Color ActiveForeColor
		{
			get
			{
				return activeForeColor;
			}
			set
			{
				activeForeColor = value;
				return;
			}
		}

		[DefaultValue(typeof(Color), "33, 115, 70")]
		[FpDescription("FlatHeaderRendererBase.BottomLineActiveColor")]
		internal Color BottomLineActiveColor
		{
			get
			{
				return bottomLineActiveColor;
			}
			set
			{
				bottomLineActiveColor = value;
				return;
			}
		}

		[FpDescription("FlatHeaderRendererBase.IsGridLineGradientRevert")]
		[DefaultValue(false)]
		internal bool IsGridLineGradientRevert
		{
			get
			{
				return isGridLineGradientRevert;
			}
			set
			{
				isGridLineGradientRevert = value;
				return;
			}
		}

		[FpDescription("FlatHeaderRendererBase.ContainSelectBackColor")]
		[DefaultValue(typeof(Color), "225, 225, 225")]
		public Color ContainSelectBackColor
		{
			get
			{
				return containSelectBackColor;
			}
			set
			{
				containSelectBackColor = value;
				return;
			}
		}

		[FpDescription("FlatHeaderRendererBase.GridLineNormalColor")]
		[DefaultValue(typeof(Color), "212, 212, 212")]
		public Color GridLineNormalColor
		{
			get
			{
				return gridLineNormalColor;
			}
			set
			{
				gridLineNormalColor = value;
				return;
			}
		}

		[DefaultValue(typeof(Color), "179, 179, 179")]
		[FpDescription("FlatHeaderRendererBase.GridLineActiveColor")]
		public Color GridLineActiveColor
		{
			get
			{
				return gridLineActiveColor;
			}
			set
			{
				gridLineActiveColor = value;
				return;
			}
		}

		[FpDescription("FlatHeaderRendererBase.ActiveMouseOverBackColor")]
		[DefaultValue(typeof(Color), "159, 213, 183")]
		public Color ActiveMouseOverBackColor
		{
			get
			{
				return activeMouseOverBackColor;
			}
			set
			{
				activeMouseOverBackColor = value;
				return;
			}
		}

		[FpDescription("FlatHeaderRendererBase.ActiveSelectedBackColor")]
		[DefaultValue(typeof(Color), "211, 240, 224")]
		public Color ActiveSelectedBackColor
		{
			get
			{
				return activeSelectedBackColor;
			}
			set
			{
				activeSelectedBackColor = value;
				return;
			}
		}

		/// <summary>
		/// An empty string here means Color.Empty, the value that switches this override off.
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[FpDescription("FlatHeaderRendererBase.NormalBackgroundColor")]
		public Color NormalBackgroundColor
		{
			get
			{
				return normalBackgroundColor;
			}
			set
			{
				normalBackgroundColor = value;
				return;
			}
		}
		
		[FpDescription("FlatHeaderRendererBase.ActiveFontStyle")]
		[DefaultValue(typeof(FontStyle), "Bold")]
		public FontStyle ActiveFontStyle
		{
			get
			{
				return activeFontStyle;
			}
			set
			{
				activeFontStyle = value;
				return;
			}
		}

		public BaseHeaderFlatStyleRenderer()
		{
			return;
		}
		
		/// <summary>
		/// Walks every stored entry and matches it by name, ignoring names it does not know. Fields
		/// with no entry keep their initializer defaults, which agrees with GetObjectData leaving
		/// default values out. Both the continue statements and the final break go on to the next
		/// entry.
		/// </summary>
		protected BaseHeaderFlatStyleRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			SerializationInfoEnumerator enumerator = info.GetEnumerator();
			
			while (enumerator.MoveNext())
			{
				SerializationEntry serializationEntry = enumerator.Current;
				
				string name;
				if ((name = serializationEntry.Name) != null)
				{
					switch (name)
					{
						case "ActiveForeColor":
							this.activeForeColor = (Color)serializationEntry.Value;
							continue;
						case "BottomLineActiveColor":
							this.bottomLineActiveColor = (Color)serializationEntry.Value;
							continue;
						case "IsGridLineGradientRevert":
							this.isGridLineGradientRevert = (bool)serializationEntry.Value;
							continue;
						case "ContainSelectBackColor":
							this.containSelectBackColor = (Color)serializationEntry.Value;
							continue;
						case "GridLineNormalColor":
							this.gridLineNormalColor = (Color)serializationEntry.Value;
							continue;
						case "GridLineActiveColor":
							this.gridLineActiveColor = (Color)serializationEntry.Value;
							continue;
						case "ActiveMouseOverBackColor":
							this.activeMouseOverBackColor = (Color)serializationEntry.Value;
							continue;
						case "ActiveSelectedBackColor":
							this.activeSelectedBackColor = (Color)serializationEntry.Value;
							continue;
						case "NormalBackgroundColor":
							this.normalBackgroundColor = (Color)serializationEntry.Value;
							continue;
						case "ActiveFontStyle":
							this.activeFontStyle = (FontStyle)serializationEntry.Value;
							break;
					}
				}
			}
			return;
		}

		/// <summary>
		/// Sets SkipActiveSelection, which the public constructors leave false. The scale argument
		/// goes straight to the base renderer.
		/// </summary>
		internal BaseHeaderFlatStyleRenderer(bool skipActiveSelection, bool? scale) : base(scale)
		{
			this.SkipActiveSelection = skipActiveSelection;
			return;
		}
		
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// Comparing with ToArgb means a color counts as default when its ARGB is equal, even
			// if it is a named color. For example, Color.FromArgb(33, 115, 70) is not written.
			if (this.activeForeColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultActiveForeColor.ToArgb())
			{
				info.AddValue("ActiveForeColor", this.activeForeColor);
			}
			if (this.bottomLineActiveColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultBottomLineActiveColor.ToArgb())
			{
				info.AddValue("BottomLineActiveColor", this.bottomLineActiveColor);
			}
			if (this.isGridLineGradientRevert)
			{
				info.AddValue("IsGridLineGradientRevert", this.isGridLineGradientRevert);
			}
			if (this.containSelectBackColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultContainSelectBackColor.ToArgb())
			{
				info.AddValue("ContainSelectBackColor", this.containSelectBackColor);
			}
			if (this.gridLineNormalColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultGridLineNormalColor.ToArgb())
			{
				info.AddValue("GridLineNormalColor", this.gridLineNormalColor);
			}
			if (this.gridLineActiveColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultGridLineActiveColor.ToArgb())
			{
				info.AddValue("GridLineActiveColor", this.gridLineActiveColor);
			}
			if (this.activeMouseOverBackColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultActiveMouseOverBackColor.ToArgb())
			{
				info.AddValue("ActiveMouseOverBackColor", this.activeMouseOverBackColor);
			}
			if (this.activeSelectedBackColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultActiveSelectedBackColor.ToArgb())
			{
				info.AddValue("ActiveSelectedBackColor", this.activeSelectedBackColor);
			}
			if (!this.normalBackgroundColor.IsEmpty)
			{
				info.AddValue("NormalBackgroundColor", this.normalBackgroundColor);
			}
			if (this.activeFontStyle != FontStyle.Bold)
			{
				info.AddValue("ActiveFontStyle", this.activeFontStyle);
			}
			return;
		}
		
		/// <summary>
		/// The base painter gets only the content rectangle, but grid lines and the selection mark
		/// use the full r, so they sit on the outer edge of the cell.
		/// </summary>
		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			Rectangle rectangle = this.GetContentRectangle(r, appearance);
			base.PaintCell(g, rectangle, appearance, value, isSelected, isLocked, zoomFactor);
			if (!appearance.isAlignmentSet)
			{
				// Skipped entirely when the appearance has alignment set, and the active selection
				// is skipped as well.
				this.PaintCellGridLine(g, r.X, r.Y, r.Width, r.Height, appearance);
				if (!this.SkipActiveSelection)
				{
					this.PaintSpecialActiveSelection(g, r, this.BottomLineActiveColor, appearance);
				}
			}
		}

		public abstract void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance);
		
		/// <summary>
		/// Chooses one fill color by priority: mouse-over, then active, then containing a
		/// selection, then NormalBackgroundColor, then appearance.BackColor. In the first three
		/// cases a non-empty color on appearance wins over this renderer's property.
		/// </summary>
		protected override void PaintBackground(Graphics g, ref bool useXpStyles, bool toscreen, bool pressed, bool focus, Rectangle r, int dpx, int dpy, VisualStyles style, bool rightToLeft, Color backColor)
		{
			useXpStyles = VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
			SolidBrush backBrush = null;
			if (appearance.MouseOver)
			{
				if (!appearance.gridForeColor.IsEmpty)
				{
					backBrush = new SolidBrush(appearance.gridForeColor);
				}
				else
				{
					// Only the RGB parts are compared, and alpha is ignored. When the mouse-over
					// color has the same RGB as the default active fore color, a fixed color with
					// lower R, G and B (10, 99, 50) is used instead.
					if (this.ActiveMouseOverBackColor.R == 33 && this.ActiveMouseOverBackColor.G == 115 && this.ActiveMouseOverBackColor.B == 70)
					{
						backBrush = new SolidBrush(Color.FromArgb(10, 99, 50));
					}
					else
					{
						backBrush = new SolidBrush(this.ActiveMouseOverBackColor);
					}
				}
			}
			else if (appearance.ShowActive)
			{
				Color color;
				if (appearance.gridBackColor.IsEmpty)
				{
					color = this.ActiveSelectedBackColor;
				}
				else
				{
					color = appearance.gridBackColor;
				}
				backBrush = new SolidBrush(color);
			}
			else if (appearance.ContainsSelection)
			{
				Color color = (appearance.headerBackColor.IsEmpty ? this.ContainSelectBackColor : appearance.headerBackColor);
				backBrush = new SolidBrush(color);
			}
			else if (!this.NormalBackgroundColor.IsEmpty)
			{
				Color color = this.NormalBackgroundColor;
				// Of all the branches, only this one converts its color to grayscale for grayscale
				// appearances.
				backBrush = new SolidBrush(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(color) : color);
			}
			else
			{
				backBrush = new SolidBrush(appearance.BackColor);
			}
			bool clipChanged = false;
			RectangleF clipBounds = g.ClipBounds;
			// With lock or selection set, the fill is stretched over the grid-line band. Take r
			// already clipped to 100×20 and thicknesses {1,1,1,1}. A lock makes it 102 wide, and
			// in right-to-left it shifts left by 1. A selection makes it 22 tall.
			if (!appearance.isAlignmentSet && (appearance.isLockSet || appearance.isSelectionSet))
			{
				int[] gridLineThickness = this.GridLineThickness;
				// A null thickness array leaves the clip alone, so the fill uses r unchanged.
				if (gridLineThickness != null)
				{
					int left = gridLineThickness[0];
					int top = gridLineThickness[1];
					int right = gridLineThickness[2];
					int bottom = gridLineThickness[3];
					clipChanged = true;
					// The rectangle is trimmed to the current clip first, so it grows only by the
					// thickness past the visible area.
					r.Intersect(Rectangle.Round(clipBounds));
					if (appearance.isLockSet)
					{
						r.Width += left + right;
						if (appearance.RightToLeft)
						{
							r.Offset(-right, 0);
						}
					}
					if (appearance.isSelectionSet)
					{
						r.Height += top + bottom;
					}
					// The new clip is the enlarged rectangle, which can be larger than the old
					// clip; this is what lets the fill cover the grid-line band.
					g.SetClip(r);
				}
			}
			g.FillRectangle(backBrush, RectangleClamp.ClampRectangle(r));
			// The brush is created on every call and released right after the single fill.
			backBrush.Dispose();
			if (clipChanged)
			{
				// Puts back the clip saved before the change, so later painting is not affected by
				// the enlarged region.
				g.SetClip(clipBounds);
			}
		}
		
		public override void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font, HorizontalAlignment halign, VerticalAlignment valign, bool pressed, bool focus, string text, string textDown, ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor, Image pictUp, Image pictDown, bool bLocked, HotkeyPrefix prefix, VisualStyles style, bool mouseOver, bool rightToLeft, Appearance appearance, double textRotationAngle, float zoomFactor)
		{
			// True for an active header or one containing a selection. Mouse-over by itself does
			// not count, so a hovered plain header keeps the caller's foreColor unless
			// rowBackColor is set.
			bool isHighlighted = appearance.ShowActive || appearance.ContainsSelection;
			Font highlightFont = null;
			// The text-color checks follow the same state order as PaintBackground. In each state
			// one field of appearance overrides ActiveForeColor: rowBackColor for mouse-over,
			// headerForeColor for active, and rowForeColor for containing a selection.
			if (mouseOver)
			{
				if (!appearance.rowBackColor.IsEmpty)
				{
					foreColor = appearance.rowBackColor;
				}
				else if (isHighlighted)
				{
					foreColor = this.ActiveForeColor;
				}
			}
			else if (appearance.ShowActive)
			{
				if (!appearance.headerForeColor.IsEmpty)
				{
					foreColor = appearance.headerForeColor;
				}
				else if (isHighlighted)
				{
					foreColor = this.ActiveForeColor;
				}
			}
			else if (appearance.ContainsSelection)
			{
				if (!appearance.rowForeColor.IsEmpty)
				{
					foreColor = appearance.rowForeColor;
				}
				else if (isHighlighted)
				{
					foreColor = this.ActiveForeColor;
				}
			}
			if (isHighlighted && !string.IsNullOrEmpty(text))
			{
				// The highlight font is a copy of the original that uses ActiveFontStyle. It is
				// created only when there is text to draw, and disposed after the base call.
				highlightFont = new Font(font.Name, font.Size, this.ActiveFontStyle, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
			}
			// The focus flag is always cleared, so the base painter never draws a focused look for
			// these headers.
			focus = false;
			base.PaintHeader(g, r, rectTextIn, backColor, foreColor, (highlightFont != null) ? highlightFont : font, halign, valign, pressed, focus, text, textDown, nAlign, textOrientation, wordWrap, shadowSize, darkColor, lightColor, pictUp, pictDown, bLocked, prefix, style, mouseOver, rightToLeft, appearance, textRotationAngle, zoomFactor);
			if (highlightFont != null)
			{
				highlightFont.Dispose();
			}
			return;
		}
		
		/// <summary>
		/// Draws nothing here; subclasses override it to add a selection mark. PaintCell calls it
		/// unless SkipActiveSelection is set.
		/// </summary>
		protected virtual void PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
		{
		}
		
		/// <summary>
		/// Null means this renderer has no extra selection region. It should match whatever
		/// PaintSpecialActiveSelection draws in an override.
		/// </summary>
		protected virtual Region GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
		{
			return null;
		}
		
        /// <summary>
        /// The explicit interface members forward to the protected virtuals, so callers holding the
        /// interface reach subclass overrides.
        /// </summary>
        void ISpecialSelectionRenderer.PaintSpecialActiveSelection(Graphics g, Rectangle r, Color color, Appearance appearance)
        {
            this.PaintSpecialActiveSelection(g, r, color, appearance);
        }
        
        Region ISpecialSelectionRenderer.GetPaintSpecialActiveSelectionRegion(Rectangle r, Appearance appearance)
        {
            return this.GetPaintSpecialActiveSelectionRegion(r, appearance);
        }
        
        bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			return this.Serialize(writer);
		}
		
		/// <summary>
		/// Writes the base renderer's elements first, then one element for each color that differs
		/// from its default by ARGB. It adds NormalBackgroundColor only when it is not empty, and
		/// ActiveFontStyle only when it is not Bold. It always returns true.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Serialize(XmlTextWriter w)
		{
			base.Serialize(w);
			if (this.activeForeColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultActiveForeColor.ToArgb())
			{
				Serializer.SerializeColor(this.activeForeColor, "ActiveForeColor", w);
			}
			if (this.bottomLineActiveColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultBottomLineActiveColor.ToArgb())
			{
				Serializer.SerializeColor(this.bottomLineActiveColor, "BottomLineActiveColor", w);
			}
			if (this.containSelectBackColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultContainSelectBackColor.ToArgb())
			{
				Serializer.SerializeColor(this.containSelectBackColor, "ContainSelectBackColor", w);
			}
			if (this.gridLineNormalColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultGridLineNormalColor.ToArgb())
			{
				Serializer.SerializeColor(this.gridLineNormalColor, "GridLineNormalColor", w);
			}
			if (this.gridLineActiveColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultGridLineActiveColor.ToArgb())
			{
				Serializer.SerializeColor(this.gridLineActiveColor, "GridLineActiveColor", w);
			}
			if (this.activeMouseOverBackColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultActiveMouseOverBackColor.ToArgb())
			{
				Serializer.SerializeColor(this.activeMouseOverBackColor, "ActiveMouseOverBackColor", w);
			}
			if (this.activeSelectedBackColor.ToArgb() != BaseHeaderFlatStyleRenderer.DefaultActiveSelectedBackColor.ToArgb())
			{
				Serializer.SerializeColor(this.activeSelectedBackColor, "ActiveSelectedBackColor", w);
			}
			if (!this.normalBackgroundColor.IsEmpty)
			{
				Serializer.SerializeColor(this.normalBackgroundColor, "NormalBackgroundColor", w);
			}
			if (this.activeFontStyle != FontStyle.Bold)
			{
				Serializer.SerializeEnum(this.activeFontStyle, "ActiveFontStyle", w);
			}
			return true;
		}
		
		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			return this.Deserialize(reader);
		}
		
		/// <summary>
		/// After the base reads its part, this reads nodes one at a time. A flag per element
		/// records which element the reader is inside, and each text node's value is parsed into
		/// the field whose flag is set.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override bool Deserialize(XmlNodeReader r)
		{
			base.Deserialize(r);
			bool readNext = true;
			bool inActiveForeColor = false;
			bool inBottomLineActiveColor = false;
			bool inContainSelectBackColor = false;
			bool inGridLineNormalColor = false;
			bool inGridLineActiveColor = false;
			bool inActiveMouseOverBackColor = false;
			bool inActiveSelectedBackColor = false;
			bool inNormalBackgroundColor = false;
			bool inActiveFontStyle = false;
			for (;;)
			{
				if (readNext)
				{
					// Running out of nodes ends the loop, and the method still reports success.
					if (!r.Read())
					{
						break;
					}
				}
				else
				{
					readNext = true;
				}
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("ActiveForeColor"))
						{
							inActiveForeColor = true;
						}
						if (r.Name.Equals("BottomLineActiveColor"))
						{
							inBottomLineActiveColor = true;
						}
						if (r.Name.Equals("ContainSelectBackColor"))
						{
							inContainSelectBackColor = true;
						}
						if (r.Name.Equals("GridLineNormalColor"))
						{
							inGridLineNormalColor = true;
						}
						if (r.Name.Equals("GridLineActiveColor"))
						{
							inGridLineActiveColor = true;
						}
						if (r.Name.Equals("ActiveMouseOverBackColor"))
						{
							inActiveMouseOverBackColor = true;
						}
						if (r.Name.Equals("ActiveSelectedBackColor"))
						{
							inActiveSelectedBackColor = true;
						}
						if (r.Name.Equals("NormalBackgroundColor"))
						{
							inNormalBackgroundColor = true;
						}
						if (r.Name.Equals("ActiveFontStyle"))
						{
							inActiveFontStyle = true;
						}
						break;
					case XmlNodeType.Text:
						if (inActiveForeColor)
						{
							this.activeForeColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inBottomLineActiveColor)
						{
							this.bottomLineActiveColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inContainSelectBackColor)
						{
							this.containSelectBackColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inGridLineNormalColor)
						{
							this.gridLineNormalColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inGridLineActiveColor)
						{
							this.gridLineActiveColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inActiveMouseOverBackColor)
						{
							this.activeMouseOverBackColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inActiveSelectedBackColor)
						{
							this.activeSelectedBackColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inNormalBackgroundColor)
						{
							this.normalBackgroundColor = Serializer.DeserializeColorValue(r.Value);
						}
						if (inActiveFontStyle)
						{
							this.activeFontStyle = (FontStyle)Serializer.DeserializeEnumValue(r.Value, typeof(FontStyle));
						}
						break;
					case XmlNodeType.EndElement:
						if (inActiveForeColor && r.Name.Equals("ActiveForeColor"))
						{
							inActiveForeColor = false;
						}
						if (inBottomLineActiveColor && r.Name.Equals("BottomLineActiveColor"))
						{
							inBottomLineActiveColor = false;
						}
						if (inContainSelectBackColor && r.Name.Equals("ContainSelectBackColor"))
						{
							inContainSelectBackColor = false;
						}
						if (inGridLineNormalColor && r.Name.Equals("GridLineNormalColor"))
						{
							inGridLineNormalColor = false;
						}
						if (inGridLineActiveColor && r.Name.Equals("GridLineActiveColor"))
						{
							inGridLineActiveColor = false;
						}
						if (inActiveMouseOverBackColor && r.Name.Equals("ActiveMouseOverBackColor"))
						{
							inActiveMouseOverBackColor = false;
						}
						if (inActiveSelectedBackColor && r.Name.Equals("ActiveSelectedBackColor"))
						{
							inActiveSelectedBackColor = false;
						}
						if (inNormalBackgroundColor && r.Name.Equals("NormalBackgroundColor"))
						{
							inNormalBackgroundColor = false;
						}
						// Reading stops as soon as ActiveFontStyle closes. That element is written
						// only for a non-Bold style, so otherwise the loop goes on until Read
						// returns false.
						if (inActiveFontStyle && r.Name.Equals("ActiveFontStyle"))
						{
							return true;
						}
						break;
				}
			}
			return true;
		}
		
		/// <summary>
		/// The shared defaults: the property initializers, the [DefaultValue] attributes and both
		/// serializers' equality checks all use these values. The first two are the same ARGB, and
		/// PaintBackground also tests for that ARGB.
		/// </summary>
		private static Color DefaultActiveForeColor = Color.FromArgb(33, 115, 70);
		
		private static Color DefaultBottomLineActiveColor = Color.FromArgb(33, 115, 70);
		
		private static Color DefaultContainSelectBackColor = Color.FromArgb(225, 225, 225);
		
		private static Color DefaultGridLineNormalColor = Color.FromArgb(212, 212, 212);
		
		private static Color DefaultGridLineActiveColor = Color.FromArgb(179, 179, 179);
		
		private static Color DefaultActiveMouseOverBackColor = Color.FromArgb(159, 213, 183);
		
		private static Color DefaultActiveSelectedBackColor = Color.FromArgb(211, 240, 224);
	}
}
