namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_TextParagraph
    {
        private CT_TextCharacterProperties endParaRPrField;
        private CT_TextParagraphProperties pPrField;
        private CT_RegularTextRun[] rField;

        [System.Xml.Serialization.XmlElementAttribute("endParaRPr")]
        public CT_TextCharacterProperties endParaRPr
        {
            get
            {
                return this.endParaRPrField;
            }
            set
            {
                this.endParaRPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("pPr")]
        public CT_TextParagraphProperties pPr
        {
            get
            {
                return this.pPrField;
            }
            set
            {
                this.pPrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("r")]
        public CT_RegularTextRun[] r
        {
            get
            {
                return this.rField;
            }
            set
            {
                this.rField = value;
            }
        }
    }
}
