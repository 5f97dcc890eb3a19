using System.Xml.Serialization;
//
// このソース コードは xsd によって自動生成されました。バージョン=2.0.50727.1432。
// 

namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:office")]
    [System.Xml.Serialization.XmlRootAttribute("extrusion", Namespace="urn:schemas-microsoft-com:office:office", IsNullable=false)]
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_Extrusion {
        
        private ExtMode extField;
        
        private bool extFieldSpecified;
        
        private ST_TrueFalse onField;
        
        private bool onFieldSpecified;
        
        private ST_ExtrusionType typeField;
        
        private ST_ExtrusionRender renderField;
        
        private string viewpointoriginField;
        
        private string viewpointField;
        
        private ST_ExtrusionPlane planeField;
        
        private float skewangleField;
        
        private bool skewangleFieldSpecified;
        
        private string skewamtField;
        
        private string foredepthField;
        
        private string backdepthField;
        
        private string orientationField;
        
        private float orientationangleField;
        
        private bool orientationangleFieldSpecified;
        
        private ST_TrueFalse lockrotationcenterField;
        
        private bool lockrotationcenterFieldSpecified;
        
        private ST_TrueFalse autorotationcenterField;
        
        private bool autorotationcenterFieldSpecified;
        
        private string rotationcenterField;
        
        private string rotationangleField;
        
        private ST_ColorMode colormodeField;
        
        private bool colormodeFieldSpecified;
        
        private string colorField;
        
        private float shininessField;
        
        private bool shininessFieldSpecified;
        
        private string specularityField;
        
        private string diffusityField;
        
        private ST_TrueFalse metalField;
        
        private bool metalFieldSpecified;
        
        private string edgeField;
        
        private string facetField;
        
        private ST_TrueFalse lightfaceField;
        
        private bool lightfaceFieldSpecified;
        
        private string brightnessField;
        
        private string lightpositionField;
        
        private string lightlevelField;
        
        private ST_TrueFalse lightharshField;
        
        private bool lightharshFieldSpecified;
        
        private string lightposition2Field;
        
        private string lightlevel2Field;
        
        private ST_TrueFalse lightharsh2Field;
        
        private bool lightharsh2FieldSpecified;
        
        public CT_Extrusion() {
            this.typeField = ST_ExtrusionType.parallel;
            this.renderField = ST_ExtrusionRender.solid;
            this.planeField = ST_ExtrusionPlane.XY;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute(Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="urn:schemas-microsoft-com:vml")]
        public ExtMode ext {
            get {
                return this.extField;
            }
            set {
                this.extField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool extSpecified {
            get {
                return this.extFieldSpecified;
            }
            set {
                this.extFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse on {
            get {
                return this.onField;
            }
            set {
                this.onField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool onSpecified {
            get {
                return this.onFieldSpecified;
            }
            set {
                this.onFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ST_ExtrusionType.parallel)]
        public ST_ExtrusionType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ST_ExtrusionRender.solid)]
        public ST_ExtrusionRender render {
            get {
                return this.renderField;
            }
            set {
                this.renderField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string viewpointorigin {
            get {
                return this.viewpointoriginField;
            }
            set {
                this.viewpointoriginField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string viewpoint {
            get {
                return this.viewpointField;
            }
            set {
                this.viewpointField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(ST_ExtrusionPlane.XY)]
        public ST_ExtrusionPlane plane {
            get {
                return this.planeField;
            }
            set {
                this.planeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float skewangle {
            get {
                return this.skewangleField;
            }
            set {
                this.skewangleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool skewangleSpecified {
            get {
                return this.skewangleFieldSpecified;
            }
            set {
                this.skewangleFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string skewamt {
            get {
                return this.skewamtField;
            }
            set {
                this.skewamtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string foredepth {
            get {
                return this.foredepthField;
            }
            set {
                this.foredepthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string backdepth {
            get {
                return this.backdepthField;
            }
            set {
                this.backdepthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string orientation {
            get {
                return this.orientationField;
            }
            set {
                this.orientationField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float orientationangle {
            get {
                return this.orientationangleField;
            }
            set {
                this.orientationangleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool orientationangleSpecified {
            get {
                return this.orientationangleFieldSpecified;
            }
            set {
                this.orientationangleFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse lockrotationcenter {
            get {
                return this.lockrotationcenterField;
            }
            set {
                this.lockrotationcenterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lockrotationcenterSpecified {
            get {
                return this.lockrotationcenterFieldSpecified;
            }
            set {
                this.lockrotationcenterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse autorotationcenter {
            get {
                return this.autorotationcenterField;
            }
            set {
                this.autorotationcenterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool autorotationcenterSpecified {
            get {
                return this.autorotationcenterFieldSpecified;
            }
            set {
                this.autorotationcenterFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rotationcenter {
            get {
                return this.rotationcenterField;
            }
            set {
                this.rotationcenterField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string rotationangle {
            get {
                return this.rotationangleField;
            }
            set {
                this.rotationangleField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_ColorMode colormode {
            get {
                return this.colormodeField;
            }
            set {
                this.colormodeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool colormodeSpecified {
            get {
                return this.colormodeFieldSpecified;
            }
            set {
                this.colormodeFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string color {
            get {
                return this.colorField;
            }
            set {
                this.colorField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public float shininess {
            get {
                return this.shininessField;
            }
            set {
                this.shininessField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool shininessSpecified {
            get {
                return this.shininessFieldSpecified;
            }
            set {
                this.shininessFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string specularity {
            get {
                return this.specularityField;
            }
            set {
                this.specularityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string diffusity {
            get {
                return this.diffusityField;
            }
            set {
                this.diffusityField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse metal {
            get {
                return this.metalField;
            }
            set {
                this.metalField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool metalSpecified {
            get {
                return this.metalFieldSpecified;
            }
            set {
                this.metalFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string edge {
            get {
                return this.edgeField;
            }
            set {
                this.edgeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string facet {
            get {
                return this.facetField;
            }
            set {
                this.facetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse lightface {
            get {
                return this.lightfaceField;
            }
            set {
                this.lightfaceField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lightfaceSpecified {
            get {
                return this.lightfaceFieldSpecified;
            }
            set {
                this.lightfaceFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string brightness {
            get {
                return this.brightnessField;
            }
            set {
                this.brightnessField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lightposition {
            get {
                return this.lightpositionField;
            }
            set {
                this.lightpositionField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lightlevel {
            get {
                return this.lightlevelField;
            }
            set {
                this.lightlevelField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse lightharsh {
            get {
                return this.lightharshField;
            }
            set {
                this.lightharshField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lightharshSpecified {
            get {
                return this.lightharshFieldSpecified;
            }
            set {
                this.lightharshFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lightposition2 {
            get {
                return this.lightposition2Field;
            }
            set {
                this.lightposition2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string lightlevel2 {
            get {
                return this.lightlevel2Field;
            }
            set {
                this.lightlevel2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_TrueFalse lightharsh2 {
            get {
                return this.lightharsh2Field;
            }
            set {
                this.lightharsh2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lightharsh2Specified {
            get {
                return this.lightharsh2FieldSpecified;
            }
            set {
                this.lightharsh2FieldSpecified = value;
            }
        }
    }
}
