/*
 * Holds an anchor's position pos, size ext, one drawing object and clientData as public fields
 * that XmlSerializer fills from child elements. Item takes whichever of the listed element kinds
 * appears, and its runtime type tells a reader which kind it got. Null fields are left out when
 * writing.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>A drawing object placed at a fixed position with a fixed size, not tied to cells.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_AbsoluteAnchor
    {
        [System.Xml.Serialization.XmlElementAttribute("pos")]
        public CT_Point2D pos;

        [System.Xml.Serialization.XmlElementAttribute("ext")]
        public CT_PositiveSize2D ext;

        /// <summary>
        /// The element name written comes from Item's runtime type, so assigning a type not listed
        /// here makes serialization fail. AlternateContent is matched in the markup-compatibility
        /// namespace, not the drawing one.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("sp", typeof(CT_Shape2))]
        [System.Xml.Serialization.XmlElementAttribute("grpSp", typeof(CT_GroupShape1))]
        [System.Xml.Serialization.XmlElementAttribute("graphicFrame", typeof(CT_GraphicalObjectFrame))]
        [System.Xml.Serialization.XmlElementAttribute("cxnSp", typeof(CT_Connector1))]
        [System.Xml.Serialization.XmlElementAttribute("pic", typeof(CT_Picture1))]
        [System.Xml.Serialization.XmlElementAttribute("AlternateContent", typeof(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.AlternateContent), Namespace="http://schemas.openxmlformats.org/markup-compatibility/2006")]
        public object Item;

        [System.Xml.Serialization.XmlElementAttribute("clientData")]
        public CT_AnchorClientData clientData;
    }
}
