/*
 * Holds one set of cell styling (back color, fore color, font, and horizontal and vertical
 * alignment) and tracks which of these values have been set explicitly in a 32-bit flag set. Every
 * property setter and Reset keeps that bit set in step with the stored value. Merge, Copy, Clone
 * and the copy constructor then use the bits to decide what to take from another instance. The
 * same bits gate every output format: binary serialization through ISerializable, a Hashtable form
 * keyed by long or short names, and an XML form written and read through the Serializer helper.
 * The font bit can also be set implicitly, because IsDefined infers it from non-default font
 * content.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Xml;
using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Serialization writes and reads only the values whose flag bit is set, together with the bit
	/// set itself under the key "ps".
	/// </summary>
	[Serializable]
	[TypeConverter(typeof( ExpandableObjectConverter ))]
	public class Appearance:ICloneable, ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Number of bits in PropSet; an AppearanceProperty value outside 0..31 is ignored by
		/// SetFlag, Reset and IsDefined.
		/// </summary>
		private const int propSize=32;
        
        private BitArray PropSet; // Properties Set

		/// <summary>
		/// The alignments are stored here rather than in the Style, so the "ha" and "va" entries
		/// come from these fields.
		/// </summary>
		private HorizontalAlign haAlignHorz;
		private VerticalAlign  vaAlignVert;
		/// <summary>
		/// Initialized at declaration so that the deserialization constructor, which does not chain
		/// to the default one, also has a Style to fill.
		/// </summary>
		private Style style=new Style();
		
        /// <summary>
        /// Row i pairs a long key in column 0 with a short key in column 1; GetObjectDataInternal
        /// and SetObjectData pick the column, and rows 4 to 11 all belong to the font.
        /// </summary>
        internal string[,] AppearancePropMap;

        /// <summary>
        /// Defaults to fully opaque; the ColorAlpha setter keeps it within 0..255.
        /// </summary>
        private int colorAlpha = 255;
        /// <summary>
        /// Lock colors are kept outside the Style and the flag set, so they are never serialized,
        /// merged or reset here.
        /// </summary>
        private Color lockBackColor = Color.Empty;
        private Color lockForeColor = Color.Empty;
        /// <summary>
        /// The page, spread, margin and background fields are only stored and returned by their
        /// properties; Merge, Clone, Reset and serialization do not touch them.
        /// </summary>
        private Page page;
        private RalraNo spread;
		private Inset margin;
        private Background background;

        // shared serialization/deserialization methods

        protected Appearance (SerializationInfo info, StreamingContext c)
		{
            string strFontSize;

            // Built again here because this constructor does not call the default one, and
            // SetObjectData and GetObjectDataInternal index this table.
            AppearancePropMap = new string[12, 2]
            {
                { "BackColor", "bc" },
                { "ForeColor", "fc" },
                { "HorzAlign", "ha" },
                { "VertAlign", "va" },
                { "FontBold", "fb" },
                { "FontItalic", "fi" },
                { "FontName", "fn" },
                { "FontNames", "fns" },
                { "FontOverline", "fo" },
                { "FontSize", "fs" },
                { "FontStrikeout", "fk" },
                { "FontUnderline", "fu" }
            };

            // Must be read before any IsDefined call, because each optional value below is read
            // only when its bit is set, mirroring what GetObjectData wrote.
            PropSet = (BitArray)info.GetValue("ps", typeof(BitArray));

            if (IsDefined(AppearanceProperty.BackColor))
            {
                style.BackColor = (Color)info.GetValue("bc", typeof(Color));
            }

            if (IsDefined(AppearanceProperty.ForeColor))
            {
                style.ForeColor = (Color)info.GetValue("fc", typeof(Color));
            }

            if (IsDefined(AppearanceProperty.HorizontalAlign))
            {
                haAlignHorz = (HorizontalAlign)info.GetValue("ha", typeof(HorizontalAlign));
            }

            if (IsDefined(AppearanceProperty.VerticalAlign))
            {
                vaAlignVert = (VerticalAlign)info.GetValue("va", typeof(VerticalAlign));
            }

            // With a fresh Style the font holds only defaults, so this test rests on the stored
            // font bit.
            if (IsDefined(AppearanceProperty.Font))
            {
                this.Font.Bold = info.GetBoolean("fb");
                this.Font.Italic = info.GetBoolean("fi");
                this.Font.Name = info.GetString("fn");
                this.Font.Names = (string[])info.GetValue("fns", typeof(string[]));
                this.Font.Overline = info.GetBoolean("fo");

                // "NotSet" is the marker GetObjectData writes for an empty size; in that case the
                // size is left unassigned instead of parsing the marker.
                strFontSize = info.GetString("fs");
                if (strFontSize != "NotSet")
                {
                    this.Font.Size = new FontUnit(strFontSize);  
                }

                this.Font.Strikeout = info.GetBoolean("fk");
                this.Font.Underline = info.GetBoolean("fu");
            }
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter), SecurityPermission(SecurityAction.Demand, Flags=SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData ( SerializationInfo info, StreamingContext context )
		{
            // IsDefined may find font content without the bit; setting the bit before "ps" is
            // written ensures the reader will also load the font keys.
            if (this.IsDefined(AppearanceProperty.Font))
            {
                SetFlag(AppearanceProperty.Font, true);
            }

			info.AddValue("ps", PropSet);

            if (IsDefined(AppearanceProperty.BackColor))
            {
                info.AddValue("bc", this.style.BackColor);
            }

			if (IsDefined(AppearanceProperty.ForeColor))
			{
				info.AddValue("fc", this.style.ForeColor);
			}

			if (IsDefined(AppearanceProperty.HorizontalAlign))
			{
				info.AddValue("ha", haAlignHorz); 
			}

			if (IsDefined(AppearanceProperty.VerticalAlign))
			{
				info.AddValue("va", vaAlignVert);
			}

            if (IsDefined(AppearanceProperty.Font))
            {
                info.AddValue("fb", this.Font.Bold);
                info.AddValue("fi", this.Font.Italic);
                info.AddValue("fn", this.Font.Name);
                info.AddValue("fns", this.Font.Names);
                info.AddValue("fo", this.Font.Overline);

                // An empty FontUnit is written as the "NotSet" marker, which the readers recognize
                // and skip.
                FontUnit size = this.Font.Size;
                if (!size.IsEmpty)
                {
                    info.AddValue("fs", this.Font.Size.ToString());
                }
                else
                {
                    info.AddValue("fs", "NotSet");
                }

                info.AddValue("fk", this.Font.Strikeout);
                info.AddValue("fu", this.Font.Underline);
            }
        }

        /// <summary>
        /// Writes only the defined properties, in a fixed order of BackColor, Font, ForeColor,
        /// HorizontalAlign and VerticalAlign, and always returns true.
        /// </summary>
        public virtual bool Serialize(XmlTextWriter w)
        {
            if (IsDefined(AppearanceProperty.BackColor)) Serializer.SerializeColor(this.BackColor, "BackColor", w);
            if (IsDefined(AppearanceProperty.Font)) Serializer.SerializeFont(this.Font, "Font", w);
            if (IsDefined(AppearanceProperty.ForeColor)) Serializer.SerializeColor(this.ForeColor, "ForeColor", w);
            if (IsDefined(AppearanceProperty.HorizontalAlign)) Serializer.SerializeEnum(this.HorizontalAlign, "HorizontalAlign", w);
            if (IsDefined(AppearanceProperty.VerticalAlign)) Serializer.SerializeEnum(this.VerticalAlign, "VerticalAlign", w);

            return true;
        }

        /// <summary>
        /// Reads child elements named BackColor, Font, ForeColor, HorizontalAlign and
        /// VerticalAlign, and assigns values through the public properties so that their flag bits
        /// are set as well.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // Each flag marks which element is open, so that the next Text node is routed to the
            // matching property.
            bool isBackColorInProcess=false;
            bool isFontInProcess = false;
            bool isForeColorInProcess = false;
            bool isHorzAlignInProcess = false;
            bool isVertAlignInProcess = false;
            // False means the reader is already on an unprocessed node, so the next pass must not
            // call Read first.
            bool readAdvance = true;

            // A self-closing element has no children to read, and calling Read would move past it.
            if (r.IsEmptyElement)
            {
                return true;
            }

            // Runs until Read returns false, unless a pass has cleared readAdvance, in which case
            // the current node is handled without advancing.
            while(!readAdvance || r.Read())
            {
                readAdvance = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("BackColor")) isBackColorInProcess = true;
                        else if (r.Name.Equals("Font"))
                        {
                            isFontInProcess = true;
                            // The font subtree is passed whole to DeserializeFont; readAdvance is
                            // then cleared so the node the reader ends up on is processed rather
                            // than skipped by another Read.
                            Serializer.DeserializeFont(this.Font, Serializer.ExtractNode(r));
                            readAdvance = false;
                        }
                        else if (r.Name.Equals("ForeColor")) isForeColorInProcess = true;
                        else if (r.Name.Equals("HorizontalAlign")) isHorzAlignInProcess = true;
                        else if (r.Name.Equals("VerticalAlign")) isVertAlignInProcess = true;
                        break;

                    case XmlNodeType.Text:
                        // Only the first open flag in this chain receives the text, so for example
                        // a text node inside ForeColor sets ForeColor only when no BackColor is
                        // open.
                        if (isBackColorInProcess) this.BackColor = Serializer.DeserializeColorValue(r.Value);
                        else if (isForeColorInProcess) this.ForeColor = Serializer.DeserializeColorValue(r.Value);
                        else if (isHorzAlignInProcess) this.HorizontalAlign = (HorizontalAlign)Serializer.DeserializeEnumValue (r.Value, typeof (HorizontalAlign));
                        else if (isVertAlignInProcess) this.VerticalAlign = (VerticalAlign)Serializer.DeserializeEnumValue(r.Value, typeof(VerticalAlign));
                        break;

                    case XmlNodeType.EndElement:
                        // An end element clears the flag only when its name matches the open
                        // element.
                        if (isBackColorInProcess && r.Name.Equals("BackColor")) isBackColorInProcess = false;
                        else if (isFontInProcess && r.Name.Equals("Font")) isFontInProcess = false;
                        else if (isForeColorInProcess && r.Name.Equals("ForeColor")) isForeColorInProcess = false;
                        else if (isHorzAlignInProcess && r.Name.Equals("HorizontalAlign")) isHorzAlignInProcess = false;
                        else if (isVertAlignInProcess)
                        {
                            if (r.Name.Equals("VerticalAlign")) isVertAlignInProcess = false;
                        }
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Starts with all 32 flag bits clear, so IsEmpty is true until a property is set.
        /// </summary>
        public Appearance()
		{
            AppearancePropMap = new string[12, 2]
            {
                { "BackColor", "bc" },
                { "ForeColor", "fc" },
                { "HorzAlign", "ha" },
                { "VertAlign", "va" },
                { "FontBold", "fb" },
                { "FontItalic", "fi" },
                { "FontName", "fn" },
                { "FontNames", "fns" },
                { "FontOverline", "fo" },
                { "FontSize", "fs" },
                { "FontStrikeout", "fk" },
                { "FontUnderline", "fu" }
            };

            PropSet = new BitArray( propSize, false);	// no props are set
        }

        /// <summary>
        /// Merge into a fresh instance fills every undefined property, so this copies each property
        /// the source has defined, and nothing else.
        /// </summary>
        public Appearance(Appearance cellAppearance) : this()
        {
            Merge(cellAppearance);
        }

        internal Hashtable GetObjectDataInternal()
        {
            return GetObjectDataInternal(true);
        }

        /// <summary>
        /// When shortNames is true, column 1 of AppearancePropMap is used (for example "bc");
        /// otherwise column 0 is used (for example "BackColor"). The "ps" key is the same in both
        /// cases.
        /// </summary>
        internal Hashtable GetObjectDataInternal(bool shortNames)
        {
            Hashtable htAppearance = new Hashtable();
            int idx = 0;
            if (shortNames) idx = 1;

            // As in GetObjectData, an inferred font sets the font bit before the bit set is
            // stored, so SetObjectData will restore the font.
            if (this.IsDefined(AppearanceProperty.Font))
            {
                SetFlag(AppearanceProperty.Font, true);
            }
            // The Hashtable holds a reference to this instance's BitArray, not a copy.
            htAppearance.Add("ps", PropSet);

            if (IsDefined(AppearanceProperty.BackColor))
            {
                htAppearance.Add(AppearancePropMap[0, idx], this.style.BackColor);
            }

            if (IsDefined(AppearanceProperty.ForeColor))
            {
                htAppearance.Add(AppearancePropMap[1, idx], this.style.ForeColor);
            }

            if (IsDefined(AppearanceProperty.HorizontalAlign))
            {
                htAppearance.Add(AppearancePropMap[2, idx], haAlignHorz);
            }

            if (IsDefined(AppearanceProperty.VerticalAlign))
            {
                htAppearance.Add(AppearancePropMap[3, idx], vaAlignVert);
            }

            if (IsDefined(AppearanceProperty.Font))
            {
                htAppearance.Add(AppearancePropMap[4, idx], this.Font.Bold);
                htAppearance.Add(AppearancePropMap[5, idx], this.Font.Italic);
                htAppearance.Add(AppearancePropMap[6, idx], this.Font.Name);
                htAppearance.Add(AppearancePropMap[7, idx], this.Font.Names);
                htAppearance.Add(AppearancePropMap[8, idx], this.Font.Overline);

                FontUnit size = this.Font.Size;
                if (!size.IsEmpty)
                {
                    htAppearance.Add(AppearancePropMap[9, idx], this.Font.Size.ToString());
                }
                else
                {
                    htAppearance.Add(AppearancePropMap[9, idx], "NotSet");
                }

                htAppearance.Add(AppearancePropMap[10, idx], this.Font.Strikeout);
                htAppearance.Add(AppearancePropMap[11, idx], this.Font.Underline);
            }

            return htAppearance;
        }

        /// <summary>
        /// shortNames must match the value used by GetObjectDataInternal, or no keys are found.
        /// Values are written straight into the fields, so their flags come only from "ps".
        /// </summary>
        internal void SetObjectData(Hashtable info, bool shortNames)
        {
            string strFontSize;

            // A missing "ps" key yields null here, and the later font check then fails on the null
            // bit set.
            PropSet = (BitArray)info["ps"];

            int idx = 0;
            if (shortNames) idx = 1;

            if (info[AppearancePropMap[0, idx]] != null)
            {
                // Each value is applied only when its key is present; otherwise the current value
                // is kept.
                style.BackColor = (Color)Serializer.DefaultDeserializeProp(style.BackColor, info[AppearancePropMap[0, idx]]);
            }

            if (info[AppearancePropMap[1, idx]] != null)
            {
                style.ForeColor = (Color)Serializer.DefaultDeserializeProp(style.ForeColor, info[AppearancePropMap[1, idx]]);
            }

            if (info[AppearancePropMap[2, idx]] != null)
            {
                haAlignHorz = (HorizontalAlign)Serializer.DefaultDeserializeProp(haAlignHorz, info[AppearancePropMap[2, idx]]);
            }

            if (info[AppearancePropMap[3, idx]] != null)
            {
                vaAlignVert = (VerticalAlign)Serializer.DefaultDeserializeProp(vaAlignVert, info[AppearancePropMap[3, idx]]);
            }

            // The raw bit is used, not IsDefined, so old font content in this instance cannot
            // cause stale font values to be kept.
            bool isSetFont = PropSet.Get((int)AppearanceProperty.Font);
            if (isSetFont)
            {
                if (info[AppearancePropMap[4, idx]] != null)
                {
                    style.Font.Bold = (bool)Serializer.DefaultDeserializeProp(style.Font.Bold, info[AppearancePropMap[4, idx]]);
                }

                if (info[AppearancePropMap[5, idx]] != null)
                {
                    style.Font.Italic = (bool)Serializer.DefaultDeserializeProp(style.Font.Italic, info[AppearancePropMap[5, idx]]);
                }

                if (info[AppearancePropMap[6, idx]] != null)
                {
                    style.Font.Name = (string)Serializer.DefaultDeserializeProp(style.Font.Name, info[AppearancePropMap[6, idx]]);
                }

                if (info[AppearancePropMap[7, idx]] != null)
                {
                    style.Font.Names = (string[])Serializer.DefaultDeserializeProp(style.Font.Names, info[AppearancePropMap[7, idx]]);
                }

                if (info[AppearancePropMap[8, idx]] != null)
                {
                    style.Font.Overline = (bool)Serializer.DefaultDeserializeProp(style.Font.Overline, info[AppearancePropMap[8, idx]]);
                }

                // A missing size key is treated like the "NotSet" marker, which leaves the current
                // size unchanged.
                strFontSize = "NotSet";
                if (info[AppearancePropMap[9, idx]] != null)
                {
                    strFontSize = (string)info[AppearancePropMap[9, idx]];
                }

                if (strFontSize != "NotSet")
                {
                    style.Font.Size = new FontUnit(strFontSize);
                }

                if (info[AppearancePropMap[10, idx]] != null)
                {
                    style.Font.Strikeout = (bool)Serializer.DefaultDeserializeProp(style.Font.Strikeout, info[AppearancePropMap[10, idx]]);
                }

                if (info[AppearancePropMap[11, idx]] != null)
                {
                    style.Font.Underline = (bool)Serializer.DefaultDeserializeProp(style.Font.Underline, info[AppearancePropMap[11, idx]]);
                }
            }
            else
            {
                // When the stored bit set has no font bit, any existing font content is cleared so
                // that IsDefined will not infer a font later.
                Reset(AppearanceProperty.Font);
            }
        }

		// Properties ================

        [
        FpDescription("Appearance.Font"),
		DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content),
		NotifyParentProperty(true),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public FontInfo Font
        {
            get
            {
                // Returns the live FontInfo; changes made through it do not set the flag directly,
                // but IsDefined later detects non-default content.
                return style.Font;
            }
        	set
        	{
        	    // Copies the values into the existing FontInfo instead of replacing it, and marks
        	    // the font defined even when the source holds only defaults.
        	    style.Font.CopyFrom(value);
                SetFlag(AppearanceProperty.Font, true);
        	}
        }

		[
        FpDescription("Appearance.BackColor"),
		NotifyParentProperty(true),
        DefaultValue(typeof(Color), ""),
        TypeConverter( typeof(WebColorConverter) ),
        ]
        public Color BackColor
        {
            get
            {
                return style.BackColor;
            }
        	set
        	{
                // Partial alpha is dropped: ARGB(128,10,20,30) is stored as ARGB(255,10,20,30).
                // Empty and Transparent are kept as they are.
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }

                style.BackColor = value;
                // Only Color.Empty clears the flag, so Transparent still counts as an explicitly
                // set color.
                if (value == Color.Empty)
                {
                    SetFlag(AppearanceProperty.BackColor, false);
                }
                else
                {
                    SetFlag(AppearanceProperty.BackColor, true);
                }
        	}
        }

		[
            FpDescription("Appearance.ForeColor"),
		NotifyParentProperty(true),
        DefaultValue(typeof(Color), ""),
        TypeConverter( typeof(WebColorConverter) ),
        ]
        public Color ForeColor
        {
        	get
        	{
                return style.ForeColor;
        	}
        	set
        	{
                // Uses the same alpha rule as BackColor, so a semi-transparent fore color becomes
                // opaque with the same RGB.
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }

                style.ForeColor = value;
                if (value == Color.Empty)
                {
                    SetFlag(AppearanceProperty.ForeColor, false);
                }
                else
                {
                    SetFlag(AppearanceProperty.ForeColor, true);
                }
            }
        }

		[
        FpDescription("Appearance.HorizontalAlign"),
		NotifyParentProperty(true),
		DefaultValue(HorizontalAlign.NotSet)
        ]
        public HorizontalAlign HorizontalAlign
        {
            get
            {
                return haAlignHorz;
            }
            set
            {
                haAlignHorz = value;
                // NotSet acts as the undefined state, so assigning it clears the bit.
                if (value == HorizontalAlign.NotSet)
                {
                    SetFlag(AppearanceProperty.HorizontalAlign, false);
                }
                else
                {
                    SetFlag(AppearanceProperty.HorizontalAlign, true);
                }
            }
        }

		[
        FpDescription("Appearance.VerticalAlign"),
        NotifyParentProperty(true),
        DefaultValue(VerticalAlign.NotSet)
          ]
        public VerticalAlign VerticalAlign
        {
        	get
        	{
                return vaAlignVert;
        	}
        	set
        	{
                vaAlignVert = value;
                // As for HorizontalAlign, NotSet clears the bit and any other value sets it.
                if (value == VerticalAlign.NotSet)
                {
                    SetFlag(AppearanceProperty.VerticalAlign, false);
                }
                else
                {
                    SetFlag(AppearanceProperty.VerticalAlign, true);
                }
        	}
        }

		// Dedicated Internal Properties ================

        internal int ColorAlpha
        {
            get
            {
                return colorAlpha;
            }
            set
            {
                // Values outside 0..255 are ignored without error, so for example 300 leaves the
                // previous alpha in place.
                if ((value <= 0xff) && (value >= 0))
                {
                    colorAlpha = value;
                }
            }
        }

        internal Color LockBackColor
        {
            get
            {
                return lockBackColor;
            }
            set
            {
                // Same alpha rule as BackColor, but no flag bit is changed, because lock colors
                // are tracked outside PropSet.
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }

                lockBackColor = value;
            }
        }

        internal Color LockForeColor
        {
            get
            {
                return lockForeColor;
            }
            set
            {
                // Same opaque conversion as LockBackColor.
                if (!value.IsEmpty && value != Color.Transparent && value.A != 255)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }

                lockForeColor = value;
            }
        }

        internal Page Page
        {
            get
            {
                return page;
            }
            set
            {
                page = value;
            }
        }

        internal RalraNo Spread
        {
            get
            {
                return spread;
            }
            set
            {
                spread = value;
            }
        }

        internal Inset Margin
        {
            get
            {
                return margin;
            }
            set
            {
                margin = value;
            }
        }

        internal Background Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }

		// Methods =======================

        protected virtual void SetFlag(AppearanceProperty prop, bool f)
        {
            // The enum value is used directly as the bit index; any index outside the bit set is
            // ignored.
            int iBit = (int)prop;
            if (iBit >= 0 && iBit < PropSet.Count)
            {
                PropSet.Set(iBit, f);
            }
        }

		/// <summary>
		/// For the font, a set bit or any non-default font content counts as defined. For every
		/// other property, only its bit counts.
		/// </summary>
		public virtual bool IsDefined(AppearanceProperty prop)
		{
            if (prop == AppearanceProperty.Font)
            {
                bool bResult = PropSet.Get((int)AppearanceProperty.Font);
                if (!bResult)
                {
                    // The font is considered set if any style flag is true, a name or a names list
                    // is non-empty, or the size is not empty.
                    bResult = ((style.Font.Bold) || (style.Font.Italic) || (style.Font.Overline) || (style.Font.Strikeout) || (style.Font.Underline) ||
                    (((style.Font.Name != null) && (style.Font.Name.Length > 0))) || (((style.Font.Names != null) && (style.Font.Names.Length > 0))) ||
                    (style.Font.Size != FontUnit.Empty));

                    // Calling IsDefined can therefore change state by recording the inferred font
                    // bit.
                    if (bResult) SetFlag(AppearanceProperty.Font, true);
                }
                return bResult;
            }
            else
            {
                int iBit = (int)prop; 
                // An out-of-range index reports false instead of throwing.
                return (((iBit >= 0) && (iBit < PropSet.Count)) && PropSet.Get(iBit));
            }
		}

        [
        Browsable(false)
        ]
        public virtual bool IsEmpty
        {
            get
            {
				// Because IsDefined is used, reading this property may set the font bit as a side
				// effect.
				return (!IsDefined(AppearanceProperty.BackColor) &&
						!IsDefined(AppearanceProperty.Font) && 
						!IsDefined(AppearanceProperty.ForeColor) &&
						!IsDefined(AppearanceProperty.HorizontalAlign) &&
						!IsDefined(AppearanceProperty.VerticalAlign));
            }
        }

		public virtual void Reset(AppearanceProperty prop)
		{
            // The font is cleared field by field, so that every test in IsDefined finds defaults
            // and does not mark it defined again.
            if (prop == AppearanceProperty.Font)
            {
                style.Font.Bold = false;
                style.Font.Italic = false;
                style.Font.Overline = false;
                style.Font.Strikeout = false;
                style.Font.Underline = false;
                style.Font.Name = string.Empty;
                style.Font.Names = null;
                style.Font.Size = FontUnit.Empty;
            }
            else if (prop == AppearanceProperty.BackColor)
            {
                style.BackColor = Color.Empty;
            }
            else if (prop == AppearanceProperty.ForeColor)
            {
                style.ForeColor = Color.Empty;
            }
            else if (prop == AppearanceProperty.HorizontalAlign)
            {
                haAlignHorz = HorizontalAlign.NotSet;
            }
            else if (prop == AppearanceProperty.VerticalAlign)
            {
                vaAlignVert = VerticalAlign.NotSet;
            }

            // The bit is cleared for any in-range value, even one that matches none of the
            // branches above.
            int iBit = (int)prop;
            if (iBit >= 0 && iBit < PropSet.Count)
            {
                PropSet.Set(iBit, false);
            }
        }

		public virtual void ResetAll()
		{
            style.Font.Bold = false;
            style.Font.Italic = false;
            style.Font.Overline = false;
            style.Font.Strikeout = false;
            style.Font.Underline = false;
            style.Font.Name = string.Empty;
            style.Font.Names = null;
            style.Font.Size = FontUnit.Empty;

            style.BackColor = Color.Empty;
            style.ForeColor = Color.Empty;

            haAlignHorz = HorizontalAlign.NotSet;
            vaAlignVert = VerticalAlign.NotSet;

            // Clears all 32 bits, including any not tied to the five properties.
            PropSet.SetAll( false);
        }

        public virtual bool Merge(object obj)
        {
            return this.Merge(obj, false);
        }

        /// <summary>
        /// Without force, only properties this instance lacks are filled in. With force, every
        /// property defined in the source overwrites this one. Properties the source lacks are
        /// never cleared, and the result is always true.
        /// </summary>
        public virtual bool Merge(object obj, bool force)
		{
            // Any argument that is not an Appearance, including null, leaves this instance
            // unchanged.
            if (obj is Appearance)
            {
                Appearance appearance = (Appearance)obj;
                if (force)
                {
                    // Assigning through the properties means the usual rules apply: font values
                    // are copied in, colors are made opaque, and flag bits are set.
                    if (appearance.IsDefined(AppearanceProperty.Font)) Font = appearance.Font;
                    if (appearance.IsDefined(AppearanceProperty.BackColor)) BackColor = appearance.BackColor;
                    if (appearance.IsDefined(AppearanceProperty.ForeColor)) ForeColor = appearance.ForeColor;
                    if (appearance.IsDefined(AppearanceProperty.HorizontalAlign)) HorizontalAlign = appearance.HorizontalAlign;
                    if (appearance.IsDefined(AppearanceProperty.VerticalAlign)) VerticalAlign = appearance.VerticalAlign;
                }
                else
                {
                    // For example, when this instance has a BackColor and the source has BackColor
                    // and ForeColor, only ForeColor is taken.
                    if (!IsDefined(AppearanceProperty.Font) && appearance.IsDefined(AppearanceProperty.Font)) Font = appearance.Font;
                    if (!IsDefined(AppearanceProperty.BackColor) && appearance.IsDefined(AppearanceProperty.BackColor)) BackColor = appearance.BackColor;
                    if (!IsDefined(AppearanceProperty.ForeColor) && appearance.IsDefined(AppearanceProperty.ForeColor)) ForeColor = appearance.ForeColor;
                    if (!IsDefined(AppearanceProperty.HorizontalAlign) && appearance.IsDefined(AppearanceProperty.HorizontalAlign)) HorizontalAlign = appearance.HorizontalAlign;
                    if (!IsDefined(AppearanceProperty.VerticalAlign) && appearance.IsDefined(AppearanceProperty.VerticalAlign)) VerticalAlign = appearance.VerticalAlign;
                }
            }
            return true;
		}

		public virtual void Copy(object obj)
		{
            // Resetting first means properties the source lacks end up cleared, unlike Merge.
            if (obj != null && obj is Appearance)
            {
                ResetAll();
                Merge(obj, true);
            }
		}

		public virtual object Clone()
		{
			// Merging into an empty instance copies only the five flagged properties; the alpha,
			// lock colors, page, spread, margin and background are not carried over.
			Appearance newObj = new Appearance();
			newObj.Merge(this);
			return newObj;
		}
	
	}
}
