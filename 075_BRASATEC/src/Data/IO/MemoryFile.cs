/*
 * Accumulates bytes in memory, appending each write at the current position and growing the
 * backing array as needed; BufferContents then returns a copy trimmed to the bytes written. The
 * typed Write overloads all pass through Write(byte[]) using BitConverter's machine byte order,
 * and strings are stored as an int byte count followed by their UTF-8 bytes.
 */
using System;

namespace BRASATEC.Data.IO
{
	public class MemoryFile
	{
		private byte[] abytBuffer;
		private uint uiGrowBy = 1024;
		private uint uiPosition = 0;
		private uint uiSize = 0;		


		public byte[] BufferContents
		{
			get
			{
				byte[] abytBuf = new byte[uiSize];			
				Array.Copy(abytBuffer,0,abytBuf,0,uiSize);
			
				return abytBuf; 			
			}
		}

		public uint Length
		{
			get
			{
				return uiSize;
			}
		}
		public MemoryFile()
		{
			abytBuffer = new byte[uiGrowBy];
			if ( abytBuffer == null )
				throw new OutOfMemoryException();
		}

		public MemoryFile(uint uiGrowBy)
		{
			this.uiGrowBy = uiGrowBy;
			abytBuffer = new byte[this.uiGrowBy];
			if ( abytBuffer == null )
				throw new OutOfMemoryException();
		}


		public uint Write(byte[] abytBuf)
		{
			if (abytBuf == null)
			{				
				throw new ArgumentNullException();
			}
		
			uint uiNumBytesWritten = Convert.ToUInt32 (abytBuf.Length);
	
			if ( uiPosition + uiNumBytesWritten > abytBuffer.Length)
			{				
				// Growth example: with a 1024-byte array and uiGrowBy 1024, position 1000 plus 100
				// new bytes needs 1100, so the new size becomes 2048; the loop adds further steps
				// only while one step is not enough.
				uint uiNewSize = Convert.ToUInt32( abytBuffer.Length) + this.uiGrowBy;
				while ( uiPosition + uiNumBytesWritten > uiNewSize )
					uiNewSize += uiGrowBy;
				byte[] abytNew = new byte[uiNewSize ];
				
				abytBuffer.CopyTo(abytNew,0);
				abytBuffer = abytNew;
				GC.Collect();

			}
			abytBuf.CopyTo(abytBuffer,uiPosition);
			uiPosition += uiNumBytesWritten;

			// uiSize keeps the highest position reached, which is what Length and BufferContents
			// report.
			if ( uiPosition > uiSize )
				uiSize = uiPosition;
			return uiNumBytesWritten;
		}

		public uint Write(uint uiValue)
		{
			return Write(BitConverter.GetBytes(uiValue));
		}

		public uint Write(int iValue)
		{
			return Write(BitConverter.GetBytes(iValue));
		}

		public uint Write(ushort uiValue)
		{
			return Write(BitConverter.GetBytes(uiValue));
		}

		public uint Write(short iValue)
		{
			return Write(BitConverter.GetBytes(iValue));
		}

		public uint Write(bool b)
		{
			return Write(BitConverter.GetBytes(b));
		}

		public uint Write(double dValue)
		{
			return Write(BitConverter.GetBytes(dValue));
		}

		public uint Write(string str)
		{
			byte[] abyt = System.Text.Encoding.UTF8.GetBytes(str);
			uint uiNumBytesWritten = Write(abyt.Length);
			uiNumBytesWritten += Write(abyt);
			return uiNumBytesWritten;

		}

	}
}
