namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Statistics
    {
        private object quartileMethodField;
        private bool quartileMethodSpecifiedField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object quartileMethod
        {
            get
            {
                return this.quartileMethodField;
            }
            set
            {
                this.quartileMethodField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool quartileMethodSpecified
        {
            get
            {
                return this.quartileMethodSpecifiedField;
            }
            set
            {
                this.quartileMethodSpecifiedField = value;
            }
        }
    }
}
