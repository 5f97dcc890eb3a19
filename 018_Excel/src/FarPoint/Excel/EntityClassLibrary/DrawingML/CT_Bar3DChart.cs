namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Bar3DChart
    {
        private CT_BarDir barDirField;
        private CT_GapAmount gapDepthField;
        private CT_GapAmount gapWidthField;
        private CT_BarGrouping groupingField;
        private CT_UnsignedInt[] p_aField;
        private CT_BarSer[] serField;
        private CT_Shape shapeField;
        private CT_Boolean varyColorsField;

        [System.Xml.Serialization.XmlElementAttribute("barDir")]
        public CT_BarDir barDir
        {
            get
            {
                return this.barDirField;
            }
            set
            {
                this.barDirField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("gapWidth")]
        public CT_GapAmount gapWidth
        {
            get
            {
                return this.gapWidthField;
            }
            set
            {
                this.gapWidthField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("grouping")]
        public CT_BarGrouping grouping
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
        public CT_BarSer[] ser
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

        [System.Xml.Serialization.XmlElementAttribute("shape")]
        public CT_Shape shape
        {
            get
            {
                return this.shapeField;
            }
            set
            {
                this.shapeField = value;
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
