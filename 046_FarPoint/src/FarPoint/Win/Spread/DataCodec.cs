using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The coding of the strings exchanged with the licensing tools through PassString/PassStringBytes.
	/// The coding is not part of this program: nothing is decoded or encoded, both directions refuse.
	/// </summary>
	internal static class DataCodec
	{
		public static object Decode(object data)
		{
			throw new NotSupportedException("The licence exchange coding is not available.");
		}

		public static object Encode(object data)
		{
			throw new NotSupportedException("The licence exchange coding is not available.");
		}
	}
}
