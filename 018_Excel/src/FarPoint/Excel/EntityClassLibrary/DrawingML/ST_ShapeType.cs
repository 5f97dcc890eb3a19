/*
 * Lists a subset of the preset geometries, each written by name. When reading, XmlSerializer
 * throws on enum text it does not know, so a file that uses a preset missing from this list fails
 * to load into a field of this type.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The preset geometry of a shape (the presets the grid reads and writes).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_ShapeType
    {
        /// <summary>
        /// line comes first, so a field of this type left unset holds line.
        /// </summary>
        line,
        lineInv,
        triangle,
        rect,
        diamond,
        pentagon,
        hexagon,
        heptagon,
        octagon,
        decagon,
        dodecagon,
        star5,
        roundRect,
        ellipse,
        rightArrow,
        leftArrow,
        upArrow,
        downArrow,
        leftRightArrow,
        upDownArrow,
        quadArrow,
        leftRightUpArrow,
        bentUpArrow,
        chevron,
        rightArrowCallout,
        leftArrowCallout,
        upArrowCallout,
        downArrowCallout,
        irregularSeal1,
        irregularSeal2,
        wedgeRectCallout,
        wedgeRoundRectCallout,
        wedgeEllipseCallout,
        blockArc,
        donut,
        noSmoking,
        heart,
        lightningBolt,
        moon,
        flowChartProcess,
        flowChartAlternateProcess,
        flowChartDecision,
        flowChartPunchedTape,
        flowChartConnector,
        flowChartExtract,
        flowChartMerge,
        /// <summary>
        /// The digit in straightConnector1 stays in the name, because the member name is the XML
        /// text.
        /// </summary>
        straightConnector1,
    }
}
