/*
 * Holds the common non-visual properties of a drawing object: id, name, description, hidden flag
 * and title, plus extensions. XmlSerializer writes the attributes, and the initializers and
 * DefaultValue attributes keep unset optional ones out of the output.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    /// <summary>Id, name, description and visibility of a drawing object.</summary>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_NonVisualDrawingProps
    {
        /// <summary>
        /// Written first and only when non-null.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList extLst;

        /// <summary>
        /// This is a uint with no default or Specified flag, so it is always written, as 0 if never
        /// set.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public uint id;

        /// <summary>
        /// A null name writes no attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("name")]
        public string name;

        /// <summary>
        /// An empty description equals the declared default, so it is left out on write, and a
        /// missing one reads back as "".
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("descr")]
        public string descr = "";

        /// <summary>
        /// False is the default: only a hidden object writes hidden, and a missing attribute reads
        /// as visible.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(false)]
        [System.Xml.Serialization.XmlAttributeAttribute("hidden")]
        public bool hidden = false;

        [System.ComponentModel.DefaultValueAttribute("")]
        [System.Xml.Serialization.XmlAttributeAttribute("title")]
        public string title = "";
    }
}
