namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_LineProperties
    {
        private CT_LineJoinBevel bevelField;
        private object capField;
        private bool capSpecifiedField;
        private object cmpdField;
        private bool cmpdSpecifiedField;
        private object gradFillField;
        private CT_LineEndProperties headEndField;
        private CT_LineJoinMiterProperties miterField;
        private CT_NoFillProperties noFillField;
        private CT_PresetLineDashProperties prstDashField;
        private CT_LineJoinRound roundField;
        private CT_SolidColorFillProperties solidFillField;
        private CT_LineEndProperties tailEndField;
        private int wField;
        private bool wSpecifiedField;

        [System.Xml.Serialization.XmlElementAttribute("bevel")]
        public CT_LineJoinBevel bevel
        {
            get
            {
                return this.bevelField;
            }
            set
            {
                this.bevelField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object cap
        {
            get
            {
                return this.capField;
            }
            set
            {
                this.capField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool capSpecified
        {
            get
            {
                return this.capSpecifiedField;
            }
            set
            {
                this.capSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object cmpd
        {
            get
            {
                return this.cmpdField;
            }
            set
            {
                this.cmpdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cmpdSpecified
        {
            get
            {
                return this.cmpdSpecifiedField;
            }
            set
            {
                this.cmpdSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object gradFill
        {
            get
            {
                return this.gradFillField;
            }
            set
            {
                this.gradFillField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("headEnd")]
        public CT_LineEndProperties headEnd
        {
            get
            {
                return this.headEndField;
            }
            set
            {
                this.headEndField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("miter")]
        public CT_LineJoinMiterProperties miter
        {
            get
            {
                return this.miterField;
            }
            set
            {
                this.miterField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("noFill")]
        public CT_NoFillProperties noFill
        {
            get
            {
                return this.noFillField;
            }
            set
            {
                this.noFillField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("prstDash")]
        public CT_PresetLineDashProperties prstDash
        {
            get
            {
                return this.prstDashField;
            }
            set
            {
                this.prstDashField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("round")]
        public CT_LineJoinRound round
        {
            get
            {
                return this.roundField;
            }
            set
            {
                this.roundField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("solidFill")]
        public CT_SolidColorFillProperties solidFill
        {
            get
            {
                return this.solidFillField;
            }
            set
            {
                this.solidFillField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("tailEnd")]
        public CT_LineEndProperties tailEnd
        {
            get
            {
                return this.tailEndField;
            }
            set
            {
                this.tailEndField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("w")]
        public int w
        {
            get
            {
                return this.wField;
            }
            set
            {
                this.wField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wSpecified
        {
            get
            {
                return this.wSpecifiedField;
            }
            set
            {
                this.wSpecifiedField = value;
            }
        }
    }
}
