namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Legend
    {
        private object alignField;
        private CT_Layout layoutField;
        private CT_LegendPos legendPosField;
        private CT_Boolean overlayField;
        private object posField;
        private CT_ShapeProperties spPrField;
        private CT_TextBody txPrField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object align
        {
            get
            {
                return this.alignField;
            }
            set
            {
                this.alignField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("layout")]
        public CT_Layout layout
        {
            get
            {
                return this.layoutField;
            }
            set
            {
                this.layoutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("legendPos")]
        public CT_LegendPos legendPos
        {
            get
            {
                return this.legendPosField;
            }
            set
            {
                this.legendPosField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("overlay")]
        public CT_Boolean overlay
        {
            get
            {
                return this.overlayField;
            }
            set
            {
                this.overlayField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object pos
        {
            get
            {
                return this.posField;
            }
            set
            {
                this.posField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public CT_TextBody txPr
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
    }
}
