using System;
using System.IO;


namespace FarPoint.Excel
{
	/// <summary>
	/// This class encapsulates the Biff8 record Dat.
	/// </summary>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class ChartDataFlags : IBiff8Structure
	{
		#region Fields

		private byte _fHasBordHorz; //int _f1:1

		private byte _fHasBordVert; //int _f2:1

		private byte _fHasBordOutline; //int _f3:1

		private byte _fShowSeriesKey; //int _f4:1

		#endregion Fields

		#region Properties
		/// <summary>
		/// Flag that indicates whether the Horizontal Borders are drawn on the chart.
		/// </summary>
		public byte fHasBordHorz
		{
			get { return this._fHasBordHorz; }
			set { this._fHasBordHorz = value; }
		}

		/// <summary>
		/// Flag that indicates whether the Vertical Borders are drawn on the chart.
		/// </summary>
		public byte fHasBordVert
		{
			get { return this._fHasBordVert; }
			set { this._fHasBordVert = value; }
		}

		/// <summary>
		/// Flag that indicates whether the Chart Borders are drawn on the chart.
		/// </summary>
		public byte fHasBordOutline
		{
			get { return this._fHasBordOutline; }
			set { this._fHasBordOutline = value; }
		}

		/// <summary>
		/// Flag that indicates whether the Legend is drawn on the chart.
		/// </summary>
		public byte fShowSeriesKey
		{
			get { return this._fShowSeriesKey; }
			set { this._fShowSeriesKey = value; }
		}


		#endregion Properties

		#region IBiff8Structure Methods
		/// <summary>
		/// Reads Dat from a stream.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Four one-bit flags share one 16-bit word: bit 0 horizontal, bit 1 vertical, bit 2
			// outline, bit 3 legend.
			short s = reader.ReadInt16();
			this._fHasBordHorz = (byte)(s & 0x0001);
			// Each flag is shifted down to 0 or 1, so the properties never hold the raw mask
			// value.
			this._fHasBordVert = (byte)((s & 0x0002) >> 1);
			this._fHasBordOutline = (byte)((s & 0x0004) >> 2);
			this._fShowSeriesKey = (byte)((s & 0x0008) >> 3);
		}

		/// <summary>
		/// Writes Dat to a stream.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// The flags are packed back into the same bit positions; a property holding a value
			// above 1 would spill into neighbouring bits.
			int f = this._fHasBordHorz | this._fHasBordVert << 1 | this._fHasBordOutline << 2 | this._fShowSeriesKey << 3;
			writer.Write((short)f);
		}
	
		/// <summary>
		/// Returns BiffRec.DAT
		/// </summary>
		public BiffRec Type
		{
			get { return BiffRec.DAT; }
		}

		/// <summary>
		/// Returns the length of the structure.
		/// </summary>
		public int Size
		{
			get 
			{
				// The record body is always one 16-bit word.
				return 2;
			}
		}
		#endregion IBiff8Structure Methods
	
	}
}
