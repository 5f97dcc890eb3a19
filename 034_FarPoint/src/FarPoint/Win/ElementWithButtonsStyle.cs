namespace FarPoint.Win
{
	/// <summary>
	/// The buttons an element with buttons shows: none, a scroll pair (previous at the left, next
	/// at the right), a drop-down arrow, a pop-up button, a plain drop-down triangle, or buttons
	/// the element arranges itself (Custom).
	/// </summary>
	public enum ElementWithButtonsStyle
	{
		None,
		Scroll,
		DropDown,
		PopUp,
		TriangleDown,
		Custom
	}
}
