using FarPoint.Excel.EntityClassLibrary.DrawingML;

namespace FarPoint.Excel
{
    /// <summary>
    /// The elements a category axis and a date axis of a chart share, so that the chart builder
    /// fills either through one path.
    /// </summary>
    public interface ICT_Ax
    {
        object Item { get; set; }
        CT_Boolean auto { get; set; }
        CT_UnsignedInt axId { get; set; }
        CT_AxPos axPos { get; set; }
        CT_UnsignedInt crossAx { get; set; }
        CT_Boolean delete { get; set; }
        CT_LblOffset lblOffset { get; set; }
        CT_ChartLines majorGridlines { get; set; }
        CT_TickMark majorTickMark { get; set; }
        CT_ChartLines minorGridlines { get; set; }
        CT_TickMark minorTickMark { get; set; }
        CT_NumFmt numFmt { get; set; }
        CT_Scaling scaling { get; set; }
        CT_ShapeProperties spPr { get; set; }
        CT_TickLblPos tickLblPos { get; set; }
        CT_Title title { get; set; }
        CT_TextBody txPr { get; set; }
    }
}
