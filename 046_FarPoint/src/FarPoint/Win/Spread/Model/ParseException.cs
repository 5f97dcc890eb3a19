using System;
using System.Runtime.Serialization;
using System.Globalization;

namespace FarPoint.Win.Spread.Model
{
    // Taken from 044_FarPoint/src/FarPoint/Win/Spread/Model/ParseException.cs (which holds more types that 046 has in files of its own).
    /// <summary>
    /// Class that represents and exception while parsing text input into an expression.
    /// </summary>
    [Serializable]
    public class ParseException : ApplicationException
    {
        /// <summary>
        /// Written into the serialization data so the stored format can be recognised when read
        /// back.
        /// </summary>
        private const int ExceptionVersion = 0;
        /// <summary>
        /// -1 means no offset was given; only the constructor taking an offset sets a value of zero
        /// or above.
        /// </summary>
        private int errorOffset = -1;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ParseException() : base()
        {
        }
        /// <summary>
        /// Pass message to main Exception class, and pass a 0 as the errorOffset.
        /// </summary>
        /// <param name="message">Exception description.</param>
        public ParseException(string message) : base(message)
        {
        }
        /// <summary>
        /// Pass message and innerException to main Exception class, and pass a 0 as the errorOffset.
        /// </summary>
        /// <param name="message">Exception description.</param>
        /// <param name="innerException">Exception to be passed along.</param>
        public ParseException(string message, Exception innerException) : base(message, innerException)
        {
        }
        /// <summary>
        /// Default constructor that takes a message and an offset and passes the message to the
        /// main exception constructor and stores the errorOffset.
        /// </summary>
        /// <param name="message">Exception description.</param>
        /// <param name="errorOffset">Character offset where the error occurs.</param>
        public ParseException(string message, int errorOffset):base(message)
        {
            this.errorOffset = errorOffset;
        }

        /// <summary>
        /// For object serialization to work this constructor must be defined.
        /// </summary>
        /// <param name="info">Used for serialization.</param>
        /// <param name="context">Used for serialization.</param>
        protected ParseException(SerializationInfo info, StreamingContext context) : 
            base(info, context)
        {
            // The stored version is read but not used; the read fails if the key is missing.
            int version = info.GetInt32("ParseException_saveVersion");
            errorOffset =(int)info.GetValue("errorOffset", typeof(int));
        }

        /// <summary>
        /// Serializes an object.
        /// </summary>
        /// <param name="info">Information required to serialize the object.</param>
        /// <param name="context">The streaming contextstructure.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Keys must match those read by the serialization constructor.
            info.AddValue("ParseException_saveVersion", ExceptionVersion);
            info.AddValue("errorOffset", errorOffset);
        }
        /// <summary>
        /// string message description of exception and offset if it was passed.
        /// </summary>
        public override string Message
        {
            get
            {
                // An offset is added only when one was supplied; offset 7 gives the message
                // followed by a new line and "Error offset: 7".
                if (errorOffset >= 0)
                {
                    // Invariant culture keeps the digits the same on every locale.
                    return base.Message + "\nError offset: " + errorOffset.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    return base.Message;
                }
            }
        }
        /// <summary>
        /// Integer offset where the error occurred.
        /// </summary>
        public int ErrorOffset
        {
            get
            {
                return errorOffset;
            }
        }
    }
}
