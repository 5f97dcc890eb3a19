/*
 * Maps one comment: its rich text, the reference of the cell it is attached to, and its author by
 * index.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>A comment: the cell it belongs to, its author and its text.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Comment
    {
        [System.Xml.Serialization.XmlElementAttribute("text")]
        public CT_Rst text;

        [System.Xml.Serialization.XmlAttributeAttribute("ref")]
        public string @ref;

        /// <summary>
        /// Position in the authors list of CT_Comments; a value of 0 means the first author.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("authorId")]
        public uint authorId;
    }
}
