namespace FarPoint.Excel.EntityClassLibrary.DrawingVML
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:schemas-microsoft-com:office:excel")]
    [System.Xml.Serialization.XmlRootAttribute("ClientData", Namespace="urn:schemas-microsoft-com:office:excel", IsNullable=false)]
    [System.CLSCompliant(false)]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
    public class CT_ClientData
    {
        private object[] itemsField;

        private ItemsChoiceType8[] itemsElementNameField;

        private ST_ObjectType objectTypeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Accel", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("Accel2", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("Anchor", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("AutoFill", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("AutoLine", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("AutoPict", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("AutoScale", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("CF", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Camera", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Cancel", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Checked", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("ColHidden", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Colored", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Column", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("DDE", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Default", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("DefaultSize", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Disabled", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Dismiss", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("DropLines", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("DropStyle", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Dx", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("FirstButton", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("FmlaGroup", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("FmlaLink", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("FmlaMacro", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("FmlaPict", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("FmlaRange", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("FmlaTxbx", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Help", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Horiz", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Inc", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("JustLastX", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("LCT", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ListItem", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("LockText", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Locked", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("MapOCX", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Max", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("Min", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("MoveWithCells", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("MultiLine", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("MultiSel", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("NoThreeD", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("NoThreeD2", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Page", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("PrintObject", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("RecalcAlways", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Row", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("RowHidden", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("ScriptExtended", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("ScriptLanguage", typeof(string), DataType="nonNegativeInteger")]
        [System.Xml.Serialization.XmlElementAttribute("ScriptLocation", typeof(string), DataType="nonNegativeInteger")]
        [System.Xml.Serialization.XmlElementAttribute("ScriptText", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("SecretEdit", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Sel", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("SelType", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("SizeWithCells", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("TextHAlign", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("TextVAlign", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("UIObj", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("VScroll", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("VTEdit", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("Val", typeof(string), DataType="integer")]
        [System.Xml.Serialization.XmlElementAttribute("ValidIds", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("Visible", typeof(ST_TrueFalseBlank))]
        [System.Xml.Serialization.XmlElementAttribute("WidthMin", typeof(string), DataType="integer")]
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

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType8[] ItemsElementName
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

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ST_ObjectType ObjectType
        {
            get
            {
                return this.objectTypeField;
            }
            set
            {
                this.objectTypeField = value;
            }
        }
    }
}
