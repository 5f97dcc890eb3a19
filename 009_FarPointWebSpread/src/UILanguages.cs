namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Primary language identifiers: the low byte of a locale identifier (LCID).
	/// </summary>
	internal enum UILanguages
	{
		English = 0x09,
		Japan = 0x11
	}
}
