/*
 * Runs a goal seek from a modeless dialog. The user names a formula cell, a target number and a
 * value cell. The first OK click checks all three, runs a GoalSeekCommand through the root
 * workbook and swaps the inputs for a result layout; a second OK click closes the form as
 * accepted. Before the command runs, the value cell's sheet, position and value are saved in
 * fields. If the form then closes any other way, OnFormClosing uses them to put the old value
 * back. isSeekDone separates the two OK phases and gates that restore.
 */
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Dialogs
{
	internal class GoalSeekForm : ModelessFormBase
	{
		/// <summary>
		/// Stays false until the command has run. It turns OK from "run the seek" into "accept",
		/// and lets OnFormClosing roll back.
		/// </summary>
		private bool isSeekDone = false;

		private System.Resources.ResourceManager resources;

		/// <summary>
		/// Value of the changing cell captured just before the command. It is written back on a
		/// non-OK close when the spread does not allow undo.
		/// </summary>
		private object originalValue = null;

		private int changingRow = 0;

		private int changingColumn = 0;

		private IWorksheet changingSheet = null;

		private Button stepButton;

		private Button pauseButton;

		private IContainer components = null;

		private Button okButton;

		private Button cancelButton;

		private Label setCellLabel;

		private Label toValueLabel;

		private Label changingCellLabel;

		private TextBox toValueTextBox;

		private ModelessTextBox setCellTextBox;

		private ModelessTextBox changingCellTextBox;

		public GoalSeekForm(RalraNo spread) : base(spread)
		{
			if (spread == null)
			{
				base.Close();
			}
			// Must run before LoadResources, which writes text onto the controls created here.
			this.InitializeComponent();
			this.LoadResources();
			this.isSeekDone = false;
			this.okButton.Click += new EventHandler(this.OnOkClick);
			this.cancelButton.Click += new EventHandler(this.OnCancelClick);
		}

		/// <summary>
		/// Rolls back only when a seek ran and the result is not OK, such as Cancel or the close
		/// box. Undo assumes the goal-seek command is the latest undoable step.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs a)
		{
			base.OnFormClosing(a);
			if (base.DialogResult != DialogResult.OK && this.isSeekDone)
			{
				if (this.spread.AllowUndo)
				{
					this.spread.UndoManager.Undo();
					return;
				}
				this.changingSheet.Cells[this.changingRow, this.changingColumn].Value = this.originalValue;
			}
		}

		private void OnCancelClick(object a, EventArgs b)
		{
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}

		/// <summary>
		/// Parses the text as a formula at (0,0) on the start sheet in the engine's current
		/// reference style, then evaluates it and requires a reference to one cell. With
		/// expectFormula the cell must hold a formula. Without it the cell must have no formula and
		/// be empty or hold text that parses as a number. On failure the resource message is
		/// returned with row and column left at -1.
		/// </summary>
		private bool TryParseCellReference(string source, bool expectFormula, out string message, out int row, out int column, out Worksheet refSheet)
		{
			row = -1;
			column = -1;
			message = null;
			refSheet = null;
			GrapeCity.Spreadsheet.Reference reference = default(GrapeCity.Spreadsheet.Reference);
			if (string.IsNullOrEmpty(source))
			{
				message = this.resources.GetString("ReferenceInvalid");
				return false;
			}
			Worksheet worksheet = (Worksheet)this.startSheet.AsWorksheet();
			bool flag = worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
			Expression expression = worksheet.ParseFormula(source, 0, 0, new bool?(flag), false);
			bool flag2 = expression != null;
			if (flag2)
			{
				IValue value;
				worksheet.Evaluate(0, 0, expression, out value, true);
				GrapeCity.CalcEngine.ValueType valueType = value.ValueType;
				// Unsigned wrap check: it passes only Reference and the enum member right after
				// it. Anything below Reference wraps to a large value and is rejected.
				if ((uint)(valueType - GrapeCity.CalcEngine.ValueType.Reference) > 1u)
				{
					flag2 = false;
				}
				else
				{
					reference = (GrapeCity.Spreadsheet.Reference)value.GetReference(null, 0);
					refSheet = (Worksheet)value.GetReferenceSource(null);
					flag2 = (refSheet != null);
				}
			}
			if (!flag2)
			{
				message = this.resources.GetString("ReferenceParsedError");
				return false;
			}
			// A multi-cell range such as A1:B2 is rejected here.
			if (!reference.IsOneCell())
			{
				message = this.resources.GetString("ReferenceNotASignleCell");
				return false;
			}
			row = reference.Row;
			column = reference.Column;
			if (expectFormula)
			{
				bool flag3;
				if (refSheet.GetExpression2(row, column, out flag3) == null)
				{
					message = this.resources.GetString("ReferenceNotContainAFormula");
					return false;
				}
			}
			else
			{
				double num;
				// An empty cell (null Value) is accepted as the changing cell; any formula is not.
				if (!string.IsNullOrEmpty(refSheet.Cells[row, column].Formula) || (refSheet.Cells[row, column].Value != null && !this.TryParseNumber(refSheet, refSheet.Cells[row, column].Text, row, column, out num)))
				{
					message = this.resources.GetString("ReferenceNotContainAValue");
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Parses the text the way the sheet parses typed cell input, forcing number
		/// interpretation. It accepts Number and the next two primitive types via the same unsigned
		/// range check. On failure it returns false with value left as NaN.
		/// </summary>
		private bool TryParseNumber(IWorksheet sheet, string text, int row, int column, out double value)
		{
			value = double.NaN;
			IPrimitiveValue primitiveValue;
			Expression expression;
			int formatIndex;
			UIHelper.ParseInput(sheet, text, default(bool?), row, column, out primitiveValue, out expression, out formatIndex, ParseInputMode.ContentAsNumber);
			PrimitiveValueType valueType = primitiveValue.ValueType;
			if ((uint)(valueType - PrimitiveValueType.Number) <= 2u)
			{
				value = primitiveValue.GetNumber(null, true);
				return true;
			}
			return false;
		}

		private void OnOkClick(object a, EventArgs b)
		{
			if (!this.isSeekDone)
			{
				// Clears the OK result that the button's own DialogResult sets on click. This
				// keeps the form open and not accepted while validation and the seek run.
				base.DialogResult = DialogResult.None;
				Worksheet activeSheet = this.spread.ActiveSheet.Worksheet;
				FormulaTextBox setCellBox = this.setCellTextBox.TextBox;
				TextBoxBase setCellInput = setCellBox;
				string message;
				int formulaRow;
				int formulaColumn;
				Worksheet formulaSheet;
				if (!this.TryParseCellReference(setCellBox.Text, true, out message, out formulaRow, out formulaColumn, out formulaSheet))
				{
					MessageBox.Show(message, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					setCellInput.SelectAll();
					setCellInput.Focus();
					return;
				}
				TextBox valueBox = this.toValueTextBox;
				TextBoxBase valueInput = valueBox;
				double targetValue;
				if (!this.TryParseNumber(activeSheet, valueBox.Text, 0, 0, out targetValue))
				{
					message = this.resources.GetString("ValueNotIsNumber");
					MessageBox.Show(message, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					valueInput.SelectAll();
					valueInput.Focus();
					return;
				}
				FormulaTextBox changingCellBox = this.changingCellTextBox.TextBox;
				TextBoxBase changingCellInput = changingCellBox;
				Worksheet refSheet;
				// Writes straight into the fields. On failure they hold -1, which is harmless
				// because isSeekDone stays false.
				if (!this.TryParseCellReference(changingCellBox.Text, false, out message, out this.changingRow, out this.changingColumn, out refSheet))
				{
					MessageBox.Show(message, this.spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					changingCellInput.SelectAll();
					changingCellInput.Focus();
					return;
				}
				base.Text = this.resources.GetString("TitleStatus");
				string text = this.toValueTextBox.Text;
				this.okButton.Focus();
				this.ShowResultLayout();
				// Captured before the command changes the cell, so a later restore sees the
				// pre-seek value.
				this.originalValue = refSheet.Cells[this.changingRow, this.changingColumn].Value;
				this.changingSheet = refSheet;
				SpreadView rootWorkbook = this.spread.GetRootWorkbook();
				GoalSeekCommand command = new GoalSeekCommand(formulaSheet, formulaRow, formulaColumn, targetValue, refSheet, this.changingRow, this.changingColumn);
				// CustomData carries whether a solution was found; it is read below.
				CommandResult commandResult = rootWorkbook.RunAction(new CommandAction(command));
				bool flag = activeSheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
				CellReference reference = new CellReference(formulaRow, formulaColumn, CellRelation.Absolute);
				// Builds an absolute address of the formula cell in the same style the user works
				// in. It fills the result label.
				string text2 = flag ? FormulaEngine.UnparseA1Reference(reference) : FormulaEngine.UnparseR1C1Reference(reference);
				object customData = commandResult.CustomData;
				// Only a boxed true counts as found; null or false shows the SolutionNotFound
				// template instead. Both label texts are format templates, loaded by
				// ShowResultLayout or here, whose {0} is filled with the address.
				if (customData is bool && (bool)customData)
				{
					this.setCellLabel.Text = string.Format(this.setCellLabel.Text, text2);
				}
				else
				{
					this.setCellLabel.Text = this.resources.GetString("SolutionNotFound");
					this.setCellLabel.Text = string.Format(this.setCellLabel.Text, text2);
				}
				this.toValueLabel.Text = string.Format(this.toValueLabel.Text, text);
				this.changingCellLabel.Text = string.Format(this.changingCellLabel.Text, formulaSheet.GetText(formulaRow, formulaColumn));
				// Step and Pause are created by ShowResultLayout but stay disabled, because the
				// seek has already finished.
				this.stepButton.Enabled = false;
				this.pauseButton.Enabled = false;
				this.isSeekDone = true;
				// Returns the spread to the sheet the dialog started on.
				this.spread.ActiveSheet = this.startSheet;
				return;
			}
			base.DialogResult = DialogResult.OK;
			base.Close();
		}

		/// <summary>
		/// Prefills the set-cell box with a reference to the active cell. The sheet argument is
		/// passed only when the active box has AutoExcludeSheetName set.
		/// </summary>
		protected override void OnShown(EventArgs a)
		{
			this.spread.ActiveView.IsModelessFormShowing = true;
			base.ActiveControl = this.setCellTextBox;
			Worksheet worksheet = (Worksheet)this.startSheet.AsWorksheet();
			bool isA = worksheet.WorkbookSet.CalculationEngine.ReferenceStyle == GrapeCity.Spreadsheet.ReferenceStyle.A1;
			CellRange[] ranges = new CellRange[]
			{
				new CellRange(this.spread.ActiveSheet.ActiveRowIndex, this.spread.ActiveSheet.ActiveColumnIndex, 1, 1)
			};
			string text = base.GetActiveTextBoxText(base.GetFormula(ranges, false, isA, this.ActiveTextBox.AutoExcludeSheetName ? this.startSheet : null));
			this.setCellTextBox.Text = text;
			this.setCellTextBox.TextBox.SelectAll();
			base.OnShown(a);
		}

		private void LoadResources()
		{
			this.resources = new System.Resources.ResourceManager(typeof(GoalSeekForm));
			this.Text = this.resources.GetString("Title");
			this.setCellLabel.Text = this.resources.GetString("SetCell");
			this.toValueLabel.Text = this.resources.GetString("ToValue");
			this.changingCellLabel.Text = this.resources.GetString("ChangingCell");
			this.okButton.Text = this.resources.GetString("Ok");
			this.cancelButton.Text = this.resources.GetString("Cancel");
		}

		/// <summary>
		/// Appends which reference box is being picked so the shrunken dialog still shows its
		/// purpose.
		/// </summary>
		internal override void EnterCompactMode()
		{
			this.Text = base.Text + " - " + ((this.ActiveTextBox == this.setCellTextBox) ? this.resources.GetString("SetCellTitle") : this.resources.GetString("ChangingCellTitle"));
			base.EnterCompactMode();
		}

		internal override void ExitCompactMode()
		{
			base.ExitCompactMode();
			this.Text = this.resources.GetString("Title");
		}

		/// <summary>
		/// Swaps the three input boxes for Step and Pause buttons in column 1, rows 0 and 1. It
		/// turns the labels into result templates that OnOkClick formats. Calling it twice would
		/// add a second pair of buttons; OnOkClick calls it only while isSeekDone is false.
		/// </summary>
		private void ShowResultLayout()
		{
			this.mainLayoutPanel.Controls.Remove(this.setCellTextBox);
			this.mainLayoutPanel.Controls.Remove(this.toValueTextBox);
			this.mainLayoutPanel.Controls.Remove(this.changingCellTextBox);
			this.stepButton = new Button();
			this.stepButton.AutoSize = true;
			this.stepButton.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.stepButton.Size = this.cancelButton.Size;
			this.stepButton.Text = "Step";
			this.pauseButton = new Button();
			this.pauseButton.AutoSize = true;
			this.pauseButton.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			this.pauseButton.Size = this.cancelButton.Size;
			this.pauseButton.Text = "Pause";
			this.setCellLabel.Text = this.resources.GetString("SolutionFound");
			this.toValueLabel.Text = this.resources.GetString("Target");
			this.changingCellLabel.Text = this.resources.GetString("Current");
			this.stepButton.Text = this.resources.GetString("Step");
			this.pauseButton.Text = this.resources.GetString("Pause");
			this.mainLayoutPanel.Controls.Add(this.stepButton, 1, 0);
			this.mainLayoutPanel.Controls.Add(this.pauseButton, 1, 1);
		}

		/// <summary>
		/// Clears the modeless flags so the spread stops routing cell selection to this form.
		/// </summary>
		protected override void OnClosed(EventArgs a)
		{
			this.spread.GetRootWorkbook().IsModelessFormShowing = false;
			this.spread.ActiveView.IsModelessSelecting = false;
			base.OnClosed(a);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds a 2-column, 4-row table with labels on the left and inputs on the right. The
		/// button panel spans both columns, and its 100% first column pushes OK and Cancel to the
		/// right. AcceptButton and CancelButton map Enter and Escape to them.
		/// </summary>
		private void InitializeComponent()
		{
			this.mainLayoutPanel = new TableLayoutPanel();
			this.buttonLayoutPanel = new TableLayoutPanel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.setCellLabel = new Label();
			this.toValueLabel = new Label();
			this.changingCellLabel = new Label();
			this.toValueTextBox = new TextBox();
			this.setCellTextBox = new ModelessTextBox();
			this.changingCellTextBox = new ModelessTextBox();
			base.SuspendLayout();
			this.mainLayoutPanel.SuspendLayout();
			this.buttonLayoutPanel.SuspendLayout();
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Name = "btnOk";
			this.okButton.Size = new Size(74, 24);
			this.okButton.TabIndex = 7;
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Name = "btnCancel";
			this.cancelButton.Size = new Size(74, 24);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.setCellLabel.Name = "lblSetCell";
			this.setCellLabel.MaximumSize = new Size(200, 0);
			this.setCellLabel.AutoSize = true;
			this.setCellLabel.TabIndex = 1;
			this.setCellLabel.Text = "S&et cell:";
			this.setCellLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.setCellLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.toValueLabel.Location = new Point(3, 31);
			this.toValueLabel.Name = "lblToValue";
			this.toValueLabel.AutoSize = true;
			this.toValueLabel.TabIndex = 3;
			this.toValueLabel.Text = "To &value:";
			this.toValueLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.toValueLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.changingCellLabel.Name = "lblChangingCell";
			this.changingCellLabel.AutoSize = true;
			this.changingCellLabel.TabIndex = 5;
			this.changingCellLabel.Text = "By &changing cell:";
			this.changingCellLabel.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
			this.changingCellLabel.TextAlign = ContentAlignment.MiddleLeft;
			this.toValueTextBox.BorderStyle = BorderStyle.FixedSingle;
			this.toValueTextBox.Name = "txtToValue";
			this.toValueTextBox.Size = new Size(110, 22);
			this.toValueTextBox.Dock = DockStyle.Fill;
			this.toValueTextBox.TabIndex = 4;
			this.setCellTextBox.AutoExcludeSheetName = true;
			this.setCellTextBox.AutoIncludeEqualSign = false;
			this.setCellTextBox.DisableText = "";
			this.setCellTextBox.FormulaAsRelative = false;
			this.setCellTextBox.IsCompact = false;
			this.setCellTextBox.LastText = "";
			this.setCellTextBox.Name = "txtSetCell";
			this.setCellTextBox.PreferModifyRangeReference = false;
			this.setCellTextBox.SeparatorChar = ',';
			this.setCellTextBox.Size = new Size(112, 23);
			this.setCellTextBox.Dock = DockStyle.Fill;
			this.setCellTextBox.TabIndex = 2;
			this.changingCellTextBox.AutoExcludeSheetName = true;
			this.changingCellTextBox.AutoIncludeEqualSign = false;
			this.changingCellTextBox.DisableText = "";
			this.changingCellTextBox.FormulaAsRelative = false;
			this.changingCellTextBox.IsCompact = false;
			this.changingCellTextBox.LastText = "";
			this.changingCellTextBox.Name = "txtChangingCell";
			this.changingCellTextBox.PreferModifyRangeReference = false;
			this.changingCellTextBox.SeparatorChar = ',';
			this.changingCellTextBox.Size = new Size(112, 23);
			this.changingCellTextBox.Dock = DockStyle.Fill;
			this.changingCellTextBox.TabIndex = 6;
			this.buttonLayoutPanel.AutoSize = true;
			this.buttonLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.buttonLayoutPanel.Dock = DockStyle.Fill;
			this.buttonLayoutPanel.ColumnCount = 3;
			this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.buttonLayoutPanel.Controls.Add(this.okButton, 1, 0);
			this.buttonLayoutPanel.Controls.Add(this.cancelButton, 2, 0);
			this.buttonLayoutPanel.RowCount = 1;
			this.buttonLayoutPanel.RowStyles.Add(new RowStyle());
			this.buttonLayoutPanel.Margin = new Padding(0);
			this.mainLayoutPanel.AutoSize = true;
			this.mainLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.mainLayoutPanel.Dock = DockStyle.Fill;
			this.mainLayoutPanel.ColumnCount = 2;
			this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			this.mainLayoutPanel.Controls.Add(this.setCellLabel, 0, 0);
			this.mainLayoutPanel.Controls.Add(this.setCellTextBox, 1, 0);
			this.mainLayoutPanel.Controls.Add(this.toValueLabel, 0, 1);
			this.mainLayoutPanel.Controls.Add(this.toValueTextBox, 1, 1);
			this.mainLayoutPanel.Controls.Add(this.changingCellLabel, 0, 2);
			this.mainLayoutPanel.Controls.Add(this.changingCellTextBox, 1, 2);
			this.mainLayoutPanel.Controls.Add(this.buttonLayoutPanel, 0, 3);
			this.mainLayoutPanel.SetColumnSpan(this.buttonLayoutPanel, 2);
			this.mainLayoutPanel.RowCount = 4;
			this.mainLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainLayoutPanel.RowStyles.Add(new RowStyle());
			this.mainLayoutPanel.RowStyles.Add(new RowStyle());
			base.AutoSize = true;
			base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			base.AcceptButton = this.okButton;
			base.CancelButton = this.cancelButton;
			base.AutoScaleDimensions = new SizeF(96f, 96f);
			base.AutoScaleMode = AutoScaleMode.Dpi;
			base.Controls.Add(this.mainLayoutPanel);
			base.Name = "GoalSeekForm";
			this.Text = "GoalSeek";
			this.buttonLayoutPanel.ResumeLayout(false);
			this.buttonLayoutPanel.PerformLayout();
			this.mainLayoutPanel.ResumeLayout(false);
			this.mainLayoutPanel.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		/// <summary>
		/// Referenced by ShowResultLayout to rearrange controls after the seek.
		/// </summary>
		private TableLayoutPanel mainLayoutPanel;

		private TableLayoutPanel buttonLayoutPanel;
	}
}
