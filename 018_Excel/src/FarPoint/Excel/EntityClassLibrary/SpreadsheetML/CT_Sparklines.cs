/*
 * Maps a sparklines element whose sparkline children repeat directly inside it; XmlSerializer
 * collects them into the Sparkline array, and a null array writes an empty sparklines element.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    /// <summary>The sparklines of a group.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public class CT_Sparklines
    {
        [System.Xml.Serialization.XmlElementAttribute("sparkline")]
        public CT_Sparkline[] Sparkline;
    }
}
