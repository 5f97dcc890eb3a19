using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// 2.4.352 TXO
	/// Specifies a text box in a subsequent NOTE record. This record also stores the first
	/// 255 characters of the text in the text box, excluding line breaks. If the text box contains
	/// formatting runs, the formatting is stored separately in one or more subsequent CONTINUE
	/// records.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(
		 System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class TXO : IBiff8Structure
	{
		#region Property

		private Int32 _cmo_ot;
		private Byte _hAlignment; //eHAlignment
		private Byte _vAlignment; //eVAlignment
		private Boolean _fLockText;
		private Boolean _fJustLast;
		private Boolean _fSecretEdit;
		private UInt16 _rot;
		private ControlInfo _controlInfo;
		private UInt16 _cchText;
		private UInt16 _cbRuns;
		private UInt16 _ifntEmpty;
		private ObjFmla _fmla;

		/// <param name="cmo_ot"></param>
		public TXO(Int32 cmo_ot)
		{
			// Must be fixed before Read, since it decides how the six bytes after rot are parsed.
			this.cmo_ot = cmo_ot;
		}

		/// <summary>
		/// Gets added object type. The value must be the same as cmo_ot in OBJ.
		/// </summary>
		public Int32 cmo_ot
		{
			get { return _cmo_ot; }
			private set { _cmo_ot = value; }
		}

		/// <summary>
		/// Gets or sets horizontal alignment - 0==Left
		/// </summary>
		public Byte hAlignment
		{
			get { return _hAlignment; }
			set { _hAlignment = value; }
		}

		/// <summary>
		/// Gets or sets vertical alignment - 0==Top
		/// </summary>
		public Byte vAlignment
		{
			get { return _vAlignment; }
			set { _vAlignment = value; }
		}

		/// <summary>
		/// Gets or sets if text is locked when sheet is password-protected
		/// </summary>
		public Boolean fLockText
		{
			get { return _fLockText; }
			set { _fLockText = value; }
		}

		/// <summary>
		/// Gets or sets if last formatting run is omitted
		/// </summary>
		public Boolean fJustLast
		{
			get { return _fJustLast; }
			set { _fJustLast = value; }
		}
		
		/// <summary>
		/// Gets or sets if default behavior for host is to use inplace editing
		/// </summary>
		public Boolean fSecretEdit
		{
			get { return _fSecretEdit; }
			set { _fSecretEdit = value; }
		}

		/// <summary>
		/// Gets or sets
		/// </summary>
		public UInt16 rot
		{
			get { return _rot; }
			set { _rot = value; }
		}

		/// <summary>
		/// Gets or sets ControlInfo structure, which specifies the properties of an embedded ActiveX control.
		/// </summary>
		public ControlInfo controlInfo
		{
			get { return _controlInfo; }
			set { _controlInfo = value; }
		}

		/// <summary>
		/// Gets or sets
		/// </summary>
		public UInt16 cchText
		{
			get { return _cchText; }
			set { _cchText = value; }
		}

		/// <summary>
		/// Gets or sets
		/// </summary>
		public UInt16 cbRuns
		{
			get { return _cbRuns; }
			set { _cbRuns = value; }
		}

		/// <summary>
		/// Gets or sets
		/// </summary>
		public UInt16 ifntEmpty
		{
			get { return _ifntEmpty; }
			set { _ifntEmpty = value; }
		}

		public ObjFmla fmla
		{
			get { return _fmla; }
			set { _fmla = value; }
		}

		#endregion

		#region IBiff8Structure Members

		#region Methods

		/// <summary>
		/// Reads the structure.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			UInt16 flag = reader.ReadUInt16();	// Alignment of text (bit-mapped)
			// Bits 1 to 3 give horizontal alignment and bits 4 to 6 vertical; a flag of 0x0012
			// gives hAlignment 1 and vAlignment 1.
			hAlignment = (Byte)((flag & 0b_0000_0000_0000_1110 /*3bits>>1*/) >> 1);
			vAlignment = (Byte)((flag & 0b_0000_0000_0111_0000 /*3bits>>4*/) >> 4);
			fLockText = ((flag & 0b_0000_0010_0000_0000) == 0b_0000_0010_0000_0000);
			fJustLast = ((flag & 0b_0100_0000_0000_0000) == 0b_0100_0000_0000_0000);
			fSecretEdit = ((flag & 0b_1000_0000_0000_0000) == 0b_1000_0000_0000_0000);
			rot = reader.ReadUInt16();
			// For object types 0, 5, 7, 11, 12 and 14 those six bytes are kept as ControlInfo; for
			// the others they are skipped as a reserved word and dword.
			if (cmo_ot != 0 && cmo_ot != 5 &&
				cmo_ot != 7 && cmo_ot != 11 &&
				cmo_ot != 12 && cmo_ot != 14)
			{
				reader.ReadUInt16();// unused
				reader.ReadUInt32(); //0
			}
			else
			{
				controlInfo = new ControlInfo();
				controlInfo.Read(reader);
			}
			cchText = reader.ReadUInt16();
			cbRuns = reader.ReadUInt16();
			ifntEmpty = reader.ReadUInt16();
			fmla = new ObjFmla(false);
			fmla.Read(reader);
		}
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{//Write
			UInt16 flag = 0x0000;
			// Alignments are not masked, so values above 7 would spill into neighbouring flag
			// bits.
			flag |= (UInt16)(hAlignment << 1);
			flag |= (UInt16)(vAlignment << 4);
			if (fLockText) flag |= 0b_0000_0010_0000_0000;
			if (fJustLast) flag |= 0b_0100_0000_0000_0000;
			if (fSecretEdit) flag |= 0b_1000_0000_0000_0000;
			writer.Write(flag);
			writer.Write(rot);
			// Either branch writes six bytes, keeping Size's fixed 6 correct.
			if (controlInfo == null)
			{
				writer.Write((UInt16)0);// reserved1
				writer.Write((UInt32)0);// reserved2
			}
			else
			{
				controlInfo.Write(writer);
			}
			writer.Write(cchText);
			writer.Write(cbRuns);
			writer.Write(ifntEmpty);
			// fmla must be set (by Read or by the caller) before writing, and Size relies on it
			// too.
			fmla.Write(writer);
		}

		/// <summary>
		/// Gets the type of the record = BiffRec.TXO
		/// </summary>
		public BiffRec Type
		{
			get { return (BiffRec.TXO); }
		}

		/// <summary>
		/// Gets the size of the record
		/// </summary>
		public Int32 Size
		{
			get
			{
				return
					2 +    //flag
					2 + //rot
					6 + //controlInfo
					2 +    //cchText
					2 + //cbRuns
					2 + //ifntEmpty
					fmla.Size
					;
			}
		}

		#endregion

		#endregion
	}

	[System.ComponentModel.EditorBrowsableAttribute(
			System.ComponentModel.EditorBrowsableState.Never)]
	public class ControlInfo : UndefinedBiff8Structure
	{
		/// <summary>
		/// A fixed six-byte opaque block with no record type of its own.
		/// </summary>
		public ControlInfo() : base(6, (0x0000))
		{
		}
	}
}
