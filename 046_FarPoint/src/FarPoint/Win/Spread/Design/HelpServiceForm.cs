/*
 * Form base that routes both the title-bar help button and F1 help requests to the designer's
 * IHelpService, using GetHelpKeyword for the topic; without a provider or help service, help
 * requests do nothing.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace FarPoint.Win.Spread.Design
{
	/// <summary>
	/// Generic designer form that can be consistently used by components.
	/// </summary>
	public class HelpServiceForm : Form
	{
		private IHelpService helpService;

		public HelpServiceForm(IServiceProvider serviceProvider)
		{
			InitializeComponent();
			if (serviceProvider != null)
			{
				this.helpService = serviceProvider.GetService(typeof(IHelpService)) as IHelpService;
			}
		}

		private void OnHelpButtonClicked(object sender, CancelEventArgs e)
		{
			// Cancelling keeps the form out of its default click-for-help mode, so the keyword
			// help opens directly.
			e.Cancel = true;
			this.ShowHelp();
		}

		private void OnHelpRequested(object sender, HelpEventArgs e)
		{
			this.ShowHelp();
		}

		private void ShowHelp()
		{
			if (this.helpService != null)
			{
				this.helpService.ShowHelpFromKeyword(this.GetHelpKeyword());
			}
		}

		protected virtual string GetHelpKeyword()
		{
			return null;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// HelpServiceForm
			// 
			this.ClientSize = new Size(292, 266);
			this.HelpButton = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HelpServiceForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OnHelpButtonClicked);
			this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.OnHelpRequested);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
