/*
 * Maps one value that a filtered column shows.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>One value a filtered column shows.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Filter
    {
        /// <summary>
        /// Held as text; a null leaves the val attribute out of the output.
        /// </summary>
        [XmlAttribute("val")]
        public string val;
    }
}
