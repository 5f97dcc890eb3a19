/*
 * Packs three booleans into bits 0 to 2 of one 16-bit word. The other bits are dropped on Read and
 * written as 0.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for SerFmt.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class SerFmt : IBiff8Structure
	{
		bool fSmoothedLine_, f3DBubbles_, fArShadow_;
		#region Properties

		public bool fSmoothedLine {
			get { return fSmoothedLine_; }
			set { fSmoothedLine_ = value; }
		}
		public bool f3DBubbles{
			get { return f3DBubbles_; }
			set { f3DBubbles_ = value; }
		}
		public bool fArShadow{
			get { return fArShadow_; }
			set { fArShadow_ = value; }
		}


		#endregion
		#region IBiff8Structure Members
	
		public void Read(BinaryReader reader)
		{
			ushort val = reader.ReadUInt16();

			// Each bit is tested against its own mask; for example, 5 sets the first and third
			// flags and clears the second.
			fSmoothedLine_ =  (val & 1) == 1;
			f3DBubbles_ = (val & 2) == 2;
			fArShadow_ = (val & 4) == 4;
		}

		public void Write(BinaryWriter writer)
		{
			ushort val = 0;

			if (fSmoothedLine_) val |= 1;
			if (f3DBubbles_)	val |= 2;//bit 1
			if (fArShadow_) val |= 4; //bit 2

			writer.Write(val);
		}

		public BiffRec Type
		{
			get { return BiffRec.SERFMT; }
		}

		public int Size
		{
			get { return 2; }
		}

		#endregion
	}
}
