namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class CT_BubbleChart
    {
        private CT_UnsignedInt[] axIdField;
        private object bubble3DField;
        private CT_BubbleScale bubbleScaleField;
        private CT_UnsignedInt[] p_aField;
        private CT_BubbleSer[] serField;
        private CT_Boolean showNegBubblesField;
        private CT_SizeRepresents sizeRepresentsField;
        private CT_Boolean varyColorsField;

        [System.Xml.Serialization.XmlElementAttribute("axId")]
        public CT_UnsignedInt[] axId
        {
            get
            {
                return this.axIdField;
            }
            set
            {
                this.axIdField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object bubble3D
        {
            get
            {
                return this.bubble3DField;
            }
            set
            {
                this.bubble3DField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("bubbleScale")]
        public CT_BubbleScale bubbleScale
        {
            get
            {
                return this.bubbleScaleField;
            }
            set
            {
                this.bubbleScaleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("p_a")]
        public CT_UnsignedInt[] p_a
        {
            get
            {
                return this.p_aField;
            }
            set
            {
                this.p_aField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ser")]
        public CT_BubbleSer[] ser
        {
            get
            {
                return this.serField;
            }
            set
            {
                this.serField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("showNegBubbles")]
        public CT_Boolean showNegBubbles
        {
            get
            {
                return this.showNegBubblesField;
            }
            set
            {
                this.showNegBubblesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("sizeRepresents")]
        public CT_SizeRepresents sizeRepresents
        {
            get
            {
                return this.sizeRepresentsField;
            }
            set
            {
                this.sizeRepresentsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("varyColors")]
        public CT_Boolean varyColors
        {
            get
            {
                return this.varyColorsField;
            }
            set
            {
                this.varyColorsField = value;
            }
        }
    }
}
