using System.IO;
using System.IO.Compression;

namespace FarPoint.PDF.Streams.Flate
{
	/// <summary>
	/// Compresses stream data for the FlateDecode filter: a zlib stream, that is the deflate data
	/// between a two-byte header and the Adler-32 checksum of the input.
	/// </summary>
	internal static class FlateEncoder
	{
		internal static byte[] Compress(byte[] data, int length)
		{
			MemoryStream output = new MemoryStream();
			// CMF 0x78: deflate with a 32K window; FLG 0x9C makes the header a multiple of 31.
			output.WriteByte(0x78);
			output.WriteByte(0x9C);
			using (DeflateStream deflate = new DeflateStream(output, CompressionMode.Compress, true))
			{
				deflate.Write(data, 0, length);
			}
			uint adler = Adler32(data, length);
			output.WriteByte((byte)(adler >> 24));
			output.WriteByte((byte)(adler >> 16));
			output.WriteByte((byte)(adler >> 8));
			output.WriteByte((byte)adler);
			return output.ToArray();
		}

		internal static uint Adler32(byte[] data, int length)
		{
			const uint Mod = 65521;
			uint a = 1, b = 0;
			for (int i = 0; i < length; i++)
			{
				a = (a + data[i]) % Mod;
				b = (b + a) % Mod;
			}
			return (b << 16) | a;
		}
	}
}
