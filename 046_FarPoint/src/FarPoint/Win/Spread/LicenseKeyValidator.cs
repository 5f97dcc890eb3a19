using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Checks licence keys handed to the control through PassString/PassStringBytes ("r1" asks for the
	/// request code, "r2" checks a key, "r3" checks a key with its check part). No licence key store is
	/// part of this program: no request code can be made and every key is refused (0).
	/// </summary>
	internal sealed class LicenseKeyValidator
	{
		/// <summary>
		/// The request code of this machine; empty, since there is no key store to make it from.
		/// </summary>
		public string RequestCode
		{
			get { return string.Empty; }
		}

		/// <summary>
		/// Checks a licence key; returns 1 when valid, 0 when refused. No key is valid here.
		/// </summary>
		public int ValidateKey(string key, bool register)
		{
			return 0;
		}

		/// <summary>
		/// Checks a licence key with its check part; returns 1 when valid, 0 when refused. No key is valid here.
		/// </summary>
		public int ValidateKeyPair(string keyPart, string checkPart, bool register)
		{
			return 0;
		}
	}
}
