namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Surface3DChart
    {
        private CT_UnsignedInt[] AxisIdsField;
        private CT_UnsignedInt[] p_aField;
        private CT_SurfaceSer[] serField;
        private CT_Boolean wireframeField;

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

        [System.Xml.Serialization.XmlElementAttribute("wireframe")]
        public CT_Boolean wireframe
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
