/*
 * Serves as the choice identifier for a shape's mixed child array: each entry of a companion array
 * of this enum tells XmlSerializer which element name the matching item was read from or should be
 * written as. IncludeInSchema=false keeps this enum out of any generated schema. Members with
 * XmlEnum carry namespace-qualified names, and the members from fill to textpath are bare local
 * names.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>The element names of the choice in a VML shape (CT_Shape3.Items).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml", IncludeInSchema=false)]
    public enum ItemsChoiceType9
    {
        /// <summary>
        /// The text after the last colon is the element name, ClientData, and the text before it,
        /// urn:schemas-microsoft-com:office:excel, is that element's namespace.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:excel:ClientData")]
        ClientData,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:callout")]
        callout,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:clippath")]
        clippath,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:equationxml")]
        equationxml,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:extrusion")]
        extrusion,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:ink")]
        ink,
        /// <summary>
        /// The @ escapes the C# keyword lock; XmlEnum supplies the serialized name, so the @ never
        /// appears in XML.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:lock")]
        @lock,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:signatureline")]
        signatureline,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:office:skew")]
        skew,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:powerpoint:iscomment")]
        iscomment,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:powerpoint:textdata")]
        textdata,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:word:anchorlock")]
        anchorlock,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:word:borderbottom")]
        borderbottom,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:word:borderleft")]
        borderleft,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:word:borderright")]
        borderright,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:word:bordertop")]
        bordertop,
        [System.Xml.Serialization.XmlEnumAttribute("urn:schemas-microsoft-com:office:word:wrap")]
        wrap,
        /// <summary>
        /// Members from here to textpath have no XmlEnum, so each one's member name is used as an
        /// element name with no namespace prefix.
        /// </summary>
        fill,
        formulas,
        handles,
        imagedata,
        path,
        shadow,
        stroke,
        textbox,
        textpath,
    }
}
