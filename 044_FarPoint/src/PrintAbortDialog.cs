/*
 * Fixed-size, topmost dialog showing a message above a single button, which is centered in the
 * middle column of a three-column table. The designer's placeholder texts are replaced with
 * localized ones after construction. Because CloseButton is also the form's CancelButton, both the
 * button and Escape close the dialog with DialogResult.OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Resources;


internal class PrintAbortDialog : System.Windows.Forms.Form
{
	public System.Windows.Forms.Button CloseButton;
	public System.Windows.Forms.Label MessageLabel;
	private System.Windows.Forms.TableLayoutPanel buttonPanel;
	private System.ComponentModel.Container components;

	public PrintAbortDialog()
	{
		InitializeComponent();
		// Must follow InitializeComponent, because it writes to controls that InitializeComponent
		// creates.
		ApplyResources();
	}

	private void ApplyResources()
	{
		ResourceManager srm = null;
		srm = SpreadResources.p_af;

		this.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "Capiton", srm.GetString("PrintAbortDialog.Title"));
		MessageLabel.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "Abort", srm.GetString("Label.Abort"));
		CloseButton.Text = FarPoint.Win.Localizer.Instance.GetLocalizedText(this, "Cancel", srm.GetString("Button.Cancel"));
	}

	protected override void Dispose( bool disposing )
	{
		if( disposing )
		{
			if( components != null )
			{
				components.Dispose();
			}
		}
	
		base.Dispose( disposing );
	}


	#region Windows Form Designer generated code
	
	private void InitializeComponent()
	{
		this.CloseButton = new System.Windows.Forms.Button();
		this.MessageLabel = new System.Windows.Forms.Label();
		
		this.buttonPanel = new System.Windows.Forms.TableLayoutPanel();

		this.SuspendLayout();
		this.buttonPanel.SuspendLayout();
		this.CloseButton.DialogResult = DialogResult.OK;
		this.CloseButton.Location = new System.Drawing.Point(72, 88);
		this.CloseButton.Name = "button1";
		this.CloseButton.Size = new System.Drawing.Size(56, 32);
		this.CloseButton.TabIndex = 0;
		this.CloseButton.Text = "Cancel";
		this.CloseButton.Dock = System.Windows.Forms.DockStyle.Fill;

		
		this.MessageLabel.Location = new System.Drawing.Point(8, 8);
		this.MessageLabel.Name = "label1";
		this.MessageLabel.Size = new System.Drawing.Size(184, 72);
		this.MessageLabel.TabIndex = 1;
		this.MessageLabel.Text = "Abort";
		this.MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

		this.buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
		this.buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
		this.buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
		this.buttonPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
		this.buttonPanel.Size = new System.Drawing.Size(200, 35);
		this.buttonPanel.Dock = DockStyle.Bottom;
		this.buttonPanel.Controls.Add(new System.Windows.Forms.Control(), 0, 0);
		this.buttonPanel.Controls.Add(this.CloseButton, 1, 0);
		this.buttonPanel.Controls.Add(new System.Windows.Forms.Control(), 2, 0);

		this.AutoScaleMode = AutoScaleMode.Dpi;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
		this.CancelButton = this.CloseButton;
		this.ClientSize = new System.Drawing.Size(200, 125);
		this.Controls.AddRange(new System.Windows.Forms.Control[] {
		this.MessageLabel,
		this.buttonPanel});
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "PrintAbortDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "PrintAbortDialog";
		this.TopMost = true;
		this.buttonPanel.ResumeLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
	#endregion
}
