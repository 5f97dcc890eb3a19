/*
 * Holds a property table: an ordered array of 6-byte entries followed by one byte block holding,
 * back to back, the extra data of every entry flagged complex, in entry order. No per-entry offset
 * is stored, so lookups, removals and complex insertions walk the entries from the start and add
 * up the lengths (CalcOpFix of each complex operand) of the complex entries before the target.
 * Read needs PropertyCount and PropertyTableSize set first. The setters keep ids ascending by
 * inserting before the first larger id. Property is a detached copy of one entry.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Collections.Generic;

namespace FarPoint.Excel
{
    [CLSCompliant(false)]
    [EditorBrowsable( EditorBrowsableState.Never )]
    public class OfficeArtRGFOPTE:  IOfficeDrawingStructure,  IBiff8Structure , ICloneable, IBiff8StructureOptimizedSupport
    {
        private OfficeArtFOPTE[] _rgfopte;
        /// <summary>
        /// Concatenated data of the complex entries, in the same order as those entries appear in
        /// rgfopte.
        /// </summary>
        private byte[] _complexData;
		/// <summary>
		/// Set from the header before Read; Read takes .Value, so leaving it null makes Read throw
		/// InvalidOperationException.
		/// </summary>
		private uint? _propertyCount;
		/// <summary>
		/// Byte size of the entries plus the complex block, taken from the header's recLen.
		/// </summary>
		private uint? _propertyTableSize;

        /// <summary>
        /// Array of FOPT Entries
		/// see " rgfopte " property.
        /// </summary>
        public OfficeArtFOPTE[] rgfopte
        {
            get
            {
                return _rgfopte;
            }
            set
            {
                _rgfopte = value;
            }
        }
		/// <summary>
		/// see " complexData " property.
		/// </summary>
        public byte[] complexData
        {
            get
            {
                return _complexData;
            }
            set
            {
                _complexData = value;
            }
        }
		/// <summary>
		/// see " PropertyCount " property.
		/// </summary>
		public uint? PropertyCount
		{
			get
			{
				return _propertyCount;
			}
			set
			{
				_propertyCount = value;
			}
		}
		/// <summary>
		/// see " PropertyTableSize " property.
		/// </summary>
		public uint? PropertyTableSize
		{
			get
			{
				return _propertyTableSize;
			}
			set
			{
				_propertyTableSize = value;
			}
		}


		/// <summary>
		/// 属性が定義されているかどうかを取得します。
		/// </summary>
		/// <param name="id">属性ID。</param>
		/// <returns>属性が定義されているかどうか。</returns>
		public bool HasProperty( OfficeArtFOPTEOPID id )
		{
			// GetProperty reads rgfopte.Length directly, so the null check has to happen here.
			if( this.rgfopte == null ) return false;
			byte[] complex;
			int value;
			bool fBid;
			return this.GetProperty( id, out value, out fBid, out complex );
		}

		/// <summary>
		/// 属性の値を取得します。
		/// </summary>
		/// <param name="id">属性ID。</param>
		/// <param name="op">値。</param>
		/// <param name="fBid">値がBlipIdの参照番号を示しているかどうか。</param>
		/// <param name="complex">複合データ。</param>
		/// <returns>属性が見つかったかどうか。</returns>
		public bool GetProperty( OfficeArtFOPTEOPID id, out int op, out bool fBid, out byte[] complex )
		{
			// Running start of the current entry's bytes inside complexData.
			int offset = 0;
			ushort sid = (ushort) id;
			for( int i = 0, cnt = this.rgfopte.Length ; i < cnt ; i++ )
			{
				OfficeArtFOPTE item = this.rgfopte[ i ];
				if( item.OptionId == sid )
				{
					op = item.OperandValue;
					fBid = item.IsBlip;
					if( item.fComplex )
					{
						// A matching complex entry has its bytes copied out at the running offset;
						// a length that is negative or reaches past the block throws
						// InvalidDataException.
						int complexLen = this.CalcOpFix( sid, op, offset, this.complexData );
						if( complexLen < 0 || complexLen > this.complexData.Length - offset )
						{
							throw new InvalidDataException();
						}
						complex = new byte[ complexLen ];
						Array.Copy( this.complexData, offset, complex, 0, complexLen );
					}
					else
					{
						complex = null;
					}
					return true;
				}
				// Non-matching complex entries advance the offset by their length; simple entries
				// take no bytes.
				if( item.fComplex )
				{
					int complexLen = this.CalcOpFix( item.OptionId, item.OperandValue, offset, this.complexData );
					offset += complexLen;
				}
			}
			// Not found: op is -1, fBid false and complex null.
			op = -1;
			fBid = false;
			complex = null;
			return false;
		}

		public OfficeArtRGFOPTE.Property GetProperty( OfficeArtFOPTEOPID id )
		{
			int op;
			bool fBid;
			byte[] complex;
			// Returns null when the id is absent, otherwise a new Property with the entry's value
			// and a fresh copy of its bytes.
			if( ! this.GetProperty( id, out op, out fBid, out complex )  ) return null;
			return new Property( id, fBid, op, complex );
		}

		/// <summary>
		/// 属性を削除します。
		/// </summary>
		/// <param name="id">属性ID。</param>
		/// <returns>属性が見つかったかどうか。</returns>
		public bool RemoveProperty( OfficeArtFOPTEOPID id )
		{
			// Checking first lets the method return false without rebuilding anything.
			if( ! this.HasProperty( id ) ) return false;

			int complexOffset = 0;
			int complexLength = 0;
			int removeIndex = -1;
			List<OfficeArtFOPTE> fopteList = new List<OfficeArtFOPTE>( this.rgfopte );
			bool hasComplexData = this.complexData != null;
			List<byte> complexList = ( hasComplexData ) ? new List<byte>( this.complexData ) : null;
			int offset = 0;
			// Same walk as GetProperty: stops at the first entry with the id and records where its
			// complex bytes lie.
			for( int i = 0 ; i < this.rgfopte.Length ; i++ )
			{
				if( this.rgfopte[i].OptionId == (ushort) id )
				{
					removeIndex = i;
					if( this.rgfopte[i].fComplex )
					{
						complexOffset = offset;
						complexLength = this.CalcOpFix( this.rgfopte[i].OptionId, this.rgfopte[i].OperandValue, offset, this.complexData );
					}
					break;
				}
				if( this.rgfopte[i].fComplex )
				{
					offset += this.CalcOpFix( this.rgfopte[i].OptionId, this.rgfopte[i].OperandValue, offset, this.complexData );
				}
			}
			if( removeIndex != -1 )
			{
				// Complex bytes leave with their entry so later entries still line up with their
				// data; with complex lengths 4 and 10, removing the first drops bytes 0–3 and the
				// second's data then starts at 0.
				if( fopteList[removeIndex].fComplex && hasComplexData )
				{
					complexList.RemoveRange( complexOffset, complexLength );
				}
				fopteList.RemoveAt( removeIndex );
			}
			this.rgfopte = fopteList.ToArray();
			if( hasComplexData )
			{
				this.complexData = complexList.ToArray();
			}
			return true;
		}

		/// <summary>
		/// 属性を設定します（Valueプロパティの属性設定のみ対応、複合データの設定は不可）。
		/// </summary>
		/// <param name="id">属性ID。</param>
		/// <param name="op">値。</param>
		/// <returns>設定したかどうか。</returns>
		public bool SetProperty( OfficeArtFOPTEOPID id, int op )
		{
			return this.SetProperty( id, op, false );
		}

		/// <summary>
		/// 属性を設定します（Valueプロパティの属性設定のみ対応、複合データの設定は不可）。
		/// </summary>
		/// <param name="id">属性ID。</param>
		/// <param name="op">値。</param>
		/// <param name="fBid">値がBlipIdの参照番号を示しているかどうか。</param>
		/// <returns>設定したかどうか。</returns>
		public bool SetProperty( OfficeArtFOPTEOPID id, int op, bool fBid )
		{
			// An existing entry for the id is removed first, so the new value replaces it.
			if( this.HasProperty( id ) ) this.RemoveProperty( id );

			List<OfficeArtFOPTE> fopteList = new List<OfficeArtFOPTE>();
			if( this.rgfopte != null )
			{
				fopteList.AddRange( this.rgfopte );
			}

			OfficeArtFOPTE item = new OfficeArtFOPTE();
			item.OptionId = (ushort)id;
			item.OperandValue = op;
			item.IsBlip = fBid;
			// A value entry takes no complex bytes, so complexData stays unchanged.
			item.fComplex = false;
			bool isAdded = false;
			// Inserts before the first larger id to keep ids ascending: ids 4, 9 plus 7 give 4, 7,
			// 9; with no larger id the entry is appended.
			for( int i = 0 ; i < fopteList.Count ; i++ )
			{
				if( fopteList[ i ].OptionId > (ushort)id )
				{
					fopteList.Insert( i, item );
					isAdded = true;
					break;
				}
			}
			if( ! isAdded )
			{
				fopteList.Add( item );
			}
			this.rgfopte = fopteList.ToArray();
			return true;
		}

		/// <summary>
		/// 属性を設定します（Complexプロパティの属性設定のみ対応、Value、fBidの設定は不可）。
		/// </summary>
		/// <param name="id">属性ID。</param>
		/// <param name="complex">複合データ。</param>
		/// <returns>設定したかどうか。</returns>
		public bool SetProperty( OfficeArtFOPTEOPID id, byte[] complex )
		{
			if( this.HasProperty( id ) ) this.RemoveProperty( id );

			List<OfficeArtFOPTE> fopteList = new List<OfficeArtFOPTE>();
			if( this.rgfopte != null )
			{
				fopteList.AddRange( this.rgfopte );
			}
			List<byte> complexDataList = new List<byte>();
			if( this.complexData != null )
			{
				complexDataList.AddRange( this.complexData );
			}
			OfficeArtFOPTE item = new OfficeArtFOPTE();
			item.OptionId = (ushort)id;
			// For a complex entry the operand is the byte length of its data.
			item.OperandValue = complex.Length;
			item.IsBlip = false;
			item.fComplex = true;
			bool isAdded = false;
			int complexOffset = 0;
			// While looking for the insertion point, complexOffset sums the data lengths of
			// earlier complex entries, so the new bytes go exactly where the entry order puts
			// them.
			for( int i = 0 ; i < fopteList.Count ; i++ )
			{
				if( fopteList[ i ].OptionId > (ushort)id )
				{
					fopteList.Insert( i, item );
					complexDataList.InsertRange( complexOffset, complex );
					isAdded = true;
					break;
				}
				if( fopteList[ i ].fComplex )
				{
					// Lengths are read from the old complexData, which still matches fopteList up
					// to this point because nothing has been inserted yet.
					complexOffset += this.CalcOpFix( fopteList[ i ].OptionId, fopteList[ i ].OperandValue, complexOffset, this.complexData );
				}
			}
			if( ! isAdded )
			{
				fopteList.Add( item );
				complexDataList.AddRange( complex );
			}
			this.rgfopte = fopteList.ToArray();
			this.complexData = complexDataList.ToArray();
			return true;
		}

		/// <summary>
		/// 文字列属性の値を設定します。
		/// </summary>
		/// <param name="id">属性ID。</param>
		/// <param name="text">値。</param>
		/// <returns>設定したかどうか。</returns>
		public bool SetProperty( OfficeArtFOPTEOPID id, string text )
		{
			// Null text is stored like an empty string, as just the two-byte terminator.
			if( text == null ) text = string.Empty;
			// The Property constructor encodes the text as UTF-16 plus two zero bytes; since
			// ComplexData is then non-null, the complex overload stores it with the encoded length
			// as operand, e.g. "AB" gives 6 bytes.
			return this.SetProperty( new Property( id, false, text.Length * 2 + 2, text ) );
		}

		/// <summary>
		/// 属性を設定します。
		/// </summary>
		/// <param name="property"></param>
		/// <returns></returns>
		public bool SetProperty( Property property )
		{
			if( property == null ) return false;
			// Without data the property becomes a value entry; with data only Id and ComplexData
			// are used, and Value and BlipId are dropped.
			if( property.ComplexData == null )
			{
				return this.SetProperty( property.Id, property.Value, property.BlipId );
			}
			return this.SetProperty( property.Id, property.ComplexData );
		}

		public Property[] GetProperties()
		{
			List<Property> list = new List<Property>();

			if( this.rgfopte != null && this.rgfopte.Length != 0 )
			{
				for( int i = 0 ; i < this.rgfopte.Length ; i++ )
				{
					// Each lookup returns the first entry with that id, so a repeated id yields
					// repeated copies of the first.
					list.Add( this.GetProperty( (OfficeArtFOPTEOPID) this.rgfopte[i].OptionId ) );
				}
			}
			return list.ToArray();
		}

		/// <summary>
        /// string形式で表現。
        /// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			StringBuilder buf = new StringBuilder();
			Property[] props = this.GetProperties();
			for( int i = 0 ; i < props.Length ; i++ )
			{
				buf.Append( props[i].ToString() );
				// Every property, the last included, is followed by CRLF.
				buf.Append( "\r\n" );
			}
			return buf.ToString();
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}


		/// <summary>
		/// Return Type of OfficeArt.
		/// </summary>
        public OfficeArtRecordType OfficeDrawingType
        {
            get
            {
                return OfficeArtRecordType.Unknown;
            }
        }

		public void Read( BinaryReader reader)
		{
		    // Reads exactly PropertyCount entries of 6 bytes each before the complex block.
		    this.rgfopte = new OfficeArtFOPTE[ this.PropertyCount.Value ];

			uint tmpSize = 0 ;

			for( int i = 0 ; i < this.rgfopte.Length ; i++ )
			{
				this.rgfopte[ i ] = new OfficeArtFOPTE();
				this.rgfopte[ i ].Read( reader );
				tmpSize += (uint) this.rgfopte[ i ].Size;
			}

			// The declared size must cover the fixed entries: 3 entries need 18 bytes, so a size
			// of 30 leaves 12 complex bytes and a size of 10 throws.
			if( this.PropertyTableSize.Value < tmpSize )
			{
				throw new InvalidDataException();
			}
			uint complexLength = this.PropertyTableSize.Value - tmpSize;
			// On a seekable stream the complex length is capped to what remains.
			if( reader.BaseStream.CanSeek )
			{
				long remaining = reader.BaseStream.Length - reader.BaseStream.Position;
				complexLength = (uint) Math.Max( 0, Math.Min( complexLength, remaining ) );
			}
            this.complexData = reader.ReadBytes( (int) complexLength );
		}

		public int Read( byte[] buffer, int offset )
		{
		    this.rgfopte = new OfficeArtFOPTE[ this.PropertyCount.Value ];

			uint tmpSize = 0 ;

			for( int i = 0 ,cnt= this.rgfopte.Length; i < cnt; i++ )
			{
				this.rgfopte[ i ] = new OfficeArtFOPTE();
				offset = this.rgfopte[i].ReadFromBuffer( buffer, offset );
				tmpSize += (uint) this.rgfopte[ i ].Size;
			}

			if( this.PropertyTableSize.Value < tmpSize )
			{
				throw new InvalidDataException();
			}
            // The buffer path likewise caps the complex block to the bytes left in the buffer
            // rather than throwing.
            int tmpLength = (int)Math.Min(this.PropertyTableSize.Value - tmpSize, buffer.Length - offset);
            this.complexData = new byte[tmpLength];
            Array.Copy(buffer, offset, this.complexData, 0, tmpLength);
            offset += tmpLength;
            return offset;
		}

        public int Write( byte[] buffer, int offset )
        {
			throw new NotSupportedException();
        }

        /// <summary>
        /// Writes the entries and then the complex block, with no header; OfficeArtFOPT writes the
        /// header before calling this.
        /// </summary>
        public void Write( BinaryWriter writer )
        {
			for( int i = 0 ; i < this.rgfopte.Length ; i++ )
			{
				this.rgfopte[ i ].Write( writer );
			}
			if( this.complexData != null )
			{
	            writer.Write( this.complexData );
			}
        }

		public BiffRec Type
		{
			get {	return BiffRec.NOTAVAILABLE;	}
		}

		/// <summary>
		/// Get the size.
		/// </summary>
        public int Size
        {
            get
            {
				int size = 0;
				// Six bytes per entry plus the complex block; OfficeArtFOPT adds its 8 header
				// bytes to this total. rgfopte must be non-null.
				foreach( OfficeArtFOPTE item in this.rgfopte )
				{
					size += item.Size;
				}
				if( this.complexData != null )
				{
					size += this.complexData.Length;
				}
				return size;
            }
        }	


		/// <summary>
		/// Gives how many complexData bytes an entry takes starting at offset. For option id 325,
		/// when the bytes at offset + 4 and offset + 5 are 0xF0 and 0xFF, it is 6 more than the
		/// operand (op 10 takes 16 bytes); in every other case it is the operand itself. For id
		/// 325, bff must hold at least offset + 6 bytes.
		/// </summary>
		private int CalcOpFix( ushort opid, int op, int offset, byte[] bff )
		{
			if( opid == 325 && bff[ offset + 4 ] == 0xf0 && bff[ offset + 5 ] == 0xff )
			{
				return op + 6;
			}
			return op;
		}

		
		/// <summary>
		/// Deep copy: complexData and every entry are duplicated, so edits to the clone leave the
		/// original untouched.
		/// </summary>
		public object Clone()
		{
			OfficeArtRGFOPTE clone = new OfficeArtRGFOPTE();
			clone.complexData = ( this.complexData == null ) ? null : (byte[]) this.complexData.Clone();
			clone.PropertyCount = this.PropertyCount;
			clone.PropertyTableSize = this.PropertyTableSize;

			if( this.rgfopte != null )
			{
				clone.rgfopte = new OfficeArtFOPTE[ this.rgfopte.Length ];
				for( int i = 0 ; i < this.rgfopte.Length ; i++ )
				{
					clone.rgfopte[ i ] = (OfficeArtFOPTE) this.rgfopte[ i ].Clone();
				}
			}
			else
			{
				clone.rgfopte = null;
			}
			return clone;
		}

        /// <summary>
        /// Read-only snapshot of one property, used to pass an id, flag, value and optional bytes
        /// in and out of the table.
        /// </summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
		public class Property
		{
			private OfficeArtFOPTEOPID _id;
			private bool _blipId;
			private int _value;
			private byte[] _complexData;

			public byte[] ComplexData
			{
				get
				{
					return this._complexData;
				}
			}

			public OfficeArtFOPTEOPID Id
			{
				get
				{
					return this._id;
				}
			}

			public bool BlipId
			{
				get
				{
					return this._blipId;
				}
			}

			public int Value
			{
				get
				{
					return this._value;
				}
			}

			public string StringValue
			{
				get
				{
					// Decodes ComplexData as UTF-16 little-endian and trims NUL characters at both
					// ends; with no data or an id of 0 it returns an empty string.
					if( this.ComplexData != null && (ushort) this.Id > 0 )
					{
						string value = string.Empty;
						value = Encoding.Unicode.GetString( this.ComplexData );
						return value.Trim( (char) 0 );
					}
					return string.Empty;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="id">ID。</param>
			/// <param name="blipId">参照情報として扱うかどうか。</param>
			/// <param name="value">値</param>
			public Property( OfficeArtFOPTEOPID id, bool blipId, int value )
			{
				this._id = id;
				this._blipId = blipId;
				this._value = value;
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="id">ID。</param>
			/// <param name="blipId">参照情報として扱うかどうか。</param>
			/// <param name="value">値</param>
			/// <param name="stringValue">文字列値</param>
			public Property( OfficeArtFOPTEOPID id, bool blipId, int value, string stringValue )
			{
				this._id = id;
				this._blipId = blipId;
				this._value = value;
				if( stringValue != null )
				{
					byte[] data = Encoding.Unicode.GetBytes( stringValue );
					// Two zero bytes end the string, so "AB" becomes 6 bytes.
					byte[] newData = new byte[ data.Length + 2 ];
					Array.Copy( data, 0, newData, 0, data.Length );
					newData[ data.Length ] = 0;
					newData[ data.Length + 1] = 0;
					this._complexData = newData;
				}
			}

			/// <summary>
			/// 
			/// </summary>
			/// <param name="id">ID。</param>
			/// <param name="blipId">参照情報として扱うかどうか。</param>
			/// <param name="value">値</param>
			/// <param name="complexData">複合データ</param>
			public Property( OfficeArtFOPTEOPID id, bool blipId, int value, byte[] complexData )
			{
				this._id = id;
				this._blipId = blipId;
				this._value = value;
				// The array is kept as passed, not copied.
				this._complexData = complexData;
			}

			/// <summary>
			/// 文字列形式で表現された値を取得する。
			/// </summary>
			/// <returns>文字列</returns>
			public override string ToString()
			{
				StringBuilder buf = new StringBuilder();
				buf.Append( "ID: " );
				// Shows the enum name and the id as 4-digit hex; an id of 325 prints as 0x0145.
				buf.Append( string.Format( "{0}=0x{1:X4}", this._id.ToString(), (ushort) this._id ) );
				buf.Append( ", Value: " );
				buf.Append( this._value.ToString() );
				buf.Append( ", IsBlipId: " );
				buf.Append( this.BlipId.ToString() );
				if( this.ComplexData != null )
				{
					buf.Append( ", ComplexData: " );
					// Bytes appear as hex pairs joined by hyphens.
					buf.Append( BitConverter.ToString( this.ComplexData ) );
				}
				return buf.ToString();
			}

			public override int GetHashCode()
			{
				return base.GetHashCode ();
			}
		}

	}
}
