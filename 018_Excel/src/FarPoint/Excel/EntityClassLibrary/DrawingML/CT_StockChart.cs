namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_StockChart
    {
        private CT_UnsignedInt[] AxisIdsField;
        private CT_ChartLines hiLowLinesField;
        private CT_UnsignedInt[] p_aField;
        private CT_LineSer[] serField;
        private CT_UpDownBars upDownBarsField;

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

        [System.Xml.Serialization.XmlElementAttribute("hiLowLines")]
        public CT_ChartLines hiLowLines
        {
            get
            {
                return this.hiLowLinesField;
            }
            set
            {
                this.hiLowLinesField = value;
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
        public CT_LineSer[] ser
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

        [System.Xml.Serialization.XmlElementAttribute("upDownBars")]
        public CT_UpDownBars upDownBars
        {
            get
            {
                return this.upDownBarsField;
            }
            set
            {
                this.upDownBarsField = value;
            }
        }
    }
}
