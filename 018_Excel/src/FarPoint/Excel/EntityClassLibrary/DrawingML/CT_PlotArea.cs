namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_PlotArea
    {
        private object[] ItemsField;
        private object[] Items1Field;
        private CT_Axis[] axisField;
        private CT_Layout layoutField;
        private CT_PlotAreaRegion plotAreaRegionField;
        private CT_ShapeProperties spPrField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object[] Items
        {
            get
            {
                return this.ItemsField;
            }
            set
            {
                this.ItemsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object[] Items1
        {
            get
            {
                return this.Items1Field;
            }
            set
            {
                this.Items1Field = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("axis")]
        public CT_Axis[] axis
        {
            get
            {
                return this.axisField;
            }
            set
            {
                this.axisField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("layout")]
        public CT_Layout layout
        {
            get
            {
                return this.layoutField;
            }
            set
            {
                this.layoutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("plotAreaRegion")]
        public CT_PlotAreaRegion plotAreaRegion
        {
            get
            {
                return this.plotAreaRegionField;
            }
            set
            {
                this.plotAreaRegionField = value;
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
    }
}
