/*
 * Reads and writes fixed-layout binary structures of the Excel 97–2003 BIFF8 format.
 * BiffRecordHeader handles the four-byte record prefix, a 16-bit type code followed by a 16-bit
 * length, taken from a byte array or a stream. Each structure class implements IBiff8Structure.
 * Read consumes fields from a BinaryReader in the same order Write emits them. Type reports the
 * record code, or NOTAVAILABLE for structures embedded in other records. Size equals the byte
 * count Write produces, and CodeName builds on XLUnicodeString.
 */
using System;
using System.IO;
using System.Drawing;
using FarPoint.Excel;

/// <summary>
/// Holds the type and payload length that precede every record. The length counts only the payload,
/// not these four header bytes.
/// </summary>
class BiffRecordHeader
{
    internal BiffRec   RecordType;
    internal ushort    Length;

    /// <summary>
    /// Two 16-bit fields, so always 4 bytes.
    /// </summary>
    public static int HeaderSize
    {
        get
        {
            return sizeof(ushort) * 2;
        }
    }

    public BiffRecordHeader()
    {
    }

    public BiffRecordHeader(byte[] bytes)
    {
        ParseBytes(bytes);
    }

    /// <summary>
    /// Expects at least four bytes starting at offset 0. BitConverter follows the machine's byte
    /// order, whereas ToBytes always writes little-endian.
    /// </summary>
    public void ParseBytes(byte[] bytes)
    {
        RecordType	= (BiffRec)BitConverter.ToUInt16(bytes, 0);
        Length      = BitConverter.ToUInt16(bytes, 2);
    }

    /// <summary>
    /// Allocates a new 4-byte array and returns its length so callers can advance a write position.
    /// </summary>
    public int ToBytes(out byte[] bytes)
    {
        int recordSize = HeaderSize;
        bytes = new byte[recordSize];

        // Bytes are split by mask, low byte first. For example, type 0x0809 with length 16 gives
        // 09 08 10 00.
        short val = (short)RecordType;

        bytes[0] = (byte)((val & 0x00FF));
        bytes[1] = (byte)((val & 0xFF00) >> 8);
        bytes[2] = (byte)(Length & 0x00FF);
        bytes[3] = (byte)((Length & 0xFF00) >> 8);

        return recordSize;
    }


    public void Read(BinaryReader reader)
    {
        RecordType = (BiffRec)reader.ReadUInt16();
        Length = reader.ReadUInt16();
    }

    /// <summary>
    /// Parses the header at an arbitrary offset and returns the offset just past it, so the caller
    /// can continue with the payload there.
    /// </summary>
    internal int ReadAt(byte[] data, int index)
    {
        RecordType = (BiffRec)BitConverter.ToUInt16(data, index); index += 2;
        Length = BitConverter.ToUInt16(data, index); index += 2;

        return index;
    }

    /// <summary>
    /// BinaryWriter writes little-endian, so this produces the same four bytes as ToBytes.
    /// </summary>
    public void Write(BinaryWriter writer)
    {
        writer.Write((ushort)RecordType);
        writer.Write(Length);
    }
}

