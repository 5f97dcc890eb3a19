using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using FarPoint.PDF.Objects;
using FarPoint.PDF.Streams.Flate;

namespace FarPoint.PDF
{
	/// <summary>
	/// Writes a Document to a stream as a PDF file: header, numbered objects, cross-reference
	/// table and trailer.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Writer
	{
		private Document m_Document;
		private Stream m_Stream;
		private PdfSecurity m_Security;
		private bool m_Written;
		private long m_Position;
		// 文書のコレクションに含まれるオブジェクト（参照で書くもの）
		private Hashtable m_Indirect;

		public Writer(Document document, Stream stream, PdfSecurity security)
		{
			m_Document = document;
			m_Stream = stream;
			m_Security = security;
		}

		/// <summary>
		/// Writes the whole document to the stream; a second call writes nothing more.
		/// </summary>
		public void Flush()
		{
			if (m_Written)
			{
				return;
			}
			m_Written = true;

			PDFObjectCollection objs = m_Document.Objects;
			// Objects may have been removed since they were numbered, so they are numbered again
			// from 1 to keep the cross-reference table continuous.
			objs.Numbering();
			m_Indirect = new Hashtable();
			foreach (PDFObject obj in objs)
			{
				m_Indirect[obj] = obj;
			}
			// Fonts write their widths and hand their used characters to the font file and
			// ToUnicode streams here, so every object is committed before any is written.
			foreach (PDFObject obj in new ArrayList(objs))
			{
				obj.Commit();
			}

			long[] offsets = new long[objs.Count + 1];
			WriteText("%PDF-" + objs.VersionNumver.ToString("0.0", CultureInfo.InvariantCulture) + "\n");
			WriteBytes(new byte[] { (byte)'%', 0xE2, 0xE3, 0xCF, 0xD3, (byte)'\n' });

			// After Numbering the list order is the number order.
			int n = 0;
			foreach (PDFObject obj in objs)
			{
				n++;
				offsets[n] = m_Position;
				WriteText(n.ToString(CultureInfo.InvariantCulture) + " 0 obj\n");
				WriteObjectBody(obj);
				WriteText("\nendobj\n");
			}

			long xref = m_Position;
			StringBuilder sb = new StringBuilder();
			sb.Append("xref\n0 ").Append(objs.Count + 1).Append('\n');
			sb.Append("0000000000 65535 f \n");
			for (n = 1; n <= objs.Count; n++)
			{
				sb.Append(offsets[n].ToString("0000000000", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
			}
			sb.Append("trailer\n<<");
			sb.Append("/Size ").Append(objs.Count + 1);
			sb.Append(" /Root ").Append(m_Document.Root.Number).Append(" 0 R");
			sb.Append(" /Info ").Append(m_Document.Info.Number).Append(" 0 R");
			sb.Append(">>\nstartxref\n").Append(xref.ToString(CultureInfo.InvariantCulture)).Append("\n%%EOF\n");
			WriteText(sb.ToString());
			m_Stream.Flush();
		}

		/// <summary>
		/// Writes what is not yet written and closes the stream.
		/// </summary>
		public void Close()
		{
			Close(true);
		}

		/// <summary>
		/// Writes what is not yet written and closes the stream only when closeStream is true.
		/// </summary>
		public void Close(bool closeStream)
		{
			Flush();
			if (closeStream)
			{
				m_Stream.Close();
			}
		}

		private void WriteObjectBody(PDFObject obj)
		{
			if (obj is BinaryStreamObject)
			{
				// The only binary object is the palette of an indexed image, which is written as
				// the indexed color space it stands for.
				byte[] palette = (byte[])obj.Value;
				WriteText("[/Indexed /DeviceRGB " + (palette.Length / 3 - 1).ToString(CultureInfo.InvariantCulture) + " " + HexString(palette) + "]");
				return;
			}
			StreamObject so = obj as StreamObject;
			if (so == null)
			{
				WriteText(Format(obj.Value));
				return;
			}
			byte[] data = so.GetStream();
			int length = so.GetStreamLength();
			if (data == null)
			{
				data = new byte[0];
				length = 0;
			}
			if (so.FilterType == StreamObject.enum_FilterType.Flate)
			{
				data = FlateEncoder.Compress(data, length);
				length = data.Length;
				so.Dictionary["Filter"] = "/FlateDecode";
			}
			so.Dictionary["Length"] = length;
			WriteText(Format(so.Dictionary));
			WriteText("\nstream\n");
			m_Stream.Write(data, 0, length);
			m_Position += length;
			WriteText("\nendstream");
		}

		/// <summary>
		/// Formats a value the objects hold: names and prepared operands are strings written as
		/// they are, StringObject is a text string, collections are arrays.
		/// </summary>
		private string Format(object value)
		{
			if (value == null)
			{
				return "null";
			}
			if (value is string)
			{
				return (string)value;
			}
			if (value is bool)
			{
				return (bool)value ? "true" : "false";
			}
			if (value is float || value is double || value is decimal)
			{
				return FormatNumber(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
			if (value is IConvertible && !(value is char))
			{
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			if (value is byte[])
			{
				return HexString((byte[])value);
			}
			if (value is PDFObject.StringObject)
			{
				return TextString(((PDFObject.StringObject)value).Value);
			}
			if (value is PDFObject.ReferenceObject)
			{
				return ((PDFObject.ReferenceObject)value).Object.Number.ToString(CultureInfo.InvariantCulture) + " 0 R";
			}
			if (value is PDFObject.DictionaryObject)
			{
				PDFObject.DictionaryObject dic = (PDFObject.DictionaryObject)value;
				StringBuilder sb = new StringBuilder("<<");
				foreach (string key in dic.Keys)
				{
					object v = dic[key];
					if (v == null)
					{
						continue;
					}
					sb.Append('/').Append(key).Append(' ').Append(Format(v)).Append(' ');
				}
				sb.Append(">>");
				return sb.ToString();
			}
			if (value is PDFObject.ArrayObject)
			{
				return FormatArray(((PDFObject.ArrayObject)value).Values);
			}
			if (value is PDFObject)
			{
				PDFObject obj = (PDFObject)value;
				if (m_Indirect.ContainsKey(obj))
				{
					return obj.Number.ToString(CultureInfo.InvariantCulture) + " 0 R";
				}
				return Format(obj.Value);
			}
			if (value is ICollection)
			{
				return FormatArray((ICollection)value);
			}
			return value.ToString();
		}

		private string FormatArray(ICollection values)
		{
			StringBuilder sb = new StringBuilder("[");
			bool first = true;
			foreach (object v in values)
			{
				if (!first)
				{
					sb.Append(' ');
				}
				sb.Append(Format(v));
				first = false;
			}
			sb.Append(']');
			return sb.ToString();
		}

		/// <summary>
		/// Numbers are written in plain decimal form with at most four decimals, e.g. 612 or
		/// 0.3333.
		/// </summary>
		internal static string FormatNumber(double d)
		{
			if (double.IsNaN(d) || double.IsInfinity(d))
			{
				return "0";
			}
			string s = Math.Round(d, 4).ToString("0.####", CultureInfo.InvariantCulture);
			return s == "-0" ? "0" : s;
		}

		/// <summary>
		/// ASCII text is written as a literal string with \, ( and ) escaped; other text as UTF-16BE
		/// with a byte order mark, in hexadecimal.
		/// </summary>
		internal static string TextString(string s)
		{
			if (s == null)
			{
				return "()";
			}
			bool ascii = true;
			foreach (char c in s)
			{
				if (c < 32 || c > 126)
				{
					ascii = false;
					break;
				}
			}
			if (ascii)
			{
				return "(" + s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ")";
			}
			byte[] bytes = Encoding.BigEndianUnicode.GetBytes(s);
			byte[] withBom = new byte[bytes.Length + 2];
			withBom[0] = 0xFE;
			withBom[1] = 0xFF;
			Array.Copy(bytes, 0, withBom, 2, bytes.Length);
			return HexString(withBom);
		}

		private static string HexString(byte[] bytes)
		{
			StringBuilder sb = new StringBuilder(bytes.Length * 2 + 2);
			sb.Append('<');
			foreach (byte b in bytes)
			{
				sb.Append(b.ToString("X2"));
			}
			sb.Append('>');
			return sb.ToString();
		}

		private void WriteText(string s)
		{
			WriteBytes(Encoding.ASCII.GetBytes(s));
		}

		private void WriteBytes(byte[] bytes)
		{
			m_Stream.Write(bytes, 0, bytes.Length);
			m_Position += bytes.Length;
		}
	}
}
