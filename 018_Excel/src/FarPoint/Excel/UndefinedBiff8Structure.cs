using System;
using System.IO;

namespace FarPoint.Excel
{
	/// <summary>
	/// Undifined biff8 strucuture. It holds a data as byte array.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(
		System.ComponentModel.EditorBrowsableState.Never)]
	public class UndefinedBiff8Structure : IBiff8Structure
	{
		#region Property

		private Int32 _size;
		private Byte[] _bytes;
		private BiffRec _type;

		/// <summary>
		/// Initializes the instance with the size and the type of the structure to be read.
		/// </summary>
		/// <param name="size">Size of the structure</param>
		/// <param name="type">BiffRec type of the structure</param>
		public UndefinedBiff8Structure(Int32 size, BiffRec type)
		{
			// The size is fixed here and drives Read; it is not recomputed from the bytes.
			_size = size;
			_type = type;
		}

		/// <summary>
		/// Initializes the instance with a data and type.
		/// </summary>
		/// <param name="size">Size of the structure</param>
		/// <param name="type">BiffRec type of the structure</param>
		/// <param name="bytes">All the data in a byte array.</param>
		public UndefinedBiff8Structure(Int32 size, BiffRec type, Byte[] bytes)
		{
			// The size is trusted as given and not checked against the array length, so Size can
			// disagree with what Write emits.
			_bytes = bytes;
			_size = size;
			_type = type;
		}

		#endregion

		#region IBiff8Structure Members

		#region Methods

		/// <summary>
		/// Reads the strucuture
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// ReadBytes may return fewer than _size bytes at end of stream, and _size is not
			// updated to match.
			_bytes = reader.ReadBytes(_size);
		}

		/// <summary>
		/// Writes the strucuture
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			// Bytes must have been set by Read or the constructor before writing.
			writer.Write(_bytes);
		}

		#endregion

		#region Properties

		public BiffRec Type
		{
			get { return _type; }
		}

		public Int32 Size
		{
			get { return _size; }
		}

		/// <summary>
		/// Returns the byte[] which holds the data.
		/// </summary>
		public Byte[] Bytes
		{
			get { return _bytes; }
		}

		#endregion

		#endregion
	}
}
