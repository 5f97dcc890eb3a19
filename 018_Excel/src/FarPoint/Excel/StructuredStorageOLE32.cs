/*
 * Declares P/Invoke calls into ole32.dll that test for, open and create compound storage files,
 * passing file names as UTF-16 string pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Resources;
using System.Windows.Forms;

namespace FarPoint.Excel 
{
    /// <summary>
    /// Summary description for StructuredStorageOLE32.
    /// </summary>
    internal class StructuredStorageOLE32
	{
        #region PInvoke API's
		[DllImport("ole32.dll", CharSet=CharSet.Unicode)]
		public static extern int StgIsStorageFile(
			[In, MarshalAs(UnmanagedType.LPWStr)] string wcsName);

		/// <summary>
		/// The int result is the native HRESULT, and the opened storage comes back through the out
		/// parameter.
		/// </summary>
		[DllImport("ole32.dll", CharSet=CharSet.Unicode)]
		public static extern int StgOpenStorage(
			[MarshalAs(UnmanagedType.LPWStr)] string wcsName, 
			IntPtr stgPriority,
			int grfMode, 
			IntPtr snbExclude, 
			int reserved,
			out UCOMIStorage storage);

		[DllImport("ole32.dll", CharSet=CharSet.Unicode)]
		public static extern int StgCreateDocfile(
			[MarshalAs(UnmanagedType.LPWStr)] string wcsName,
			int grfMode, 
			int reserved,
			out UCOMIStorage storage);

		public static void ReleaseStgMedium(
			int type, 
			IntPtr stgMedium)
		{
			// Forwards only the medium pointer; the type argument is not used.
			ReleaseStgMediumNative(stgMedium);
		}

		/// <summary>
		/// EntryPoint gives the native function a different private name, so the public wrapper can
		/// keep the ole32 name.
		/// </summary>
		[DllImport("ole32.dll", EntryPoint="ReleaseStgMedium")]
		private static extern void ReleaseStgMediumNative(IntPtr stgMedium);

        #endregion
    }
}
