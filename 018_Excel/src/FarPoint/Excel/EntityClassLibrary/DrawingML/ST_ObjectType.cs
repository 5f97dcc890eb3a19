namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class ST_ObjectType
    {
        private ST_ObjectType NoteField;
        private ST_ObjectType PictField;

        [System.Xml.Serialization.XmlAttributeAttribute("Note")]
        public ST_ObjectType Note
        {
            get
            {
                return this.NoteField;
            }
            set
            {
                this.NoteField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("Pict")]
        public ST_ObjectType Pict
        {
            get
            {
                return this.PictField;
            }
            set
            {
                this.PictField = value;
            }
        }
    }
}
