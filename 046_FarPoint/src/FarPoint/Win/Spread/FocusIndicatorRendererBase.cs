using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Common part of the focus indicator renderers that draw bands of a thickness along the sides
    /// of the active cell: the thickness, a color, the painting of each side with a brush the
    /// renderer gives, and the XML form of those two values.
    /// </summary>
    [Serializable]
    public abstract class FocusIndicatorRendererBase : IFocusIndicatorRenderer, ISerializeSupport, ICloneable
    {
        private int thickness;
        private Color color;

        protected FocusIndicatorRendererBase(Color color, int thickness)
        {
            this.color = color;
            this.thickness = thickness;
        }

        /// <summary>Gets or sets the width of the bands, in pixels (1 to 16).</summary>
        public int Thickness
        {
            get { return this.thickness; }
            set
            {
                if (value < 1 || value > 16)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                this.thickness = value;
            }
        }

        /// <summary>Gets or sets the color of the bands.</summary>
        public Color Color
        {
            get { return this.color; }
            set { this.color = value; }
        }

        /// <summary>Creates the brush the bands are filled with; the caller disposes it.</summary>
        protected abstract Brush CreateBrush(int x, int y, int width, int height);

        public virtual void Paint(Graphics g, int x, int y, int width, int height, bool left, bool top, bool right, bool bottom)
        {
            int t = this.thickness;
            if (g == null || t <= 0 || width <= 0 || height <= 0)
            {
                return;
            }
            using (Brush brush = this.CreateBrush(x, y, width, height))
            {
                if (top)
                {
                    g.FillRectangle(brush, x, y, width, Math.Min(t, height));
                }
                if (bottom)
                {
                    g.FillRectangle(brush, x, y + height - Math.Min(t, height), width, Math.Min(t, height));
                }
                if (left)
                {
                    g.FillRectangle(brush, x, y, Math.Min(t, width), height);
                }
                if (right)
                {
                    g.FillRectangle(brush, x + width - Math.Min(t, width), y, Math.Min(t, width), height);
                }
            }
        }

        public abstract object Clone();

        public virtual bool Serialize(XmlTextWriter w)
        {
            w.WriteElementString("Thickness", this.thickness.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeColor(this.color, "Color", w);
            return true;
        }

        public virtual bool Deserialize(XmlNodeReader r)
        {
            string element = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    element = r.Name;
                }
                else if (r.NodeType == XmlNodeType.Text && element != null)
                {
                    if (element == "Thickness")
                    {
                        this.thickness = XmlConvert.ToInt32(r.Value);
                    }
                    else if (element == "Color")
                    {
                        this.color = Serializer.DeserializeColorValue(r.Value);
                    }
                    element = null;
                }
            }
            return true;
        }

        public override string ToString()
        {
            return this.GetType().Name;
        }
    }
}
