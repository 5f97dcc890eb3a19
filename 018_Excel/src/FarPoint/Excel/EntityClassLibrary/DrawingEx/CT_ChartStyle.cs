namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_ChartStyle
    {
        private CT_StyleEntry axisTitleField;
        private CT_StyleEntry categoryAxisField;
        private CT_StyleEntry chartAreaField;
        private CT_StyleEntry dataLabelField;
        private CT_StyleEntry dataLabelCalloutField;
        private CT_StyleEntry dataPointField;
        private CT_StyleEntry dataPoint3DField;
        private CT_StyleEntry dataPointLineField;
        private CT_StyleEntry dataPointMarkerField;
        private CT_MarkerLayout dataPointMarkerLayoutField;
        private CT_StyleEntry dataPointWireframeField;
        private CT_StyleEntry dataTableField;
        private CT_StyleEntry downBarField;
        private CT_StyleEntry dropLineField;
        private CT_StyleEntry errorBarField;
        private CT_StyleEntry floorField;
        private CT_StyleEntry gridlineMajorField;
        private CT_StyleEntry gridlineMinorField;
        private CT_StyleEntry hiLoLineField;
        private int idField;
        private bool idSpecifiedField;
        private CT_StyleEntry leaderLineField;
        private CT_StyleEntry legendField;
        private CT_StyleEntry plotAreaField;
        private CT_StyleEntry plotArea3DField;
        private CT_StyleEntry seriesAxisField;
        private CT_StyleEntry seriesLineField;
        private CT_StyleEntry titleField;
        private CT_StyleEntry trendlineField;
        private CT_StyleEntry trendlineLabelField;
        private CT_StyleEntry upBarField;
        private CT_StyleEntry valueAxisField;
        private CT_StyleEntry wallField;

        [System.Xml.Serialization.XmlElementAttribute("axisTitle")]
        public CT_StyleEntry axisTitle
        {
            get
            {
                return this.axisTitleField;
            }
            set
            {
                this.axisTitleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("categoryAxis")]
        public CT_StyleEntry categoryAxis
        {
            get
            {
                return this.categoryAxisField;
            }
            set
            {
                this.categoryAxisField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("chartArea")]
        public CT_StyleEntry chartArea
        {
            get
            {
                return this.chartAreaField;
            }
            set
            {
                this.chartAreaField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataLabel")]
        public CT_StyleEntry dataLabel
        {
            get
            {
                return this.dataLabelField;
            }
            set
            {
                this.dataLabelField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataLabelCallout")]
        public CT_StyleEntry dataLabelCallout
        {
            get
            {
                return this.dataLabelCalloutField;
            }
            set
            {
                this.dataLabelCalloutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataPoint")]
        public CT_StyleEntry dataPoint
        {
            get
            {
                return this.dataPointField;
            }
            set
            {
                this.dataPointField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataPoint3D")]
        public CT_StyleEntry dataPoint3D
        {
            get
            {
                return this.dataPoint3DField;
            }
            set
            {
                this.dataPoint3DField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataPointLine")]
        public CT_StyleEntry dataPointLine
        {
            get
            {
                return this.dataPointLineField;
            }
            set
            {
                this.dataPointLineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataPointMarker")]
        public CT_StyleEntry dataPointMarker
        {
            get
            {
                return this.dataPointMarkerField;
            }
            set
            {
                this.dataPointMarkerField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataPointMarkerLayout")]
        public CT_MarkerLayout dataPointMarkerLayout
        {
            get
            {
                return this.dataPointMarkerLayoutField;
            }
            set
            {
                this.dataPointMarkerLayoutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataPointWireframe")]
        public CT_StyleEntry dataPointWireframe
        {
            get
            {
                return this.dataPointWireframeField;
            }
            set
            {
                this.dataPointWireframeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dataTable")]
        public CT_StyleEntry dataTable
        {
            get
            {
                return this.dataTableField;
            }
            set
            {
                this.dataTableField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("downBar")]
        public CT_StyleEntry downBar
        {
            get
            {
                return this.downBarField;
            }
            set
            {
                this.downBarField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dropLine")]
        public CT_StyleEntry dropLine
        {
            get
            {
                return this.dropLineField;
            }
            set
            {
                this.dropLineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("errorBar")]
        public CT_StyleEntry errorBar
        {
            get
            {
                return this.errorBarField;
            }
            set
            {
                this.errorBarField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("floor")]
        public CT_StyleEntry floor
        {
            get
            {
                return this.floorField;
            }
            set
            {
                this.floorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("gridlineMajor")]
        public CT_StyleEntry gridlineMajor
        {
            get
            {
                return this.gridlineMajorField;
            }
            set
            {
                this.gridlineMajorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("gridlineMinor")]
        public CT_StyleEntry gridlineMinor
        {
            get
            {
                return this.gridlineMinorField;
            }
            set
            {
                this.gridlineMinorField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("hiLoLine")]
        public CT_StyleEntry hiLoLine
        {
            get
            {
                return this.hiLoLineField;
            }
            set
            {
                this.hiLoLineField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("id")]
        public int id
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

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool idSpecified
        {
            get
            {
                return this.idSpecifiedField;
            }
            set
            {
                this.idSpecifiedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("leaderLine")]
        public CT_StyleEntry leaderLine
        {
            get
            {
                return this.leaderLineField;
            }
            set
            {
                this.leaderLineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("legend")]
        public CT_StyleEntry legend
        {
            get
            {
                return this.legendField;
            }
            set
            {
                this.legendField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("plotArea")]
        public CT_StyleEntry plotArea
        {
            get
            {
                return this.plotAreaField;
            }
            set
            {
                this.plotAreaField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("plotArea3D")]
        public CT_StyleEntry plotArea3D
        {
            get
            {
                return this.plotArea3DField;
            }
            set
            {
                this.plotArea3DField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("seriesAxis")]
        public CT_StyleEntry seriesAxis
        {
            get
            {
                return this.seriesAxisField;
            }
            set
            {
                this.seriesAxisField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("seriesLine")]
        public CT_StyleEntry seriesLine
        {
            get
            {
                return this.seriesLineField;
            }
            set
            {
                this.seriesLineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_StyleEntry title
        {
            get
            {
                return this.titleField;
            }
            set
            {
                this.titleField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("trendline")]
        public CT_StyleEntry trendline
        {
            get
            {
                return this.trendlineField;
            }
            set
            {
                this.trendlineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("trendlineLabel")]
        public CT_StyleEntry trendlineLabel
        {
            get
            {
                return this.trendlineLabelField;
            }
            set
            {
                this.trendlineLabelField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("upBar")]
        public CT_StyleEntry upBar
        {
            get
            {
                return this.upBarField;
            }
            set
            {
                this.upBarField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("valueAxis")]
        public CT_StyleEntry valueAxis
        {
            get
            {
                return this.valueAxisField;
            }
            set
            {
                this.valueAxisField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("wall")]
        public CT_StyleEntry wall
        {
            get
            {
                return this.wallField;
            }
            set
            {
                this.wallField = value;
            }
        }
    }
}
