namespace FarPoint.Excel.EntityClassLibrary.DrawingML
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/main")]
    public class DrawingEx
    {
        private object ST_AxisUnitField;
        private object ST_DataLabelPosField;
        private object ST_FormulaDirectionField;
        private object ST_IntervalClosedSideField;
        private object ST_NumericDimensionTypeField;
        private object ST_ParentLabelLayoutField;
        private object ST_PosAlignField;
        private object ST_PresetLineDashValField;
        private object ST_QuartileMethodField;
        private object ST_SeriesLayoutField;
        private object ST_SidePosField;
        private object ST_StringDimensionTypeField;
        private object ST_TextStrikeTypeField;
        private object ST_TextUnderlineTypeField;
        private object ST_TickMarksTypeField;

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_AxisUnit
        {
            get
            {
                return this.ST_AxisUnitField;
            }
            set
            {
                this.ST_AxisUnitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_DataLabelPos
        {
            get
            {
                return this.ST_DataLabelPosField;
            }
            set
            {
                this.ST_DataLabelPosField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_FormulaDirection
        {
            get
            {
                return this.ST_FormulaDirectionField;
            }
            set
            {
                this.ST_FormulaDirectionField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_IntervalClosedSide
        {
            get
            {
                return this.ST_IntervalClosedSideField;
            }
            set
            {
                this.ST_IntervalClosedSideField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_NumericDimensionType
        {
            get
            {
                return this.ST_NumericDimensionTypeField;
            }
            set
            {
                this.ST_NumericDimensionTypeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_ParentLabelLayout
        {
            get
            {
                return this.ST_ParentLabelLayoutField;
            }
            set
            {
                this.ST_ParentLabelLayoutField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_PosAlign
        {
            get
            {
                return this.ST_PosAlignField;
            }
            set
            {
                this.ST_PosAlignField = value;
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
        public object ST_QuartileMethod
        {
            get
            {
                return this.ST_QuartileMethodField;
            }
            set
            {
                this.ST_QuartileMethodField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_SeriesLayout
        {
            get
            {
                return this.ST_SeriesLayoutField;
            }
            set
            {
                this.ST_SeriesLayoutField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_SidePos
        {
            get
            {
                return this.ST_SidePosField;
            }
            set
            {
                this.ST_SidePosField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public object ST_StringDimensionType
        {
            get
            {
                return this.ST_StringDimensionTypeField;
            }
            set
            {
                this.ST_StringDimensionTypeField = value;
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
        public object ST_TickMarksType
        {
            get
            {
                return this.ST_TickMarksTypeField;
            }
            set
            {
                this.ST_TickMarksTypeField = value;
            }
        }
    }
}
