namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_Drawing1
    {
        private CT_AbsoluteAnchor[] absoluteAnchorField;
        private CT_OneCellAnchor[] oneCellAnchorField;
        private CT_TwoCellAnchor[] twoCellAnchorField;

        [System.Xml.Serialization.XmlElementAttribute("absoluteAnchor")]
        public CT_AbsoluteAnchor[] absoluteAnchor
        {
            get
            {
                return this.absoluteAnchorField;
            }
            set
            {
                this.absoluteAnchorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("oneCellAnchor")]
        public CT_OneCellAnchor[] oneCellAnchor
        {
            get
            {
                return this.oneCellAnchorField;
            }
            set
            {
                this.oneCellAnchorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("twoCellAnchor")]
        public CT_TwoCellAnchor[] twoCellAnchor
        {
            get
            {
                return this.twoCellAnchorField;
            }
            set
            {
                this.twoCellAnchorField = value;
            }
        }
    }
}
