/*
 * Runs a dialog that attaches a conditional format, made of a comparison operand or formula plus a
 * named style, to the ranges handed to LoadRanges. LoadRanges sets up the description and the
 * operand box and fills the style combo. Each style picked in the combo is applied at once as a
 * preview through ApplyFormat. OK validates the input, sets okSelected and closes, and OnClosed
 * then calls ApplyFormat again for the final result. ApplyFormat either hands the whole change to
 * the undo manager or writes one ConditionalFormat per sheet, row, column or cell.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

class ConditionalEqualForm : CondFormatDialogBase
{
    #region Fields

    /// <summary>
    /// True for the IsEmpty, IsError and IsFalse operators. These take no operand, so the text box
    /// is hidden and every condition is built with a null value.
    /// </summary>
    bool empty;
    /// <summary>
    /// Combo entry that opens the named-style editor instead of naming a style. UpdateCombo always
    /// adds it last, and the selection handler matches it by text.
    /// </summary>
    string cutsomFormat;
    private System.ComponentModel.IContainer components;
    private ModelessTextBox tbFormula;
    private Label lbDesc;
    private ComboBox cbNameStyle;
    private Label label2;
    private Button button1;
    private Button button2;

    #endregion

    #region Ctor

    public ConditionalEqualForm(RalraNo spread)
        : base(spread, true)
    {
        InitializeComponent();
        tbFormula.AutoExcludeSheetName = true;

        UpdateUIText();

    }

    #endregion

    #region Protected Event noexcpt
    private void UpdateUIText()
    {
        ResourceManager rm = null;
        rm = SpreadResources.ResourceManager;
        this.Text = rm.GetString("ConditionalEqualForm.Title");
        label2.Text = rm.GetString("Label.With");
        button1.Text = rm.GetString("Button.OK");
        button2.Text = rm.GetString("Button.Cancel");

        // Loaded once here, so the entry added by UpdateCombo and the comparison in
        // cbNameStyle_SelectedIndexChanged use the same string.
        cutsomFormat = rm.GetString("ConditionalEqualForm.CutsomFormat");

        label2.Left -= 2;
        label2.Top -= 2;
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        if (spread != null)
            spread.ActiveView.IsModelessSelecting = true;
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);

        // okSelected is set only by OK_Click. After a cancel, this call is skipped and any format
        // already written by a combo preview stays as it was.
        if (okSelected)
            ApplyFormat();

        // Runs on both OK and cancel, so the sheet repaints after final or preview formats.
        spread.Invalidate();
    }

    protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
    {
        // When compact mode changes, focus goes back to the active text box and both buttons are
        // shown again.
        if (e.PropertyName == "CompactMode")
        {
            ActiveTextBox.Focus();
            button1.Visible = true;
            button2.Visible = true;
        }


        base.OnPropertyChanged(e);
    }

    #endregion

    #region Others

    public override void LoadRanges(RalraNo spread, string title, string desc, ComparisonOperator comparisonOperator, CellRange[] ranges)
    {
        base.LoadRanges(spread, title, desc, comparisonOperator, ranges);
        lbDesc.Text = desc;
        // For operand-less operators, the combo moves to x=10 and is widened to the form width
        // minus 28 to fill the row left by the hidden box and label.
        if (comparisonOperator == ComparisonOperator.IsEmpty
            || comparisonOperator == ComparisonOperator.IsError
            || comparisonOperator == ComparisonOperator.IsFalse)
        {
            empty = true;
            tbFormula.Visible = false;
            label2.Visible = false;
            cbNameStyle.Location = new Point(10, 36);
            cbNameStyle.Width = Width - 28;
        }
        else
        {
            // Seeds the operand with the midpoint computed by GetDefaultValue().
            tbFormula.Text = GetDefaultValue();
        }

        UpdateCombo();
        // Cleared so that later user selections in the combo reach the handler.
        loaded = false;
    }

    protected override bool IsInputValid()
    {
        // Operators that take an operand need non-empty text. The operand-less ones are always
        // valid.
        if (!empty && string.IsNullOrEmpty(tbFormula.Text))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Serves both the preview from the combo handler and the final call from OnClosed. It returns
    /// silently on invalid input, on a formula whose ref type is not positive, or on a style name
    /// that cannot be found. Only the OK-with-undo case goes through ConditionalFormatUndoAction;
    /// every other call sets conditions directly.
    /// </summary>
    protected override void ApplyFormat()
    {
        if (!IsInputValid())
            return;

        bool formula = false;
        Expression expression = null;
        // A leading "=" marks a formula. The text after it is parsed at row 0, column 0 with the
        // sheet's custom functions and names, plus every sheet's data model for sheet references.
        if (!empty && tbFormula.Text.StartsWith("="))
        {                
            int refTypeInt32 = ValidateFormulaAndGetRefType(tbFormula.Text.Substring(1));
            if (refTypeInt32 > 0)
            {
                ArrayList sheetNames = new ArrayList();
                foreach (SheetView sv in spread.Sheets)
                {
                    sheetNames.Add(sv.DataModel);
                }

                DefaultSheetDataModel model = sheet.DataModel as DefaultSheetDataModel;
                expression = parser.Parse(tbFormula.Text.Substring(1),
                    0, 0, false, model.GetCustomFunctions(), model.GetCustomNames(), sheetNames);
                formula = true;
            }
            else
                return;

        }
        // Predefined styles are searched first, then the spread's named styles. The custom-format
        // entry matches neither, so choosing it applies nothing.
        NamedStyle style = predefinedNamedStyles.Find(cbNameStyle.Text);
        if (style == null)
        {
            style = spread.NamedStyles.Find(cbNameStyle.Text);
            if (style == null)
                return;
        }

        if (okSelected && spread.AllowUndo)
        {
            ConditionalFormatUndoAction action =
                new ConditionalFormatUndoAction(sheet, ranges, style, comparisonOperator, expression,
                null, tbFormula.Text, null);

            spread.UndoManager.PerformUndoAction(action);
        }
        else
        {
            int rows;
            int columns;
            int startRow;
            int startColumn;
            CellRangeType rangetype = CellRangeType.Sheet;

            // Each range is classified by its -1 markers: both -1 means the whole sheet with rows
            // and columns set to 0, Row -1 means whole columns, Column -1 means whole rows, and
            // both non-negative means a cell block. For example, Row=-1, Column=3 and
            // ColumnCount=2 give a Column range with rows=-1 and columns=2.
            foreach (CellRange range in ranges)
            {
                rangetype = CellRangeType.Sheet;
                rows = -1;
                columns = -1;
                startRow = 0;
                startColumn = 0;

                if (range.Row == -1 && range.Column == -1)
                {
                    rows = 0;
                    columns = 0;
                }
                else if (range.Row == -1 && range.Column != -1)
                {
                    rangetype = CellRangeType.Column;
                    startColumn = range.Column;
                    columns = range.ColumnCount;
                }
                else if (range.Row != -1 && range.Column == -1)
                {
                    rangetype = CellRangeType.Row;
                    startRow = range.Row;
                    rows = range.RowCount;
                }
                else if (range.Row >= 0 && range.Column >= 0)
                {
                    rangetype = CellRangeType.Cell;
                    startRow = range.Row;
                    startColumn = range.Column;
                    rows = range.RowCount;
                    columns = range.ColumnCount;
                }
                ConditionalFormat condition = null;
                if (rows == 0 && columns == 0)
                {
                    // The whole-sheet condition is set once at (-1, -1).
                    if (rangetype == CellRangeType.Sheet)
                    {
                        // The operand is null for operand-less operators, the formula without its
                        // "=", or otherwise the typed value passed through the one-argument
                        // GetDefaultValue. The same choice repeats in the two branches below.
                        if (empty)
                            condition = new ConditionalFormat(null, null, style, comparisonOperator);
                        else if (formula)
                            condition = new ConditionalFormat(tbFormula.Text.Substring(1), null, style, comparisonOperator);
                        else
                        {
                            string highValue = GetDefaultValue(tbFormula.Text);
                            condition = new ConditionalFormat(highValue, null, style, comparisonOperator);
                        }
                        SetConditionalFormat(range.Row, range.Column, condition);
                    }
                }
                else if (rows > 0 && columns > 0)
                {
                    // A cell block gets one condition per cell. For example, Row=2, Column=1,
                    // RowCount=2 and ColumnCount=3 give six cells, rows 2–3 by columns 1–3.
                    for (int i = 0; i < rows; i++)
                    {
                        for (int j = 0; j < columns; j++)
                        {
                            if (rangetype == CellRangeType.Cell)
                            {
                                if (empty)
                                    condition = new ConditionalFormat(null, null, style, comparisonOperator);
                                else if (formula)
                                    condition = new ConditionalFormat(tbFormula.Text.Substring(1), null, style, comparisonOperator);
                                else
                                {
                                    string highValue = GetDefaultValue(tbFormula.Text);
                                    condition = new ConditionalFormat(highValue, null, style, comparisonOperator);
                                }
                                SetConditionalFormat(startRow + i, startColumn + j, condition);
                            }
                        }
                    }
                }
                else
                {
                    int setrow = -1;
                    int setcolumn = -1;
                    // One dimension is still -1, so the larger value is the real count. For the
                    // example above, count=2 sets columns 3 and 4, with row -1 meaning the whole
                    // column.
                    int count = rows > columns ? rows : columns;
                    for (int i = 0; i < count; i++)
                    {
                        if (rangetype == CellRangeType.Column)
                        {
                            setrow = -1;
                            setcolumn = range.Column + i;
                        }
                        else if (rangetype == CellRangeType.Row)
                        {
                            setrow = range.Row + i;
                            setcolumn = -1;
                        }
                        if (empty)
                            condition = new ConditionalFormat(null, null, style, comparisonOperator);
                        else if (formula)
                            condition = new ConditionalFormat(tbFormula.Text.Substring(1), null, style, comparisonOperator);
                        else
                        {
                            string highValue = GetDefaultValue(tbFormula.Text);
                            condition = new ConditionalFormat(highValue, null, style, comparisonOperator);
                        }
                        SetConditionalFormat(setrow, setcolumn, condition);
                    }
                }
            }
            spread.ResumePaintLayout();
        }
    }

    /// <summary>
    /// If both date bounds still hold DateTime.MinValue and DateTime.MaxValue, the numeric bounds
    /// are used: an empty string comes back if either numeric bound is at its extreme, else the
    /// midpoint to one decimal, so 10 and 15 give "12.5". Otherwise the midpoint of the two dates'
    /// ticks is formatted as yyyy-MM-dd.
    /// </summary>
    private string GetDefaultValue()
    {
        if (middleValueDT == DateTime.MinValue
            && highValueDT == DateTime.MaxValue)
        {
            if (middleValue == double.MinValue
                || highValue == double.MaxValue)
            {
                return "";
            }
            return ((middleValue + highValue) / 2).ToString("#0.0");
        }
        long d = (middleValueDT.Ticks + highValueDT.Ticks) / 2;
        DateTime d2 = new DateTime(d);

        return d2.ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// When namedStyles is set and LegacyBehaviors.Style is off, the combo lists that dictionary's
    /// keys. Otherwise it lists the spread's named styles first, then the predefined ones after
    /// style0–style5 are added to that list.
    /// </summary>
    private void UpdateCombo()
    {
        cbNameStyle.Items.Clear();

        if (namedStyles != null && (spread.LegacyBehaviors & LegacyBehaviors.Style) == LegacyBehaviors.None)
        {
            Dictionary<string, int>.KeyCollection keys = namedStyles.Keys;
            foreach (string key in keys)
            {
                cbNameStyle.Items.Add(key);
            }
        }
        else
        {
            predefinedNamedStyles.Add(style0);
            predefinedNamedStyles.Add(style1);
            predefinedNamedStyles.Add(style2);
            predefinedNamedStyles.Add(style3);
            predefinedNamedStyles.Add(style4);
            predefinedNamedStyles.Add(style5);
            for (int i = 0; i < spread.NamedStyles.Count; i++)
            {
                cbNameStyle.Items.Add(spread.NamedStyles[i].Name);
            }
            for (int i = 0; i < predefinedNamedStyles.Count; i++)
            {
                cbNameStyle.Items.Add(predefinedNamedStyles[i].Name);
            }
        }


        cbNameStyle.Items.Add(cutsomFormat);
        // Setting the index raises SelectedIndexChanged, which previews the first style unless
        // loaded is true.
        cbNameStyle.SelectedIndex = 0;
        loaded = false;
    }

    /// <summary>
    /// loaded stays true while the collection editor is open, so selection changes during it are
    /// ignored. The combo is then rebuilt so new or renamed styles appear. Any other entry updates
    /// the style and previews it.
    /// </summary>
    private void cbNameStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (loaded)
            return;

        if (cbNameStyle.Text.Equals(cutsomFormat))
        {
            loaded = true;
            spread.ShowCollectionEditor(spread, CollectionEditorOptions.NamedStyles);
            loaded = false;
            UpdateCombo();
        }
        else
        {
            UpdateStyle();
            ApplyFormat();
        }
    }

    private void OK_Click(object sender, EventArgs e)
    {
        // ValidateFormulaAndGetRefType results map as follows: positive accepts, 0 warns about a
        // direct worksheet reference, -1 warns about a union, intersection or constant array, and
        // -2 warns that the formula is invalid. Any other value leaves the dialog open with no
        // message.
        if (tbFormula.Text.StartsWith("="))
        {
            string formula = tbFormula.Text.Substring(1);
            int refTypeInt32 = ValidateFormulaAndGetRefType(formula);
            if (refTypeInt32 > 0)
            {
                okSelected = true;
                Close();
            }
            else if (refTypeInt32 == 0)
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                tbFormula.Focus();
            }
            else if (refTypeInt32 == -1)
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
            }
            else if (refTypeInt32 == -2)
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.ValidFormulaRequired"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
            }
        }
        else if (IsInputValid())
        {
            okSelected = true;
            Close();
        }
        else
        {
            MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.InvalidEnteredValue"),
                spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            tbFormula.Focus();
        }
    }

    private void Cancel_Click(object sender, EventArgs e)
    {
        // Closes with okSelected unchanged, so OnClosed applies nothing more.
        Close();
    }

    #endregion

    #region Protected Method
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                // The form's Font assigned in InitializeComponent is disposed along with the
                // components.
                this.Font.Dispose();
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }
    #endregion

    #region UI Design 


    /// <summary>
    /// button1 and button2 are also the AcceptButton and CancelButton, so Enter runs OK_Click and
    /// Esc runs Cancel_Click. lbDesc's bold font is built from the form font before that font is
    /// replaced near the end.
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
        this.cbNameStyle.SelectedIndexChanged += new System.EventHandler(this.cbNameStyle_SelectedIndexChanged);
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
        this.button1.Click += new System.EventHandler(this.OK_Click);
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
        this.button2.Click += new System.EventHandler(this.Cancel_Click);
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
        this.Font = new System.Drawing.Font("Meiryo UI", 9F);
        this.Name = "ConditionalEqualForm";
        this.ResumeLayout(false);
        this.PerformLayout();

    }

    #endregion
}
