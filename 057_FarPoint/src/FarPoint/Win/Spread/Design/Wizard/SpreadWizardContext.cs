using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread.Design.Wizard
{
	/// <summary>
	/// The wizard window for one spread: on a design surface it is shown through the designer's
	/// UI service, so it is parented to the designer window; otherwise as a plain modal dialog.
	/// </summary>
	internal class SpreadWizardContext : WizardDialog
	{
		private RalraNo spread;

		public SpreadWizardContext(RalraNo spread)
		{
			this.spread = spread;
		}

		public override DialogResult ShowModal()
		{
			IUIService uiService = null;
			if (this.spread.Site != null)
				uiService = this.spread.Site.GetService(typeof(IUIService)) as IUIService;
			if (uiService != null)
				return uiService.ShowDialog(this);
			return base.ShowModal();
		}
	}
}
