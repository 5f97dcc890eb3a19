namespace FarPoint.Excel.EntityClassLibrary.Package
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/package/2006/content-types")]
    public class CT_Relationships
    {
        private CT_Relationship[] RelationshipField;

        [System.Xml.Serialization.XmlElementAttribute("Relationship")]
        public CT_Relationship[] Relationship
        {
            get
            {
                return this.RelationshipField;
            }
            set
            {
                this.RelationshipField = value;
            }
        }
    }
}
