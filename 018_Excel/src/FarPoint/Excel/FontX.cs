using System;
using System.IO;
using System.Drawing;


namespace FarPoint.Excel
{
	/// <summary>
	/// 2.4.146 FONTX
	/// Defines font to be applied to Format.
	/// </summary>
	[System.ComponentModel.EditorBrowsableAttribute(
		System.ComponentModel.EditorBrowsableState.Never)]
	[CLSCompliant(false)]
	public class FontX : IBiff8Structure
	{		
		/// <summary>
		/// Corresponding WIN32 Font structure
		/// </summary>
		public Font Font { get; set; }
		/// <summary>
		/// Text Color
		/// </summary>
		public Color FontColor { get; set; }
		/// <summary>
		/// Number of FONT records in the global font list
		/// </summary>
		public ushort? GlobalFontListCount { get; set; }
		/// <summary>
		/// Index of FONT record in the global font list
		/// </summary>
		public ushort? LocalFontListIndex { get; set; }
		/// <summary>
		/// Font index. Specifies a zero-based index into the collection of FONT records.
		/// </summary>
		public ushort iFont { get; set; }

		#region IBiff8Structure Members

		/// <summary>
		/// Reads FONTX
		/// </summary>
		/// <param name="reader"></param>
		public void Read(BinaryReader reader)
		{
			// Only the two-byte index is serialised; Font, FontColor and the list counts are never
			// read or written here.
			iFont = reader.ReadUInt16();
		}

		/// <summary>
		/// Writes FONTX
		/// </summary>
		/// <param name="writer"></param>
		public void Write(BinaryWriter writer)
		{
			writer.Write(iFont);
		}

		/// <summary>
		/// Gets Type
		/// </summary>
		public BiffRec Type
		{ 
			get { return BiffRec.FONTX; } 
		}

		/// <summary>
		/// Gets size of FONTX structure in bytes
		/// </summary>
		public Int32 Size
		{
			// Fixed at the size of iFont, matching what Read and Write handle.
			get { return 2; }
		}

		#endregion
	}
}
