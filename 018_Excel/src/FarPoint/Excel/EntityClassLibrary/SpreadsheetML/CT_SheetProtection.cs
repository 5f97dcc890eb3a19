/*
 * Maps the sheetProtection element of a sheet. Each flag pairs a DefaultValue with a matching
 * initializer, so only values that differ from the default are written, and a missing attribute
 * reads back as that default.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The protection of a sheet (sheetProtection element).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_SheetProtection
    {
        /// <summary>The 16-bit hash of the password, as four hex digits.</summary>
        [XmlAttribute("password")]
        public string password;
        /// <summary>
        /// sheet, objects and scenarios default to false, so each is written only when true.
        /// </summary>
        [XmlAttribute("sheet"), DefaultValue(false)]
        public bool sheet;
        [XmlAttribute("objects"), DefaultValue(false)]
        public bool objects;
        [XmlAttribute("scenarios"), DefaultValue(false)]
        public bool scenarios;
        /// <summary>
        /// These default to true, so a new instance writes none of them; setting one to false adds
        /// that attribute.
        /// </summary>
        [XmlAttribute("formatCells"), DefaultValue(true)]
        public bool formatCells = true;
        [XmlAttribute("formatColumns"), DefaultValue(true)]
        public bool formatColumns = true;
        [XmlAttribute("formatRows"), DefaultValue(true)]
        public bool formatRows = true;
        [XmlAttribute("insertColumns"), DefaultValue(true)]
        public bool insertColumns = true;
        [XmlAttribute("insertRows"), DefaultValue(true)]
        public bool insertRows = true;
        [XmlAttribute("insertHyperlinks"), DefaultValue(true)]
        public bool insertHyperlinks = true;
        /// <summary>
        /// deleteColumns and deleteRows follow the same rule and are written only when false.
        /// </summary>
        [XmlAttribute("deleteColumns"), DefaultValue(true)]
        public bool deleteColumns = true;
        [XmlAttribute("deleteRows"), DefaultValue(true)]
        public bool deleteRows = true;
        /// <summary>
        /// selectLockedCells and selectUnlockedCells have no initializer; the bool default of false
        /// matches their DefaultValue, so each is written only when true.
        /// </summary>
        [XmlAttribute("selectLockedCells"), DefaultValue(false)]
        public bool selectLockedCells;
        /// <summary>
        /// sort, autoFilter and pivotTables default to true, like the format, insert and delete
        /// flags, and are written only when false.
        /// </summary>
        [XmlAttribute("sort"), DefaultValue(true)]
        public bool sort = true;
        [XmlAttribute("autoFilter"), DefaultValue(true)]
        public bool autoFilter = true;
        [XmlAttribute("pivotTables"), DefaultValue(true)]
        public bool pivotTables = true;
        [XmlAttribute("selectUnlockedCells"), DefaultValue(false)]
        public bool selectUnlockedCells;
    }
}
