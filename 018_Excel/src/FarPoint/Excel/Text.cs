/*
 * Reads and writes the layout of a chart text item: alignment bytes, background mode, an RGB
 * colour, four 32-bit position and size values, a flag word, a palette index, a word holding a
 * 4-bit field and a 2-bit reading order, and a rotation. Flags are kept as separate bytes holding
 * 0 or 1, and Write shifts them back into the same bit positions Read took them from. The text
 * colour is reached through ColorPalette, which converts between the stored index and a
 * System.Drawing colour.
 */
using System;
using System.IO;
namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for Text.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class Text : IBiff8Structure
	{
		byte at_, vat_;
		ushort wBkgMode_;
		LongRGB rgbText_;
		int x_, y_, dx_, dy_; 
		byte fAutoColor_, fShowKey_, fShowValue_, fAutoText_,fGenerated_, fDelete_;
		byte fAutoMode_, fShowLabelAndPerc_, fShowPercent_, fShowBubbleSizes_, fShowLabel_;
		short icvText_;
		byte dlp_, iReadingOrder_;
		ushort trot_;

		#region Properties
		public byte at{
			get {return at_;}
			set { at_ = value;}
		}
		public byte vat{
			get {return vat_;}
			set { vat_ = value;}
		}
		public ushort wBkgMode{
			get {return wBkgMode_;}
			set { wBkgMode_ = value;}
		}
		public LongRGB rgbText{
			get {return rgbText_;}
			set { rgbText_ = value;}
		}
		public int x{
			get {return x_;}
			set { 
				// Accepts any value, since no int is both negative and above 0x7FFF.
				if (value< 0 && value> 0x7FFF) 
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange"));
				else x_ = value;
			}
		}
		public int y{
			get {return y_;}
			set { 
				if (value< 0 && value> 0x7FFF) 
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange"));
				else y_ = value;
			}
		}
		public int dx{
			get {return dx_;}
			set { 
				if (value< 0 && value> 0x7FFF) 
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange"));
				else dx_ = value;
			}
		}
		public int dy{
			get {return dy_;}
			set { 
				if (value< 0 && value> 0x7FFF) 
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange"));
				else dy_ = value;
			}
		}
		public byte fAutoColor{
			get {return fAutoColor_;}
			set { fAutoColor_ = value;}
		}
		public byte fShowKey{
			get {return fShowKey_;}
			set { fShowKey_ = value;}
		}
		public byte fShowValue{
			get {return fShowValue_;}
			set { fShowValue_ = value;}
		}
		public byte fAutoText{
			get {return fAutoText_;}
			set { fAutoText_ = value;}
		}
		public byte fGenerated{
			get {return fGenerated_;}
			set { fGenerated_ = value;}
		}
		public byte fDelete{
			get {return fDelete_;}
			set { fDelete_ = value;}
		}
		public byte fAutoMode{
			get {return fAutoMode_;}
			set { fAutoMode_ = value;}
		}
		public byte fShowLabelAndPerc{
			get {return fShowLabelAndPerc_;}
			set { fShowLabelAndPerc_ = value;}
		}
		public byte fShowPercent{
			get {return fShowPercent_;}
			set { fShowPercent_ = value;}
		}
		public byte fShowBubbleSizes{
			get {return fShowBubbleSizes_;}
			set { fShowBubbleSizes_ = value;}
		}
		public byte fShowLabel{
			get {return fShowLabel_;}
			set { fShowLabel_ = value;}
		}
		public System.Drawing.Color icvTextColor{
			get {
				return ColorPalette.GetSystemColor (icvText_);
			}
			// Stores the palette index that ColorPalette.GetColorIndex returns for the colour,
			// passing 0 as its second argument. The getter maps the index back through
			// GetSystemColor.
			set {icvText_ = (short)ColorPalette.GetColorIndex(value, 0);}
		}
		public byte dlp{
			get { return dlp_;}
			set { dlp_ = value;}
		}
		public byte iReadingOrder{
			get {return iReadingOrder_;}
			set { iReadingOrder_ = value;}
		}
		public ushort trot{
			get {return trot_;}
			set { trot_ = value;}
		}
		#endregion
		#region methods
		public void Read(BinaryReader reader)
		{
			at_ = reader.ReadByte();
			vat_ = reader.ReadByte();
			wBkgMode_ = reader.ReadUInt16();
			// A new LongRGB is always created on Read, so rgbText is non-null after any successful
			// read.
			rgbText_ = new LongRGB();
			rgbText_.Read(reader);
			x_ = reader.ReadInt32();
			y_ = reader.ReadInt32();
			dx_ = reader.ReadInt32();
			dy_ = reader.ReadInt32();
			
			// Bits 3 and 8 to 10 are not kept and come back as 0. For example, 0x0804 sets
			// fShowValue (bit 2) and fShowLabelAndPerc (bit 11).
			short val = reader.ReadInt16();
			fAutoColor_			= (byte) (val & 1);
			fShowKey_			= (byte) ((val & 2) >> 1);
			fShowValue_			= (byte) ((val & 4) >> 2);
			fAutoText_			= (byte) ((val & 16) >> 4);
			fGenerated_			= (byte) ((val & 32) >> 5);
			fDelete_			= (byte) ((val & 64) >> 6);
			fAutoMode_			= (byte) ((val & 128) >> 7);
			fShowLabelAndPerc_	= (byte) ((val & 2048) >> 11);
			fShowPercent_		= (byte) ((val & 4096) >> 12);
			fShowBubbleSizes_	= (byte) ((val & 8192) >> 13);
			fShowLabel_			= (byte) ((val & 16384) >> 14);


			icvText_ = reader.ReadInt16();
			val = reader.ReadInt16();
			// dlp is the low 4 bits. The reading order is bits 14 and 15.
			dlp_ = (byte) (val & 15);
			// For example, 0xC005 gives dlp 5 and reading order 3.
			iReadingOrder_ = (byte) ((val & 49152) >> 14);
			trot_ = reader.ReadUInt16();
		}
		
		public void Write(BinaryWriter writer)
		{
			writer.Write(at_);
			writer.Write(vat_);
			writer.Write(wBkgMode_);
			if(rgbText_ != null) rgbText_.Write(writer);
			writer.Write(x_);
			writer.Write(y_);
			writer.Write(dx_);
			writer.Write(dy_);

			int val = 0;
			// Each flag is shifted by its bit number, so each must be 0 or 1; the highest bit used
			// is 14, so the result fits in the 16 bits written.
			val = fAutoColor_
				| (fShowKey_ << 1 )
				| (fShowValue_ << 2 )
				| (fAutoText_ << 4 )
				| (fGenerated_ << 5 )
				| (fDelete_ << 6 )
				| (fAutoMode_ << 7 )
				| (fShowLabelAndPerc_ << 11 )
				| (fShowPercent_ << 12 )
				| (fShowBubbleSizes_ << 13 )
				| (fShowLabel_ << 14 );
			// The cast keeps the low 16 bits. For the second word, reading order 3 gives 0xC000,
			// which becomes a negative short with the same bytes.
			writer.Write((short)val);
			writer.Write(icvText_);
			val = 0;
			val |= dlp_ ;
			// Write shifts iReadingOrder by 14 to match Read. Through the shown code it only ever
			// holds 0 to 3.
			val |= (iReadingOrder_ << 14);
			writer.Write((short)val);
			writer.Write(trot_);
		}
		#endregion

		#region IBiff8Structure Members

		public FarPoint.Excel.BiffRec Type
		{
			get{ return BiffRec.TEXT;}
		}

		public int Size
		{
			// 4 for the alignment bytes and background mode, plus the RGB size, 4 × 4 for the
			// position values, and 4 × 2 for the flag word, colour index, dlp word and rotation.
			// rgbText must be set, or this throws.
			get { return 4 + rgbText_.Size
				    + 4
					+ 4
					+ 4
					+ 4
					+ 2
					+ 2
					+ 2
					+ 2;
			}
		}

		#endregion
	}
}
