/*
 * Members are element names of the chart namespace, such as numFmt and showVal, and are written by
 * name, so renaming one changes the element it matches.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public enum ItemsChoiceType2
    {
        numFmt,
        separator,
        showBubbleSize,
        showCatName,
        showLegendKey,
        showPercent,
        showSerName,
        showVal,
        txPr,
    }
}
