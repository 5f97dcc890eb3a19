/*
 * Models a set of OfficeArt drawing structures: a store container with its entries and image
 * blips, plus the fixed-size pieces of a metafile header. Each class reads either from a
 * BinaryReader or from a byte array at an offset, and the array form returns the offset just past
 * what it read. Writing works only through a BinaryWriter, because every byte-array Write here
 * throws. The container keeps a flat array in which each store entry is followed by its blip, and
 * it looks entries up by a 1-based id; for metafiles it inflates the image bytes. Header lengths
 * are recomputed from Size when writing, and an entry's OfficeArtBlipSize links its record length
 * to the blip that follows it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using System.Drawing;
using System.ComponentModel;

using System.Security.Cryptography;

#region Inner Class
namespace FarPoint.Excel
{
    #region OfficeArtIDCL
    /// <summary>
    /// A fixed 8-byte pair of unsigned values with no record header of its own.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never), CLSCompliant(false)]
    public class OfficeArtIDCL : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        uint _dgid;
        uint _cspidCur;


        public uint dgid
        {
            get { return _dgid; }
            set { _dgid = value; }
        }

        public uint cspidCur
        {
            get { return _cspidCur; }
            set { _cspidCur = value; }
        }

        #region IOfficeDrawingStructure メンバ

        /// <summary>
        /// Reports Unknown because this structure reads and writes no record header that could
        /// identify it.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.Unknown; }
        }

        /// <summary>
        /// Consumes exactly 8 bytes in field order, little-endian as BinaryReader always reads.
        /// </summary>
        public void Read(System.IO.BinaryReader reader)
        {
            this.dgid = reader.ReadUInt32();
            this.cspidCur = reader.ReadUInt32();
        }

        /// <summary>
        /// C# evaluates operands left to right, so the four post-increments take bytes
        /// offset..offset+3 as little-endian; for example 01 02 00 00 gives 0x201 = 513. The buffer
        /// must hold 8 bytes from offset, and the method returns offset + 8.
        /// </summary>
        public int Read(byte[] buffer, int offset)
        {
            dgid = (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
            cspidCur = (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
            return offset;
        }

        /// <summary>
        /// The byte-array write path throws in every class of this document; output goes through
        /// the BinaryWriter overload.
        /// </summary>
        public int Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Writes in the same order as Read, so reading and then writing gives back the same 8
        /// bytes.
        /// </summary>
        public void Write(System.IO.BinaryWriter writer)
        {
            writer.Write(this.dgid);
            writer.Write(this.cspidCur);
        }

        #endregion

        #region IBiff8Structure メンバ

        /// <summary>
        /// Every class here reports NOTAVAILABLE, since none of these structures is a BIFF record
        /// on its own.
        /// </summary>
        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// Two 4-byte fields; this must match the bytes that Read and Write handle.
        /// </summary>
        public int Size
        {
            get { return 8; }
        }


        #endregion

    }
    #endregion

    #region OfficeArtBStoreContainer
    /// <summary>
    /// Container record that holds a header and a flat list of store entries and their blips. Write
    /// changes rh in place, so rh must be assigned (by Read or the setter) before writing.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never), CLSCompliant(false)]
    public class OfficeArtBStoreContainer : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        OfficeArtRecordHeader _rh;
        /// <summary>
        /// Stays null until Read or AddFileBlock assigns it; the lookup methods rely on each
        /// OfficeArtFBSE being directly followed by its blip.
        /// </summary>
        IOfficeDrawingStructure[] _rgfb;

        public OfficeArtRecordHeader rh
        {
            get { return _rh; }
            set { _rh = value; }
        }

        /// <summary>
        /// IOfficeDrawingStructureを配列形式で返します。[OfficeArtFBSE(Element Index = 0), OfficeArtBlip..(Element Index = 1), OfficeArtFBSE(Element Index = 2), OfficeArtBlip..(Element Index = 3),...])
        /// </summary>
        public IOfficeDrawingStructure[] rgfb
        {
            get { return _rgfb; }
            set { _rgfb = value; }
        }

        #region IOfficeDrawingStructure メンバ

        /// <summary>
        /// Write copies this value into rh.recType.
        /// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.BlipStoreEntryContainer; }
        }

        /// <summary>
        /// 格納されているイメージの数を取得します。
        /// </summary>
        public int BlipCount
        {
            // Integer division: an entry left without a blip still rounds down, so 5 elements
            // count as 2.
            get
            {
                if (rgfb == null)
                {
                    return 0;
                }
                // rgfbの半分の数値が LicePic の数に一致します。
                // ex) FBSE-BlipJpeg/FBSE-BlipJpeg/FBSE-BlipJpeg : LicePic = 3
                return rgfb.Length / 2;
            }
        }

        /// <summary>
        /// 指定されたファイルブロックをrgfbに追加します。
        /// </summary>
        /// <param name="fileBlock">FileBlockとして使用するデータを表すOfficeArtRecord(OfficeArtFBSE またはそこに格納しているイメージデータを表す OfficeArtBlip～)</param>
        public void AddFileBlock(IOfficeDrawingStructure fileBlock)
        {
            // Rebuilds the whole array on each call. Callers must add an OfficeArtFBSE first and
            // then its blip. A blip added after a non-FBSE element fails the cast with
            // InvalidCastException, and a blip added to an empty list fails at index -1.
            List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
            if (rgfb != null)
            {
                list.AddRange(rgfb);
            }
            list.Add(fileBlock);

            // The blip's Size is stored in the entry before it so that OfficeArtFBSE.Write can
            // fold the blip length into its own recLen.
            if (!(fileBlock is OfficeArtFBSE))
            {
                // fileBlockをOfficeArtFBSE 以外の OfficeArtBlip* と考えて、このファイルブロックのサイズを追加します。
                ((OfficeArtFBSE)list[list.Count - 2]).OfficeArtBlipSize = fileBlock.Size;
            }

            rgfb = list.ToArray();
        }

        /// <summary>
        /// 指定したBlip IDに関連づけられているファイルブロックを返します。
        /// </summary>
        /// <param name="blipId">Blip ID</param>
        public IOfficeDrawingStructure[] GetFileBlock(int blipId)
        {
            if (rgfb == null)
            {
                // BStoreContainer null の場合は、ファイルブロックを構成していないので null を返します。
                return null;
            }
            List<IOfficeDrawingStructure> result = new List<IOfficeDrawingStructure>();
            // Ids are 1-based because the counter rises on each FBSE before the comparison. For
            // [FBSE, JPEG, FBSE, PNG] and blipId 2: i=0 gives 1, i=1 stays 1, i=2 gives 2 and
            // matches, so the result is [FBSE, PNG].
            int curBlipId = 0;
            for (int i = 0; i < rgfb.Length; i++)
            {
                if (rgfb[i] is OfficeArtFBSE)
                {
                    curBlipId++;
                }
                // The element after the matched entry is returned whatever its type. If the entry
                // is the last element, the loop breaks with an empty result, and that leads to
                // null.
                if (curBlipId == blipId)
                {
                    // 指定したBlip IDが見つかったらそれに紐づくBlip～構造とBStoreEntry構造を取得します。
                    if (i + 1 < rgfb.Length)
                    {
                        result.Add(rgfb[i]);
                        result.Add(rgfb[i + 1]);
                    }
                    break;
                }
            }

            // ファイルブロックの実体か、OfficeArtFBSEの補足情報にイメージデータが格納されていれば配列を返します。
            if (result.Count == 0)
            {
                // Reached when blipId is 0 or less, greater than the number of entries, or points
                // at a trailing entry with no successor.
                return null;
            }

            return result.ToArray();
        }

        /// <summary>
        /// 指定したBlip IDに関連づけられているイメージデータ を返します。    
        /// </summary>
        /// <param name="blipId">Blip ID</param>
        public byte[] GetImageData(int blipId)
        {
            if (rgfb == null)
            {
                // BStoreContainer null の場合は、ファイルブロックを構成していないので null を返します。
                return null;
            }

            // Uses the same 1-based counting as GetFileBlock, but keeps only the element after the
            // matched entry.
            int curBlipId = 0;
            IOfficeDrawingStructure structure = null;
            for (int i = 0; i < rgfb.Length; i++)
            {
                if (rgfb[i] is OfficeArtFBSE)
                {
                    curBlipId++;
                }
                if (curBlipId == blipId)
                {
                    // 指定したBlip IDが見つかったらそれに紐づくBlip～構造を取得します。
                    if (i + 1 < rgfb.Length)
                    {
                        structure = rgfb[i + 1];
                    }
                    break;
                }
            }
            // Null when no entry matched or the matched entry was the last element.
            if (structure == null)
            {
                return null;
            }

            // Metafile blips carry a metafileHeader; a compression value of 0 is treated as
            // compressed and inflated in strict mode, so corrupt data yields null, while any other
            // value returns the bytes as stored.
            if ((structure is OfficeArtBlipEMF))
            {
                byte[] buff = ((OfficeArtBlipEMF)structure).BLIPFileData;
                if (((OfficeArtBlipEMF)structure).metafileHeader.compression == 0x00)
                {
                    return OfficeArtBStoreContainer.Deflate(buff, true);
                }
                else
                {
                    return buff;
                }
            }
            else if ((structure is OfficeArtBlipWMF))
            {
                byte[] buff = ((OfficeArtBlipWMF)structure).BLIPFileData;
                if (((OfficeArtBlipWMF)structure).metafileHeader.compression == 0x00)
                {
                    return OfficeArtBStoreContainer.Deflate(buff, true);
                }
                else
                {
                    return buff;
                }
            }
            else if ((structure is OfficeArtBlipPICT))
            {
                byte[] buff = ((OfficeArtBlipPICT)structure).BLIPFileData;
                if (((OfficeArtBlipPICT)structure).metafileHeader.compression == 0x00)
                {
                    return OfficeArtBStoreContainer.Deflate(buff, true);
                }
                else
                {
                    return buff;
                }
            }
            // 非圧縮形式
            else if ((structure is OfficeArtBlipJPEG))
            {
                return ((OfficeArtBlipJPEG)structure).BLIPFileData;
            }
            else if ((structure is OfficeArtBlipCMYKJPEG))
            {
                return ((OfficeArtBlipCMYKJPEG)structure).BLIPFileData;
            }
            else if ((structure is OfficeArtBlipPNG))
            {
                return ((OfficeArtBlipPNG)structure).BLIPFileData;
            }
            else if ((structure is OfficeArtBlipDIB))
            {
                return ((OfficeArtBlipDIB)structure).BLIPFileData;
            }
            else if ((structure is OfficeArtBlipTIFF))
            {
                return ((OfficeArtBlipTIFF)structure).BLIPFileData;
            }

            // Any other type, such as a second entry directly after the matched one, gives null.
            return null;
        }

        /// <summary>
        /// Compresses source from its current Position to its end, so callers must rewind the
        /// stream first or the loop reads nothing. SharpZipLib's DeflaterOutputStream writes zlib
        /// format (header plus Adler-32), which is what Deflate reads back.
        /// </summary>
        internal static byte[] CompressStream(System.IO.MemoryStream source, bool strict)
        {
            MemoryStream memoryStream = new MemoryStream();
            // In non-strict mode a 1-byte chunk means that everything read before a failure has
            // already been passed to the compressor.
            int bufferSize = (strict ? 4092 : 1);
            ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream deflateStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.DeflaterOutputStream(memoryStream);
            byte[] array = new byte[bufferSize];
            try
            {
                int count;
                while ((count = source.Read(array, 0, array.Length)) > 0)
                {
                    deflateStream.Write(array, 0, count);
                }
                // Closing the deflater flushes its last compressed block, so it must happen before
                // ToArray; MemoryStream.ToArray still works after Close.
                deflateStream.Close();
                memoryStream.Close();
                return memoryStream.ToArray();
            }
            catch
            {
                // Strict mode discards a failed result; otherwise whatever compressed output
                // exists so far is returned.
                if (strict)
                {
                    return null;
                }
                return memoryStream.ToArray();
            }
        }

        /// <summary>
        /// 圧縮形式のデータを展開して返します。
        /// 展開するデータはメモリストリームから byte配列で取得します。
        /// </summary>
        /// <param name="inp">動的変換したいデータ</param>
        /// <param name="strict">展開に失敗した場合に返す値を指定。trueの場合は null を返します。</param>
        public static byte[] Deflate(byte[] inp, bool strict)
        {
            // Despite its name this method decompresses: it reads zlib data through
            // InflaterInputStream and copies it out until Read returns 0. It is the counterpart of
            // CompressStream.
            MemoryStream inMemStream, outMemStream;
            Stream dfltStream;

            inMemStream = new MemoryStream(inp);
            // The input must carry a zlib header and checksum, because the inflater reads the zlib
            // format rather than raw deflate data.
            dfltStream = new ICSharpCode.SharpZipLib.Zip.Compression.Streams.InflaterInputStream(inMemStream);

            outMemStream = new MemoryStream();
            byte[] buf;
            // In non-strict mode it reads one byte at a time, so every byte inflated before an
            // error is already in outMemStream when the catch returns it.
            if (strict)
            {
                buf = new byte[4092];
            }
            else
            {
                buf = new byte[1];
            }

            try
            {
                int len;

                while ((len = dfltStream.Read(buf, 0, buf.Length)) > 0)
                    outMemStream.Write(buf, 0, len);

                dfltStream.Close();
                outMemStream.Close();
                return outMemStream.ToArray();
            }
            catch
            { //ignore checksum errors at end of stream
                // With strict set to true, GetImageData gets null for undecodable data instead of
                // a truncated image.
                if (strict)
                {
                    return null;
                }
                else
                {
                    return outMemStream.ToArray();
                }
            }
        }

        #endregion

        #region IOfficeDrawingStructure メンバ

        /// <summary>
        /// Reads the container header and then its records. The loop is not bounded by rh.recLen;
        /// it stops at the first record that is neither a store entry nor one of the listed blip
        /// types.
        /// </summary>
        public void Read(System.IO.BinaryReader reader)
        {
            this.rh = new OfficeArtRecordHeader();
            this.rh.Read(reader);
            this.rgfb = ReadOfficeArtStructures(reader);
        }

        /// <summary>
        /// Returns the offset just past the last recognised record.
        /// </summary>
        public int Read(byte[] buffer, int offset)
        {
            this.rh = new OfficeArtRecordHeader();
            offset = this.rh.Read(buffer, offset);
            this.rgfb = ReadOfficeArtStructures(buffer, ref offset);
            return offset;
        }

        public int Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// OfficeArtFBSE.Read stops after the entry's own fields and name and leaves the embedded
        /// blip unread. The next pass then picks the blip up as its own record, which produces the
        /// alternating FBSE/blip layout in rgfb.
        /// </summary>
        private FarPoint.Excel.IOfficeDrawingStructure[] ReadOfficeArtStructures(System.IO.BinaryReader reader)
        {
            List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
            while (true)
            {
                IOfficeDrawingStructure structure;
                if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipStoreEntry, reader))
                {
                    structure = new OfficeArtFBSE();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipEMF, reader))
                {
                    structure = new OfficeArtBlipEMF();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipWMF, reader))
                {
                    structure = new OfficeArtBlipWMF();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipPICT, reader))
                {
                    structure = new OfficeArtBlipPICT();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipJPEG, reader))
                {
                    structure = new OfficeArtBlipJPEG();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipCMYKJPEG, reader))
                {
                    structure = new OfficeArtBlipCMYKJPEG();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipPNG, reader))
                {
                    structure = new OfficeArtBlipPNG();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipDIB, reader))
                {
                    structure = new OfficeArtBlipDIB();
                    structure.Read(reader);
                }
                else if (OfficeArtRecordProbe.IsNextRecordOfType(OfficeArtRecordType.BlipTIFF, reader))
                {
                    structure = new OfficeArtBlipTIFF();
                    structure.Read(reader);
                }
                else
                {
                    break;
                }
                list.Add(structure);
            }
            return list.ToArray();
        }

        /// <summary>
        /// The variable has the type IBiff8StructureOptimizedSupport because OfficeArtFBSE
        /// implements Read(byte[], int) explicitly, and that method can only be reached through
        /// this interface. Every class constructed here also implements IOfficeDrawingStructure, so
        /// the cast back always succeeds.
        /// </summary>
        private FarPoint.Excel.IOfficeDrawingStructure[] ReadOfficeArtStructures(byte[] buffer, ref int offset)
        {
            List<IOfficeDrawingStructure> list = new List<IOfficeDrawingStructure>();
            while (true)
            {
                IBiff8StructureOptimizedSupport structure;
                if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipStoreEntry, buffer, offset))
                {
                    structure = new OfficeArtFBSE();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipEMF, buffer, offset))
                {
                    structure = new OfficeArtBlipEMF();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipWMF, buffer, offset))
                {
                    structure = new OfficeArtBlipWMF();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipPICT, buffer, offset))
                {
                    structure = new OfficeArtBlipPICT();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipJPEG, buffer, offset))
                {
                    structure = new OfficeArtBlipJPEG();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipCMYKJPEG, buffer, offset))
                {
                    structure = new OfficeArtBlipCMYKJPEG();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipPNG, buffer, offset))
                {
                    structure = new OfficeArtBlipPNG();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipDIB, buffer, offset))
                {
                    structure = new OfficeArtBlipDIB();
                    offset = structure.Read(buffer, offset);
                }
                else if (OfficeArtRecordProbe.IsRecordOfTypeAt(OfficeArtRecordType.BlipTIFF, buffer, offset))
                {
                    structure = new OfficeArtBlipTIFF();
                    offset = structure.Read(buffer, offset);
                }
                else
                {
                    break;
                }
                list.Add((IOfficeDrawingStructure)structure);
            }
            return list.ToArray();
        }

        /// <summary>
        /// recType and recLen are recomputed from the current contents on each write, so values
        /// left from Read are overwritten. recLen excludes the container's own 8-byte header. rgfb
        /// must be non-null.
        /// </summary>
        public void Write(System.IO.BinaryWriter writer)
        {
            rh.recType = this.OfficeDrawingType;
            rh.recLen = (uint)(this.Size - 8);
            rh.Write(writer);
            for (int i = 0; i < rgfb.Length; i++)
            {
                rgfb[i].Write(writer);
            }
        }

        #endregion

        #region IBiff8Structure メンバ

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        /// <summary>
        /// FBSE sizes exclude their blips, and the blips are summed as separate elements. One entry
        /// with an empty name (44) plus a 1000-byte blip gives 1052, which Write turns into a
        /// recLen of 1044. Null elements are skipped.
        /// </summary>
        public int Size
        {
            get
            {
                int reulst = 8;
                for (int i = 0; i < rgfb.Length; i++)
                {
                    if (rgfb[i] != null)
                    {
                        reulst += rgfb[i].Size;
                    }
                }
                return reulst;
            }
        }

        #endregion
    }
    #endregion

    #region OfficeArtFBSE
    /// <summary>
    /// A store entry: fixed fields plus a name. Its blip is not held here but follows it as a
    /// separate element, and OfficeArtBlipSize records that blip's length.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never), CLSCompliant(false)]
    public class OfficeArtFBSE : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {

        OfficeArtRecordHeader _rh;
        MSOBLIPTYPE _btWin32;
        MSOBLIPTYPE _btMacOS;
        byte[] _rgbUid;
        ushort _tag;
        uint _size;
        uint _cRef;
        uint _foDelay;

        /// <summary>
        /// Raw name bytes. Their length is read and written as a single byte, so at most 255 bytes
        /// round-trip.
        /// </summary>
        byte[] _nameData;

        /// <summary>
        /// Null until Read or AddFileBlock sets it; Write reads .Value and needs it set.
        /// </summary>
        int? _OfficeArtBlipSize = null;

        public OfficeArtRecordHeader rh
        {
            get { return _rh; }
            set { _rh = value; }
        }

        public MSOBLIPTYPE btWin32
        {
            get { return _btWin32; }
            set { _btWin32 = value; }
        }

        public MSOBLIPTYPE btMacOS
        {
            get { return _btMacOS; }
            set { _btMacOS = value; }
        }

        public byte[] rgbUid
        {
            get { return _rgbUid; }
            set { _rgbUid = value; }
        }

        public ushort tag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        public uint size
        {
            get { return _size; }
            set { _size = value; }
        }

        public uint cRef
        {
            get { return _cRef; }
            set { _cRef = value; }
        }

        public uint foDelay
        {
            get { return _foDelay; }
            set { _foDelay = value; }
        }

        public byte[] nameData
        {
            get { return _nameData; }
            set { _nameData = value; }
        }

        /// <summary>
        /// Decodes nameData as UTF-16LE.
        /// </summary>
        public string name
        {
            get { return System.Text.Encoding.Unicode.GetString(nameData); }
            // Appends one zero byte after the UTF-16LE bytes. For example "ab" gives 4 + 1 = 5
            // bytes, which raises Size from 44 to 49.
            set
            {
                byte[] buf = System.Text.Encoding.Unicode.GetBytes(value);
                List<byte> bufList = new List<byte>(buf);
                bufList.Add(0x00);
                nameData = bufList.ToArray();
            }
        }

        /// <summary>
        /// FBSEに格納する場合は設定可能。以下のBlipデータを格納するときにセットします。
        /// ・OfficeArtBlipDIB
        /// ・OfficeArtBlipEMF
        /// ・OfficeArtBlipJPEG
        /// ・OfficeArtBlipPICT
        /// ・OfficeArtBlipPNG
        /// ・OfficeArtBlipTIFF
        /// ・OfficeArtBlipWMF
        /// </summary>
        public int? OfficeArtBlipSize
        {
            get { return _OfficeArtBlipSize; }
            set { _OfficeArtBlipSize = value; }
        }

        #region IOfficeDrawingStructure メンバ

        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.BlipStoreEntry; }
        }

        /// <summary>
        /// The three single bytes around the name length are read and discarded; Write emits zeros
        /// in their place. nameLength is one byte, so at most 255 name bytes are read.
        /// </summary>
        public void Read(System.IO.BinaryReader reader)
        {
            rh = new OfficeArtRecordHeader();
            rh.Read(reader);
            btWin32 = (MSOBLIPTYPE)reader.ReadByte();
            btMacOS = (MSOBLIPTYPE)reader.ReadByte();
            rgbUid = reader.ReadBytes(0x10);
            tag = reader.ReadUInt16();
            size = reader.ReadUInt32();
            cRef = reader.ReadUInt32();
            foDelay = reader.ReadUInt32();

            byte unused1 = reader.ReadByte();
            byte nameLength = reader.ReadByte();
            byte unused2 = reader.ReadByte();
            byte unused3 = reader.ReadByte();

            nameData = reader.ReadBytes(nameLength);

            // The part of the record left after the entry's own fields is the embedded blip. For
            // recLen 1036 and an empty name: 1036 + 8 - 44 = 1000. That blip stays unread for the
            // container's loop.
            this.OfficeArtBlipSize = (int)(rh.recLen + 8 - this.Size);
        }

        /// <summary>
        /// Same layout as the BinaryReader overload. It returns the offset after the name, not
        /// after the blip.
        /// </summary>
        int IBiff8StructureOptimizedSupport.Read(byte[] buffer, int offset)
        {
            rh = new OfficeArtRecordHeader();
            offset = rh.Read(buffer, offset);
            btWin32 = (MSOBLIPTYPE)buffer[offset++];
            btMacOS = (MSOBLIPTYPE)buffer[offset++];
            rgbUid = new byte[0x10];
            Array.Copy(buffer, offset, rgbUid, 0, 0x10);
            offset += 0x10;
            // A two-byte little-endian value, assembled the same way as the 4-byte fields.
            tag = (ushort)(buffer[offset++] | (buffer[offset++] << 8));
            size = (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
            cRef = (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
            foDelay = (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
            byte unused1 = buffer[offset++];
            byte nameLength = buffer[offset++];
            byte unused2 = buffer[offset++];
            byte unused3 = buffer[offset++];
            nameData = new byte[nameLength];
            Array.Copy(buffer, offset, nameData, 0, nameLength);
            offset += nameLength;

            this.OfficeArtBlipSize = (int)(rh.recLen + 8 - this.Size);

            return offset;
        }

        int IBiff8StructureOptimizedSupport.Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The inverse of Read's calculation: 1000 + 44 - 8 = 1036 for a 1000-byte blip and an
        /// empty name. OfficeArtBlipSize must have a value, or .Value throws
        /// InvalidOperationException. The blip bytes themselves are written by the container as the
        /// next element.
        /// </summary>
        public void Write(System.IO.BinaryWriter writer)
        {
            rh.recType = OfficeDrawingType;
            rh.recLen = (uint)(this.OfficeArtBlipSize.Value + Size - 8);
            rh.Write(writer);
            writer.Write((byte)btWin32);
            writer.Write((byte)btMacOS);
            writer.Write(rgbUid);
            writer.Write(tag);
            writer.Write(size);
            writer.Write(cRef);
            writer.Write(foDelay);
            writer.Write((byte)0);
            // Only the low byte of the length is stored, so nameData longer than 255 bytes would
            // not match what Read expects.
            writer.Write((byte)nameData.Length);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write(nameData);
        }		

        #endregion

        #region IBiff8Structure メンバ

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            // 8 header + 2 type bytes + 16 uid + 2 tag + three 4-byte fields + 4 single bytes =
            // 44, plus the name bytes.
            get { return 8 + (1 * 1) + (1 * 1) + (1 * 16) + (1 * 2) + (3 * 4) + 1 + 1 + 1 + 1 + nameData.Length; }    	
        }

        #endregion
    }
    #endregion

    #region RECT
    /// <summary>
    /// Four signed 32-bit edges, 16 bytes, with no record header.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never), CLSCompliant(false)]
    public class RECT : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        int _left;
        int _top;
        int _right;
        int _bottom;

        public int left
        {
            get { return _left; }
            set { _left = value; }
        }

        public int top
        {
            get { return _top; }
            set { _top = value; }
        }

        public int right
        {
            get { return _right; }
            set { _right = value; }
        }

        public int bottom
        {
            get { return _bottom; }
            set { _bottom = value; }
        }

        public RECT()
        {
        }

        /// <summary>
        /// Right and Bottom are X+Width and Y+Height, so Rectangle(10, 20, 30, 40) gives left 10,
        /// top 20, right 40, bottom 60.
        /// </summary>
        public RECT(Rectangle rect)
        {
            this.left = rect.Left;
            this.top = rect.Top;
            this.right = rect.Right;
            this.bottom = rect.Bottom;
        }

        #region IOfficeDrawingStructure メンバ

        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.Unknown; }
        }

        public void Read(System.IO.BinaryReader reader)
        {
            left = reader.ReadInt32();
            top = reader.ReadInt32();
            right = reader.ReadInt32();
            bottom = reader.ReadInt32();
        }

        /// <summary>
        /// Shifting the top byte into bits 24–31 of an int keeps the sign; for example FF FF FF FF
        /// reads as -1.
        /// </summary>
        public int Read(byte[] buffer, int offset)
        {
            left = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            top = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            right = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            bottom = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            return offset;
        }

        public int Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        public void Write(System.IO.BinaryWriter writer)
        {
            writer.Write(this.left);
            writer.Write(this.top);
            writer.Write(this.right);
            writer.Write(this.bottom);
        }

        #endregion

        #region IBiff8Structure メンバ

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            // Four 4-byte edges.
            get { return 4 * 4; }
        }

        #endregion
    }
    #endregion

    #region POINT
    /// <summary>
    /// 任意の構造体に使用するクラスではありません	
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never), CLSCompliant(false)]
    public class POINT : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        /// <summary>
        /// Two signed 32-bit values, 8 bytes, with no record header.
        /// </summary>
        int _x;
        int _y;

        public int x
        {
            get { return _x; }
            set { _x = value; }
        }

        public int y
        {
            get { return _y; }
            set { _y = value; }
        }

        public POINT()
        {
        }

        /// <summary>
        /// Stores Width in x and Height in y.
        /// </summary>
        public POINT(Size renderSize)
        {
            this.x = renderSize.Width;
            this.y = renderSize.Height;
        }

        #region IOfficeDrawingStructure メンバ

        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.Unknown; }
        }

        public void Read(System.IO.BinaryReader reader)
        {
            this.x = reader.ReadInt32();
            this.y = reader.ReadInt32();
        }

        public int Read(byte[] buffer, int offset)
        {
            x = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            y = buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24);
            return offset;
        }

        public int Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        public void Write(System.IO.BinaryWriter writer)
        {
            writer.Write(this.x);
            writer.Write(this.y);
        }

        #endregion

        #region IBiff8Structure メンバ

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            // Two 4-byte values.
            get { return 2 * 4; }
        }

        #endregion
    }
    #endregion

    #region OfficeArtMetaFileHeader
    /// <summary>
    /// A fixed 34-byte header placed before metafile blip data. Its compression byte decides
    /// whether GetImageData inflates the data.
    /// </summary>
    [EditorBrowsableAttribute(EditorBrowsableState.Never), CLSCompliant(false)]
    public class OfficeArtMetaFileHeader : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
    {
        uint _cbSize;
        RECT _rcBounds;
        POINT _ptSize;
        uint _cbSave;
        byte _compression;
        byte _filter;

        public uint cbSize
        {
            get { return this._cbSize; }
            set { this._cbSize = value; }
        }

        public RECT rcBounds
        {
            get { return this._rcBounds; }
            set { this._rcBounds = value; }
        }

        public POINT ptSize
        {
            get { return this._ptSize; }
            set { this._ptSize = value; }
        }

        public uint cbSave
        {
            get { return this._cbSave; }
            set { this._cbSave = value; }
        }

        /// <summary>
        /// GetImageData treats 0 as compressed and passes the data through Deflate; any other value
        /// returns the bytes unchanged.
        /// </summary>
        public byte compression
        {
            get { return this._compression; }
            set { this._compression = value; }
        }

        public byte filter
        {
            get { return this._filter; }
            set { this._filter = value; }
        }


        #region IOfficeDrawingStructure メンバ

        public OfficeArtRecordType OfficeDrawingType
        {
            get { return OfficeArtRecordType.Unknown; }
        }

        /// <summary>
        /// Creates a new RECT and POINT on each read, and each nested read advances the reader by
        /// its own size.
        /// </summary>
        public void Read(System.IO.BinaryReader reader)
        {
            cbSize = reader.ReadUInt32();
            rcBounds = new RECT();
            rcBounds.Read(reader);
            ptSize = new POINT();
            ptSize.Read(reader);
            cbSave = reader.ReadUInt32();
            compression = reader.ReadByte();
            filter = reader.ReadByte();
        }

        public int Read(byte[] buffer, int offset)
        {
            cbSize = (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
            rcBounds = new RECT();
            offset = rcBounds.Read(buffer, offset);
            ptSize = new POINT();
            offset = ptSize.Read(buffer, offset);
            cbSave = (uint)(buffer[offset++] | (buffer[offset++] << 8) | (buffer[offset++] << 16) | (buffer[offset++] << 24));
            compression = buffer[offset++];
            filter = buffer[offset++];
            return offset;
        }

        public int Write(byte[] buffer, int offset)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// rcBounds and ptSize start as null on a new instance, so both must be assigned before
        /// Write.
        /// </summary>
        public void Write(System.IO.BinaryWriter writer)
        {
            writer.Write(cbSize);
            rcBounds.Write(writer);
            ptSize.Write(writer);
            writer.Write(cbSave);
            writer.Write(compression);
            writer.Write(filter);
        }


        #endregion

        #region IBiff8Structure メンバ

        public BiffRec Type
        {
            get { return BiffRec.NOTAVAILABLE; }
        }

        public int Size
        {
            // 4 cbSize + 16 RECT + 8 POINT + 4 cbSave + 1 compression + 1 filter = 34.
            get { return 34; }
        }

        #endregion
    }
    #endregion
}
#endregion
