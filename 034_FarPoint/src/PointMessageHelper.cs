/// <summary>
/// Packs and unpacks the two 16-bit halves of a message value, such as a point in
/// EM_CHARFROMPOS: Pack packs x (low) and y (high), LowWord gives the low half, HighWord the high half.
/// </summary>
internal static class PointMessageHelper
{
	internal static uint Pack(ushort low, ushort high)
	{
		return (uint)(low | (high << 16));
	}

	internal static ushort LowWord(uint value)
	{
		return (ushort)(value & 0xFFFF);
	}

	internal static ushort HighWord(uint value)
	{
		return (ushort)(value >> 16);
	}
}
