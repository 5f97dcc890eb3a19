namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_SeriesElementVisibilities
    {
        private bool connectorLinesField;
        private bool connectorLinesSpecifiedField;
        private bool meanLineField;
        private bool meanLineSpecifiedField;
        private bool meanMarkerField;
        private bool meanMarkerSpecifiedField;
        private bool nonoutliersField;
        private bool nonoutliersSpecifiedField;
        private bool outliersField;
        private bool outliersSpecifiedField;

        [System.Xml.Serialization.XmlAttributeAttribute("connectorLines")]
        public bool connectorLines
        {
            get
            {
                return this.connectorLinesField;
            }
            set
            {
                this.connectorLinesField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool connectorLinesSpecified
        {
            get
            {
                return this.connectorLinesSpecifiedField;
            }
            set
            {
                this.connectorLinesSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("meanLine")]
        public bool meanLine
        {
            get
            {
                return this.meanLineField;
            }
            set
            {
                this.meanLineField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool meanLineSpecified
        {
            get
            {
                return this.meanLineSpecifiedField;
            }
            set
            {
                this.meanLineSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("meanMarker")]
        public bool meanMarker
        {
            get
            {
                return this.meanMarkerField;
            }
            set
            {
                this.meanMarkerField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool meanMarkerSpecified
        {
            get
            {
                return this.meanMarkerSpecifiedField;
            }
            set
            {
                this.meanMarkerSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("nonoutliers")]
        public bool nonoutliers
        {
            get
            {
                return this.nonoutliersField;
            }
            set
            {
                this.nonoutliersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool nonoutliersSpecified
        {
            get
            {
                return this.nonoutliersSpecifiedField;
            }
            set
            {
                this.nonoutliersSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("outliers")]
        public bool outliers
        {
            get
            {
                return this.outliersField;
            }
            set
            {
                this.outliersField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool outliersSpecified
        {
            get
            {
                return this.outliersSpecifiedField;
            }
            set
            {
                this.outliersSpecifiedField = value;
            }
        }
    }
}
