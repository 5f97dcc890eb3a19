namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_BubbleSer
    {
        private CT_NumDataSource bubbleSizeField;
        private CT_DLbls dLblsField;
        private CT_DPt[] dPtField;
        private CT_ErrBars[] errBarsField;
        private CT_UnsignedInt idxField;
        private CT_UnsignedInt orderField;
        private CT_ShapeProperties spPrField;
        private CT_SerTx txField;
        private CT_AxDataSource xValField;
        private CT_NumDataSource yValField;

        [System.Xml.Serialization.XmlElementAttribute("bubbleSize")]
        public CT_NumDataSource bubbleSize
        {
            get
            {
                return this.bubbleSizeField;
            }
            set
            {
                this.bubbleSizeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dLbls")]
        public CT_DLbls dLbls
        {
            get
            {
                return this.dLblsField;
            }
            set
            {
                this.dLblsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dPt")]
        public CT_DPt[] dPt
        {
            get
            {
                return this.dPtField;
            }
            set
            {
                this.dPtField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("errBars")]
        public CT_ErrBars[] errBars
        {
            get
            {
                return this.errBarsField;
            }
            set
            {
                this.errBarsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("idx")]
        public CT_UnsignedInt idx
        {
            get
            {
                return this.idxField;
            }
            set
            {
                this.idxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("order")]
        public CT_UnsignedInt order
        {
            get
            {
                return this.orderField;
            }
            set
            {
                this.orderField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("tx")]
        public CT_SerTx tx
        {
            get
            {
                return this.txField;
            }
            set
            {
                this.txField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("xVal")]
        public CT_AxDataSource xVal
        {
            get
            {
                return this.xValField;
            }
            set
            {
                this.xValField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("yVal")]
        public CT_NumDataSource yVal
        {
            get
            {
                return this.yValField;
            }
            set
            {
                this.yValField = value;
            }
        }
    }
}
