/*
 * Dialog that builds a "between" conditional format for the ranges given to LoadCondition, with
 * two edit boxes for the bounds and a list for the named style to apply. LoadCondition fills the
 * boxes with defaults taken from _ad/_ae or _ag/_af and fills the style list. Picking a style
 * calls ApplyConditionalFormat at once. OK checks the input, sets _ab and closes, and OnClosed
 * then applies the format again, through the undo manager when spread.AllowUndo is set. The bounds
 * are either both formulas starting with "=", which are parsed, or both plain values, which are
 * put in ascending order.
 */
using FarPoint.CalcEngine;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.UndoRedo;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Resources;
using System.Windows.Forms;

#pragma warning disable 1574
#pragma warning disable 1584, 1711, 1572, 1581, 1580
namespace FarPoint.Win.Spread
{
    internal class ConditionalBetweenForm : ConditionalFormatBaseForm
    {
        /// <summary>
        /// Loaded from resources by InitializeResources. A list entry whose text equals this opens
        /// the named-style editor instead of naming a style.
        /// </summary>
        private string customFormatText = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// A text starting with "=" is treated as a formula, and the text after the sign is what
        /// gets parsed and stored.
        /// </summary>
        private ModelessTextBox beginTextBox;
        private ModelessTextBox endTextBox;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.Label andLabel;
        private System.Windows.Forms.ComboBox namedStyleComboBox;
        private System.Windows.Forms.Label withLabel;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Button okButton;

        private TableLayoutPanel mainLayoutPanel;
        private TableLayoutPanel buttonLayoutPanel;

        /// <summary>
        /// InitializeComponent must run first, because it creates the text boxes configured below
        /// and sets the designer captions that InitializeResources then replaces.
        /// </summary>
        public ConditionalBetweenForm(RalraNo spread)
            : base(spread, true)
        {
            InitializeComponent();

            beginTextBox.AutoExcludeSheetName = true;
            endTextBox.AutoExcludeSheetName = true;
            InitializeResources();
        }

        private void InitializeResources()
        {
            System.Resources.ResourceManager rm = null;
            // Every caption below comes from this one resource set, so the designer texts ("and",
            // "with", "OK", "Cancel") are only placeholders.
            rm = SpreadResources.ResourceStrings2;
            Text = rm.GetString("ConditionalBetweenForm.Title");

            this.andLabel.Text = rm.GetString("Label.And");
            this.withLabel.Text = rm.GetString("Label.With");
            okButton.Text = rm.GetString("Button.OK");
            this.cancelButton.Text = rm.GetString("Button.Cancel");
            customFormatText = rm.GetString("ConditionalBetweenForm.CutsomFormat");
        }

        /// <summary>
        /// Raises the Shown event.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data. </param>
        protected override void OnShown(System.EventArgs e)
        {
            // The base handler runs first. The flag on spread.p_d is set only when a spread was
            // supplied.
            base.OnShown(e);

            if (spread != null)
            {
                spread.p_d.IsModelessSelecting = true;
            }
        }

        /// <summary>
        /// Raises the Closed event.
        /// </summary>
        protected override void OnClosed(System.EventArgs e)
        {
            base.OnClosed(e);

            // OnOkButtonClick sets _ab only after its checks pass, so Cancel or the close box
            // skips the final apply.
            if (this._ab)
            {
                ApplyConditionalFormat();
            }

            // Runs whether or not the format was applied, so styles previewed by picking from the
            // list are redrawn either way.
            spread.Invalidate();
        }

        /// <summary>
        /// Sets the dialog parameters.
        /// </summary>
        public override void LoadCondition(RalraNo spread, string condName, string caption, ComparisonOperator condComparisonOperator, Model.CellRange[] ranges)
        {
            base.LoadCondition(spread, condName, caption, condComparisonOperator, ranges);

            // The text boxes are filled before m_o runs, so any style-change handling it triggers
            // reads these defaults rather than stale text.
            this.descriptionLabel.Text = caption;
            beginTextBox.Text = GetDefaultBeginValue();
            endTextBox.Text = GetDefaultEndValue();
            m_o(this.namedStyleComboBox, customFormatText, spread);
            // Clears the re-entry guard used by OnNamedStyleSelectedIndexChanged, so the first
            // selection after loading is processed.
            this._ac = false;
        }

