namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_UpDownBars
    {
        private CT_UpDownBar downBarsField;
        private CT_GapAmount gapWidthField;
        private CT_UpDownBar upBarsField;

        [System.Xml.Serialization.XmlElementAttribute("downBars")]
        public CT_UpDownBar downBars
        {
            get
            {
                return this.downBarsField;
            }
            set
            {
                this.downBarsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("gapWidth")]
        public CT_GapAmount gapWidth
        {
            get
            {
                return this.gapWidthField;
            }
            set
            {
                this.gapWidthField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("upBars")]
        public CT_UpDownBar upBars
        {
            get
            {
                return this.upBarsField;
            }
            set
            {
                this.upBarsField = value;
            }
        }
    }
}
