/*
 * Holds one stop of a gradient: a color, whose alpha channel doubles as the AlphaBlend value, and
 * an integer Amount. Both are read and written as XML elements.
 */
using System;
using System.Drawing;
using System.Security.Permissions;

using FarPoint.Win.Spread.DrawingSpace;
using FarPoint.Win.Spread.DrawingSpace.Internal;
using System.Xml;
using System.Globalization;
using System.Xml.Serialization;
using System.ComponentModel;

namespace FarPoint.Win.Spread.DrawingSpace
{
	[Serializable, TypeConverterAttribute(typeof(GradientSectionConverter))]
	public class GradientSection : ISerializeSupport 
	{
		#region Exposed Properties

		private Color _oColor;
		private int _nAmount;

		/// <summary>
		/// AlphaBlend is applied after Color, so it replaces the color's own alpha. new
		/// GradientSection(Color.FromArgb(100, 255, 0, 0), 5) ends up with alpha 255, because the
		/// two-argument form passes 255.
		/// </summary>
		public GradientSection(Color color, int amount, int alphaBlend)
		{
			this.Color = color;
			this.Amount = amount;
			this.AlphaBlend = alphaBlend;
		}
		
		public GradientSection(Color color, int amount) : this(color, amount, 255){}
		public GradientSection(Color color) : this(color, 0, 255){}
		internal GradientSection() : this(Color.White){}


		public virtual Color Color
		{
			get{return _oColor;}
			set{_oColor = value;}
		}
		
		public virtual int Amount
		{
			get{return _nAmount;}
			// Only positive values are kept; 0 or a negative number leaves the old amount, so the
			// one-argument constructor's 0 leaves the field at its default of 0.
			set{if(value > 0)_nAmount = value;}
		}

		public virtual int AlphaBlend
		{
			get
			{
				return Convert.ToInt32(_oColor.A);
			}
			set
			{
				// Out-of-range values are ignored; a valid one rebuilds the color with the same
				// RGB and the new alpha.
				if(value >= 0 && value <= 255)
					_oColor = Color.FromArgb(value, _oColor.R, _oColor.G, _oColor.B);
			}
		}
		#endregion

		#region Serialize
		/// <summary>
		/// Writes Amount with the invariant culture, then Color; Deserialize returns as soon as
		/// Color ends.
		/// </summary>
		public bool Serialize(System.Xml.XmlTextWriter w)
		{
			w.WriteElementString("Amount", Amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
			Serializer.SerializeColor(Color, "Color", w);
			return true;
		}
		#endregion

		#region Deserialize
		public bool Deserialize(System.Xml.XmlNodeReader r)
		{
			// Text nodes go to whichever element is open. The Amount text passes through the
			// setter, so 0 or negative values are dropped. Reading stops at the end of Color; if
			// no Color end is met, it reads to the end of the input.
			bool bStartedAmmount = false, bStartedColor = false;
			
			while(r.Read())
			{
				switch(r.NodeType)
				{

					case XmlNodeType.Element:
						if(r.Name.Equals("Amount"))
						{
							bStartedAmmount  = true;
						}
						
						else if(r.Name.Equals("Color"))
						{
							bStartedColor = true;
						}
					break;
					case XmlNodeType.Text:
						if(bStartedAmmount)
						{
							Amount = XmlConvert.ToInt32(r.Value);
						}
						else if (bStartedColor)
						{
							Color = Serializer.DeserializeColorValue(r.Value);
						}
					break;
					case XmlNodeType.EndElement:
						if(bStartedAmmount && r.Name.Equals("Amount"))
						{
							bStartedAmmount = false;
						}
						else if(bStartedColor && r.Name.Equals("Color"))
						{
							bStartedColor = false;
							return true;
						}
					break;

				}
			}
			return true;
			
		}
		#endregion
	}
}
