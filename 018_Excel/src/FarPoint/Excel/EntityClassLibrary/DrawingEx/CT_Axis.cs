namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Axis
    {
        private CT_CategoryAxisScaling ItemField;
        private bool hiddenField;
        private int idField;
        private CT_Gridlines majorGridlinesField;
        private CT_TickMarks majorTickMarksField;
        private CT_Gridlines minorGridlinesField;
        private CT_TickMarks minorTickMarksField;
        private CT_NumberFormat numFmtField;
        private CT_ShapeProperties spPrField;
        private CT_TickLabels tickLabelsField;
        private CT_AxisTitle titleField;
        private CT_TextBody txPrField;
        private CT_AxisUnits unitsField;

        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public CT_CategoryAxisScaling Item
        {
            get
            {
                return this.ItemField;
            }
            set
            {
                this.ItemField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("hidden")]
        public bool hidden
        {
            get
            {
                return this.hiddenField;
            }
            set
            {
                this.hiddenField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public int id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("majorGridlines")]
        public CT_Gridlines majorGridlines
        {
            get
            {
                return this.majorGridlinesField;
            }
            set
            {
                this.majorGridlinesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("majorTickMarks")]
        public CT_TickMarks majorTickMarks
        {
            get
            {
                return this.majorTickMarksField;
            }
            set
            {
                this.majorTickMarksField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("minorGridlines")]
        public CT_Gridlines minorGridlines
        {
            get
            {
                return this.minorGridlinesField;
            }
            set
            {
                this.minorGridlinesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("minorTickMarks")]
        public CT_TickMarks minorTickMarks
        {
            get
            {
                return this.minorTickMarksField;
            }
            set
            {
                this.minorTickMarksField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("numFmt")]
        public CT_NumberFormat numFmt
        {
            get
            {
                return this.numFmtField;
            }
            set
            {
                this.numFmtField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("tickLabels")]
        public CT_TickLabels tickLabels
        {
            get
            {
                return this.tickLabelsField;
            }
            set
            {
                this.tickLabelsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_AxisTitle title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("units")]
        public CT_AxisUnits units
        {
            get
            {
                return this.unitsField;
            }
            set
            {
                this.unitsField = value;
            }
        }
    }
}
