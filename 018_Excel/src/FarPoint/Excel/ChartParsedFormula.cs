using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{
	#region ChartParsedFormula

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies the parsed formula structure for piece of chart data.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class ChartParsedFormula : IBiff8Structure
	{
		#region Field

		private short _cce;
		private byte[] _rgce;

		#endregion


		#region Property

		/// <summary>
		/// The size, in bytes, of the formula data stored in the rgce field.
		/// </summary>
		public System.Int16 cce
		{
			get
			{
				return this._cce;
			}
			set
			{
				this._cce = value;
			}
		}

		/// <summary>
		/// Specifies a formula. The format depends on what type of formula is being stored.
		/// </summary>
		public byte[] rgce
		{
			get
			{
				return this._rgce;
			}
			set
			{
				this._rgce = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="ChartParsedFormula"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this._cce = reader.ReadInt16();
			// cce is signed, and a negative value makes ReadBytes throw.
			this._rgce = reader.ReadBytes( this._cce );
			// A short read at the end of the stream gives fewer bytes than cce and throws here
			// instead of returning a cut-off formula.
			if ( this._cce != this._rgce.Length )
			{
				throw new ArgumentOutOfRangeException( PriraLioResource.resourceManager.GetString("PriraLio.OutOfRange"), "ChartParsedFormula" );
			}
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="ChartParsedFormula"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			// cce is written as stored and is not taken from rgce, so the two must agree for the
			// data to read back.
			writer.Write( this._cce );
			if ( this._rgce != null )
			{
				writer.Write( this._rgce );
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
				return( 2 + ( this._rgce != null ? this._rgce.Length : 0 ) );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
