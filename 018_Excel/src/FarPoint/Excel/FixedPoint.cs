using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region FixedPoint

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a numeric value represented as a signed integer and an unsigned fractional number.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class FixedPoint : IBiff8Structure
	{
		#region Field

		private short _integral;
		private ushort _fractional;

		#endregion


		#region Property

		/// <summary>
		/// Gets or sets the signed integer part of the value represented by the structure.
		/// </summary>
		public System.Int16 Integral
		{
			get
			{
				return this._integral;
			}
			set
			{
				this._integral = value;
			}
		}

		/// <summary>
		/// Gets or sets the unsigned fractional part of the value represented by the structure.
		/// </summary>
		public System.UInt16 Fractional
		{
			get
			{
				return this._fractional;
			}
			set
			{
				this._fractional = value;
			}
		}

		/// <summary>
		/// Gets the real number that <see cref="Integral"/> and <see cref="Fractional"/> constitutes.
		/// </summary>
		public float RealNumber
		{
			get
			{
				// The fraction is in units of 1/65536. Example: integral 1 and fractional 0x8000
				// give 1.5. The integral part is signed, so integral -1 with fractional 0x8000
				// gives -0.5, not -1.5.
				return (float)(this._integral + this._fractional / 65536.0);
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="FixedPoint"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// The signed integral part comes first, then the unsigned fraction.
			this._integral = reader.ReadInt16();
			this._fractional = reader.ReadUInt16();
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="FixedPoint"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( _integral );
			writer.Write( _fractional );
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
				return( 4 );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
