/*
 * Maps one data element: a mixed, ordered list of dimensions plus an id attribute.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>A data set of an extended chart: its numeric and string dimensions.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Data
    {
        /// <summary>
        /// Entries keep document order. Each is written as numDim or strDim by its runtime type,
        /// and reading builds the matching type.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("numDim", typeof(CT_NumericDimension))]
        [System.Xml.Serialization.XmlElementAttribute("strDim", typeof(CT_StringDimension))]
        public object[] Items;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public uint id;
    }
}
