namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    [System.Xml.Serialization.XmlRootAttribute("line", Namespace="urn:schemas-microsoft-com:vml", IsNullable=false)]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class CT_Line
    {
        private CT_Path[] pathField;

        private CT_Formulas[] formulasField;

        private CT_Handles[] handlesField;

        private CT_Fill[] fillField;

        private CT_Stroke[] strokeField;

        private CT_Shadow[] shadowField;

        private CT_Textbox[] textboxField;

        private CT_TextPath[] textpathField;

        private CT_ImageData[] imagedataField;

        private CT_Skew[] skewField;

        private CT_Extrusion[] extrusionField;

        private CT_Callout[] calloutField;

        private CT_Lock[] lockField;

        private CT_ClipPath[] clippathField;

        private CT_SignatureLine[] signaturelineField;

        private CT_Wrap[] wrapField;

        private CT_AnchorLock[] anchorlockField;

        private CT_Border1[] bordertopField;

        private CT_Border1[] borderbottomField;

        private CT_Border1[] borderleftField;

        private CT_Border1[] borderrightField;

        private CT_ClientData[] clientDataField;

        private TextDataElement[] textdataField;

        private string fromField;

        private string toField;

        [System.Xml.Serialization.XmlElementAttribute("path")]
        public CT_Path[] path
        {
            get
            {
                return this.pathField;
            }
            set
            {
                this.pathField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("formulas")]
        public CT_Formulas[] formulas
        {
            get
            {
                return this.formulasField;
            }
            set
            {
                this.formulasField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("handles")]
        public CT_Handles[] handles
        {
            get
            {
                return this.handlesField;
            }
            set
            {
                this.handlesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("fill")]
        public CT_Fill[] fill
        {
            get
            {
                return this.fillField;
            }
            set
            {
                this.fillField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("stroke")]
        public CT_Stroke[] stroke
        {
            get
            {
                return this.strokeField;
            }
            set
            {
                this.strokeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("shadow")]
        public CT_Shadow[] shadow
        {
            get
            {
                return this.shadowField;
            }
            set
            {
                this.shadowField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("textbox")]
        public CT_Textbox[] textbox
        {
            get
            {
                return this.textboxField;
            }
            set
            {
                this.textboxField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("textpath")]
        public CT_TextPath[] textpath
        {
            get
            {
                return this.textpathField;
            }
            set
            {
                this.textpathField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("imagedata")]
        public CT_ImageData[] imagedata
        {
            get
            {
                return this.imagedataField;
            }
            set
            {
                this.imagedataField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("skew", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_Skew[] skew
        {
            get
            {
                return this.skewField;
            }
            set
            {
                this.skewField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("extrusion", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_Extrusion[] extrusion
        {
            get
            {
                return this.extrusionField;
            }
            set
            {
                this.extrusionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("callout", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_Callout[] callout
        {
            get
            {
                return this.calloutField;
            }
            set
            {
                this.calloutField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("lock", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_Lock[] @lock
        {
            get
            {
                return this.lockField;
            }
            set
            {
                this.lockField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("clippath", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_ClipPath[] clippath
        {
            get
            {
                return this.clippathField;
            }
            set
            {
                this.clippathField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("signatureline", Namespace="urn:schemas-microsoft-com:office:office")]
        public CT_SignatureLine[] signatureline
        {
            get
            {
                return this.signaturelineField;
            }
            set
            {
                this.signaturelineField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("wrap", Namespace="urn:schemas-microsoft-com:office:word")]
        public CT_Wrap[] wrap
        {
            get
            {
                return this.wrapField;
            }
            set
            {
                this.wrapField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("anchorlock", Namespace="urn:schemas-microsoft-com:office:word")]
        public CT_AnchorLock[] anchorlock
        {
            get
            {
                return this.anchorlockField;
            }
            set
            {
                this.anchorlockField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("bordertop", Namespace="urn:schemas-microsoft-com:office:word")]
        public CT_Border1[] bordertop
        {
            get
            {
                return this.bordertopField;
            }
            set
            {
                this.bordertopField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("borderbottom", Namespace="urn:schemas-microsoft-com:office:word")]
        public CT_Border1[] borderbottom
        {
            get
            {
                return this.borderbottomField;
            }
            set
            {
                this.borderbottomField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("borderleft", Namespace="urn:schemas-microsoft-com:office:word")]
        public CT_Border1[] borderleft
        {
            get
            {
                return this.borderleftField;
            }
            set
            {
                this.borderleftField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("borderright", Namespace="urn:schemas-microsoft-com:office:word")]
        public CT_Border1[] borderright
        {
            get
            {
                return this.borderrightField;
            }
            set
            {
                this.borderrightField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ClientData", Namespace="urn:schemas-microsoft-com:office:excel")]
        public CT_ClientData[] ClientData
        {
            get
            {
                return this.clientDataField;
            }
            set
            {
                this.clientDataField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("textdata", Namespace="urn:schemas-microsoft-com:office:powerpoint")]
        public TextDataElement[] textdata
        {
            get
            {
                return this.textdataField;
            }
            set
            {
                this.textdataField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string from
        {
            get
            {
                return this.fromField;
            }
            set
            {
                this.fromField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string to
        {
            get
            {
                return this.toField;
            }
            set
            {
                this.toField = value;
            }
        }
    }
}
