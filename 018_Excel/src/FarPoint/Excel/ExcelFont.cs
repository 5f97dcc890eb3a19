using System;
using System.IO;
using System.Drawing;

namespace FarPoint.Excel
{
	/// <summary>
	/// Font record. Corresponds to System.Drawing.Font, except for Color.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(
		 System.ComponentModel.EditorBrowsableState.Never)]
	public class ExcelFont : IBiff8Structure, ICloneable
	{
		private const Single UNITS_PER_POINT = 20f;

		public ExcelFont()
		{
		}
		/// <param name="familyName"></param>
		/// <param name="fontSize"></param>
		public ExcelFont(String familyName, Single fontSize)
			: this(familyName, 
				fontSize, 
				false,		//bold
				false,		//italic
				false,		//underline
				false,		//strikeout
				0,			//bFamily
				0)			//bCharSet
		{
		}

		/// <param name="familyName"></param>
		/// <param name="fontSize"></param>
		/// <param name="bold"></param>
		/// <param name="italic"></param>
		/// <param name="underline"></param>
		/// <param name="strikeout"></param>
		public ExcelFont(String familyName, 
			Single fontSize, 
			Boolean bold, 
			Boolean italic, 
			Boolean underline, 
			Boolean strikeout)
			: this(familyName, 
				fontSize,
				bold, 
				italic, 
				underline, 
				strikeout,
				0,	//bFamily,
				0	//bCharSet,
				)
		{
		}

		/// <param name="familyName"></param>
		/// <param name="fontSize"></param>
		/// <param name="bold"></param>
		/// <param name="italic"></param>
		/// <param name="underline"></param>
		/// <param name="strikeout"></param>
		/// <param name="family"></param>
		/// <param name="charSet"></param>
		public ExcelFont(String familyName, 
			Single fontSize, 
			Boolean bold, 
			Boolean italic, 
			Boolean underline, 
			Boolean strikeout,
			Byte family,
			Byte charSet
			)
		{
			// The font name is always stored as two-byte characters, whatever text is given.
			fontName = new ShortXLUnicodeString();
			fontName.fHighByte = true;
 			fontName.Text = familyName;
 			//
			this.dyHeight = (Int16)(fontSize * UNITS_PER_POINT);
			//
			if (bold)
				this.bls = 700 /*bold*/;
			else
				this.bls = 400 /*normal*/;
			//
			this.fItalic = italic;
			//
			if (underline)
				this.uls = (Byte)underlineType.underlineSingle;
			//
			this.fStrikeOut = strikeout;
			//
			this.bFamily = family;
			//
			this.bCharSet = charSet;
		}


		/// <summary>
		/// Gets FamilyName
		/// </summary>
		public String FamilyName { get { return (fontName != null ? fontName.Text : null); } }
		/// <summary>
		/// Gets FontSize. Returns font size as float (point valiant)
		/// </summary>
		public Single FontSize { 
			// Inverse of the constructor scaling: 220 reads back as 11.
			get { return dyHeight / UNITS_PER_POINT; } 
		}
		/// <summary>
		/// Gets if the font is bold
		/// </summary>
		public Boolean Bold { get { return (bls == 700); } }
		/// <summary>
		/// Gets if the font is italic
		/// </summary>
		public Boolean Italic { get { return fItalic; } }
		/// <summary>
		/// Gets if the font is underlined
		/// </summary>
		public Boolean Underline { get { return (uls != (Byte)underlineType.none); } }
		/// <summary>
		/// Gets if the font is striked out
		/// </summary>
		public Boolean Strikeout { get { return fStrikeOut; } }
		public Boolean Outline { get { return fOutline; } }
		public Boolean Shadow { get { return fShadow; } }
		public Boolean Condense { get { return fCondense; } }
		public Boolean Extend { get { return fExtend; } }
		/// <summary>
		/// Color is not read or written by this record; it exists only in memory and still takes
		/// part in Equals.
		/// </summary>
		public Color? Color { get; set; }
		public Int16 dyHeight { get; set; }
		public Boolean fItalic { get; set; }
		public Boolean fStrikeOut { get; set; }
		public Boolean fOutline { get; set; }
		public Boolean fShadow { get; set; }
		public Boolean fCondense { get; set; }
		public Boolean fExtend { get; set; }
		public Int16 icv { get; set; }
		public Int16 bls { get; set; }
		public Int16 sss { get; set; }
		public Byte uls { get; set; }
		public Byte bFamily { get; set; }
		public Byte bCharSet { get; set; }
		public ShortXLUnicodeString fontName { get; set; }

		//--------
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if(!(obj is ExcelFont)) return(false);
			ExcelFont f = (ExcelFont)obj;
			// Color and the family name are compared here, and fontName's string flag is not, so
			// two records can differ in bytes and still be equal.
			if(
				f.Color      == this.Color
				&& f.dyHeight    == this.dyHeight
				&& f.fItalic     == this.fItalic
				&& f.fStrikeOut  == this.fStrikeOut
				&& f.fOutline    == this.fOutline
				&& f.Shadow      == this.fShadow
				&& f.fCondense   == this.fCondense
				&& f.fExtend     == this.fExtend
				&& f.icv         == this.icv
				&& f.bls         == this.bls
				&& f.sss         == this.sss
				&& f.uls         == this.uls
				&& f.bFamily     == this.bFamily
				&& f.bCharSet    == this.bCharSet
				&& f.FamilyName  == this.FamilyName
				)
			{
				return(true);
			}
			return(false);
		}
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Built from values that Equals compares, so equal fonts hash alike.
			unchecked
			{
				int hash = this.dyHeight;
				hash = hash * 31 + this.bls;
				hash = hash * 31 + (this.FamilyName != null ? this.FamilyName.GetHashCode() : 0);
				return(hash);
			}
		}
		#region IBiff8Structure Members

		void IBiff8Structure.Read(BinaryReader r)
		{//Read
			this.dyHeight     = r.ReadInt16();//0086h;2
			// Bits 0x02 to 0x80 map to attributes; bits 0x01 and 0x04 are dropped on read and
			// written back as zero.
			Byte fontFlags    = r.ReadByte();//008Ah;1
			this.fItalic      = (0x02 == (fontFlags & 0x02));
			this.fStrikeOut   = (0x08 == (fontFlags & 0x08));
			this.fOutline     = (0x10 == (fontFlags & 0x10));
			this.fShadow      = (0x20 == (fontFlags & 0x20));
			this.fCondense    = (0x40 == (fontFlags & 0x40));
			this.fExtend      = (0x80 == (fontFlags & 0x80));
			// Reserved byte, skipped here and always written as zero.
			r.ReadByte();//008Bh;1
			this.icv          = r.ReadInt16();//008Ch;2
			this.bls          = r.ReadInt16();//008Eh;2
			this.sss          = r.ReadInt16();//0090h;2
			this.uls          = r.ReadByte();//0092h;1
			this.bFamily      = r.ReadByte();//0093h;1
			this.bCharSet     = r.ReadByte();//0094h;1
			// Reserved byte before the name, skipped on read and written back as zero.
			r.ReadByte();//0095h;1
			this.fontName     = new ShortXLUnicodeString();
			this.fontName.Read(r);//0096h;variable
		}
		void IBiff8Structure.Write(BinaryWriter w)
		{//Write
			w.Write(this.dyHeight);//0086h;2
			Byte fontFlags = 0x00;
			if(this.fItalic) fontFlags |= 0x02;
			if(this.fStrikeOut) fontFlags |= 0x08;
			if(this.fOutline) fontFlags |= 0x10;
			if(this.fShadow) fontFlags |= 0x20;
			if(this.fCondense) fontFlags |= 0x40;
			if(this.fExtend) fontFlags |= 0x80;
			w.Write(fontFlags);//008Ah;1
			w.Write((Byte)0x00);//008Bh;1
			w.Write(this.icv);//008Ch;2
			w.Write(this.bls);//008Eh;2
			w.Write(this.sss);//0090h;2
			w.Write(this.uls);//0092h;1
			w.Write(this.bFamily);//0093h;1
			w.Write(this.bCharSet);//0094h;1
			w.Write((Byte)0);//0095h;1
			this.fontName.Write(w);//0096h;variable
			return;
		}
		BiffRec IBiff8Structure.Type{ get { return (BiffRec.FONT); } }
		Int32 IBiff8Structure.Size{ get { 
			// 14 fixed bytes plus the name. The flags are counted as 2 because the flag byte and
			// the reserved byte after it are written together.
			return 
				2 + //dyHeight
				2 + //flag
				2 + //icv
				2 + //bls
				2 + //sss
				1 + //uls
				1 + //bFamily
				1 + //bCharSet
				1 + //reserver
				fontName.Size //fontName
				;
		} }

		#endregion

		#region ICloneable Members
		/// <returns></returns>
		public object Clone()
		{
			ExcelFont other = (ExcelFont)base.MemberwiseClone();
			// The name is cloned so the copy does not share the string object; its byte buffer is
			// still shared.
			other.fontName = (ShortXLUnicodeString)fontName.Clone();
			return(other);
		}

		#endregion
	}
}
