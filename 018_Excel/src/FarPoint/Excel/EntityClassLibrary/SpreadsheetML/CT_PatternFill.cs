namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_PatternFill
    {
        private object bgColorField;
        private object fgColorField;
        private ST_PatternType patternTypeField;
        private bool patternTypeSpecifiedField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object bgColor
        {
            get
            {
                return this.bgColorField;
            }
            set
            {
                this.bgColorField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object fgColor
        {
            get
            {
                return this.fgColorField;
            }
            set
            {
                this.fgColorField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("patternType")]
        public ST_PatternType patternType
        {
            get
            {
                return this.patternTypeField;
            }
            set
            {
                this.patternTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool patternTypeSpecified
        {
            get
            {
                return this.patternTypeSpecifiedField;
            }
            set
            {
                this.patternTypeSpecifiedField = value;
            }
        }
    }
}
