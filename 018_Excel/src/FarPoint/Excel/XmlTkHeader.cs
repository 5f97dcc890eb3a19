using System;
using System.IO;
using System.ComponentModel;

namespace FarPoint.Excel
{

	#region XmlTkHeader

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a METAOBJECT byte or an attribute element followed by a value
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class XmlTkHeader : IBiff8Structure
	{
		#region Field

		private byte _drType;
		private ushort _xmlTkTag;

		#endregion


		#region Property

		/// <summary>
		/// Gets or sets the type of the data that follows the header.
		/// </summary>
		public byte drType
		{
			get
			{
				return this._drType;
			}
			set
			{
				this._drType = value;
			}
		}

		/// <summary>
		/// A 16-bit unsigned integer that specifies the XML tag.
		/// </summary>
		public ushort xmlTkTag
		{
			get
			{
				return this._xmlTkTag;
			}
			set
			{
				this._xmlTkTag = value;
			}
		}
		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="XmlTkHeader"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this._drType = reader.ReadByte();
			// The reserved byte between drType and the tag is discarded on read and always written
			// as zero.
			reader.ReadByte();						//ReservedByte
			this._xmlTkTag = reader.ReadUInt16();	//2 byte integer contining the value of the XML tag
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="XmlTkHeader"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			writer.Write( this._drType );
			writer.Write( (byte)0 );		//Reserved byte
			writer.Write( xmlTkTag );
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
				return 4;
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion

	#region XmlTkBool

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a METAOBJECT byte or an attribute element followed by a Boolean value
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class XmlTkBool : IBiff8Structure
	{
		#region Field

		private byte _DValue;
		private XmlTkHeader _xtHeader;
		/// <summary>
		/// 4 header bytes, plus the value byte, plus one filler byte.
		/// </summary>
		private int _recordSize = 6;

		#endregion


		#region Property

		/// <summary>
		/// An XmlTkHeader that specifies the header of the token.
		/// </summary>
		public XmlTkHeader xtHeader
		{
			get
			{
				return this._xtHeader;
			}
			set
			{
				this._xtHeader = value;
			}
		}
		
		/// <summary>
		/// An unsigned byte that specifies a Boolean value
		/// </summary>
		public byte DValue
		{
			get
			{
				return this._DValue;
			}
			set
			{
				this._DValue = value;
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="XmlTkBool"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this.xtHeader = new XmlTkHeader();
			this.xtHeader.Read( reader );
			this._DValue = reader.ReadByte();
			// The filler byte is discarded; Write always emits zero in its place.
			byte ignore = reader.ReadByte();		//Seems to be some kind of filler byte
			return;
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="XmlTkBool"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			// A missing header is created with default values, so writing always emits the full 6
			// bytes.
			if (this.xtHeader == null) this.xtHeader = new XmlTkHeader();

			this.xtHeader.Write( writer );
			writer.Write( this._DValue );

			writer.Write( (byte)0);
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
				return ( _recordSize );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion

	#region XmlTkOverlay

	//---------------------------------------------------------------------------------------

	/// <summary>	Specifies a METAOBJECT byte or an attribute element followed by a Boolean value
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class XmlTkOverlay : IBiff8Structure
	{
		#region Field

		private XmlTkBool _XMLTkBool;
		/// <summary>
		/// Matches XmlTkBool's fixed 6 bytes, but Write emits nothing when XMLTkBool is null.
		/// </summary>
		internal const Int32 recordLength = 6;

		#endregion


		#region Property

		/// <summary>
		/// An object deriving from a Ibiff8structure defining an overlay chart element.
		/// </summary>
		public XmlTkBool XMLTkBool
		{
			get
			{
				return this._XMLTkBool;
			}
			set
			{
				this._XMLTkBool = value;
			}
		}
	
		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="XmlTkOverlay"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			this._XMLTkBool = new XmlTkBool();
			this._XMLTkBool.Read( reader );
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="XmlTkOverlay"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			if ( this._XMLTkBool != null )
			{
				this._XMLTkBool.Write( writer );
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
				return ( recordLength );
			}
		}

		#endregion
	}

	//---------------------------------------------------------------------------------------
	#endregion
}
