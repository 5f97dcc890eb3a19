namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class DrawingML
    {
        private object ItemsChoiceType2Field;
        private object ST_CompoundLineField;
        private object ST_DispBlanksAsField;
        private object ST_GroupingField;
        private object ST_LblAlgnField;
        private object ST_LegendPosField;
        private object ST_LineCapField;
        private object ST_LineEndLengthField;
        private object ST_LineEndTypeField;
        private object ST_LineEndWidthField;
        private object ST_MarkerStyleField;
        private object ST_PresetLineDashValField;
        private object ST_RadarStyleField;
        private object ST_ScatterStyleField;
        private object ST_SizeRepresentsField;
        private object ST_TextAnchoringTypeField;
        private object ST_TextStrikeTypeField;
        private object ST_TextUnderlineTypeField;
        private object ST_TextVertOverflowTypeField;
        private object ST_TextWrappingTypeField;
        private object ST_TickLblPosField;
        private object ST_TimeUnitField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ItemsChoiceType2
        {
            get
            {
                return this.ItemsChoiceType2Field;
            }
            set
            {
                this.ItemsChoiceType2Field = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_CompoundLine
        {
            get
            {
                return this.ST_CompoundLineField;
            }
            set
            {
                this.ST_CompoundLineField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_DispBlanksAs
        {
            get
            {
                return this.ST_DispBlanksAsField;
            }
            set
            {
                this.ST_DispBlanksAsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_Grouping
        {
            get
            {
                return this.ST_GroupingField;
            }
            set
            {
                this.ST_GroupingField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_LblAlgn
        {
            get
            {
                return this.ST_LblAlgnField;
            }
            set
            {
                this.ST_LblAlgnField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_LegendPos
        {
            get
            {
                return this.ST_LegendPosField;
            }
            set
            {
                this.ST_LegendPosField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_LineCap
        {
            get
            {
                return this.ST_LineCapField;
            }
            set
            {
                this.ST_LineCapField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_LineEndLength
        {
            get
            {
                return this.ST_LineEndLengthField;
            }
            set
            {
                this.ST_LineEndLengthField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_LineEndType
        {
            get
            {
                return this.ST_LineEndTypeField;
            }
            set
            {
                this.ST_LineEndTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_LineEndWidth
        {
            get
            {
                return this.ST_LineEndWidthField;
            }
            set
            {
                this.ST_LineEndWidthField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_MarkerStyle
        {
            get
            {
                return this.ST_MarkerStyleField;
            }
            set
            {
                this.ST_MarkerStyleField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_PresetLineDashVal
        {
            get
            {
                return this.ST_PresetLineDashValField;
            }
            set
            {
                this.ST_PresetLineDashValField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_RadarStyle
        {
            get
            {
                return this.ST_RadarStyleField;
            }
            set
            {
                this.ST_RadarStyleField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_ScatterStyle
        {
            get
            {
                return this.ST_ScatterStyleField;
            }
            set
            {
                this.ST_ScatterStyleField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_SizeRepresents
        {
            get
            {
                return this.ST_SizeRepresentsField;
            }
            set
            {
                this.ST_SizeRepresentsField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_TextAnchoringType
        {
            get
            {
                return this.ST_TextAnchoringTypeField;
            }
            set
            {
                this.ST_TextAnchoringTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_TextStrikeType
        {
            get
            {
                return this.ST_TextStrikeTypeField;
            }
            set
            {
                this.ST_TextStrikeTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_TextUnderlineType
        {
            get
            {
                return this.ST_TextUnderlineTypeField;
            }
            set
            {
                this.ST_TextUnderlineTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_TextVertOverflowType
        {
            get
            {
                return this.ST_TextVertOverflowTypeField;
            }
            set
            {
                this.ST_TextVertOverflowTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_TextWrappingType
        {
            get
            {
                return this.ST_TextWrappingTypeField;
            }
            set
            {
                this.ST_TextWrappingTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_TickLblPos
        {
            get
            {
                return this.ST_TickLblPosField;
            }
            set
            {
                this.ST_TickLblPosField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_TimeUnit
        {
            get
            {
                return this.ST_TimeUnitField;
            }
            set
            {
                this.ST_TimeUnitField = value;
            }
        }
    }
}
