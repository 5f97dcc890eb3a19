/*
 * An abstract modeless dialog that builds a formula of the form "=NAME(arg,...)" from parameters
 * supplied by subclasses, then writes it through the spread's undo manager. InitializeComponent
 * lays out the OK and Cancel buttons and a sparkline check box, and inserts the subclass's main
 * control in the top row. OnLoad fixes the worksheet that Execute writes to. OnShown records the
 * modeless-selection state and OnClosed restores it together with the starting sheet. Child
 * controls registered through AttachValueChangedEvent mark their index in a bit mask when their
 * value changes, and OK runs IsValidFormula before Execute.
 */
namespace GrapeCity.Spreadsheet.DataVisualization
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;
    using CellReference = GrapeCity.CalcEngine.CellReference;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Resources;
    using System.Text;
    using System.Windows.Forms;
    using Color = GrapeCity.Spreadsheet.Color;
    using ColorConverter = GrapeCity.Spreadsheet.Data.BuiltInConverters.ColorConverter;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class InputFormulaForm : ModelessFormBase
    {
        /// <summary>
        /// The spread passed to the constructor; Execute and TryEvaluateFormula go through it,
        /// while most other members use the inherited spread.
        /// </summary>
        internal RalraNo OwnerSpread;
        /// <summary>
        /// Captured in OnShown before the form changes the modeless-selection mode, and written
        /// back in OnClosed.
        /// </summary>
        private bool wasModelessSelecting;
        /// <summary>
        /// Bit i is set when the control at index i of the array given to AttachValueChangedEvent
        /// changes. C# masks an int shift count to five bits, so index 33 would set bit 1.
        /// </summary>
        private int modifyFlags;
        /// <summary>
        /// Number of parameter slots GetFormulaInternal asks for, from MaxArgs-1 down to 0; with
        /// zero the result is "=NAME()".
        /// </summary>
        private int maxArgs;
        private ResourceManager resourceManager;
        /// <summary>
        /// Set in OnLoad, so Execute writes to the sheet that was active when the form loaded, even
        /// if the user switches sheets afterwards.
        /// </summary>
        private Worksheet formulaSheet;
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel;
        private Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// 是否公式是迷你图
        /// </summary>
        protected CheckBox cbFmlSparkline;

        /// <summary>
        /// When not empty, Execute writes the formula to this cell instead of to the ranges from
        /// GetLocationRanges.
        /// </summary>
        protected CellReference TargetCell = CellReference.Empty;

        protected abstract string FunctionName { get; }

        /// <summary>
        /// 初始化Form的main-control
        /// </summary>
        /// <returns></returns>
        protected abstract Control InitializeMainControl();

        public string Formula
        {
            get { return this.GetFormula()[0]; }
        }

        protected int ModifyFlags
        {
            get { return this.modifyFlags; }
            set { this.modifyFlags = value; }
        }

        protected int MaxArgs
        {
            get { return this.maxArgs; }
            set { this.maxArgs = value; }
        }

        /// <summary>
        /// Fetched from SpreadResources on first use and cached; SpreadResource reads it again on
        /// every access.
        /// </summary>
        protected ResourceManager ResourceManager
        {
            get
            {
                if (this.resourceManager == null)
                    this.resourceManager = SpreadResources.ResourceStrings2;
                return this.resourceManager; }
        }

        protected ResourceManager SpreadResource
        {
            get { return SpreadResources.ResourceStrings2; }
        }

        /// <summary>
        /// InitializeComponent calls AddMainControl, so the subclass's InitializeMainControl
        /// override runs inside this base constructor, before the body of the subclass constructor.
        /// </summary>
        public InputFormulaForm(RalraNo spread) : base(spread)
        {
            this.InitializeComponent();
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.useStartSheetReferenceStyle = true;
            this.CancelButton = this.btnCancel;
            this.OwnerSpread = spread;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Execute()
        {
            // If the target cell is part of an array formula, the edit covers the whole array
            // (Row..Row2, Column..Column2) with the array flag set; otherwise it covers that
            // single cell. With no target cell, every formula string goes to the location ranges
            // in one command. If neither applies, nothing is written, but the form still closes
            // with OK.
            string[] strArray = this.GetFormula();
            Reference[] locationRanges = this.GetLocationRanges();
            // Set before Close so that code which shows the dialog reads OK.
            this.DialogResult = DialogResult.OK;
            Worksheet targetSheet = this.formulaSheet;
            CellEditCommand command;
            if (!this.TargetCell.IsEmpty())
            {
                if (targetSheet.Cells[this.TargetCell.Row, this.TargetCell.Column].HasArray)
                {
                    var range = targetSheet.Cells[this.TargetCell.Row, this.TargetCell.Column].CurrentArray;
                    command = new CellEditCommand(targetSheet, range.Row, range.Column, range.Row2, range.Column2, strArray[0], false, 0, true, default(Direction));
                }
                else
                {
                    command = new CellEditCommand(targetSheet, this.TargetCell.Row, this.TargetCell.Column, this.TargetCell.Row, this.TargetCell.Column, strArray[0], false, 0, false, default(Direction));
                }
                this.OwnerSpread.UndoManager.Execute(command);
            }
            else if (locationRanges != null)
            {
                command = new CellEditCommand(targetSheet, strArray, locationRanges);
                this.OwnerSpread.UndoManager.Execute(command);
            }
            this.Close();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsValidFormula()
        {
            // The base accepts every formula; subclasses override this to block Execute.
            return true;
        }

        /// <summary>
        /// 如果公式异常提示错误信息
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void DisplayInvalidMessageIfNeed()
        { }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string[] GetFormula()
        {
           return this.GetFormulaInternal();
        }

        public virtual Reference[] GetLocationRanges()
        {
            // Null means there are no ranges, so Execute writes only when TargetCell is set.
            return null;
        }

        /// <summary>
        /// Parses the formula, with leading and trailing '=' trimmed, relative to AnchorCell, using
        /// A1 or R1C1 style to match the active sheet. It then evaluates the formula and returns
        /// each reference the result holds, or an empty array if parsing fails.
        /// </summary>
        protected Reference[] GetReferences(GrapeCity.CalcEngine.IEvaluationContext evaluationContext, string formula)
        {
            Worksheet sheet = (Worksheet)this.spread.ActiveSheet.AsWorksheet();
            bool referenceStyle = this.spread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            GrapeCity.CalcEngine.Expression expression = sheet.ParseFormula(formula.Trim('='), this.AnchorCell.Row.Index, this.AnchorCell.Column.Index, new bool?(referenceStyle), false);
            if (expression == null)
                return new Reference[0];
            GrapeCity.CalcEngine.IValue value;
            sheet.Evaluate(this.AnchorCell.Row.Index, this.AnchorCell.Column.Index, expression, out value, true);
            int count = value.ReferenceCount;
            Reference[] references = new Reference[count];
            for (int i = 0; i < count; i++)
            {
                references[i] = (Reference)value.GetReference(evaluationContext, i);
            }
            return references;
        }

        // - FS3.0 Whether to keep the settings of some keys from being processed by the current form.
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool NeedProcessKey(Keys keyData, Control control)
        {
            // Ctrl combinations are checked first, so Ctrl+Alt+X returns false. Otherwise any Alt
            // combination, or a key sent to a check box, label, radio button or button, returns
            // true.
            if ((keyData & Keys.Control) == Keys.Control)
                return false;
            return ((keyData & Keys.Alt) == Keys.Alt)
                || control is CheckBox
                || control is Label
                || control is RadioButton
                || control is Button;
        }

        /// <summary>
        /// Walks the slots from last to first, so trailing empty parameters are dropped, but gaps
        /// before a later parameter keep their commas. Example with MaxArgs 3 and parameters "A1",
        /// none, "5": i=2 gives "5", then ",5"; i=1 gives ",,5"; i=0 gives "A1,,5", and the result
        /// is "=NAME(A1,,5)".
        /// </summary>
        protected virtual string[] GetFormulaInternal()
        {
            StringBuilder builder = new StringBuilder();
            string param;
            bool findValidParam = false;
            for (int i = MaxArgs - 1; i >= 0; i--)
            {
                if (GetParameter(i, out param))
                {
                    builder.Insert(0, param);
                    findValidParam = true;
                }
                if (findValidParam && i != 0)
                {
                    builder.Insert(0, ",");
                }
            }
            builder.Insert(0, "=" + FunctionName + "(");
            builder.Append(")");
            return new string[] { builder.ToString() };
        }

        /// <summary>
        /// 获取公式的参数
        /// </summary>
        protected virtual bool GetParameter(int index, out string param)
        {
            // Default: no slot has a value, so the formula is "=NAME()".
            param = string.Empty;
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetIsFormulaSparklineCheckBox(bool visible, bool enable, bool isChecked)
        {
            cbFmlSparkline.Visible = visible;
            cbFmlSparkline.Enabled = enable;
            cbFmlSparkline.Checked = isChecked;
        }

        /// <summary>
        /// An undefined color gives an empty string, which leaves that argument blank; any other
        /// color becomes quoted text, e.g. "\"text\"".
        /// </summary>
        protected string ColorConvertBack(IWorkbook workbook, Color color)
        {
            if (color.IsNoDefinedColor())
                return "";
            else return string.Format("\"{0}\"", ColorConverter.ConvertBack<string>(color, workbook));
        }
        /// <summary>
        /// Evaluates the expression at the range's first row and column on the workbook's active
        /// sheet, then converts the resulting text to a color. A null argument or an empty result
        /// gives Color.Empty.
        /// </summary>
        protected Color ColorConvert(Workbook workbook, IRange range, GrapeCity.CalcEngine.Expression expression, GrapeCity.CalcEngine.IEvaluationContext context)
        {
            if (workbook == null || range == null || expression == null || context == null)
                return Color.Empty;

            GrapeCity.CalcEngine.IValue value;
            workbook.ActiveSheet.Evaluate(range.Row, range.Column, expression, out value, false);
            if (value.ValueType != GrapeCity.CalcEngine.ValueType.Empty)
                return ColorConverter.Convert(((GrapeCity.CalcEngine.IReadonlyPrimitiveValue)value).GetText(context, false), workbook);
            else
                return Color.Empty;
        }
        /// <summary>
        /// Values outside Minimum..Maximum are ignored, so the control keeps its current value. The
        /// decimal cast throws OverflowException for NaN, infinity or magnitudes too large for
        /// decimal.
        /// </summary>
        protected void SetNumericUpDownValue(NumericUpDown numericUpDown, double value)
        {
            decimal realValue = (decimal)value;
            if(realValue >= numericUpDown.Minimum && realValue <= numericUpDown.Maximum)
                numericUpDown.Value = realValue;
        }
        /// <summary>
        /// Trims '=' at both ends, so "=A1:B2" becomes "A1:B2"; null or empty text gives an empty
        /// string.
        /// </summary>
        protected string GetRangeAsText(ModelessTextBox modelessTextBox)
        {
            if (string.IsNullOrEmpty(modelessTextBox.Text))
                return string.Empty;
            else
                return modelessTextBox.Text.Trim('=');
        }
        /// <summary>
        /// Indeterminate gives an empty string, which leaves that argument blank.
        /// </summary>
        protected string GetParamTextByCheckState(CheckState checkState)
        {
            switch (checkState)
            {
                case CheckState.Checked: return "TRUE";
                case CheckState.Unchecked: return "FALSE";
                default: return "";
            }
        }

        /// <summary>
        /// Hooks a change event that fits each control type and stores the control's array index in
        /// its Tag for ChildControlValueChanged. Null entries are skipped but still use up their
        /// index. ComboBox must come before ListControl because it derives from it. Editable combo
        /// boxes use TextChanged so that typed text counts.
        /// </summary>
        protected void AttachValueChangedEvent(Control[] controls)
        {
            for (int index = 0; index < controls.Length; index++)
            {
                Control control = controls[index];
                if (control != null)
                {
                    switch (control)
                    {
                        case ComboBox comboBox:
                            if (comboBox.DropDownStyle == ComboBoxStyle.DropDownList)
                                comboBox.SelectedValueChanged += ChildControlValueChanged;
                            else
                                comboBox.TextChanged += ChildControlValueChanged;
                            break;
                        case ListControl listControl:
                            listControl.SelectedValueChanged += ChildControlValueChanged;
                            break;
                        case CheckBox checkBox:
                            checkBox.CheckStateChanged += ChildControlValueChanged;
                            break;
                        case FarPoint.Win.Spread.Controls.ColorPicker colorPicker:
                            colorPicker.ColorSelected += ChildControlValueChanged;
                            break;
                        case ModelessTextBox modelessTextBox:
                            modelessTextBox.TextBox.TextChanged += ChildControlValueChanged;
                            // The inner TextBox raises the event, so the index Tag must be on it,
                            // not on the wrapper.
                            control = modelessTextBox.TextBox;
                            break;
                        case Button button:
                            button.Click += ChildControlValueChanged;
                            break;
                        default:
                            control.TextChanged += ChildControlValueChanged;
                            break;
                    }
                    control.Tag = index;
                }
            }
        }

        protected bool IsSelectionContainsData()
        {
            // Returns true as soon as any selection, once adjusted by
            // RefineAccessibleRangeReference, holds a non-empty cell; with no selections it
            // returns false.
            Worksheet sheet = (Worksheet)this.spread.ActiveSheet.AsWorksheet();
            Reference[] selections = sheet.View.GetSelections(false);
            foreach (Reference selection in selections)
            {
                Reference reference = selection;
                sheet.RefineAccessibleRangeReference(ref reference);
                if (!sheet.IsEmpty(reference.Row, reference.Column, reference.Row2, reference.Column2))
                    return true;
            }
            return false;
        }
        protected virtual void ChildControlValueChanged(object sender, EventArgs e)
        {
            // Example: a control tagged 2 ORs 4 into modifyFlags. A sender without an int Tag
            // makes the unboxing throw.
            var index = (int)(sender as Control).Tag;
            this.modifyFlags |= 1 << index;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Runs after base handlers so that a cancelled close leaves modeless selection and the
            // selections unchanged.
            base.OnClosing(e);
            if (!e.Cancel && this.spread.ActiveView.IsModelessSelecting)
            {
                this.spread.ActiveView.IsModelessSelecting = false;
                this.ClearSelectionInSheets(this.spread);
            }
        }
        protected override void OnClosed(EventArgs e)
        {
            // Switches back to the starting sheet only if it still exists and is not already
            // active, then restores the modeless mode recorded in OnShown.
            if (this.spread != null && this.spread.ActiveSheet != null)
            {
                if (this.startSheet != null 
                    && this.spread.Sheets.Contains(this.startSheet) && (object)this.startSheet != this.spread.ActiveSheet)
                {
                    this.spread.ActiveSheet = this.startSheet;
                }
                if (this.spread.ActiveView.IsModelessSelecting != this.wasModelessSelecting)
                {
                    this.spread.ActiveView.IsModelessSelecting = this.wasModelessSelecting;
                }
            }
            base.OnClosed(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, which raises Load and so also runs OnFormLoad.
            this.formulaSheet = (Worksheet)this.spread.AsWorkbook().ActiveSheet;
        }

        protected override void OnShown(EventArgs e)
        {
            // Ends any cell edit and clears selections before the user starts picking ranges. If
            // the focused control is a ModelessTextBox, modeless selection is turned on and
            // box_Enter is called as though the box had been entered; otherwise selection is
            // turned off.
            if (this.spread.ActiveSheet != null)
            {
                this.spread.StopCellEditing();
                this.ClearSelectionInSheets(this.spread);
                this.wasModelessSelecting = this.spread.ActiveView.IsModelessSelecting;
                var currentBox = this.ActiveControl as ModelessTextBox;
                if (currentBox != null)
                {
                    if (!this.wasModelessSelecting)
                        this.spread.ActiveView.IsModelessSelecting = true;
                    this.box_Enter(currentBox, EventArgs.Empty);
                }
                else
                    this.spread.ActiveView.IsModelessSelecting = false;
            }
            base.OnShown(e);
        }

        private void OnFormLoad(object sender, System.EventArgs e)
        {
            // Replaces the default English texts set in InitializeComponent with resource strings;
            // missing keys depend on the ResourceManager in use.
            this.btnCancel.Text = this.ResourceManager.GetString("txtCancel");
            this.btnOK.Text = this.ResourceManager.GetString("txtOK");
            this.cbFmlSparkline.Text = this.ResourceManager.GetString("txtIsSparkline");
        }
        /// <summary>
        /// Puts the main control in row 0 across all three columns with zero padding and margin; if
        /// InitializeMainControl returns null, only the check box and buttons remain.
        /// </summary>
        private void AddMainControl()
        {
            var mainControl = this.InitializeMainControl();
            if (mainControl != null)
            {
                mainControl.Padding = mainControl.Margin = Padding.Empty;
                this.tableLayoutPanel.Controls.Add(mainControl, 0, 0);
                this.tableLayoutPanel.SetColumnSpan(mainControl, 3);
                this.HookRecursive(mainControl);
            }
        }
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // An invalid formula keeps the form open and only calls DisplayInvalidMessageIfNeed,
            // which does nothing in the base.
            if (this.IsValidFormula())
                this.Execute();
            else
                this.DisplayInvalidMessageIfNeed();
        }
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Set explicitly because Close alone would not report Cancel to the code that shows
            // the form.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// True when the formula evaluates to an Object value or to a reference.
        /// </summary>
        protected bool IsValidValueArrayFormula(string formula, int row, int column)
        {
            GrapeCity.CalcEngine.RangeReference rangeReference;
            bool temp;
            return this.TryEvaluateFormula(formula, row, column, out rangeReference, out temp);
        }
        protected bool IsValidReferenceFormula(string formula, int row, int column, out GrapeCity.CalcEngine.RangeReference @ref)
        {
            bool isExcelRangeReference;
            return this.TryEvaluateFormula(formula, row, column, out @ref, out isExcelRangeReference) && isExcelRangeReference;
        }
        /// <summary>
        /// Strips one leading '=', then parses and evaluates at the given cell using the sheet's
        /// reference style. Null or empty text, or a failed parse, returns false. An Object result
        /// returns true with an empty reference. A result of Reference, or of the enum value just
        /// after it, returns true with isReference set and its first reference; any other type,
        /// such as a number, returns false.
        /// </summary>
        private bool TryEvaluateFormula(string formula, int row, int column, out GrapeCity.CalcEngine.RangeReference reference, out bool isReference)
        {
            isReference = false;
            reference = GrapeCity.CalcEngine.RangeReference.Empty;
            if (string.IsNullOrEmpty(formula))
            {
                return isReference = false;
            }
            Worksheet activeSheet = (Worksheet)this.OwnerSpread.ActiveSheet.AsWorksheet();
            bool referenceStyle = this.OwnerSpread.ActiveSheet.ReferenceStyle == FarPoint.Win.Spread.Model.ReferenceStyle.A1;
            if (formula.StartsWith("="))
            {
                formula = formula.Substring(1);
            }
            GrapeCity.CalcEngine.Expression expression = activeSheet.ParseFormula(formula, row, column, new bool?(referenceStyle), false);
            if (expression != null)
            {
                GrapeCity.CalcEngine.IValue value;
                activeSheet.Evaluate(row, column, expression, out value, true);
                GrapeCity.CalcEngine.ValueType valueType = value.ValueType;
                if (valueType != GrapeCity.CalcEngine.ValueType.Object)
                {
                    if (valueType >= GrapeCity.CalcEngine.ValueType.Reference && valueType - GrapeCity.CalcEngine.ValueType.Reference <= 1)
                    {
                        isReference = true;
                        reference = value.GetReference(null, 0);
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The components container is disposed only when disposing managed resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 3x3 grid: row 0 for the main control, row 1 for the sparkline check box across
        /// all columns, and row 2 with OK in column 1 and Cancel in column 2. AddMainControl runs
        /// while layout is still suspended.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new TableLayoutPanel();
            this.btnOK = new Button();
            this.cbFmlSparkline = new CheckBox();
            this.btnCancel = new Button();
            this.tableLayoutPanel.SuspendLayout();
            base.SuspendLayout();
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.btnOK, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.cbFmlSparkline, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.btnCancel, 2, 2);
            this.tableLayoutPanel.Location = new Point(9, 9);
            this.tableLayoutPanel.Name = "tableLayoutPanel1";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new RowStyle());
            this.tableLayoutPanel.Size = new Size(163, 0x33);
            this.tableLayoutPanel.TabIndex = 0x63;
            this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOK.Location = new Point(0, 0x1b);
            this.btnOK.Margin = new Padding(0, 10, 10, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(0x4b, 0x18);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.cbFmlSparkline.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.cbFmlSparkline, 3);
            this.cbFmlSparkline.Location = new Point(0, 0x0);
            this.cbFmlSparkline.Margin = new Padding(0);
            this.cbFmlSparkline.Name = "cbFmlSparkline";
            this.cbFmlSparkline.Size = new Size(121, 17);
            this.cbFmlSparkline.TabIndex = 0;
            this.cbFmlSparkline.Text = "Is Formula Sparkline";
            this.cbFmlSparkline.UseVisualStyleBackColor = true;
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(0x55, 0x1b);
            this.btnCancel.Margin = new Padding(0, 10, 0, 0);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x18);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(96f, 96f);
            base.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(0x198, 0x115);
            base.Controls.Add(this.tableLayoutPanel);
            base.Name = "InputFormulaForm";
            this.Text = "InputFormulaForm";
            base.Load += new EventHandler(this.OnFormLoad);
            this.AddMainControl();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
