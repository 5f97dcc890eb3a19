namespace FarPoint.Win.Spread.DrawingSpace
{
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Xml;

    /// <summary>
    /// Represents Limited Options for Gradients in PrintSetup.
    /// </summary>
    [Serializable, TypeConverter(typeof(GradientSectionConverter))]
    public class GradientSection : ISerializeSupport
    {
        Color color;
        int amount;

        /// <summary>
        /// GradientSection contructor. Specify a color, amount with Alpha Blend.
        /// </summary>
        /// <param name="color">Specified color for current gradient section.</param>
        /// <param name="amount">Amount of Color the method will apply.</param>
        /// <param name="alphaBlend">Alpha Blend.</param>
        public GradientSection(Color color, int amount, int alphaBlend)
        {
            Color = color;
            Amount = amount;
            // AlphaBlend runs last and overwrites the alpha of the color passed in; out-of-range
            // values leave that alpha as it was.
            AlphaBlend = alphaBlend;
        }

        /// <summary>
        /// GradientSection contructor. Specify a color and amount.
        /// </summary>
        /// <param name="color">Specified color for current gradient section.</param>
        /// <param name="amount">Amount of Color the method will apply.</param>
        public GradientSection(Color color, int amount)
            : this(color, amount, 255)
        {
        }

        /// <summary>
        /// GradientSection contructor. Specify a color.
        /// </summary>
        /// <param name="color">Specified color for current gradient section.</param>
        public GradientSection(Color color)
            : this(color, 0, 255)
        {
        }

        /// <summary>
        /// GradientSection contructor. Specify a default value (white).
        /// </summary>
        internal GradientSection()
            : this(Color.White)
        {
        }

        /// <summary>
        /// Gets or sets the color in the current gradient section.
        /// </summary>
        public virtual Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        /// <summary>
        /// Gets or sets the amount of Color the method will apply; only values greater than 0 are accepted.
        /// </summary>
        public virtual int Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                // Zero and negative values are ignored without error, so the default 0 set by the
                // constructors can never be set again once changed.
                if (value > 0)
                {
                    this.amount = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the alpha blending. This value should accept 0 to 255.
        /// </summary>    
        public virtual int AlphaBlend
        {
            get
            {
                return Convert.ToInt32(this.color.A);
            }
            set
            {
                // Values outside 0 to 255 are ignored, and the RGB channels are kept.
                if ((value >= 0) && (value <= 0xff))
                {
                    this.color = Color.FromArgb(value, this.color.R, this.color.G, this.color.B);
                }
            }
        }

        /// <summary>
        /// Serializes to XML.
        /// </summary>
        /// <param name="w">The writer.</param>
        /// <returns>
        /// True if successful.
        /// </returns>
        public bool Serialize(XmlTextWriter w)
        {
            // Alpha is not written separately; it round-trips as part of the serialized Color.
            w.WriteElementString("Amount", Amount.ToString(System.Globalization.CultureInfo.InvariantCulture));
            Serializer.SerializeColor(this.Color, "Color", w);
            return true;
        }

        /// <summary>
        /// Deserializes XML into this instance.
        /// </summary>
        /// <param name="r">The reader.</param>
        /// <returns>
        /// True if successful.
        /// </returns>
        public bool Deserialize(XmlNodeReader r)
        {
            // flag marks being inside an Amount element and flag2 inside a Color element, so that
            // text nodes go to the right property.
            bool flag = false;
            bool flag2 = false;
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:
                        if (r.Name.Equals("Amount"))
                        {
                            flag = true;
                            break;
                        }
                        if (r.Name.Equals("Color"))
                        {
                            flag2 = true;
                        }
                        break;

                    case System.Xml.XmlNodeType.Text:
                        if (flag)
                        {
                            // Goes through the Amount setter, so a stored value of 0 or less is
                            // dropped.
                            Amount = XmlConvert.ToInt32(r.Value);
                            break;
                        }
                        if (flag2)
                        {
                            this.Color = Serializer.DeserializeColorValue(r.Value);
                        }
                        break;

                    case System.Xml.XmlNodeType.EndElement:
                        if (flag && r.Name.Equals("Amount"))
                        {
                            flag = false;
                            break;
                        }
                        if (flag2 && r.Name.Equals("Color"))
                        {
                            // The closing Color element ends this section's reading, leaving the
                            // reader for the caller. This assumes Amount comes before Color, which
                            // is the order Serialize writes.
                            return true;
                        }
                        break;
                }
            }
            return true;
        }
    }
}
