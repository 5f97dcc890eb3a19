/*
 * Maps the dimension element of a sheet; its ref is a range string kept as found in the file.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The used range of a sheet.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_SheetDimension
    {
        [System.Xml.Serialization.XmlAttributeAttribute("ref")]
        public string @ref;
    }
}
