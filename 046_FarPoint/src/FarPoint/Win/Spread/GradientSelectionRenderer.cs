/*
 * Paints a selection area as a two-color linear gradient whose alpha comes from one opacity value,
 * and saves and restores its settings as XML elements. The two colors, the gradient mode and the
 * opacity are its only state; the constructors set them, the properties expose them, and
 * PaintSelection, Serialize and Deserialize read or write them. Deserialize recognizes the same
 * four element names that Serialize writes.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Specifies renderer attributes for selection support in gradient mode.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(GradientSelectionRendererConverter))]
	[DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class GradientSelectionRenderer : ISelectionRenderer, ISerializeSupport
	{
		#region Constructors / Destructor
		/// <summary>
		/// Passes opacity 30, which matches the DefaultValue on Opacity.
		/// </summary>
		public GradientSelectionRenderer() : this(Color.FromArgb(50,60,97), Color.FromArgb(100,110,170), LinearGradientMode.Vertical, 30) { }
		public GradientSelectionRenderer(System.Drawing.Color color1, System.Drawing.Color color2, System.Drawing.Drawing2D.LinearGradientMode mode, int opacity)
		{
			this.color1 = color1;
			this.color2 = color2;
			this.mode = mode;
			// An out-of-range opacity is not rejected here as in the setter; it falls back to 255,
			// so both -5 and 300 become fully opaque.
			_opacity = ((opacity >= 0) && (opacity <= 255) ? opacity : 255);
		}
		#endregion

		#region Methods

		#region Serialize/Deserialize
		bool ISerializeSupport.Serialize(System.Xml.XmlTextWriter xmlWriter)
		{
			Serializer.SerializeColor(color1, "Color1", xmlWriter);
			Serializer.SerializeColor(color2, "Color2",xmlWriter);
			Serializer.SerializeEnum(mode, "LinearGradientMode", xmlWriter);
			// Invariant culture writes the number in the plain form that XmlConvert.ToInt32 reads
			// back in Deserialize.
			xmlWriter.WriteElementString("Opacity",_opacity.ToString(System.Globalization.CultureInfo.InvariantCulture));
			return true;
		}

		bool ISerializeSupport.Deserialize(System.Xml.XmlNodeReader xmlReader)
		{
			bool more=true;
			bool deserializeColor1=false;
			bool deserializeColor2=false;
			bool deserializeLGM=false;
			bool deserializeOp=false;
			// The loop reads nodes until the reader runs out; more is always true at the check, so
			// each pass calls Read.
			while(!more || xmlReader.Read())
			{
				more = true;
				switch (xmlReader.NodeType)
				{
					// A start element sets a flag naming the value that the next text node belongs
					// to.
					case XmlNodeType.Element:
						if (xmlReader.Name.Equals("Color1"))
							deserializeColor1=true;
						else if (xmlReader.Name.Equals("Color2"))
							deserializeColor2=true;
						else if (xmlReader.Name.Equals("LinearGradientMode"))
							deserializeLGM=true;
						else if (xmlReader.Name.Equals("Opacity"))
							deserializeOp=true;
						break;
					// Text goes to the first set flag, checked in the order mode, Color1, Color2,
					// Opacity.
					case XmlNodeType.Text:
						if(deserializeLGM)
							mode=(LinearGradientMode)Serializer.DeserializeEnumValue(xmlReader.Value,typeof(LinearGradientMode));
						else if(deserializeColor1)
							color1=Serializer.DeserializeColorValue(xmlReader.Value);
						else if(deserializeColor2)
							color2=Serializer.DeserializeColorValue(xmlReader.Value);
						else if(deserializeOp)
							_opacity=XmlConvert.ToInt32(xmlReader.Value);
						break;
					// A flag is cleared only when the end tag has that flag's own element name, so
					// other end tags leave it set.
					case XmlNodeType.EndElement:
						if(deserializeColor1 && xmlReader.Name.Equals("Color1"))
							deserializeColor1=false;
						else if(deserializeColor2 && xmlReader.Name.Equals("Color2"))
							deserializeColor2=false;
						else if(deserializeLGM && xmlReader.Name.Equals("LinearGradientMode"))
							deserializeLGM=false;
						else if(deserializeOp)
						{
							if (xmlReader.Name.Equals("Opacity"))
								deserializeOp=false;
						}
						break;
				}
			}
			return true;
		}
		#endregion

		#endregion

		#region Properties

		[DefaultValue(30)]
		[FpDescriptionAttribute("GradientSelectionRenderer.Opacity")]
		public int Opacity
		{
			get { return _opacity; }
			set
			{
				// The range 0 to 255 is the alpha byte range; values outside it throw here, while
				// the constructor replaces them with 255.
				if ((0 <= value) && (value <= 255))
					_opacity = value;
				else
					throw new ArgumentOutOfRangeException();
			}
		}

		[DefaultValue(LinearGradientMode.Vertical)]
		[FpDescriptionAttribute("GradientSelectionRenderer.LinearGradientMode")]
		public System.Drawing.Drawing2D.LinearGradientMode LinearGradientMode
		{
			get { return mode; }
			set { mode = value; }
		}

		[DefaultValue(typeof(Color),"50, 60, 97")]
		[FpDescriptionAttribute("GradientSelectionRenderer.Color1")]
		public System.Drawing.Color Color1
		{
			get { return color1; }
			set { color1 = value; }
		}

		[DefaultValue(typeof(Color),"100,110,170")]
		[FpDescriptionAttribute("GradientSelectionRenderer.Color2")]
		public System.Drawing.Color Color2
		{
			get { return color2; }
			set { color2 = value; }
		}

		#endregion

		#region Painting
		public void PaintSelection(Graphics g, int x, int y, int width, int height)
		{
			// A zero or negative size paints nothing, and a LinearGradientBrush cannot be built on
			// a rectangle with zero width or height.
			if (width>0 && height>0)
			{
				// Only the RGB parts of the stored colors are used and their alpha is replaced, so
				// opacity 30 with the default first color gives ARGB(30, 50, 60, 97).
				System.Drawing.Color color1 = System.Drawing.Color.FromArgb(_opacity, this.color1.R, this.color1.G, this.color1.B);
				System.Drawing.Color color2 = System.Drawing.Color.FromArgb(_opacity, this.color2.R, this.color2.G, this.color2.B);

				// The brush rectangle equals the filled area, so the gradient runs exactly from
				// one edge of the selection to the other.
				System.Drawing.Brush brush = new LinearGradientBrush(new Rectangle(x, y, width, height),
					color1, color2, mode);
				g.FillRectangle(brush, x, y, width, height);
				brush.Dispose();
			}
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return "GradientSelectionRenderer";
		}
		#endregion

		#region Fields
		/// <summary>
		/// The stored alpha of these colors is ignored when painting, and only their RGB parts are
		/// used.
		/// </summary>
		private System.Drawing.Color color1,color2;
		private LinearGradientMode mode;
		private int _opacity;
        #endregion
	}
}
