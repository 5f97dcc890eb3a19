/*
 * Shows a dialog where the user enters two bounds and picks a named style, then attaches a
 * "between"-style conditional format to each selected range. Each bound is either a plain value or
 * a formula that starts with "=". SetupForSelection must run after construction to fill the
 * description, the default bounds and the style list. The OK handler validates the input and sets
 * accepted, and OnClosed then calls ApplyConditionalFormat. That method either records one
 * undoable action or writes the formats directly, range by range. Picking a style in the list also
 * applies the format at once, and suppressStyleChange keeps the list from reacting while it is
 * being refilled.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

/// <summary>
/// Dialog that applies a "between" conditional format to the selected ranges.
/// </summary>
internal class ConditionalBetweenForm : CondFormatDialogBase
{
    /// <summary>
    /// Format value for creating a new namedstyle on the fly.
    /// </summary>
    string customFormatItem;

    #region V Behind The Scenes Code V

    private System.ComponentModel.IContainer components = null;
    private FarPoint.Win.Spread.ModelessTextBox BeginTextBox;
    private FarPoint.Win.Spread.ModelessTextBox EndTextBox;
    private System.Windows.Forms.Label lbDesc;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ComboBox cbNameStyle;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.Button button1;
    private System.Windows.Forms.Button button2;
    private TableLayoutPanel tableLayoutPanel1;
    private TableLayoutPanel layoutTopButtons;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ConditionalBetweenForm"/> class.
    /// </summary>
    /// <param name="owner">ralraNo that editor should be initialized with.</param>
    public ConditionalBetweenForm(FarPoint.Win.Spread.RalraNo owner)
        : base(owner, true)
    {
        // InitializeComponent has to run first, because every line after it touches the text
        // boxes, labels and buttons it creates.
        InitializeComponent();

        this.BeginTextBox.AutoExcludeSheetName = true;
        EndTextBox.AutoExcludeSheetName = true;

        SetupString();
    }

    /// <summary>
    /// Method for setting up resource strings - separated out because of more than one constructor.
    /// </summary>
    private void SetupString()
    {
        ResourceManager res = null;

        res = SpreadResources.DialogStrings;

        // The designer's fixed English texts are replaced here with strings from the dialog
        // resource table.
        this.Text = res.GetString("ConditionalBetweenForm.Title");
        this.label2.Text = (res.GetString("Label.And"));
        this.label3.Text = (res.GetString("Label.With"));
        this.button2.Text = (res.GetString("Button.OK"));
        button1.Text = (res.GetString("Button.Cancel"));

        // customFormatItem comes from the same table that PopulateStyles receives, so
        // cbNameStyle_SelectedIndexChanged can spot the custom entry by comparing the combo text
        // with this exact string.
        customFormatItem = res.GetString("ConditionalBetweenForm.CutsomFormat");
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Form.Shown"/> event.
    /// </summary>
    /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        // Modeless selecting is switched on only once the form is shown, and only when a spread
        // control is present.
        if (spread != null)
        {
            spread.ActiveView.IsModelessSelecting = true;
        }
    }    

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);

        // The format is applied on close only when the OK handler set accepted, so Cancel or the
        // close box leaves the sheet unchanged.
        if (accepted)
        {
            ApplyConditionalFormat();
        }

        // The spread repaints whether or not this close applied anything, which also covers
        // formats already written by picks in the style list.
        spread.Invalidate();
    }

    /// <summary>
    /// Loads base form along with it's fearures - base form will take ids of needed controls, dropdown will
    /// populate.
    /// </summary>
    /// <param name="sheet">ralraNo that's being modified.</param>
    /// <param name="SheetName">Name of the activesheet - defaulted as null.</param>
    /// <param name="Description">Named dipslayed at the top of the form - defaulted to null.</param>
    /// <param name="Operator">Comparison Operator.</param>
    /// <param name="Ranges">CellRange array that this form is being applied to.</param>
    public override void SetupForSelection(FarPoint.Win.Spread.RalraNo sheet, string SheetName, string Description,
        FarPoint.Win.Spread.ComparisonOperator Operator, FarPoint.Win.Spread.Model.CellRange[] Ranges)
    {
        // The base setup runs before the description, the default bound texts and the style list
        // are filled in.
        base.SetupForSelection(sheet, SheetName, Description, Operator, Ranges);

        this.lbDesc.Text = Description;

        BeginTextBox.Text = GetDefaultBeginText();
        this.EndTextBox.Text = GetDefaultEndText();

        PopulateStyles(this.cbNameStyle, customFormatItem, spread);
        // suppressStyleChange is cleared only after PopulateStyles, so from here on each pick in
        // the list reaches cbNameStyle_SelectedIndexChanged and applies a format.
        suppressStyleChange = false;
    }

    /// <summary>
    /// Method checks if values inside controls are null.
    /// </summary>
    protected override bool HasValidInputs()
    {
        // Only emptiness is checked here: text that is neither a number nor a formula, such as
        // "abc", still passes and is later compared as a string.
        if (string.IsNullOrEmpty(BeginTextBox.Text))
        {
            return false;
        }

        if (string.IsNullOrEmpty(EndTextBox.Text))
        {
            return false;
        }

        return true;
    }

    protected override void ApplyConditionalFormat()
    {
        // This method returns quietly, writing nothing, when a box is empty, when one bound is a
        // formula and the other is not, when ValidateFormula rejects a formula, or when the style
        // name is found in neither style list.
        if (!HasValidInputs())
        {
            return;
        }

        bool isExpre = false;
        FarPoint.CalcEngine.Expression exp1 = null;
        FarPoint.CalcEngine.Expression exp2 = null;

        bool isExpre1 = BeginTextBox.Text.StartsWith("=");
        bool isExpre2 = EndTextBox.Text.StartsWith("=");

        // A mix such as "=A1" with "10" is never applied; button2_Click warns about this case
        // before the dialog can close.
        if (isExpre1 != isExpre2)
        {
            return;
        }
        
        FarPoint.Win.Spread.Model.DefaultSheetDataModel dm =
            sheet.DataModel as FarPoint.Win.Spread.Model.DefaultSheetDataModel;

        // The parser receives the custom functions and names of this sheet's data model plus the
        // data models of all sheets in the spread.
        System.Collections.ArrayList inputSheets = new System.Collections.ArrayList();

        foreach (FarPoint.Win.Spread.SheetView sv in spread.Sheets)
        {
            inputSheets.Add(sv.DataModel);
        }

        if (isExpre1)
        {
            // The leading "=" is stripped before validation and parsing, and only a positive
            // ValidateFormula result lets parsing go ahead.
            if (ValidateFormula(BeginTextBox.Text.Substring(1)) > 0)
            {
                exp1 = parser.Parse(
                    BeginTextBox.Text.Substring(1),
                    0,
                    0,
                    false,
                    dm.GetCustomFunctions(),
                    dm.GetCustomNames(),
                    inputSheets);
            }
            else
            {
                return;
            }
        }

        if (isExpre2)
        {
            if (ValidateFormula(EndTextBox.Text.Substring(1)) > 0)
            {
                exp2 = parser.Parse(
                    EndTextBox.Text.Substring(1),
                    0,
                    0,
                    false,
                    dm.GetCustomFunctions(),
                    dm.GetCustomNames(),
                    inputSheets);
            }
            else
            {
                return;
            }
        }

        // isExpre is true only when both bounds parsed; because mixed kinds already returned, this
        // holds exactly when both boxes start with "=".
        if (exp1 != null && exp2 != null)
        {
            isExpre = true;
        }

        // The chosen name is looked up first in DefaultNamedStyles and then in the spread's own
        // NamedStyles.
        FarPoint.Win.Spread.NamedStyle namedStyle =
            DefaultNamedStyles.Find(cbNameStyle.Text);

        if (namedStyle == null)
        {
            namedStyle = spread.NamedStyles.Find(cbNameStyle.Text);
            if (namedStyle == null)
            {
                return;
            }
        }

        string begin = BeginTextBox.Text;
        string end = EndTextBox.Text;

        // Plain bounds are put in ascending order, while formula bounds are never swapped. When
        // both parse as doubles they are compared as numbers, so "10" and "5" become begin 5 and
        // end 10. Otherwise they are compared with string CompareTo, so "b" and "a" become "a" and
        // "b".
        if (!isExpre)
        {
            double x, y;

            if (double.TryParse(BeginTextBox.Text, out x) && double.TryParse(EndTextBox.Text, out y))
            {
                if (x > y)
                {
                    begin = EndTextBox.Text;
                    end = BeginTextBox.Text;
                }
            }
            else
            {
                if (begin.CompareTo(end) > 0)
                {
                    begin = EndTextBox.Text;
                    end = BeginTextBox.Text;
                }
            }
        }

        // With the dialog accepted and undo allowed, all ranges go to a single
        // ConditionalFormatUndoAction together with the parsed expressions and the ordered text,
        // and the method returns here. The loop below runs only otherwise, for example for the
        // apply triggered by a style pick while accepted is still false.
        if (accepted && spread.AllowUndo)
        {
            FarPoint.Win.Spread.UndoRedo.ConditionalFormatUndoAction action =
                new FarPoint.Win.Spread.UndoRedo.ConditionalFormatUndoAction(
                sheet,
                ranges,
                namedStyle,
                comparisonOperator,
                exp1,
                exp2,
                begin,
                end);

            spread.UndoManager.PerformUndoAction(action);

            return;
        }

        //filter out ranges
        int rowCount = -1;
        int colCount = -1;
        int row = 0;
        int column = 0;
        FarPoint.Win.Spread.CellRangeType rangeType = FarPoint.Win.Spread.CellRangeType.Sheet;

        foreach (FarPoint.Win.Spread.Model.CellRange range in ranges)
        {
            // These values are reset for every range; a count left at -1 marks a direction that
            // the range does not cover.
            rowCount = -1;
            colCount = -1;
            row = 0;
            column = 0;
            rangeType = FarPoint.Win.Spread.CellRangeType.Sheet;

            // A Row or Column of -1 means the range covers that whole direction. Both at -1 is the
            // whole sheet, with counts 0 and 0. Only Row at -1 is a set of whole columns, only
            // Column at -1 a set of whole rows, and both set is a block of cells.
            if (range.Row == -1 && range.Column == -1)
            {
                rowCount = 0;
                colCount = 0;
            }
            else if (range.Row == -1 && range.Column != -1)
            {
                rangeType = FarPoint.Win.Spread.CellRangeType.Column;
                column = range.Column;
                colCount = range.ColumnCount;
            }
            else if (range.Row != -1 && range.Column == -1)
            {
                rangeType = FarPoint.Win.Spread.CellRangeType.Row;
                row = range.Row;
                rowCount = range.RowCount;
            }
            else if (range.Row >= 0 && range.Column >= 0)
            {
                rangeType = FarPoint.Win.Spread.CellRangeType.Cell;
                row = range.Row;
                column = range.Column;
                rowCount = range.RowCount;
                colCount = range.ColumnCount;
            }

            FarPoint.Win.Spread.ConditionalFormat cf = null;

            // Counts of 0 and 0 come only from the whole-sheet case, which receives one format at
            // row -1, column -1.
            if (rowCount == 0 && colCount == 0)
            {
                if (rangeType == FarPoint.Win.Spread.CellRangeType.Sheet)
                {
                    if (isExpre)
                    {
                        // Formula bounds are passed as their text without the "=", not as the
                        // parsed expressions; plain bounds pass through ToFormulaValue in their
                        // ordered form.
                        cf = new FarPoint.Win.Spread.ConditionalFormat(
                            BeginTextBox.Text.Substring(1),
                            EndTextBox.Text.Substring(1),
                            namedStyle,
                            comparisonOperator);
                    }
                    else
                    {
                        string sBegin = ToFormulaValue(begin);
                        string sEnd = ToFormulaValue(end);

                        cf = new FarPoint.Win.Spread.ConditionalFormat(
                            sBegin,
                            sEnd,
                            namedStyle,
                            comparisonOperator);
                    }

                    this.SetConditionalFormat(range.Row, range.Column, cf);
                }
            }
            else if (rowCount > 0 && colCount > 0)
            {
                // A new ConditionalFormat is built for each cell. For example, a block at row 4,
                // column 1 with RowCount 2 and ColumnCount 3 gets six formats, covering rows 4 to
                // 5 and columns 1 to 3.
                for (int i = 0; i < rowCount; i++)
                {
                    for (int j = 0; j < colCount; j++)
                    {
                        if (rangeType == FarPoint.Win.Spread.CellRangeType.Cell)
                        {
                            if (isExpre)
                            {
                                cf = new FarPoint.Win.Spread.ConditionalFormat(
                                    BeginTextBox.Text.Substring(1),
                                    EndTextBox.Text.Substring(1),
                                    namedStyle,
                                    comparisonOperator);
                            }
                            else
                            {
                                string sBegin = ToFormulaValue(begin);
                                string sEnd = ToFormulaValue(end);

                                cf = new FarPoint.Win.Spread.ConditionalFormat(
                                    sBegin,
                                    sEnd,
                                    namedStyle,
                                    comparisonOperator);
                            }

                            this.SetConditionalFormat(row + i, column + j, cf);
                        }
                    }
                }
            }
            else //if rows > 0 and cols == 0 or rows == 0 and cols > 0
            {
                int rr = -1;
                int cc = -1;

                // Here one count is -1 and the other is positive, so the larger count is the
                // number of whole rows or columns. For example, a column range at column 3 with
                // ColumnCount 2 gets formats at (-1, 3) and (-1, 4).
                for (int i = 0; i < (rowCount > colCount ? rowCount : colCount); i++)
                {
                    if (rangeType == FarPoint.Win.Spread.CellRangeType.Column)
                    {
                        rr = -1;
                        cc = column + i;
                    }
                    else if (rangeType == FarPoint.Win.Spread.CellRangeType.Row)
                    {
                        rr = row + i;
                        cc = -1;
                    }

                    if (isExpre)
                    {
                        cf = new FarPoint.Win.Spread.ConditionalFormat(
                            BeginTextBox.Text.Substring(1),
                            EndTextBox.Text.Substring(1),
                            namedStyle,
                            comparisonOperator);
                    }
                    else
                    {
                        string sBegin = ToFormulaValue(begin);
                        string sEnd = ToFormulaValue(end);

                        cf = new FarPoint.Win.Spread.ConditionalFormat(
                            sBegin,
                            sEnd,
                            namedStyle,
                            comparisonOperator);
                    }

                    this.SetConditionalFormat(rr, cc, cf);
                }
            }
        }

        // The refresh runs once, after every range has been written, and only on this direct path,
        // because the undo path returned earlier.
        spread.RefreshConditionalFormats();
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        // When CompactMode changes, focus returns to the active bound box and both buttons are
        // made visible again before the base handler runs.
        if (e.PropertyName == "CompactMode")
        {
            ActiveTextBox.Focus();
            this.button1.Visible = true;
            this.button2.Visible = true;
        }

        base.OnPropertyChanged(e);
    }

    private string GetDefaultBeginText()
    {
        // When minDate and maxDate still hold DateTime's extreme values, the bounds are treated as
        // numbers; if either numeric bound also holds its extreme value, no default is offered.
        if (minDate == DateTime.MinValue && maxDate == DateTime.MaxValue)
        {
            if (minValue == Double.MinValue || maxValue == Double.MaxValue)
            {
                return "";
            }

            // The begin default lies three quarters of the way from minValue to maxValue and is
            // rounded by "#0", so min 0 and max 100 give "75".
            return (minValue / 4 + 3 * maxValue / 4).ToString("#0");
        }
        else
        {
            // Each tick count is divided by 4 before the sum, and the result is shown in
            // yyyy-MM-dd form.
            long ticks = minDate.Ticks / 4 + maxDate.Ticks / 4 * 3;

            System.DateTime dt = new System.DateTime((long)ticks);
            return dt.ToString("yyyy-MM-dd");
        }
    }

    /// <summary>
    /// This mirrors GetDefaultBeginText with the weights swapped, landing a quarter of the way
    /// along: min 0 and max 100 give "25". Begin therefore defaults above end, and
    /// ApplyConditionalFormat swaps plain values into order.
    /// </summary>
    private string GetDefaultEndText()
    {
        if (minDate == DateTime.MinValue && maxDate == DateTime.MaxValue)
        {
            if (minValue == Double.MinValue || maxValue == Double.MaxValue)
            {
                return "";
            }

            return (3 * minValue / 4 + maxValue / 4).ToString("#0");
        }
        else
        {
            long ticks = 3 * minDate.Ticks / 4 + maxDate.Ticks / 4;

            System.DateTime dt = new System.DateTime((long)ticks);
            return dt.ToString("yyyy-MM-dd");
        }
    }

    private void cbNameStyle_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (suppressStyleChange)
        {
            return;
        }

        // Choosing the custom entry opens the spread's named-style collection editor and then
        // refills the list, with suppressStyleChange held true so the refill does not re-enter
        // this handler.
        if (this.cbNameStyle.Text.Equals(customFormatItem))
        {
            this.suppressStyleChange = true;
            spread.ShowCollectionEditor(spread, FarPoint.Win.Spread.CollectionEditorOptions.NamedStyles);
            PopulateStyles(this.cbNameStyle, customFormatItem, spread);
            this.suppressStyleChange = false;

            return;
        }
        else
        {
            // Any other pick updates the selected style in the base form and applies the format
            // immediately.
            base.UpdateSelectedStyle();

            this.ApplyConditionalFormat();
        }
    }

    private void button2_Click(object sender, EventArgs e)
    {
        // OK checks the cases in which ApplyConditionalFormat would give up silently, shows a
        // warning for each, and returns focus to ActiveTextBox.
        bool isExpre1 = BeginTextBox.Text.StartsWith("=");
        bool isExpre2 = EndTextBox.Text.StartsWith("=");

        // With two formulas, ValidateFormula results of 0, -1 and -2 each map to their own
        // warning, and the begin formula is checked before the end formula.
        if (isExpre1 && isExpre2)
        {
            //parse the formulae
            int result = ValidateFormula(BeginTextBox.Text.Substring(1));

            if (result == 0)
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
                return;
            }
            else if (result == -1)
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
                return;
            }
            else if (result == -2)
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.ValidFormulaRequired"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
                return;
            }
            else
            {
                result = ValidateFormula(EndTextBox.Text.Substring(1));

                if (result == 0)
                {
                    MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
                else if (result == -1)
                {
                    MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
                else if (result == -2)
                {
                    MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.ValidFormulaRequired"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
            }
        }
        else
        {
            // With plain values, a mix of one formula and one value is reported first, and empty
            // boxes after that.
            if (isExpre1 != isExpre2)
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.TwoValuesOrRefsRequired"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
                return;
            }
            else if (!HasValidInputs())
            {
                MessageBox.Show(SpreadResources.HelpStrings.GetString("RalraNo.InvalidEnteredValue"),
                    spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
                return;
            }
        }

        // accepted is set only after every check has passed; Close then leads to OnClosed, which
        // applies the format.
        accepted = true;
        Close();
    }

    private void button1_Click(object sender, EventArgs e)
    {
        // Cancel closes without touching accepted, so OnClosed skips applying.
        Close();
    }

    #region V Behind The Scenes Code V

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // The form's Font is disposed together with components, and only on an explicit dispose
        // while components is set.
        if (disposing && (components != null))
        {
            this.Font.Dispose();

            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.layoutTopButtons = new System.Windows.Forms.TableLayoutPanel();
            this.BeginTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.EndTextBox = new FarPoint.Win.Spread.ModelessTextBox();
            this.lbDesc = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.cbNameStyle = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.layoutTopButtons.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // BeginTextBox
            // 
            this.BeginTextBox.IsCompact = false;
            this.BeginTextBox.PreferModifyRangeReference = false;
            this.BeginTextBox.LastText = "";
            this.BeginTextBox.Location = new System.Drawing.Point(12, 29);
            this.BeginTextBox.Name = "BeginTextBox";
            this.BeginTextBox.Size = new System.Drawing.Size(120, 20);
            this.BeginTextBox.TabIndex = 0;
            // 
            // EndTextBox
            // 
            this.EndTextBox.IsCompact = false;
            this.EndTextBox.PreferModifyRangeReference = false;
            this.EndTextBox.LastText = "";
            this.EndTextBox.Location = new System.Drawing.Point(166, 29);
            this.EndTextBox.Name = "EndTextBox";
            this.EndTextBox.Size = new System.Drawing.Size(120, 20);
            this.EndTextBox.TabIndex = 1;
            // 
            // lbDesc
            // 
            this.lbDesc.AutoSize = true;
            this.lbDesc.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbDesc.Location = new System.Drawing.Point(12, 9);
            this.lbDesc.Name = "lbDesc";
            this.lbDesc.Size = new System.Drawing.Size(41, 22);
            this.lbDesc.TabIndex = 2;
            this.lbDesc.Text = "label1";
            this.tableLayoutPanel1.SetColumnSpan(this.lbDesc, 5);

            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(135, 36);
            this.label2.Dock = System.Windows.Forms.DockStyle.Left;
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(25, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "and";
            // 
            // cbNameStyle
            // 
            this.cbNameStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNameStyle.FormattingEnabled = true;
            this.cbNameStyle.Location = new System.Drawing.Point(330, 28);
            this.cbNameStyle.Name = "cbNameStyle";
            this.cbNameStyle.Size = new System.Drawing.Size(180, 21);
            this.cbNameStyle.TabIndex = 2;
            this.cbNameStyle.SelectedIndexChanged += new System.EventHandler(this.cbNameStyle_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Dock = System.Windows.Forms.DockStyle.Left;
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.Location = new System.Drawing.Point(292, 36);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(26, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "with";
            // 
            // button1
            // 
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(434, 65);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button2.Location = new System.Drawing.Point(353, 65);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);

            // 
            // layoutTopButtons
            // 
            this.layoutTopButtons.AutoSize = true;
            this.layoutTopButtons.Dock = System.Windows.Forms.DockStyle.Fill;

            this.layoutTopButtons.ColumnCount = 3;
            this.layoutTopButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.layoutTopButtons.ColumnStyles.Add(new ColumnStyle());
            this.layoutTopButtons.ColumnStyles.Add(new ColumnStyle());
            this.layoutTopButtons.Controls.Add(this.button2, 1, 0);
            this.layoutTopButtons.Controls.Add(this.button1, 2, 0);
            this.layoutTopButtons.RowStyles.Add(new RowStyle());
            this.layoutTopButtons.RowCount = 1;
            this.layoutTopButtons.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.layoutTopButtons.Dock = DockStyle.Top;
            this.tableLayoutPanel1.SetColumnSpan(this.layoutTopButtons, 5);


            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;

            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            this.tableLayoutPanel1.Controls.Add(this.lbDesc, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.BeginTextBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.EndTextBox, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbNameStyle, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.layoutTopButtons, 0, 2);
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel1.RowCount = 3;
            // 
            // ConditionalBetweenForm
            // 
            this.AcceptButton = this.button2;
            this.CancelButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(521, 80);
            this.AutoSize = true;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Meiryo UI", 9.0F);
            this.Name = "ConditionalBetweenForm";
            this.layoutTopButtons.ResumeLayout(false);
            this.layoutTopButtons.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

    }
    #endregion
}
