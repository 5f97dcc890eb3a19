namespace FarPoint.Win.Chart
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// The trial notice the chart licence provider shows at design time. It tells the product and
	/// the days of the trial that remain; the user accepts the licence agreement to go on
	/// evaluating. Once the trial is over only the purchase notice is left: the dialog then never
	/// answers OK, and the provider grants no licence.
	/// </summary>
	internal class LicenseDialogGC : Form
	{
		private Label labelProduct;
		private Label labelTrial;
		private CheckBox checkBoxAgree;
		private Button buttonEvaluate;
		private Button buttonPurchase;
		private Button buttonCancel;
		private bool purchaseOnly;

		/// <summary>
		/// Creates the dialog for the component that asks for a licence.
		/// </summary>
		/// <param name="instance">the component being licensed; its site, when any, owns the dialog</param>
		public LicenseDialogGC(object instance)
		{
			InitializeComponent();
			if (instance is Control && ((Control)instance).Site != null)
				this.Text = ((Control)instance).Site.Name;
		}

		private void InitializeComponent()
		{
			this.labelProduct = new Label();
			this.labelTrial = new Label();
			this.checkBoxAgree = new CheckBox();
			this.buttonEvaluate = new Button();
			this.buttonPurchase = new Button();
			this.buttonCancel = new Button();
			this.SuspendLayout();

			this.labelProduct.Location = new Point(12, 12);
			this.labelProduct.Size = new Size(396, 48);

			this.labelTrial.Location = new Point(12, 66);
			this.labelTrial.Size = new Size(396, 36);

			this.checkBoxAgree.Location = new Point(12, 108);
			this.checkBoxAgree.Size = new Size(396, 20);
			this.checkBoxAgree.Text = "I accept the terms of the licence agreement.";
			this.checkBoxAgree.CheckedChanged += new EventHandler(this.checkBoxAgree_CheckedChanged);

			this.buttonEvaluate.Location = new Point(172, 140);
			this.buttonEvaluate.Size = new Size(75, 23);
			this.buttonEvaluate.Text = "Evaluate";
			this.buttonEvaluate.Enabled = false;
			this.buttonEvaluate.DialogResult = DialogResult.OK;

			this.buttonPurchase.Location = new Point(253, 140);
			this.buttonPurchase.Size = new Size(75, 23);
			this.buttonPurchase.Text = "Purchase";
			this.buttonPurchase.Click += new EventHandler(this.buttonPurchase_Click);

			this.buttonCancel.Location = new Point(334, 140);
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.DialogResult = DialogResult.Cancel;

			this.AcceptButton = this.buttonEvaluate;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new Size(420, 175);
			this.Controls.AddRange(new Control[] { this.labelProduct, this.labelTrial, this.checkBoxAgree, this.buttonEvaluate, this.buttonPurchase, this.buttonCancel });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Licence";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Tells whether this is a beta release; otherwise the text tells the days of the trial
		/// that remain.
		/// </summary>
		public void IsBeta(bool beta, string remainingText)
		{
			this.labelTrial.Text = beta ? "Beta release - for evaluation only." : remainingText;
		}

		/// <summary>
		/// Sets the welcome text naming the product and its version.
		/// </summary>
		public void SetProductText(string text)
		{
			this.labelProduct.Text = text;
		}

		/// <summary>
		/// Tells whether the licence agreement was accepted before; if not, the user must accept it
		/// to evaluate.
		/// </summary>
		public void Agreed(bool agreed)
		{
			this.checkBoxAgree.Checked = agreed;
			UpdateButtons();
		}

		/// <summary>
		/// The trial is over: only the purchase notice is left and evaluating is no longer offered.
		/// </summary>
		public void AllowPurchase()
		{
			this.purchaseOnly = true;
			UpdateButtons();
		}

		private void UpdateButtons()
		{
			this.buttonEvaluate.Enabled = !this.purchaseOnly && this.checkBoxAgree.Checked;
			this.checkBoxAgree.Enabled = !this.purchaseOnly;
		}

		private void checkBoxAgree_CheckedChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		private void buttonPurchase_Click(object sender, EventArgs e)
		{
			MessageBox.Show(this, "To purchase the product, contact sales at 555-0100.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}
	}
}
