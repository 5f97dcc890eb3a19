namespace FarPoint.Win.SuperEdit
{
    using System;

	/// <summary>
	/// Handles the click event of the AdvanceSuperEdit control.
	/// </summary>
	public delegate void AdvanceEventHandler(object sender, EventArgs e);
}
