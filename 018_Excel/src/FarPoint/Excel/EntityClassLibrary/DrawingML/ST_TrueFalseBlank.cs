namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_TrueFalseBlank
    {
        private ST_TrueFalseBlank falseField;
        private ST_TrueFalseBlank trueField;
        private ST_TrueFalseBlank FalseField;
        private ST_TrueFalseBlank ItemField;
        private ST_TrueFalseBlank TrueField;
        private ST_TrueFalseBlank fField;
        private ST_TrueFalseBlank tField;

        [System.Xml.Serialization.XmlAttributeAttribute("false")]
        public ST_TrueFalseBlank @false
        {
            get
            {
                return this.falseField;
            }
            set
            {
                this.falseField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("true")]
        public ST_TrueFalseBlank @true
        {
            get
            {
                return this.trueField;
            }
            set
            {
                this.trueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("False")]
        public ST_TrueFalseBlank False
        {
            get
            {
                return this.FalseField;
            }
            set
            {
                this.FalseField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("Item")]
        public ST_TrueFalseBlank Item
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

        [System.Xml.Serialization.XmlAttributeAttribute("True")]
        public ST_TrueFalseBlank True
        {
            get
            {
                return this.TrueField;
            }
            set
            {
                this.TrueField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("f")]
        public ST_TrueFalseBlank f
        {
            get
            {
                return this.fField;
            }
            set
            {
                this.fField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("t")]
        public ST_TrueFalseBlank t
        {
            get
            {
                return this.tField;
            }
            set
            {
                this.tField = value;
            }
        }
    }
}
