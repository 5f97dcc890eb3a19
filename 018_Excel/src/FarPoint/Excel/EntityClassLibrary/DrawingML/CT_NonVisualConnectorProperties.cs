/*
 * Records the two connections of a connector, one for its start and one for its end, as optional
 * child elements in the DrawingML main namespace.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The shapes a connector joins.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NonVisualConnectorProperties
    {
        /// <summary>
        /// Each end is optional. A null field writes no element, so a connector joined at one end
        /// only keeps just that connection.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("stCxn")]
        public CT_Connection stCxn;

        [System.Xml.Serialization.XmlElementAttribute("endCxn")]
        public CT_Connection endCxn;
    }
}
