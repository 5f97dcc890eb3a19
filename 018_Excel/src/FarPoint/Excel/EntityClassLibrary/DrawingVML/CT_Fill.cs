/*
 * Keeps the color2 and opacity attributes of a VML fill as raw strings, without parsing them or
 * checking their range.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_Fill
    {
        /// <summary>
        /// A null field leaves its attribute out when writing, and a missing attribute reads back
        /// as null.
        /// </summary>
        private string color2Field;
        private string opacityField;

        [System.Xml.Serialization.XmlAttributeAttribute("color2")]
        public string color2
        {
            get
            {
                return this.color2Field;
            }
            set
            {
                this.color2Field = value;
            }
        }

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
