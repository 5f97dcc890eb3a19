using System;
using System.IO;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Excel
{

	#region LongRGB

	//---------------------------------------------------------------------------------------

	/// <summary>
	/// Specifies a long RGB color record.
	/// </summary>
	[CLSCompliant(false),EditorBrowsableAttribute( EditorBrowsableState.Never )]
	public class LongRGB : IBiff8Structure
	{
		#region Fields

		private bool _isFRecord;
		private byte _red;
		private byte _green;
		private byte _blue;
		private byte _reserved;

		#endregion


		#region Properties

		/// <summary>
		/// A byte that specifies the Red color component
		/// </summary>
		public byte red
		{
			get
			{
				return this._red;
			}
			set
			{
				this._red = value;
			}
		}

		/// <summary>
		/// A byte that specifies the green color component
		/// </summary>
		public byte green
		{
			get
			{
				return this._green;
			}
			set
			{
				this._green = value;
			}
		}

		/// <summary>
		/// A byte that specifies the blue color component
		/// </summary>
		public byte blue
		{
			get
			{
				return this._blue;
			}
			set
			{
				this._blue = value;
			}
		}

		/// <summary>
		/// A byte that specifies alpha channel.
		/// </summary>
		public byte reserved
		{
			get
			{
				return this._reserved;
			}
			set
			{
				this._reserved = value;
			}
		}

		/// <summary>
		/// Gets or sets the color family of the LongRGB record. In XLS, White is FF,FF,FF .
		/// </summary>
		public Color color
		{
			get
			{
				// A colour read from a stream is always returned as opaque, with the stored fourth
				// byte ignored; a colour built in code keeps its alpha.
				if ( this._isFRecord )
				{
					return Color.FromArgb( 255, red, green, blue );
				}
				else
				{
					return Color.FromArgb( reserved, red, green, blue );
				}
			}
			set
			{
				// An empty Color is stored as white, FF,FF,FF, with the fourth byte set to zero.
				if ( value.IsEmpty )
				{
					reserved = 0;
					red = 255;
					green = 255;
					blue = 255;
				}
				else
				{
					reserved = value.A;
					red = value.R;
					green = value.G;
					blue = value.B;
				}
			}
		}

		#endregion


		#region IBiff8Structure Implementation

		/// <summary>
		/// Reads the spreadsheet data for the current <see cref="LongRGB"/> object.
		/// </summary>
		public void Read( BinaryReader reader )
		{
			// Setting this flag marks the colour as read from a stream; it is never cleared, so
			// after a read the getter always reports full alpha, even when the color setter has
			// been used since.
			this._isFRecord = true;
			red = reader.ReadByte();
			green = reader.ReadByte();
			blue = reader.ReadByte();
			reserved = reader.ReadByte();
		}

		/// <summary>
		/// Writes the spreadsheet data for the current <see cref="LongRGB"/> object.
		/// </summary>
		public void Write(  BinaryWriter writer )
		{
			// The byte order is red, green, blue, then the reserved byte, matching Read.
			writer.Write( red );
			writer.Write( green );
			writer.Write( blue );
			writer.Write( reserved );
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
}
