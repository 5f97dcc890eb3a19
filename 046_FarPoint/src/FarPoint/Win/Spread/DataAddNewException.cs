/*
 * Exception type whose four constructors pass their arguments straight to Exception and add no
 * state of their own.
 */
using System;

namespace FarPoint.Win.Spread
{
    [Serializable]
    public class DataAddNewException : Exception
    {
        public DataAddNewException()
		{
		}

		public DataAddNewException(string message) : base(message)
		{
		}

		public DataAddNewException(string message, Exception inner) : base(message, inner)
		{
		}

		/// <summary>
		/// Deserialization constructor: the base class restores the message and inner exception
		/// from the serialized data.
		/// </summary>
		public DataAddNewException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
