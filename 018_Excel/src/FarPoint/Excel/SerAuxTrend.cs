/*
 * Reads and writes a fixed 28-byte body: a type byte, an order byte, three 8-byte doubles and two
 * single-byte switches.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for SerAuxTrend.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class SerAuxTrend : IBiff8Structure
	{
		TrendLineType regt_;
		byte ordUser_;
		double numIntercept_;
		bool fEquation_;
		bool fRSquared_;
		double numForeCast_;
		double numBackCast_;
		#region Properties
		public TrendLineType regt{
			get {return regt_;}
			set { regt_ = value;}
		}
		public byte ordUser{
			get {return ordUser_;}
			set { ordUser_ = value;}
		}
		public double numIntercept{
			get {return numIntercept_;}
			set { numIntercept_ = value;}
		}
		public bool fEquation{
			get {return fEquation_;}
			set { fEquation_ = value;}
		}
		public bool fRSquared{
			get {return fRSquared_;}
			set { fRSquared_ = value;}
		}
		public double numForeCast{
			get {return numForeCast_;}
			set { numForeCast_ = value;}
		}
		public double numBackCast{
			get {return numBackCast_;}
			set { numBackCast_ = value;}
		}
		#endregion
		#region methods
		public void Read(BinaryReader reader)
		{
			regt_ = (TrendLineType) reader.ReadByte();
			ordUser_ = reader.ReadByte();
			numIntercept_ = reader.ReadDouble();
			// Only bit 0 of each switch byte counts, so any other set bits are dropped and the
			// byte is written back as exactly 0 or 1.
			fEquation_ = (reader.ReadByte() & 1) == 1;
			fRSquared_ = (reader.ReadByte() & 1) == 1;
			numForeCast_ = reader.ReadDouble();
			numBackCast_ = reader.ReadDouble();
		}
		
		public void Write(BinaryWriter writer)
		{
			// The enum value is narrowed to one byte, so only values up to 255 survive a write.
			writer.Write((byte)regt_);
			writer.Write(ordUser_);
			writer.Write(numIntercept_);
			if(fEquation_) writer.Write((byte)1);
			else writer.Write((byte)0);
			if(fRSquared_) writer.Write((byte)1);
			else writer.Write((byte)0);
			writer.Write(numForeCast_);
			writer.Write(numBackCast_);
		}
		#endregion
		#region IBiff8Structure Members
		public BiffRec Type
		{
			get{ return BiffRec.SERAUXTREND ;}
		}

		public int Size
		{
			get {
				// 1 + 1 for the type and order bytes, 3 × 8 for the doubles, and 1 + 1 for the
				// switches = 28.
				return (	1
					+	1
					+	8
					+	1
					+	1
					+	8
					+	8);
			}
		}
		#endregion
	}
}
