/*
 * Shows a modal dialog where the user edits a custom page width and height in inches, and returns
 * them as whole hundredths of an inch. The constructor fills the boxes from the sheet's current
 * paper size divided by 100. Both text boxes share one Validating handler that rejects any text
 * that is not a float. Clicking OK reads both boxes into the public fields.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.DrawingSpace
{
	public class NewPaperSize : Form
	{
		private IContainer components;

		private Label label1;

		private Label label2;

		private TextBox textBoxPageHeight;

		private TextBox textBoxPageWidth;

		private Button buttonOK;

		private Button buttonCancel;

		private Label label3;

        private Label label4; 

        public int PageWidth;

		public int PageHeight;

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.label2 = new Label();
			this.textBoxPageHeight = new TextBox();
			this.textBoxPageWidth = new TextBox();
			this.buttonOK = new Button();
			this.buttonCancel = new Button();
			this.label3 = new Label();
            this.label4 = new Label(); 
            this.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 13);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(63, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Page Width";
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 39);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(66, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "Page Height";
			this.textBoxPageHeight.Location = new System.Drawing.Point(99, 36);
			this.textBoxPageHeight.Name = "textBoxPageHeight";
			this.textBoxPageHeight.Size = new System.Drawing.Size(58, 20);
			this.textBoxPageHeight.TabIndex = 2;
			this.textBoxPageHeight.Validating += new CancelEventHandler(this.textBoxPageWidth_Validating);
			this.textBoxPageWidth.Location = new System.Drawing.Point(99, 10);
			this.textBoxPageWidth.Name = "textBoxPageWidth";
			this.textBoxPageWidth.Size = new System.Drawing.Size(58, 20);
			this.textBoxPageWidth.TabIndex = 3;
			this.textBoxPageWidth.Validating += new CancelEventHandler(this.textBoxPageWidth_Validating);
			this.buttonOK.DialogResult = DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(27, 70);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 4;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
			this.buttonCancel.DialogResult = DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(108, 70);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(163, 13);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(44, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "inch(es)";
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(163, 39);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(44, 13);
			this.label4.TabIndex = 7;
			this.label4.Text = "inch(es)";
			base.AcceptButton = this.buttonOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = AutoScaleMode.Font;
			base.CancelButton = this.buttonCancel;
			base.ClientSize = new System.Drawing.Size(216, 105);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.buttonOK);
			base.Controls.Add(this.textBoxPageWidth);
			base.Controls.Add(this.textBoxPageHeight);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label1);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "NewPaperSize";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "New Paper Size";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		public NewPaperSize(SheetView sheet)
		{
			this.InitializeComponent();
			// When the sheet has no paper size, both boxes stay empty. Example: a stored width of
			// 850 shows as 8.5.
			if (sheet.PrintInfo.PaperSize != null)
			{
				this.textBoxPageWidth.Text = ((float)sheet.PrintInfo.PaperSize.Width / 100f).ToString();
				this.textBoxPageHeight.Text = ((float)sheet.PrintInfo.PaperSize.Height / 100f).ToString();
			}
			// Runs after InitializeComponent, so the localized strings replace the English
			// literals set there.
			this.InitResources();
		}

		private void InitResources()
		{
			ResourceManager resourceManager = global::SpreadResources.SheetViewResources;
			this.label1.Text = resourceManager.GetString("NewPaperSize.PageWidth.Text");
			this.label2.Text = resourceManager.GetString("NewPaperSize.PageHeight.Text");
			this.buttonCancel.Text = resourceManager.GetString("SymbolDialog.Cancel");
			this.label3.Text = resourceManager.GetString("NewPaperSize.Inch");
            this.label4.Text = resourceManager.GetString("NewPaperSize.Inch");
            this.buttonOK.Text = resourceManager.GetString("SymbolDialog.OK");
			this.Text = resourceManager.GetString("NewPaperSize.Title");
		}

		/// <summary>
		/// Serves both boxes. When the text does not parse as a float, it shows a message and
		/// cancels validation, which keeps focus in that box.
		/// </summary>
		private void textBoxPageWidth_Validating(object sender, CancelEventArgs e)
		{
			TextBox textBox = (TextBox)sender;
			float num = 0f;
			if (!float.TryParse(textBox.Text, out num))
			{
				MessageBox.Show(global::SpreadResources.HelpStrings.GetString("RalraNo.FloatOnlyValue"));
				e.Cancel = true;
			}
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			// An empty box leaves that field at its previous value. Example: 8.5 becomes 850, and
			// 8.256 truncates to 825.
			if (this.textBoxPageWidth.Text.Length > 0)
			{
				this.PageWidth = (int)(float.Parse(this.textBoxPageWidth.Text) * 100f);
			}
			if (this.textBoxPageHeight.Text.Length > 0)
			{
				this.PageHeight = (int)(float.Parse(this.textBoxPageHeight.Text) * 100f);
			}
			// Negative input is clamped to zero.
			if (this.PageWidth < 0)
			{
				this.PageWidth = 0;
			}
			if (this.PageHeight < 0)
			{
				this.PageHeight = 0;
			}
		}
	}
}
