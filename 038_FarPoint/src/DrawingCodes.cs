/// <summary>
/// Groups named integer constants that run from -5 to 16384, and two of the names share the value
/// 15.
/// </summary>
internal static class DrawingCodes
{
	public const int Code15A = 15;

	public const int Code15B = 15;

	public const int Code0 = 0;

	public const int Code1 = 1;

	public const int Code2 = 2;

	public const int CodeMinus2 = -2;

	public const int CodeMinus3 = -3;

	public const int CodeMinus5 = -5;

	public const int Code16384 = 16384;

	public const int Code1024 = 1024;
}
