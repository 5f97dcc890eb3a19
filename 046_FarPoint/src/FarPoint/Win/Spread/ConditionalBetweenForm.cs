/*
 * Builds a "between" conditional format from two bounds and a named style, and applies it to the
 * target ranges handed to Open. Open seeds both text boxes with suggested bounds taken from the
 * base's min/max value or date fields, then fills the style list. Picking a style clears the
 * base's pending formats and calls RefreshRules again, so the rules are reapplied while the dialog
 * is open. OK checks the input and sets isLoaded before closing, and OnClosed then runs
 * RefreshRules once more. On that run, if the spread allows undo, the change goes through the undo
 * manager. Both bounds must be formulas starting with "=", or both must be plain values.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Text;
using System.Windows.Forms;
using System.Data;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
internal class ConditionalBetweenForm : ConditionalFormatForm
{
	/// <summary>
	/// Text of the style-list entry that opens the named-style collection editor when picked,
	/// instead of naming a style to apply.
	/// </summary>
	private string _customFormatItem;
	private IContainer components;

	private FarPoint.Win.Spread.ModelessTextBox BeginTextBox;
	private FarPoint.Win.Spread.ModelessTextBox EndTextBox;
	private Label lbDesc;
	private Label label2;
	private ComboBox cbNameStyle;
	private Label label3;
	private Button CancelButton;
	private Button OKButton;

	private TableLayoutPanel mainPanel;
	private TableLayoutPanel buttonPanel;

	// Methods
	public ConditionalBetweenForm(RalraNo spread) : base(spread, true)
	{
		InitializeComponent();
		BeginTextBox.AutoExcludeSheetName = true;
		EndTextBox.AutoExcludeSheetName = true;
		// Must follow InitializeComponent, because it sets text on controls that method creates;
		// earlier, those fields are still null.
		InitializeResource();
	}

	private void InitializeResource()
	{
		ResourceManager rm = null;

		rm = SpreadResources.ResourceStrings2;
		this.Text = rm.GetString("ConditionalBetweenForm.Title");
		this.label2.Text = rm.GetString("Label.And");
		this.label3.Text = rm.GetString("Label.With");
		this.OKButton.Text = rm.GetString("Button.OK");
		this.CancelButton.Text = rm.GetString("Button.Cancel");

		this._customFormatItem = rm.GetString("ConditionalBetweenForm.CutsomFormat");
	}

	protected override void OnShown(EventArgs e)
	{
		base.OnShown(e);
		if ((spread != null))
		{
			spread.ActiveView.IsModelessSelecting = true;
		}
	}

	protected override void OnClosed(EventArgs e)
	{
		base.OnClosed(e);
		// isLoaded is set only in OKButton_Click, so closing through Cancel skips this final
		// RefreshRules.
		if (isLoaded)
		    RefreshRules();
		spread.Invalidate();
	}

	public override void Open(RalraNo speadSheet, string title, string desc, ComparisonOperator comOp, CellRange[] cellRanges)
	{
		base.Open(speadSheet, title, desc, comOp, cellRanges);

		this.lbDesc.Text = desc;

		this.BeginTextBox.Text = GetSetValue1();
		this.EndTextBox.Text = GetSetValue2();

		FillStyleComboBox(cbNameStyle, _customFormatItem, spread);

		// Cleared after the style list is filled, so later picks in cbNameStyle run the selection
		// handler's logic; while true, that handler returns at once.
		isEnabled = false;
	}

	/// <summary>
	/// Only checks that both bounds are non-empty; whitespace or text that isn't a number passes
	/// here and is dealt with in RefreshRules.
	/// </summary>
	protected override bool CanApply()
	{
		if (string.IsNullOrEmpty(BeginTextBox.Text))
			return false;
		if (string.IsNullOrEmpty(EndTextBox.Text))
			return false;
		return true;
	}

	protected override void RefreshRules()
	{
		if (!CanApply())
			return;

		bool bIsFormula = false;
		Expression expression2 = null;
		Expression expression3 = null;
		bool isBeginExpr = BeginTextBox.Text.StartsWith("=");
		bool isEndExpr = EndTextBox.Text.StartsWith("=");
		// Mixed input, such as "=A1" with "5", is dropped silently here; OKButton_Click reports
		// the same case with a message.
		if (isBeginExpr != isEndExpr)
		    return;

		DefaultSheetDataModel dataModel = activeSheet.DataModel as DefaultSheetDataModel;
		// The data model of each sheet in the spread is passed to the parser along with the active
		// sheet's custom functions and names.
		ArrayList dataModelList = new ArrayList();

		foreach (SheetView sheetView in spread.Sheets)
		{
			dataModelList.Add(sheetView.DataModel);
		}

		if (isBeginExpr)
		{
            // A positive result means the formula is usable; 0, -1 and -2 are the failure codes
            // OKButton_Click turns into messages. On failure nothing is applied.
            if (ValidateFormula(BeginTextBox.Text.Substring(1)) > 0)
            {
                try
                {
                    expression2 = parser.Parse(BeginTextBox.Text.Substring(1), 0, 0, false, dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), dataModelList);
                }
                catch (Model.ParseException)
                {
                    // Retries with the flag set to true and with the calc controller's function
                    // and cell tables when the first parse throws ParseException.
                    expression2 = parser.Parse(BeginTextBox.Text.Substring(1), 0, 0, true, dataModel.CalcController.functions, dataModel.CalcController.cells, dataModelList);
                }
            }
            else
            {
                return;
            }
		}

		if (isEndExpr)
		{
            if (ValidateFormula(EndTextBox.Text.Substring(1)) > 0)
            {
                try
                {
                    expression3 = parser.Parse(EndTextBox.Text.Substring(1), 0, 0, false, dataModel.GetCustomFunctions(), dataModel.GetCustomNames(), dataModelList);
                }
                catch (Model.ParseException)
                {
                    expression3 = parser.Parse(EndTextBox.Text.Substring(1), 0, 0, true, dataModel.CalcController.functions, dataModel.CalcController.cells, dataModelList);
                }
            }
            else
            {
                return;
            }
		}
        
        // Given the check against mixed input above, this holds only when both bounds were
        // formulas and both parsed.
        if (expression2 != null && expression3 != null)
            bIsFormula = true;

		// Looks in the form's own style collection first, then in the spread's; if neither has the
		// chosen name, no format is made.
		NamedStyle style = namedStyles.Find(cbNameStyle.Text);
		if (style == null)
		{
			style = spread.NamedStyles.Find(cbNameStyle.Text);
			if (style == null)
				return;
		}
		string str = BeginTextBox.Text;
		string str2 = EndTextBox.Text;

        // Puts the lower bound first. Numbers compare by value, so "10" and "2" become "2" and
        // "10". Otherwise string.CompareTo decides, so "b" and "a" become "a" and "b".
        if (!bIsFormula)
        {
            double dBegin;
            double dEnd;
            if (Double.TryParse(BeginTextBox.Text, out dBegin) && Double.TryParse(EndTextBox.Text, out dEnd))
            {
                if (dBegin > dEnd)
                {
                    str = EndTextBox.Text;
                    str2 = BeginTextBox.Text;
                }
            }
            else if (str.CompareTo(str2) > 0)
            {
                str = EndTextBox.Text;
                str2 = BeginTextBox.Text;
            }
        }

		// The committed run with undo on hands both parsed expressions and the ordered bounds to
		// an undo action, then returns before the direct loop below. NotifyCellDataChanged is left
		// out on this path.
		if (isLoaded && spread.AllowUndo)
		{
			UndoRedo.ConditionalFormatUndoAction action = new UndoRedo.ConditionalFormatUndoAction(activeSheet, targetRanges, style, operatorType, expression2, expression3, str, str2);
			spread.UndoManager.PerformUndoAction(action);
			return;
		}
		int rowCount = -1;
		int colCount = -1;
		int row = 0;
		int col = 0;
		CellRangeType type = CellRangeType.Sheet;
		foreach (CellRange range in targetRanges)
		{
			rowCount = -1;
			colCount = -1;
			row = 0;
			col = 0;
			type = CellRangeType.Sheet;
			// A row or column of -1 means the range spans the whole sheet in that direction. When
			// both are -1 the type stays Sheet, and one format is added at (-1, -1).
			if ((range.Row == -1) && (range.Column == -1))
			{
				rowCount = 0;
				colCount = 0;
			}
			else if ((range.Row == -1) && (range.Column != -1))
			{
				type = CellRangeType.Column;
				col = range.Column;
				colCount = range.ColumnCount;
			}
			else if ((range.Row != -1) && (range.Column == -1))
			{
				type = CellRangeType.Row;
				row = range.Row;
				rowCount = range.RowCount;
			}
			else if (range.Row >= 0 && range.Column >= 0)
			{
				type = CellRangeType.Cell;
				row = range.Row;
				col = range.Column;
				rowCount = range.RowCount;
				colCount = range.ColumnCount;
			}
            ConditionalFormat f = null;
            // The zero counts come only from whole-sheet ranges.
            if ((rowCount == 0) && (colCount == 0))
            {
                if (type == CellRangeType.Sheet)
                {
                    if (bIsFormula)
                    {
                        // Formula bounds are stored without their leading "="; plain bounds go
                        // through QuoteIfText.
                        f = new ConditionalFormat(BeginTextBox.Text.Substring(1), EndTextBox.Text.Substring(1), style, operatorType);
                    }
                    else
                    {
                        string str3 = QuoteIfText(str);
                        string str4 = QuoteIfText(str2);

                        f = new ConditionalFormat(str3, str4, style, operatorType);
                    }
                                        
                    this.PrependConditionalFormat(range.Row, range.Column, f);
                }
            }
            else if ((rowCount > 0) && (colCount > 0))
            {
                // Each cell gets its own ConditionalFormat object. Example: a 2x2 range at row 2,
                // column 3 fills (2,3), (2,4), (3,3) and (3,4).
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        if (type == CellRangeType.Cell)
                        {
                            if (bIsFormula)
                            {
                                f = new ConditionalFormat(BeginTextBox.Text.Substring(1), EndTextBox.Text.Substring(1), style, operatorType);
                            }
                            else
                            {
    						    string str3 = QuoteIfText(str);
	    					    string str4 = QuoteIfText(str2);
                                f = new ConditionalFormat(str3, str4, style, operatorType);
                            }
							this.PrependConditionalFormat(row + i, col + j, f);
                        }
                    }
                }
            }
			else 
			{
				// Row and column ranges reach this branch, because the count on the unused axis
				// stays -1 and the larger count is the real one. Example: a Column range at column
				// 4 with count 3 prepends at (-1,4), (-1,5) and (-1,6).
				int r = -1,c = -1;
				for (int i = rowCount > colCount ? rowCount:colCount, j = 0; j < i; j++)
				{
					if (type == CellRangeType.Column)
					{
						r = -1;
						c = col + j;
					}
					else if (type == CellRangeType.Row)
					{
						r = row + j;
						c = -1;
					}
                    if (bIsFormula)
                    {
                        f = new ConditionalFormat(BeginTextBox.Text.Substring(1), EndTextBox.Text.Substring(1), style, operatorType);
                    }
                    else
                    {
                        string str3 = QuoteIfText(str);
					    string str4 = QuoteIfText(str2);
                        f = new ConditionalFormat(str3, str4, style, operatorType);
                    }
                    this.PrependConditionalFormat(r, c, f);
				}
				
			}
		}
		// Reached only on the direct path, after every target range has been handled.
		spread.NotifyCellDataChanged();
	}

	/// <summary>
	/// Whenever the CompactMode property changes, focus returns to ActiveTextBox and both buttons
	/// are shown again before the base handler runs.
	/// </summary>
	protected override void OnPropertyChanged(PropertyChangedEventArgs e)
	{
		if (e.PropertyName == "CompactMode")
		{
			ActiveTextBox.Focus();
			CancelButton.Visible = true;
			OKButton.Visible = true;
		}
		base.OnPropertyChanged(e);
	}

	/// <summary>
	/// The date fields still holding their MinValue/MaxValue pair means no dates were found, so the
	/// numeric range is used. The begin suggestion sits a quarter of the way up: min 0 and max 100
	/// give "25".
	/// </summary>
	private string GetSetValue1()
	{
		if ((this.maxDate == DateTime.MinValue) && (minDate == DateTime.MaxValue))
		{
			// If either numeric field still holds its extreme value, an empty string is returned,
			// and CanApply fails until the user types a bound.
			if ((this.maxValue == double.MinValue) || (this.minValue == double.MaxValue))
			{
				return "";
			}
			return (((this.maxValue / 4.0) + ((3.0 * this.minValue) / 4.0)).ToString("#0"));
		}
		// Dates use the same quarter weighting on ticks, formatted as yyyy-MM-dd.
		long ticks = (this.maxDate.Ticks / 4) + ((3L * minDate.Ticks) / 4);
		DateTime time = new DateTime(ticks);
		return time.ToString("yyyy-MM-dd");
	}

	/// <summary>
	/// Mirrors GetSetValue1 at three quarters of the way up: min 0 and max 100 give "75".
	/// </summary>
	private string GetSetValue2()
	{
		if ((this.maxDate == DateTime.MinValue) && (minDate == DateTime.MaxValue))
		{
			if ((this.maxValue == double.MinValue) || (this.minValue == double.MaxValue))
			{
				return "";
			}
			return (((3.0 * this.maxValue / 4.0) + (this.minValue / 4.0)).ToString("#0"));
		}
		long ticks = (3L * this.maxDate.Ticks / 4) + (minDate.Ticks / 4);
		DateTime time = new DateTime(ticks);
		return time.ToString("yyyy-MM-dd");
	}

	private void cbNameStyle_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (this.isEnabled)
		{
			return;
		}

		// isEnabled is true while the editor is open, so selection events raised in that time
		// return at once; the list is then refilled from the spread.
		if (cbNameStyle.Text.Equals(this._customFormatItem))
		{
			this.isEnabled = true;
			spread.ShowCollectionEditor(spread, Spread.CollectionEditorOptions.NamedStyles);
			this.isEnabled = false;

			FillStyleComboBox(cbNameStyle, _customFormatItem, spread);
			return;
		}

		// Choosing a real style drops the formats made so far and rebuilds them with the new
		// style.
		base.ClearConditionalFormats2();
		RefreshRules();
    }

	private void OKButton_Click(object sender, EventArgs e)
	{
        // Each formula is checked in turn, and the first failure shows the message for its code
        // and keeps the dialog open.
        if (BeginTextBox.Text.StartsWith("=") && EndTextBox.Text.StartsWith("="))
        {
            int iStyle = ValidateFormula(BeginTextBox.Text.Substring(1));
            if (iStyle == 0)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ActiveTextBox.Focus();
                return;
            }
            else if (iStyle == -1)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ActiveTextBox.Focus();
                return;
            }
            else if (iStyle == -2)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.ValidFormulaRequired"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ActiveTextBox.Focus();
                return;
            }
            iStyle = ValidateFormula(EndTextBox.Text.Substring(1));
            if (iStyle == 0)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ActiveTextBox.Focus();
                return;
            }
            else if (iStyle == -1)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ActiveTextBox.Focus();
                return;
            }
            else if (iStyle == -2)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.ValidFormulaRequired"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                ActiveTextBox.Focus();
                return;
            }
        }
        else if (BeginTextBox.Text.StartsWith("=") != EndTextBox.Text.StartsWith("="))
        {
            MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.TwoValuesOrRefsRequired"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            ActiveTextBox.Focus();
            return;
        }
        else if (!CanApply())
        {
            MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEnteredValue"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            ActiveTextBox.Focus();
            return;
        }

		// Must be set before Close so that OnClosed commits the rules.
		isLoaded = true;
		Close();
	}

	private void CancelButton_Click(object sender, EventArgs e)
	{
		Close();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && (components != null))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Lays out a five-column grid: a description label across row 0; the begin box, "and", the end
	/// box, "with" and the style list in row 1; and the buttons in row 2. Enter maps to OK and
	/// Escape to Cancel.
	/// </summary>
	private void InitializeComponent()
	{
		this.mainPanel = new TableLayoutPanel();
		this.buttonPanel = new TableLayoutPanel();
		this.BeginTextBox = new ModelessTextBox();
		this.EndTextBox = new ModelessTextBox();
		this.lbDesc = new Label();
		label2 = new Label();
		this.cbNameStyle = new ComboBox();
		this.label3 = new Label();
		CancelButton = new Button();
		OKButton = new Button();
		this.buttonPanel.SuspendLayout();
		this.mainPanel.SuspendLayout();
		base.SuspendLayout();
		this.BeginTextBox.IsCompact = false;
		this.BeginTextBox.PreferModifyRangeReference = false;
		this.BeginTextBox.LastText = "";
		this.BeginTextBox.Location = new System.Drawing.Point(12, 0x1d);
		this.BeginTextBox.Name = "BeginTextBox";
		this.BeginTextBox.Size = new System.Drawing.Size(120, 20);
		this.BeginTextBox.TabIndex = 0;
		this.EndTextBox.IsCompact = false;
		this.EndTextBox.PreferModifyRangeReference = false;
		this.EndTextBox.LastText = "";
		this.EndTextBox.Location = new System.Drawing.Point(166, 0x1d);
		this.EndTextBox.Name = "EndTextBox";
		this.EndTextBox.Size = new System.Drawing.Size(120, 20);
		this.EndTextBox.TabIndex = 1;
		this.lbDesc.AutoSize = true;
		this.lbDesc.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, FontStyle.Bold, GraphicsUnit.Point, 0);
		this.lbDesc.Location = new System.Drawing.Point(12, 9);
		this.lbDesc.Name = "lbDesc";
		this.lbDesc.Size = new System.Drawing.Size(41, 0x16);
		this.lbDesc.TabIndex = 2;
		this.lbDesc.Text = "label1";
		this.mainPanel.SetColumnSpan(this.lbDesc, 5);
		this.label2.AutoSize = true;
		this.label2.Location = new System.Drawing.Point(0x87, 0x24);
		this.label2.Dock = DockStyle.Left;
		this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.label2.Name = "label2";
		this.label2.Size = new System.Drawing.Size(0x19, 13);
		this.label2.TabIndex = 3;
		this.label2.Text = "and";
		this.cbNameStyle.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cbNameStyle.FormattingEnabled = true;
		this.cbNameStyle.Location = new System.Drawing.Point(330, 28);
		this.cbNameStyle.Name = "cbNameStyle";
		this.cbNameStyle.Size = new System.Drawing.Size(180, 21);
		this.cbNameStyle.TabIndex = 2;
		this.cbNameStyle.SelectedIndexChanged += new EventHandler(cbNameStyle_SelectedIndexChanged);
		this.label3.AutoSize = true;
		this.label3.Dock = DockStyle.Left;
		this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.label3.Location = new System.Drawing.Point(0x124, 0x24);
		this.label3.Name = "label3";
		this.label3.Size = new System.Drawing.Size(0x1a, 13);
		this.label3.TabIndex = 5;
		this.label3.Text = "with";
		CancelButton.DialogResult = DialogResult.Cancel;
		CancelButton.Location = new System.Drawing.Point(434, 0x41);
		CancelButton.Name = "button1";
		CancelButton.Size = new System.Drawing.Size(0x4b, 0x17);
		CancelButton.TabIndex = 4;
		CancelButton.Text = "Cancel";
		CancelButton.UseVisualStyleBackColor = true;
		CancelButton.Click += new EventHandler(CancelButton_Click);
		OKButton.DialogResult = DialogResult.Cancel;
		OKButton.Location = new System.Drawing.Point(0x161, 0x41);
		OKButton.Name = "button2";
		OKButton.Size = new System.Drawing.Size(0x4b, 0x17);
		OKButton.TabIndex = 3;
		OKButton.Text = "OK";
		OKButton.UseVisualStyleBackColor = true;
		OKButton.Click += new EventHandler(OKButton_Click);
		this.buttonPanel.AutoSize = true;
        this.buttonPanel.Dock = DockStyle.Fill;
		this.buttonPanel.ColumnCount = 3;
		this.buttonPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.buttonPanel.ColumnStyles.Add(new ColumnStyle());
		this.buttonPanel.ColumnStyles.Add(new ColumnStyle());
		this.buttonPanel.Controls.Add(OKButton, 1, 0);
		this.buttonPanel.Controls.Add(CancelButton, 2, 0);
		this.buttonPanel.RowStyles.Add(new RowStyle());
		this.buttonPanel.RowCount = 1;
        this.buttonPanel.Anchor = AnchorStyles.Right;
        this.buttonPanel.Dock = DockStyle.Top;
		this.mainPanel.SetColumnSpan(this.buttonPanel, 5);
		this.mainPanel.AutoSize = true;
        this.mainPanel.Dock = DockStyle.Fill;
		this.mainPanel.ColumnCount = 5;
		this.mainPanel.ColumnStyles.Add(new ColumnStyle());
		this.mainPanel.ColumnStyles.Add(new ColumnStyle());
		this.mainPanel.ColumnStyles.Add(new ColumnStyle());
		this.mainPanel.ColumnStyles.Add(new ColumnStyle());
		this.mainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.mainPanel.Controls.Add(this.lbDesc, 0, 0);
		this.mainPanel.Controls.Add(this.BeginTextBox, 0, 1);
		this.mainPanel.Controls.Add(label2, 1, 1);
		this.mainPanel.Controls.Add(this.EndTextBox, 2, 1);
		this.mainPanel.Controls.Add(this.label3, 3, 1);
		this.mainPanel.Controls.Add(this.cbNameStyle, 4, 1);
		this.mainPanel.Controls.Add(this.buttonPanel, 0, 2);
		this.mainPanel.RowStyles.Add(new RowStyle());
		this.mainPanel.RowStyles.Add(new RowStyle());
		this.mainPanel.RowStyles.Add(new RowStyle());
		this.mainPanel.RowCount = 3;

		base.AcceptButton = OKButton;
		base.CancelButton = CancelButton;
		this.AutoScaleDimensions = new SizeF(96f, 96f);
		this.AutoScaleMode = AutoScaleMode.Dpi;
		base.ClientSize = new System.Drawing.Size(0x209, 80);
		this.AutoSize = true;
		base.Controls.Add(this.mainPanel);
		this.Name = "ConditionalBetweenForm";
		this.buttonPanel.ResumeLayout(false);
		this.buttonPanel.PerformLayout();
		this.mainPanel.ResumeLayout(false);
		this.mainPanel.PerformLayout();
		base.ResumeLayout(false);
		base.PerformLayout();
	}
}

}
