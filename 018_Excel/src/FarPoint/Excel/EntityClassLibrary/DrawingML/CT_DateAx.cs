namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_DateAx
    {
        private object ItemField;
        private object autoField;
        private object axIdField;
        private CT_TimeUnit baseTimeUnitField;
        private object deleteField;
        private CT_LblOffset lblOffsetField;
        private object majorGridlinesField;
        private CT_TickMark majorTickMarkField;
        private CT_TimeUnit majorTimeUnitField;
        private CT_AxisUnit majorUnitField;
        private object minorGridlinesField;
        private CT_TickMark minorTickMarkField;
        private CT_TimeUnit minorTimeUnitField;
        private CT_AxisUnit minorUnitField;
        private CT_NumFmt numFmtField;
        private object p_aField;
        private object p_bField;
        private CT_Scaling scalingField;
        private CT_ShapeProperties spPrField;
        private CT_TickLblPos tickLblPosField;
        private CT_Title titleField;
        private CT_TextBody txPrField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object Item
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object auto
        {
            get
            {
                return this.autoField;
            }
            set
            {
                this.autoField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object axId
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

        [System.Xml.Serialization.XmlElementAttribute("baseTimeUnit")]
        public CT_TimeUnit baseTimeUnit
        {
            get
            {
                return this.baseTimeUnitField;
            }
            set
            {
                this.baseTimeUnitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object delete
        {
            get
            {
                return this.deleteField;
            }
            set
            {
                this.deleteField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("lblOffset")]
        public CT_LblOffset lblOffset
        {
            get
            {
                return this.lblOffsetField;
            }
            set
            {
                this.lblOffsetField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object majorGridlines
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

        [System.Xml.Serialization.XmlElementAttribute("majorTickMark")]
        public CT_TickMark majorTickMark
        {
            get
            {
                return this.majorTickMarkField;
            }
            set
            {
                this.majorTickMarkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("majorTimeUnit")]
        public CT_TimeUnit majorTimeUnit
        {
            get
            {
                return this.majorTimeUnitField;
            }
            set
            {
                this.majorTimeUnitField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("majorUnit")]
        public CT_AxisUnit majorUnit
        {
            get
            {
                return this.majorUnitField;
            }
            set
            {
                this.majorUnitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object minorGridlines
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

        [System.Xml.Serialization.XmlElementAttribute("minorTickMark")]
        public CT_TickMark minorTickMark
        {
            get
            {
                return this.minorTickMarkField;
            }
            set
            {
                this.minorTickMarkField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("minorTimeUnit")]
        public CT_TimeUnit minorTimeUnit
        {
            get
            {
                return this.minorTimeUnitField;
            }
            set
            {
                this.minorTimeUnitField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("minorUnit")]
        public CT_AxisUnit minorUnit
        {
            get
            {
                return this.minorUnitField;
            }
            set
            {
                this.minorUnitField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("numFmt")]
        public CT_NumFmt numFmt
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object p_a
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object p_b
        {
            get
            {
                return this.p_bField;
            }
            set
            {
                this.p_bField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("scaling")]
        public CT_Scaling scaling
        {
            get
            {
                return this.scalingField;
            }
            set
            {
                this.scalingField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("tickLblPos")]
        public CT_TickLblPos tickLblPos
        {
            get
            {
                return this.tickLblPosField;
            }
            set
            {
                this.tickLblPosField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_Title title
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
    }
}
