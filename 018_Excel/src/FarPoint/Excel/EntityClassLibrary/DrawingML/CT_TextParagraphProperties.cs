namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextParagraphProperties
    {
        private CT_TextCharacterProperties defRPrField;

        [System.Xml.Serialization.XmlElementAttribute("defRPr")]
        public CT_TextCharacterProperties defRPr
        {
            get
            {
                return this.defRPrField;
            }
            set
            {
                this.defRPrField = value;
            }
        }
    }
}
