/*
 * Carries an exception's inner exception, line number, message and stack trace as plain strings,
 * each marked DataMember so DataContractSerializer reads and writes it.
 */
using System.Runtime.Serialization;

namespace CommonUtils {
    [DataContract]
    public class ExceptionFileInfoValue {
        [DataMember]
        public string InnerException {
            get; set;
        }

        [DataMember]
        public string LineNumber {
            get; set;
        }

        [DataMember]
        public string Message {
            get; set;
        }

        [DataMember]
        public string StackTrace {
            get; set;
        }
    }
}
