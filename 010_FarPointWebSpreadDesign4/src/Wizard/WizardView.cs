/*
 * A fixed-size modal dialog that shows the wizard steps for an IWizardController. AddStepView puts
 * each step page into one panel and its name into the list, in the same order, so a step's index
 * is its position in both. Button clicks go straight to the controller, which updates the view
 * through SetButtonEnable and HightlightActiveStep. The Controller must be set before ShowWizard,
 * since every button handler calls it.
 */
namespace FarPoint.Web.Spread.Design4.Wizard
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The wizard's window: the steps listed on the left (the active one highlighted), the active
    /// step's page, its help text, and the Back, Next, Finish and Cancel buttons that go to the
    /// controller.
    /// </summary>
    internal class WizardView : Form, IWizardView
    {
        private readonly ListBox _steps = new ListBox();
        private readonly Panel _page = new Panel();
        private readonly Label _help = new Label();
        private readonly Button _previous = new Button();
        private readonly Button _next = new Button();
        private readonly Button _finish = new Button();
        private readonly Button _cancel = new Button();
        private IWizardController _controller;

        public WizardView()
        {
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(680, 440);

            _steps.Name = "stepList";
            _steps.Location = new Point(12, 12);
            _steps.Size = new Size(160, 370);
            // SelectionMode None keeps the user from picking steps in the list; it only shows
            // which step is active.
            _steps.SelectionMode = SelectionMode.None;
            _page.Name = "stepPage";
            _page.Location = new Point(180, 12);
            _page.Size = new Size(488, 330);
            _help.Name = "stepHelp";
            _help.Location = new Point(180, 346);
            _help.Size = new Size(488, 40);
            _previous.Name = "previousButton";
            _previous.Text = "< Back";
            _previous.Location = new Point(350, 400);
            _next.Name = "nextButton";
            _next.Text = "Next >";
            _next.Location = new Point(431, 400);
            _finish.Name = "finishButton";
            _finish.Text = "Finish";
            _finish.Location = new Point(512, 400);
            _cancel.Name = "cancelButton";
            _cancel.Text = "Cancel";
            _cancel.Location = new Point(593, 400);
            _previous.Click += (s, e) => _controller.Previous();
            _next.Click += (s, e) => _controller.Next();
            _finish.Click += (s, e) =>
            {
                // Setting DialogResult on the modal form closes it and makes ShowWizard return OK;
                // when Finish returns false the dialog stays open on the current step.
                if (_controller.Finish())
                {
                    DialogResult = DialogResult.OK;
                }
            };
            _cancel.Click += (s, e) =>
            {
                if (_controller.Cancel())
                {
                    DialogResult = DialogResult.Cancel;
                }
            };
            // With CancelButton set, pressing Esc clicks the Cancel button, so it goes through the
            // controller's Cancel just like a mouse click.
            CancelButton = _cancel;
            Controls.AddRange(new Control[] { _steps, _page, _help, _previous, _next, _finish, _cancel });
        }

        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public IWizardController Controller
        {
            set { _controller = value; }
        }

        public DialogResult ShowWizard()
        {
            return ShowDialog();
        }

        /// <summary>
        /// Adds a step's page, hidden until the step is activated.
        /// </summary>
        public void AddStepView(StepBase stepview)
        {
            stepview.Visible = false;
            stepview.Dock = DockStyle.Fill;
            _page.Controls.Add(stepview);
            // A null step name becomes an empty entry, so the list still gets one item per page
            // and the indexes of list and panel stay aligned.
            _steps.Items.Add(stepview.StepName ?? string.Empty);
        }

        public void SetButtonEnable(StepAction stepAction, bool enable)
        {
            switch (stepAction)
            {
                case StepAction.Previous:
                    _previous.Enabled = enable;
                    break;
                case StepAction.Next:
                    _next.Enabled = enable;
                    break;
                case StepAction.Finish:
                    _finish.Enabled = enable;
                    break;
                case StepAction.Cancel:
                    _cancel.Enabled = enable;
                    break;
            }
        }

        public void HightlightActiveStep(int index)
        {
            // ListBox throws when SelectedIndex is set while SelectionMode is None, so the mode is
            // switched to One first; an index of -1 clears the highlight and puts the list back to
            // None.
            _steps.SelectionMode = SelectionMode.One;
            _steps.SelectedIndex = index;
            _steps.SelectionMode = index < 0 ? SelectionMode.None : SelectionMode.One;
            // The help text comes from the page at the same index in the panel; an index outside
            // the pages gives empty help text.
            StepBase step = index >= 0 && index < _page.Controls.Count ? _page.Controls[index] as StepBase : null;
            _help.Text = step == null ? string.Empty : step.StepHelpInfo;
        }
    }
}
