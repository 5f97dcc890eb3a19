/*
 * Maps a sparklineGroups element: its sparklineGroup children repeat without a wrapper and are
 * read into one array, and a null array writes no children.
 */
namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/spreadsheetml/2009/9/main")]
    public class CT_SparklineGroups
    {
        [System.Xml.Serialization.XmlElementAttribute("sparklineGroup")]
        public CT_SparklineGroup[] sparklineGroup;
    }
}
