namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.ComponentModel;
    using System.Xml.Serialization;

    /// <summary>The paper orientation of a sheet's page setup (default: the printer's).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public enum ST_Orientation
    {
        @default,
        portrait,
        landscape,
    }
}
