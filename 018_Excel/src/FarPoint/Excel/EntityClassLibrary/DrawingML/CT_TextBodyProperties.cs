/*
 * Maps text body settings to XML: one optional prstTxWarp child element and attributes for
 * anchoring, insets, rotation, vertical text, overflow, wrapping, column direction and
 * uprightness. Every attribute except upright is paired with an XmlIgnore'd flag named after it
 * plus "Specified", which XmlSerializer checks before writing the attribute and sets to true when
 * it reads one. A caller must set both the value and its flag; setting only the value writes
 * nothing.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextBodyProperties
    {
        /// <summary>
        /// Backing fields start at CLR defaults: zero for ints and enums, false for bools and null
        /// for prstTxWarpField. A value only reaches the XML when its matching Specified field is
        /// true.
        /// </summary>
        private ST_TextAnchoringType anchorField;
        private bool anchorCtrField;
        private bool anchorCtrSpecifiedField;
        private bool anchorSpecifiedField;
        private int bInsField;
        private bool bInsSpecifiedField;
        private int lInsField;
        private bool lInsSpecifiedField;
        private int rInsField;
        private bool rInsSpecifiedField;
        private int rotField;
        private bool rotSpecifiedField;
        private bool spcFirstLastParaSpecifiedField;
        private int tInsField;
        private bool tInsSpecifiedField;
        private ST_TextVerticalType vertField;
        private ST_TextVertOverflowType vertOverflowField;
        private bool vertOverflowSpecifiedField;
        private bool vertSpecifiedField;
        private ST_TextWrappingType wrapField;
        private bool wrapSpecifiedField;
        private bool rtlColField;
        private bool rtlColSpecifiedField;
        private ST_TextHorzOverflowType horzOverflowField;
        private bool horzOverflowSpecifiedField;
        private bool uprightField;
        /// <summary>
        /// Backing field of the only child element; null means no prstTxWarp element is written.
        /// </summary>
        private CT_PresetTextShape prstTxWarpField;

        /// <summary>
        /// Needs no Specified flag, because a null reference already means the element is absent.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("prstTxWarp")]
        public CT_PresetTextShape prstTxWarp
        {
            get
            {
                return this.prstTxWarpField;
            }
            set
            {
                this.prstTxWarpField = value;
            }
        }

        /// <summary>
        /// Written only when anchorSpecified is true; the serializer pairs value and flag by name,
        /// not by position, so the flag declared after anchorCtrSpecified still governs anchor.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("anchor")]
        public ST_TextAnchoringType anchor
        {
            get
            {
                return this.anchorField;
            }
            set
            {
                this.anchorField = value;
            }
        }

        /// <summary>
        /// With anchorCtrSpecified true, false is written as anchorCtr="false"; with the flag false
        /// nothing is written, so an explicit false and an absent attribute stay distinct.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("anchorCtr")]
        public bool anchorCtr
        {
            get
            {
                return this.anchorCtrField;
            }
            set
            {
                this.anchorCtrField = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps the flag itself out of the XML; it only steers whether anchorCtr is
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool anchorCtrSpecified
        {
            get
            {
                return this.anchorCtrSpecifiedField;
            }
            set
            {
                this.anchorCtrSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool anchorSpecified
        {
            get
            {
                return this.anchorSpecifiedField;
            }
            set
            {
                this.anchorSpecifiedField = value;
            }
        }

        /// <summary>
        /// The inset ints are not range checked here. Example: bIns = 100 with bInsSpecified false
        /// writes no bIns attribute; reading bIns="100" sets bIns to 100 and bInsSpecified to true.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("bIns")]
        public int bIns
        {
            get
            {
                return this.bInsField;
            }
            set
            {
                this.bInsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool bInsSpecified
        {
            get
            {
                return this.bInsSpecifiedField;
            }
            set
            {
                this.bInsSpecifiedField = value;
            }
        }

        /// <summary>
        /// Follows the same value-plus-flag rule as bIns; negative values pass through unchanged,
        /// since nothing here checks the range.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("lIns")]
        public int lIns
        {
            get
            {
                return this.lInsField;
            }
            set
            {
                this.lInsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lInsSpecified
        {
            get
            {
                return this.lInsSpecifiedField;
            }
            set
            {
                this.lInsSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("rIns")]
        public int rIns
        {
            get
            {
                return this.rInsField;
            }
            set
            {
                this.rInsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rInsSpecified
        {
            get
            {
                return this.rInsSpecifiedField;
            }
            set
            {
                this.rInsSpecifiedField = value;
            }
        }

        /// <summary>
        /// Stored as given, with no unit conversion or range check; rotSpecified decides whether it
        /// is written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("rot")]
        public int rot
        {
            get
            {
                return this.rotField;
            }
            set
            {
                this.rotField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rotSpecified
        {
            get
            {
                return this.rotSpecifiedField;
            }
            set
            {
                this.rotSpecifiedField = value;
            }
        }

        /// <summary>
        /// Flag for the spcFirstLastPara field declared at the end of the class; the serializer
        /// matches flag and member by name.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool spcFirstLastParaSpecified
        {
            get
            {
                return this.spcFirstLastParaSpecifiedField;
            }
            set
            {
                this.spcFirstLastParaSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("tIns")]
        public int tIns
        {
            get
            {
                return this.tInsField;
            }
            set
            {
                this.tInsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tInsSpecified
        {
            get
            {
                return this.tInsSpecifiedField;
            }
            set
            {
                this.tInsSpecifiedField = value;
            }
        }

        /// <summary>
        /// When vertSpecified is true, the serializer writes the enum value by its XML name.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("vert")]
        public ST_TextVerticalType vert
        {
            get
            {
                return this.vertField;
            }
            set
            {
                this.vertField = value;
            }
        }

        /// <summary>
        /// vertOverflow and horzOverflow use separate enum types for the two directions, each gated
        /// by its own flag.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("vertOverflow")]
        public ST_TextVertOverflowType vertOverflow
        {
            get
            {
                return this.vertOverflowField;
            }
            set
            {
                this.vertOverflowField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vertOverflowSpecified
        {
            get
            {
                return this.vertOverflowSpecifiedField;
            }
            set
            {
                this.vertOverflowSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool vertSpecified
        {
            get
            {
                return this.vertSpecifiedField;
            }
            set
            {
                this.vertSpecifiedField = value;
            }
        }

        /// <summary>
        /// Written only when wrapSpecified is true; until a caller sets it, the field holds the
        /// enum's zero value.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("wrap")]
        public ST_TextWrappingType wrap
        {
            get
            {
                return this.wrapField;
            }
            set
            {
                this.wrapField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wrapSpecified
        {
            get
            {
                return this.wrapSpecifiedField;
            }
            set
            {
                this.wrapSpecifiedField = value;
            }
        }

        /// <summary>
        /// As with anchorCtr, the flag separates an explicit false from an absent rtlCol attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("rtlCol")]
        public bool rtlCol
        {
            get
            {
                return this.rtlColField;
            }
            set
            {
                this.rtlColField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rtlColSpecified
        {
            get
            {
                return this.rtlColSpecifiedField;
            }
            set
            {
                this.rtlColSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("horzOverflow")]
        public ST_TextHorzOverflowType horzOverflow
        {
            get
            {
                return this.horzOverflowField;
            }
            set
            {
                this.horzOverflowField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool horzOverflowSpecified
        {
            get
            {
                return this.horzOverflowSpecifiedField;
            }
            set
            {
                this.horzOverflowSpecifiedField = value;
            }
        }

        /// <summary>
        /// upright has no Specified flag. Its DefaultValue of false makes the serializer leave it
        /// out unless it is true, so input with no upright attribute reads as false.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("upright")]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool upright
        {
            get
            {
                return this.uprightField;
            }
            set
            {
                this.uprightField = value;
            }
        }

        /// <summary>
        /// With no name given, the attribute takes the member name spcFirstLastPara. It is a public
        /// field rather than a property, and spcFirstLastParaSpecified still decides whether it is
        /// written.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool spcFirstLastPara;
    }
}
