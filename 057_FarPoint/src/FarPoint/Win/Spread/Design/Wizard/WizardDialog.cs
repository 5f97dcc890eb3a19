using System;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Design.Wizard
{
	/// <summary>
	/// The wizard window: the list of steps, the page host and the Back, Next, Finish and Cancel
	/// buttons, which move through the pages by the controller.
	/// </summary>
	internal class WizardDialog : Form
	{
		private ListBox stepList;
		private Panel pagePanel;
		private Button backButton;
		private Button nextButton;
		private Button finishButton;
		private Button cancelButton;
		private WizardController controller;

		public WizardDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.stepList = new ListBox();
			this.pagePanel = new Panel();
			this.backButton = new Button();
			this.nextButton = new Button();
			this.finishButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			// 
			// stepList
			// 
			this.stepList.Location = new Point(12, 12);
			this.stepList.Name = "stepList";
			this.stepList.Size = new Size(150, 400);
			this.stepList.SelectionMode = SelectionMode.None;
			this.stepList.TabStop = false;
			// 
			// pagePanel
			// 
			this.pagePanel.Location = new Point(172, 12);
			this.pagePanel.Name = "pagePanel";
			this.pagePanel.Size = new Size(520, 400);
			// 
			// backButton
			// 
			this.backButton.Location = new Point(372, 424);
			this.backButton.Name = "backButton";
			this.backButton.Size = new Size(75, 23);
			this.backButton.Text = "< &Back";
			this.backButton.Click += new EventHandler(this.backButton_Click);
			// 
			// nextButton
			// 
			this.nextButton.Location = new Point(453, 424);
			this.nextButton.Name = "nextButton";
			this.nextButton.Size = new Size(75, 23);
			this.nextButton.Text = "&Next >";
			this.nextButton.Click += new EventHandler(this.nextButton_Click);
			// 
			// finishButton
			// 
			this.finishButton.Location = new Point(534, 424);
			this.finishButton.Name = "finishButton";
			this.finishButton.Size = new Size(75, 23);
			this.finishButton.Text = "&Finish";
			this.finishButton.Click += new EventHandler(this.finishButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new Point(617, 424);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new Size(75, 23);
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Click += new EventHandler(this.cancelButton_Click);
			// 
			// WizardDialog
			// 
			this.AcceptButton = this.finishButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(704, 459);
			this.Controls.AddRange(new Control[] { this.stepList, this.pagePanel, this.backButton, this.nextButton, this.finishButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The controller the buttons drive.
		/// </summary>
		public WizardController Controller
		{
			get { return controller; }
			set { controller = value; }
		}

		/// <summary>
		/// The wizard's title.
		/// </summary>
		public string Title
		{
			get { return this.Text; }
			set { this.Text = value; }
		}

		/// <summary>
		/// Adds a page, hidden until the controller shows it, and its step name to the list.
		/// </summary>
		public void AddPage(WizardPage page)
		{
			page.Visible = false;
			page.Dock = DockStyle.Fill;
			this.pagePanel.Controls.Add(page);
			this.stepList.Items.Add(page.StepName ?? string.Empty);
		}

		/// <summary>
		/// Marks the page at the index as the active step; the page may have renamed its step when
		/// it was shown.
		/// </summary>
		public void ActivateStep(int index)
		{
			WizardPage page = (WizardPage)this.pagePanel.Controls[index];
			if (page.StepName != null)
				this.stepList.Items[index] = page.StepName;
			this.stepList.SelectionMode = SelectionMode.One;
			this.stepList.SelectedIndex = index;
		}

		/// <summary>
		/// Turns the button of a step action on or off.
		/// </summary>
		public void EnableStepAction(StepAction action, bool enabled)
		{
			switch (action)
			{
				case StepAction.PreviousStep:
					this.backButton.Enabled = enabled;
					break;
				case StepAction.NextStep:
					this.nextButton.Enabled = enabled;
					break;
				case StepAction.Finish:
					this.finishButton.Enabled = enabled;
					break;
				case StepAction.Cancel:
					this.cancelButton.Enabled = enabled;
					break;
			}
		}

		/// <summary>
		/// Shows the wizard modally and returns how it was closed.
		/// </summary>
		public virtual DialogResult ShowModal()
		{
			return this.ShowDialog();
		}

		private void backButton_Click(object sender, EventArgs e)
		{
			this.controller.MovePrevious();
		}

		private void nextButton_Click(object sender, EventArgs e)
		{
			this.controller.MoveNext();
		}

		private void finishButton_Click(object sender, EventArgs e)
		{
			if (this.controller.CommitActiveStep())
				this.DialogResult = DialogResult.OK;
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			if (this.controller.CanCancel())
				this.DialogResult = DialogResult.Cancel;
		}
	}
}
