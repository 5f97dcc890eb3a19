namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The scaling of a value axis of an extended chart ("auto" or a number each).</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ValueAxisScaling
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string max;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string min;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string majorUnit;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string minorUnit;
    }
}
