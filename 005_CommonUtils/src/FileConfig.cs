/*
 * Describes a settings record that DataContractSerializer maps to and from XML, for example
 * through GbXmlSerializer. Every member is a string, including those that read as switches or
 * numbers, so callers must parse them. Utils.ToBoolean, for one, accepts text such as "True" but
 * throws FormatException on "1".
 */
using System.Runtime.Serialization;

namespace CommonUtils {
    /// <summary>
    /// With no Name, Namespace or Order given, the root element is FileConfig, the XML namespace
    /// comes from the CLR namespace CommonUtils, and members are written in alphabetical order.
    /// Renaming the class, the namespace or a property changes the XML it can read, and a file
    /// listing elements in another order can leave members unset.
    /// </summary>
    [DataContract]
    public class FileConfig {
        [DataMember]
        public string AprireInSql {
            get; set;
        }

        [DataMember]
        public string ChiudiAvvio {
            get; set;
        }

        [DataMember]
        public string GbAna {
            get; set;
        }

        [DataMember]
        public string GbCom {
            get; set;
        }

        [DataMember]
        public string GbCont {
            get; set;
        }

        [DataMember]
        public string GbContDitta {
            get; set;
        }

        [DataMember]
        public string GbDatiEvo {
            get; set;
        }

        [DataMember]
        public string GbDatiExt {
            get; set;
        }

        [DataMember]
        public string GbFront {
            get; set;
        }

        [DataMember]
        public string MinimizzaAvvio {
            get; set;
        }

        [DataMember]
        public string DbDitta {
            get; set;
        }

        [DataMember]
        public string Ditta {
            get; set;
        }

        [DataMember]
        public string NomeFileServizio {
            get; set;
        }

        [DataMember]
        public string NumericGbTabAnno {
            get; set;
        }

        [DataMember]
        public string NumericGbTelematico {
            get; set;
        }

        [DataMember]
        public string PathC {
            get; set;
        }

        [DataMember]
        public string PathCCustom {
            get; set;
        }

        [DataMember]
        public string PathG {
            get; set;
        }

        [DataMember]
        public string PathM {
            get; set;
        }

        [DataMember]
        public string PathCCustomValue {
            get; set;
        }

        [DataMember]
        public string SupremoExeFullName {
            get; set;
        }

        [DataMember]
        public string EntratelMultifileVersion {
            get; set;
        }
    }
}
