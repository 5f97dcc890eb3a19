namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "CT_DPr", Namespace = "http://schemas.openxmlformats.org/officeDocument/2006/math")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class DelimiterProperties
    {
        private CT_Char begChrField;
        private CT_Char sepChrField;
        private CT_Char endChrField;
        private CT_OnOff1 growField;
        private ShapeElement shpField;
        private ControlProperties ctrlPrField;
        [System.Xml.Serialization.XmlElementAttribute("begChr")]
        public CT_Char BeginCharacter
        {
            get
            {
                return this.begChrField;
            }
            set
            {
                this.begChrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("sepChr")]
        public CT_Char SeparatorCharacter
        {
            get
            {
                return this.sepChrField;
            }
            set
            {
                this.sepChrField = value;
            }
        }

        public CT_Char endChr
        {
            get
            {
                return this.endChrField;
            }
            set
            {
                this.endChrField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("grow")]
        public CT_OnOff1 Grow
        {
            get
            {
                return this.growField;
            }
            set
            {
                this.growField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shp")]
        public ShapeElement Shape
        {
            get
            {
                return this.shpField;
            }
            set
            {
                this.shpField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ctrlPr")]
        public ControlProperties ControlProperties
        {
            get
            {
                return this.ctrlPrField;
            }
            set
            {
                this.ctrlPrField = value;
            }
        }
    }
}
