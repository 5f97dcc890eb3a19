namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ColorStyle
    {
        private object methField;
        private object schemeClrField;
        private object variationField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object meth
        {
            get
            {
                return this.methField;
            }
            set
            {
                this.methField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object schemeClr
        {
            get
            {
                return this.schemeClrField;
            }
            set
            {
                this.schemeClrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object variation
        {
            get
            {
                return this.variationField;
            }
            set
            {
                this.variationField = value;
            }
        }
    }
}
