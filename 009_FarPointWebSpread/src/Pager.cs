/*
 * PagerInfo and HierBarInfo hold the display settings of a spread's pager and hierarchy bar. Font,
 * colors and alignment live in a private Appearance object, and each class keeps its own modes,
 * counts and flags in fields. Each class has two persistence paths. GetObjectData and
 * SetObjectData produce and restore a Hashtable that leaves out default values. Serialize and
 * Deserialize write and read XML elements through the Serializer helper. Reset puts every setting
 * back to its reset value.
 */
#region Using Directives

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

using FarPoint.Web.Spread.Design;
using FarPoint.Web.Spread.Model;
using System.Xml;

#endregion


namespace FarPoint.Web.Spread
{
    /// <summary>
    /// <para>Defines the PagerInfo class.</para>
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PagerInfo : ISerializeSupport
    {



        #region Fields

        /// <summary>
        /// Holds the mode chosen by the caller. The Mode getter hides it and reports NextPrev while
        /// the position is CommandBar, and GetObjectData omits it when it equals Number.
        /// </summary>
        private PagerMode pagerMode;

        private string cssClass;

        /// <summary>
        /// Backing store for Font, BackColor, ForeColor and Align. It is written whole by
        /// GetObjectData and Serialize, and Deserialize can replace it with a newly built instance.
        /// </summary>
        private Appearance style = new Appearance();

        /// <summary>
        /// The value 10 is the default in four places: here, in the GetObjectData omission test, in
        /// the SetObjectData fallback and in Reset. It must also match PageCount's DefaultValue, so
        /// all five move together.
        /// </summary>
        private int btnCount = 10;
        private PagerPosition pagerPosition = PagerPosition.CommandBar;

        #endregion


        /// <summary>
        /// Constructs a new instance of the PagerInfo class.
        /// </summary>
        public PagerInfo() { }

        #region Serialization-related

        /// <summary>
        /// Always includes the style entry. Every other key is added only when its value differs
        /// from the default that SetObjectData falls back to, so a round trip restores the same
        /// values. For example, btnCount 10 adds no key, while btnCount 5 adds "btnCount" = 5.
        /// </summary>
        internal Hashtable GetObjectData()
        {
            Hashtable h = new Hashtable();

            h.Add("style", style.GetObjectDataInternal());
            // Number is the value SetObjectData assumes when the key is absent, so that is the one
            // omitted here, not NextPrev.
            if (pagerMode != PagerMode.Number)
            {
                h.Add("pagerMode", pagerMode);
            }

            if (pagerPosition != PagerPosition.CommandBar)
            {
                h.Add("pagerPosition", pagerPosition);
            }

            if (btnCount != 10)
            {
                h.Add("btnCount", btnCount);
            }

            // Stored under the short key "cc", which SetObjectData reads back; null and empty
            // strings are both left out.
            if (cssClass != null && cssClass.Length > 0)
            {
                h.Add("cc", cssClass);
            }

            return h;
        }

        /// <summary>
        /// Overwrites every field from the table. Any key that is missing is treated as its
        /// default, so a table from GetObjectData restores the state exactly. Style is the
        /// exception: it is only updated when its key is present.
        /// </summary>
        internal void SetObjectData(Hashtable state)
        {

            if (state.ContainsKey("style"))
            {
                // The entry must be a Hashtable and the other values must have the cast types, or
                // the cast throws InvalidCastException.
                style.SetObjectData((Hashtable)state["style"], true);
            }

            if (state.ContainsKey("pagerMode"))
            {
                pagerMode = (PagerMode)state["pagerMode"];
            }
            else
            {
                pagerMode = PagerMode.Number;
            }

            if (state.ContainsKey("pagerPosition"))
            {
                pagerPosition = (PagerPosition)state["pagerPosition"];
            }
            else
            {
                pagerPosition = PagerPosition.CommandBar;
            }

            if (state.ContainsKey("btnCount"))
            {
                btnCount = (int)state["btnCount"];
            }
            else
            {
                btnCount = 10;
            }

            // A missing "cc" key yields null from the Hashtable indexer, and the as cast also
            // turns a non-string value into null, so cssClass ends up null in both cases.
            cssClass = state["cc"] as string;
        }
        #endregion

        [
        FpDescription("PagerInfo.Font"),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public FontInfo Font
        {
            get
            {
                return style.Font;
            }
            set
            {

                // The style's font settings are cleared first so that the font afterwards reflects
                // what is copied from value.
                style.Reset(AppearanceProperty.Font);
                style.Font.CopyFrom(value);
            }
        }

        [
        DefaultValue(typeof(System.Drawing.Color), ""),
        FpDescription("PagerInfo.BackColor"),
        NotifyParentProperty(true),
        TypeConverter(typeof(WebColorConverter)),
        Bindable(true)
        ]
        public Color BackColor
        {
            get
            {
                return style.BackColor;
            }
            set
            {
                // Colors with partial alpha are made opaque by keeping R, G and B with alpha 255;
                // for example ARGB (128, 255, 0, 0) becomes (255, 255, 0, 0). Empty and the named
                // Transparent color pass through unchanged. Under System.Drawing equality, an
                // unnamed color with alpha 0 is not equal to Transparent, so it is also made
                // opaque.
                if (!value.IsEmpty && value != Color.Transparent && value.A != 0xff)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }
                style.BackColor = value;
            }
        }

        [
        DefaultValue(typeof(System.Drawing.Color), ""),
        FpDescription("PagerInfo.ForeColor"),
        NotifyParentProperty(true),
        TypeConverter(typeof(WebColorConverter)),
        Bindable(true)
        ]
        public Color ForeColor
        {
            get
            {
                return style.ForeColor;
            }
            set
            {
                // Same opacity rule as BackColor: partial alpha is dropped, and Empty and the
                // named Transparent are kept as they are.
                if (!value.IsEmpty && value != Color.Transparent && value.A != 0xff)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }
                style.ForeColor = value;
            }
        }

