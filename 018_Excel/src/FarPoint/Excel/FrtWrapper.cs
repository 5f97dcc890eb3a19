/*
 * Wraps another BIFF record behind an old-style header so it can be stored inside this record.
 * Reading keeps the inner record as raw bytes, with its type and length, in an
 * UndefinedBiff8Structure. Writing rebuilds the inner record header from the wrapped record's Type
 * and Size and then pads short payloads with zeros to 4 bytes. Size applies the same padding rule,
 * so it matches what Write emits.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for FrtWrapper.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class FrtWrapper : IBiff8Structure
	{
		FrtHeaderOld frtHOld_;
		IBiff8Structure wrappedRecord_;
		byte [] frtWrapperPadding_;

		#region Properties
		public FrtHeaderOld FrtHOld{
			get {return frtHOld_;}
			set { frtHOld_ = value;}
		}
		public IBiff8Structure WrappedRecord
		{
			get {return wrappedRecord_;}
			set { wrappedRecord_ = value;}
		}
	
		public byte [] FrtWrapperPadding
		{
			get	{ return frtWrapperPadding_; }
			set { frtWrapperPadding_ = value; }
		}
		#endregion


		#region IBiff8Structure Members
		public void Read(BinaryReader reader)
		{
			frtHOld_ = new FrtHeaderOld();
			frtHOld_.Read(reader);

			BiffRecordHeader fHeader = new BiffRecordHeader();
			fHeader.Read(reader);

			// Reads exactly the length named by the inner header, so the stream ends up right
			// after the wrapped payload.
			byte [] tempArr = reader.ReadBytes(fHeader.Length);
			wrappedRecord_ = new UndefinedBiff8Structure(fHeader.Length, fHeader.RecordType, tempArr);
			
		}
		/// <summary>
		/// Buffer form of Read: the same three steps, each advancing index. It returns the position
		/// just past the wrapped payload.
		/// </summary>
		internal int ReadFromBuffer(byte[] arr, int index)
		{
			frtHOld_ = new FrtHeaderOld();
			index=frtHOld_.ReadFromBuffer(arr,index);

			BiffRecordHeader fHeader = new BiffRecordHeader();
			index = fHeader.ReadAt(arr,index);
			int size = fHeader.Length;
			byte [] tempArr = new byte[size];
			Array.Copy(arr, index, tempArr, 0, size);
			index = index + size;
			wrappedRecord_ = new UndefinedBiff8Structure(fHeader.Length, fHeader.RecordType, tempArr);
			return index;
		}
		public void Write(BinaryWriter writer)
		{
			if(frtHOld_ != null)
			{
				frtHOld_.Write(writer);
			}
			if(wrappedRecord_ != null)
			{
				BiffRecordHeader fWarpper = new BiffRecordHeader();
				fWarpper.RecordType = wrappedRecord_.Type;
				// The inner length is cast to ushort, so the wrapped record's Size must fit in 16
				// bits.
				fWarpper.Length = (ushort)wrappedRecord_.Size;
				fWarpper.Write(writer);

				wrappedRecord_.Write(writer);
			}
			//padding
			int padding   = wrappedRecord_ != null && wrappedRecord_.Size < 4 ? 4 - wrappedRecord_.Size : 0;
			byte [] tempArr = new byte[padding];
			if (tempArr.Length > 0)
			{
				writer.Write(tempArr);
			}
		}
		#endregion

		#region IBiff8Structure Members

		public BiffRec Type
		{
			get {return BiffRec.FRTWRAPPER;}
		}

		public int Size
		{
			get 
			{
				int padding = wrappedRecord_ != null && wrappedRecord_.Size < 4 ? 4 - wrappedRecord_.Size : 0;

				// The 4 counts the inner record header (type and length) written before the
				// payload.
				return (frtHOld_ == null ? 0:frtHOld_.Size) + (4 + wrappedRecord_.Size) + padding;
			}
		}
		#endregion
	}
}
