/*
 * Holds the wizard state: its title, the index of the page shown (-1 before any), the attached
 * spread and the ordered page list. AttachedSpread sets the spread that both Spread and
 * IWizardData.Spread return.
 */
using FarPoint.Win.Spread;
using System.Collections;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread.Design.Wizard;

internal class WizardData : IWizardData
{
	#region Members
	private int _activeStepIndex = -1;
	private RalraNo _spread;
	private string _name = string.Empty;
	private ArrayList _steps = new ArrayList();
	#endregion

	#region Property
	public int ActiveStepIndex
	{
		get { return _activeStepIndex; }
		set { _activeStepIndex = value; }
	}

	public string Name
	{
		get { return _name; }
		set { _name = value; }
	}

	public RalraNo AttachedSpread
	{
		get { return _spread; }
		set { _spread = value; }
	}

	RalraNo IWizardData.Spread
	{
		get { return this.Spread; }
	}

	public RalraNo Spread
	{
		get { return this._spread; }
	}

	/// <summary>
	/// Returned by reference, so callers add pages to this list directly.
	/// </summary>
	public ArrayList Steps
	{
		get { return _steps; }
	}
	#endregion
}