        [
        DefaultValue(HorizontalAlign.NotSet),
        FpDescription("PagerInfo.Align"),
        NotifyParentProperty(true),
        Bindable(true)
        ]
        public HorizontalAlign Align
        {
            get
            {
                // Alignment is stored only in the style, so it is saved and restored with the
                // Appearance data rather than as its own key.
                return style.HorizontalAlign;
            }
            set
            {
                style.HorizontalAlign = value;
            }
        }

        /// <summary>
        /// Gets the pager mode.
        /// </summary>
        [
        FpDescription("PagerInfo.Mode"),
        DefaultValue(PagerMode.NextPrev),
        NotifyParentProperty(true),
        Bindable(true)
        ]
        public PagerMode Mode
        {
            get
            {
                // While the pager sits in the command bar it always reports NextPrev, whatever was
                // stored. For example, with mode Number and position CommandBar the getter returns
                // NextPrev.
                if (pagerPosition == PagerPosition.CommandBar)
                {
                    return PagerMode.NextPrev;
                }
                else
                {
                    return pagerMode;
                }
            }
            set
            {
                // The value is stored even while the position is CommandBar. It only shows through
                // the getter once Position changes, unless Position is set to CommandBar again,
                // which overwrites it.
                if (pagerMode != value)
                {
                    pagerMode = value;
                }
            }
        }

        /// <summary>
        /// <para>Sets the position of the pager.</para>
        /// </summary>
        /// <value>
        /// <para>A <see cref="PagerPosition"/> that represents the position of the pager.</para>
        /// </value>
        [
        FpDescription("PagerInfo.Position"),
        DefaultValue(PagerPosition.CommandBar),
        NotifyParentProperty(true),
        Bindable(true)
        ]
        public PagerPosition Position
        {
            get
            {
                return pagerPosition;
            }
            set
            {
                if (pagerPosition != value)
                {
                    pagerPosition = value;
                    // Moving to CommandBar replaces the stored mode with NextPrev. Moving away
                    // from CommandBar later therefore shows NextPrev until Mode is set again.
                    if (value == PagerPosition.CommandBar)
                    {
                        pagerMode = PagerMode.NextPrev;
                    }
                }
            }
        }


