/*
 * Paints the sheet corner cell and carries its three colours. PaintCell chooses the background
 * (the normal colour, or the appearance back colour when the normal colour is empty, replaced by
 * the active colour under selection, then grayed if needed). It paints the text face inside the
 * grid-line margins and then fills the trailing and bottom strips through PaintCellGridLine. The
 * colours live in three fields behind plain properties. They are saved and restored in two ways:
 * binary serialization (GetObjectData paired with the deserialization constructor) and XML
 * (Serialize paired with Deserialize), each using its own key names.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Sheet corner painter of the enhanced header style: the corner takes the normal background
	/// (empty follows the appearance), the active background while it is selected (the whole sheet
	/// is), and grid lines in the normal grid line colour on its trailing and bottom edges, like the
	/// enhanced row and column headers beside it. The three colours round-trip through binary and
	/// XML serialization.
	/// </summary>
	[Serializable]
	[DesignerSerializer("GrapeCity.Win.Spread.Design.Surface.Core.IRendererCodeDomSerializer, GrapeCity.Win.Spread.Design.Surface.Core, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	[TypeConverter(typeof(RendererTypeConverter))]
	public class EnhancedCornerRenderer : CornerRenderer, IRenderCellGridLine, ISerializable, ISerializeSupport
	{
		private Color activeBackgroundColor = Color.FromArgb(187, 196, 209);
		/// <summary>
		/// Empty is the default and makes PaintCell fall back to the appearance back colour.
		/// </summary>
		private Color normalColor = Color.Empty;
		private Color gridlineNormalColor = Color.FromArgb(158, 182, 206);

		public EnhancedCornerRenderer(Color activeBackgroundColor, Color normalBackgroundColor, Color normalGridLineColor)
		{
			this.ActiveBackgroundColor = activeBackgroundColor;
			this.NormalBackgroundColor = normalBackgroundColor;
			this.NormalGridLineColor = normalGridLineColor;
		}

		public EnhancedCornerRenderer()
		{
		}

		/// <summary>
		/// EnhancedCornerRenderer deserialization constructor
		/// </summary>
		protected EnhancedCornerRenderer(SerializationInfo info, StreamingContext context)
		{
			// Expects all three keys; they are the ones GetObjectData writes.
			activeBackgroundColor = (Color)info.GetValue("activeBackgroundColor", typeof(Color));
			normalColor = (Color)info.GetValue("normalColor", typeof(Color));
			gridlineNormalColor = (Color)info.GetValue("gridlineNormalColor", typeof(Color));
		}

		/// <summary>
		/// The default value matches the field initializer; the setters accept any colour,
		/// including Empty.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color), "187, 196, 209")]
		[FpDescription("EnhancedCornerRenderer.ActiveBackgroundColor")]
		public Color ActiveBackgroundColor
		{
			get { return activeBackgroundColor; }
			set { activeBackgroundColor = value; }
		}

		[DefaultValue(typeof(System.Drawing.Color), "")]
		[FpDescription("EnhancedCornerRenderer.NormalBackgroundColor")]
		public Color NormalBackgroundColor
		{
			get { return normalColor; }
			set { normalColor = value; }
		}

		[DefaultValue(typeof(System.Drawing.Color), "158, 182, 206")]
		[FpDescription("EnhancedCornerRenderer.NormalGridLineColor")]
		public Color NormalGridLineColor
		{
			get { return gridlineNormalColor; }
			set { gridlineNormalColor = value; }
		}

		public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
		{
			// Selection outranks the normal colour: with normalColor empty and a white appearance
			// the face is white, but if the cell or appearance reports selection it becomes
			// activeBackgroundColor. Graying is applied last, to whichever colour won.
			Color back = normalColor.IsEmpty ? appearance.BackColor : normalColor;
			if (isSelected || appearance.ContainsSelection)
				back = activeBackgroundColor;
			if (appearance.IsGrayscale)
				back = ElementWindowless.ToGrayscale(back);

			Font font = appearance.Font;
			// Only the scaled font is disposed at the end; at zoom 1 the appearance font is used
			// and left alone.
			if (zoomFactor != 1)
				font = FontScaler.Scale(font, zoomFactor);
			// The face is painted inside the grid line strips; the lines use the full cell.
			this.appearance = appearance;
			// The face is the cell shrunk by the margins; if nothing remains it is skipped, but
			// the grid lines are still drawn.
			Rectangle face = AdjustCellBounds(r, appearance.RightToLeft);
			if (face.Width > 0 && face.Height > 0)
			{
				PaintCorner(g, face, back, appearance.ForeColor, font,
					ToHorizontalAlignment(appearance.HorizontalAlignment), ToVerticalAlignment(appearance.VerticalAlignment),
					value != null ? value.ToString() : string.Empty, TextOrientation.TextHorizontal, true, HotkeyPrefix.None,
					StringTrimming.None, VisualStyles.Off, appearance.MouseOver, appearance.RightToLeft, zoomFactor);
			}
			// Drawn after the face, over the full cell, so the strips lie on the cell's outer
			// edges.
			PaintCellGridLine(g, r.X, r.Y, r.Width, r.Height, appearance);
			if (zoomFactor != 1)
				font.Dispose();
		}

		public void PaintCellGridLine(Graphics g, int x, int y, int width, int height, Appearance appearance)
		{
			// Element 2 is taken as the trailing strip width and element 3 as the bottom strip
			// height.
			int[] insets = CellMargins;
			Color color = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(gridlineNormalColor) : gridlineNormalColor;
			using (SolidBrush brush = new SolidBrush(color))
			{
				// In right-to-left layout the trailing edge is the left one. Otherwise, with x 0,
				// width 50 and a 1-pixel margin, the strip starts at 49.
				g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(appearance.RightToLeft ? x : x + width - insets[2], y, insets[2], height));
				g.FillRectangle(brush, RectangleClamp.CreateClampedRectangle(x, y + height - insets[3], width, insets[3]));
			}
		}

		/// <summary>
		/// Keys must match those read by the deserialization constructor.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data is added first, then the three colours under the keys the constructor
			// reads.
			GetObjectData(info, context);
			info.AddValue("activeBackgroundColor", activeBackgroundColor);
			info.AddValue("normalColor", normalColor);
			info.AddValue("gridlineNormalColor", gridlineNormalColor);
		}

		public override string ToString()
		{
			return "EnhancedCornerRenderer";
		}

		#region ISerialize

		bool ISerializeSupport.Serialize(XmlTextWriter w)
		{
			// The base writes its part before the three colour elements, whose names Deserialize
			// matches.
			base.Serialize(w);
			Serializer.SerializeColor(activeBackgroundColor, "ActiveBackgroundColor", w);
			Serializer.SerializeColor(normalColor, "NormalBackgroundColor", w);
			Serializer.SerializeColor(gridlineNormalColor, "NormalGridLineColor", w);
			return true;
		}

		/// <summary>
		/// Reads the colours written by Serialize; the end tag of NormalGridLineColor (written last)
		/// ends the read.
		/// </summary>
		bool ISerializeSupport.Deserialize(XmlNodeReader r)
		{
			base.Deserialize(r);
			// Name of the element whose text is being read; null between elements.
			string current = null;
			while (r.Read())
			{
				switch (r.NodeType)
				{
					case XmlNodeType.Element:
						current = r.Name;
						break;
					case XmlNodeType.Text:
						if (current == "ActiveBackgroundColor")
							activeBackgroundColor = Serializer.DeserializeColorValue(r.Value);
						else if (current == "NormalBackgroundColor")
							normalColor = Serializer.DeserializeColorValue(r.Value);
						else if (current == "NormalGridLineColor")
							gridlineNormalColor = Serializer.DeserializeColorValue(r.Value);
						break;
					// Any other end tag clears current, so later text is not taken for the element
					// just closed.
					case XmlNodeType.EndElement:
						// Stops at this renderer's last element so the reader is left for whatever
						// follows.
						if (r.Name == "NormalGridLineColor")
							return true;
						current = null;
						break;
				}
			}
			// When the input ends without that end tag, colours not found keep their prior values.
			return true;
		}

		#endregion ISerialize
	}
}
