/*
 * Shows a fill-series dialog and runs an auto-fill over the active sheet's first selection range.
 * The constructor builds the controls, then hooks the handlers, then checks Linear, so the type
 * handler runs once and disables the date-unit group. Checking Trend disables the step and stop
 * fields and the Date and AutoFill types, moving the choice back to Linear if one of those was
 * picked. OK builds the fill source from the selection and the chosen type, runs an
 * AutoFillCommand through the spread's undo manager, and closes the dialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet;
using FarPoint.Win.Spread;

internal class FillSeriesDialog : Form
{
	/// <summary>
	/// Supplies the active sheet that the fill reads and the undo manager that runs the fill
	/// command.
	/// </summary>
	private RalraNo spread;
	private IContainer components;
	private GroupBox gbSeries;
	private RadioButton rbColumns;
	private RadioButton rbRows;
	private GroupBox gbType;
	private RadioButton rbAutoFill;
	private RadioButton rbDate;
	private RadioButton rbGrowth;
	private RadioButton rbLinear;
	private GroupBox gbDateUnit;
	private RadioButton rbYear;
	private RadioButton rbMonth;
	private RadioButton rbWeekday;
	private RadioButton rbDay;
	private CheckBox cbTrend;
	private Label lbStepValue;
	private TextBox tbStepValue;
	private Label lbStopValue;
	private TextBox tbStopValue;
	private Button btnCancel;
	private Button btnOK;

	public FillSeriesDialog(RalraNo spread)
	{
		this.spread = spread;
		InitializeComponent();
		// Must follow InitializeComponent, because the handlers are attached to controls created
		// there.
		AttachEvents();
		// Raises CheckedChanged on rbLinear, whose Tag is already set, so gbDateUnit starts
		// disabled.
		rbLinear.Checked = true;
	}
	private void AttachEvents()
	{
		rbLinear.CheckedChanged += new System.EventHandler(TypeRadioButton_CheckedChanged);
		rbGrowth.CheckedChanged += new System.EventHandler(TypeRadioButton_CheckedChanged);
		rbAutoFill.CheckedChanged += new System.EventHandler(TypeRadioButton_CheckedChanged);
		rbDate.CheckedChanged += new System.EventHandler(TypeRadioButton_CheckedChanged);
		cbTrend.CheckedChanged += new System.EventHandler(TrendCheckBox_CheckedChanged);
		btnOK.Click += new System.EventHandler(OkButton_Click);
	}
	private void OkButton_Click(object sender, EventArgs e)
	{
		GrapeCity.Spreadsheet.Worksheet sheet = (Worksheet)spread.ActiveSheet.AsWorksheet();
		GrapeCity.Spreadsheet.WorksheetView view = sheet.View;
		GrapeCity.Spreadsheet.Reference selection = view.GetSelection(0);
		// With an empty selection nothing is filled and the dialog stays open.
		if (!selection.IsEmpty())
		{
			Reference source;
			// With Rows checked, the source is the selection's first column: a selection of rows
			// 2-5 by columns 1-3 gives rows 2-5 of column 1. Otherwise, including when neither
			// option is checked, the source is the first row.
			if (rbRows.Checked)
				source = new Reference(selection.Row, selection.Column, selection.Row2, selection.Column);
			else
				source = new Reference(selection.Row, selection.Column, selection.Row, selection.Column2);
			AutoFillType fillType;
			if (rbLinear.Checked)
				fillType = AutoFillType.LinearTrend;
			else if (rbGrowth.Checked)
				fillType = AutoFillType.GrowthTrend;
			else if (rbDate.Checked)
			{
				// If Date is chosen but no unit is checked, the final else gives FillYears.
				if (rbDay.Checked)
					fillType = AutoFillType.FillDays;
				else if (rbWeekday.Checked)
					fillType = AutoFillType.FillWeekdays;
				else if (rbMonth.Checked)
					fillType = AutoFillType.FillMonths;
				else
					fillType = AutoFillType.FillYears;
			}
			else
				fillType = AutoFillType.AutoFill;
			AutoFillCommand command = new AutoFillCommand(sheet, source, selection.Row, selection.Column, selection.Row2, selection.Column2, fillType);
			// Closes only after the command has run through the undo manager.
			spread.UndoManager.Execute(command);
			Close();
		}
	}
	private void TrendCheckBox_CheckedChanged(object sender, EventArgs e)
	{
		CheckBox checkBox = (CheckBox)sender;
		if (checkBox.Checked)
		{
			lbStepValue.Enabled = false;
			tbStepValue.Enabled = false;
			lbStopValue.Enabled = false;
			tbStopValue.Enabled = false;
			rbDate.Enabled = false;
			rbAutoFill.Enabled = false;
			// A disabled radio button can stay checked, so the choice is moved to Linear to keep
			// it within the types still allowed.
			if (rbDate.Checked || rbAutoFill.Checked)
				rbLinear.Checked = true;
		}
		else
		{
			lbStepValue.Enabled = true;
			tbStepValue.Enabled = true;
			lbStopValue.Enabled = true;
			tbStopValue.Enabled = true;
			rbDate.Enabled = true;
			rbAutoFill.Enabled = true;
		}
    }
	private void TypeRadioButton_CheckedChanged(object sender, EventArgs e)
	{
		RadioButton radioButton = (RadioButton)sender;
		string tag = (string)radioButton.Tag;
		// Uses only the sender's Tag, not its Checked state, so the button being unchecked and the
		// one being checked both run this. The date-unit buttons have no Tag and are not hooked
		// up.
		if (tag == "Linear" || tag == "Growth" || tag == "AutoFill")
			gbDateUnit.Enabled = false;
		else if (tag == "Date")
			gbDateUnit.Enabled = true;
	}
	protected override void Dispose(bool disposing)
	{
		// components is only disposed when it has been set.
		if (disposing && (this.components != null))
		{
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}
	private void InitializeComponent()
	{
		this.gbSeries = new System.Windows.Forms.GroupBox();
		this.gbType = new System.Windows.Forms.GroupBox();
		this.rbRows = new System.Windows.Forms.RadioButton();
		this.rbColumns = new System.Windows.Forms.RadioButton();
		this.rbLinear = new System.Windows.Forms.RadioButton();
		this.rbGrowth = new System.Windows.Forms.RadioButton();
		this.rbDate = new System.Windows.Forms.RadioButton();
		this.rbAutoFill = new System.Windows.Forms.RadioButton();
		this.gbDateUnit = new System.Windows.Forms.GroupBox();
		this.rbDay = new System.Windows.Forms.RadioButton();
		this.rbWeekday = new System.Windows.Forms.RadioButton();
		this.rbMonth = new System.Windows.Forms.RadioButton();
		this.rbYear = new System.Windows.Forms.RadioButton();
		this.cbTrend = new System.Windows.Forms.CheckBox();
		this.lbStepValue = new System.Windows.Forms.Label();
		this.tbStepValue = new System.Windows.Forms.TextBox();
		this.lbStopValue = new System.Windows.Forms.Label();
		this.tbStopValue = new System.Windows.Forms.TextBox();
		this.btnCancel = new System.Windows.Forms.Button();
		this.btnOK = new System.Windows.Forms.Button();
		ComponentResourceManager resources = new ComponentResourceManager(typeof(FillSeriesDialog));
		this.gbSeries.SuspendLayout();
		this.gbType.SuspendLayout();
		this.gbDateUnit.SuspendLayout();
		SuspendLayout();
		this.gbSeries.Controls.Add(this.rbColumns);
		this.gbSeries.Controls.Add(this.rbRows);
		this.gbSeries.Location = new System.Drawing.Point(12, 12);
		this.gbSeries.Name = "gbSeries";
		this.gbSeries.Size = new System.Drawing.Size(80, 98);
		this.gbSeries.TabIndex = 0;
		this.gbSeries.TabStop = false;
		this.gbSeries.Text = "Series in ";
		resources.ApplyResources(this.gbSeries, "gbSeries");
		this.gbType.Controls.Add(this.rbAutoFill);
		this.gbType.Controls.Add(this.rbDate);
		this.gbType.Controls.Add(this.rbGrowth);
		this.gbType.Controls.Add(this.rbLinear);
		this.gbType.Location = new System.Drawing.Point(105, 12);
		this.gbType.Name = "gbType";
		this.gbType.Size = new System.Drawing.Size(73, 98);
		this.gbType.TabIndex = 1;
		this.gbType.TabStop = false;
		this.gbType.Text = "Type";
		resources.ApplyResources(this.gbType, "gbType");
		this.rbRows.AutoSize = true;
		this.rbRows.Location = new System.Drawing.Point(7, 20);
		this.rbRows.Name = "rbRows";
		this.rbRows.Size = new System.Drawing.Size(52, 17);
		this.rbRows.TabIndex = 0;
		this.rbRows.TabStop = true;
		this.rbRows.Text = "&Rows";
		this.rbRows.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.rbRows, "rbRows");
		this.rbColumns.AutoSize = true;
		this.rbColumns.Location = new System.Drawing.Point(7, 38);
		this.rbColumns.Name = "rbColumns";
		this.rbColumns.Size = new System.Drawing.Size(65, 17);
		this.rbColumns.TabIndex = 1;
		this.rbColumns.TabStop = true;
		this.rbColumns.Text = "&Columns";
		this.rbColumns.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.rbColumns, "rbColumns");
		this.rbLinear.AutoSize = true;
		this.rbLinear.Location = new System.Drawing.Point(7, 20);
		this.rbLinear.Name = "rbLinear";
		this.rbLinear.Size = new System.Drawing.Size(54, 17);
		this.rbLinear.TabIndex = 0;
		this.rbLinear.TabStop = true;
		this.rbLinear.Text = "&Linear";
		this.rbLinear.UseVisualStyleBackColor = true;
		this.rbLinear.Tag = "Linear";
		resources.ApplyResources(this.rbLinear, "rbLinear");
		this.rbGrowth.AutoSize = true;
		this.rbGrowth.Location = new System.Drawing.Point(7, 38);
		this.rbGrowth.Name = "rbGrowth";
		this.rbGrowth.Size = new System.Drawing.Size(59, 17);
		this.rbGrowth.TabIndex = 1;
		this.rbGrowth.TabStop = true;
		this.rbGrowth.Text = "&Growth";
		this.rbGrowth.UseVisualStyleBackColor = true;
		this.rbGrowth.Tag = "Growth";
		resources.ApplyResources(this.rbGrowth, "rbGrowth");
		this.rbDate.AutoSize = true;
		this.rbDate.Location = new System.Drawing.Point(7, 56);
		this.rbDate.Name = "rbDate";
		this.rbDate.Size = new System.Drawing.Size(48, 17);
		this.rbDate.TabIndex = 2;
		this.rbDate.TabStop = true;
		this.rbDate.Text = "&Date";
		this.rbDate.UseVisualStyleBackColor = true;
		this.rbDate.Tag = "Date";
		resources.ApplyResources(this.rbDate, "rbDate");
		this.rbAutoFill.AutoSize = true;
		this.rbAutoFill.Location = new System.Drawing.Point(7, 74);
		this.rbAutoFill.Name = "rbAutoFill";
		this.rbAutoFill.Size = new System.Drawing.Size(59, 17);
		this.rbAutoFill.TabIndex = 3;
		this.rbAutoFill.TabStop = true;
		this.rbAutoFill.Text = "Auto&Fill";
		this.rbAutoFill.UseVisualStyleBackColor = true;
		this.rbAutoFill.Tag = "AutoFill";
		resources.ApplyResources(this.rbAutoFill, "rbAutoFill");
		this.gbDateUnit.Controls.Add(this.rbYear);
		this.gbDateUnit.Controls.Add(this.rbMonth);
		this.gbDateUnit.Controls.Add(this.rbWeekday);
		this.gbDateUnit.Controls.Add(this.rbDay);
		this.gbDateUnit.Location = new System.Drawing.Point(191, 12);
		this.gbDateUnit.Name = "gbDateUnit";
		this.gbDateUnit.Size = new System.Drawing.Size(82, 98);
		this.gbDateUnit.TabIndex = 2;
		this.gbDateUnit.TabStop = false;
		this.gbDateUnit.Text = "Date unit";
		resources.ApplyResources(this.gbDateUnit, "gbDateUnit");
		this.rbDay.AutoSize = true;
		this.rbDay.Location = new System.Drawing.Point(7, 20);
		this.rbDay.Name = "rbDay";
		this.rbDay.Size = new System.Drawing.Size(44, 17);
		this.rbDay.TabIndex = 0;
		this.rbDay.TabStop = true;
		this.rbDay.Text = "Da&y";
		this.rbDay.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.rbDay, "rbDay");
		this.rbWeekday.AutoSize = true;
		this.rbWeekday.Location = new System.Drawing.Point(7, 38);
		this.rbWeekday.Name = "rbWeekday";
		this.rbWeekday.Size = new System.Drawing.Size(71, 17);
		this.rbWeekday.TabIndex = 1;
		this.rbWeekday.TabStop = true;
		this.rbWeekday.Text = "&Weekday";
		this.rbWeekday.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.rbWeekday, "rbWeekday");
		this.rbMonth.AutoSize = true;
		this.rbMonth.Location = new System.Drawing.Point(7, 56);
		this.rbMonth.Name = "rbMonth";
		this.rbMonth.Size = new System.Drawing.Size(55, 17);
		this.rbMonth.TabIndex = 2;
		this.rbMonth.TabStop = true;
		this.rbMonth.Text = "&Month";
		this.rbMonth.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.rbMonth, "rbMonth");
		this.rbYear.AutoSize = true;
		this.rbYear.Location = new System.Drawing.Point(7, 74);
		this.rbYear.Name = "rbYear";
		this.rbYear.Size = new System.Drawing.Size(47, 17);
		this.rbYear.TabIndex = 3;
		this.rbYear.TabStop = true;
		this.rbYear.Text = "&Year";
		this.rbYear.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.rbYear, "rbYear");
		this.cbTrend.AutoSize = true;
		this.cbTrend.Location = new System.Drawing.Point(12, 119);
		this.cbTrend.Name = "cbTrend";
		this.cbTrend.Size = new System.Drawing.Size(54, 17);
		this.cbTrend.TabIndex = 3;
		this.cbTrend.Text = "&Trend";
		this.cbTrend.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.cbTrend, "cbTrend");
		this.lbStepValue.AutoSize = true;
		this.lbStepValue.Location = new System.Drawing.Point(9, 147);
		this.lbStepValue.Name = "lbStepValue";
		this.lbStepValue.Size = new System.Drawing.Size(61, 13);
		this.lbStepValue.TabIndex = 4;
		this.lbStepValue.Text = "&Step value:";
		resources.ApplyResources(this.lbStepValue, "lbStepValue");
		this.tbStepValue.Location = new System.Drawing.Point(78, 144);
		this.tbStepValue.Name = "tbStepValue";
		this.tbStepValue.Size = new System.Drawing.Size(59, 20);
		this.tbStepValue.TabIndex = 5;
		resources.ApplyResources(this.tbStepValue, "tbStepValue");
		this.lbStopValue.AutoSize = true;
		this.lbStopValue.Location = new System.Drawing.Point(148, 147);
		this.lbStopValue.Name = "lbStopValue";
		this.lbStopValue.Size = new System.Drawing.Size(61, 13);
		this.lbStopValue.TabIndex = 6;
		this.lbStopValue.Text = "St&op value:";
		resources.ApplyResources(this.lbStopValue, "lbStopValue");
		this.tbStopValue.Location = new System.Drawing.Point(212, 144);
		this.tbStopValue.Name = "tbStopValue";
		this.tbStopValue.Size = new System.Drawing.Size(61, 20);
		this.tbStopValue.TabIndex = 7;
		resources.ApplyResources(this.tbStopValue, "tbStopValue");
		this.btnCancel.Location = new System.Drawing.Point(199, 172);
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 23);
		this.btnCancel.TabIndex = 8;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.btnCancel, "btnCancel");
		this.btnOK.Location = new System.Drawing.Point(112, 172);
		this.btnOK.Name = "btnOK";
		this.btnOK.Size = new System.Drawing.Size(75, 23);
		this.btnOK.TabIndex = 9;
		this.btnOK.Text = "OK";
		this.btnOK.UseVisualStyleBackColor = true;
		resources.ApplyResources(this.btnOK, "btnOK");
		AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
		ClientSize = new System.Drawing.Size(285, 204);
		Controls.Add(this.btnOK);
		Controls.Add(this.btnCancel);
		Controls.Add(this.tbStopValue);
		Controls.Add(this.lbStopValue);
		Controls.Add(this.tbStepValue);
		Controls.Add(this.lbStepValue);
		Controls.Add(this.cbTrend);
		Controls.Add(this.gbDateUnit);
		Controls.Add(this.gbType);
		Controls.Add(this.gbSeries);
		Name = "FillSeriesDialog";
		Text = "Series";
		CancelButton = this.btnCancel;
		this.gbSeries.ResumeLayout(false);
		this.gbSeries.PerformLayout();
		this.gbType.ResumeLayout(false);
		this.gbType.PerformLayout();
		this.gbDateUnit.ResumeLayout(false);
		this.gbDateUnit.PerformLayout();
		ResumeLayout(false);
		PerformLayout();
    }
}
