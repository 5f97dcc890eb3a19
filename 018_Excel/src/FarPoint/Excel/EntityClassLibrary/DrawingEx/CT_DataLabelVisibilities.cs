namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_DataLabelVisibilities
    {
        private bool categoryNameField;
        private bool categoryNameSpecifiedField;
        private bool seriesNameField;
        private bool seriesNameSpecifiedField;
        private bool valueField;
        private bool valueSpecifiedField;

        [System.Xml.Serialization.XmlAttributeAttribute("categoryName")]
        public bool categoryName
        {
            get
            {
                return this.categoryNameField;
            }
            set
            {
                this.categoryNameField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool categoryNameSpecified
        {
            get
            {
                return this.categoryNameSpecifiedField;
            }
            set
            {
                this.categoryNameSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("seriesName")]
        public bool seriesName
        {
            get
            {
                return this.seriesNameField;
            }
            set
            {
                this.seriesNameField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool seriesNameSpecified
        {
            get
            {
                return this.seriesNameSpecifiedField;
            }
            set
            {
                this.seriesNameSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("value")]
        public bool value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool valueSpecified
        {
            get
            {
                return this.valueSpecifiedField;
            }
            set
            {
                this.valueSpecifiedField = value;
            }
        }
    }
}
