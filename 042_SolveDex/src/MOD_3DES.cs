/*
 * Encrypts and decrypts strings by passing them to EncryptData or DecryptData on a Class_3DES
 * built from the Pass3DES constant, so both directions share one key string.
 */
namespace SolveDex
{
	using System;
	using Microsoft.VisualBasic;
	using Microsoft.VisualBasic.CompilerServices;
	
	[StandardModule()]
	internal sealed class MOD_3DES
	{
		public const string Pass3DES = "PLACEHOLDER_3DES_PASSPHRASE";
		
		public static string MakeENC(string tTEXT)
		{
			ProjectData.ClearProjectError();
			string T_RETURN = default(string);
			string tText = default(string), tKey = default(string);
			Class_3DES oClass;
			// Any exception, including one from the constructor, is swallowed; T_RETURN is set to
			// empty first, so failure returns an empty string.
			try
			{
				T_RETURN = "";
				tText = tTEXT;
				tKey = Pass3DES;
				oClass = new Class_3DES(tKey);
				T_RETURN = oClass.EncryptData(tTEXT);
			}
			catch (Exception exc)
			{
				ProjectData.SetProjectError(exc);
				ProjectData.ClearProjectError();
			}
			return T_RETURN;
		}
		
		public static string MakeDEC(string tTEXT)
		{
			string oText;
			string T_RETURN = "";
			oText = tTEXT;
			string Pass3DES_InnerHelper = Pass3DES;
			Class_3DES oClass = new Class_3DES(Pass3DES_InnerHelper);
			// The constructor runs outside the try, so its errors reach the caller; only a
			// CryptographicException from DecryptData turns into an empty result.
			try
			{
				string oText2 = oClass.DecryptData(oText);
				T_RETURN = oText2;
			}
			catch (System.Security.Cryptography.CryptographicException exc)
			{
				ProjectData.SetProjectError(exc);
				System.Security.Cryptography.CryptographicException exc2 = exc;
				T_RETURN = "";
				ProjectData.ClearProjectError();
			}
			return T_RETURN;
		}
	}
}
