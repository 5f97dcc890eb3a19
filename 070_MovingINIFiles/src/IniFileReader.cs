using System;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace MovingINIFiles
{
	/// <summary>
	/// Thin wrapper over the Win32 private-profile API; every call reads or writes the file named
	/// by INIPath, so set INIPath before any read or write.
	/// </summary>
	public class IniFileReader
	{
		[DllImport("kernel32", EntryPoint = "WritePrivateProfileStringW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int WritePrivateProfileString(
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpApplicationName,
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpKeyName,
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpString,
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpFileName);

		public string INIPath;
		[DllImport("kernel32", EntryPoint = "GetPrivateProfileStringW", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern int GetPrivateProfileString(
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpApplicationName,
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpKeyName,
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpDefault,
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpReturnedString,
		int nSize,
		[MarshalAs(UnmanagedType.VBByRefStr)]
		ref string lpFileName);

		public IniFileReader()
		{
			// An empty path would point the API at no real file, so callers must assign INIPath
			// before use.
			INIPath = "";
		}

		public string INIRead(string SectionName, string KeyName, string DefaultValue)
		{
			// Returns a String from your INI file
			int CharCount;

			// Let's make a string object that can hold 1024
			// characters, but don't tell anyone
			// so we'll call it 'Buffer'
			string Buffer = Strings.Space(1024);

			// Now it's time to call that API function
			CharCount = GetPrivateProfileString(ref SectionName, ref KeyName, ref DefaultValue, ref Buffer, Buffer.Length, ref INIPath);

			// A zero count covers both a missing key with an empty default and an empty value, so
			// the two cannot be told apart.
			if (CharCount > 0)
				// trim off any extranious spaces and return to the user
				return Strings.Left(Buffer, CharCount);
			else
				return "";
		}

		public string INIRead(string SectionName, string KeyName)
		{
			// Returns a String from an INI file
			// (this function assumes a null default value)
			return INIRead(SectionName, KeyName, "");
		}

		/// <summary>
		/// A null key makes the API list key names rather than return a single value.
		/// </summary>
		public string INIRead(string SectionName)
		{
			// Returns a String from an INI file
			// (this function assumes a null default
			// value and null Keyname)
			return INIRead(SectionName, null, "");
		}

		public void INIWrite(string SectionName, string KeyName, string TheValue)
		{
			WritePrivateProfileString(ref SectionName, ref KeyName, ref TheValue, ref INIPath);
		}

		public void INIDelete(string SectionName, string KeyName)
		{
			// Delete the KeyName$ from the Section$
			// to which it belongs
			string NULLVALUE = null;
			// Writing a null value removes the key from its section.
			WritePrivateProfileString(ref SectionName, ref KeyName, ref NULLVALUE, ref INIPath);
		}

		public void INIDelete(string SectionName)
		{
			// A null key removes the whole section with every key in it.
			string NULLKEY = null;
			string NULLVALUE = null;
			WritePrivateProfileString(ref SectionName, ref NULLKEY, ref NULLVALUE, ref INIPath);
		}
	}
}
