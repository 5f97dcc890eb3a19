namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// Outputs a character string using the font, text color, and background color that are currently
	/// selected in the playback device context. The string is drawn with the reference point and
	/// alignment that are currently selected in the playback device context.
	/// </summary>
	internal class EMR_EXTTEXTOUTW : Record
	{
		/// <summary>
		/// An optional 
		/// <see href="http://msdn.microsoft.com/en-us/library/dd162487.aspx">RECTL</see> structure that defines 
		/// the clipping and/or opaquing rectangle in logical units. 最後に描画した範囲がわかる。
		/// </summary>
		public RECTL rclBounds;
		/// <summary>
		/// A 32-bit unsigned integer that specifies the graphics mode for the playback device context.
		/// </summary>
		public uint iGraphicsMode;
		/// <summary>
		/// A 32-bit floating-point value that specifies the horizontal scaling factor that should be applied
		/// to the glyphs defined within the font.
		/// <para>
		/// The default value of corresponds to the width of the glyph defined within the font face.
		/// </para>
		/// <para>A valid value range is from 1.1721111632998E-16 through infinity.</para>
		/// <para>
		/// This value corresponds to the value that is stored in the xScale field of the
		/// <see href="http://msdn.microsoft.com/en-us/library/dd162873.aspx">FLOAT_General</see> 
		/// object in the
		/// specification reference.
		/// </para>
		/// </summary>
		public float exScale;
		/// <summary>
		/// A 32-bit floating-point value specifies the vertical scaling factor that should be applied to
		/// the glyphs defined within the font.
		/// <para>
		/// The default value of corresponds to the height of the glyph defined within the font face.
		/// </para>
		/// <para>A valid value range is from 1.1721111632998E-16 through infinity.</para>
		/// <para>
		/// This value corresponds to the value that is stored in the yScale field of the
		/// <see href="http://msdn.microsoft.com/en-us/library/dd162873.aspx">FLOAT_General</see> 
		/// object in the
		/// specification reference.
		/// </para>
		/// </summary>
		public float eyScale;

		/// <summary>
		/// Holds the text output parameters that follow the scaling factors; exScale and eyScale
		/// apply to the glyphs it describes.
		/// </summary>
		internal EMRTEXT emrtext;
	}
}
