namespace UniversalDataExchangeFormat.Serialization {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("data-info", IsNullable=false)]
    public partial class datainfo {
        
        /// <remarks/>
        public datainfoInfo info;
        
        /// <remarks/>
        public datainfoData data;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("format-version")]
        public string formatversion;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public System.DateTime version;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool versionSpecified;
    }
}
