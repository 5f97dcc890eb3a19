namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_ValAx
    {
        private CT_Crosses ItemField;
        private CT_UnsignedInt axIdField;
        private CT_AxPos axPosField;
        private CT_CrossBetween crossBetweenField;
        private CT_Boolean deleteField;
        private CT_DispUnits dispUnitsField;
        private CT_ChartLines majorGridlinesField;
        private CT_TickMark majorTickMarkField;
        private CT_AxisUnit majorUnitField;
        private CT_ChartLines minorGridlinesField;
        private CT_TickMark minorTickMarkField;
        private CT_AxisUnit minorUnitField;
        private CT_NumFmt numFmtField;
        private object p_aField;
        private object p_bField;
        private CT_Scaling scalingField;
        private CT_ShapeProperties spPrField;
        private CT_TickLblPos tickLblPosField;
        private CT_Title titleField;
        private CT_TextBody txPrField;

        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public CT_Crosses Item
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

        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt axId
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

        [System.Xml.Serialization.XmlElementAttribute("axPos")]
        public CT_AxPos axPos
        {
            get
            {
                return this.axPosField;
            }
            set
            {
                this.axPosField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("crossBetween")]
        public CT_CrossBetween crossBetween
        {
            get
            {
                return this.crossBetweenField;
            }
            set
            {
                this.crossBetweenField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("delete")]
        public CT_Boolean delete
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

        [System.Xml.Serialization.XmlElementAttribute("dispUnits")]
        public CT_DispUnits dispUnits
        {
            get
            {
                return this.dispUnitsField;
            }
            set
            {
                this.dispUnitsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("majorGridlines")]
        public CT_ChartLines majorGridlines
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

        [System.Xml.Serialization.XmlElementAttribute("minorGridlines")]
        public CT_ChartLines minorGridlines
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
