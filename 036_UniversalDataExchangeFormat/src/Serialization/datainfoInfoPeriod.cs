namespace UniversalDataExchangeFormat.Serialization {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class datainfoInfoPeriod {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int periodicity;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int year;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int number;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;
    }
}
