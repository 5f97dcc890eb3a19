namespace UniversalDataExchangeFormat.Serialization {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class datainfoData {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("column")]
        public datainfoDataColumn[] column;
    }
}
