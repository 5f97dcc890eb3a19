namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_IntProperty
    {
        private byte valField;

        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public byte val
        {
            get
            {
                return this.valField;
            }
            set
            {
                this.valField = value;
            }
        }
    }
}
