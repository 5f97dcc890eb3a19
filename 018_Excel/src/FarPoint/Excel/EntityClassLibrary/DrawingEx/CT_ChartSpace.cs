namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ChartSpace
    {
        private CT_Chart chartField;
        private CT_ChartData chartDataField;
        private CT_TextLanguageID langField;
        private CT_Boolean roundedCornersField;
        private CT_ShapeProperties spPrField;
        private object txPrField;
        private CT_RelId userShapesField;

        [System.Xml.Serialization.XmlElementAttribute("chart")]
        public CT_Chart chart
        {
            get
            {
                return this.chartField;
            }
            set
            {
                this.chartField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("chartData")]
        public CT_ChartData chartData
        {
            get
            {
                return this.chartDataField;
            }
            set
            {
                this.chartDataField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("lang")]
        public CT_TextLanguageID lang
        {
            get
            {
                return this.langField;
            }
            set
            {
                this.langField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("roundedCorners")]
        public CT_Boolean roundedCorners
        {
            get
            {
                return this.roundedCornersField;
            }
            set
            {
                this.roundedCornersField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr
        {
            get
            {
                return this.spPrField;
            }
            set
            {
                this.spPrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object txPr
        {
            get
            {
                return this.txPrField;
            }
            set
            {
                this.txPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("userShapes")]
        public CT_RelId userShapes
        {
            get
            {
                return this.userShapesField;
            }
            set
            {
                this.userShapesField = value;
            }
        }
    }
}
