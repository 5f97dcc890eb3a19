namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_ScatterChart
    {
        private CT_UnsignedInt[] AxisIdsField;
        private CT_UnsignedInt[] p_aField;
        private CT_ScatterStyle scatterStyleField;
        private CT_ScatterSer[] serField;
        private CT_Boolean varyColorsField;

        [System.Xml.Serialization.XmlElementAttribute("AxisIds")]
        public CT_UnsignedInt[] AxisIds
        {
            get
            {
                return this.AxisIdsField;
            }
            set
            {
                this.AxisIdsField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("scatterStyle")]
        public CT_ScatterStyle scatterStyle
        {
            get
            {
                return this.scatterStyleField;
            }
            set
            {
                this.scatterStyleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_ScatterSer[] ser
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
