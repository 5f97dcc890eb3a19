using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region ObjLinkFmla

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a formula to link the current drop-down object.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class ObjLinkFmla : IBiff8Structure
	{
		#region Field

		private ushort _ft;
		private ObjFmla _fmla;

		#endregion


		#region Property

		/// <summary>
		/// MUST be 0x001B.
		/// </summary>
		public ushort ft
		{
			get
			{
				return this._ft;
			}
			set
			{
				this._ft = value;
			}
		}

		/// <summary>
		/// Gets or sets the formula that specifies the linked cell.
		/// </summary>
		public ObjFmla fmla
		{
			get
			{
				return this._fmla;
			}
			set
			{
				this._fmla = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		public void Read( BinaryReader reader )
		{
			// The ft value is stored as read and written back unchanged; nothing here checks it
			// against 0x001B.
			this.ft = reader.ReadUInt16();
			// false means the formula is not part of a FtPictFmla, so embed info is never read
			// here.
			this.fmla = new ObjFmla( false );
			this.fmla.Read( reader );
		}

		public void Write(  BinaryWriter writer )
		{
			writer.Write( this.ft );
			this.fmla.Write( writer );
		}

		#endregion


		#region IBiffStructure Implementation

		/// <summary>
		/// Gets the structure data in XLS format.
		/// </summary>
		public BiffRec Type
		{
			get
			{
				return( BiffRec.NOTAVAILABLE );
			}
		}

		/// <summary>
		/// Gets the size in bytes of the structure.
		/// </summary>
		public System.Int32 Size
		{
			get
			{
				return( 2 + this.fmla.Size );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
