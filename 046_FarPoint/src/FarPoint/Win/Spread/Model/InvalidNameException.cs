using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Custom Name Manager Exception
    /// </summary>
    public class InvalidNameException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InvalidNameException() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">exception message.</param>
        public InvalidNameException(string message) : base(message) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">exception message.</param>
        /// <param name="innerException">inner exception.</param>
        public InvalidNameException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Constructor
        /// </summary>
        protected InvalidNameException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
