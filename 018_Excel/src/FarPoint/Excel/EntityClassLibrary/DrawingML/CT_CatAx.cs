namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A category axis.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_CatAx
    {
        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt axId;

        [System.Xml.Serialization.XmlElementAttribute("scaling")]
        public CT_Scaling scaling;

        [System.Xml.Serialization.XmlElementAttribute("delete")]
        public CT_Boolean delete;

        [System.Xml.Serialization.XmlElementAttribute("axPos")]
        public CT_AxPos axPos;

        [System.Xml.Serialization.XmlElementAttribute("majorGridlines")]
        public CT_ChartLines majorGridlines;

        [System.Xml.Serialization.XmlElementAttribute("minorGridlines")]
        public CT_ChartLines minorGridlines;

        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_Title title;

        [System.Xml.Serialization.XmlElementAttribute("numFmt")]
        public CT_NumFmt numFmt;

        [System.Xml.Serialization.XmlElementAttribute("majorTickMark")]
        public CT_TickMark majorTickMark;

        [System.Xml.Serialization.XmlElementAttribute("minorTickMark")]
        public CT_TickMark minorTickMark;

        [System.Xml.Serialization.XmlElementAttribute("tickLblPos")]
        public CT_TickLblPos tickLblPos;

        [System.Xml.Serialization.XmlElementAttribute("spPr")]
        public CT_ShapeProperties spPr;

        [System.Xml.Serialization.XmlElementAttribute("txPr")]
        public CT_TextBody txPr;

        [System.Xml.Serialization.XmlElementAttribute("crossAx")]
        public CT_UnsignedInt crossAx;

        [System.Xml.Serialization.XmlElementAttribute("crosses", typeof(CT_Crosses))]
        [System.Xml.Serialization.XmlElementAttribute("crossesAt", typeof(CT_Double))]
        public object Item;

        [System.Xml.Serialization.XmlElementAttribute("auto")]
        public CT_Boolean auto;

        [System.Xml.Serialization.XmlElementAttribute("lblAlgn")]
        public CT_LblAlgn lblAlgn;

        [System.Xml.Serialization.XmlElementAttribute("lblOffset")]
        public CT_LblOffset lblOffset;

        [System.Xml.Serialization.XmlElementAttribute("tickLblSkip")]
        public CT_Skip tickLblSkip;

        [System.Xml.Serialization.XmlElementAttribute("tickMarkSkip")]
        public CT_Skip tickMarkSkip;

        [System.Xml.Serialization.XmlElementAttribute("noMultiLvlLbl")]
        public CT_Boolean noMultiLvlLbl;
    }
}
