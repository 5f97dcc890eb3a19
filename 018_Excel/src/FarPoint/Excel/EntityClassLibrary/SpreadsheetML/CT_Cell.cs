namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Cell
    {
        private object isField;
        private CT_CellFormula fField;
        private int p_aField;
        private int sField;
        private object tField;
        private string vField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object @is
        {
            get
            {
                return this.isField;
            }
            set
            {
                this.isField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("f")]
        public CT_CellFormula f
        {
            get
            {
                return this.fField;
            }
            set
            {
                this.fField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("p_a")]
        public int p_a
        {
            get
            {
                return this.p_aField;
            }
            set
            {
                this.p_aField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("s")]
        public int s
        {
            get
            {
                return this.sField;
            }
            set
            {
                this.sField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("v")]
        public string v
        {
            get
            {
                return this.vField;
            }
            set
            {
                this.vField = value;
            }
        }
    }
}
