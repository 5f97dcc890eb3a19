using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Globalization;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Renders cell selections using a gradient with semi-transparency.
	/// 以渐变色和透明度来绘制选区
	/// </summary>
	[Serializable(), TypeConverter(typeof(GradientSelectionRendererConverter)),
		DesignerSerializer("FarPoint.Win.Design.InstanceDescriptorCodeDomSerializer, FarPoint.Win.Design, Version=19.0.4800.2026, Culture=neutral, PublicKeyToken=a5fa960294d899e7","System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
	public class GradientSelectionRenderer : ISelectionRenderer, ISerializeSupport
	{
		private Color color1;
		
		private Color color2;

		private LinearGradientMode linearGradientMode;

		private int opacity;

		#region ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="GradientSelectionRenderer"/>
		/// </summary>
		public GradientSelectionRenderer()
			:this(Color.FromArgb(50, 60, 97), Color.FromArgb(100, 110, 170),LinearGradientMode.Vertical,30){}

		/// <summary>
		/// Initializes a new instance of the <see cref="GradientSelectionRenderer"/> class with the specified
		/// gradient colors, LinearGradientMode,opacity value.
		/// </summary>
		/// <param name="color1">The initial gradient color.</param>
		/// <param name="color2">The final gradient color.</param>
		/// <param name="mode"> A <see cref="LinearGradientMode"/> that specifies the direction of the gradient</param>
		/// <param name="opacity"> 半透明，Opacity ranging from 0 to 255.</param>
		public GradientSelectionRenderer(Color color1, Color color2, LinearGradientMode mode, int opacity)
		{
			// Arguments are stored as given; only their RGB parts reach the brush, because
			// PaintSelection replaces the alpha of both colours with the opacity.
			this.color1 = color1;
			this.color2 = color2;
			this.linearGradientMode=mode;
			// An out-of-range opacity falls back to 255 (fully opaque) here, whereas the Opacity
			// setter throws instead; for example, -1 or 300 passed in becomes 255.
			this.opacity = (opacity >= 0 && opacity <= 255) ? opacity : 255;
		}
		#endregion

		//---------------------------------------------------------

		#region Properties

		/// <summary>
		/// Gets or sets the <see cref="LinearGradientMode"/> that specifies the direction of the gradient.
		/// </summary>
		[DefaultValue(LinearGradientMode.Vertical)]
		[FpDescription("GradientSelectionRenderer.LinearGradientMode")]
		public LinearGradientMode LinearGradientMode
		{
			get {return this.linearGradientMode;}
			set { this.linearGradientMode = value;}
		}

		/// <summary>
		/// Gets or sets a <see cref="Color1"/> that specifies the first Gradient color.
		/// </summary>
		[DefaultValue(typeof(Color), "50, 60, 97")]
		[FpDescription("GradientSelectionRenderer.Color1")]
		public Color Color1
		{
			get {return this.color1;}
			set {this.color1 = value;}
		}

		/// <summary>
		/// Gets or sets a <see cref="Color2"/> that specifies the second Gradient color.
		/// </summary>
		[DefaultValue(typeof(Color), "100,110,170")]
		[FpDescription("GradientSelectionRenderer.Color2")]
		public Color Color2
		{
			get {return this.color2;}
			set { this.color2 = value;}
		}		
		
		/// <summary>
		/// Gets or sets the opacity.
		/// </summary>
		[DefaultValue(30)]
		[FpDescription("GradientSelectionRenderer.Opacity")]
		public int Opacity
		{
			get {return this.opacity;}
			set 
			{
				// Both bounds are inclusive, so 0 (fully transparent) and 255 (fully opaque) are
				// accepted.
				if (0 <= value && value <= 255)
				{
					this.opacity = value;
				}
				else
				{
					throw new ArgumentOutOfRangeException();
				}
			}
		}
		#endregion

		//-------------------------------------------------------

		#region Method

		/// <summary>
		/// Paints the render region for any style of cell selection.
		/// </summary>
		/// <param name="g">An instance of the <see cref="Graphics"/> class used to paint the cell selection.</param>
		/// <param name="x">The left bound of the contiguous cell selection.</param>
		/// <param name="y">The top bound of the contiguous cell selection.</param>
		/// <param name="width">The width of the contiguous cell selection.</param>
		/// <param name="height">The height of the contiguous cell selection.</param>
		public void PaintSelection(Graphics g, int x, int y, int width, int height)
		{
			// A zero or negative size would give the gradient brush an empty rectangle, so nothing
			// is painted.
			if (width<=0 || height<=0) return;

			// Each colour's own alpha is dropped and the shared opacity is applied to both ends;
			// with the default opacity of 30, the fill is about 12% opaque (30/255).
			Color tempColor1 = Color.FromArgb(this.opacity, this.color1.R, this.color1.G, this.color1.B);
			Color tempColor2 = Color.FromArgb(this.opacity, this.color2.R, this.color2.G, this.color2.B);

			// The gradient spans exactly the filled rectangle, so the two colours land on its
			// edges in the chosen direction.
			Brush brush = new LinearGradientBrush(new Rectangle(x, y, width, height), tempColor1, tempColor2, this.linearGradientMode);
			g.FillRectangle(brush, x, y, width, height);
			// Dispose is not in a finally block, so if FillRectangle throws, the brush is left to
			// the finalizer.
			brush.Dispose();
		}

		bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			Serializer.SerializeColor(this.color1, "Color1", writer);
			Serializer.SerializeColor(this.color2,"Color2", writer);
			Serializer.SerializeEnum(this.linearGradientMode,"LinearGradientMode",writer);
			// Invariant culture keeps the number readable by XmlConvert.ToInt32 during
			// Deserialize, whatever the current locale.
			writer.WriteElementString("Opacity",this.opacity.ToString(CultureInfo.InvariantCulture));
			return true;
		}

		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			bool running = true;

			bool color1 = false;
			bool color2 = false;
			bool linearGradientMode = false;
			bool opacity = false;

			// Reading stops only when the reader runs out of nodes, since running is never
			// cleared, so elements after this renderer's own may also be visited.
			while (running && reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("Color1"))
						{
							color1 = true;
						}
						else if (reader.Name.Equals("Color2"))
						{
							color2 = true;
						}
						else if (reader.Name.Equals("LinearGradientMode"))
						{
							linearGradientMode = true;
						}
						else if (reader.Name.Equals("Opacity"))
						{
							opacity = true;
						}
						break;

					case XmlNodeType.Text:
						// The order of these checks matters only if two flags are set at once;
						// each flag is normally set by its own start element and cleared by its
						// matching end element.
						if (linearGradientMode)
						{
							this.linearGradientMode = (LinearGradientMode)Serializer.DeserializeEnumValue(reader.Value, typeof(LinearGradientMode));
						}
						else if (color1)
						{
							this.color1 = Serializer.DeserializeColorValue(reader.Value);
						}
						else if (color2)
						{
							this.color2 = Serializer.DeserializeColorValue(reader.Value);
						}
						else if (opacity)
						{
							// This bypasses the range check in the Opacity setter, so a stored
							// value outside 0 to 255 is kept as is; text that is not an integer
							// makes XmlConvert throw.
							this.opacity = XmlConvert.ToInt32(reader.Value);
						}
						break;

					case XmlNodeType.EndElement:
						// An end element clears a flag only when its name matches, so a nested or
						// unrelated end tag leaves the current field selected.
						if (color1 && reader.Name.Equals("Color1"))
						{
							color1 = false;
						}
						else if (color2 && reader.Name.Equals("Color2"))
						{
							color2 = false;
						}
						else if (linearGradientMode && reader.Name.Equals("LinearGradientMode"))
						{
							linearGradientMode = false;
						}
						else if (opacity)
						{
							if (reader.Name.Equals("Opacity"))
							{
								opacity = false;
							}
						}
						break;
				}
			}
			// This always reports success; a missing element leaves that field at its current
			// value.
			return true;
		}

		/// <summary>
		/// Gets the name of the current instance of the <see cref="GradientSelectionRenderer"/> class.
		/// </summary>
		/// <returns>The name of the current instance of the <see cref="GradientSelectionRenderer"/> class.</returns>
		public override string ToString()
		{
			return "GradientSelectionRenderer";
		}
		#endregion
	}
}
