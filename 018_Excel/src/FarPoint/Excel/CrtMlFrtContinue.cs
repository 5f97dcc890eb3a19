/*
 * Reads a record that carries the rest of a token chain: a header followed by a chain filling all
 * remaining bytes. The chain length comes from the record size given to the constructor, minus the
 * header.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for CrtMlFrtContinue.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class CrtMlFrtContinue : IBiff8Structure
	{
		int size_;
		FrtHeader frtHeader_;
		XmlTkChain xmltkChain_;

		#region Properties
		public FrtHeader FrtHeaderField
		{
			get { return frtHeader_; }
			set { frtHeader_ = value; }
		}
		public XmlTkChain xmltkChain
		{
			get { return xmltkChain_; }
			set { xmltkChain_ = value; }
		}
		#endregion

		/// <summary>
		/// Initializes a new instance of the FarPoint.Excel.CrtMlFrtContinue class .
		/// </summary>
		public CrtMlFrtContinue(int size)
		{
			size_ = size;
		}

		#region IBiff8Structure Members

		public void Read(BinaryReader reader)
		{
			frtHeader_ = new FrtHeader();
			frtHeader_.Read(reader);

			// For example, a 60-byte record whose header is H bytes leaves 60 - H bytes for the
			// chain.
			int size = size_ - frtHeader_.Size;

			xmltkChain_ = new XmlTkChain(size);
			xmltkChain_.Read(reader);
		}

		public void Write(BinaryWriter writer)
		{
			if(frtHeader_ != null) frtHeader_.Write(writer);
			if(xmltkChain_ != null) xmltkChain_.Write(writer);
		}

		public BiffRec Type
		{
			get	{ return BiffRec.CRTMLFRTCONTINUE; }
		}

		public int Size
		{
			// The header and chain must both be set, since neither is checked for null here.
			get { return frtHeader_.Size + xmltkChain_.Size; }
		}

		#endregion
	}
}
