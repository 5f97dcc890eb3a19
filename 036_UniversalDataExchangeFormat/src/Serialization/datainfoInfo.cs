namespace UniversalDataExchangeFormat.Serialization {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class datainfoInfo {
        
        /// <remarks/>
        public string description;
        
        /// <remarks/>
        public datainfoInfoTask task;
        
        /// <remarks/>
        public datainfoInfoPeriod period;
        
        /// <remarks/>
        public string filename;
        
        /// <remarks/>
        public datainfoInfoCrc crc;
        
        /// <remarks/>
        public System.DateTime date;
        
        /// <remarks/>
        public string encoding;
        
        /// <remarks/>
        public string delimiter;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("custom-parameters")]
        public object customparameters;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("row-count")]
        public int rowcount;
    }
}
