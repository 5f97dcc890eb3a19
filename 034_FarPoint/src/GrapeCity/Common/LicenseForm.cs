using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.Common.Resources;

namespace GrapeCity.Common
{
	/// <summary>
	/// The licence notice of the grid product: a dialog telling the licence state (header and
	/// body), the details of the licence and of the component that checked it, an OK button, and
	/// the link the body text offers, which opens the licence manager.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LicenseForm : Form
	{
		private readonly Label message;
		private readonly LinkLabel link;
		private readonly Button ok;

		public LicenseForm(Type componentType, SpreadProduct product, LicenseData<SpreadProduct> licenseData, Assembly entryAssembly, object instance)
		{
			bool isRuntime = licenseData.IsRuntime;
			ActivationState state;
			string key;
			licenseData.VerifyLicense(out state, out key);
			int leftDays = licenseData.GetLeftDays();

			LicenseLinkKind linkKind;
			string header = LicenseResource.GetProductHeaderText(product, isRuntime, state, leftDays);
			string body = LicenseResource.GetBodyText(product, isRuntime, state, leftDays, out linkKind);
			string details = LicenseResource.GetLicenseDetails(componentType, licenseData, entryAssembly);

			Text = LicenseResource.GetDialogText();
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(460, 300);

			message = new Label();
			message.Location = new Point(12, 12);
			message.Size = new Size(436, 220);
			message.Text = header + Environment.NewLine + Environment.NewLine + body + Environment.NewLine + Environment.NewLine + LicenseResource.GetRunBodyDetailHeader() + Environment.NewLine + details;
			Controls.Add(message);

			link = new LinkLabel();
			link.Location = new Point(12, 240);
			link.Size = new Size(300, 20);
			link.Visible = linkKind != LicenseLinkKind.None;
			if (link.Visible)
			{
				link.Text = LicenseResource.GetLinkText(linkKind);
			}
			link.LinkClicked += delegate { SpreadLicenseHelper.ShowLicenseManager(); };
			Controls.Add(link);

			ok = new Button();
			ok.Text = LicenseResource.GetOkButtonText();
			ok.DialogResult = DialogResult.OK;
			ok.Location = new Point(373, 265);
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
