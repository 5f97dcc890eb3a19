/*
 * Prompts for a custom minimum or maximum of the sparkline vertical axis. The constructor shows
 * the starting value and picks the label text. OK runs the matching sparkline command on the
 * active sheet through the spread's undo manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet;


class SparklineAxisValueForm : Form
{
	internal Label axisLabel;
	internal TextBox valueTextBox;
	protected Button okButton;
	protected Button cancelButton;

	private RalraNo spread;
	private bool isMaximum;

	MatComponentResourceManager resources;

	private IContainer components;

	internal SparklineAxisValueForm(RalraNo spread, bool isMax = false, double? val = 0.0)
	{
		this.spread = spread;
		isMaximum = isMax;
		InitializeComponent();
		// A null value is shown as 0.0; the format always shows one decimal, so 5 appears as
		// "5.0".
		if (val == null)
			val = 0.0;
		valueTextBox.Text = string.Format("{0:0.0}",val);

		resources = new MatComponentResourceManager(typeof(SparklineAxisValueForm));
		resources.m_b(this, null);
		ApplyAxisLabelText();
	}
	private void ApplyAxisLabelText()
	{
		if (isMaximum)
			axisLabel.Text = resources.GetString("Text_Maximum");
		else
			axisLabel.Text = resources.GetString("Text_Minimum");
	}
	private void okButton_Click(object sender, EventArgs e)
	{
		double val;
		// Text that does not parse as a double is applied as 0.0 instead of being rejected.
		if (!Double.TryParse(valueTextBox.Text,out val))
		{
			val = 0.0;
		}
		Command command;
		// isMaximum decides whether the maximum or the minimum option is changed, always with the
		// Custom scale.
		if (isMaximum)
			command = SparklineCommand.ChangeMaxValueOption(spread.AsWorkbook().ActiveSheet, SparkScale.Custom, val);
		else
			command = SparklineCommand.ChangeMinValueOption(spread.AsWorkbook().ActiveSheet, SparkScale.Custom, val);
		spread.UndoManager.Execute(command);
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		this.okButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.axisLabel = new System.Windows.Forms.Label();
		this.valueTextBox = new System.Windows.Forms.TextBox();
		this.SuspendLayout();
		//
		// btnOk
		//
		this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
		this.okButton.Location = new System.Drawing.Point(164, 47);
		this.okButton.Name = "btnOk";
		this.okButton.Size = new System.Drawing.Size(80, 24);
		this.okButton.TabIndex = 0;
		this.okButton.Text = "OK";
		this.okButton.UseVisualStyleBackColor = true;
		this.okButton.Click += new System.EventHandler(this.okButton_Click);
		//
		// btnCancel
		//
		this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		this.cancelButton.Location = new System.Drawing.Point(250, 47);
		this.cancelButton.Name = "btnCancel";
		this.cancelButton.Size = new System.Drawing.Size(80, 24);
		this.cancelButton.TabIndex = 1;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.UseVisualStyleBackColor = true;
		//
		// Label1
		//
		this.axisLabel.AutoSize = true;
		this.axisLabel.Location = new System.Drawing.Point(12, 15);
		this.axisLabel.Name = "Label1";
		this.axisLabel.Size = new System.Drawing.Size(213, 13);
		this.axisLabel.TabIndex = 2;
		this.axisLabel.Text = "Enter the minimum value for the vertical axis";
		//
		// TextBox1
		//
		this.valueTextBox.Location = new System.Drawing.Point(250, 12);
		this.valueTextBox.Name = "TextBox1";
		this.valueTextBox.Size = new System.Drawing.Size(80, 20);
		this.valueTextBox.TabIndex = 3;
		this.valueTextBox.Text = "0.0";
		//
		// SparklineAxisValueOption
		//
		this.AcceptButton = this.okButton;
		this.CancelButton = this.cancelButton;
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.ClientSize = new System.Drawing.Size(342, 83);
		this.Controls.Add(this.valueTextBox);
		this.Controls.Add(this.axisLabel);
		this.Controls.Add(this.cancelButton);
		this.Controls.Add(this.okButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.KeyPreview = true;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "SparklineAxisValueOption";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Sparkline Vertical Axis Setting";
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
