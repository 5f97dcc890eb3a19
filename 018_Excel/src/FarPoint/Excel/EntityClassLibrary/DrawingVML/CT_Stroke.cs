/*
 * Maps a VML stroke element's attributes: dashstyle and opacity as raw strings, and a join style
 * enum with its Specified switch.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Stroke
    {
        private string dashstyleField;
        private ST_StrokeJoinStyle joinstyleField;
        private bool joinstyleSpecifiedField;
        private string opacityField;

        /// <summary>
        /// Dash style text is stored as it was read; null writes no dashstyle attribute.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("dashstyle")]
        public string dashstyle
        {
            get
            {
                return this.dashstyleField;
            }
            set
            {
                this.dashstyleField = value;
            }
        }

        /// <summary>
        /// joinstyle is written only while joinstyleSpecified is true, so a new stroke with
        /// joinstyle set but the flag false writes no joinstyle.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("joinstyle")]
        public ST_StrokeJoinStyle joinstyle
        {
            get
            {
                return this.joinstyleField;
            }
            set
            {
                this.joinstyleField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool joinstyleSpecified
        {
            get
            {
                return this.joinstyleSpecifiedField;
            }
            set
            {
                this.joinstyleSpecifiedField = value;
            }
        }

        /// <summary>
        /// opacity is unparsed text; no conversion to a number happens here.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("opacity")]
        public string opacity
        {
            get
            {
                return this.opacityField;
            }
            set
            {
                this.opacityField = value;
            }
        }
    }
}