        /// <summary>
        /// Returns a value indicating whether a valid value was entered.
        /// </summary>
        protected override bool ValidateInput()
        {
            // Only emptiness is checked. Whitespace or text like "abc" passes, and formula syntax
            // is checked elsewhere by m_f.
            if (string.IsNullOrEmpty(beginTextBox.Text)) { return false; }
            if (string.IsNullOrEmpty(endTextBox.Text)) { return false; }

            return true;
        }

        /// <summary>
        /// Applies the left and right values.
        /// </summary>
        protected override void ApplyConditionalFormat()
        {
            // The checks in this method return silently, unlike OnOkButtonClick, which shows a
            // warning for each failure. This matters because style selection calls this method
            // while the user is still typing.
            if (!ValidateInput())
                return;

            bool finalFormulaCondition = false;
            Expression leftExpression = null;
            Expression rightExpression = null;

            bool bLeftIsFormula = beginTextBox.Text.StartsWith("=");
            bool bRightIsFormula = endTextBox.Text.StartsWith("=");

            // One formula bound with one plain bound is rejected, so the two sides are always the
            // same kind.
            if (bLeftIsFormula != bRightIsFormula)
                return;

            DefaultSheetDataModel model = this._at.DataModel as DefaultSheetDataModel;

            // The data model of every sheet is collected and passed to each Parse call below.
            ArrayList sheets = new ArrayList();
            foreach (SheetView sheet in spread.Sheets)
            {
                sheets.Add(sheet.DataModel);
            }

            if (bLeftIsFormula)
            {
                // Only a positive result from m_f lets parsing go ahead. A result of 0, -1 or -2
                // abandons the apply here, and OnOkButtonClick gives those same results a specific
                // warning.
                if (m_f(beginTextBox.Text.Substring(1)) > 0)
                {
                    try
                    {
                        // The first attempt uses the model's custom functions and names. A
                        // ParseException makes the code retry with the flag set to true and the
                        // CalcController's functions and cells.
                        leftExpression = _ah.Parse(beginTextBox.Text.Substring(1), 0, 0, false, model.GetCustomFunctions(), model.GetCustomNames(), sheets);
                    }
                    catch (Model.ParseException)
                    {
                        leftExpression = _ah.Parse(beginTextBox.Text.Substring(1), 0, 0, true, model.CalcController.functions, model.CalcController.cells, sheets);
                    }
                }
                else
                    return;
            }

            if (bRightIsFormula)
            {
                if (m_f(endTextBox.Text.Substring(1)) > 0)
                {
                    try
                    {
                        rightExpression = _ah.Parse(endTextBox.Text.Substring(1), 0, 0, false, model.GetCustomFunctions(), model.GetCustomNames(), sheets);
                    }
                    catch (Model.ParseException)
                    {
                        rightExpression = _ah.Parse(endTextBox.Text.Substring(1), 0, 0, true, model.CalcController.functions, model.CalcController.cells, sheets);
                    }
                }
                else
                    return;
            }

            // finalFormulaCondition becomes true only when both sides produced an expression.
            // Otherwise the bounds are treated as plain values below.
            if (leftExpression != null && rightExpression != null)
            {
                finalFormulaCondition = true;
            }

            // get namedStyle
            NamedStyle namedStyle = this._ai.Find(this.namedStyleComboBox.Text);
            // The lookup falls back from _ai to the spread's own NamedStyles. If neither has the
            // selected name, nothing is applied.
            if (namedStyle == null)
            {
                namedStyle = spread.NamedStyles.Find(this.namedStyleComboBox.Text);
                if (namedStyle == null)
                    return;
            }

            // sort the values
            string leftInput = beginTextBox.Text;
            string rightInput = endTextBox.Text;

            if (!finalFormulaCondition)
            {
                double convValue1, convValue2;
                // Numeric comparison is used when both bounds parse as doubles. For example, "10"
                // and "9" become "9" and "10", while an ordinary string comparison would keep "10"
                // first.
                if (double.TryParse(beginTextBox.Text, out convValue1) && double.TryParse(endTextBox.Text, out convValue2))
                {
                    if (convValue1 > convValue2)
                    {
                        leftInput = endTextBox.Text;
                        rightInput = beginTextBox.Text;
                    }
                }
                else
                {
                    // Any non-numeric pair is ordered by string comparison, so "b" and "a" are
                    // swapped to "a" and "b". Equal values keep their order.
                    if (leftInput.CompareTo(rightInput) > 0)
                    {
                        leftInput = endTextBox.Text;
                        rightInput = beginTextBox.Text;
                    }
                }
            }

            // need to create an undo instance
            if (this._ab && spread.AllowUndo)
            {
                // The undo action receives the parsed expressions and sorted inputs and is
                // performed through the UndoManager. This path returns here, so the m_nx call at
                // the end runs only on the direct path below.
                ConditionalFormatUndoAction undo = new ConditionalFormatUndoAction(this._at, this._as, namedStyle, this._aq, leftExpression, rightExpression, leftInput, rightInput);
                spread.UndoManager.PerformUndoAction(undo);
                return;
            }
            else
            {
                int rowCount = -1;
                int columnCount = -1;
                int row = 0;
                int column = 0;
                FarPoint.Win.Spread.CellRangeType rangeType = FarPoint.Win.Spread.CellRangeType.Sheet;

                foreach (Model.CellRange range in this._as)
                {
                    // The values are reset for each range so a previous range's counts or type
                    // cannot carry into the next one.
                    rowCount = -1;
                    columnCount = -1;
                    row = 0;
                    column = 0;
                    rangeType = FarPoint.Win.Spread.CellRangeType.Sheet;

                    // Row and Column both -1 mean the whole sheet. Setting both counts to 0 sends
                    // it to the single-format branch, which passes (-1, -1) to m_j.
                    if (range.Row == -1 && range.Column == -1)
                    {
                        rowCount = 0;
                        columnCount = 0;
                    }
                    else if (range.Row == -1 && range.Column != -1)
                    {
                        // A column-only range leaves rowCount at -1, so it falls into the last
                        // branch below, where each column gets its own format.
                        rangeType = FarPoint.Win.Spread.CellRangeType.Column;
                        column = range.Column;
                        columnCount = range.ColumnCount;
                    }
                    else if (range.Row != -1 && range.Column == -1)
                    {
                        rangeType = FarPoint.Win.Spread.CellRangeType.Row;
                        row = range.Row;
                        rowCount = range.RowCount;
                    }
                    else if (range.Row >= 0 && range.Column >= 0)
                    {
                        // A cell block with positive counts gets one format per cell. For example,
                        // Row 5, Column 1, RowCount 2 and ColumnCount 3 produce six formats at
                        // rows 5–6 and columns 1–3.
                        rangeType = FarPoint.Win.Spread.CellRangeType.Cell;
                        row = range.Row;
                        column = range.Column;
                        rowCount = range.RowCount;
                        columnCount = range.ColumnCount;
                    }

                    ConditionalFormat confmt = null;

                    if (rowCount == 0 && columnCount == 0)
                    {
                        if (rangeType == FarPoint.Win.Spread.CellRangeType.Sheet)
                        {
                            // Formula bounds are stored as text without the leading "=". Plain
                            // bounds go through m_b after sorting.
                            if (finalFormulaCondition)
                                confmt = new ConditionalFormat(beginTextBox.Text.Substring(1), endTextBox.Text.Substring(1), namedStyle, this._aq);
                            else
                            {
                                string input = m_b(leftInput);
                                string input2 = m_b(rightInput);
                                confmt = new ConditionalFormat(input, input2, namedStyle, this._aq);
                            }
                            m_j(range.Row, range.Column, confmt);
                        }
                    }
                    else if (rowCount > 0 && columnCount > 0)
                    {
                        for (int r = 0; r < rowCount; r++)
                        {
                            for (int c = 0; c < columnCount; c++)
                            {
                                if (rangeType == FarPoint.Win.Spread.CellRangeType.Cell)
                                {
                                    if (finalFormulaCondition)
                                        confmt = new ConditionalFormat(beginTextBox.Text.Substring(1), endTextBox.Text.Substring(1), namedStyle, this._aq);
                                    else
                                    {
                                        string input = m_b(leftInput);
                                        string input2 = m_b(rightInput);
                                        confmt = new ConditionalFormat(input, input2, namedStyle, this._aq);
                                    }
                                    // A new ConditionalFormat is built for each target instead of
                                    // sharing one instance.
                                    m_j(row + r, column + c, confmt);
                                }
                            }
                        }
                    }
                    else
                    {
                        int confmtRow = -1;
                        int confmtColumn = -1;
                        // Only one of the two counts is positive here, because the other stays -1.
                        // For example, Column 2 with ColumnCount 3 gives count 3 and formats at
                        // columns 2, 3 and 4, each with row -1.
                        int count = rowCount > columnCount ? rowCount : columnCount;

                        for (int i = 0; i < count; i++)
                        {
                            if (rangeType == FarPoint.Win.Spread.CellRangeType.Column)
                            {
                                confmtRow = -1;
                                confmtColumn = column + i;
                            }
                            else if (rangeType == FarPoint.Win.Spread.CellRangeType.Row)
                            {
                                // A row range gives each row its own format, with column -1
                                // standing for the whole row.
                                confmtRow = row + i;
                                confmtColumn = -1;
                            }

                            if (finalFormulaCondition)
                                confmt = new ConditionalFormat(beginTextBox.Text.Substring(1), endTextBox.Text.Substring(1), namedStyle, this._aq);
                            else
                            {
                                string input = m_b(leftInput);
                                string input2 = m_b(rightInput);
                                confmt = new ConditionalFormat(input, input2, namedStyle, this._aq);
                            }
                            m_j(confmtRow, confmtColumn, confmt);
                        }
                    }
                }
            }

            spread.m_nx();
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            // In compact mode the focus returns to the active edit box, and both buttons are made
            // visible before the base handler raises the event.
            if (e.PropertyName == "CompactMode")
            {
                ActiveTextBox.Focus();

                // Expand buttons.
                this.cancelButton.Visible = true;
                okButton.Visible = true;
            }

            base.OnPropertyChanged(e);
        }

