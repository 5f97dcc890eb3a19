namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Specifies general information about an enhanced metafile.
	/// </summary>
	internal class EMR_HEADER : Record
	{
		/// <summary>
		/// An optional 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd162487.aspx">RECTL</see> object that
		/// defines the inclusive-inclusive bounds in device units for the picture stored in the metafile.
		/// </summary>
		public RECTL rclBounds;
		/// <summary>
		/// An optional RECTL object that defines the inclusive-inclusive dimensions, in .01 millimeter units,
		/// of a rectangle that surrounds the picture stored in the metafile.
		/// <para>This rectangle must be supplied by the application that creates the metafile, but can 
		/// have dimensions of 0 by 0 if the creating application does not have a appropriate information.
		/// </para>
		/// </summary>
		public RECTL rclFrame;
		/// <summary>
		/// A 32-bit unsigned integer that defines the record signature.
		/// <para>This value MUST be 0x464D4520, which is the ASCII code for “ EMF”, 
		/// the signature for an enhanced format metafile.</para>
		/// </summary>
		public uint dSignature;
		/// <summary>
		/// A 32-bit unsigned integer that defines the metafile version.
		/// </summary>
		/// <value>
		/// This value MUST be 0x00010000.
		/// </value>
		public uint nVersion;
		/// <summary>
		/// A 32-bit unsigned integer that defines the size of the metafile in bytes.
		/// </summary>
		public uint nBytes;
		/// <summary>
		/// A 32-bit unsigned integer that defines the number of records in the metafile.
		/// </summary>
		public uint nRecords;
		/// <summary>
		/// A 16-bit unsigned integer that defines the number of graphic objects in the metafile's graphic
		/// objects table. The first object in the table has an index of 1; the “n”th object in the table
		/// has an index of “n”. The zeroth entry of the object table has an implicit entry and is always
		/// reserved, because index zero in the handle table represents a NULL object handle in EMF records.
		/// The maximum number of graphic objects that can be associated with an enhanced metafile is 65535.
		/// </summary>
		public ushort nHandles;
		/// <summary>
		/// A 16-bit unsigned integer that is reserved and MUST be 0x0000.
		/// </summary>
		public ushort sReserved;
		/// <summary>
		/// A 32-bit unsigned integer that defines the number of characters in the array that contains
		/// the description of the enhanced metafile's contents.
		/// <para>This value is 0, if no description string exists.</para>
		/// </summary>
		public uint nDescription;
		/// <summary>
		/// A 32-bit unsigned integer that defines the offset from the beginning of the
		/// EMR_HEADER record to the array that contains the description of the enhanced
		/// metafile's contents.
		/// </summary>
		public uint offDescription;
		/// <summary>
		/// A 32-bit unsigned integer that defines the number of entries in the enhanced
		/// metafile's palette.
		/// <para>
		/// This parameter can be 0 if no logical palette is defined.
		/// </para>
		/// </summary>
		public uint nPalEntries;
		/// <summary>
		/// A 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd162679.aspx">SIZEL</see> object that defines the
		/// reference device size in pixels.
		/// </summary>
		public SIZEL szlDevice;
		/// <summary>
		/// A SIZEL object that defines the size in millimeters of the reference device.
		/// </summary>
		public SIZEL szlMillimeters;
	}
}
