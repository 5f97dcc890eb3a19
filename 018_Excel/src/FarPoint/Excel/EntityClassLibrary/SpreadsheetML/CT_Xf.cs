namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Xf
    {
        private object alignmentField;
        private object applyAlignmentField;
        private object applyAlignmentSpecifiedField;
        private bool applyBorderField;
        private bool applyBorderSpecifiedField;
        private bool applyFillField;
        private bool applyFillSpecifiedField;
        private object applyFontField;
        private bool applyFontSpecifiedField;
        private bool applyNumberFormatField;
        private bool applyNumberFormatSpecifiedField;
        private bool applyProtectionField;
        private bool applyProtectionSpecifiedField;
        private int borderIdField;
        private bool borderIdSpecifiedField;
        private int fillIdField;
        private bool fillIdSpecifiedField;
        private int fontIdField;
        private bool fontIdSpecifiedField;
        private short numFmtIdField;
        private bool numFmtIdSpecifiedField;
        private object protectionField;
        private int xfIdField;
        private bool xfIdSpecifiedField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object alignment
        {
            get
            {
                return this.alignmentField;
            }
            set
            {
                this.alignmentField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object applyAlignment
        {
            get
            {
                return this.applyAlignmentField;
            }
            set
            {
                this.applyAlignmentField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object applyAlignmentSpecified
        {
            get
            {
                return this.applyAlignmentSpecifiedField;
            }
            set
            {
                this.applyAlignmentSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("applyBorder")]
        public bool applyBorder
        {
            get
            {
                return this.applyBorderField;
            }
            set
            {
                this.applyBorderField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyBorderSpecified
        {
            get
            {
                return this.applyBorderSpecifiedField;
            }
            set
            {
                this.applyBorderSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("applyFill")]
        public bool applyFill
        {
            get
            {
                return this.applyFillField;
            }
            set
            {
                this.applyFillField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyFillSpecified
        {
            get
            {
                return this.applyFillSpecifiedField;
            }
            set
            {
                this.applyFillSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object applyFont
        {
            get
            {
                return this.applyFontField;
            }
            set
            {
                this.applyFontField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyFontSpecified
        {
            get
            {
                return this.applyFontSpecifiedField;
            }
            set
            {
                this.applyFontSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("applyNumberFormat")]
        public bool applyNumberFormat
        {
            get
            {
                return this.applyNumberFormatField;
            }
            set
            {
                this.applyNumberFormatField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyNumberFormatSpecified
        {
            get
            {
                return this.applyNumberFormatSpecifiedField;
            }
            set
            {
                this.applyNumberFormatSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("applyProtection")]
        public bool applyProtection
        {
            get
            {
                return this.applyProtectionField;
            }
            set
            {
                this.applyProtectionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool applyProtectionSpecified
        {
            get
            {
                return this.applyProtectionSpecifiedField;
            }
            set
            {
                this.applyProtectionSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("borderId")]
        public int borderId
        {
            get
            {
                return this.borderIdField;
            }
            set
            {
                this.borderIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool borderIdSpecified
        {
            get
            {
                return this.borderIdSpecifiedField;
            }
            set
            {
                this.borderIdSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("fillId")]
        public int fillId
        {
            get
            {
                return this.fillIdField;
            }
            set
            {
                this.fillIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fillIdSpecified
        {
            get
            {
                return this.fillIdSpecifiedField;
            }
            set
            {
                this.fillIdSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("fontId")]
        public int fontId
        {
            get
            {
                return this.fontIdField;
            }
            set
            {
                this.fontIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool fontIdSpecified
        {
            get
            {
                return this.fontIdSpecifiedField;
            }
            set
            {
                this.fontIdSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("numFmtId")]
        public short numFmtId
        {
            get
            {
                return this.numFmtIdField;
            }
            set
            {
                this.numFmtIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool numFmtIdSpecified
        {
            get
            {
                return this.numFmtIdSpecifiedField;
            }
            set
            {
                this.numFmtIdSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object protection
        {
            get
            {
                return this.protectionField;
            }
            set
            {
                this.protectionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("xfId")]
        public int xfId
        {
            get
            {
                return this.xfIdField;
            }
            set
            {
                this.xfIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool xfIdSpecified
        {
            get
            {
                return this.xfIdSpecifiedField;
            }
            set
            {
                this.xfIdSpecifiedField = value;
            }
        }
    }
}
