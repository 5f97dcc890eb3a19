using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FontIndex

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies an unsigned integer that specifies the base font used for rendering the associated object.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FontIndex : IBiff8Structure
	{
		#region Field

		private ushort _ifnt;

		#endregion


		#region Property

		/// <summary>
		/// Index of FONT record.
		/// </summary>
		public ushort ifnt
		{
			get{ return _ifnt; }
			set{ _ifnt = value; }
		}

		#endregion


		#region IBiff8Structure Implementation
		
		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FontIndex"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// Only 2 bytes are read and written here.
			this.ifnt = reader.ReadUInt16();
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FontIndex"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this.ifnt );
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
		public int Size
		{
			get
			{
				// The 2 bytes Read and Write move; FontInFo.Size depends on this value.
				return( 2 );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
