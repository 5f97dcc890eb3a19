namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// The text output parameters of EMR_EXTTEXTOUTW: reference point, character count and the
	/// offsets of the string and of the spacing array from the start of the record.
	/// </summary>
	internal class EMRTEXT
	{
		public POINTL ptlReference;
		public uint nChars;
		public uint offString;
		public uint fOptions;
		public RECTL rcl;
		public uint offDx;
	}
}
