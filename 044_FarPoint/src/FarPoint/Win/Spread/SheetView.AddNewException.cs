using System;
using System.Runtime.Serialization;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// DataAddNewException Class.
	/// </summary>
	[Serializable]
	public class DataAddNewException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the DataAddNewException class.
		/// </summary>
		public DataAddNewException() : base() {}

		/// <summary>
		/// Initializes a new instance of the DataAddNewException class.
		/// </summary>
		/// <param name="message"></param>
		public DataAddNewException(string message) : base(message) {}

		/// <summary>
		/// Initializes a new instance of the DataAddNewException class.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="inner"></param>
		public DataAddNewException(string message, Exception inner) : base(message, inner) {}

		/// <summary>
		/// Initializes a new instance of the DataAddNewException class.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		public DataAddNewException(SerializationInfo info, StreamingContext context) : base(info, context) {}
	}
}
