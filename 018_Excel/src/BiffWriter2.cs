/*
 * Serializes values, strings, record headers and whole records into the little-endian byte layout
 * of BIFF records. Instance methods write to the wrapped stream and add each write's size to a
 * running count, while the static *To twins write the same bytes to a given MemoryStream and count
 * nothing. String output runs through EncodeString, which picks one-byte ASCII or two-byte UTF-16
 * and strips carriage returns, then through WriteStringField, which lays out an optional length,
 * an options byte and the text bytes. The WriteStringTo* wrappers all route into WriteStringField
 * with detection on and no extra flags.
 */
using System;
using System.IO;
using System.Text;
using FarPoint.Excel;

internal class BiffWriter2
{
	/// <summary>
	/// No byte-order mark is emitted, and invalid surrogates throw rather than being replaced.
	/// </summary>
	private static readonly Encoding utf8Encoding = new UTF8Encoding(false, true);

	/// <summary>
	/// Destination of every instance write; the class never closes or disposes it.
	/// </summary>
	private Stream stream;

	/// <summary>
	/// Counts bytes written by instance methods since construction or the last ResetBytesWritten;
	/// static methods and TryMerge leave it unchanged.
	/// </summary>
	private int bytesWritten;

	public long BytesWritten => bytesWritten;

	public BiffWriter2(Stream output)
	{
		stream = output;
		ResetBytesWritten();
	}

	/// <summary>
	/// Resetting before a section and reading BytesWritten after it gives that section's size.
	/// </summary>
	public void ResetBytesWritten()
	{
		bytesWritten = 0;
	}

	internal void WriteBytes(byte[] data)
	{
		int count = data.Length;
		stream.Write(data, 0, count);
		bytesWritten += count;
	}

	internal static void WriteBytesTo(byte[] data, MemoryStream target)
	{
		target.Write(data, 0, data.Length);
	}

	internal static void WriteBytesRangeTo(byte[] data, MemoryStream target, int offset, int count)
	{
		target.Write(data, offset, count);
	}

	internal void WriteByte2(byte value)
	{
		stream.WriteByte(value);
		bytesWritten++;
	}

	internal static void WriteByteTo(byte value, MemoryStream target)
	{
		target.WriteByte(value);
	}

	/// <summary>
	/// Reuses the unsigned path; the cast keeps the bit pattern, so -1 is written as FF FF.
	/// </summary>
	internal void WriteInt16(short value)
	{
		this.WriteUInt16((ushort)value);
	}

	internal static void WriteInt16To(short value, MemoryStream target)
	{
		BiffWriter2.WriteUInt16To((ushort)value, target);
	}

	/// <summary>
	/// Low byte first: 0x1234 is written as 34 12.
	/// </summary>
	internal void WriteUInt16(ushort value)
	{
		byte[] array = new byte[2];
		array[0] = (byte)value;
		array[1] = (byte)(value >> 8);
		stream.Write(array, 0, 2);
		bytesWritten += 2;
	}

	internal static void WriteUInt16To(ushort value, MemoryStream target)
	{
		byte[] array = new byte[2];
		array[0] = (byte)value;
		array[1] = (byte)(value >> 8);
		target.Write(array, 0, 2);
	}

	/// <summary>
	/// Four bytes, least significant first: 0x01020304 becomes 04 03 02 01.
	/// </summary>
	internal void WriteInt32(int value)
	{
		byte[] array = new byte[4];
		array[0] = (byte)value;
		array[1] = (byte)(value >> 8);
		array[2] = (byte)(value >> 16);
		array[3] = (byte)(value >> 24);
		stream.Write(array, 0, 4);
		bytesWritten += 4;
	}

	internal static void WriteInt32To(int value, MemoryStream target)
	{
		byte[] array = new byte[4];
		array[0] = (byte)value;
		array[1] = (byte)(value >> 8);
		array[2] = (byte)(value >> 16);
		array[3] = (byte)(value >> 24);
		target.Write(array, 0, 4);
	}

