namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    using System.Xml.Serialization;
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:vml")]
    [System.Xml.Serialization.XmlRootAttribute("oval", Namespace="urn:schemas-microsoft-com:vml", IsNullable=false)]
    [System.CLSCompliantAttribute(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    public class CT_Oval
    {
        private object[] itemsField;
        
        private ItemsChoiceType10[] itemsElementNameField;
        
        [System.Xml.Serialization.XmlElementAttribute("ClientData", typeof(CT_ClientData), Namespace="urn:schemas-microsoft-com:office:excel")]
        [System.Xml.Serialization.XmlElementAttribute("callout", typeof(CT_Callout), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("clippath", typeof(CT_ClipPath), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("extrusion", typeof(CT_Extrusion), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("lock", typeof(CT_Lock), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("signatureline", typeof(CT_SignatureLine), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("skew", typeof(CT_Skew), Namespace="urn:schemas-microsoft-com:office:office")]
        [System.Xml.Serialization.XmlElementAttribute("textdata", typeof(TextDataElement), Namespace="urn:schemas-microsoft-com:office:powerpoint")]
        [System.Xml.Serialization.XmlElementAttribute("anchorlock", typeof(CT_AnchorLock), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("borderbottom", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("borderleft", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("borderright", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("bordertop", typeof(CT_Border1), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("wrap", typeof(CT_Wrap), Namespace="urn:schemas-microsoft-com:office:word")]
        [System.Xml.Serialization.XmlElementAttribute("fill", typeof(CT_Fill))]
        [System.Xml.Serialization.XmlElementAttribute("formulas", typeof(CT_Formulas))]
        [System.Xml.Serialization.XmlElementAttribute("handles", typeof(CT_Handles))]
        [System.Xml.Serialization.XmlElementAttribute("imagedata", typeof(CT_ImageData))]
        [System.Xml.Serialization.XmlElementAttribute("path", typeof(CT_Path))]
        [System.Xml.Serialization.XmlElementAttribute("shadow", typeof(CT_Shadow))]
        [System.Xml.Serialization.XmlElementAttribute("stroke", typeof(CT_Stroke))]
        [System.Xml.Serialization.XmlElementAttribute("textbox", typeof(CT_Textbox))]
        [System.Xml.Serialization.XmlElementAttribute("textpath", typeof(CT_TextPath))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items
        {
            get
            {
                return this.itemsField;
            }
            set
            {
                this.itemsField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType10[] ItemsElementName
        {
            get
            {
                return this.itemsElementNameField;
            }
            set
            {
                this.itemsElementNameField = value;
            }
        }
    }
}