        /// <summary>
        /// <para>Gets the number of command buttons displayed in the pager.</para>
        /// </summary>
        /// <value>
        /// <para>An <see cref="System.Int32"/> that represents number of command buttons 
        /// displayed in the pager.</para>
        /// </value>
        [
        FpDescription("PagerInfo.PageCount"),
        DefaultValue(10),
        NotifyParentProperty(true),
        Bindable(true)
        ]
        public int PageCount
        {
            get
            {
                return btnCount;
            }
            set
            {
                // Zero and negative values are ignored without an error; setting 0 or -3 keeps the
                // previous count.
                if (value > 0)
                {
                    btnCount = value;
                }
            }
        }

        [
        FpDescription("PagerInfo.CssClass"),
        DefaultValue(null),
        NotifyParentProperty(true),
        Bindable(true)
        ]
        public string CssClass
        {
            get
            {
                return cssClass;
            }
            set
            {
                cssClass = value;
            }
        }
        #region ISerializeSupport implementation
        /// <summary>
        /// Writes only the elements whose values differ from what Serializer.IsDefaultValue reports
        /// as the default for the named property, then always returns true. Mode is written from
        /// the raw field, not the Mode getter, so a stored mode survives even while the position is
        /// CommandBar.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            if (!Serializer.IsDefaultValue(this, "Position", pagerPosition))
            {
                Serializer.SerializeEnum(pagerPosition, "Position", w);
            }

            if (!Serializer.IsDefaultValue(this, "Mode", pagerMode))
            {
                Serializer.SerializeEnum(pagerMode, "Mode", w);
            }

            if (!Serializer.IsDefaultValue(this, "PageCount", btnCount)) 
            {
                w.WriteElementString("PageCount", Serializer.DefaultSerializeProp(btnCount));
            }

            // The Appearance element is written only when the style holds settings, so an
            // untouched style adds nothing to the XML.
            if (!style.IsEmpty)
            {
                Serializer.SerializeObject(style, "Appearance", w);
            }

            if (CssClass != null && CssClass.Length > 0)
            {
                w.WriteElementString("CssClass", CssClass);
            }

