/*
 * Holds body properties and paragraph content as untyped objects in memory only. Both properties
 * carry XmlIgnore, so XmlSerializer writes this type as an empty element and never fills them on
 * read.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_TextBody
    {
        /// <summary>
        /// These are the backing fields for the two properties below; they are typed object, so any
        /// value is accepted.
        /// </summary>
        private object bodyPrField;
        private object pField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object bodyPr
        {
            get
            {
                return this.bodyPrField;
            }
            set
            {
                this.bodyPrField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object p
        {
            get
            {
                return this.pField;
            }
            set
            {
                this.pField = value;
            }
        }
    }
}
