namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_DPt
    {
        private CT_UnsignedInt explosionField;
        private CT_UnsignedInt idxField;
        private CT_Boolean invertIfNegativeField;
        private CT_Marker markerField;
        private CT_ShapeProperties spPrField;

        [System.Xml.Serialization.XmlElementAttribute("explosion")]
        public CT_UnsignedInt explosion
        {
            get
            {
                return this.explosionField;
            }
            set
            {
                this.explosionField = value;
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

        [System.Xml.Serialization.XmlElementAttribute("invertIfNegative")]
        public CT_Boolean invertIfNegative
        {
            get
            {
                return this.invertIfNegativeField;
            }
            set
            {
                this.invertIfNegativeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("marker")]
        public CT_Marker marker
        {
            get
            {
                return this.markerField;
            }
            set
            {
                this.markerField = value;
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
    }
}
