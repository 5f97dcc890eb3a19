using System.Collections;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Design.Wizard
{
	/// <summary>
	/// What the wizard controller reads and moves through: the wizard's name, its pages in display
	/// order, the index of the page shown (-1 before any) and the spread the pages change.
	/// </summary>
	internal interface IWizardData
	{
		string Name { get; set; }

		int ActiveStepIndex { get; set; }

		RalraNo Spread { get; }

		ArrayList Steps { get; }
	}
}
