using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FrtRefHeader

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a Future Record Type record header with a reference.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FrtRefHeader : IBiff8Structure
	{
		#region Field

		private ushort _rt;
		private FrtFlags _grbbitFrt;
		private Ref8 _ref8;

		#endregion


		#region Property

		/// <summary>
		/// An unsigned integer that specifies the record type.
		/// </summary>
		public ushort rt
		{
			get
			{
				return this._rt;
			}
			set
			{
				this._rt = value;
			}
		}

		/// <summary>
		/// A FrtFlags that specifies flags that can be present on any FRT record.
		/// </summary>
		public FrtFlags grbbitFrt
		{
			get
			{
				return this._grbbitFrt;
			}
			set
			{
				this._grbbitFrt = value;
			}
		}

		/// <summary>
		/// Ref8 that specifies a range of cells.
		/// </summary>
		public Ref8 ref8
		{
			get
			{
				return this._ref8;
			}
			set
			{
				this._ref8 = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FrtRefHeader"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this._rt = reader.ReadUInt16();
			this._grbbitFrt = new FrtFlags();
			this._grbbitFrt.Read( reader );
			this._ref8 = new Ref8();
			this._ref8.Read( reader );
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FrtRefHeader"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this._rt );
			// grbbitFrt and ref8 are skipped when null, but Size still reads both of them, so both
			// must be set before Size is used.
			if ( this._grbbitFrt != null )
			{
				this._grbbitFrt.Write( writer );
			}
			if ( this._ref8 != null )
			{
				this._ref8.Write( writer );
			}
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
				// Example: 2 for rt, plus 2 for the flags, plus 8 for Ref8, gives 12.
				return 2 + this._grbbitFrt.Size + this._ref8.Size;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a Future Record Type record header with a reference.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FrtRefHeaderU : IBiff8Structure
	{
		#region Field

		private ushort _rt;
		private FrtFlags _grbbitFrt;
		private Ref8 _ref8;

		#endregion


		#region Property

		/// <summary>
		/// An unsigned integer that specifies the record type.
		/// </summary>
		public ushort rt
		{
			get
			{
				return this._rt;
			}
			set
			{
				this._rt = value;
			}
		}

		/// <summary>
		/// A FrtFlags that specifies flags that can be present on any FRT record.
		/// </summary>
		public FrtFlags grbbitFrt
		{
			get
			{
				return this._grbbitFrt;
			}
			set
			{
				this._grbbitFrt = value;
			}
		}

		/// <summary>
		/// Ref8 that specifies a range of cells.
		/// </summary>
		public Ref8 ref8
		{
			get
			{
				return this._ref8;
			}
			set
			{
				this._ref8 = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FrtRefHeaderU"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this._rt = reader.ReadUInt16();
			this._grbbitFrt = new FrtFlags();
			this._grbbitFrt.Read( reader );
			this._ref8 = new Ref8();
			this._ref8.Read( reader );
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FrtRefHeaderU"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this._rt );
			// Same null-skipping as FrtRefHeader; the two classes read and write identical bytes.
			if ( this._grbbitFrt != null )
			{
				this._grbbitFrt.Write( writer );
			}
			if ( this._ref8 != null )
			{
				this._ref8.Write( writer );
			}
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
				// Always 12 when both parts are set; null parts throw here.
				return 2 + this._grbbitFrt.Size + this._ref8.Size;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
