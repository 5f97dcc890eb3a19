namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellAlignment
    {
        private ST_HorizontalAlignment horizontalField;
        private bool horizontalSpecifiedField;
        private byte indentField;
        private bool indentSpecifiedField;
        private bool justifyLastLineField;
        private bool justifyLastLineSpecifiedField;
        private byte readingOrderField;
        private bool readingOrderSpecifiedField;
        private bool shrinkToFitField;
        private bool shrinkToFitSpecifiedField;
        private byte textRotationField;
        private bool textRotationSpecifiedField;
        private ST_VerticalAlignment verticalField;
        private bool verticalSpecifiedField;
        private bool wrapTextField;
        private bool wrapTextSpecifiedField;

        [System.Xml.Serialization.XmlAttributeAttribute("horizontal")]
        public ST_HorizontalAlignment horizontal
        {
            get
            {
                return this.horizontalField;
            }
            set
            {
                this.horizontalField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool horizontalSpecified
        {
            get
            {
                return this.horizontalSpecifiedField;
            }
            set
            {
                this.horizontalSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("indent")]
        public byte indent
        {
            get
            {
                return this.indentField;
            }
            set
            {
                this.indentField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool indentSpecified
        {
            get
            {
                return this.indentSpecifiedField;
            }
            set
            {
                this.indentSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("justifyLastLine")]
        public bool justifyLastLine
        {
            get
            {
                return this.justifyLastLineField;
            }
            set
            {
                this.justifyLastLineField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool justifyLastLineSpecified
        {
            get
            {
                return this.justifyLastLineSpecifiedField;
            }
            set
            {
                this.justifyLastLineSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("readingOrder")]
        public byte readingOrder
        {
            get
            {
                return this.readingOrderField;
            }
            set
            {
                this.readingOrderField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool readingOrderSpecified
        {
            get
            {
                return this.readingOrderSpecifiedField;
            }
            set
            {
                this.readingOrderSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("shrinkToFit")]
        public bool shrinkToFit
        {
            get
            {
                return this.shrinkToFitField;
            }
            set
            {
                this.shrinkToFitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool shrinkToFitSpecified
        {
            get
            {
                return this.shrinkToFitSpecifiedField;
            }
            set
            {
                this.shrinkToFitSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("textRotation")]
        public byte textRotation
        {
            get
            {
                return this.textRotationField;
            }
            set
            {
                this.textRotationField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool textRotationSpecified
        {
            get
            {
                return this.textRotationSpecifiedField;
            }
            set
            {
                this.textRotationSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("vertical")]
        public ST_VerticalAlignment vertical
        {
            get
            {
                return this.verticalField;
            }
            set
            {
                this.verticalField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool verticalSpecified
        {
            get
            {
                return this.verticalSpecifiedField;
            }
            set
            {
                this.verticalSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("wrapText")]
        public bool wrapText
        {
            get
            {
                return this.wrapTextField;
            }
            set
            {
                this.wrapTextField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wrapTextSpecified
        {
            get
            {
                return this.wrapTextSpecifiedField;
            }
            set
            {
                this.wrapTextSpecifiedField = value;
            }
        }
    }
}