namespace FarPoint.Excel
{
  #region		--- Custom Microsoft Excel Structures - 97 - 2003 ---

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class XLUnicodeString : IBiff8Structure
    {
        /// <summary>
        /// Counts characters, not bytes: when _fHighByte is 1, _rgb holds two bytes per character.
        /// </summary>
        short _cch;
        byte _fHighByte;
        byte[] _rgb;

        public short cch { get { return _cch; } set { _cch = value; } }
        public byte fHighByte { get { return _fHighByte; } set { _fHighByte = value; } }
        public byte[] rgb { get { return _rgb; } set { _rgb = value; } }

        public string Text
        {
            get
            {
                if (rgb == null)
                    return null;

                bool multiByte = false;
                char[] ch = null;
                // When fHighByte is 1, rgb holds UTF-16 and cch*2 bytes are decoded. When it is 0,
                // cch bytes are decoded as Latin-1 if any exceeds 0x7F, otherwise as ASCII.
                if (fHighByte == 0x01)
                    multiByte = true;
                else
                {
                    // Scans the whole byte array, not just the first cch bytes.
                    for (int n = 0; n < rgb.Length; n++)
                    {
                        if (rgb[n] > 0x7F)
                        {
                            multiByte = true;
                            break;
                        }
                    }
                }

                if (multiByte)
                {
                    if (fHighByte == 0x0)
                    {
                        System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(28591);
                        ch = encoding.GetChars(rgb, 0, cch);
                    }
                    else
                    {
                        // The byte count is cch * 2, so rgb must hold at least that many bytes.
                        ch = System.Text.Encoding.Unicode.GetChars(rgb, 0, cch * 2);
                    }
                }
                else
                {
                    ch = System.Text.Encoding.ASCII.GetChars(rgb, 0, cch);
                }

				return new string(ch);
            }
            set
            {
                // Null or empty input stores one zero character with cch 1: a single byte, or two
                // when fHighByte is already 1. Text then reads back a one-character string holding
                // NUL, not an empty string.
                if(string.IsNullOrEmpty(value))
                {
                    if(fHighByte == 1)
                    {
                        rgb = new byte[2];
                        cch = 1;
                    }
                    else
                    {
                        rgb = new byte[1];
                        cch = 1;
                    }
                    return;
                }

                // Any character above 127 switches to UTF-16. Nothing here sets fHighByte back to
                // 0, so a value that was already 1 keeps pure-ASCII text in UTF-16 as well.
                for (int n = 0; n < value.Length; n++)
                {
                    if (value[n] > 127)
                    {
                        fHighByte = 0x01;
                        break;
                    }
                }

                if (fHighByte == 1)
                {
                    rgb = System.Text.Encoding.Unicode.GetBytes(value);
                    // cch counts UTF-16 code units, so "é" gives 2 bytes and cch 1.
                    cch = (short)(rgb.Length / 2);
                }
                else
                {
                    // Each character becomes one byte; "Sheet1" gives 6 bytes and cch 6.
                    rgb = System.Text.Encoding.ASCII.GetBytes(value);
                    cch = (short)rgb.Length;
                }
            }
        }

        public void Read(BinaryReader reader)
        {
            cch = reader.ReadInt16();
            // Only the low bit of the option byte is kept. Any other bits are lost, so Write emits
            // the flag byte as just 0 or 1.
            fHighByte = (byte)(reader.ReadByte() & 0x01);

            // The byte count read depends on the flag, which matches how Text decodes.
            if (fHighByte == 1)
                rgb = reader.ReadBytes(cch * 2);
            else
                rgb = reader.ReadBytes(cch);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(cch);
            writer.Write(fHighByte);
            writer.Write(rgb);
        }

        public BiffRec Type
        {
            get
            {
                return BiffRec.NOTAVAILABLE;
            }
        }

        public int Size
        {
            get
            {
                // Two bytes of cch plus one flag byte plus the character bytes. rgb must be set,
                // or this throws.
                return (3 + rgb.Length);
            }
        }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CodeName : IBiff8Structure
    {
        XLUnicodeString _codename;

        public XLUnicodeString codeName { get { return _codename; } set { _codename = value; } }

        /// <summary>
        /// Always replaces any existing codeName with a freshly read instance.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            codeName = new XLUnicodeString();
            codeName.Read(reader);
        }

        /// <summary>
        /// Write and Size both dereference codeName, so it must be assigned or read first.
        /// </summary>
        public void Write(BinaryWriter writer)
        {
            codeName.Write(writer);
        }

        public BiffRec Type
        {
            get
            {
                return BiffRec.CODENAME;
            }
        }

        public int Size
        {
            get
            {
                return codeName.Size;
            }
        }
    }

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CFColor : IBiff8Structure
    {
        XColorType _xclrType;
        int _xclrValue;
        double _numTint;

        public XColorType xclrType { get { return _xclrType; } set { _xclrType = value; } }
        public int xclrValue { get { return _xclrValue; } set { _xclrValue = value; } }
        public double numTint { get { return _numTint; } set { _numTint = value; } }

        /// <summary>
        /// Converts the stored type and value to a System.Drawing.Color. Indexed colors go through
        /// ColorPalette, and type 0, ninched and themed colors all give Transparent.
        /// </summary>
        public Color Color
        {
            get
            {
                if (xclrType == 0)
                    return Color.Transparent;

                if (xclrType == XColorType.XCLRINDEXED)
                    return ColorPalette.GetColor(xclrValue);

                if (xclrType == XColorType.XCLRNINCHED)
                    return Color.Transparent;

                // Red sits in the lowest byte, then green and blue, with alpha in the top byte.
                // For example, 0xFF0000FF gives A=255, R=255, G=0, B=0, which is opaque red.
                if (xclrType == XColorType.XCLRRGB)
                    return Color.FromArgb((byte)(xclrValue >> 24 & 0xFF), (byte)(xclrValue >> 0 & 0xFF), (byte)(xclrValue >> 8 & 0xFF), (byte)(xclrValue >> 16 & 0xFF));

                if (xclrType == XColorType.XCLRTHEMED)
                    return Color.Transparent;

                // Reached only for a type value not handled above.
                throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.InvalidCRColorRecord"));
            }
            set
            {
                // The setter works only when xclrType is already XCLRRGB, so set the type before
                // the color. Any other type throws and leaves xclrValue unchanged.
                if(xclrType == XColorType.XCLRRGB)
                {
                    // Packs the color in the inverse of the getter's layout, so a set followed by
                    // a get round-trips all four channels.
                    xclrValue = (value.A << 24) | (value.B << 16) | (value.G << 8) | value.R;
                    return;
                }

                throw new Exception(PriraLioResource.resourceManager.GetString("PriraLio.InvalidCRColorRecord"));
            }
        }

        public void Read(BinaryReader reader)
        {
            // Reads a 4-byte field but keeps only its low 16 bits as the type.
            xclrType = (XColorType)(short)(reader.ReadInt32());
            xclrValue = reader.ReadInt32();
            numTint = reader.ReadDouble();
        }

        public void Write(BinaryWriter writer)
        {
            // Widens the type back to 4 bytes so the layout stays 4 + 4 + 8 = 16 bytes, matching
            // Size.
            writer.Write((int)(short)xclrType);
            writer.Write(xclrValue);
            writer.Write(numTint);
        }

        public BiffRec Type
        {
            get
            {
                return BiffRec.NOTAVAILABLE;
            }
        }

        public int Size
        {
            get
            {
                return 16;
            }
        }
    }

