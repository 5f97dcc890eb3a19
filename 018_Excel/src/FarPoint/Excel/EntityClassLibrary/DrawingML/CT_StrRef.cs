namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_StrRef
    {
        private string fField;
        private CT_StrData strCacheField;

        [System.Xml.Serialization.XmlElementAttribute("f")]
        public string f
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

        [System.Xml.Serialization.XmlElementAttribute("strCache")]
        public CT_StrData strCache
        {
            get
            {
                return this.strCacheField;
            }
            set
            {
                this.strCacheField = value;
            }
        }
    }
}
