/*
 * Dialog that builds an "equal to"-style conditional format: the ranges, operator and description
 * come in through Open, and the user picks a value or formula and a named style. Open seeds the
 * value box with the midpoint of the base form's min/max bounds and fills the style list. Each
 * style selection clears the base's earlier formats and calls RefreshRules, so the sheet shows a
 * live preview. OK validates the input and sets isLoaded before Close, and OnClosed then runs
 * RefreshRules once more; Cancel closes without setting isLoaded.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Text;
using FarPoint.Win.Spread.CellType;
using System.Collections.Generic;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.UndoRedo;

internal class ConditionalEqualForm : ConditionalFormatForm
{
    /// <summary>
    /// Set by Open for IsEmpty, IsTrue and IsFalse, which take no operand, so the value box is
    /// hidden and its text is neither required nor applied.
    /// </summary>
    bool noValue;
    /// <summary>
    /// Label of the last combo entry; choosing it opens the named-style editor instead of applying
    /// a style.
    /// </summary>
    string customFormatText;
    System.ComponentModel.IContainer components;
    ModelessTextBox tbFormula;
    Label lbDesc;
    ComboBox cbNameStyle;
    Label label2;
    Button button1, button2;

    public ConditionalEqualForm(RalraNo spread)
        : base(spread, true)
    {
        InitializeComponent();
        tbFormula.AutoExcludeSheetName = true;
        // Runs after InitializeComponent because it overwrites the designer's hard-coded texts on
        // controls that must already exist.
        LoadStrings();
    }

    private void LoadStrings()
    {
        System.Resources.ResourceManager dDateTime = null;
        dDateTime = SpreadResources.ResourceStrings2;
        Text = dDateTime.GetString("ConditionalEqualForm.Title");
        label2.Text = dDateTime.GetString("Label.With");
        button1.Text = dDateTime.GetString("Button.OK");
        button2.Text = dDateTime.GetString("Button.Cancel");
        // Must be loaded before FillStyleList, which appends this text as the final combo item.
        customFormatText = dDateTime.GetString("ConditionalEqualForm.CutsomFormat");
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        if (spread != null)
        {
            spread.ActiveView.IsModelessSelecting = true;
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        // Only an OK that passed validation sets isLoaded, so only then is the final rule applied
        // (through undo when allowed); the repaint happens either way.
        if (isLoaded)
            RefreshRules();
        spread.Invalidate();
    }

    protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "CompactMode")
        {
            ActiveTextBox.Focus();
            button1.Visible = true;
            button2.Visible = true;
        }
        base.OnPropertyChanged(e);
    }

    public override void Open(RalraNo spread, string validFormulaName, string desc, 
        ComparisonOperator oper, CellRange[] ranges)
    {
        base.Open(spread, validFormulaName, desc, oper, ranges);
        this.lbDesc.Text = desc;
        // These operators test the cell alone, so the "with" label and value box go away and the
        // combo takes the value box's spot, stretched to the form width less a margin.
        if ((oper == ComparisonOperator.IsEmpty)
            || (oper == ComparisonOperator.IsTrue)
            || (oper == ComparisonOperator.IsFalse))
        {
            noValue = true;
            tbFormula.Visible = false;
            label2.Visible = false;
            cbNameStyle.Location = new Point(10, 36);
            cbNameStyle.Width = Width - 28;
        }
        else
        {
            tbFormula.Text = GetMidpointText();
        }
        FillStyleList();
        // FillStyleList also clears this flag; setting SelectedIndex there fires
        // NameStyle_SelectedIndexChanged, which previews only while the flag is false.
        isEnabled = false;
    }

    protected override bool CanApply()
    {
        // Empty text blocks applying, unless the operator takes no operand.
        if (!noValue && string.IsNullOrEmpty(tbFormula.Text))
        {
            return false;
        }
        return true;
    }

    protected override void RefreshRules()
    {
        if (!CanApply())
            return;

        bool bFormula = false;
        Expression expression = null;
		NamedStyle style;
        int rowCount;
        int colCount;
        int row;
        int col;
        CellRangeType rangeType = CellRangeType.Sheet;

        // A leading "=" marks a formula; any other text is used as a literal value passed through
        // QuoteIfText.
        if (!noValue && tbFormula.Text.StartsWith("="))
        {
            // A positive code means the formula is accepted; zero or negative codes (see
            // button1_Click) end the refresh with no change.
            int result = ValidateFormula(tbFormula.Text.Substring(1));
            if (result > 0)
            {
                ArrayList al = new ArrayList();
                foreach (SheetView sv in spread.Sheets)
                    al.Add(sv.DataModel);
                DefaultSheetDataModel dm = activeSheet.DataModel as DefaultSheetDataModel;

                try
                {
                    // Parses with the model's custom functions and names first; on ParseException
                    // it retries with the calc controller's functions and cells. The parsed
                    // expression is only used by the undo action.
                    expression = parser.Parse(tbFormula.Text.Substring(1), 0, 0, false, dm.GetCustomFunctions(), dm.GetCustomNames(), al);
                }
                catch (ParseException)
                {
                    expression = parser.Parse(tbFormula.Text.Substring(1), 0, 0, true, dm.CalcController.functions, dm.CalcController.cells, al);
                }
                bFormula = true;
            }
            else
                return;
        }

        // Looks in the dialog's own style list first, then the spread's; a name found in neither,
        // such as the custom-format entry, leaves the sheet unchanged.
        style = namedStyles.Find(cbNameStyle.Text);
        if (style == null)
            style = spread.NamedStyles.Find(cbNameStyle.Text);
        if (style == null)
            return;

        // With undo, one action covers every target range; otherwise formats are written directly,
        // range by range.
        if (isLoaded && spread.AllowUndo)
        {
            ConditionalFormatUndoAction undo = new ConditionalFormatUndoAction(activeSheet, targetRanges, style, operatorType, expression, null, this.tbFormula.Text, null);
            spread.UndoManager.PerformUndoAction(undo);
        }
        else
        {

            rowCount = -1;
            colCount = -1;
            row = 0;
            col = 0;
            rangeType = CellRangeType.Sheet;

            foreach (CellRange range in targetRanges)
            {
                rangeType = CellRangeType.Sheet;
                rowCount = -1;
                colCount = -1;
                row = 0;
                col = 0;

                // Row and Column both -1 means the whole sheet (counts 0); only Row -1 is a column
                // span; only Column -1 is a row span; both non-negative is a cell block. A column
                // range at 2 with ColumnCount 3 gives rowCount -1 and colCount 3.
                if (range.Row == -1 && range.Column == -1)
                {
                    rowCount = 0;
                    colCount = 0;
                }
                else if (range.Row == -1 && range.Column != -1)// column
                {
                    rangeType = CellRangeType.Column;
                    col = range.Column;
                    colCount = range.ColumnCount;
                }
                else if (range.Row != -1 && range.Column == -1)// row
                {
                    rangeType = CellRangeType.Row;
                    row = range.Row;
                    rowCount = range.RowCount;
                }
                else if (range.Row >= 0 && range.Column >= 0)//cell
                {
                    rangeType = CellRangeType.Cell;
                    row = range.Row;
                    col = range.Column;
                    rowCount = range.RowCount;
                    colCount = range.ColumnCount;
                }

                ConditionalFormat cf = null;
                // The whole sheet gets a single format at (-1, -1).
                if (rowCount == 0 && colCount == 0)
                {
                    if (rangeType == CellRangeType.Sheet)
                    {
                        if (noValue)
                            cf = new ConditionalFormat((string)null, (string)null, style, operatorType);
                        else if (bFormula)
                            cf = new ConditionalFormat(tbFormula.Text.Substring(1), null, style, operatorType);
                        else
                        {
                            string s1 = QuoteIfText(tbFormula.Text);
                            cf = new ConditionalFormat(s1, null, style, operatorType);
                        }
                        PrependConditionalFormat(range.Row, range.Column, cf);
                    }
                }
                else if (rowCount > 0 && colCount > 0)
                {
                    // Each cell in the block gets its own format instance: Row 4, Column 1,
                    // RowCount 2, ColumnCount 3 gives six formats at rows 4–5, columns 1–3.
                    for (int r = 0; r < rowCount; r++)
                    {
                        for (int c = 0; c < colCount; c++)
                        {
                            if (rangeType == CellRangeType.Cell)
                            {
                                if (noValue)
                                    cf = new ConditionalFormat((string)null, (string)null, style, operatorType);
                                else if (bFormula)
                                    cf = new ConditionalFormat(tbFormula.Text.Substring(1), null, style, operatorType);
                                else
                                {
                                    string s1 = QuoteIfText(tbFormula.Text);
                                    cf = new ConditionalFormat(s1, null, style, operatorType);
                                }

                                PrependConditionalFormat(row + r, col + c, cf);
                            }
                        }
                    }
                }
                else
                {
                    int myrow = -1;
                    int mycol = -1;
                    // For a span, one count is still -1, so max picks the other: a column range at
                    // 2 with count 3 gives formats at (-1,2), (-1,3) and (-1,4).
                    int max = (rowCount > colCount) ? rowCount : colCount;
                    for (int i = 0; i < max; i++)
                    {
                        if (rangeType == CellRangeType.Column)
                        {
                            myrow = -1;
                            mycol = range.Column + i;
                        }
                        else if (rangeType == CellRangeType.Row)
                        {
                            myrow = range.Row + i;
                            mycol = -1;
                        }

                        if (noValue)
                            cf = new ConditionalFormat((string)null, (string)null, style, operatorType);
                        else if (bFormula)
                            cf = new ConditionalFormat(tbFormula.Text.Substring(1), null, style, operatorType);
                        else
                        {
                            string s1 = QuoteIfText(tbFormula.Text);
                            cf = new ConditionalFormat(s1, null, style, operatorType);
                        }
                        PrependConditionalFormat(myrow, mycol, cf);
                    }
                }
            }
            // A single change notification follows all the ranges.
            spread.NotifyCellDataChanged();
        }
    }

    private string GetMidpointText()
    {
        string formula;
        // The bounds start at their sentinels (dates at MinValue/MaxValue, numbers at
        // MinValue/MaxValue). If both dates are untouched, the numbers are used, and a numeric
        // sentinel left in place yields empty text. For example, min 10 and max 25 give "17.5",
        // formatted with the current culture's decimal separator.
        if (maxDate == DateTime.MinValue && minDate == DateTime.MaxValue)
        {
            if (maxValue == Double.MinValue || minValue == Double.MaxValue)
                formula = "";
            else
                formula = ((minValue + maxValue) / 2d).ToString("#0.0");
        }
        else
        {
            // Averages the ticks, so dates of 2 and 4 days apart centre on the day between, shown
            // as year-month-day.
            long res = (maxDate.Ticks + minDate.Ticks) / 2;
            DateTime dd = new DateTime(res);
            formula = dd.ToString("yyyy-MM-dd");
        }

        return formula;
    }

    private void FillStyleList()
    {
        this.cbNameStyle.Items.Clear();

        // When styleIds exists and the Style legacy flag is clear, only its keys are offered.
        if (styleIds != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == 0)
        {
            Dictionary<string, int>.KeyCollection keys = styleIds.Keys;
            foreach (string key in keys)
            {
                this.cbNameStyle.Items.Add(key);
            }
        }
        else
        {
            // Otherwise the six preset styles are added to the dialog's list, and the combo shows
            // the spread's styles first, then the presets.
            namedStyles.Add(redStyle);
            namedStyles.Add(greenStyle);
            namedStyles.Add(yellowStyle);
            namedStyles.Add(lightRedStyle);
            namedStyles.Add(redTextStyle);
            namedStyles.Add(redBorderStyle);
            for (int i = 0; i < spread.NamedStyles.Count; i++)
            {
                this.cbNameStyle.Items.Add(spread.NamedStyles[i].Name);
            }
            for (int i = 0; i < namedStyles.Count; i++)
            {
                this.cbNameStyle.Items.Add(namedStyles[i].Name);
            }
        }

        cbNameStyle.Items.Add(customFormatText);
        // Index 0 is the first style, or the custom-format entry if no style was listed.
        cbNameStyle.SelectedIndex = 0;
        isEnabled = false;
    }

    private void NameStyle_SelectedIndexChanged(object sender, System.EventArgs e)
    {
        // The flag is true while the collection editor runs, so selection changes during that time
        // do nothing.
        if (isEnabled)
            return;

        if (cbNameStyle.Text.Equals(customFormatText))
        {
            isEnabled = true;
            spread.ShowCollectionEditor(spread, CollectionEditorOptions.NamedStyles);
            isEnabled = false;
            // Refills the list after editing, so new or renamed styles appear and a preview is
            // applied again.
            FillStyleList();
        }
        else
        {
            // Clears the previous preview before applying the newly chosen style.
            base.ClearConditionalFormats2();
            RefreshRules();
        }
    }

    void button1_Click(object sender, System.EventArgs e)
    {
        if (tbFormula.Text.StartsWith("="))
        {
            // Codes: positive accepts; 0 warns about a direct worksheet reference; -1 warns about
            // union, intersection or constant array; -2 asks for a valid formula. Any other code
            // leaves the dialog open with no message.
            int result = ValidateFormula(tbFormula.Text.Substring(1));
            if (result > 0)
            {
                isLoaded = true;
                Close();
            }
            else if (result == 0)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tbFormula.Focus();
            }
            else if (result == -1)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
            }
            else if (result == -2)
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.ValidFormulaRequired"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
            }
        }
        else
        {
            // Literal values are only checked for emptiness through CanApply.
            if (CanApply() == true)
            {
                isLoaded = true;
                Close();
            }
            else
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEnteredValue"), spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tbFormula.Focus();
            }
        }
    }

    void button2_Click(object sender, System.EventArgs e)
    {
        // Leaves isLoaded unset, so OnClosed skips the final apply; the designer also wires this
        // button as CancelButton.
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
    /// Designer layout: the value box sits at (12,36), the position Open gives the combo when the
    /// box is hidden.
    /// </summary>
    private void InitializeComponent()
    {
        this.tbFormula = new FarPoint.Win.Spread.ModelessTextBox();
        this.lbDesc = new System.Windows.Forms.Label();
        this.cbNameStyle = new System.Windows.Forms.ComboBox();
        this.label2 = new System.Windows.Forms.Label();
        this.button1 = new System.Windows.Forms.Button();
        this.button2 = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // tbFormula
        // 
        this.tbFormula.IsCompact = false;
        this.tbFormula.PreferModifyRangeReference = false;
        this.tbFormula.LastText = "";
        this.tbFormula.Location = new System.Drawing.Point(12, 36);
        this.tbFormula.Name = "tbFormula";
        this.tbFormula.Size = new System.Drawing.Size(210, 20);
        this.tbFormula.TabIndex = 0;
        // 
        // lbDesc
        // 
        this.lbDesc.AutoSize = true;
        this.lbDesc.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.lbDesc.Location = new System.Drawing.Point(12, 9);
        this.lbDesc.Name = "lbDesc";
        this.lbDesc.Size = new System.Drawing.Size(41, 13);
        this.lbDesc.TabIndex = 1;
        this.lbDesc.Text = "label1";
        // 
        // cbNameStyle
        // 
        this.cbNameStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.cbNameStyle.FormattingEnabled = true;
        this.cbNameStyle.Location = new System.Drawing.Point(268, 35);
        this.cbNameStyle.Name = "cbNameStyle";
        this.cbNameStyle.Size = new System.Drawing.Size(190, 21);
        this.cbNameStyle.TabIndex = 2;
        this.cbNameStyle.SelectedIndexChanged += new System.EventHandler(this.NameStyle_SelectedIndexChanged);
        // 
        // label2
        // 
        this.label2.AutoSize = true;
        this.label2.Location = new System.Drawing.Point(230, 43);
        this.label2.Name = "label2";
        this.label2.Size = new System.Drawing.Size(26, 13);
        this.label2.TabIndex = 3;
        this.label2.Text = "with";
        // 
        // button1
        // 
        this.button1.Location = new System.Drawing.Point(303, 72);
        this.button1.Name = "button1";
        this.button1.Size = new System.Drawing.Size(75, 23);
        this.button1.TabIndex = 4;
        this.button1.Text = "OK";
        this.button1.UseVisualStyleBackColor = true;
        this.button1.Click += new System.EventHandler(this.button1_Click);
        // 
        // button2
        // 
        this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.button2.Location = new System.Drawing.Point(384, 72);
        this.button2.Name = "button2";
        this.button2.Size = new System.Drawing.Size(75, 23);
        this.button2.TabIndex = 5;
        this.button2.Text = "Cancel";
        this.button2.UseVisualStyleBackColor = true;
        this.button2.Click += new System.EventHandler(this.button2_Click);
        // 
        // ConditionalEqualForm
        // 
        this.AcceptButton = this.button1;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.button2;
        this.ClientSize = new System.Drawing.Size(467, 100);
        this.Controls.Add(this.button2);
        this.Controls.Add(this.button1);
        this.Controls.Add(this.label2);
        this.Controls.Add(this.cbNameStyle);
        this.Controls.Add(this.lbDesc);
        this.Controls.Add(this.tbFormula);
        this.Name = "ConditionalEqualForm";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
