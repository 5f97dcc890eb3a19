namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_OfPieChart
    {
        private object ofPieTypeField;
        private object serField;
        private object varyColorsField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ofPieType
        {
            get
            {
                return this.ofPieTypeField;
            }
            set
            {
                this.ofPieTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ser
        {
            get
            {
                return this.serField;
            }
            set
            {
                this.serField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object varyColors
        {
            get
            {
                return this.varyColorsField;
            }
            set
            {
                this.varyColorsField = value;
            }
        }
    }
}
