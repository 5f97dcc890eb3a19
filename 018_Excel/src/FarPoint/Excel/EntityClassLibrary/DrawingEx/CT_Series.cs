namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Series
    {
        private CT_UnsignedInt[] axisIdField;
        private CT_DataId dataIdField;
        private CT_DataLabels dataLabelsField;
        private CT_DataPoint[] dataPtField;
        private bool hiddenField;
        private ST_SeriesLayout layoutIdField;
        private CT_SeriesLayoutProperties layoutPrField;
        private ushort ownerIdxField;
        private bool ownerIdxSpecifiedField;
        private CT_ShapeProperties spPrField;
        private CT_Text txField;
        private string uniqueIdField;

        [System.Xml.Serialization.XmlElementAttribute("axisId")]
        public CT_UnsignedInt[] axisId
        {
            get
            {
                return this.axisIdField;
            }
            set
            {
                this.axisIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataId")]
        public CT_DataId dataId
        {
            get
            {
                return this.dataIdField;
            }
            set
            {
                this.dataIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataLabels")]
        public CT_DataLabels dataLabels
        {
            get
            {
                return this.dataLabelsField;
            }
            set
            {
                this.dataLabelsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataPt")]
        public CT_DataPoint[] dataPt
        {
            get
            {
                return this.dataPtField;
            }
            set
            {
                this.dataPtField = value;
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

        [System.Xml.Serialization.XmlAttributeAttribute("layoutId")]
        public ST_SeriesLayout layoutId
        {
            get
            {
                return this.layoutIdField;
            }
            set
            {
                this.layoutIdField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("layoutPr")]
        public CT_SeriesLayoutProperties layoutPr
        {
            get
            {
                return this.layoutPrField;
            }
            set
            {
                this.layoutPrField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("ownerIdx")]
        public ushort ownerIdx
        {
            get
            {
                return this.ownerIdxField;
            }
            set
            {
                this.ownerIdxField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ownerIdxSpecified
        {
            get
            {
                return this.ownerIdxSpecifiedField;
            }
            set
            {
                this.ownerIdxSpecifiedField = value;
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
        public CT_Text tx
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

        [System.Xml.Serialization.XmlAttributeAttribute("uniqueId")]
        public string uniqueId
        {
            get
            {
                return this.uniqueIdField;
            }
            set
            {
                this.uniqueIdField = value;
            }
        }
    }
}
