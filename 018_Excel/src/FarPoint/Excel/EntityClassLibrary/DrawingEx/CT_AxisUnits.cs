namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_AxisUnits
    {
        private object unitField;
        private bool unitSpecifiedField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object unit
        {
            get
            {
                return this.unitField;
            }
            set
            {
                this.unitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool unitSpecified
        {
            get
            {
                return this.unitSpecifiedField;
            }
            set
            {
                this.unitSpecifiedField = value;
            }
        }
    }
}
