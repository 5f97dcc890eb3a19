namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The display units of a value axis of an extended chart.</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public enum ST_AxisUnit
    {
        hundreds,
        thousands,
        tenThousands,
        hundredThousands,
        millions,
        tenMillions,
        hundredMillions,
        billions,
        trillions,
        percentage,
    }
}
