namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>
    /// Markup-compatibility content of a drawing (mc:AlternateContent): the choices a reader that
    /// knows their namespace takes in place of the fallback.
    /// </summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/markup-compatibility/2006")]
    public class AlternateContent
    {
        [System.Xml.Serialization.XmlElementAttribute("Choice")]
        public AlternateContentChoice[] Choice;
    }
}
