/*
 * Maps one sheet entry of the workbook's sheet list.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>An entry of the sheet list: name, id, visibility and the relationship id of the sheet part.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Sheet
    {
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;

        /// <summary>
        /// sheetId has no Specified flag, so it is always written; a missing attribute reads as 0.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("sheetId")]
        public uint sheetId;

        /// <summary>
        /// state is written only when stateSpecified is true, so a sheet without the flag carries
        /// no state attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("state")]
        public ST_SheetState state;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool stateSpecified;

        /// <summary>
        /// id is the r:id attribute, qualified in the relationships namespace rather than the main
        /// one. It holds the relationship id through which the sheet part is found.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://schemas.openxmlformats.org/officeDocument/2006/relationships")]
        public string id;
    }
}
