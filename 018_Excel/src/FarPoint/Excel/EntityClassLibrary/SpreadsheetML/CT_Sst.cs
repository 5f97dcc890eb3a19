namespace FarPoint.Excel.EntityClassLibrary.SpreadsheetML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/spreadsheetml/2006/main")]
    public class CT_Sst
    {
        private CT_Rst[] siField;

        [System.Xml.Serialization.XmlElementAttribute("si")]
        public CT_Rst[] si
        {
            get
            {
                return this.siField;
            }
            set
            {
                this.siField = value;
            }
        }
    }
}
