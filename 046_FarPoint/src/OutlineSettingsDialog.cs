/*
 * Shows a fixed dialog with two check boxes that mirror the active sheet's range-group summary
 * placement. The constructor copies RangeGroupSummaryRowBelow and RangeGroupSummaryColumnRight
 * into the boxes, and OK writes them back before closing. Cancel has no handler, so it leaves the
 * sheet unchanged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class OutlineSettingsDialog : Form
{
	public OutlineSettingsDialog(RalraNo spread)
	{
		this.InitializeComponent();
		this._btnOK.Click += this.btnOK_Click;
		this._spread = spread;
		SheetView activeSheet = this._spread.ActiveSheet;
		// These lines replace the designer's default of both boxes checked, so the dialog opens
		// showing the sheet's current settings.
		this._chkBelow.Checked = activeSheet.RangeGroupSummaryRowBelow;
		this._chkRight.Checked = activeSheet.RangeGroupSummaryColumnRight;
	}

	private void btnOK_Click(object sender, EventArgs e)
	{
		SheetView activeSheet = this._spread.ActiveSheet;
		activeSheet.RangeGroupSummaryRowBelow = this._chkBelow.Checked;
		activeSheet.RangeGroupSummaryColumnRight = this._chkRight.Checked;
		base.Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && this._components != null)
		{
			this._components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		this._grpDirection = new GroupBox();
		this._chkRight = new CheckBox();
		this._chkBelow = new CheckBox();
		this._btnOK = new Button();
		this._btnCancel = new Button();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(OutlineSettingsDialog));
		this._grpDirection.SuspendLayout();
		base.SuspendLayout();
		this._grpDirection.Controls.Add(this._chkRight);
		this._grpDirection.Controls.Add(this._chkBelow);
		this._grpDirection.Location = new Point(12, 12);
		this._grpDirection.Name = "GroupBox";
		this._grpDirection.Size = new Size(280, 66);
		this._grpDirection.TabIndex = 0;
		this._grpDirection.TabStop = false;
		this._grpDirection.Text = "Direction";
		resources.ApplyResources(this._grpDirection, "GroupBox");
		this._chkRight.AutoSize = true;
		this._chkRight.Checked = true;
		this._chkRight.CheckState = CheckState.Checked;
		this._chkRight.Location = new Point(6, 42);
		this._chkRight.Name = "chkRight";
		this._chkRight.Size = new Size(186, 17);
		this._chkRight.TabIndex = 1;
		this._chkRight.Text = "Summary columns to &right of detail";
		this._chkRight.UseVisualStyleBackColor = true;
		resources.ApplyResources(this._chkRight, "chkRight");
		this._chkBelow.AutoSize = true;
		this._chkBelow.Checked = true;
		this._chkBelow.CheckState = CheckState.Checked;
		this._chkBelow.Location = new Point(6, 19);
		this._chkBelow.Name = "chkBelow";
		this._chkBelow.Size = new Size(153, 17);
		this._chkBelow.TabIndex = 0;
		this._chkBelow.Text = "Summary rows &below detail";
		this._chkBelow.UseVisualStyleBackColor = true;
		resources.ApplyResources(this._chkBelow, "chkBelow");
		this._btnOK.DialogResult = DialogResult.OK;
		this._btnOK.Location = new Point(136, 84);
		this._btnOK.Name = "btnOK";
		this._btnOK.Size = new Size(75, 26);
		this._btnOK.TabIndex = 1;
		this._btnOK.Text = "OK";
		this._btnOK.UseVisualStyleBackColor = true;
		resources.ApplyResources(this._btnOK, "btnOK");
		this._btnCancel.DialogResult = DialogResult.Cancel;
		this._btnCancel.Location = new Point(217, 84);
		this._btnCancel.Name = "btnCancel";
		this._btnCancel.Size = new Size(75, 26);
		this._btnCancel.TabIndex = 2;
		this._btnCancel.Text = "Cancel";
		this._btnCancel.UseVisualStyleBackColor = true;
		resources.ApplyResources(this._btnCancel, "btnCancel");
		base.AcceptButton = this._btnOK;
		base.AutoScaleDimensions = new SizeF(96f, 96f);
		base.AutoScaleMode = AutoScaleMode.Dpi;
		base.CancelButton = this._btnCancel;
		base.ClientSize = new Size(304, 118);
		base.Controls.Add(this._btnCancel);
		base.Controls.Add(this._btnOK);
		base.Controls.Add(this._grpDirection);
		base.FormBorderStyle = FormBorderStyle.FixedDialog;
		base.MaximizeBox = false;
		base.MinimizeBox = false;
		base.Name = "OutlineSetting";
		base.ShowIcon = false;
		base.ShowInTaskbar = false;
		base.StartPosition = FormStartPosition.CenterParent;
		this.Text = resources.GetString("Title");
		this._grpDirection.ResumeLayout(false);
		this._grpDirection.PerformLayout();
		base.ResumeLayout(false);
	}

	private RalraNo _spread;

	private IContainer _components;

	private Button _btnOK;

	private Button _btnCancel;

	private GroupBox _grpDirection;

	private CheckBox _chkBelow;

	private CheckBox _chkRight;
}
