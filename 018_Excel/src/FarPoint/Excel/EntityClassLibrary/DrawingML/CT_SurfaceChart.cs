namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_SurfaceChart
    {
        private CT_UnsignedInt[] AxisIdsField;
        private CT_UnsignedInt[] p_aField;
        private CT_SurfaceSer[] serField;
        private object wireframeField;

        [System.Xml.Serialization.XmlElementAttribute("AxisIds")]
        public CT_UnsignedInt[] AxisIds
        {
            get
            {
                return this.AxisIdsField;
            }
            set
            {
                this.AxisIdsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("p_a")]
        public CT_UnsignedInt[] p_a
        {
            get
            {
                return this.p_aField;
            }
            set
            {
                this.p_aField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_SurfaceSer[] ser
        {
            get
            {
                return this.serField;
            }
            set
            {
                this.serField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object wireframe
        {
            get
            {
                return this.wireframeField;
            }
            set
            {
                this.wireframeField = value;
            }
        }
    }
}
