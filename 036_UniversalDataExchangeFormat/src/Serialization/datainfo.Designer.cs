namespace UniversalDataExchangeFormat.Serialization {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="column-type")]
    public enum columntype {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("administrative-part")]
        administrativepart,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("dictionary-code")]
        dictionarycode,

        /// <remarks/> 
        [System.Xml.Serialization.XmlEnumAttribute("dictionary-uid")]
        dictionaryuid,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("measure-code")]
        measurecode,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("measure-uid")]
        measureuid,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("measure-value")]
        measurevalue,
        
        /// <remarks/>
        dummy,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName="value-type")]
    public enum valuetype {
        
        /// <remarks/>
        current,
        
        /// <remarks/>
        previous,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("last-year")]
        lastyear,
    }
}
