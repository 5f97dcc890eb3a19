/// <summary>
/// Layout choices Auto, Fixed and Flexible, with Auto as the zero default.
/// </summary>
internal enum LayoutMode
{
	Auto = 0,
	Fixed = 1,
	Flexible = 2
}
