/*
 * Links a project to its solution and parent; GenitoreProg is a public field but is still
 * serialized, because DataMember applies to fields too.
 */
using System.Runtime.Serialization;

namespace CommonUtils {
    [DataContract]
    public class GenitorialitaProgetti {
        [DataMember]
        public string GenitoreProg;

        [DataMember]
        public string Progetto {
            get; set;
        }

        [DataMember]
        public string Soluzione {
            get; set;
        }
    }
}