    /// <summary>
    /// A rectangular cell range given by first and last row and column, each stored as a signed
    /// 16-bit value. On the wire, both row bounds come before both column bounds.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class Ref8U : IBiff8Structure
    {
        short _rwFirst;
        short _rwLast;
        short _colFirst;
        short _colLast;

        public short rwFirst { get { return _rwFirst; } set { _rwFirst = value; } }
        public short rwLast { get { return _rwLast; } set { _rwLast = value; } }
        public short colFirst { get { return _colFirst; } set { _colFirst = value; } }
        public short colLast { get { return _colLast; } set { _colLast = value; } }

        public void Read(BinaryReader reader)
        {
            rwFirst = reader.ReadInt16();
            rwLast = reader.ReadInt16();
            colFirst = reader.ReadInt16();
            colLast = reader.ReadInt16();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(rwFirst);
            writer.Write(rwLast);
            writer.Write(colFirst);
            writer.Write(colLast);
        }

        public BiffRec Type
        {
            get
            {
                return BiffRec.NOTAVAILABLE;
            }
        }

        public int Size
        {
            get
            {
                return 8;
            }
        }
    }


  /// <summary>
  /// Beginning-of-stream record made of four 16-bit fields, a 32-bit flag word, two version bytes
  /// and two trailing zero bytes.
  /// </summary>
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  [System.CLSCompliant(false)]
  public class BOF : IBiff8Structure
  {
    ushort _vers;
    ushort _dt;
    ushort _rupBuild;
    ushort _rupYear;

    bool _fWin;
    bool _fRisc;
    bool _fBeta;
    bool _fWinAny;
    bool _fMacAny;
    bool _fBetaAny;
    bool _fRiscAny;
    bool _fOOM;
    bool _fGlJmp;
    bool _fFontLimit;
    byte _verXLHigh;

    byte _verLowestBiff;
    byte _verLastXLSaved;

