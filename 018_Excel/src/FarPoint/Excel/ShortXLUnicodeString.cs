using System;
using System.IO;
using System.Text;

namespace FarPoint.Excel
{
	/// <summary>
	/// 2.5.307 ShortXLUnicodeString
	/// A 1-byte unsigned integer that specifies the number of characters in the string,
	/// followed by the string.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(
		 System.ComponentModel.EditorBrowsableState.Never)]
	public class ShortXLUnicodeString : IBiff8Structure, ICloneable
	{
		public Byte cch { get; set; }
		public Boolean fHighByte { get; set; }
		public Byte[] rgb { get; set; }
		/// <summary>
		/// Returns the text
		/// </summary>
		public String Text
		{
			get
			{
				// A null buffer yields null text rather than an empty string.
				if (rgb == null)
					return null;
				Boolean isUnicode = false;
				Char[] arrChars = null;
				if (fHighByte)
					isUnicode = true;
				else if (rgb.Length >= cch * 2)
				{
					// Even with fHighByte clear, any byte above 127 switches decoding to two bytes
					// per character when rgb holds at least cch*2 bytes.
					for (Int32 i = 0; i < rgb.Length; i++)
					{
						if (rgb[i] > 0b_1111_111)
						{
							isUnicode = true;
							break;
						}
					}
				}
				// Decoding takes cch characters, so rgb must hold at least cch*2 bytes on the
				// Unicode path; for cch 5 that is 10 bytes.
				if (isUnicode)
					arrChars = Encoding.Unicode.GetChars(rgb, 0, cch*2);
				else
					arrChars = Encoding.GetEncoding("iso-8859-1").GetChars(rgb, 0, cch);
				return new String(arrChars);
			}
			// Set fHighByte before assigning text, since it decides the encoding. cch is a byte,
			// so text longer than 255 characters wraps the count while rgb keeps every byte.
			set
			{
				if (fHighByte)
				{
					rgb = Encoding.Unicode.GetBytes(value);
					cch = (Byte)(rgb.Length / 2);
				}
				else
				{
					rgb = Encoding.GetEncoding("iso-8859-1").GetBytes(value);
					cch = (Byte)(rgb.Length);
				}
			}
		}
		#region IBiff8Structure Members

		/// <summary>
		/// Reads ShortXLUnicodeString
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			cch = reader.ReadByte();
			// Only bit 0 of the flag byte is kept; the remaining bits are dropped on read and
			// written back as zero.
			fHighByte = ((reader.ReadByte() & 0b_00000001) == 0b_00000001);
			if (fHighByte)
				rgb = reader.ReadBytes(cch * 2);
			else
				rgb = reader.ReadBytes(cch);
		}

		/// <summary>
		/// Writes ShortXLUnicodeString
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			writer.Write(cch);
			if (fHighByte)
				writer.Write((Byte)0b_00000001);
			else
				writer.Write((Byte)0);
			writer.Write(rgb);
		}

		/// <summary>
		/// Always returns NOTAVAILABLE
		/// </summary>
		public BiffRec Type 
		{ 
			get { return BiffRec.NOTAVAILABLE; } 
		}

		public Int32 Size
		{
			// Two header bytes (cch and flag) plus the stored bytes; rgb must be set before this
			// is read.
			get { return 2 + rgb.Length; }
		}

		#endregion

		#region ICloneable Members

		public object Clone()
		{
			// Shallow copy: the clone shares the same rgb array.
			return MemberwiseClone();
		}

		#endregion
	}
}
