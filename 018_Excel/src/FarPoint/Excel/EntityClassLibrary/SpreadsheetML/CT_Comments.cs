/*
 * Root type of a comments part. XmlRoot lets XmlSerializer read and write it as a whole document
 * under the comments element. Each author name is stored once, and comments point into that list
 * by index.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The comments part of a sheet: the authors and the comments.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    [System.Xml.Serialization.XmlRootAttribute("comments", Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main", IsNullable=false)]
    public class CT_Comments
    {
        /// <summary>
        /// Written as an authors element wrapping one author string per entry; comments refer to an
        /// entry by its position through authorId.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("authors")]
        [System.Xml.Serialization.XmlArrayItemAttribute("author", IsNullable=false)]
        public string[] authors;

        /// <summary>
        /// Written as a commentList element wrapping one comment element per entry. Null entries
        /// are skipped.
        /// </summary>
        [System.Xml.Serialization.XmlArrayAttribute("commentList")]
        [System.Xml.Serialization.XmlArrayItemAttribute("comment", IsNullable=false)]
        public CT_Comment[] commentList;
    }
}
