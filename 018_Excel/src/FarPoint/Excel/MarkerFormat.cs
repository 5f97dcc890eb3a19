/*
 * Reads and writes marker appearance: two RGB colours, the marker type, a flag word, two palette
 * indexes and a size. The colour properties translate between stored palette indexes and
 * System.Drawing colours through ColorPalette, and some index values are read back as Color.Empty.
 * SetForeColor and SetBackColor are meant to be called in that order, because SetBackColor copies
 * the foreground index.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for MarkerFormat.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class MarkerFormat : IBiff8Structure
	{
		/// <summary>
		/// Index values that icvForeColor and icvBackColor report as Color.Empty rather than a
		/// palette colour.
		/// </summary>
		const int AUTORCID = 32;
		const int AUTOFCID = 77;
		const int AUTOBCID = 78;

		LongRGB rgbFore_, rgbBack_;
		MarkerType imk_;
		bool fAuto_; 
		byte fNotShowInt_, fNotShowBrd_;
		short icvForeColor_, icvBackColor_;
		uint minSize_;
		#region Properties
		public LongRGB rgbFore{
			get {return rgbFore_;}
			set { rgbFore_ = value;}
		}
		public LongRGB rgbBack{
			get {return rgbBack_;}
			set { rgbBack_ = value;}
		}
		public MarkerType imk{
			get {return imk_;}
			set { imk_ = value;}
		}
		public bool fAuto{
			get {return fAuto_;}
			set { fAuto_ = value;}
		}
		public byte fNotShowInt{
			get {return fNotShowInt_;}
			set { fNotShowInt_ = value;}
		}
		public byte fNotShowBrd{
			get {return fNotShowBrd_;}
			set { fNotShowBrd_ = value;}
		}
		public System.Drawing.Color icvForeColor{
			get {
				// Either of two stored values means no explicit colour, so Empty is returned; any
				// other value is looked up in the palette.
				if((icvForeColor_ == AUTOFCID)|| (icvForeColor_ == AUTORCID))
					return System.Drawing.Color.Empty;
				else
					return ColorPalette.GetSystemColor (icvForeColor_);
			}
			// The second argument is passed through to ColorPalette.GetColorIndex; what it does
			// there is decided by that method.
			set {icvForeColor_ = (short)ColorPalette.GetColorIndex(value, AUTORCID); }
		}
		internal void SetForeColor(System.Drawing.Color color, int offset)
		{
			// The palette slot comes from the offset; for example, offset 3 gives index 35. An
			// empty colour is replaced by the palette colour at that slot before the index is
			// worked out.
			int index = AUTORCID + offset;//32 + offset
			if (color.IsEmpty)
				color = ColorPalette.GetSystemColor(index);
			if (rgbFore_ == null) rgbFore_ = new LongRGB();
			this.rgbFore_.color = color;
			 icvForeColor_ = (short)ColorPalette.GetColorIndex(color, index);
		}
		public System.Drawing.Color icvBackColor{
			get {
				if(icvBackColor_ == AUTOBCID)
					return System.Drawing.Color.Empty;
				else
					return ColorPalette.GetSystemColor (icvBackColor_);
			}
			set { icvBackColor_ = (short)ColorPalette.GetColorIndex(value, AUTOBCID);}
		}
		internal void SetBackColor(System.Drawing.Color color)
		{
			 // The back index is copied from the current foreground index, so SetForeColor must
			 // run first. The colour argument changes only the RGB value, not the stored index.
			 icvBackColor_ = icvForeColor_;
			if (rgbBack_ == null)
				rgbBack_ = new LongRGB();

			rgbBack_.color = color;
		}

		public uint minSize{
			get { return minSize_;}
			set { minSize_ = value;}
		}
		#endregion

		#region methods
		public void Read(BinaryReader reader)
		{
			rgbFore_ = new LongRGB();
			rgbFore_.Read(reader);
			
			rgbBack_ = new LongRGB();
			rgbBack_.Read(reader);
			
			// The 16-bit value is read unsigned and then narrowed to short before the enum cast.
			imk_ = (MarkerType) (short) reader.ReadUInt16();
			
			short val = reader.ReadInt16();
			
			// Only bits 0, 4 and 5 are kept; other bits are written back as 0.
			fAuto_			= (val & 1) == 1;
			fNotShowInt_	= (byte) ((val & 16) >> 4);
			fNotShowBrd_	= (byte)((val & 32) >> 5);
			
			icvForeColor_	= reader.ReadInt16();
			icvBackColor_	= reader.ReadInt16();
			minSize_		= reader.ReadUInt32();
		}
		
		public void Write(BinaryWriter writer)
		{
			if(rgbFore_ != null) rgbFore_.Write(writer);
			if(rgbBack_ != null) rgbBack_.Write(writer);
			

			writer.Write((short)imk_);
			int val = 0;
			if(fAuto_)
				val |= 1;
			// The byte flags are shifted unchecked, so each must be 0 or 1 to stay in its own bit.
			val |= fNotShowInt_ << 4;
			val |= fNotShowBrd_ << 5;
			writer.Write((short)val);
			
			writer.Write(icvForeColor_);
			writer.Write(icvBackColor_);
			writer.Write(minSize_);
		}
		#endregion
		#region IBiff8Structure Members

		public BiffRec Type
		{
			get{ return BiffRec.MARKERFORMAT ;}
		}
			
		public int Size
		{
			// Both RGB fields must be set, or this throws; Write skips them when null, so Size and
			// Write agree only when both are present.
			get { return rgbFore_.Size + rgbBack_.Size
				+ 2 // + sizeof(imk_)
				+ 2 // + sizeof(bit fields)
				+ 2 // + sizeof(icvForeColor_);
				+ 2 // + sizeof(icvBackColor_);
				+ 4; // + sizeof(minSize_);
			}
		}
		#endregion	
	}
}
