using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace FarPoint.Excel
{
	/// <summary>
	/// Writes primitive values and records to a stream, counting the bytes it has written in
	/// totalBytesWritten.
	/// </summary>
	internal class UCOMIStreamWriter
	{
		/// <summary>
		/// delcare file stream object
		/// </summary>
		private Stream stream;
		/// <summary>
		/// var for record write length
		/// </summary>
        private int totalBytesWritten;

        /// <summary>
        /// This count holds only the bytes written through the instance methods since the last
        /// Init. The static overloads do not add to it.
        /// </summary>
        public long Length
        {
            get
            {
                return totalBytesWritten;
            }
        }

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="stream">stream will be write</param>
		/// <remarks>init stream object</remarks>
        public UCOMIStreamWriter(Stream stream)
		{
			this.stream = stream;
			this.Init();
		}

		/// <summary>
		/// initital propreties
		/// </summary>
        public void Init()
		{
			// Resets only the byte count. The stream position stays where it is.
			totalBytesWritten = 0;
		}

		#region methods
		/// <summary>
		/// write byte array
		/// </summary>
		/// <param name="value">byte value</param>
		internal void Write(byte[] value)
		{
			this.stream.Write(value, 0, value.Length);
			this.totalBytesWritten += value.Length;
		}

        internal static void Write(byte[] value, MemoryStream memStream)
        {
            // SetLength grows the stream before writing, but the write still happens at the
            // current position. If that position is not at the end, the length grows by more than
            // was written.
            memStream.SetLength(memStream.Length + value.Length);
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value);
        }

        internal static void Write(byte[] value, MemoryStream memStream, int startIndex,int byteCount)
        {
            memStream.SetLength(memStream.Length + byteCount);
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value, startIndex, byteCount);
        }

		/// <summary>
		/// write 8 bits unsigned integer
		/// </summary>
		/// <param name="value">byte value</param>
		/// <remarks>
		/// bytes array used for BinaryWriter write
		/// </remarks>
		internal void Write(byte value)
		{
			// BinaryWriter writes little-endian. The size comes from Marshal.SizeOf, so a byte
			// takes 1 byte, a short 2, an int 4 and a double 8.
			int size = System.Runtime.InteropServices.Marshal.SizeOf(value);
			byte[] bytes = new byte[size];
			MemoryStream ms = new MemoryStream(bytes);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(value);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
			bw.Close();
		}

        internal static void Write(byte value, MemoryStream memStream)
        {
            memStream.SetLength(memStream.Length + System.Runtime.InteropServices.Marshal.SizeOf(value));
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value);
        }

		/// <summary>
		/// write 16 bits integer
		/// </summary>
		/// <param name="value">short value</param>
		/// <remarks>
		/// bytes declared is for BinaryWriter write
		/// </remarks>
		internal void Write(short value)
		{
			int size = System.Runtime.InteropServices.Marshal.SizeOf(value);
			byte[] bytes = new byte[size];
			MemoryStream ms = new MemoryStream(bytes);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(value);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
			bw.Close();
		}

        internal static void Write(short value, MemoryStream memStream)
        {
            memStream.SetLength(memStream.Length + System.Runtime.InteropServices.Marshal.SizeOf(value));
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value);
        }

		/// <summary>
		/// write 16 bits unsigned integer
		/// </summary>
		/// <param name="value">ushort value</param>
		/// <remarks>
		/// bytes declared is for BinaryWriter write
		/// </remarks>
		internal void Write(ushort value)
		{
			int size = System.Runtime.InteropServices.Marshal.SizeOf(value);
			byte[] bytes = new byte[size];
			MemoryStream ms = new MemoryStream(bytes);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(value);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
			bw.Close();
		}

        internal static void Write(ushort value, MemoryStream memStream)
        {
            memStream.SetLength(memStream.Length + System.Runtime.InteropServices.Marshal.SizeOf(value));
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value);
        }

		/// <summary>
		/// write integer
		/// </summary>
		/// <param name="value">int value</param>
		/// <remarks>
		/// bytes declared is for BinaryWriter write
		/// </remarks>
		internal void Write(int value)
		{
			int size = System.Runtime.InteropServices.Marshal.SizeOf(value);
			byte[] bytes = new byte[size];
			MemoryStream ms = new MemoryStream(bytes);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(value);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
			bw.Close();
		}

        internal static void Write(int value, MemoryStream memStream)
        {
            memStream.SetLength(memStream.Length + System.Runtime.InteropServices.Marshal.SizeOf(value));
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value);
        }

		/// <summary>
		/// write unsigned integer
		/// </summary>
		/// <param name="value">uint value</param>
		/// <remarks>
		/// bytes declared is for BinaryWriter write
		/// </remarks>
		internal void Write(uint value)
		{
			int size = System.Runtime.InteropServices.Marshal.SizeOf(value);
			byte[] bytes = new byte[size];
			MemoryStream ms = new MemoryStream(bytes);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(value);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
			bw.Close();
		}

        internal static void Write(uint value, MemoryStream memStream)
        {
            memStream.SetLength(memStream.Length + System.Runtime.InteropServices.Marshal.SizeOf(value));
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value);
        }

		/// <summary>
		/// write double
		/// </summary>
		/// <param name="value">double value</param>
		/// <remarks>
		/// bytes declared is for BinaryWriter write
		/// double is an IEEE floating-point number
		/// </remarks>
		internal void Write(double value)
		{
			int size = System.Runtime.InteropServices.Marshal.SizeOf(value);
			byte[] bytes = new byte[size];
			MemoryStream ms = new MemoryStream(bytes);
			BinaryWriter bw = new BinaryWriter(ms);
			bw.Write(value);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
			bw.Close();
		}

        internal static void Write(double value, MemoryStream memStream)
        {
            memStream.SetLength(memStream.Length + System.Runtime.InteropServices.Marshal.SizeOf(value));
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(value);
        }

		/// <summary>
		/// write string
		/// </summary>
		/// <param name="value">string value</param>
		/// <remarks>
		/// bytes declared is for BinaryWriter write
		/// </remarks>
		internal void Write(string value)
		{
			// Two bytes are counted per character, or the UTF-8 size when that is larger. BinaryWriter
			// encodes chars as UTF-8 by default, so the buffer may hold trailing zeros.
			int size = Math.Max(value.Length * System.Runtime.InteropServices.Marshal.SizeOf(typeof(char)), System.Text.Encoding.UTF8.GetByteCount(value));
			char[] chars = new char[value.Length];
			byte[] bytes = new byte[size];
			MemoryStream ms = new MemoryStream(bytes);
			BinaryWriter bw = new BinaryWriter(ms);
			chars = value.ToCharArray();
			bw.Write(chars);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
			bw.Close();
		}

        internal static void Write(string value, MemoryStream memStream)
        {
            char[] chars = new char[value.Length];
            chars = value.ToCharArray();
            memStream.SetLength(memStream.Length + value.Length * System.Runtime.InteropServices.Marshal.SizeOf(typeof(char)));
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(chars);
        }

		/// <summary>
		/// write record
		/// </summary>
		/// <param name="value">Biff record</param>
		/// <remarks>
		/// call ToByteArray to get the bytes and their length, then write the bytes.
		/// </remarks>
		internal void Write(Biff value)
		{
			byte[] bytes = null;
			// ToByteArray returns the count of valid bytes, and only that many bytes of the array
			// are written.
			int size = value.ToByteArray(out bytes);
			this.stream.Write(bytes, 0, size);
			this.totalBytesWritten += size;
		}

        internal static void Write(Biff value, MemoryStream memStream)
        {
            byte[] bytes = null;
            int size = value.ToByteArray(out bytes);
            memStream.SetLength(memStream.Length + size);
            BinaryWriter bw = new BinaryWriter(memStream);
            bw.Write(bytes, 0, size);
        }

		/// <summary>
		/// write stream
		/// </summary>
		/// <param name="memStream">MemoryStream instance</param>
        internal void Write(MemoryStream memStream)
        {
            // GetBuffer can be longer than Length, so only the first Length bytes are written. The
            // source position is ignored.
            this.stream.Write(memStream.GetBuffer(), 0, (int)memStream.Length);
            this.totalBytesWritten += (int)memStream.Length;
        }

        internal static void Write(MemoryStream memStreamFrom, MemoryStream memStreamTo)
        {
            memStreamTo.Write(memStreamFrom.GetBuffer(), 0, (int)memStreamFrom.Length);
        }
		#endregion methods
	}

    #region IStorage Impl
    /// <summary>
    /// A UCOM IStorage implements storage to support an OLE structured file
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown), GuidAttribute("0000000B-0000-0000-C000-000000000046")]
    internal interface UCOMIStorage
    {
        int CreateStream([MarshalAs(UnmanagedType.LPWStr)]string wcsName, int grfMode, int reserved1, int reserved2, out System.Runtime.InteropServices.ComTypes.IStream stream);
        int OpenStream([MarshalAs(UnmanagedType.LPWStr)]string wcsName, IntPtr reserved1, int grfMode, int reserved2, out System.Runtime.InteropServices.ComTypes.IStream stream);
        int CreateStorage([MarshalAs(UnmanagedType.LPWStr)]string wcsName, int grfMode, int reserved1, int reserved2, out UCOMIStorage storage);
        int CopyTo(int ciidExclude, Guid[] rgiidExclude, IntPtr[] snbExclude, ref UCOMIStorage stgDest);
        int MoveElementTo([MarshalAs(UnmanagedType.LPWStr)]string wcsName, UCOMIStorage stgDest, [MarshalAs(UnmanagedType.LPWStr)]string wcsNewName, int grfFlags);
        int Commit(int grfCommitFlags);
        int Revert();
        int EnumElements(int reserved1, IntPtr reserved2, int reserved3, out UCOMIStorage Enum);
        int DestroyElement([MarshalAs(UnmanagedType.LPWStr)]string wcsName);
        int RenameElement([MarshalAs(UnmanagedType.LPWStr)]string wcsName, [MarshalAs(UnmanagedType.LPWStr)]string wcsNewName);
        int SetElementTimes([MarshalAs(UnmanagedType.LPWStr)]string wcsName, System.Runtime.InteropServices.ComTypes.FILETIME ctime, System.Runtime.InteropServices.ComTypes.FILETIME atime, System.Runtime.InteropServices.ComTypes.FILETIME mtime);
        int SetClass(Guid clsid);
        int SetStateBits(int grfStateBits, int grfMask);
        int Stat(System.Runtime.InteropServices.ComTypes.STATSTG statstg, int grfStatFlag);
    }
    #endregion IStorage Impl
}
