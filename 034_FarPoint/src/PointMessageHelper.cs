/// <summary>
/// Packs and unpacks the two 16-bit halves of a message value, such as a point in
/// EM_CHARFROMPOS: m_a packs x (low) and y (high), m_b gives the low half, m_c the high half.
/// </summary>
internal static class PointMessageHelper
{
	internal static uint m_a(ushort low, ushort high)
	{
		return (uint)(low | (high << 16));
	}

	internal static ushort m_b(uint value)
	{
		return (ushort)(value & 0xFFFF);
	}

	internal static ushort m_c(uint value)
	{
		return (ushort)(value >> 16);
	}
}