            return true;
        }

        /// <summary>
        /// Walks the reader node by node. A start tag sets a flag, the following text node is
        /// assigned to the flagged field, and the matching end tag clears the flag. The walk
        /// returns at the closing PagerInfo tag or when the reader runs out.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool lastRead = true;
            bool isPagerModeElement = false;
            bool isPagerPositionElement = false;
            bool isPagerPageCount = false;
            bool isCssClass = false;

            // A self-closing element has no children and no end tag, so reading on would consume
            // nodes that belong to the parent.
            if (r.IsEmptyElement)
            {
                return true;
            }
            // When lastRead is false, the loop examines the reader's current node without calling
            // Read again. This keeps the node left by the Appearance deserializer from being
            // skipped.
            while (lastRead ? r.Read() : true)
            {

                lastRead = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("Mode"))
                        {
                            isPagerModeElement = true;
                        }
                        else if (r.Name.Equals("Position"))
                        {
                            isPagerPositionElement = true;

                        }
                        else if (r.Name.Equals("PageCount"))
                        {
                            isPagerPageCount = true;
                        }
                        else if (r.Name.Equals("Appearance"))
                        {
                            // The Appearance subtree is handed to Serializer as a whole; if it
                            // returns null the existing style is kept.
                            object nobj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Appearance));
                            if (nobj != null)
                            {
                                style = (Appearance)nobj;
                            }
                            lastRead = false;

                        }
                        else if (r.Name.Equals("CssClass"))
                        {
                            isCssClass = true;
                        }
                        break;
                    // Only one flag is expected to be set at a time. The checks run in a fixed
                    // order, so a stray flag left set would route text to the earlier field.
                    case XmlNodeType.Text:
                        if (isPagerModeElement)
                        {
                            pagerMode = (PagerMode)Serializer.DeserializeEnumValue(r.Value, typeof(PagerMode));
                        }
                        else if (isPagerPositionElement)
                        {
                            pagerPosition = (PagerPosition)Serializer.DeserializeEnumValue(r.Value, typeof(PagerPosition));
                        }
                        else if (isPagerPageCount)
                        {
                            // btnCount is passed as the type template for conversion, and the
                            // result is assigned straight to the field. The positive-value check
                            // in PageCount therefore does not apply to XML input.
                            btnCount = (int)Serializer.DefaultDeserializeProp(btnCount, r.Value);
                        }
                        else if (isCssClass)
                        {
                            // Goes through the property, which simply stores the string, so an
                            // element with text "x" sets cssClass to "x".
                            CssClass = r.Value;
                        }
                        break;
                    // Returns on the closing PagerInfo tag. Any end tag other than the four known
                    // leaf names also returns, so an unrecognised element ends the read at its
                    // closing tag and any later siblings are not read here.
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("PagerInfo"))
                        {
                            return true;
                        }
                        if (r.Name.Equals("Mode"))
                        {
                            isPagerModeElement = false;
                        }
                        else if (r.Name.Equals("Position"))
                        {
                            isPagerPositionElement = false;
                        }
                        else if (r.Name.Equals("PageCount"))
                        {
                            isPagerPageCount = false;
                        }
                        else if (r.Name.Equals("CssClass"))
                        {
                            isCssClass = false;
                        }
                        else
                        {
                            return true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Restores the reset values: NextPrev, CommandBar, 10 buttons, no CSS class and an emptied
        /// style.
        /// </summary>
        public void Reset()
        {
            style.ResetAll();
            pagerMode = PagerMode.NextPrev;
            pagerPosition = PagerPosition.CommandBar;
            btnCount = 10;
            cssClass = null;
        }
    }

    /// <summary>
    /// <para>Defines the HierBarInfo class.</para>
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class HierBarInfo : ISerializeSupport
    {

        #region Serialization
        /// <summary>
        /// Both flags default to true, so each is stored only when false; SetObjectData treats a
        /// missing key as true.
        /// </summary>
        internal Hashtable GetObjectData()
        {
            Hashtable h = new Hashtable();

            h.Add("style", style.GetObjectDataInternal());

            if (!showParentRow)
            {
                h.Add("showParentRow", showParentRow);
            }

            if (!showWholePath)
            {
                h.Add("showWholePath", showWholePath);
            }

            return h;
        }

        /// <summary>
        /// Missing flags become true, and style is replaced only when its key is present, matching
        /// what GetObjectData leaves out.
        /// </summary>
        internal void SetObjectData(Hashtable state)
        {

            if (state.ContainsKey("style"))
            {
                style.SetObjectData((Hashtable) state["style"], true);
            }

            if (state.ContainsKey("showParentRow"))
            {
                showParentRow = (bool)state["showParentRow"];
            }
            else
            {
                showParentRow = true;
            }

            if (state.ContainsKey("showWholePath"))
            {
                showWholePath = (bool)state["showWholePath"];
            }
            else 
            {
                showWholePath = true;
            }
        }
        #endregion


        #region Fields

        /// <summary>
        /// Backing store for Font, BackColor, ForeColor and Align, which are persisted together
        /// through the Appearance data.
        /// </summary>
        Appearance style = new Appearance();
        bool showParentRow = true;
        bool showWholePath = true;

        #endregion

        #region Accessors

        [
        FpDescription("HierBarInfo.ShowParentRow"),
        DefaultValue(true),
        NotifyParentProperty(true)
        ]
        public Boolean ShowParentRow
        {
            get
            {
                return showParentRow;
            }
            set
            {
                showParentRow = value;
            }
        }

        [
        FpDescription("HierBarInfo.ShowWholePath"),
        DefaultValue(true),
        NotifyParentProperty(true)
        ]
        public Boolean ShowWholePath
        {
            get
            {
                return showWholePath;
            }
            set
            {
                showWholePath = value;
            }
        }

        [
        FpDescription("HierBarInfo.Font"),
        NotifyParentProperty(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        PersistenceMode(PersistenceMode.Attribute)
        ]
        public FontInfo Font
        {
            get
            {
                return style.Font;
            }
            set
            {

                // Font settings in the style are cleared before the new values are copied in, as
                // in PagerInfo.
                style.Reset(AppearanceProperty.Font);
                style.Font.CopyFrom(value);
            }
        }

        [
        DefaultValue(typeof(System.Drawing.Color), ""),
        FpDescription("HierBarInfo.BackColor"),
        NotifyParentProperty(true),
        TypeConverter(typeof(WebColorConverter)),
        Bindable(true)
        ]
        public Color BackColor
        {
            get
            {
                return style.BackColor;
            }
            set
            {
                // Partial alpha is dropped while R, G and B are kept; Empty and the named
                // Transparent are left unchanged.
                if (!value.IsEmpty && value != Color.Transparent && value.A != 0xff)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }
                style.BackColor = value;
            }
        }

        [
        DefaultValue(typeof(System.Drawing.Color), ""),
        FpDescription("HierBarInfo.ForeColor"),
        NotifyParentProperty(true),
        TypeConverter(typeof(WebColorConverter)),
        Bindable(true)
        ]
        public Color ForeColor
        {
            get
            {
                return style.ForeColor;
            }
            set
            {
                if (!value.IsEmpty && value != Color.Transparent && value.A != 0xff)
                {
                    value = Color.FromArgb(value.R, value.G, value.B);
                }
                style.ForeColor = value;
            }
        }

        [
        DefaultValue(HorizontalAlign.NotSet),
        FpDescription("HierBarInfo.Align"),
        NotifyParentProperty(true),
        Bindable(true)
        ]
        public HorizontalAlign Align
        {
            get
            {
                return style.HorizontalAlign;
            }
            set
            {
                style.HorizontalAlign = value;
            }
        }

        #endregion
        #region ISerializeSupport implementation
        /// <summary>
        /// Writes each flag only when Serializer.IsDefaultValue finds it differs from the default,
        /// followed by the style if it holds any settings, and always returns true.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {


            if (!Serializer.IsDefaultValue(this, "ShowParentRow", showParentRow))
            {
                w.WriteElementString("ShowParentRow", Serializer.DefaultSerializeProp(showParentRow));
            }

            if (!Serializer.IsDefaultValue(this, "ShowWholePath", showWholePath))
            {
                w.WriteElementString("ShowWholePath", Serializer.DefaultSerializeProp(showWholePath));
            }

            if (!style.IsEmpty)
            {
                Serializer.SerializeObject(style, "Appearance", w);
            }

            return true;
        }
        /// <summary>
        /// Stops at the closing HierBarInfo tag or when the reader runs out; other end tags
        /// never cause an early return here, unlike in PagerInfo.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            // False right after an Appearance subtree so that the next pass examines the current
            // node instead of reading past it.
            bool lastRead = true;
            bool showParentRowElement = false;
            bool showWholePathElement = false;
            if (r.IsEmptyElement)
            {
                return true;
            }
            while (lastRead ? r.Read() : true)
            {

                lastRead = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("ShowParentRow"))
                        {
                            showParentRowElement = true;
                        }
                        else if (r.Name.Equals("ShowWholePath"))
                        {
                            showWholePathElement = true;
                        }
                        else if (r.Name.Equals("Appearance"))
                        {
                            object nobj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(Appearance));
                            if (nobj != null)
                            {
                                style = (Appearance)nobj;
                            }
                            lastRead = false;
                        }
                        break;
                    case XmlNodeType.Text:
                        if (showParentRowElement)
                        {
                            // Lower-casing lets values such as "True" parse. XmlConvert.ToBoolean
                            // accepts "true", "false", "1" and "0" and throws FormatException on
                            // any other text, for example "yes".
                            ShowParentRow = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (showWholePathElement)
                        {
                            ShowWholePath = XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (r.Name.Equals("HierBarInfo"))
                        {
                            return true;
                        }
                        // ShowParentRow's flag is cleared only when it was set and the tag
                        // matches; other end tags just fall through to the next node.
                        if (showParentRowElement && r.Name.Equals("ShowParentRow"))
                        {
                            showParentRowElement = false;
                        }
                        else if (showWholePathElement)
                        {
                            if (r.Name.Equals("ShowWholePath"))
                            {
                                showWholePathElement = false;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
        #endregion
        /// <summary>
        /// Empties the style and sets both flags back to true, the same values SetObjectData
        /// assumes when keys are missing.
        /// </summary>
        public void Reset()
        {
            style.ResetAll();
            showParentRow = true;
            showWholePath = true;
        }
    }
}
