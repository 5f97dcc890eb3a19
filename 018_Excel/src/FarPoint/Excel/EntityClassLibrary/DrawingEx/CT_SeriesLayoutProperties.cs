namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_SeriesLayoutProperties
    {
        private CT_Aggregation ItemField;
        private CT_Statistics statisticsField;
        private CT_Subtotals subtotalsField;
        private CT_SeriesElementVisibilities visibilityField;

        [System.Xml.Serialization.XmlElementAttribute("Item")]
        public CT_Aggregation Item
        {
            get
            {
                return this.ItemField;
            }
            set
            {
                this.ItemField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("statistics")]
        public CT_Statistics statistics
        {
            get
            {
                return this.statisticsField;
            }
            set
            {
                this.statisticsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("subtotals")]
        public CT_Subtotals subtotals
        {
            get
            {
                return this.subtotalsField;
            }
            set
            {
                this.subtotalsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("visibility")]
        public CT_SeriesElementVisibilities visibility
        {
            get
            {
                return this.visibilityField;
            }
            set
            {
                this.visibilityField = value;
            }
        }
    }
}
