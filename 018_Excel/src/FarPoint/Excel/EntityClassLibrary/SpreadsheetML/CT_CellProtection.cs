/*
 * Maps the protection attributes of a cell format. Each flag is written only when its Specified
 * partner is true, so an unset locked or hidden is left absent rather than written as false.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The protection of a cell format.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_CellProtection
    {
        [System.Xml.Serialization.XmlAttributeAttribute("locked")]
        public bool locked;
        /// <summary>
        /// Needed because a bool on its own cannot tell an absent locked from an explicit false.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lockedSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute("hidden")]
        public bool hidden;
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool hiddenSpecified;
    }
}
