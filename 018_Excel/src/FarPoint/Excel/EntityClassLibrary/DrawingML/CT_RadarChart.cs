namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_RadarChart
    {
        private CT_UnsignedInt[] axIdField;
        private CT_UnsignedInt[] p_aField;
        private CT_RadarStyle radarStyleField;
        private CT_RadarSer[] serField;
        private CT_Boolean varyColorsField;

        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId
        {
            get
            {
                return this.axIdField;
            }
            set
            {
                this.axIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("p_a")]
        public CT_UnsignedInt[] p_a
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

        [System.Xml.Serialization.XmlElementAttribute("radarStyle")]
        public CT_RadarStyle radarStyle
        {
            get
            {
                return this.radarStyleField;
            }
            set
            {
                this.radarStyleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_RadarSer[] ser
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