        /// <summary>
        /// Returns a default value for the left edit field.
        /// </summary>
        private string GetDefaultBeginValue()
        {
            // Unchanged date bounds (MinValue and MaxValue) select the numeric default. If either
            // numeric bound is still at its double limit, the box is left empty.
            if (this._ag == DateTime.MinValue && this._af == DateTime.MaxValue)
            {
                if (this._ad == double.MinValue || this._ae == double.MaxValue)
                {
                    return "";
                }
                else
                {
                    // This begin value lies three quarters of the way from _ad toward _ae. For
                    // example, _ad 0 and _ae 100 give "75" here and "25" for the end value, and
                    // ApplyConditionalFormat's sort then swaps them to 25 and 75.
                    return (this._ad / 4.0 + 3.0 * this._ae / 4.0).ToString("#0");
                }
            }
            else
            {
                // Each tick count is divided by 4 before being multiplied by 3. Multiplying first
                // could exceed Int64 for dates near DateTime.MaxValue, while this order keeps the
                // result within the valid DateTime range.
                long tick = this._ag.Ticks / 4 + 3 * (this._af.Ticks / 4);
                DateTime dateTime = new DateTime(tick);
                return dateTime.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Returns a default value for the right edit field.
        /// </summary>
        private string GetDefaultEndValue()
        {
            if (this._ag == DateTime.MinValue && this._af == DateTime.MaxValue)
            {
                if (this._ad == double.MinValue || this._ae == double.MaxValue)
                {
                    return "";
                }
                else
                {
                    // This mirrors GetDefaultBeginValue, with the weights reversed so the end
                    // default lies one quarter of the way from _ad toward _ae.
                    return (3.0 * this._ad / 4.0 + this._ae / 4.0).ToString("#0");
                }
            }
            else
            {
                // Dividing before multiplying keeps the weighted tick sum in range, as in
                // GetDefaultBeginValue. The result is formatted as an ISO-style date string.
                long tick = 3 * (this._ag.Ticks / 4) + this._af.Ticks / 4;
                DateTime dateTime = new DateTime(tick);
                return dateTime.ToString("yyyy-MM-dd");
            }
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the named style list.
        /// </summary>
        private void OnNamedStyleSelectedIndexChanged(object sender, EventArgs e)
        {
            // process cutsom cond
            if (this._ac)
                return;
            // The custom-format entry opens the named-style editor. _ac blocks re-entry while the
            // editor is open; the refill by m_o then selects the first style, which is previewed.
            if (this.namedStyleComboBox.Text.Equals(customFormatText))
            {
                this._ac = true;
                // The editor call blocks until it closes. The list is then rebuilt so that styles
                // added or renamed in the editor appear.
                spread.ShowCollectionEditor(spread, CollectionEditorOptions.NamedStyles);
                this._ac = false;
                m_o(this.namedStyleComboBox, customFormatText, spread);
            }
            else
            {
                // Picking a real style runs base.m_g and then applies the format straight away.
                // While _ab is still false, this takes the direct path rather than the undo path.
                base.m_g();
                ApplyConditionalFormat();
            }
        }

        /// <summary>
        /// Handles the OK Click event.
        /// </summary>
        private void OnOkButtonClick(object sender, EventArgs e)
        {
            bool bLeftIsFormula = beginTextBox.Text.StartsWith("=");
            bool bRightIsFormula = endTextBox.Text.StartsWith("=");

            // When both bounds are formulas, the left side is checked first, so only its problem
            // is reported. The right side is checked only after the left passes.
            if (bLeftIsFormula && bRightIsFormula)
            {
                int iLeft = m_f(beginTextBox.Text.Substring(1));
                if (iLeft == 0)
                {
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
                else if (iLeft == -1)
                {
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
                // The result -2 shows a separate warning, so m_f can report three distinct
                // problems, each of which keeps the dialog open.
                if (iLeft == -2)
                {
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.ValidFormulaRequired"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }

                int iRight = m_f(endTextBox.Text.Substring(1));
                if (iRight == 0)
                {
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.DirectWorksheetRefInConditionalFormat"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
                else if (iRight == -1)
                {
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.UnionIntersectionOrConstantArrayInConditionalFormat"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
                if (iRight == -2)
                {
                    MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.ValidFormulaRequired"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ActiveTextBox.Focus();
                    return;
                }
            }
            else if (bLeftIsFormula != bRightIsFormula) //mixing formula and non-formula not valid
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.TwoValuesOrRefsRequired"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
                return;
            }
            else if (!ValidateInput()) //checks that both values were entered
            {
                MessageBox.Show(SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidEnteredValue"),
                        spread.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ActiveTextBox.Focus();
                return;
            }

            // _ab is set before Close so that OnClosed, which runs during Close, performs the
            // final apply.
            this._ab = true;
            Close();
        }

        /// <summary>
        /// Handles the Cancel Click event.
        /// </summary>
        private void OnCancelButtonClick(object sender, EventArgs e)
        {
            // Closing leaves _ab unset, so OnClosed only repaints the spread.
            Close();
        }

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Form 
        /// and its child controls and optionally releases the managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // components is disposed only on an explicit dispose. The base class always gets
                // the call.
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a five-column table: a bold description spanning all columns, then a row with
        /// begin box, "and", end box, "with" and the style list, then a button panel. The last
        /// column takes the remaining width, and the button panel's 100% spacer column pushes OK
        /// and Cancel to the right. AcceptButton and CancelButton let Enter trigger OK's Click
        /// handler and Escape trigger Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainLayoutPanel = new TableLayoutPanel();
            buttonLayoutPanel = new TableLayoutPanel();

            beginTextBox = new ModelessTextBox();
            endTextBox = new ModelessTextBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.andLabel = new System.Windows.Forms.Label();
            this.namedStyleComboBox = new System.Windows.Forms.ComboBox();
            this.withLabel = new System.Windows.Forms.Label();
            this.cancelButton = new System.Windows.Forms.Button();
            okButton = new System.Windows.Forms.Button();

            buttonLayoutPanel.SuspendLayout();
            this.mainLayoutPanel.SuspendLayout();
            this.SuspendLayout();

            #region beginTextBox

            beginTextBox.IsCompact = false;
            beginTextBox.PreferModifyRangeReference = false;
            beginTextBox.LastText = "";
            beginTextBox.Location = new System.Drawing.Point(12, 29);
            beginTextBox.Name = "BeginTextBox";
            beginTextBox.Size = new System.Drawing.Size(120, 20);
            beginTextBox.TabIndex = 0;

            #endregion

            #region endTextBox

            endTextBox.IsCompact = false;
            endTextBox.PreferModifyRangeReference = false;
            endTextBox.LastText = "";
            endTextBox.Location = new System.Drawing.Point(166, 29);
            endTextBox.Name = "EndTextBox";
            endTextBox.Size = new System.Drawing.Size(120, 20);
            endTextBox.TabIndex = 1;

            #endregion

            #region descriptionLabel
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Font = new System.Drawing.Font(this.Font.FontFamily, this.Font.Size, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.descriptionLabel.Location = new System.Drawing.Point(12, 9);
            this.descriptionLabel.Name = "lbDesc";
            this.descriptionLabel.Size = new System.Drawing.Size(41, 22);
            this.descriptionLabel.TabIndex = 2;
            this.descriptionLabel.Text = "label1";
            this.mainLayoutPanel.SetColumnSpan(descriptionLabel, 5);
            #endregion

            #region andLabel

            this.andLabel.AutoSize = true;
            this.andLabel.Location = new System.Drawing.Point(135, 36);
            this.andLabel.Dock = DockStyle.Left;
            this.andLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.andLabel.Name = "label2";
            this.andLabel.Size = new System.Drawing.Size(25, 13);
            this.andLabel.TabIndex = 3;
            this.andLabel.Text = "and";

            #endregion

            #region namedStyleComboBox

            this.namedStyleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.namedStyleComboBox.FormattingEnabled = true;
            this.namedStyleComboBox.Location = new System.Drawing.Point(330, 28);
            this.namedStyleComboBox.Name = "cbNameStyle";
            this.namedStyleComboBox.Size = new System.Drawing.Size(180, 21);
            this.namedStyleComboBox.TabIndex = 2;
            this.namedStyleComboBox.SelectedIndexChanged += new EventHandler(OnNamedStyleSelectedIndexChanged);

            #endregion

            #region withLabel

            this.withLabel.AutoSize = true;
            this.withLabel.Dock = DockStyle.Left;
            this.withLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.withLabel.Location = new System.Drawing.Point(292, 36);
            this.withLabel.Name = "label3";
            this.withLabel.Size = new System.Drawing.Size(26, 13);
            this.withLabel.TabIndex = 5;
            this.withLabel.Text = "with";
            #endregion

            #region cancelButton
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(434, 65);
            this.cancelButton.Name = "button1";
            this.cancelButton.Size = new System.Drawing.Size(75, 23);
            this.cancelButton.TabIndex = 4;
            this.cancelButton.Text = "Cancel";
            this.cancelButton.UseVisualStyleBackColor = true;
            this.cancelButton.Click += new System.EventHandler(OnCancelButtonClick);
            #endregion

            #region okButton
            okButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            okButton.Location = new System.Drawing.Point(353, 65);
            okButton.Name = "button2";
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 3;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(OnOkButtonClick);
            #endregion

            buttonLayoutPanel.AutoSize = true;
            buttonLayoutPanel.Dock = DockStyle.Fill;
            buttonLayoutPanel.ColumnCount = 3;
            buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            buttonLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            buttonLayoutPanel.Controls.Add(okButton, 1, 0);
            buttonLayoutPanel.Controls.Add(this.cancelButton, 2, 0);

            buttonLayoutPanel.RowStyles.Add(new RowStyle());
            buttonLayoutPanel.RowCount = 1;
            buttonLayoutPanel.Anchor = AnchorStyles.Right;
            buttonLayoutPanel.Dock = DockStyle.Top;
            this.mainLayoutPanel.SetColumnSpan(buttonLayoutPanel, 5);

            #region tableLayoutPanel1

            this.mainLayoutPanel.AutoSize = true;
            this.mainLayoutPanel.Dock = DockStyle.Fill;
            this.mainLayoutPanel.ColumnCount = 5;
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.mainLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            this.mainLayoutPanel.Controls.Add(this.descriptionLabel, 0, 0);

            this.mainLayoutPanel.Controls.Add(beginTextBox, 0, 1);
            this.mainLayoutPanel.Controls.Add(this.andLabel, 1, 1);
            this.mainLayoutPanel.Controls.Add(endTextBox, 2, 1);
            this.mainLayoutPanel.Controls.Add(this.withLabel, 3, 1);
            this.mainLayoutPanel.Controls.Add(this.namedStyleComboBox, 4, 1);

            this.mainLayoutPanel.Controls.Add(buttonLayoutPanel, 0, 2);
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowStyles.Add(new RowStyle());
            this.mainLayoutPanel.RowCount = 3;
            #endregion

            #region ConditionalBetweenForm

            this.AcceptButton = okButton;
            this.CancelButton = this.cancelButton;

            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(521, 80);
            this.AutoSize = true;
            this.Controls.Add(this.mainLayoutPanel);
            this.Name = "ConditionalBetweenForm";

            this.buttonLayoutPanel.ResumeLayout(false);
            this.buttonLayoutPanel.PerformLayout();
            this.mainLayoutPanel.ResumeLayout(false);
            this.mainLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            #endregion
        }
    }
}
#pragma warning restore 1584, 1711, 1572, 1581, 1580
#pragma warning restore 1574