	internal void WriteUInt32(uint value)
	{
		byte[] array = new byte[4];
		array[0] = (byte)value;
		array[1] = (byte)(value >> 8);
		array[2] = (byte)(value >> 16);
		array[3] = (byte)(value >> 24);
		stream.Write(array, 0, 4);
		bytesWritten += 4;
	}

	internal static void WriteUInt32To(uint value, MemoryStream target)
	{
		byte[] array = new byte[4];
		array[0] = (byte)value;
		array[1] = (byte)(value >> 8);
		array[2] = (byte)(value >> 16);
		array[3] = (byte)(value >> 24);
		target.Write(array, 0, 4);
	}

	/// <summary>
	/// BitConverter uses the machine's byte order, so this matches the shifted integer writers only
	/// on little-endian hardware.
	/// </summary>
	internal void WriteDouble(double value)
	{
		stream.Write(BitConverter.GetBytes(value), 0, 8);
		bytesWritten += 8;
	}

	internal static void WriteDoubleTo(double value, MemoryStream target)
	{
		target.Write(BitConverter.GetBytes(value), 0, 8);
	}

	/// <summary>
	/// Writes bare UTF-8 bytes with no length prefix or options byte, unlike WriteStringField.
	/// </summary>
	internal void WriteString(string text)
	{
		char[] chars = text.ToCharArray();
		byte[] bytes = BiffWriter2.utf8Encoding.GetBytes(chars, 0, chars.Length);
		int count = bytes.Length;
		stream.Write(bytes, 0, count);
		bytesWritten += count;
	}

