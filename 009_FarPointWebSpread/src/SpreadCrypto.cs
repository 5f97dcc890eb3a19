namespace FarPoint.Web.Spread
{
	/// <summary>
	/// The cipher of the PassStringBytes licence channel. It is not available here: nothing is
	/// decrypted or encrypted, and both directions give no bytes.
	/// </summary>
	internal static class SpreadCrypto
	{
		public static byte[] Decrypt(byte[] data)
		{
			return new byte[0];
		}

		public static byte[] Encrypt(byte[] data)
		{
			return new byte[0];
		}
	}
}
