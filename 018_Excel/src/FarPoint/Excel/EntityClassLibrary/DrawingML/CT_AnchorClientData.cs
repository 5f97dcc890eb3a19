/*
 * Two flags of an anchor, each true unless the XML sets it otherwise.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Whether the anchored object is locked and printed with the sheet.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing")]
    public class CT_AnchorClientData
    {
        /// <summary>
        /// XmlSerializer skips the attribute while the value equals DefaultValue, so a true flag is
        /// not written. The initializer makes a missing attribute read back as true, so the two
        /// must stay equal.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute("fLocksWithSheet")]
        public bool fLocksWithSheet = true;

        /// <summary>
        /// Same default rule as fLocksWithSheet: written only when false.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(true)]
        [System.Xml.Serialization.XmlAttributeAttribute("fPrintsWithSheet")]
        public bool fPrintsWithSheet = true;
    }
}
