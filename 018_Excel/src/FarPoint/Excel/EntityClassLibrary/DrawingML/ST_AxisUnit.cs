namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_AxisUnit
    {
        private object billionsField;
        private object hundredMillionsField;
        private object hundredThousandsField;
        private object hundredsField;
        private object millionsField;
        private object percentageField;
        private object tenMillionsField;
        private object tenThousandsField;
        private object thousandsField;
        private object trillionsField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object billions
        {
            get
            {
                return this.billionsField;
            }
            set
            {
                this.billionsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object hundredMillions
        {
            get
            {
                return this.hundredMillionsField;
            }
            set
            {
                this.hundredMillionsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object hundredThousands
        {
            get
            {
                return this.hundredThousandsField;
            }
            set
            {
                this.hundredThousandsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object hundreds
        {
            get
            {
                return this.hundredsField;
            }
            set
            {
                this.hundredsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object millions
        {
            get
            {
                return this.millionsField;
            }
            set
            {
                this.millionsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object percentage
        {
            get
            {
                return this.percentageField;
            }
            set
            {
                this.percentageField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object tenMillions
        {
            get
            {
                return this.tenMillionsField;
            }
            set
            {
                this.tenMillionsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object tenThousands
        {
            get
            {
                return this.tenThousandsField;
            }
            set
            {
                this.tenThousandsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object thousands
        {
            get
            {
                return this.thousandsField;
            }
            set
            {
                this.thousandsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object trillions
        {
            get
            {
                return this.trillionsField;
            }
            set
            {
                this.trillionsField = value;
            }
        }
    }
}
