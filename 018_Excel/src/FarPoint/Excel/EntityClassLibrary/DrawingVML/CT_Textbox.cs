/*
 * Keeps a VML textbox element's style attribute as one unparsed string; a null style leaves the
 * attribute out on writing.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Textbox
    {
        private string styleField;

        /// <summary>
        /// Only style is mapped, so the child content of a textbox that has been read is not kept.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("style")]
        public string style
        {
            get
            {
                return this.styleField;
            }
            set
            {
                this.styleField = value;
            }
        }
    }
}
