/*
 * Packs six display switches into one 16-bit flag word and unpacks them. Read spreads bits 0, 1,
 * 2, 4, 5 and 6 into separate byte fields holding 0 or 1, and Write shifts them back into place.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for AttachedLabel.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class AttachedLabel : IBiff8Structure
	{
		byte fShowValue_, fShowPercent_, fShowLabelAndPerc_, fShowLabel_, fShowBubbleSizes_, fShowSeriesName_;
		#region Properties
		public byte fShowValue{
			get {return fShowValue_;}
			set { fShowValue_ = value;}
		}
		public byte fShowPercent{
			get {return fShowPercent_;}
			set { fShowPercent_ = value;}
		}
		public byte fShowLabelAndPerc{
			get {return fShowLabelAndPerc_;}
			set { fShowLabelAndPerc_ = value;}
		}
		public byte fShowLabel{
			get {return fShowLabel_;}
			set { fShowLabel_ = value;}
		}
		public byte fShowBubbleSizes{
			get {return fShowBubbleSizes_;}
			set {fShowBubbleSizes_ = value;}
		}
		public byte fShowSeriesName{
			get {return fShowSeriesName_;}
			set { fShowSeriesName_ = value;}
		}
		#endregion
		#region methods
		public void Read(BinaryReader reader)
		{
			// Bit 3 is not kept, so it is always written back as 0.
			short val = reader.ReadInt16();
			fShowValue_			= (byte) (val & 1);
			fShowPercent_		= (byte) ((val & 2) >> 1);
			fShowLabelAndPerc_  = (byte) ((val & 4) >> 2);
			fShowLabel_			= (byte) ((val & 16) >> 4);
			fShowBubbleSizes_	= (byte) ((val & 32) >> 5);
			fShowSeriesName_	= (byte) ((val & 64) >> 6);
		}
		
		public void Write(BinaryWriter writer)
		{
			int val = 0;
			// Each field is shifted by its bit number, so each must hold 0 or 1; a larger value
			// would spill into the neighbouring bits. For example, fShowValue 1 and fShowLabel 1
			// give 1 | 16 = 17.
			val = fShowValue_ | (fShowPercent_ << 1) | (fShowLabelAndPerc_ << 2) | (fShowLabel_ << 4)
				 | (fShowBubbleSizes_ << 5) | (fShowSeriesName_ << 6);
			writer.Write((short)val);
		}
		#endregion
		#region IBiff8Structure Members

		public FarPoint.Excel.BiffRec Type
		{
			get{ return BiffRec.ATTACHEDLABEL ; }
		}

		public int Size
		{
			get { return 2; }
		}
	
		#endregion
	}
}
