namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ValueAxisScaling
    {
        private string majorUnitField;
        private string maxField;
        private string minField;
        private string minorUnitField;

        [System.Xml.Serialization.XmlAttributeAttribute("majorUnit")]
        public string majorUnit
        {
            get
            {
                return this.majorUnitField;
            }
            set
            {
                this.majorUnitField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("max")]
        public string max
        {
            get
            {
                return this.maxField;
            }
            set
            {
                this.maxField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("min")]
        public string min
        {
            get
            {
                return this.minField;
            }
            set
            {
                this.minField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("minorUnit")]
        public string minorUnit
        {
            get
            {
                return this.minorUnitField;
            }
            set
            {
                this.minorUnitField = value;
            }
        }
    }
}
