/*
 * System colour names, written by member name unless an XmlEnum attribute says otherwise. A field
 * of this type left unset holds scrollBar.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Colours of the system display elements.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public enum ST_SystemColorVal
    {
        scrollBar,
        background,
        activeCaption,
        inactiveCaption,
        menu,
        window,
        windowFrame,
        menuText,
        windowText,
        captionText,
        activeBorder,
        inactiveBorder,
        appWorkspace,
        highlight,
        highlightText,
        btnFace,
        btnShadow,
        grayText,
        btnText,
        inactiveCaptionText,
        btnHighlight,
        /// <summary>
        /// 3dDkShadow starts with a digit and cannot be a C# identifier, so the member has another
        /// name and XmlEnum maps it back to the XML text in both directions.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("3dDkShadow")]
        Item3dDkShadow,
        /// <summary>
        /// 3dLight is mapped the same way.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("3dLight")]
        Item3dLight,
        infoText,
        infoBk,
        hotLight,
        gradientActiveCaption,
        gradientInactiveCaption,
        menuHighlight,
        menuBar,
    }
}
