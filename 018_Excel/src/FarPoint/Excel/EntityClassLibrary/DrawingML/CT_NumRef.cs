namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NumRef
    {
        private string fField;
        private CT_NumData numCacheField;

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

        [System.Xml.Serialization.XmlElementAttribute("numCache")]
        public CT_NumData numCache
        {
            get
            {
                return this.numCacheField;
            }
            set
            {
                this.numCacheField = value;
            }
        }
    }
}
