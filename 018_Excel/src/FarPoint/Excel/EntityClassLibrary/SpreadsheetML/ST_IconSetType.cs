/*
 * Maps the icon sets of the 2009/9 namespace to their XML strings. Strings that begin with a digit
 * cannot be C# names, so those members take an Item prefix, and an XmlEnumAttribute restores the
 * string. Reading and writing use the attribute's string, not the member name.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The icon set of an icon set rule.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public enum ST_IconSetType
    {
        /// <summary>
        /// Item3Arrows has value 0, so it is what a field holds until set, and it is written as
        /// 3Arrows.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("3Arrows")]
        Item3Arrows,
        [System.Xml.Serialization.XmlEnumAttribute("3ArrowsGray")]
        Item3ArrowsGray,
        [System.Xml.Serialization.XmlEnumAttribute("3Flags")]
        Item3Flags,
        [System.Xml.Serialization.XmlEnumAttribute("3TrafficLights1")]
        Item3TrafficLights1,
        [System.Xml.Serialization.XmlEnumAttribute("3TrafficLights2")]
        Item3TrafficLights2,
        [System.Xml.Serialization.XmlEnumAttribute("3Signs")]
        Item3Signs,
        [System.Xml.Serialization.XmlEnumAttribute("3Symbols")]
        Item3Symbols,
        [System.Xml.Serialization.XmlEnumAttribute("3Symbols2")]
        Item3Symbols2,
        [System.Xml.Serialization.XmlEnumAttribute("4Arrows")]
        Item4Arrows,
        [System.Xml.Serialization.XmlEnumAttribute("4ArrowsGray")]
        Item4ArrowsGray,
        [System.Xml.Serialization.XmlEnumAttribute("4RedToBlack")]
        Item4RedToBlack,
        [System.Xml.Serialization.XmlEnumAttribute("4Rating")]
        Item4Rating,
        [System.Xml.Serialization.XmlEnumAttribute("4TrafficLights")]
        Item4TrafficLights,
        [System.Xml.Serialization.XmlEnumAttribute("5Arrows")]
        Item5Arrows,
        [System.Xml.Serialization.XmlEnumAttribute("5ArrowsGray")]
        Item5ArrowsGray,
        [System.Xml.Serialization.XmlEnumAttribute("5Rating")]
        Item5Rating,
        [System.Xml.Serialization.XmlEnumAttribute("5Quarters")]
        Item5Quarters,
        /// <summary>
        /// The sets from here to 5Boxes come after 5Quarters, so their numbers do not follow the
        /// count of icons: 3Stars is 17, 3Triangles 18 and 5Boxes 19.
        /// </summary>
        [System.Xml.Serialization.XmlEnumAttribute("3Stars")]
        Item3Stars,
        [System.Xml.Serialization.XmlEnumAttribute("3Triangles")]
        Item3Triangles,
        [System.Xml.Serialization.XmlEnumAttribute("5Boxes")]
        Item5Boxes,
        /// <summary>
        /// This member has no attribute, so its XML string is the name NoIcons itself; its value is
        /// 20.
        /// </summary>
        NoIcons,
    }
}