    public ushort vers { get { return _vers; } set { _vers = value; } }
    public ushort dt { get { return _dt; } set { _dt = value; } }
    public ushort rupBuild { get { return _rupBuild; } set { _rupBuild = value; } }
    public ushort rupYear { get { return _rupYear; } set { _rupYear = value; } }
    public bool fWin { get { return _fWin; } set { _fWin = value; } }
    public bool fRisc { get { return _fRisc; } set { _fRisc = value; } }
    public bool fBeta { get { return _fBeta; } set { _fBeta = value; } }
    public bool fWinAny { get { return _fWinAny; } set { _fWinAny = value; } }
    public bool fMacAny { get { return _fMacAny; } set { _fMacAny = value; } }
    public bool fBetaAny { get { return _fBetaAny; } set { _fBetaAny = value; } }
    public bool fRiscAny { get { return _fRiscAny; } set { _fRiscAny = value; } }
    public bool fOOM { get { return _fOOM; } set { _fOOM = value; } }
    public bool fGlJmp { get { return _fGlJmp; } set { _fGlJmp = value; } }
    public bool fFontLimit { get { return _fFontLimit; } set { _fFontLimit = value; } }
    public byte verXLHigh { get { return _verXLHigh; } set { _verXLHigh = value; } }
    public byte verLowestBiff { get { return _verLowestBiff; } set { _verLowestBiff = value; } }
    public byte verLastXLSaved { get { return _verLastXLSaved; } set { _verLastXLSaved = value; } }

    public void Read(BinaryReader reader)
    {
      vers = reader.ReadUInt16();
      dt = reader.ReadUInt16();
      rupBuild = reader.ReadUInt16();
      rupYear = reader.ReadUInt16();
      // Bits 6, 7, 11, 12 and 18 to 31 of this word are not mapped to any property. They are
      // dropped on read and written as zero.
      UInt32 flags = reader.ReadUInt32();
      fWin = (flags & 0x0001) == 0x0001;
      fRisc = (flags & 0x0002) == 0x0002;
      fBeta = (flags & 0x0004) == 0x0004;
      fWinAny = (flags & 0x0008) == 0x0008;
      fMacAny = (flags & 0x0010) == 0x0010;
      fBetaAny = (flags & 0x0020) == 0x0020;
      fRiscAny = (flags & 0x0100) == 0x0100;
      fOOM = (flags & 0x0200) == 0x0200;
      fGlJmp = (flags & 0x0400) == 0x0400;
      fFontLimit = (flags & 0x2000) == 0x2000;
      // Takes bits 14 to 17 of the flag word. For example, flags 0x00010001 give fWin true and
      // verXLHigh 4.
      verXLHigh = (byte)((flags >> 14) & 0x0F);
      verLowestBiff = reader.ReadByte();
      // Keeps only the low four bits of this byte.
      verLastXLSaved = (byte)(reader.ReadByte() & 0x0F);
      // Skips two trailing bytes so the reader ends exactly 16 bytes past where it started.
      reader.ReadUInt16();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write(vers);
      writer.Write(dt);
      writer.Write(rupBuild);
      writer.Write(rupYear);
      UInt32 flags = 0x0000;
      if (fWin) flags |= 0x0001;
      if (fRisc) flags |= 0x0002;
      if (fBeta) flags |= 0x0004;
      if (fWinAny) flags |= 0x0008;
      if (fMacAny) flags |= 0x0010;
      if (fBetaAny) flags |= 0x0020;
      if (fRiscAny) flags |= 0x0100;
      if (fOOM) flags |= 0x0200;
      if (fGlJmp) flags |= 0x0400;
      if (fFontLimit) flags |= 0x2000;
      // Puts the version back at bit 14, mirroring the shift in Read.
      flags |= ((UInt32)verXLHigh) << 14;
      writer.Write(flags);
      writer.Write(verLowestBiff);
      writer.Write(verLastXLSaved);
      // Pads the record to the 16 bytes reported by Size.
      writer.Write((UInt16)0);
    }

    public BiffRec Type
    {
      get
      {
        return BiffRec.BOF;
      }
    }

    public int Size
    {
      get
      {
        return 16;
      }
    }
  }


  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  [System.CLSCompliant(false)]
  public class HideObj : IBiff8Structure
  {
    HideObjEnum _hideObjEnumType;

        public HideObjEnum HideObjEnumType { get { return _hideObjEnumType; } set { _hideObjEnumType = value; } }

        /// <summary>
        /// The cast does not validate the value, so a number outside HideObjEnum's named members is
        /// kept as is and written back unchanged.
        /// </summary>
        public void Read(BinaryReader reader)
    {
      HideObjEnumType = (HideObjEnum)reader.ReadInt16();
    }

    public void Write(BinaryWriter writer)
    {
      writer.Write((Int16)HideObjEnumType);
    }

    public BiffRec Type
    {
      get
      {
        return BiffRec.HIDEOBJ;
      }
    }

    public int Size
    {
      get
      {
        return 2;
      }
    }
  }

  #endregion


}
