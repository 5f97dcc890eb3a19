namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PieChart
    {
        private CT_FirstSliceAng firstSliceAngField;
        private CT_PieSer[] serField;
        private CT_Boolean varyColorsField;

        [System.Xml.Serialization.XmlElementAttribute("firstSliceAng")]
        public CT_FirstSliceAng firstSliceAng
        {
            get
            {
                return this.firstSliceAngField;
            }
            set
            {
                this.firstSliceAngField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_PieSer[] ser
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

        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors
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
