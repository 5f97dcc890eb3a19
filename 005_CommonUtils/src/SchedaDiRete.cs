/*
 * Serializable description of one network adapter: its description, its name and its
 * NetworkInterfaceType, an enum stored by member name.
 */
using System.Net.NetworkInformation;
using System.Runtime.Serialization;

namespace CommonUtils {
    [DataContract]
    public class SchedaDiRete {
        [DataMember]
        public string Description {
            get; set;
        }

        [DataMember]
        public string Name {
            get; set;
        }

        [DataMember]
        public NetworkInterfaceType NetworkInterfaceType {
            get; set;
        }
    }
}
