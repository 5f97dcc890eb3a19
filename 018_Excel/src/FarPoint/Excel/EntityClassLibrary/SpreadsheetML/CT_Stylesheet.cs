namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Stylesheet
    {
        private CT_Borders bordersField;
        private CT_CellStyleXfs cellStyleXfsField;
        private CT_CellStyles cellStylesField;
        private CT_CellXfs cellXfsField;
        private object colorsField;
        private CT_Dxfs dxfsField;
        private CT_Fills fillsField;
        private CT_Fonts fontsField;
        private object namedStyleXfsField;
        private CT_NumFmts numFmtsField;
        private object tableStylesField;

        [System.Xml.Serialization.XmlElementAttribute("borders")]
        public CT_Borders borders
        {
            get
            {
                return this.bordersField;
            }
            set
            {
                this.bordersField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cellStyleXfs")]
        public CT_CellStyleXfs cellStyleXfs
        {
            get
            {
                return this.cellStyleXfsField;
            }
            set
            {
                this.cellStyleXfsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cellStyles")]
        public CT_CellStyles cellStyles
        {
            get
            {
                return this.cellStylesField;
            }
            set
            {
                this.cellStylesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("cellXfs")]
        public CT_CellXfs cellXfs
        {
            get
            {
                return this.cellXfsField;
            }
            set
            {
                this.cellXfsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object colors
        {
            get
            {
                return this.colorsField;
            }
            set
            {
                this.colorsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dxfs")]
        public CT_Dxfs dxfs
        {
            get
            {
                return this.dxfsField;
            }
            set
            {
                this.dxfsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("fills")]
        public CT_Fills fills
        {
            get
            {
                return this.fillsField;
            }
            set
            {
                this.fillsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("fonts")]
        public CT_Fonts fonts
        {
            get
            {
                return this.fontsField;
            }
            set
            {
                this.fontsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object namedStyleXfs
        {
            get
            {
                return this.namedStyleXfsField;
            }
            set
            {
                this.namedStyleXfsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("numFmts")]
        public CT_NumFmts numFmts
        {
            get
            {
                return this.numFmtsField;
            }
            set
            {
                this.numFmtsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object tableStyles
        {
            get
            {
                return this.tableStylesField;
            }
            set
            {
                this.tableStylesField = value;
            }
        }
    }
}
