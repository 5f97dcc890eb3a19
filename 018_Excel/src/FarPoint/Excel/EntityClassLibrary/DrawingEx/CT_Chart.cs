namespace FarPoint.Excel.EntityClassLibrary.DrawingEx
{
    using System.Xml.Serialization;

    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.microsoft.com/office/drawing/2014/chartex")]
    public class CT_Chart
    {
        private string DesignNameField;
        private CT_Boolean autoTitleDeletedField;
        private CT_Surface backWallField;
        private CT_DispBlanksAs dispBlanksAsField;
        private CT_Extension[] extLstField;
        private CT_Surface floorField;
        private CT_Legend legendField;
        private CT_PlotArea plotAreaField;
        private CT_Boolean plotVisOnlyField;
        private CT_Surface sideWallField;
        private CT_Title titleField;
        private CT_View3D view3DField;

        [System.Xml.Serialization.XmlAttributeAttribute("DesignName")]
        public string DesignName
        {
            get
            {
                return this.DesignNameField;
            }
            set
            {
                this.DesignNameField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("autoTitleDeleted")]
        public CT_Boolean autoTitleDeleted
        {
            get
            {
                return this.autoTitleDeletedField;
            }
            set
            {
                this.autoTitleDeletedField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("backWall")]
        public CT_Surface backWall
        {
            get
            {
                return this.backWallField;
            }
            set
            {
                this.backWallField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("dispBlanksAs")]
        public CT_DispBlanksAs dispBlanksAs
        {
            get
            {
                return this.dispBlanksAsField;
            }
            set
            {
                this.dispBlanksAsField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_Extension[] extLst
        {
            get
            {
                return this.extLstField;
            }
            set
            {
                this.extLstField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("floor")]
        public CT_Surface floor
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

        [System.Xml.Serialization.XmlElementAttribute("legend")]
        public CT_Legend legend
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
        public CT_PlotArea plotArea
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

        [System.Xml.Serialization.XmlElementAttribute("plotVisOnly")]
        public CT_Boolean plotVisOnly
        {
            get
            {
                return this.plotVisOnlyField;
            }
            set
            {
                this.plotVisOnlyField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("sideWall")]
        public CT_Surface sideWall
        {
            get
            {
                return this.sideWallField;
            }
            set
            {
                this.sideWallField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("title")]
        public CT_Title title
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

        [System.Xml.Serialization.XmlElementAttribute("view3D")]
        public CT_View3D view3D
        {
            get
            {
                return this.view3DField;
            }
            set
            {
                this.view3DField = value;
            }
        }
    }
}
