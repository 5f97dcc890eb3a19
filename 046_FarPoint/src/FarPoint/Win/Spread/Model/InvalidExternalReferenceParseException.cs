using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Defines the exception that is thrown when there is an invalid external reference during formula parsing.
    /// </summary>
    [Serializable]
    public class InvalidExternalReferenceParseException : ParseException
    {
        /// <summary>
        /// Constructs an instance of the InvalidExternalReferenceParseException class.
        /// </summary>
        public InvalidExternalReferenceParseException() { }

        /// <summary>
        /// Constructs an instance of the InvalidExternalReferenceParseException class with the specified error message.
        /// </summary>
        /// <param name="message">a string that contains the error message.</param>
        public InvalidExternalReferenceParseException(String message): base(message) { }

        /// <summary>
        /// Constructs an instance of the InvalidExternalReferenceParseException class with the specified error message and exception.
        /// </summary>
        /// <param name="message">a string that contains the error message.</param>
        /// <param name="innerException">an exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public InvalidExternalReferenceParseException(String message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        ///  Constructs an instance of the InvalidExternalReferenceParseException class with the specified error message and error offset.
        /// </summary>
        /// <param name="message">the error message.</param>
        /// <param name="errorOffset">the error offset.</param>
        public InvalidExternalReferenceParseException(String message, int errorOffset) : base(message, errorOffset) { }

        /// <summary>
        /// Initializes a new instance of the InvalidExternalReferenceParseException class with serialized data.
        /// </summary>
        /// <param name="info">The SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The StreamingContext that contains contextual information about the source or destination.</param>
        protected InvalidExternalReferenceParseException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
