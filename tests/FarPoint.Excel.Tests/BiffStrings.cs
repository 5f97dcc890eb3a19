using System.IO;
using Xunit;

namespace FarPoint.Excel.Tests
{
    /// <summary>
    /// Strings of .xls records in their compressed form (flag byte 0, one byte per character, the
    /// low byte of each UTF-16 character), as Excel writes a text whose characters all lie below 256.
    /// </summary>
    public class BiffStrings
    {
        private static BinaryReader Reader(params byte[] bytes)
        {
            return new BinaryReader(new MemoryStream(bytes));
        }

        [Fact]
        public void ACompressedShortStringKeepsItsAccentedLetters()
        {
            // "Café": cch 4, flag 0, then the four bytes.
            ShortXLUnicodeString read = new ShortXLUnicodeString();
            read.Read(Reader(4, 0, (byte)'C', (byte)'a', (byte)'f', 0xE9));
            Assert.Equal("Café", read.Text);

            ShortXLUnicodeString written = new ShortXLUnicodeString { fHighByte = false, Text = "Müller" };
            MemoryStream stream = new MemoryStream();
            written.Write(new BinaryWriter(stream));
            ShortXLUnicodeString again = new ShortXLUnicodeString();
            again.Read(Reader(stream.ToArray()));
            Assert.Equal("Müller", again.Text);
        }

        [Fact]
        public void ACompressedStringKeepsItsAccentedLetters()
        {
            // "Café": cch 4 (two bytes), flag 0, then the four bytes.
            XLUnicodeString read = new XLUnicodeString();
            read.Read(Reader(4, 0, 0, (byte)'C', (byte)'a', (byte)'f', 0xE9));
            Assert.Equal("Café", read.Text);
        }
    }
}
