/// <summary>
/// Alignment choices in which Leading and Trailing reuse the values of Fill and Distributed.
/// </summary>
internal enum AlignmentMode
{
	Start = 0,
	Center = 1,
	End = 2,
	Justify = 3,
	Fill = 4,
	Distributed = 5,
	Leading = 4,
	Trailing = 5
}