	/// <summary>
	/// Returns true at the first character above 127; null or empty text returns false. For
	/// example, "café" returns true because é is 233.
	/// </summary>
	internal static bool NeedsUnicode(string text)
	{
		if (text == null)
		{
			return false;
		}
		int length = text.Length;
		for (int i = 0; i < length; i++)
		{
			ushort num = text[i];
			if (num < 0 || num > 127)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sets options to 1 for UTF-16 or 0 for ASCII, fills data with the encoded bytes and sets
	/// length to the character count after carriage returns are removed; always returns true.
	/// </summary>
	internal static bool EncodeString(string text, StringEncoding encoding, ref short length, ref byte options, ref byte[] data)
	{
		if (text != null)
		{
			length = (short)text.Length;
		}
		else
		{
			length = 0;
		}
		bool flag;
		if (encoding == StringEncoding.Unicode2)
		{
			flag = true;
		}
		else
		{
			// Ascii forces one-byte output even for non-ASCII text, which the ASCII encoding turns
			// into '?'; Detect checks the text first.
			flag = ((encoding != StringEncoding.Ascii) && BiffWriter2.NeedsUnicode(text));
		}
		options = (flag ? ((byte)1) : ((byte)0));
		// For null or empty text, data is left as the caller passed it and length ends at 0.
		if (text != null && length > 0)
		{
			// Removal happens before counting, so "a\r\nb" yields the 3 bytes of "a\nb" and a
			// length of 3.
			text = text.Replace("\r", string.Empty);
			if (flag)
			{
				data = System.Text.Encoding.Unicode.GetBytes(text);
			}
			else
			{
				data = System.Text.Encoding.ASCII.GetBytes(text);
			}
			length = (short)data.Length;
			// UTF-16 takes two bytes per char, so 6 bytes give a length of 3.
			if (flag)
			{
				length = (short)(length / 2);
			}
		}
		else
		{
			length = 0;
		}
		return true;
	}

	/// <summary>
	/// Writes an optional length, an options byte and the encoded text, to target if given,
	/// otherwise to writer; returns false only when both are null.
	/// </summary>
	internal static bool WriteStringField(string text, bool forceEncoding, ref bool isUnicode, bool hasExtString, bool hasRichText, MemoryStream target, short lengthSize, BiffWriter2 writer, bool writeLength)
	{
		short num = 0;
		byte options = 0;
		byte[] data = null;
		// With forceEncoding, isUnicode chooses the encoding; without it, the text itself is
		// checked.
		StringEncoding encoding = forceEncoding ? (isUnicode ? StringEncoding.Unicode2 : StringEncoding.Ascii) : StringEncoding.Detect;
		BiffWriter2.EncodeString(text, encoding, ref num, ref options, ref data);
		// isUnicode is only raised here, never cleared, so across calls it tells the caller
		// whether any string needed Unicode.
		if (options == 1)
		{
			isUnicode = true;
		}
		// Value 1 marks UTF-16, and 4 and 8 come from hasExtString and hasRichText; Unicode text
		// with rich text gives 9. Only the flags are written, not any extra data.
		options = (byte)(options | (byte)((hasExtString ? 4 : 0) | (hasRichText ? 8 : 0)));
		if (target == null)
		{
			if (writer == null)
			{
				return false;
			}
			if (writeLength)
			{
				// Any lengthSize other than 1 writes a two-byte length.
				if (lengthSize == 1)
				{
					writer.WriteByte2((byte)num);
				}
				else
				{
					writer.WriteUInt16((ushort)num);
				}
			}
			writer.WriteByte2(options);
			// data is null for empty text, so then only the options byte is written.
			if (data != null && data.Length != 0)
			{
				writer.WriteBytes(data);
			}
		}
		else
		{
			if (writeLength)
			{
				// The length field takes one byte when lengthSize is 1, including for an empty string.
				if (lengthSize == 1)
				{
					BiffWriter2.WriteByteTo((byte)num, target);
				}
				else
				{
					BiffWriter2.WriteUInt16To((ushort)num, target);
				}
			}
			BiffWriter2.WriteByteTo(options, target);
			if (data != null && data.Length != 0)
			{
				BiffWriter2.WriteBytesTo(data, target);
			}
		}
		return true;
	}

	internal static bool WriteStringToStream(string text, MemoryStream target, short lengthSize)
	{
		return BiffWriter2.WriteStringToStreamWithLength(text, target, lengthSize, true);
	}

	internal static bool WriteStringToStreamWithLength(string text, MemoryStream target, short lengthSize, bool writeLength)
	{
		bool flag = false;
		return BiffWriter2.WriteStringToStreamFull(text, target, lengthSize, ref flag, writeLength);
	}

	internal static bool WriteStringToStreamRef(string text, MemoryStream target, short lengthSize, ref bool isUnicode)
	{
		return BiffWriter2.WriteStringToStreamFull(text, target, lengthSize, ref isUnicode, true);
	}

	/// <summary>
	/// Always detects the encoding and sets no extended or rich-text flags; the incoming isUnicode
	/// is ignored and only read back.
	/// </summary>
	internal static bool WriteStringToStreamFull(string text, MemoryStream target, short lengthSize, ref bool isUnicode, bool writeLength)
	{
		if (target == null)
		{
			return false;
		}
		return BiffWriter2.WriteStringField(text, false, ref isUnicode, false, false, target, lengthSize, null, writeLength);
	}

	internal static bool WriteStringToWriter(string text, BinaryWriter writer, short lengthSize)
	{
		return BiffWriter2.WriteStringToWriterWithLength(text, writer, lengthSize, true);
	}

	internal static bool WriteStringToWriterWithLength(string text, BinaryWriter writer, short lengthSize, bool writeLength)
	{
		bool flag = false;
		return BiffWriter2.WriteStringToWriterFull(text, writer, lengthSize, ref flag, writeLength);
	}

	internal static bool WriteStringToWriterRef(string text, BinaryWriter writer, short lengthSize, ref bool isUnicode)
	{
		return BiffWriter2.WriteStringToWriterFull(text, writer, lengthSize, ref isUnicode, true);
	}

	/// <summary>
	/// Wraps the writer's underlying stream in a temporary BiffWriter2, so bytes go straight to
	/// that stream and the temporary count is discarded.
	/// </summary>
	internal static bool WriteStringToWriterFull(string text, BinaryWriter writer, short lengthSize, ref bool isUnicode, bool writeLength)
	{
		if (writer == null)
		{
			return false;
		}
		Stream baseStream = writer.BaseStream;
		if (baseStream == null)
		{
			return false;
		}
		BiffWriter2 biffWriter = new BiffWriter2(baseStream);
		return BiffWriter2.WriteStringField(text, false, ref isUnicode, false, false, null, lengthSize, biffWriter, writeLength);
	}

	/// <summary>
	/// Grows target by one byte per char, then writes the chars at the current position with
	/// BinaryWriter's default UTF-8 encoding, in which only characters up to 127 take one byte
	/// each.
	/// </summary>
	internal static void AppendChars(string text, MemoryStream target)
	{
		char[] array = new char[text.Length];
		array = text.ToCharArray();
		target.SetLength(target.Length + text.Length);
		new BinaryWriter(target).Write(array);
	}

	/// <summary>
	/// Writes and counts only the first count bytes that the header reports.
	/// </summary>
	internal void WriteRecord(BiffRecordHeader header)
	{
		byte[] array = null;
		// ToBytes fills the buffer and returns how many of its bytes are valid.
		int num = header.ToBytes(out array);
		stream.Write(array, 0, num);
		bytesWritten += num;
	}

	internal static void WriteRecordTo(BiffRecordHeader header, MemoryStream target)
	{
		byte[] array = null;
		int length = header.ToBytes(out array);
		// Grows target by the reported length, then writes the returned buffer at the current
		// position.
		target.SetLength(target.Length + length);
		new BinaryWriter(target).Write(array);
	}

	/// <summary>
	/// Appends other to the wrapped stream only when both are OptimizedMemoryStream; otherwise
	/// returns false and writes nothing. BytesWritten is not updated either way.
	/// </summary>
	public bool TryMerge(MemoryStream other)
	{
		if (stream is OptimizedMemoryStream && other is OptimizedMemoryStream)
		{
			((OptimizedMemoryStream)stream).AppendStream((OptimizedMemoryStream)other);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Copies the used part of source: BiffMemoryStream uses its own WriteTo, and other streams go
	/// through GetBuffer, which needs a stream whose buffer is exposed. Either way, the count grows
	/// by source.Length.
	/// </summary>
	internal void AppendStream(MemoryStream source)
	{
		if (!(source is BiffMemoryStream))
		{
			stream.Write(source.GetBuffer(), 0, (int)source.Length);
		}
		else
		{
			((BiffMemoryStream)source).WriteTo(stream);
		}
		bytesWritten += (int)source.Length;
	}

	internal static void AppendStreamTo(MemoryStream source, MemoryStream target)
	{
		target.Write(source.GetBuffer(), 0, (int)source.Length);
	}

	/// <summary>
	/// Writes a record header with the structure's type and size, then its body; a type of 0 throws
	/// ArgumentException before anything is written.
	/// </summary>
	internal void WriteStructure(IBiff8Structure structure)
	{
		if (structure.Type == 0)
		{
			throw new ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.InvalidBiff8Structure"));
		}
		BiffRecordHeader header = new BiffRecordHeader
		{
			RecordType = structure.Type,
			Length = (ushort)structure.Size
		};
		WriteRecord(header);
		// The body is serialized into a fixed array of exactly Size bytes. A MemoryStream over an
		// array cannot grow, so writing more throws, and writing fewer leaves trailing zeros.
		int size = structure.Size;
		byte[] array = new byte[size];
		MemoryStream memoryStream = new MemoryStream(array);
		BinaryWriter binaryWriter = new BinaryWriter(memoryStream);
		structure.Write(binaryWriter);
		stream.Write(array, 0, size);
		bytesWritten += size;
		binaryWriter.Close();
		memoryStream.Close();
	}

	/// <summary>
	/// Same layout as WriteStructure, but with no type check and no fixed-size buffer.
	/// </summary>
	internal static void WriteStructureTo(IBiff8Structure structure, MemoryStream target)
	{
		BiffRecordHeader header = new BiffRecordHeader
		{
			RecordType = structure.Type,
			Length = (ushort)structure.Size
		};
		BiffWriter2.WriteRecordTo(header, target);
		target.SetLength(target.Length + structure.Size);
		structure.Write(new BinaryWriter(target));
	}

	/// <summary>
	/// Unicode2 forces UTF-16, Ascii forces one byte per char, and Detect picks UTF-16 only if a
	/// character is above 127.
	/// </summary>
	internal enum StringEncoding
	{
		Unicode2 = 0,
		Ascii = 1,
		Detect = 2
	}
}
