/*
 * Describes a VML shape type: its identity and geometry attributes as strings, plus repeated lock,
 * path and stroke child elements held in arrays. XmlSerializer reads each repeated child into its
 * array in document order and writes nothing for a null array. CT_VMLDrawing.Items places a shape
 * type either alone or just before the shape that uses it.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Shapetype
    {
        private CT_Lock[] lockField;
        private string coordsizeField;
        private string idField;
        private CT_Path[] pathField;
        private string path1Field;
        private string sptField;
        private CT_Stroke[] strokeField;

        /// <summary>
        /// The @ escape lets the C# keyword lock serve as the property name; these elements live in
        /// the office namespace, not the vml one.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("lock", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_Lock[] @lock
        {
            get
            {
                return this.lockField;
            }
            set
            {
                this.lockField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("coordsize")]
        public string coordsize
        {
            get
            {
                return this.coordsizeField;
            }
            set
            {
                this.coordsizeField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public string id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        /// <summary>
        /// path appears twice: as these path child elements and as the path attribute held in
        /// path1. The different C# names keep the two apart.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("path")]
        public CT_Path[] path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }

        /// <summary>
        /// The attribute text is kept unparsed; null omits the attribute even when path child
        /// elements are present.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("path")]
        public string path1
        {
            get
            {
                return this.path1Field;
            }
            set
            {
                this.path1Field = value;
            }
        }

        /// <summary>
        /// spt is matched only as an office-namespace attribute and kept as a string, so no numeric
        /// check is made.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("spt", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:office:office")]
        public string spt
        {
            get
            {
                return this.sptField;
            }
            set
            {
                this.sptField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("stroke")]
        public CT_Stroke[] stroke
        {
            get
            {
                return this.strokeField;
            }
            set
            {
                this.strokeField = value;
            }
        }
    }
}
