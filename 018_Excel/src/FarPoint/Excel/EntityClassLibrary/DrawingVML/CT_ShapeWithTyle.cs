/*
 * Pairs one VML shape with the shape type that goes with it. CT_VMLDrawing.Items writes the
 * shapetype before the shape and skips either one when it is null. On reading, Items builds one
 * pair per shape, taking any shapetype met just before that shape.
 */
namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    public class CT_ShapeWithTyle
    {
        private CT_Shape3 shapeField;
        private CT_Shapetype shapetypeField;

        [System.Xml.Serialization.XmlElementAttribute("shape")]
        public CT_Shape3 shape
        {
            get
            {
                return this.shapeField;
            }
            set
            {
                this.shapeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shapetype")]
        public CT_Shapetype shapetype
        {
            get
            {
                return this.shapetypeField;
            }
            set
            {
                this.shapetypeField = value;
            }
        }
    }
}
