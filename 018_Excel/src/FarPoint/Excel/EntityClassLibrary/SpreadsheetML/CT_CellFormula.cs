namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellFormula
    {
        private string ValueField;
        private uint siField;
        private bool siSpecifiedField;
        private object tField;

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.ValueField;
            }
            set
            {
                this.ValueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("si")]
        public uint si
        {
            get
            {
                return this.siField;
            }
            set
            {
                this.siField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool siSpecified
        {
            get
            {
                return this.siSpecifiedField;
            }
            set
            {
                this.siSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object t
        {
            get
            {
                return this.tField;
            }
            set
            {
                this.tField = value;
            }
        }
    }
}
