using FarPoint.Win.SuperEdit;

/// <summary>
/// Turns a format string into the mask object that formats, parses and edits text of one
/// MaskType. Offset is where parsing stopped, or -1.
/// </summary>
internal abstract class MaskParserBase
{
	public int Offset { get; protected set; } = -1;

	public abstract MaskFormatterBase Parse(string format, MaskType maskType);
}
