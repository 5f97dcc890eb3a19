/*
 * Reads and writes a 14-byte body of four single bytes, an 8-byte double and a 16-bit count.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for SerAuxErrBar.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class SerAuxErrBar : IBiff8Structure
	{
		//specifies the error value type
		byte sertm_; 
		ErrBarType ebsrc_;
		byte fTeeTop_;
		double numValue_;
		ushort cnum_;
		#region Properties
		public byte sertm{
			get {return sertm_;}
			set { sertm_ = value;}
		}
		public ErrBarType ebsrc{
			get {return ebsrc_;}
			set { ebsrc_ = value;}
		}
		public byte fTeeTop{
			get {return fTeeTop_;}
			set { fTeeTop_ = value;}
		}
		public double numValue{
			get {return numValue_;}
			set { numValue_ = value;}
		}
		public ushort cnum{
			get {return cnum_;}
			set { cnum_ = value;}
		}
		#endregion
		#region methods

		public void Read(BinaryReader reader)
		{
			sertm_ = reader.ReadByte();
			ebsrc_ = (ErrBarType) reader.ReadByte();
			fTeeTop_ = reader.ReadByte();
			// This byte is not stored, so whatever value was read is lost and Write always puts 1
			// here.
			reader.ReadByte();//fBarOver
			numValue_ = reader.ReadDouble();
			cnum_ = reader.ReadUInt16();
		}
		
		public void Write(BinaryWriter writer)
		{
			writer.Write(sertm_);
			writer.Write((byte)ebsrc_);
			writer.Write(fTeeTop_);
			writer.Write((byte)1); //default value of fBarOver is true
			writer.Write(numValue_);
			writer.Write(cnum_);
		}
		#endregion

		#region IBiff8Structure Members

		public BiffRec Type
		{
			get{ return BiffRec.SERAUXERRBAR ;}
		}

		public int Size
		{
			get {
				// 4 single bytes + 8 for the double + 2 for the count = 14.
				return (	1
					+	1
					+	1
					+	1
					+	8
					+	2);		
			}
		}
		#endregion
	}
}
