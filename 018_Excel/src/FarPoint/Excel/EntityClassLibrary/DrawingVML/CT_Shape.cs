using System.Xml.Serialization;

namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://schemas.openxmlformats.org/drawingml/2006/diagram")]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_Shape {

        private Adjustment[] adjLstField;

        private CT_OfficeArtExtensionList extLstField;

        private double rotField;

        private string typeField;

        private string blipField;

        private int zOrderOffField;

        private bool hideGeomField;

        private bool lkTxEntryField;

        private bool blipPhldrField;

        public CT_Shape() {
            this.rotField = 0D;
            this.typeField = "none";
            this.blipField = "";
            this.zOrderOffField = 0;
            this.hideGeomField = false;
            this.lkTxEntryField = false;
            this.blipPhldrField = false;
        }
        
        [System.Xml.Serialization.XmlArrayAttribute("adjLst")]
        [System.Xml.Serialization.XmlArrayItemAttribute("adj", IsNullable=false)]
        public Adjustment[] AdjustmentList {
            get {
                return this.adjLstField;
            }
            set {
                this.adjLstField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("extLst")]
        public CT_OfficeArtExtensionList ExtensionList {
            get {
                return this.extLstField;
            }
            set {
                this.extLstField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("rot")]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public double Rotation {
            get {
                return this.rotField;
            }
            set {
                this.rotField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        [System.ComponentModel.DefaultValueAttribute("none")]
        public string ShapeType {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute("blip", Form=System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://schemas.openxmlformats.org/officeDocument/2006/relationships")]
        [System.ComponentModel.DefaultValueAttribute("")]
        public string BlipId {
            get {
                return this.blipField;
            }
            set {
                this.blipField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(0)]
        public int zOrderOff {
            get {
                return this.zOrderOffField;
            }
            set {
                this.zOrderOffField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool hideGeom {
            get {
                return this.hideGeomField;
            }
            set {
                this.hideGeomField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool lkTxEntry {
            get {
                return this.lkTxEntryField;
            }
            set {
                this.lkTxEntryField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool blipPhldr {
            get {
                return this.blipPhldrField;
            }
            set {
                this.blipPhldrField = value;
            }
        }
    }
}
