using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// This class encapsulates the Biff8 record Dimensions.
	/// </summary>
	[CLSCompliant(false)]
	[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
	public class Dimensions : IBiff8Structure
	{
		#region Fields

		private int _rwMic;

		private int _rwMac;

		private short _colMic;

		private short _colMax;

		#endregion Fields

		#region Properties

		/// <summary>
		/// First defined row
		/// </summary>
		public int rwMic
		{
			// The row bounds are stored as 32-bit values, even though a sheet holds at most 65536
			// rows.
			get { return this._rwMic; }
			set 
			{ 
				// Valid rows run from 0 to 65535; the upper bound is exclusive.
				if (value < 0 || value > 65535)
				{
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.RwMicOutOfRange"));
				}
				this._rwMic = value; 
			}
		}

		/// <summary>
		/// Last defiend row plus 1
		/// </summary>
		public int rwMac
		{
			get { return this._rwMac; }
			set 
			{ 
				// rwMac is one past the last row, so 65536 is allowed here.
				if (value < 0 || value > 65536)
				{
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.RwMacOutOfRange"));
				}
				this._rwMac = value; 
			}
		}

		/// <summary>
		/// First defined column
		/// </summary>
		public short colMic
		{
			get { return this._colMic; }
			set 
			{ 
				if (value < 0 || value > 255)
				{
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.RwMacOutOfRange"));
				}
				this._colMic = value; 
			}
		}

		/// <summary>
		/// Last defined column plus 1
		/// </summary>
		public short colMax
		{
			get { return this._colMax; }
			set 
			{ 
				// colMax is one past the last column, so 256 is allowed, while colMic stops at
				// 255.
				if (value < 0 || value > 256)
				{
					throw new ArgumentOutOfRangeException(PriraLioResource.resourceManager.GetString("PriraLio.RwMacOutOfRange"));
				}
				this._colMax = value; 
			}
		}


		#endregion Properties

		#region IBiff8Structure Methods
		/// <summary>
		/// Reads Dimensions from a stream.
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Read assigns the fields directly, bypassing the range checks in the setters.
			this._rwMic = reader.ReadInt32();
			this._rwMac = reader.ReadInt32();
			this._colMic = reader.ReadInt16();
			this._colMax = reader.ReadInt16();
			//Reserved
			reader.ReadInt16();
		}

		/// <summary>
		/// Writes Dimensions to a stream.
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			writer.Write(this._rwMic);
			writer.Write(this._rwMac);
			writer.Write(this._colMic);
			writer.Write(this._colMax);
			//Reserved
			writer.Write((short)0);
		}
	
		/// <summary>
		/// Returns BiffRec.DIMENSIONS
		/// </summary>
		public BiffRec Type
		{
			get { return BiffRec.DIMENSIONS; }
		}

		/// <summary>
		/// Returns the length of the structure.
		/// </summary>
		public int Size
		{
			get { return 14; }
		}
		#endregion IBiff8Structure Methods	

	}
}
