namespace FarPoint.Win.Spread.Design.Wizard
{
	/// <summary>
	/// The wizard dialog's buttons the controller turns on and off as pages change.
	/// </summary>
	internal enum StepAction
	{
		PreviousStep,
		NextStep,
		Finish,
		Cancel
	}
}
