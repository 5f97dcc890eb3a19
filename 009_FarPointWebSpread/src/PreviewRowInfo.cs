/*
 * Holds the appearance settings of a preview row and reads and writes them as XML. Almost every
 * property forwards to one StyleInfo, so they all share that single object. Reset rebuilds it with
 * a left margin of 15, an empty Border and Background, and no CSS class. Serialize writes only
 * properties the style reports as set, and skips a margin equal to that default. Deserialize walks
 * the reader node by node and uses flags to send each simple element's text to the matching
 * property, while nested objects are handed to serializer helpers.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PreviewRowInfo : ICanSerializeXml, ISerializeSupport
	{
        /// <summary>
        /// Backing store for every appearance property below: each getter and setter reads or
        /// writes this object directly, and Serialize asks it which properties were set.
        /// </summary>
        private StyleInfo style;

        /// <summary>
        /// The CSS class name is kept outside the style; IsEmpty and Serialize treat null or empty
        /// as unset.
        /// </summary>
        private string className;

        /// <summary>
        /// Left margin applied by Reset. Serialize treats a margin with this left value and zero
        /// top, right and bottom as the default, and does not write it.
        /// </summary>
        private static int defaultLeftMargin = 15;
		/// <summary>
		/// Default consturctor of FarPoint.Web.Spread.PreviewRowInfo
		/// </summary>
		public PreviewRowInfo ()
		{
			// Calling Reset here means style, border and background exist before any property is
			// read.
			Reset();
		}

		/// <summary>
		/// Reset.
		/// </summary>
		public void Reset ()
		{
			// The whole style is replaced, so anything set earlier, including font and colors, is
			// dropped.
			style = new StyleInfo();
			style.Margin = new Inset(PreviewRowInfo.defaultLeftMargin, 0, 0, 0);
            // Border and Background get fresh objects, so IsEmpty and the Border and Background
            // properties can dereference them without null checks.
            style.Border = new Border();
			className = null;
            style.Background = new Background();
		}

		/// <summary>
		/// Get Appearance
		/// </summary>
		/// <param name="appearance"></param>
		/// <returns></returns>
		public Appearance GetAppearance (Appearance appearance)
		{
			// If the argument is null, a fresh Appearance is created, so callers can pass null and
			// use the return value. Otherwise the given object is filled in and returned.
			if (appearance == null)
				appearance = new Appearance ();

			// get style settings
			style.GetAppearance(appearance);

			return appearance;
		}

		/// <summary>
		/// IsEmpty.
		/// </summary>
		[FpDescription("PreviewRowInfo.IsEmpty")]
		public bool IsEmpty
		{
			get {
                // All four parts must be empty, and a class name of "" counts as no class.
                return style.IsEmpty && style.Border.IsEmpty && style.Background.IsEmpty && (className == null || className.Length <= 0);
			}
		}

        /// <summary>
        /// Margin.
        /// </summary>
        [NotifyParentProperty(true)]
        [FpDescription("StyleInfo.Margin")]
        public Inset Margin
        {
            get
            {
                return style.Margin;
            }

            set
            {
                style.Margin = value;
            }
        }

        /// <summary>
        /// ForeColor.
        /// </summary>
        [TypeConverter(typeof(WebColorConverter))]
        [NotifyParentProperty(true)]
        [FpDescription("Appearance.ForeColor")]
        public Color ForeColor
        {
            get
            {
                return style.ForeColor;
            }

            set
            {
                style.ForeColor = value;
            }
        }

        /// <summary>
        /// BackColor.
        /// </summary>
        [TypeConverter(typeof(WebColorConverter))]
        [NotifyParentProperty(true)]
        [FpDescription("Appearance.BackColor")]
        public Color BackColor
        {
            get
            {
                return style.BackColor;
            }

            set
            {
                style.BackColor = value;
            }
        }

        /// <summary>
        /// Font.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue((string) null)]
        [FpDescription("Appearance.Font")]
        public FontInfo Font
        {
            get
            {
                return style.Font;
            }

            set
            {
                style.Font = value;
            }
        }

        /// <summary>
        /// HorizontalAlign.
        /// </summary>
        [NotifyParentProperty(true)]
        [FpDescription("Appearance.HorizontalAlign")]
        public HorizontalAlign  HorizontalAlign
        {
            get
            {
                return  style.HorizontalAlign;
            }

            set
            {
                style.HorizontalAlign = value;
            }
        }

        /// <summary>
        /// VerticalAlign.
        /// </summary>
        [NotifyParentProperty(true)]
        [FpDescription("Appearance.VerticalAlign")]
        public VerticalAlign VerticalAlign
        {
            get
            {
                return  style.VerticalAlign;
            }

            set
            {
                style.VerticalAlign = value;
            }
        }

        /// <summary>
        /// Border.
        /// </summary>
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [FpDescription("PreviewRowInfo.Border")]
        public Border Border
        {
            get
            {
                return style.Border;
            }
            set
            {
                style.Border = value;
            }
        }

        /// <summary>
        /// Background
        /// </summary>
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [FpDescription("StyleInfo.Background")]
        public Background Background
        {
            get
            {
                return style.Background;
            }

            set
            {
                style.Background = value;
            }
        }

        /// <summary>
        /// CssClass.
        /// </summary>
        [NotifyParentProperty(true)]
        [DefaultValue((string) null)]
        [FpDescription("PreviewRowInfo.CssClass")]
        public string CssClass
        {
            get
            {
                return className;
            }

            set
            {
                className = value;
            }
        }
        #region ICanSerializeXml Members
        /// <summary>
        /// CanSerializeXml.
        /// </summary>
        [Browsable(false)]
        public bool CanSerializeXml
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Serialize.
        /// </summary>
        /// <param name="w"></param>
        /// <returns></returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            // Each block writes a property only when the style reports it as set, so untouched
            // properties produce no XML element.
            if (style.IsPropertySet(SheetStyleProperty.BackColor))
            {
                Serializer.SerializeColor(BackColor,  "BackColor", w);
            }

            if (style.IsPropertySet(SheetStyleProperty.ForeColor))
            {
                Serializer.SerializeColor(ForeColor, "ForeColor", w);
            }

            if(style.IsPropertySet(SheetStyleProperty.Border))
            {
                Serializer.SerializeObject(this.Border, "Border", w);
            }

            if (style.IsPropertySet(SheetStyleProperty.Margin))
            {
                // Example: left 15 with the other sides 0 equals what Reset sets and is skipped,
                // while left 15 with top 2 is written.
                if (this.Margin.Left != PreviewRowInfo.defaultLeftMargin || this.Margin.Right != 0 || this.Margin.Top != 0 || this.Margin.Bottom != 0)
                {
                    Serializer.SerializeObject(Margin, "Margin", w);
                }
            }

            if (style.IsPropertySet(SheetStyleProperty.Font))
            {
                Serializer.SerializeFont(Font, "Font", w);
            }

            if (style.IsPropertySet(SheetStyleProperty.HorizontalAlign))
            {
                Serializer.SerializeEnum(HorizontalAlign, "HorizontalAlign", w);
            }

            if (style.IsPropertySet(SheetStyleProperty.VerticalAlign))
            {
                Serializer.SerializeEnum(VerticalAlign, "VerticalAlign", w);
            }

            // CssClass is tested by its value, not through IsPropertySet, because it is stored
            // outside the style.
            if (CssClass != null && CssClass.Length > 0)
            {
                Serializer.SerializeString(CssClass, "CssClass", w);
            }

            if(style.IsPropertySet(SheetStyleProperty.Background))
            {
                Serializer.SerializeObject (this.Background, "Background", w);
            }

            return true;
        }

        /// <summary>
        /// Deserialize.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // needRead controls whether the loop advances the reader first. It is cleared after a
            // helper has consumed a nested element, so the node the reader was left on is handled
            // next. The is* flags record which simple element is open, so the following text node
            // goes to the right property.
            bool needRead = true;
            bool isBackColor = false;
            bool isForeColor = false;
            bool isHorizontalAlign = false;
            bool isVerticalAlign = false;
            bool isCssClass = false;

            // check to see if if an empty element
            if (r.IsEmptyElement)
            {
                // A self-closing element has no children to read, so the current settings stay as
                // they are.
                return true;
            }

            // Each pass handles one node; the loop stops only when Read returns false.
            while (true)
            {
                if (needRead)
                {
                    if (!r.Read())
                    {
                        break;
                    }
                }
                else
                {
                    needRead = true;
                }
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        // Simple values only raise a flag here; their text arrives as a later Text
                        // node.
                        if (r.Name.Equals("BackColor"))
                        {
                            isBackColor = true;
                        }
                        else if (r.Name.Equals("Border"))
                        {
                            // Border, Background and Margin are built by the serializer helper; a
                            // null result keeps the current object.
                            Object obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Border));
                            if (obj != null)
                            {
                                this.Border = (Border) obj;
                            }
                            // The helper has moved the reader, so the next pass must inspect the
                            // current node instead of reading past it.
                            needRead = false;
                        }
                        else if (r.Name.Equals("Background"))
                        {
                            Object obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Background));
                            if (obj != null)
                            {
                                this.Background = (Background)obj;
                            }
                            needRead = false;
                        }
                        else if (r.Name.Equals("Margin"))
                        {
                            Object obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Inset));
                            if (obj != null)
                            {
                                this.Margin = (Inset) obj;
                            }
                            needRead = false;
                        }
                        else if (r.Name.Equals("Font"))
                        {
                            // The font is read into the existing FontInfo in place rather than
                            // replaced.
                            Serializer.DeserializeFont(Font, Serializer.ExtractNode(r));
                            needRead = false;
                        }
                        else if (r.Name.Equals("ForeColor"))
                        {
                            isForeColor = true;
                        }
                        else if (r.Name.Equals("HorizontalAlign"))
                        {
                            isHorizontalAlign = true;
                        }
                        else if (r.Name.Equals("VerticalAlign"))
                        {
                            isVerticalAlign = true;
                        }
                        else if (r.Name.Equals("CssClass"))
                        {
                            isCssClass = true;
                        }
                        break;
                    case XmlNodeType.Attribute:
                        break;
                    case XmlNodeType.Text:
                        // Only the first raised flag receives the text. Colors and enums are
                        // parsed through serializer helpers; HorizontalAlign text, for example, is
                        // parsed as a HorizontalAlign value.
                        if (isBackColor)
                        {
                            BackColor = Serializer.DeserializeColorValue(r.Value);
                            continue;
                        }
                        if (isForeColor)
                        {
                            ForeColor = Serializer.DeserializeColorValue(r.Value);
                            continue;
                        }
                        if (isHorizontalAlign)
                        {
                            HorizontalAlign = (HorizontalAlign)Serializer.DeserializeEnumValue(r.Value, typeof(HorizontalAlign));
                            continue;
                        }
                        if (isVerticalAlign)
                        {
                            VerticalAlign = (VerticalAlign)Serializer.DeserializeEnumValue(r.Value, typeof(VerticalAlign));
                            continue;
                        }
                        if (isCssClass)
                        {
                            CssClass = r.Value;
                            continue;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Each flag is lowered at its own closing tag, so later text is no longer
                        // assigned to that property.
                        if (isBackColor && r.Name.Equals("BackColor"))
                        {
                            isBackColor = false;
                        }
                        else if (isForeColor && r.Name.Equals("ForeColor"))
                        {
                            isForeColor = false;
                        }
                        else if (isHorizontalAlign && r.Name.Equals("HorizontalAlign"))
                        {
                            isHorizontalAlign = false;
                        }
                        else if (isVerticalAlign && r.Name.Equals("VerticalAlign"))
                        {
                            isVerticalAlign = false;
                        }
                        else if (isCssClass)
                        {
                            if (r.Name.Equals("CssClass"))
                            {
                                isCssClass = false;
                            }
                        }
                        break;
                }
            }
            // Returns true whichever elements were found.
            return true;
        }
        #endregion
    }
}
