/*
 * Holds a drawing's anchor as two cell corners, each a column or row index plus an offset within
 * that cell, and converts them to and from the binary client-anchor record. The double-valued
 * properties express a corner as index plus fraction, with column offsets in 1/1024ths of a cell
 * and row offsets in 1/256ths, while the raw fields keep the stored values. Read and the buffer
 * overload fill every field, and Write sets the header's type and length before emitting them. The
 * sheet-size limits clamp right and bottom corners that fall past the last column or row.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace FarPoint.Excel
{
	[CLSCompliant(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OfficeArtClientAnchorSheet : IOfficeDrawingStructure, IBiff8Structure, IBiff8StructureOptimizedSupport
	{
		#region fields

		private OfficeArtRecordHeader _rh;
		private bool _fMove;
		private bool _fSize;
		private ushort _colL;							// column number
		private short _dxL;						// x value of the upper left corner
		private ushort _rwT;							// row number
		private short _dyT;						// y value of the upper left corner
		private ushort _colR;							// column number
		private short _dxR;						// x value of the lower right corner
		private ushort _rwB;							// row number
		private short _dyB;						// y value of the lower right corner

		#endregion

		#region Properties

		/// <summary>
		/// Maps the two flags to three states; fMove false gives no move or size whatever fSize
		/// holds, and the setter turns any unlisted value into both flags false.
		/// </summary>
		public AnchorProperties Anchor
		{
			get
			{
				if (this.fMove)
				{
					if (this.fSize)
					{
						return AnchorProperties.MOVE_AND_SIZE_WITH_CELLS;
					}
					else
					{
						return AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS;
					}

				}
				else
				{
					return AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS;
				}
			}
			set
			{
				switch (value)
				{
					case AnchorProperties.MOVE_AND_SIZE_WITH_CELLS:
						this.fMove = true;
						this.fSize = true;
						break;
					case AnchorProperties.MOVE_BUT_NO_SIZE_WITH_CELLS:
						this.fMove = true;
						this.fSize = false;
						break;
					case AnchorProperties.NO_MOVE_OR_SIZE_WITH_CELLS:
						this.fMove = false;
						this.fSize = false;
						break;
					default:
						this.fMove = false;
						this.fSize = false;
						break;
				}
			}
		}

		/// <summary>
		/// The fraction of the left cell, e.g. dxL 512 gives 0.5, and setting 0.25 stores 256.
		/// </summary>
		public double LeftOffset
		{
			get
			{
				return dxL / (double)1024;
			}
			set
			{
				this.dxL = (short)(value * 1024);
			}
		}

		public int Left_New
		{
			get
			{
				return this.colL;
			}
			set
			{
				this.colL = (ushort)value;
			}
		}

		/// <summary>
		/// Setting this has effect only while _RightChgWidth is true, so once Right_New has clamped
		/// the corner to the last column the full-cell offset of 1024 is kept until Right_New is
		/// set again below the sheet width.
		/// </summary>
		public double RightOffSet
		{
			get
			{
				return dxR / (double)1024;
			}
			set
			{
				if (_RightChgWidth == true)
				{
					this.dxR = (short)(value * 1024);
				}
			}
		}

		/// <summary>
		/// Columns at or past _nSheetWidth (256) clamp to column 255 with offset 1024, e.g. setting
		/// 300 gives colR 255; set this before RightOffSet, because the clamp is what blocks the
		/// offset change.
		/// </summary>
		public int Right_New
		{
			get
			{
				return this.colR;
			}
			set
			{
				if (value >= _nSheetWidth)
				{
					this.colR = (ushort)(this._nSheetWidth - 1);
					this.dxR = 1024;
					_RightChgWidth = false;
				}
				else
				{
					this.colR = (ushort)value;
					_RightChgWidth = true;
				}
			}
		}

		public double TopOffset
		{
			get
			{
				return dyT / (double)256;
			}
			set
			{
				this.dyT = (short)(value * 256);
			}
		}

		public int Top_New
		{
			get
			{
				return this.rwT;
			}
			set
			{
				this.rwT = (ushort)value;
			}
		}

		/// <summary>
		/// Same guard as RightOffSet, driven by _BtmChgHeight from Bottom_New, keeping dyB at 256
		/// for a clamped bottom row.
		/// </summary>
		public double BottomOffset
		{
			get
			{
				return dyB / (double)256;
			}
			set
			{
				if (_BtmChgHeight)
				{
					this.dyB = (short)(value * 256);
				}
			}
		}

		public int Bottom_New
		{
			get
			{
				return this.rwB;
			}
			set
			{
				// Rows at or past 65536 clamp to row 65535 with the full-cell offset 256.
				if (value >= _nSheetHeight)
				{
					this.rwB = (ushort)(this._nSheetHeight - 1);
					_BtmChgHeight = false;
					this.dyB = 256;
				}
				else
				{
					this.rwB = (ushort)value;
					_BtmChgHeight = true;
				}
			}
		}

		public double Left
		{
			get
			{
				return this.colL + (this.dxL / (double)1024);
			}
			set
			{
				this.colL = (ushort)(value);
				// The whole part goes to the column and the fraction to the offset, e.g. 3.25
				// gives colL 3 and dxL 256.
				this.dxL = (short)((value - (int)value) * 1024);
			}
		}

		public double Right
		{
			get
			{
				return this.colR + (this.dxR / (double)1024);
			}
			set
			{
				// Clamps like Right_New but leaves _RightChgWidth unchanged, so it does not block
				// later RightOffSet writes.
				if (value >= _nSheetWidth)
				{
					this.colR = (ushort)(this._nSheetWidth - 1);
					this.dxR = 1024;
				}
				else
				{
					this.colR = (ushort)(value);
					this.dxR = (short)((value - (int)value) * 1024);
				}
			}
		}

		public double Top
		{
			get
			{
				return this.rwT + (this.dyT / (double)256);
			}
			set
			{
				this.rwT = (ushort)(value);
				// Rows use 256 steps, e.g. 10.5 gives rwT 10 and dyT 128.
				this.dyT = (short)((value - (int)value) * 256);
			}
		}

		public double Bottom
		{
			get
			{
				return this.rwB + (this.dyB / (double)256);
			}
			set
			{
				if (value >= _nSheetHeight)
				{
					this.rwB = (ushort)(this._nSheetHeight - 1);
					this.dyB = 256;
				}
				else
				{
					this.rwB = (ushort)(value);
					this.dyB = (short)((value - (int)value) * 256);
				}
			}
		}
		public OfficeArtRecordHeader rh
		{
			get { return _rh; }
			set { _rh = value; }
		}


		public bool fMove
		{
			get { return _fMove; }
			set { _fMove = value; }
		}


		public bool fSize
		{
			get { return _fSize; }
			set { _fSize = value; }
		}


		public ushort colL
		{
			get { return _colL; }
			set { _colL = value; }
		}


		public short dxL
		{
			get { return _dxL; }
			set { _dxL = value; }
		}


		public ushort rwT
		{
			get { return _rwT; }
			set { _rwT = value; }
		}


		public short dyT
		{
			get { return _dyT; }
			set { _dyT = value; }
		}


		public ushort colR
		{
			get { return _colR; }
			set { _colR = value; }
		}


		public short dxR
		{
			get { return _dxR; }
			set { _dxR = value; }
		}


		public ushort rwB
		{
			get { return _rwB; }
			set { _rwB = value; }
		}


		public short dyB
		{
			get { return _dyB; }
			set { _dyB = value; }
		}

		#endregion
		public OfficeArtRecordType OfficeDrawingType
		{
			get { return OfficeArtRecordType.ClientAnchor; }
		}

		#region IOfficeDrawingStructure Members

		public void Read(BinaryReader reader)
		{
			this.rh = new OfficeArtRecordHeader();
			this.rh.Read(reader);
			ushort options = reader.ReadUInt16();
			// A set bit in the options word clears the flag, so bit 0 set means the shape does not
			// move and bit 1 set means it does not size; Write inverts the flags back the same
			// way.
			this.fMove = ((options & 0x0001) == 0x0001) ? false : true;
			this.fSize = ((options & 0x0002) == 0x0002) ? false : true;
			this.colL = reader.ReadUInt16();
			this.dxL = reader.ReadInt16();
			this.rwT = reader.ReadUInt16();
			this.dyT = reader.ReadInt16();
			this.colR = reader.ReadUInt16();
			this.dxR = reader.ReadInt16();
			this.rwB = reader.ReadUInt16();
			this.dyB = reader.ReadInt16();
		}

		int IBiff8StructureOptimizedSupport.Read(byte[] buffer, int offset)
		{
			this.rh = new OfficeArtRecordHeader();
			offset = this.rh.Read(buffer, offset);
			// Each field is assembled low byte first, matching BinaryReader, and the returned
			// offset lies past the 18 body bytes so the caller can continue from it.
			var options = (ushort)(buffer[offset++] | buffer[offset++] << 8);
			this.fMove = ((options & 0x0001) == 0x0001) ? false : true;
			this.fSize = ((options & 0x0002) == 0x0002) ? false : true;
			this.colL = (ushort)(buffer[offset++] | buffer[offset++] << 8);
			this.dxL = (short)(buffer[offset++] | buffer[offset++] << 8);
			this.rwT = (ushort)(buffer[offset++] | buffer[offset++] << 8);
			this.dyT = (short)(buffer[offset++] | buffer[offset++] << 8);
			this.colR = (ushort)(buffer[offset++] | buffer[offset++] << 8);
			this.dxR = (short)(buffer[offset++] | buffer[offset++] << 8);
			this.rwB = (ushort)(buffer[offset++] | buffer[offset++] << 8);
			this.dyB = (short)(buffer[offset++] | buffer[offset++] << 8);

			return offset;
		}

		int IBiff8StructureOptimizedSupport.Write(byte[] buffer, int offset)
		{
			throw new System.NotSupportedException();
		}

		public void Write(BinaryWriter writer)
		{
			// rh must already exist, either from Read or set by the caller; recLen 18 is the
			// options word plus eight two-byte fields.
			this.rh.recType = this.OfficeDrawingType;
			this.rh.recLen = 18;
			this.rh.Write(writer);
			ushort options = 0;
			if (!this.fMove)
			{
				options |= 0x0001;
			}
			if (!this.fSize)
			{
				options |= 0x0002;
			}
			writer.Write(options);

			writer.Write(this.colL);
			writer.Write(this.dxL);
			writer.Write(this.rwT);
			writer.Write(this.dyT);
			writer.Write(this.colR);
			writer.Write(this.dxR);
			writer.Write(this.rwB);
			writer.Write(this.dyB);
		}

		#endregion

		#region IBiff8Structure Members

		public BiffRec Type
		{
			get { return BiffRec.NOTAVAILABLE; }
		}

		public int Size
		{
			get { return 26; }
		}

		#endregion
		#region Fields


		/// <summary>
		/// These limits drive the clamping in the right and bottom setters; the two flags record
		/// whether the last Right_New or Bottom_New call stayed inside them.
		/// </summary>
		private int _nSheetWidth = 256;
		private int _nSheetHeight = 65536;
		private bool _RightChgWidth = true;
		private bool _BtmChgHeight = true;
		#endregion

	}
}
