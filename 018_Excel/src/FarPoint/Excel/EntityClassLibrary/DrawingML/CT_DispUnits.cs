/*
 * Maps a dispUnits element whose unit is held in a single choice field.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>The display unit of a value axis: built in or custom.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/chart")]
    public class CT_DispUnits
    {
        /// <summary>
        /// Holds either custUnit, a CT_Double value, or builtInUnit. XmlSerializer picks the
        /// element name from the object's type, and null writes neither element.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("custUnit", typeof(CT_Double))]
        [System.Xml.Serialization.XmlElementAttribute("builtInUnit", typeof(CT_BuiltInUnit))]
        public object Item;
    }
}
