namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Border
    {
        private CT_BorderPr bottomField;
        private CT_BorderPr diagonalField;
        private bool diagonalDownField;
        private object diagonalDownSpecifiedField;
        private bool diagonalUpField;
        private object diagonalUpSpecifiedField;
        private CT_BorderPr horizontalField;
        private CT_BorderPr leftField;
        private CT_BorderPr rightField;
        private CT_BorderPr topField;
        private CT_BorderPr verticalField;

        [System.Xml.Serialization.XmlElementAttribute("bottom")]
        public CT_BorderPr bottom
        {
            get
            {
                return this.bottomField;
            }
            set
            {
                this.bottomField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("diagonal")]
        public CT_BorderPr diagonal
        {
            get
            {
                return this.diagonalField;
            }
            set
            {
                this.diagonalField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("diagonalDown")]
        public bool diagonalDown
        {
            get
            {
                return this.diagonalDownField;
            }
            set
            {
                this.diagonalDownField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object diagonalDownSpecified
        {
            get
            {
                return this.diagonalDownSpecifiedField;
            }
            set
            {
                this.diagonalDownSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("diagonalUp")]
        public bool diagonalUp
        {
            get
            {
                return this.diagonalUpField;
            }
            set
            {
                this.diagonalUpField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object diagonalUpSpecified
        {
            get
            {
                return this.diagonalUpSpecifiedField;
            }
            set
            {
                this.diagonalUpSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("horizontal")]
        public CT_BorderPr horizontal
        {
            get
            {
                return this.horizontalField;
            }
            set
            {
                this.horizontalField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("left")]
        public CT_BorderPr left
        {
            get
            {
                return this.leftField;
            }
            set
            {
                this.leftField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("right")]
        public CT_BorderPr right
        {
            get
            {
                return this.rightField;
            }
            set
            {
                this.rightField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("top")]
        public CT_BorderPr top
        {
            get
            {
                return this.topField;
            }
            set
            {
                this.topField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("vertical")]
        public CT_BorderPr vertical
        {
            get
            {
                return this.verticalField;
            }
            set
            {
                this.verticalField = value;
            }
        }
    }
}
