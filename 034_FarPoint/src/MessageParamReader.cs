using System;

/// <summary>
/// Reads message parameters as 32-bit values on both 32- and 64-bit processes.
/// </summary>
internal static class MessageParamReader
{
	/// <summary>
	/// The low 32 bits of param.
	/// </summary>
	internal static int ToInt32(IntPtr param)
	{
		return unchecked((int)param.ToInt64());
	}
}
