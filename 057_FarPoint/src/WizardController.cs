/*
 * Drives the page sequence of a wizard dialog over the spread held in an IWizardData. PrepareSteps
 * must run first: it gives the dialog its title, this controller and every page, then shows the
 * start step. GoToStep hides the current page and shows the target one, and it updates
 * ActiveStepIndex only when both succeed. It also turns Previous and Next off at the ends.
 * MoveNext and MovePrevious step by one through it, and the two notify methods report spread
 * changes to designer services.
 */
#region Using directives

using SD = System.Drawing.Design;

using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.ComponentModel.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Design.Wizard;

#endregion

internal class WizardController : PresenterBase
{
	#region Member
	private IWizardData _uiData;
	WizardDialog smForWizard;
	#endregion
	#region methods

	public override void NotifyComponentChanged()
	{
		// Raises ComponentChanged for the spread and its active sheet with no member or values;
		// nothing happens when the service is absent.
		IComponentChangeService svc = (IComponentChangeService)Spread.Site.GetService(typeof(IComponentChangeService));
		if (svc != null)
		{
			svc.OnComponentChanged(Spread, null, null, null);
			svc.OnComponentChanged(Spread.ActiveSheet, null, null, null);
		}
	}

	public override void RefreshDesignerActions()
	{
		DesignerActionUIService dsui = (DesignerActionUIService)Spread.Site.GetService(typeof(DesignerActionUIService));
		if (dsui  != null)
		{
			dsui.Refresh(Spread);
		}
	}

	public bool CanCancel()
	{
		return (true);
	}

	public bool CommitActiveStep()
	{

		// Hides the active page if the index is in range; the result of Hide is ignored and true
		// is returned in every case.
		if ((_uiData.ActiveStepIndex >= 0) && (_uiData.ActiveStepIndex < _uiData.Steps.Count) )
		{
			WizardPage so = _uiData.Steps[_uiData.ActiveStepIndex] as WizardPage;
			if (so != null)
			{
				so.Hide();
				return true;
			}
		}
		return true;
	}

	public bool MoveNext()
	{
		if (_uiData == null)
			return false;

		// Because GoToStep returns false only for the current index, true here does not mean the
		// page changed.
		if (GoToStep(_uiData.ActiveStepIndex + 1) == true)
			return true;
		return false;
	}

	public bool MovePrevious()
	{
		if (_uiData == null)
			return false;

		if (GoToStep(_uiData.ActiveStepIndex - 1) == true)
			return true;
		return false;
	}

	public bool ShowWizard(int startStep)
	{
		if (smForWizard == null)
			return false;

		PrepareSteps(startStep);

		if (smForWizard.ShowModal() != System.Windows.Forms.DialogResult.OK)
		{
			return false;
		}
		return true;
	}

	internal void PrepareSteps(int idx)
	{
		smForWizard.Title = _uiData.Name;
		smForWizard.Controller = this;
		if (_uiData.Steps != null)
		{
			WizardPage p=null;

			foreach (WizardPage stp in _uiData.Steps)
			{
				p = stp;
				smForWizard.AddPage(p);
			}
		}

		// Negative indexes, such as -1 for unknown, start at the first page.
		GoToStep(Convert.ToInt32((idx >= 0)? idx : 0));
	}

	public void SetStepAction(StepAction action, bool _enabled)
	{
		smForWizard.EnableStepAction(action, _enabled);
	}

	public bool GoToStep(int _activeStepIndex)
	{
		// Returns false only for a move to the page already shown; every other call returns true,
		// whether or not the page changed.
		if (_activeStepIndex == _uiData.ActiveStepIndex)
		{
			return false;
		}

		bool isStepRleeasable = false;
		if ((_uiData != null)
			&& (_uiData.Steps.Count > 0)
			&& (_activeStepIndex >= 0)
			&& (_activeStepIndex < _uiData.Steps.Count))
		{
            // When no valid page is active (index -1 before the first show), there is nothing to
            // hide, so the move goes ahead.
            if ((_uiData.ActiveStepIndex >= 0) && (_uiData.ActiveStepIndex < _uiData.Steps.Count))
            {
                WizardPage so = _uiData.Steps[_uiData.ActiveStepIndex] as WizardPage;
                if (so != null)
                {
                    // A page can refuse to be left by returning false from Hide. On success all
                    // four actions are re-enabled before the end checks below narrow them.
                    if (so.Hide() == true)
                    {
                        isStepRleeasable = true;
                        SetStepAction(StepAction.PreviousStep, true);
                        SetStepAction(StepAction.NextStep, true);
                        SetStepAction(StepAction.Finish, true);
                        SetStepAction(StepAction.Cancel, true);
                    }
                }
            }
            else
            {
                isStepRleeasable = true;
            }
			WizardPage step = _uiData.Steps[_activeStepIndex] as WizardPage;
			// The target page can also refuse by returning false from Show; the old page is then
			// already hidden, but ActiveStepIndex keeps its old value.
			if ((isStepRleeasable == true)
				&& (step != null)
				&& step.Show(this))
			{
				_uiData.ActiveStepIndex = _activeStepIndex;
				if (_uiData.ActiveStepIndex == 0)
				{
					SetStepAction(StepAction.PreviousStep, false);
				}
				// With 7 pages, moving to index 6 disables Next; moving to 0 disables Previous.
				if (_uiData.ActiveStepIndex >= _uiData.Steps.Count - 1)
				{
					SetStepAction(StepAction.NextStep, false);
				}
				smForWizard.ActivateStep(_activeStepIndex);
			}
		}
		return true;
	}

	#endregion

	#region Propertys
	public IWizardData Data
	{
		set
		{
			_uiData = value;
		}
	}

	/// <summary>
	/// Read through IWizardData, so Data must be set before this property or the notify methods are
	/// used.
	/// </summary>
	public override RalraNo Spread
	{
		get { return _uiData.Spread; }
	}

	public WizardDialog Dialog
	{
		set
		{
			smForWizard = value;
		}
	}


	#endregion
}
