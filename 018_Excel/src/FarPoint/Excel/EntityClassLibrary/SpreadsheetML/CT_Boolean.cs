/*
 * Wraps one bool as the val attribute of an element; with no Specified flag and no DefaultValue,
 * the attribute is always written, false included, and an element without it reads as false.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Boolean
    {
        private bool valField;

        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public bool val
        {
            get
            {
                return this.valField;
            }
            set
            {
                this.valField = value;
            }
        }
    }
}
