/*
 * Maps a text holder whose single child is either text data or DrawingML rich text.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    /// <summary>The text of a title: text data or rich text.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Text
    {
        /// <summary>
        /// The runtime type chooses "txData" or "rich". Other types fail to serialize, and null
        /// writes no child.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("txData", typeof(CT_TextData))]
        [System.Xml.Serialization.XmlElementAttribute("rich", typeof(DrawingML.CT_TextBody))]
        public object Item;
    }
}
