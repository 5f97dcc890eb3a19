/*
 * Runs a step-by-step wizard dialog: it reads the step list and current index from the IWizardData
 * it is given, and drives an IWizardView's buttons and highlighting. Data and View must be set
 * before Run, which registers itself as the view's controller, adds one view per step, activates
 * the starting step and shows the dialog. Moving between steps goes through SetActiveStep, which
 * asks the current step to deactivate and the target step to activate, and moves the index only if
 * both agree.
 */
namespace FarPoint.Web.Spread.Design4.Wizard
{
    using System;
    using System.ComponentModel.Design;
    using FarPoint.Web.Spread.Data;
    using System.Windows.Forms;
    using FarPoint.Web.Spread.Design;

    class QuickStartWizard : IWizardController
    {
        IWizardData _data;
        IWizardView _view;

        #region IWizardController Members

        public IWizardData Data
        {
            set
            {
                _data = value;
            }
        }

        public IWizardView View
        {
            set
            {
                _view = value;
            }
        }

        /// <summary>
        /// Both pass-through properties read from Data, so they need Data to be set first.
        /// </summary>
        public RalraNo Spread
        {
            get
            {
                return _data.Spread;
            }
        }

        public SpreadDesigner SpreadDesigner
        {
            get
            {
                return _data.SpreadDesigner;
            }
        }

        #endregion

        private bool DisposeWizard()
        {
            _data = null;
            _view = null;
            return true;
        }

        #region Operations

        public void ApplyPropstoSpread()
        {
            // Reaching the change service through the Spread's Site requires the Spread to be
            // sited; the call with null member and values reports only that the component changed.
            IComponentChangeService ccs = (IComponentChangeService)Spread.Site.GetService(typeof(IComponentChangeService));
            if (ccs != null)
                ccs.OnComponentChanged(Spread, null, null, null);
        }

        public bool Cancel()
        {
            return true;
        }

        public bool Finish()
        {
            // The active step's Inactive is called only when the index is in range; true is
            // returned on every path whatever it answers.
            if (_data.ActiveStepIndex < _data.Steps.Count && _data.ActiveStepIndex >= 0)
            {
                StepBase step = _data.Steps[_data.ActiveStepIndex] as StepBase;
                if (step != null)
                {
                    if (step.Inactive())
                        return true;
                }
            }
            return true;
        }

        public bool Next()
        {
            if (_data == null)
                return false;

            // Past the last step, SetActiveStep finds the index out of range and changes nothing,
            // yet still returns true.
            return SetActiveStep(_data.ActiveStepIndex + 1);
        }

        public bool Previous()
        {
            if (_data == null)
                return false;

            return SetActiveStep(_data.ActiveStepIndex - 1);
        }

        /// <summary>
        /// Run this Wizard.
        /// </summary>
        /// <returns>True if quick start option applied; otherwise, false.</returns>
        public bool Run(int step)
        {
            // Without a view, nothing is shown and false is returned.
            if (_view == null)
                return false;
            _view.Title = _data.Name;
            //Tell the view that the controller is me.
            _view.Controller = this;

            //Load steps to the view.
            if (_data.Steps != null)
            {
                foreach (StepBase stepItem in _data.Steps)
                {
                    _view.AddStepView(stepItem);
                }
            }

            //Final, active step in first step.
            SetActiveStep(step >= 0 ? step : 0);

            // Only an OK result from the dialog counts as success.
            if (_view.ShowWizard() != DialogResult.OK)
                return false;

            return true;
        }

        public bool SetActiveStep(int index)
        {
            // Asking for the step that is already active returns false; in every other case true
            // is returned, even when the move is refused or out of range.
            if (index == this._data.ActiveStepIndex)
                return false;

            bool activeFirst = false;
            if (_data != null)
            {
                if (_data.Steps.Count > 0)
                {
                    if (index >= 0 && index < _data.Steps.Count)
                    {
                        StepBase step;

                        //For the first to move, there is no step to set to inactive.
                        if (_data.ActiveStepIndex >= 0 && _data.ActiveStepIndex < _data.Steps.Count)
                        {
                            step = _data.Steps[_data.ActiveStepIndex] as StepBase;
                            if (step != null)
                            {
                                // The current step can refuse to leave by returning false from
                                // Inactive; if it agrees, all four buttons are enabled before the
                                // target step gets a chance to disable some of them.
                                if (step.Inactive())
                                {
                                    activeFirst = true;
                                    //lock buttons on the view before waiting for the way out of active next step.
                                    this.SetActionState(StepAction.Previous, true);
                                    this.SetActionState(StepAction.Next, true);
                                    this.SetActionState(StepAction.Finish, true);
                                    this.SetActionState(StepAction.Cancel, true);
                                }
                            }
                        }
                        else
                        {
                            activeFirst = true;
                        }

                        //Active next step.
                        step = _data.Steps[index] as StepBase;
                        if (activeFirst)
                        {
                            if (step != null)
                            {
                                // Example with three steps: moving from 0 to 1 leaves Previous and
                                // Next enabled, and moving on to 2 disables Next because 2 >= 3 -
                                // 1.
                                if (step.Active(this))
                                {
                                    _data.ActiveStepIndex = index;

                                    //Refresh state.
                                    if (_data.ActiveStepIndex == 0)
                                        SetActionState(StepAction.Previous, false);
                                    if (_data.ActiveStepIndex >= _data.Steps.Count - 1)
                                        SetActionState(StepAction.Next, false);

                                    //Refresh active step highlight view.
                                    _view.HightlightActiveStep(index);
                                }
                                else if (_data.ActiveStepIndex >= 0 && _data.ActiveStepIndex < _data.Steps.Count)
                                {
                                    // If the target step refuses to activate, the step that has
                                    // just been deactivated is activated again, so the view stays
                                    // on it.
                                    StepBase current = _data.Steps[_data.ActiveStepIndex] as StepBase;
                                    if (current != null)
                                        current.Active(this);
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        public bool SetValue(string propertyName, ref object value)
        {
            return true;
        }

        /// <summary>
        /// Interface for step to call. Used to set action state.
        /// </summary>
        /// <param name="stepAction">action</param>
        /// <param name="enable">enable or disable</param>
        public void SetActionState(StepAction stepAction, bool enable)
        {
            // Also called by steps themselves through the controller they receive in Active.
            _view.SetButtonEnable(stepAction, enable);
        }
        #endregion

        #region Utilities

        public object GetValue(string propertyName)
        {
            return null;
        }

        #endregion
    }
}
