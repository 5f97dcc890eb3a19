/*
 * Holds a category axis as public fields for XmlSerializer. It also exposes most of them through
 * FarPoint.Excel.ICT_Ax by explicit members that read and write the same fields, so code working
 * on an axis through the interface changes this object directly. Explicit members are not public
 * on the class, so XmlSerializer sees only the fields and writes them in declaration order,
 * omitting null ones.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A category axis.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_CatAx : FarPoint.Excel.ICT_Ax
    {
        /// <summary>
        /// An unsigned id element; crossAx below holds another such id.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt axId;

        [System.Xml.Serialization.XmlElementAttribute("scaling")]
        public CT_Scaling scaling;

        /// <summary>
        /// A CT_Boolean element; when it is present, its val is always written.
        /// </summary>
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

        /// <summary>
        /// Declared between txPr and Item, so crossAx is written before the crosses or crossesAt
        /// element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("crossAx")]
        public CT_UnsignedInt crossAx;

        /// <summary>
        /// Holds at most one of two elements: a CT_Crosses is written as crosses and a CT_Double as
        /// crossesAt. Null writes neither, and any other type makes serialization fail. Reading
        /// sets the runtime type from the element found.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("crosses", typeof(CT_Crosses))]
        [System.Xml.Serialization.XmlElementAttribute("crossesAt", typeof(CT_Double))]
        public object Item;

        [System.Xml.Serialization.XmlElementAttribute("auto")]
        public CT_Boolean auto;

        /// <summary>
        /// lblAlgn, tickLblSkip, tickMarkSkip and noMultiLvlLbl have no ICT_Ax member below, so
        /// only code holding a CT_CatAx can read or set them.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("lblAlgn")]
        public CT_LblAlgn lblAlgn;

        [System.Xml.Serialization.XmlElementAttribute("lblOffset")]
        public CT_LblOffset lblOffset;

        /// <summary>
        /// tickLblSkip and tickMarkSkip share CT_Skip and are told apart only by element name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("tickLblSkip")]
        public CT_Skip tickLblSkip;

        [System.Xml.Serialization.XmlElementAttribute("tickMarkSkip")]
        public CT_Skip tickMarkSkip;

        [System.Xml.Serialization.XmlElementAttribute("noMultiLvlLbl")]
        public CT_Boolean noMultiLvlLbl;

        /// <summary>
        /// Each explicit member returns or assigns its field directly, with no check or copy. A
        /// value set through ICT_Ax is therefore the one XmlSerializer writes, and a null assigned
        /// this way removes that element from the output.
        /// </summary>
        object FarPoint.Excel.ICT_Ax.Item { get { return Item; } set { Item = value; } }
        CT_Boolean FarPoint.Excel.ICT_Ax.auto { get { return auto; } set { auto = value; } }
        CT_UnsignedInt FarPoint.Excel.ICT_Ax.axId { get { return axId; } set { axId = value; } }
        CT_AxPos FarPoint.Excel.ICT_Ax.axPos { get { return axPos; } set { axPos = value; } }
        CT_UnsignedInt FarPoint.Excel.ICT_Ax.crossAx { get { return crossAx; } set { crossAx = value; } }
        CT_Boolean FarPoint.Excel.ICT_Ax.delete { get { return delete; } set { delete = value; } }
        CT_LblOffset FarPoint.Excel.ICT_Ax.lblOffset { get { return lblOffset; } set { lblOffset = value; } }
        CT_ChartLines FarPoint.Excel.ICT_Ax.majorGridlines { get { return majorGridlines; } set { majorGridlines = value; } }
        CT_TickMark FarPoint.Excel.ICT_Ax.majorTickMark { get { return majorTickMark; } set { majorTickMark = value; } }
        CT_ChartLines FarPoint.Excel.ICT_Ax.minorGridlines { get { return minorGridlines; } set { minorGridlines = value; } }
        CT_TickMark FarPoint.Excel.ICT_Ax.minorTickMark { get { return minorTickMark; } set { minorTickMark = value; } }
        CT_NumFmt FarPoint.Excel.ICT_Ax.numFmt { get { return numFmt; } set { numFmt = value; } }
        CT_Scaling FarPoint.Excel.ICT_Ax.scaling { get { return scaling; } set { scaling = value; } }
        /// <summary>
        /// Adding a member to ICT_Ax needs a matching explicit member here, or the class stops
        /// compiling.
        /// </summary>
        CT_ShapeProperties FarPoint.Excel.ICT_Ax.spPr { get { return spPr; } set { spPr = value; } }
        CT_TickLblPos FarPoint.Excel.ICT_Ax.tickLblPos { get { return tickLblPos; } set { tickLblPos = value; } }
        CT_Title FarPoint.Excel.ICT_Ax.title { get { return title; } set { title = value; } }
        CT_TextBody FarPoint.Excel.ICT_Ax.txPr { get { return txPr; } set { txPr = value; } }
    }
}
