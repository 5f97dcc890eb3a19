/*
 * Converts a 4-byte BIFF record header, a 16-bit record type followed by a 16-bit data length, to
 * and from bytes.
 */
using System.IO;

namespace FarPoint.Excel
{
	internal class Biff
	{
		#region implement
        public BiffRec recType;
        public short  dataLen;
		public static int Length{
			get{
				return 4;
			}
		}
		public Biff()
		{
		}
		public Biff(byte[] buffer)
		{
			FromByteArray(buffer);
		}
		/// <summary>
		/// Reads only the first four bytes of the buffer.
		/// </summary>
		public void FromByteArray(byte[] buffer)
		{
			BinaryReader br = Utilities.ByteArrayToReader(buffer);			
			recType = (BiffRec) br.ReadInt16();
			dataLen = br.ReadInt16();			
			br.Close();
		}

		/// <summary>
		/// Writes little-endian into a fresh fixed-size buffer and returns its size, always 4.
		/// </summary>
		public int ToByteArray(out byte[] buffer)
		{
			int aSize = Biff.Length;
			buffer = new byte[Biff.Length];
			MemoryStream ms=new MemoryStream(buffer,0,aSize);
			BinaryWriter bww = new BinaryWriter(ms);
			bww.Write((short)recType);
			bww.Write(dataLen);			
			bww.Close();
			return aSize;
		}

		#endregion
	}
}
