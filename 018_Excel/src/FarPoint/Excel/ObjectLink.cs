/*
 * Three 16-bit fields stored in order, 6 bytes in all. The only checking is in the wLinkVar1
 * setter, and it depends on wLinkObj.
 */
using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Summary description for ObjectLink.
	/// </summary>
	/// <exclude/>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
	public class ObjectLink : IBiff8Structure
	{
		ushort wLinkObj_;
		ushort wLinkVar1_;
		ushort wLinkVar2_;
		#region Properties
	
		public ushort wLinkObj{
			get {return wLinkObj_;}
			set { wLinkObj_ = value;}
		}
		public ushort wLinkVar1{
			get {return wLinkVar1_;}
			// A value above 0xFE is rejected only when wLinkObj is already 4, so wLinkObj should
			// be set first; with any other wLinkObj every value is accepted.
			set {if(wLinkObj_ == 4 && value > 0xFE) 
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.WLinkVarlFieldOutOfRange")); 
				else wLinkVar1_ = value;}
		}
		public ushort wLinkVar2{
			get {return wLinkVar2_;}
			set { wLinkVar2_ = value;}
		}


		#endregion
		#region methods
	
		public void Read(BinaryReader reader)
		{
			// Read assigns the fields directly, so the range check in the wLinkVar1 setter does
			// not apply to values loaded from a stream.
			wLinkObj_ = reader.ReadUInt16();
			wLinkVar1_ = reader.ReadUInt16();
			wLinkVar2_ = reader.ReadUInt16();
		}
		
		public void Write(BinaryWriter writer)
		{
			writer.Write(wLinkObj_);
			writer.Write(wLinkVar1_);
			writer.Write(wLinkVar2_);
		}
		#endregion

		#region IBiff8Structure Members

		public FarPoint.Excel.BiffRec Type
		{
			get{ return BiffRec.OBJECTLINK ; }
		}

		public int Size
		{
			get { return 2 + 2 + 2 ; }
		}

		#endregion
	}
}
