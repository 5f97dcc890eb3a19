namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_View3D
    {
        private CT_DepthPercent depthPercentField;
        private object hPercentField;
        private CT_Perspective perspectiveField;
        private CT_Boolean rAngAxField;
        private CT_RotX rotXField;
        private CT_RotY rotYField;

        [System.Xml.Serialization.XmlElementAttribute("depthPercent")]
        public CT_DepthPercent depthPercent
        {
            get
            {
                return this.depthPercentField;
            }
            set
            {
                this.depthPercentField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object hPercent
        {
            get
            {
                return this.hPercentField;
            }
            set
            {
                this.hPercentField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("perspective")]
        public CT_Perspective perspective
        {
            get
            {
                return this.perspectiveField;
            }
            set
            {
                this.perspectiveField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("rAngAx")]
        public CT_Boolean rAngAx
        {
            get
            {
                return this.rAngAxField;
            }
            set
            {
                this.rAngAxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("rotX")]
        public CT_RotX rotX
        {
            get
            {
                return this.rotXField;
            }
            set
            {
                this.rotXField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("rotY")]
        public CT_RotY rotY
        {
            get
            {
                return this.rotYField;
            }
            set
            {
                this.rotYField = value;
            }
        }
    }
}
