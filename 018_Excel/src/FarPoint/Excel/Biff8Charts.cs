/*
 * Reads and writes the bodies of chart records as fixed field sequences through BinaryReader and
 * BinaryWriter, one class per record type, each implementing IBiff8Structure. Read fills private
 * fields in the same order Write emits them, so the two methods must stay mirrored field for
 * field. Flag bytes are unpacked from a 16-bit bit field on Read and shifted back into one on
 * Write. Property setters on several classes range-check values, but Read assigns the fields
 * directly, so values from a stream are kept as read. Size is a constant body length except in
 * YMult, BopPopCustom and SeriesList, where it depends on held state.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
    /// <summary>
    /// This structure specifies the minimum and maximum values and tick increments of the 
    /// value axis on a chart, as well as specifying values for where the other axes on the
    /// chart cross.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ValueRange : IBiff8Structure
    {
        /// <summary>
        /// The five doubles come first in the body, in declaration order, and take 40 of the 42
        /// bytes that Size reports.
        /// </summary>
        private double _numMin;
        private double _numMax;
        private double _numMajor;
        private double _numMinor;
        private double _numCross;
        /// <summary>
        /// Each flag byte is meant to hold 0 or 1, because Write shifts it into a single bit; a
        /// value of 2 in _fAutoMin would end up in the _fAutoMax bit.
        /// </summary>
        private byte   _fAutoMin;
        private byte   _fAutoMax;
        private byte   _fAutoMajor;
        private byte   _fAutoMinor;
        private byte   _fAutoCross;
        private byte   _fLog;
        private byte   _fReversed;
        private byte   _fMaxCross;

        public double numMin { get { return (_numMin); } set { _numMin = value; } }
        public double numMax { get { return (_numMax); } set { _numMax = value; } }
        public double numMajor { get { return (_numMajor); } set { _numMajor = value; } }
        public double numMinor { get { return (_numMinor); } set { _numMinor = value; } }
        public double numCross { get { return (_numCross); } set { _numCross = value; } }
        public byte fAutoMin { get { return (_fAutoMin); } set { _fAutoMin = value; } }
        public byte fAutoMax { get { return (_fAutoMax); } set { _fAutoMax = value; } }
        public byte fAutoMajor { get { return (_fAutoMajor); } set { _fAutoMajor = value; } }
        public byte fAutoMinor { get { return (_fAutoMinor); } set { _fAutoMinor = value; } }
        public byte fAutoCross { get { return (_fAutoCross); } set { _fAutoCross = value; } }
        public byte fLog { get { return (_fLog); } set { _fLog = value; } }
        public byte fReversed { get { return (_fReversed); } set { _fReversed = value; } }
        public byte fMaxCross { get { return (_fMaxCross); } set { _fMaxCross = value; } }

        public void Read(BinaryReader reader)
        {
            // The field order here must match Write exactly; reading a double out of order would
            // shift every later value by eight bytes.
            _numMin = reader.ReadDouble();
            _numMax = reader.ReadDouble();
            _numMajor = reader.ReadDouble();
            _numMinor = reader.ReadDouble();
            _numCross = reader.ReadDouble();

            // Only the low eight bits are examined, so the sign bit and bits 8 to 15 are discarded
            // and come back as zero on Write; for example flags 0x0024 gives fAutoMajor 1 and fLog
            // 1, all others 0.
            short flags = reader.ReadInt16();
            _fAutoMin = (byte)(flags & 0x0001);
            _fAutoMax = (byte)((flags & 0x0002) >> 1);
            _fAutoMajor = (byte)((flags & 0x0004) >> 2);
            _fAutoMinor = (byte)((flags & 0x0008) >> 3);
            _fAutoCross = (byte)((flags & 0x0010) >> 4);
            _fLog = (byte)((flags & 0x0020) >> 5);
            _fReversed = (byte)((flags & 0x0040) >> 6);
            _fMaxCross = (byte)((flags & 0x0080) >> 7);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_numMin);
            writer.Write(_numMax);
            writer.Write(_numMajor);
            writer.Write(_numMinor);
            writer.Write(_numCross);

            // Packs the eight flag bytes into bits 0 to 7, the reverse of Read; fAutoMin 1 with
            // fReversed 1 and the rest 0 gives 0x0041.
            int flags = _fAutoMin | _fAutoMax << 1 | _fAutoMajor << 2 | 
                        _fAutoMinor << 3 | _fAutoCross << 4 | _fLog << 5 | 
                        _fReversed << 6 | _fMaxCross << 7;

            writer.Write((short) flags);
        }

        public BiffRec Type 
        {
            get { return BiffRec.VALUERANGE; }
        }

        public int Size 
        {
            // 42 bytes is five 8-byte doubles plus the 2-byte flag word.
            get { return 42; }
        }
    }

    /// <summary>
    /// Specifies the multiplier used for numeric labels along the y axis of a surface, bubble,
    /// radar, or three-dimensional chart. This record must immediately follow an AXIS record 
    /// that specifies a valid ID for the y axis. Valid IDs are 0x0, 0x1, 0x2, and 0x3.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class YMult : IBiff8Structure
    {
        /// <summary>
        /// The header is optional on output: Write and Size both skip it when this field is null.
        /// </summary>
        private FrtHeaderOld _frtHeaderOld;
        private short   _axmid;
        private double  _numLabelMultiplier;
        private byte    _fAutoShowMultiplier;
        private byte    _fBeingEditted;

        public FrtHeaderOld frtHeaderOld { get { return (_frtHeaderOld); } set { _frtHeaderOld = value; } }
        public short axmid { get { return (_axmid); } set { _axmid = value; } }
        public double numLabelMultiplier { get { return (_numLabelMultiplier); } set { _numLabelMultiplier = value; } }
        public byte fAutoShowMultiplier { get { return (_fAutoShowMultiplier); } set { _fAutoShowMultiplier = value; } }
        public byte fBeingEditted { get { return (_fBeingEditted); } set { _fBeingEditted = value; } }

        public void Read(BinaryReader reader)
        {
            // Read always creates a fresh header, so after a Read the header is non-null and is
            // included by both Write and Size.
            _frtHeaderOld = new FrtHeaderOld();
            _frtHeaderOld.Read(reader);
            _axmid = reader.ReadInt16();
            _numLabelMultiplier = reader.ReadDouble();
            // Bit 0 of the flag word is not kept; only bits 1 and 2 are extracted.
            ushort flags = reader.ReadUInt16();
            _fAutoShowMultiplier = (byte)((flags & 0x0002) >> 1);
            _fBeingEditted = (byte)((flags & 0x0004) >> 2);
        }

        public void Write(BinaryWriter writer)
        {
            // With no header the body starts directly at axmid, and Size subtracts nothing extra,
            // so the two stay consistent.
            if (_frtHeaderOld != null)
                _frtHeaderOld.Write(writer);		
			
            writer.Write(_axmid);
            writer.Write(_numLabelMultiplier);
            // Bit 0 is set on every write regardless of what was read; fAutoShowMultiplier 1 with
            // fBeingEditted 0 gives 0x0003, and both 0 still gives 0x0001.
            int flags = 0x0001 | _fAutoShowMultiplier << 1 | _fBeingEditted << 2;
            writer.Write((short) flags);
        }

        public BiffRec Type 
        {
            get { return BiffRec.YMULT; }
        }

        public int Size 
        {
            // 12 bytes is 2 for axmid, 8 for the multiplier and 2 for the flag word, plus the
            // header length when one is present.
            get { return 12 + ((_frtHeaderOld != null) ? _frtHeaderOld.Size : 0); }
        }
    }

    /// <summary>
    /// Specifies that the chart area. This record is a marker to specify that 
    /// subsequent records apply to the designated chart area.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class PlotArea : IBiff8Structure
    {
        #region IBiff8Structure Members

        /// <summary>
        /// The record has no body: Read consumes no bytes and Write emits none, which agrees with
        /// the Size of 0.
        /// </summary>
        public void Read(BinaryReader reader)
        {
        }

        public void Write(BinaryWriter writer)
        {
        }

        public BiffRec Type
        {
            get { return BiffRec.PLOTAREA;  }
        }

        public int Size
        {
            get { return 0; }
        }

        #endregion
    }

    /// <summary>
    /// Specifies formatting information for chart objects. This record must directly
    /// follow a CHARTFORMAT record that specifies all the fields in this record are Fill-Color Fields.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class ChartFormat : IBiff8Structure
    {
        /// <summary>
        /// Only bit 0 of the flag word is modelled; _icrt follows it as a separate 16-bit value.
        /// </summary>
        private byte  _fVaried;
        private short _icrt;

        public byte fVaried { get { return _fVaried; } set { _fVaried = value; } }
        public short icrt 
        {
            get { return _icrt; } 
            set 
            {
                // Values above 9 are rejected, but negative values pass, and Read stores _icrt
                // without going through this check.
                if(value > 9) throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.IcrtOutOfRange"));
                _icrt = value;
            }
        }

        public void Read (BinaryReader reader)
        {
            // The first 16 bytes of the body are skipped and not kept, and Write emits zeros in
            // their place.
            reader.ReadBytes(16);

            // Only bit 0 is kept; any other bits in the word are lost on a round trip.
            ushort grbit = reader.ReadUInt16();
            _fVaried = (byte) (grbit & 0x0001);
            _icrt = reader.ReadInt16();
        }

        public void Write(BinaryWriter writer)
        {
            // These are the int overload of BinaryWriter.Write, so each call emits 4 zero bytes
            // and the four calls together fill the 16 bytes Read skips.
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            writer.Write(0);
            // Casting the flag byte to short writes the whole 16-bit word with only bit 0 possibly
            // set.
            writer.Write((short) _fVaried);
            writer.Write(_icrt);
        }

        public BiffRec Type 
        {
            get { return BiffRec.CHARTFORMAT; }
        }

        public int Size 
        {
            // 20 bytes is the 16 skipped bytes, the 2-byte flag word and the 2-byte icrt.
            get { return 20; }
        }
    }

    /// <summary>
    /// Specifies formatting information for bar chart objects.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Bar : IBiff8Structure
    {
        /// <summary>
        /// Holds the value as stored in the stream, which is the negation of what the pcOverlap
        /// property exposes.
        /// </summary>
        private short  _pcOverlap;
        private ushort _pcGap;
        private byte   _fTranspose;
        private byte   _fStacked;
        private byte   _f100;
        private byte   _fHasShadow;

        public short pcOverlap
        {
            // Negates on the way out, so a stored -30 reads back as 30.
            get { return (short) -_pcOverlap; }
            set 
            {
                // Accepts -100 to 100 and stores the negation; setting 25 stores -25, which Write
                // emits unchanged.
                if (value < -100 || value > 100)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcOverlapOutOfRange"));

                _pcOverlap = (short) -value;
            }
        }

        public ushort pcGap
        {
            get { return _pcGap; }
            set 
            {
                // Values above 500 are rejected; the unsigned type already rules out negatives.
                if(value > 500)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcGapOutOfRange"));

                _pcGap = value;
            }
        }

        public byte fTranspose { get { return _fTranspose; } set { _fTranspose = value; } }
        public byte fStacked { get { return _fStacked; } set { _fStacked = value; } }
        public byte f100 { get { return _f100; } set { _f100 = value; } }
        public byte fHasShadow {get { return _fHasShadow; } set { _fHasShadow = value; } }

        public void Read (BinaryReader reader)
        {
            // Read stores the raw word without negation or range checks, so the getter later
            // reports the negation of the stream value.
            _pcOverlap = reader.ReadInt16();
            _pcGap = reader.ReadUInt16();
            ushort grbit = reader.ReadUInt16();
            _fTranspose = (byte) (grbit & 0x0001);
            _fStacked =  (byte) ((grbit & 0x0002) >> 1);
            _f100 =  (byte) ((grbit & 0x0004) >> 2);
            _fHasShadow = (byte) ((grbit & 0x0008) >> 3);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_pcOverlap);
            writer.Write(_pcGap);

            // Packs the four flag bytes into bits 0 to 3; fStacked 1 with f100 1 gives 0x0006.
            int grbit = _fTranspose | _fStacked << 1 | _f100 << 2 | _fHasShadow << 3;
            writer.Write((short) grbit);
        }

        public BiffRec Type 
        {
            get {return BiffRec.BAR;}
        }

        public int Size 
        {
            // 6 bytes is the overlap, the gap and the flag word at 2 bytes each.
            get {return 6;}
        }
    }

    ///<summary>
    /// This structure Specifies formatting information for line charts
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Line : IBiff8Structure
    {
        private byte _fStacked;
        private byte _f100;
        private byte _fHasShadow;

        public byte fStacked { get { return _fStacked; } set { _fStacked = value; } }
        public byte f100 { get { return _f100; } set { _f100 = value; } }
        public byte fHasShadow {get { return _fHasShadow; } set { _fHasShadow = value; } }

        public void Read (BinaryReader reader)
        {
            // The whole body is one flag word; bits 0 to 2 map to fStacked, f100 and fHasShadow.
            ushort grbit = reader.ReadUInt16();
            _fStacked =  (byte) (grbit & 0x0001);
            _f100 =  (byte) ((grbit & 0x0002) >> 1);
            _fHasShadow = (byte) ((grbit & 0x0004) >> 2);
        }

        public void Write(BinaryWriter writer)
        {
            // Reverse of Read; fStacked 1 with fHasShadow 1 gives 0x0005.
            int grbit = _fStacked | _f100 << 1 | _fHasShadow << 2;
            writer.Write((short) grbit);
        }

        public BiffRec Type 
        {
            get {return BiffRec.LINE;}
        }

        public int Size 
        {
            // The body is the single 2-byte flag word.
            get {return 2;}
        }
    }

    /// <summary>
    /// BopPop Specifies formatting information for pie charts
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class BopPop : IBiff8Structure
    {
        /// <summary>
        /// The first two fields are single bytes on disk, unlike the 16-bit fields that follow.
        /// </summary>
        private byte  _pst;
        private byte  _fAutoSplit;
        private short _split;
        private short _iSplitPos;
        private short _pcSplitPercent;
        private short _pcPie2Size;
        private short _pcGap;
        private double _numSplitValue;
        private byte  _fHasShadow;

        public byte pst 
        {
            get { return _pst; }
            set 
            {
                // Only 1 and 2 are accepted; any other byte throws ArgumentException.
                if(value != 1 && value != 2) 
                    throw new ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.IncorrectValue"));
                _pst = value;
				
            }
        }

        public byte fAutoSplit
        {
            get { return _fAutoSplit; }
            set 
            {
                // Restricts the flag to 0 or 1.
                if(value > 1)
                    throw new ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.IncorrectValue"));
                _fAutoSplit = value;
            }
        }

        public short split 
        {
            get { return _split; }
            set 
            {
                // Values above 3 are rejected, but negative values pass this check.
                if(value > 3) 
                    throw new ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.ValueIsGreaterThan3"));
                _split = value;
            }
        }

        public short iSplitPos 
        {
            get { return _iSplitPos; }
            set 
            {
                // Limited to 0 through 32000 inclusive.
                if(value < 0 || value > 32000) 
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange"));
                _iSplitPos = value;
            }
        }

        public short pcSplitPercent 
        {
            get { return _pcSplitPercent; }
            // No range check is applied to this field.
            set {_pcSplitPercent = value;}
        }

        public short pcPie2Size 
        {
            get { return _pcPie2Size; }
            set 
            {
                // Limited to 5 through 200 inclusive.
                if(value < 5 || value > 200) 
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange"));
                _pcPie2Size = value;
            }
        }

        public short pcGap 
        {
            get { return _pcGap; }
            set 
            {
                // Limited to 0 through 500 inclusive.
                if (value < 0 || value > 500) 
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange"));
                _pcGap = value;
            }
        }

        public double numSplitValue 
        {
            get {return _numSplitValue;}
            set {_numSplitValue = value;}
        }

        public byte fHasShadow 
        {
            get {return _fHasShadow;}
            set {_fHasShadow = value;}
        }

        /// <summary>
        /// Read assigns every field directly, so the setter checks on pst, split, pcPie2Size and
        /// the others do not apply to values read from a stream.
        /// </summary>
        public void Read (BinaryReader reader)
        {
            _pst = reader.ReadByte();
            _fAutoSplit = reader.ReadByte();
            _split = reader.ReadInt16();
            _iSplitPos = reader.ReadInt16();
            _pcSplitPercent = reader.ReadInt16();
            _pcPie2Size = reader.ReadInt16();
            _pcGap = reader.ReadInt16();
            _numSplitValue = reader.ReadDouble();
            ushort grbit = reader.ReadUInt16();
            // Only bit 0 of the final word is kept, as fHasShadow.
            _fHasShadow = (byte) ((grbit & 0x0001));
        }

        public void Write(BinaryWriter writer)
        {
            // Written layout: two single bytes, five 16-bit values, one 8-byte double and the
            // 2-byte flag word, totalling the 22 bytes Size reports.
            writer.Write(_pst);
            writer.Write(_fAutoSplit);
            writer.Write(_split);
            writer.Write(_iSplitPos);
            writer.Write(_pcSplitPercent);
            writer.Write(_pcPie2Size);
            writer.Write(_pcGap);
            writer.Write(_numSplitValue);
            // The shadow byte becomes the whole flag word, so only bit 0 can be non-zero.
            writer.Write((short) _fHasShadow);
        }

        public BiffRec Type 
        {
            get { return BiffRec.BOPPOP; }
        }

        public int Size 
        {
            // 22 bytes is 1 + 1 + 5 × 2 + 8 + 2.
            get { return 22;}
        }
    }

    /// <summary>
    /// BopPopCustom has variable size. Specifies extra formatting information for pie charts.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class BopPopCustom : IBiff8Structure
    {
        /// <summary>
        /// The body length is supplied by the constructor and returned unchanged by Size; it is not
        /// recomputed from cxi or rggrbit.
        /// </summary>
        private int    _size;
        private ushort _cxi;
        private byte[] _rggrbit;

        public ushort cxi
        {
            get {return _cxi;}
            set
            {
                // Values above 32000 are rejected.
                if (value > 32000)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfCxiRange"));
                _cxi = value;
            }
        }

        /// <summary>
        /// The array is held by reference and written out as is, so its length decides how many
        /// bytes Write emits.
        /// </summary>
        public byte[] rggrbit
        {
            get {return _rggrbit;}
            set {_rggrbit = value;}
        }

        public BopPopCustom(int size)
        {
            _size = size;
        }

        /// <summary>
        /// After cxi, this method reads rggrbit from the reader, using the chunk count derived
        /// from cxi.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            _cxi = reader.ReadUInt16();
            // The integer division truncates before Math.Floor sees it, so the count is cxi / 8 +
            // 1: cxi 0 reads 1 byte, cxi 16 and cxi 17 both read 3 bytes.
            int numChunks = (int)Math.Floor((double)(_cxi / 8)) + 1;
            _rggrbit = reader.ReadBytes(numChunks);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_cxi);
            // The full array is written whatever its length, so the caller must keep rggrbit, cxi
            // and the constructor size consistent for the written body to match Size.
            writer.Write(_rggrbit);
        }

        public BiffRec Type 
        {
            get {return BiffRec.BOPPOPCUSTOM;}
        }

        public int Size 
        {
            // Returns the constructor value, which is correct only if it equals 2 plus the length
            // of rggrbit.
            get {return _size;}
        }
    }

    /// <summary>
    /// This structure Specifies formatting information for pie charts.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Pie : IBiff8Structure
    {
        private ushort _anStart;
        private ushort _pcDonut;
        /// <summary>
        /// Unlike most records here, the flags are kept as bools rather than 0/1 bytes.
        /// </summary>
        private bool   _fHasShadow;
        private bool   _fShowLdrLines;

        public ushort anStart 
        { 
            get { return _anStart;} 
            set
            {
                // Angles above 360 are rejected; pcDonut below has no check.
                if (value < 0 || value > 360)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.AngleOutOfRange"));
                _anStart = value;
            }
        }

        public ushort pcDonut 
        { 
            get { return _pcDonut;} 
            set  {_pcDonut = value;}
        }

        public bool fHasShadow  
        { 
            get {return _fHasShadow;} 
            set {_fHasShadow = value;}
        }

        public bool fShowLdrLines
        { 
            get { return _fShowLdrLines;} 
            set {_fShowLdrLines = value;}
        }

        public void Read (BinaryReader reader)
        {
            _anStart = reader.ReadUInt16();
            _pcDonut = reader.ReadUInt16();
            ushort flags = reader.ReadUInt16();
            // Each flag is true only when its own bit is set: 0x0003 sets both, 0x0002 sets only
            // fShowLdrLines.
            _fHasShadow = ((flags & 0x0001) == 1);
            _fShowLdrLines = ((flags & 0x0002) == 2);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_anStart);
            writer.Write(_pcDonut);
            // Builds the word from the two bools; only bits 0 and 1 can be set.
            short flags = 0;
            if (_fHasShadow) flags |= 1;
            if (_fShowLdrLines) flags |= 2;
            writer.Write(flags);
        }

        public BiffRec Type 
        {
            get { return BiffRec.PIE;}
        }

        public int Size 
        {
            // 6 bytes is anStart, pcDonut and the flag word at 2 bytes each.
            get { return 6;}
        }
    }

    /// <summary>
    /// This structure specifies formatting information for area charts.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Area : IBiff8Structure
    {
        /// <summary>
        /// The three flags occupy bits 0 to 2 of the single body word.
        /// </summary>
        private byte _fStacked;
        private byte _f100;
        private byte _fHasShadow;

        public byte fStacked 
        {
            get { return _fStacked; }
            set {_fStacked = value;}
        }

        public byte f100 
        {
            get {return _f100;} 
            set {_f100 = value;}
        }

        public byte fHasShadow 
        {
            get {return _fHasShadow;}
            set {_fHasShadow = value;}
        }

        public void Read (BinaryReader reader)
        {
            ushort grbit = reader.ReadUInt16();
            _fStacked = (byte) (grbit & 0x0001);
            _f100  = (byte) ((grbit & 0x0002) >> 1);
            // A body with f100 set but fStacked clear is rejected; at the throw, _fStacked and
            // _f100 already hold the new values while _fHasShadow keeps its old one.
            if (_fStacked == 0 && _f100 != 0)
                throw new ArgumentException(PriraLioResource.resourceManager.GetString("PriraLio.IncorrectF100Field"));
            _fHasShadow = (byte) ((grbit & 0x0004) >> 2);
        }

        public void Write(BinaryWriter writer)
        {
            // Write does not repeat the fStacked/f100 check, so property values that Read would
            // reject can still be written.
            int grbit =  _fStacked | _f100 << 1 | _fHasShadow << 2 ;
            writer.Write((short) grbit);
        }

        public BiffRec Type 
        {
            get { return BiffRec.AREA;}
        }

        public int Size 
        {
            // The body is the single 2-byte flag word.
            get { return 2;}
        }
    }

    /// <summary>
    /// This structure specifies formatting information for scatter charts.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Scatter : IBiff8Structure
    {
        private ushort _pcBubbleSizeRatio;
        private ushort _wBubbleSize;
        private byte   _fBubbles;
        private byte   _fShowNegBubbles;
        private byte   _fHasShadow;

        public ushort pcBubbleSizeRatio 
        {
            get {return _pcBubbleSizeRatio;}
            set
            {
                // Values above 300 are rejected; wBubbleSize below has no check.
                if (value < 0 || value > 300)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcBubbleSizeRatioFieldOutOfRange"));
                _pcBubbleSizeRatio = value;
            }
        }

        public ushort wBubbleSize 
        {
            get {return _wBubbleSize;}
            set {_wBubbleSize = value;}
        }

        public byte fBubbles 
        {
            get {return _fBubbles;}
            set {_fBubbles = value;}
        }

        public byte fShowNegBubbles 
        {
            get{return _fShowNegBubbles;}
            set{_fShowNegBubbles = value;}
        }

        public byte fHasShadow 
        {
            get {return _fHasShadow;}
            set {_fHasShadow = value;}
        }

        public void Read (BinaryReader reader)
        {
            _pcBubbleSizeRatio = reader.ReadUInt16();
            _wBubbleSize = reader.ReadUInt16();
            // Bits 0 to 2 map to fBubbles, fShowNegBubbles and fHasShadow; any higher bits are
            // dropped.
            ushort grbit = reader.ReadUInt16();
            _fBubbles = (byte) (grbit & 0x0001);
            _fShowNegBubbles = (byte) ((grbit & 0x0002) >> 1);
            _fHasShadow = (byte) ((grbit & 0x0004) >> 2);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_pcBubbleSizeRatio);
            writer.Write(_wBubbleSize);
            // Reverse of Read; fBubbles 1 with fHasShadow 1 gives 0x0005.
            int grbit =  _fBubbles | _fShowNegBubbles << 1 | _fHasShadow << 2;
            writer.Write((short) grbit);
        }

        public BiffRec Type 
        {
            get { return BiffRec.SCATTER;}
        }

        public int Size 
        {
            // 6 bytes is the ratio, the bubble size and the flag word at 2 bytes each.
            get { return 6;}
        }
    }

    /// <summary>
    /// Specifies formatting information for radar charts.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Radar : IBiff8Structure
    {
        private byte _fRdrAxLab;
        private byte _fHasShadow;

        public byte fRdrAxLab 
        {
            get {return _fRdrAxLab;}
            set {_fRdrAxLab = value;}
        }

        public byte fHasShadow
        {
            get {return _fHasShadow;}
            set {_fHasShadow = value;}
        }

        public void Read (BinaryReader reader)
        {
            ushort grbit = reader.ReadUInt16();
            _fRdrAxLab = (byte) (grbit & 0x0001);
            _fHasShadow = (byte) ((grbit & 0x0002) >> 1);
            // The second 16-bit word of the body is read and discarded.
            reader.ReadUInt16();
        }

        public void Write(BinaryWriter writer)
        {
            int grbit =  _fRdrAxLab | _fHasShadow << 1;
            // This is the int overload, so it emits 4 little-endian bytes: the flags in the first
            // word and zero in the second, matching Size 4 and the word Read discards.
            writer.Write(grbit);
        }

        public BiffRec Type 
        {
            get { return BiffRec.RADAR;}
        }

        public int Size 
        {
            // 4 bytes is the flag word plus the discarded second word.
            get {return 4;}
        }
    }

    /// <summary>
    /// This structure specifies formatting information for radar-area charts
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class RadarArea : IBiff8Structure
    {
        private byte _fRdrAxLab;
        private byte _fHasShadow;

        public byte fRdrAxLab 
        {
            get {return _fRdrAxLab;}
            set {_fRdrAxLab = value;}
        }

        public byte fHasShadow
        {
            get {return _fHasShadow;}
            set {_fHasShadow = value;}
        }

        public void Read (BinaryReader reader)
        {
            ushort grbit = reader.ReadUInt16();
            _fRdrAxLab = (byte) (grbit & 0x0001);
            _fHasShadow = (byte) ((grbit & 0x0002) >> 1);
            // As in Radar, the second 16-bit word is consumed and ignored.
            reader.ReadUInt16();
        }

        public void Write(BinaryWriter writer)
        {
            int grbit =  _fRdrAxLab | _fHasShadow << 1;
            // Writing an int emits 4 bytes, the flags followed by a zero word, which is what Size
            // 4 expects.
            writer.Write(grbit);
        }

        public BiffRec Type 
        {
            get { return BiffRec.RADATAREA;}
        }

        public int Size 
        {
            get {return 4;}
        }
    }

    /// <summary>
    /// This structure specifies formatting information for surface charts
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Surf : IBiff8Structure
    {
        private byte _fFillSurface;
        private byte _f3DPhongShade;

        public byte fFillSurface { get { return _fFillSurface; } set { _fFillSurface = value; } }
        public byte f3DPhongShade {get { return _f3DPhongShade; } set { _f3DPhongShade = value; } }

        public void Read(BinaryReader reader)
        {
            ushort grbit = reader.ReadUInt16();

            // Bit 0 is fFillSurface and bit 1 is f3DPhongShade; other bits are dropped.
            _fFillSurface = (byte) (grbit & 1);
            _f3DPhongShade = (byte) ((grbit & 2) >> 1);
        }

        public void Write(BinaryWriter writer)
        {
            // Reverse of Read; both flags set gives 0x0003.
            int grbit = _fFillSurface | _f3DPhongShade << 1;

            writer.Write((short) grbit);
        }

        public BiffRec Type { get { return BiffRec.SURF; } }
        public int Size { get { return 2; } }
    }

    /// <summary>
    /// Specifies that a chart document is protected and undergoing format changes.
    /// (As a result, no other CrtLink, CrtMlFrt, or CrtMlFrtContinue records exist in the chart.)
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CrtLink : IBiff8Structure
    {
        public void Read (BinaryReader reader)
        {
            // The 10 body bytes are consumed and not kept, so nothing read here survives to Write.
            reader.ReadBytes(10);
        }

        public void Write(BinaryWriter writer)
        {
            // A new byte array is zero-filled, so the written body is 10 zero bytes whatever was
            // read.
            byte[] link = new byte[10];
            writer.Write(link);
        }

        public BiffRec Type 
        {
            get { return BiffRec.CRTLINK; }
        }

        public int Size 
        {
            get { return 10; }
        }

    }

    /// <summary>
    /// SeriesList specifies the orders in which series are displayed when this chart
    /// is embedded in a workbook. This record is optional, but it must occur after 
    /// the last SERIES record and before the CHART3D record
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class SeriesList : IBiff8Structure
    {
        /// <summary>
        /// The count and the array are separate fields that nothing keeps in step; Read is the only
        /// place that sizes the array from the count.
        /// </summary>
        private ushort _cser;
        private ushort[] _rgiser;

        public ushort cser 
        {
            get { return _cser; }
            set { _cser = value; }
        }

        public ushort[] rgiser 
        {
            get { return _rgiser; }
            set {_rgiser = value; }
        }

        public void Read (BinaryReader reader)
        {
            _cser = reader.ReadUInt16();
            // The array is allocated from the count just read, so a count of 0 gives an empty
            // array and no further reads.
            _rgiser = new ushort[_cser];
            for (int i=0; i < _rgiser.Length; i++)
                _rgiser[i] = reader.ReadUInt16();
        }

        public void Write(BinaryWriter writer)
        {
            // The stored count is written, not the array length, so after setting rgiser the
            // caller must also set cser to match.
            writer.Write(_cser);
            foreach(ushort i in _rgiser)
                writer.Write(i);
        }
        
        public BiffRec Type
        {
            get {return BiffRec.SERIESLIST;}
        }

        public int Size 
        {
            // Derived from the array rather than cser; three entries give 2 + 3 × 2 = 8 bytes.
            get { return 2 + _rgiser.Length * 2; }
        }
    }

    /// <summary>
    /// Specifies 3-d attributes for a three-dimensional chart.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Chart3D : IBiff8Structure
    {
        /// <summary>
        /// Six 16-bit values precede the flag word; pcHeigh and pcGap are unsigned, the rest
        /// signed.
        /// </summary>
        private short  _anRot;
        private short  _anElev;
        private short  _pcDist;
        private ushort _pcHeigh;
        private short  _pcDepth;
        private ushort _pcGap;
        private byte   _fPerspective;
        private byte   _fCluster;
        private byte   _f3DScaling;
        private byte   _fNotPieChart;
        private byte   _fWalls2D;

        public short anRot 
        {
            get { return _anRot; }
            set
            {
                // Limited to 0 through 360 inclusive.
                if (value < 0 || value > 360)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.AnRotOutOfRange"));
                _anRot = value;
            }
        }

        public short anElev 
        {
            get { return _anElev; }
            set 
            {
                // Limited to -90 through 90 inclusive.
                if (value < -90 || value > 90)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.AnElevOutOfRange"));
                _anElev = value;
            }
        }

        public short pcDist 
        {
            get { return _pcDist; }
            set
            {
                // Limited to 0 through 200 inclusive.
                if (value < 0 || value > 200)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcDistOutOfRange"));
                _pcDist = value;
            }
        }

        public ushort pcHeigh 
        {
            get { return _pcHeigh; }
            set
            {
                // Accepts 5 through 65534; the top unsigned value 65535 is excluded.
                if (value < 5 || value >= 65535)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcHeightOutOfRange"));
                _pcHeigh = value;
            }
        }

        public short pcDepth  
        {
            get { return _pcDepth; }
            set
            {
                // Limited to 1 through 2000 inclusive.
                if (value < 1 || value > 2000)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcDepthOutOfRange"));
                _pcDepth = value;
            }
        }

        public ushort pcGap 
        {
            get { return _pcGap; }
            set
            {
                // Values above 500 are rejected.
                if(value > 500)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcGapOutOfRangeInChart3D"));
                _pcGap = value;
            }
        }

        public byte fPerspective { get { return _fPerspective; } set { _fPerspective = value; } }
        public byte fCluster { get { return _fCluster; } set { _fCluster = value; } }
        public byte f3DScaling { get { return _f3DScaling; } set { _f3DScaling = value; } }
        public byte fNotPieChart { get { return _fNotPieChart; } set { _fNotPieChart = value; } }
        public byte fWalls2D { get { return _fWalls2D; } set { _fWalls2D = value; } }

        /// <summary>
        /// Read assigns every field directly, so the range checks in the setters do not apply to
        /// values read from a stream.
        /// </summary>
        public void Read(BinaryReader reader)
        {
            _anRot = reader.ReadInt16();
            _anElev = reader.ReadInt16();
            _pcDist = reader.ReadInt16();
            _pcHeigh = reader.ReadUInt16();
            _pcDepth = reader.ReadInt16();
            _pcGap = reader.ReadUInt16();

            // Bit 3 (value 8) is neither read here nor set by Write, so it comes back as zero
            // after a round trip.
            ushort grbit = reader.ReadUInt16();
            _fPerspective = (byte) (grbit & 1);
            _fCluster = (byte) ((grbit & 2) >> 1);
            _f3DScaling = (byte) ((grbit & 4) >> 2);
            _fNotPieChart = (byte) ((grbit & 16) >> 4);
            _fWalls2D = (byte) ((grbit & 32) >> 5);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_anRot);
            writer.Write(_anElev);
            writer.Write(_pcDist);
            writer.Write(_pcHeigh);
            writer.Write(_pcDepth);
            writer.Write(_pcGap);

            // Packs bits 0, 1, 2, 4 and 5, skipping bit 3; fPerspective 1 with fWalls2D 1 gives
            // 0x0021.
            int grbit = _fPerspective | _fCluster << 1 | _f3DScaling << 2 | 
                        _fNotPieChart << 4 | _fWalls2D << 5;

            writer.Write((short) grbit);
        }

        public BiffRec Type 
        {
            get { return BiffRec.CHART3D; }
        }

        public int Size 
        {
            // 14 bytes is six 2-byte values plus the 2-byte flag word.
            get { return 14; }
        }
    }

    /// <summary>
    /// This structure specifies the position of the legend on a chart
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class Legend : IBiff8Structure
    {
        /// <summary>
        /// The four position and size values are 32-bit each and take the first 16 bytes of the
        /// body.
        /// </summary>
        private int  _x;
        private int  _y;
        private int  _dx;
        private int  _dy;
        private byte _wType;
        private byte _wSpace;
        private byte _fAutoPosition;
        /// <summary>
        /// Starts at 1 and fills bit 1 of the flag word; Read never changes it, so unless set
        /// through the property it writes as 1.
        /// </summary>
        private byte _unusedField = 1;
        private byte _fAutoPosX;
        private byte _fAutoPoxY;
        private byte _fVert;
        private byte _fWasDataTable;

        public int x { get { return _x; } set { _x = value; } }
        public int y { get { return _y; } set { _y = value; } }
        public int dx { get { return _dx; } set { _dx = value; } }
        public int dy { get { return _dy; } set { _dy = value; } }
        public byte wType { get { return _wType; } set { _wType = value; } }
        public byte wSpace { get { return _wSpace; } set { _wSpace = value; } }
        public byte fAutoPosition { get { return _fAutoPosition; } set { _fAutoPosition= value; } }
        public byte UnusedField { get { return _unusedField; } set { _unusedField = value; } }
        public byte fAutoPosX { get { return _fAutoPosX; } set { _fAutoPosX = value; } }
        public byte fAutoPoxY { get { return _fAutoPoxY; } set { _fAutoPoxY = value; } }
        public byte fVert { get { return _fVert; } set { _fVert = value; } }
        public byte fWasDataTable { get { return _fWasDataTable; } set { _fWasDataTable = value; } }

        public void Read(BinaryReader reader)
        {
            _x = reader.ReadInt32();
            _y = reader.ReadInt32();
            _dx = reader.ReadInt32();
            _dy = reader.ReadInt32();
            _wType = reader.ReadByte();
            _wSpace = reader.ReadByte();

            // Bit 1 is skipped on read; it is supplied on write from _unusedField instead of from
            // the stream.
            ushort grbit = reader.ReadUInt16();
            _fAutoPosition = (byte) (grbit & 1);
            _fAutoPosX = (byte) ((grbit & 4) >> 2);
            _fAutoPoxY = (byte) ((grbit & 8) >> 3);
            _fVert = (byte) ((grbit & 16) >> 4);
            _fWasDataTable = (byte) ((grbit & 32) >> 5);
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_x); 
            writer.Write(_y);
            writer.Write(_dx);
            writer.Write(_dy);
            // Only a writer that also implements JalneFenChartWriter5 receives the stored wType. Any
            // other writer gets the constant 3, whatever was read.
            JalneFenChartWriter5 wType = writer as JalneFenChartWriter5;
            if (wType != null)
                writer.Write(this.wType);
            else
                writer.Write((byte)3);
            // wSpace is written as read, unlike wType above.
            writer.Write(_wSpace);

            // With the defaults and every other flag clear this produces 0x0002, because
            // _unusedField contributes bit 1.
            int grbit = _fAutoPosition | _unusedField << 1 | _fAutoPosX << 2 | _fAutoPoxY << 3 | 
                        _fVert << 4 | _fWasDataTable << 5;

            writer.Write((short) grbit);
        }

        public BiffRec Type 
        {
            get { return BiffRec.LEGEND; }
        }

        public int Size 
        {
            // 20 bytes is four 4-byte values, the two single bytes and the 2-byte flag word.
            get { return 20; }
        }
    }

    /// <summary>
    /// This structure specifies the gap between a line or area chart element
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class DropBar : IBiff8Structure
    {
        private short _pcGap;

        public short pcGap 
        {
            get { return _pcGap; }
            set 
            {
                // Limited to 0 through 500 inclusive.
                if (value < 0 || value > 500)
                    throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.PcGapOutOfRangeInDropBar"));
                _pcGap = value;
            }
        }

        public void Read (BinaryReader reader)
        {
            // The stored value is taken from the stream without the setter range check.
            _pcGap = reader.ReadInt16();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_pcGap);
        }

        public BiffRec Type { get { return BiffRec.DROPBAR; } }
        /// <summary>
        /// The body is the single 16-bit gap value.
        /// </summary>
        public int Size { get { return 2; } }
    }

    /// <summary>
    /// This structure specifies the formatting for the line of a value axis or category axis of a chart.
    /// This structure can also specify formatting for an axis tick label.
    /// </summary>
    [System.CLSCompliant(false)]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class CrtLine : IBiff8Structure
    {
        private ushort _id;

        public ushort id { get { return _id; } set { _id = value; } }

        public void Read(BinaryReader reader)
        {
            // The body is a single unsigned 16-bit value, read and written unchanged.
            _id = reader.ReadUInt16();
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(_id);
        }

        public BiffRec Type { get { return BiffRec.CRTLINE; } }
        public int Size { get { return 2; } }
    }
}
