/*
 * Maps a lock element's aspectratio flag and its v:ext mode to attributes for XmlSerializer.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Lock
    {
        private ST_TrueFalse aspectratioField;
        private bool aspectratioSpecifiedField;
        private ExtMode extField;

        [System.Xml.Serialization.XmlAttributeAttribute("aspectratio")]
        public ST_TrueFalse aspectratio
        {
            get
            {
                return this.aspectratioField;
            }
            set
            {
                this.aspectratioField = value;
            }
        }

        /// <summary>
        /// XmlSerializer links this to aspectratio by name: aspectratio is written only while this
        /// is true, and reading sets it when the attribute appears.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool aspectratioSpecified
        {
            get
            {
                return this.aspectratioSpecifiedField;
            }
            set
            {
                this.aspectratioSpecifiedField = value;
            }
        }

        /// <summary>
        /// With no matching Specified flag, ext is written on every save; left untouched it comes
        /// out as view, the first ExtMode member.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("ext", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:vml")]
        public ExtMode ext
        {
            get
            {
                return this.extField;
            }
            set
            {
                this.extField = value;
            }
        }
    }
}
