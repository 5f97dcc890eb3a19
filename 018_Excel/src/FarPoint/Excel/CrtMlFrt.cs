/*
 * Handles a record made of a header, a 32-bit byte count, a token chain of that many bytes and a
 * trailing 32-bit record count. The total record size passed to the constructor is used in Read to
 * limit a byte count that is too large.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for CrtMlFrt.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class CrtMlFrt : IBiff8Structure
	{
		FrtHeader frtHeader_;
		int cb_;
		XmlTkChain xmltkChain_;
		int size_;



		/// <summary>
		/// Initializes a new instance of the FarPoint.Excel.CrtMlFrt class .
		/// </summary>
		public CrtMlFrt(int size)
		{
			// size_ is the total length of the record body, used only to bound cb_ during Read.
			size_ = size;
		}
		#region Properties
		public FrtHeader frtHeader{
			get {return frtHeader_;}
			set { frtHeader_ = value;}
		}
		public int cb{
			get {return cb_;}
			set { 
				// Any value above Int32.MaxValue - 20 throws; smaller values, including negative
				// ones, are accepted.
				if (value > (Int32.MaxValue - 20))
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.ValueOutOfRange")); 
				else cb_ = value;
			}
		}
		public XmlTkChain xmltkChain{
			get {return xmltkChain_;}
			set { xmltkChain_ = value;}
		}
		#endregion
		#region IBiff8Structure Members

		public void Read(BinaryReader reader)
		{
			frtHeader_ = new FrtHeader();
			frtHeader_.Read(reader);


			//read Size
			cb_ = reader.ReadInt32();
			// A count at or above the record size is replaced by what remains after the header and
			// the two 32-bit fields (cb and cRecords). For example, with size_ 100 and a declared
			// cb of 120, cb becomes 92 - frtHeader_.Size.
			if( cb_ >= size_) 
				cb_ = size_-frtHeader_.Size-8;
				
			// The chain is told its byte length up front, so it must be built after cb_ has been
			// limited.
			xmltkChain_ = new XmlTkChain(cb_);
			xmltkChain_.Read(reader);

			//cRecords
			reader.ReadInt32();
		}

		public void Write(BinaryWriter writer)
		{
			if(frtHeader_ != null) frtHeader_.Write(writer);
			writer.Write(cb_);
			if(xmltkChain_ != null) xmltkChain_.Write(writer);
			// The record count is always written as 0, whatever value Read consumed.
			writer.Write(0); //cRecords
		}

		public BiffRec Type
		{
			get {	return BiffRec.CRTMLFRT;	}
		}

		public int Size
		{
			get	{ return 20 	+ xmltkChain_.Size;	}
		}
		#endregion
	}
}
