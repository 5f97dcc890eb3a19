namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Area3DChart
    {
        private CT_UnsignedInt[] AxisIdsField;
        private CT_ChartLines dropLinesField;
        private CT_GapAmount gapDepthField;
        private CT_Grouping groupingField;
        private CT_UnsignedInt[] p_aField;
        private CT_AreaSer[] serField;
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

        [System.Xml.Serialization.XmlElementAttribute("dropLines")]
        public CT_ChartLines dropLines
        {
            get
            {
                return this.dropLinesField;
            }
            set
            {
                this.dropLinesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("gapDepth")]
        public CT_GapAmount gapDepth
        {
            get
            {
                return this.gapDepthField;
            }
            set
            {
                this.gapDepthField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("grouping")]
        public CT_Grouping grouping
        {
            get
            {
                return this.groupingField;
            }
            set
            {
                this.groupingField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_AreaSer[] ser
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
