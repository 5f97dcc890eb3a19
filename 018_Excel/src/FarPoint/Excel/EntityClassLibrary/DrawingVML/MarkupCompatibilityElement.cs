namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    /// <summary>One matrix column (mc) of the column list of a math matrix.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/officeDocument/2006/math")]
    public class MarkupCompatibilityElement
    {
    }
}
