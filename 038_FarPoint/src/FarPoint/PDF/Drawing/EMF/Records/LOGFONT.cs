/*
 * Fills the font fields from a fixed 92-byte layout starting at pos: five 32-bit integers, eight
 * single bytes, then 64 bytes of UTF-16 face name. Record.Read reaches it through IRecordField and
 * advances by the returned length.
 */
using System;
using System.ComponentModel;
using System.Text;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// The basic attributes of a logical font; the face name is 32 UTF-16 code units, cut at the
	/// first null.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public struct LOGFONT : IRecordField
	{
		public int lfHeight;
		public int lfWidth;
		public int lfEscapement;
		public int lfOrientation;
		public int lfWeight;
		public byte lfItalic;
		public byte lfUnderline;
		public byte lfStrikeOut;
		public byte lfCharSet;
		public byte lfOutPrecision;
		public byte lfClipPrecision;
		public byte lfQuality;
		public byte lfPitchAndFamily;
		public string lfFaceName;

		public int Read(byte[] buf, int pos, int len)
		{
			lfHeight = BitConverter.ToInt32(buf, pos);
			lfWidth = BitConverter.ToInt32(buf, pos + 4);
			lfEscapement = BitConverter.ToInt32(buf, pos + 8);
			lfOrientation = BitConverter.ToInt32(buf, pos + 12);
			lfWeight = BitConverter.ToInt32(buf, pos + 16);
			lfItalic = buf[pos + 20];
			lfUnderline = buf[pos + 21];
			lfStrikeOut = buf[pos + 22];
			lfCharSet = buf[pos + 23];
			lfOutPrecision = buf[pos + 24];
			lfClipPrecision = buf[pos + 25];
			lfQuality = buf[pos + 26];
			lfPitchAndFamily = buf[pos + 27];
			// The 64 bytes are 32 UTF-16 code units; the name ends at the first null, or keeps all
			// 32 units when there is none.
			string face = Encoding.Unicode.GetString(buf, pos + 28, 64);
			int end = face.IndexOf('\0');
			lfFaceName = end < 0 ? face : face.Substring(0, end);
			// 28 fixed bytes plus 64 name bytes make 92, whatever the length of the face name.
			return 92;
		}
	}
}
