/*
 * Runs a modeless dialog where the user fills in the arguments of one function taken from a
 * formula, sees each argument's evaluated value and the function's result, and writes the rebuilt
 * formula back to the active cell. The constructor sizes the args buffer from the function's
 * maximum argument count and seeds it from the parsed entry's child spans. It then calls Update
 * with force to lay out the rows. Five text-box rows act as a window over args: the scroll offset
 * plus the row index gives the argument index, and argsPopulated holds the sorted indices of
 * non-empty arguments. Handlers are attached in OnShown and detached in OnClosed. OK runs a cell
 * edit command and stores the new formula in result, which OnClosed pushes into the formula text
 * box.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.CalcEngine;
using ValueType = GrapeCity.CalcEngine.ValueType;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using FarPoint.Win.Spread;

internal partial class FunctionArgumentsForm : ModelessFormBase {
	/// <summary>
	/// Number of argument rows visible at once; it matches the five slots in mta and the label
	/// arrays, and the Tab handling treats row 4 as the last visible row.
	/// </summary>
	const int maxArgs = 5;
	SyntaxHighlightEntry entry;
	int fn;
	/// <summary>
	/// activeIndex is the visible row (0 to 4) that has focus, not the argument index; lastArgCount
	/// keeps the row count from the previous Update so a row added for an optional argument does
	/// not vanish on the next refresh.
	/// </summary>
	int activeIndex, lastArgCount;
	Font normalFont, boldFont;
	string[] args;
	/// <summary>
	/// Kept in ascending order by argTxt_TextChanged through BinarySearch, so its last element is
	/// the highest filled argument index.
	/// </summary>
	List<int> argsPopulated;
	string strNoArg;
	string argText;
	string strInvalid;
	ModelessTextBox[] mta = new ModelessTextBox[5];
	Label[] nameLabels = new Label[5];
	Label[] valueLabels = new Label[5];
	Label[] equalLabels = new Label[5];
	/// <summary>
	/// Set while Update writes text into the boxes, so the FormulaChanged events this raises are
	/// not copied back into args.
	/// </summary>
	bool ignoreChange;
	string formula;
	/// <summary>
	/// Stays null unless OK changed the cell's formula; OnClosed branches on it.
	/// </summary>
	string result;
	IContainer components;
	Label lbValueFunc;
	Label lblEqualSymbol;
	Label lbDescFunc;
	Label lbDescArg;
	Label lbNameAgr;
	Label lbDivider;
	Label lbResult;
	Button btnOK;
	Button btnCancel;
	TableLayoutPanel tblFunctionDescription;
	TableLayoutPanel tblFunctionAgrDescription;
	TableLayoutPanel tblButtons;
	TableLayoutPanel tblMain;
	GroupBox grbFunction;
	TableLayoutPanel tblAgrList;
	VScrollBar scrollAgr;
	TableLayoutPanel tblFormulaResult;
	Label lblResultValue;

	public FunctionArgumentsForm(RalraNo spread, FormulaTextBox startingEditor, SyntaxHighlightEntry entry, string formula, int fn = 0) : base(spread) {
		this.fn = fn;
		activeIndex = lastArgCount = 0;
		InitializeComponent();
		LoadResources();

		// The font is cloned so that Dispose can dispose normalFont without disposing the shared
		// default font.
		Font basefont = (Font)Control.DefaultFont.Clone();
		normalFont = basefont;
		this.boldFont = lbNameAgr.Font = new Font(basefont, FontStyle.Bold);
		this.formula = formula;
		this.entry = entry;

		// SetArgsBuffer must run first, because LoadArgList returns early while args is null and
		// only then creates argsPopulated.
		SetArgsBuffer();
		LoadArgList(ref entry, formula);
		Update(true, true, true);
	}

	void ResizeDescArea(int numArgs) {
		ModelessTextBox m = mta[0];
		// Example: a box with a vertical margin of 6 and a height of 22, with 3 rows, gives a list
		// height of 3 * 28 = 84.
		tblAgrList.Height = numArgs * (m.Margin.Vertical + m.Height);
	}

	protected override void OnShown(EventArgs e) {
		// The flag is raised before the form appears, and OnClosed lowers it again.
		spread.ActiveView.IsInsertingFunction = true;
		base.OnShown(e);

		ConnectEvents();

		// Selecting the whole text means the first keystroke replaces the argument.
		ActiveTextBox?.TextBox.SelectAll();
	}

	internal override void ScrollActiveCaret() {
	}

	protected override void OnClosed(EventArgs e) {
		DisconnectEvents();
		base.OnClosed(e);
		// The edit is ended before the view is read; a null result only refreshes the formula box
		// from the cell, while a new formula puts the view back in edit mode showing it.
		spread.TryEndEdit(Step2.Stage1);

		SpreadView view = spread.ActiveView;
		if (result == null)
			view.UpdateFormulaTextBox(false);
		else if (view.FormulaTextBox != null) {
			view.EditMode = true;
			view.FormulaTextBox.SetFormulaText(result, false, true);
			view.FormulaTextBox.Focus();
		}
		view.IsInsertingFunction = false;
	}

	/// <summary>
	/// 函数名及已填写参数组成的函数表达式
	/// </summary>
	string FunctionText {
		// Joins args from index 0 through the highest populated index, so gaps become empty
		// arguments. Example: args {"A1","","3"} with populated {0,2} and separator ',' gives
		// "SUM(A1,,3)".
		get {
			SyntaxHighlightEntry currentEntry = this.entry;
			Function func = currentEntry.Function;
			if (func == null)
				return string.Empty;

			List<int> populated = argsPopulated;
			string name = currentEntry.Function.Name;
			string argList;
			string separator = spread.Workbook.FormulaEngine.ColumnSeparator.ToString();
			if (populated != null && populated.Count > 0) {
				int last = populated[populated.Count - 1];
				argList = string.Join(separator, this.args, 0, last + 1);
			}
			else
				argList = string.Empty;
			return name + "(" + argList + ")";
		}
	}

	/// <summary>
	/// 用当前函数表达式替换原公式中的函数部分后得到的完整公式
	/// </summary>
	string FormulaText {
		// Replaces the entry's span in the original formula with FunctionText; the span is taken
		// as counted after a leading '='. Example: "=1+SUM(A1)" with CharIndex 2 and CharLength 7
		// gives offset 1, prefix "1+", and tail 10, which equals the length, so the result is
		// "1+SUM(...)" without '='.
		get {
			SyntaxHighlightEntry currentEntry = this.entry;
			string formula = this.formula;
			string functionText = FunctionText;
			int charIndex = currentEntry.CharIndex;
			int offset = formula.StartsWith("=") ? 1 : 0;
			StringBuilder sb = StringBuilderCache.Acquire(formula.Length + functionText.Length);
			if (charIndex > 0)
				sb.Append(formula.Substring(offset, charIndex));
			sb.Append(functionText);
			int tail = charIndex + currentEntry.CharLength + offset;
			if (tail < formula.Length)
				sb.Append(formula.Substring(tail));
			return StringBuilderCache.GetStringAndRelease(sb);
		}
	}

	/// <summary>
	/// Handlers are attached only once the form is shown, so the Update calls made during
	/// construction raise no handler calls; FormulaAsRelative overrides the false set in MakeLabel.
	/// </summary>
	void ConnectEvents() {
		foreach (ModelessTextBox mt in mta) {
			mt.FormulaAsRelative = true;
			mt.SeparatorChar = '+';

			mt.TextBox.FormulaChanged += this.argTxt_TextChanged;
			mt.TextBox.GotFocus += this.mta_GotFocus;
			mt.TextBox.Validating += this.argTxt_Leave;
		}

		scrollAgr.ValueChanged += this.scrollAgr_ValueChanged;
		btnOK.Click += this.btnOK_Click;
		btnCancel.Click += this.btnCancel_Click;
	}

	/// <summary>
	/// Mirrors ConnectEvents handler for handler, so no box keeps a reference to the closed form.
	/// </summary>
	void DisconnectEvents() {
		foreach (ModelessTextBox mt in mta) {
			mt.TextBox.FormulaChanged -= this.argTxt_TextChanged;
			mt.TextBox.GotFocus -= this.mta_GotFocus;
			mt.TextBox.Validating -= this.argTxt_Leave;
		}

		scrollAgr.ValueChanged -= this.scrollAgr_ValueChanged;
		btnOK.Click -= this.btnOK_Click;
		btnCancel.Click -= this.btnCancel_Click;
	}

	/// <summary>
	/// result stays null here, so OnClosed only refreshes the formula box.
	/// </summary>
	void btnCancel_Click(object sender, EventArgs e) {
		RalraNo spd = this.spread;
		if (spd.EditMode)
			spd.CancelCellEditing();

		this.DialogResult = DialogResult.Cancel;
		Close();
	}

	/// <summary>
	/// Targets the model cell under the active view cell; when that cell belongs to an array
	/// formula, the whole array range is rewritten and flagged as an array.
	/// </summary>
	void btnOK_Click(object sender, EventArgs e) {
		string formulaText = FormulaText;

		SheetView sheetView = startSheet ?? spread.ActiveSheet;
		int row = sheetView.GetModelRowFromViewRow(sheetView.activeRow);
		int col = sheetView.GetModelColumnFromViewColumn(sheetView.activeColumn);
		Worksheet sheet = sheetView.Worksheet;
		IRange range = sheet.Cells[row, col];
		SpreadView view = spread.ActiveView;

		bool isArray = range.HasArray;
		if (isArray)
			range = range.CurrentArray;

		view.ExecuteCommand(new CellEditCommand(sheet, range.Row, range.Column, range.Row2, range.Column2, formulaText, false, -1, isArray, Direction.None));

		// result is set only when the text differs from the formula the cell reports after the
		// command, and '=' is added if it is missing.
		if (!formulaText.Equals(sheet.Cells[row, col].Formula))
			result = formulaText.StartsWith("=") ? formulaText : "=" + formulaText;

		this.DialogResult = DialogResult.OK;
		Close();
	}

	/// <summary>
	/// Scrolling rewrites the visible rows but does not recompute the function result.
	/// </summary>
	void scrollAgr_ValueChanged(object sender, EventArgs e) {
		Update(false, true, false);
	}

	/// <summary>
	/// 文本类型参数失去焦点时, 若输入不是已定义的名称, 则尝试加引号作为字符串参数
	/// </summary>
	void argTxt_Leave(object sender, EventArgs e) {
		int idx, arg_index;
		Function func;
		string tbText, argTypeName;
		SpreadWorksheet2 worksheet;
		int argCount;

		idx = GetArgTextboxIndex(sender, out argTypeName);
		// Converts the row index into an argument index by adding the scroll offset when the bar
		// is shown.
		arg_index = scrollAgr.Visible ? scrollAgr.Value + idx : idx;

		func = entry.Function;
		tbText = mta[idx].Text;
		worksheet = (startSheet ?? spread.ActiveSheet).Worksheet;
		bool isVariableArguments;
		argCount = LanguagePackage.GetArgumentCount(func, CurrentArgIndex, fn, out isVariableArguments);

		// Only non-empty text is handled, and only for an argument whose expected type is Text and
		// which is not a defined name.
		if (!string.IsNullOrEmpty(tbText) && worksheet.WorkbookSet.LanguagePackage.GetArgumentType(func, arg_index, argCount, 0) == ValueType.Text) {
			var wb = worksheet.Workbook;
			if (wb.Names.Get(tbText) == null) {
				string str;
				CalcError error;
				this.ValidateNamedRangesOnExecute(tbText, worksheet, ValueType.Text, out str, out error, arg_index, argCount);
				// When the raw text validates to nothing, the text is retried in quotes and
				// accepted only if validation returns the quoted form unchanged; for example, abc
				// becomes "abc".
				if (string.IsNullOrEmpty(str)) {
					string tbText1 = "\"" + tbText + "\"";
					this.ValidateNamedRangesOnExecute(tbText1, worksheet, ValueType.Text, out str, out error, arg_index, argCount);
					if (tbText1 == str) {
						args[arg_index] = tbText1;
						Update(false, true, true);
					}
				}
			}
		}
	}

	/// <summary>
	/// An Update with no refresh only changes the argument name and the description shown for the
	/// focused row.
	/// </summary>
	void mta_GotFocus(object sender, EventArgs e) {
		int idx;
		string t;

		idx = GetArgTextboxIndex(sender, out t);
		if (idx != activeIndex) {
			activeIndex = idx;
			Update(false, false, false);
		}
	}

	internal override void SyncTextBoxCaret(ModelessTextBox at) {
		if (!at.IsCompact)
			((IFormulaEditor2)at.TextBox).SelectAll();
	}

	/// <summary>
	/// One past the highest filled argument, or 0 when none is filled; populated {0,2} gives 3.
	/// </summary>
	int CurrentArgIndex => (argsPopulated.Count == 0 ? 0 : (argsPopulated[argsPopulated.Count - 1] + 1));

	void argTxt_TextChanged(object sender, EventArgs e) {
		// Skipped while Update fills the boxes, while the box handles a focus change, in compact
		// mode, or while a value is being set.
		if (ignoreChange || (sender is FormulaTextBox o && o.IsHandlingFocusState))
			return;
		if (CompactMode || IsSettingValue)
			return;

		// Uses activeIndex rather than the sender, so the caller depends on mta_GotFocus having
		// tracked the focused row.
		int idx = activeIndex;
		string txt = mta[idx].Text;
		int ofs = scrollAgr.Visible ? scrollAgr.Value : 0;
		int actualIndex = ofs + idx;
		args[actualIndex] = txt;
		var argsPopulated = this.argsPopulated;
		// A miss returns the complement of the insertion point: with {0,2} and index 1, the search
		// returns -2, and ~(-2) = 1 gives {0,1,2}; clearing a box removes its index.
		int foundIndex1 = argsPopulated.BinarySearch(actualIndex);
		bool isEmpty = string.IsNullOrEmpty(txt);
		if (foundIndex1 < 0 && !isEmpty)
			argsPopulated.Insert(~foundIndex1, actualIndex);
		else if (foundIndex1 >= 0 && isEmpty)
			argsPopulated.RemoveAt(foundIndex1);

		Update(false, true, true);
	}

	protected override void OnPropertyChanged(PropertyChangedEventArgs e) {
		base.OnPropertyChanged(e);

		// Leaving or entering compact mode re-reads the active box, so edits made in compact mode
		// reach args.
		if (e.PropertyName == "CompactMode")
			argTxt_TextChanged(this.ActiveTextBox, EventArgs.Empty);
	}

	internal override void ResetSettingValue() {
		base.ResetSettingValue();
		if (!CompactMode)
			argTxt_TextChanged(this.ActiveTextBox, EventArgs.Empty);
	}

	/// <summary>
	/// 取得 sender 所在的 ModelessTextBox 的文本及其在参数文本框中的行号.
	/// </summary>
	int GetArgTextboxIndex(object sender, out string txt) {
		Control c, t;

		c = (Control)sender;
		t = c.Parent;
		// Climbs from the inner text box through its parents to the ModelessTextBox that owns it;
		// an unknown owner maps to row 0.
		while (!(t is ModelessTextBox))
			t = t.Parent;
		txt = t.Text;

		for (int i = 0; i < mta.Length; i++) {
			if (mta[i] == t)
				return i;
		}
		return 0;
	}

	void SetArgsBuffer() {
		Function func;

		func = this.entry.Function;
		if (func == null)
			return;

		var agr = args;

		// The first call allocates MaxArgs empty slots; with no function, args stays null.
		int ca = func.MaxArgs;
		if (agr == null) {
			agr = new string[ca];
			args = agr;
			return;
		}

		// On a later call the buffer grows to MaxArgs when it is not longer than that, and the
		// first min(old length, MaxArgs) slots are cleared.
		int length = agr.Length;
		if (length <= ca)
			Array.Resize(ref agr, ca);
		GrapeCity.CalcEngine.ArrayHelper.Fill(agr, string.Empty, 0, Math.Min(length, ca));
	}

	void LoadArgList(ref SyntaxHighlightEntry entry, string formula) {
		string[] args = this.args;
		if (args == null || args.Length == 0)
			return;

		// Stops at the smaller of the parsed argument count and the buffer size, so extra parsed
		// arguments are dropped.
		int endIdx = Math.Min(entry.Count, args.Length);
		var argsPopulated = this.argsPopulated;
		if (argsPopulated == null) {
			argsPopulated = new List<int>(args.Length);
			this.argsPopulated = argsPopulated;
		}

		for (int i = 0; i < endIdx; i++) {
			SyntaxHighlightEntry child = entry[i];
			// An empty argument, such as the middle one in "F(1,,2)", has zero length and is left
			// unmarked.
			if (child.CharLength == 0)
				continue;

			// The text keeps its surrounding whitespace; for example, CharIndex 5, prefix 1,
			// length 2 and suffix 0 give Substring(4, 3). Indices are added in ascending order, so
			// the list stays sorted.
			int start = child.CharIndex - child.PrefixWhitespace;
			int length = child.CharLength + child.PrefixWhitespace + child.SuffixWhitespace;
			args[i] = formula.Substring(start, length);
			argsPopulated.Add(i);
		}
	}

	void LoadResources() {
		FarPoint.MultilingualResourcesManager resources = new FarPoint.MultilingualResourcesManager(typeof(FunctionArgumentsForm));
		this.btnOK.Text = resources.GetString("btnOK.Text");
		this.btnCancel.Text = resources.GetString("btnCancel.Text");
		this.Text = resources.GetString("this.Text");
		this.lbResult.Text = resources.GetString("Result.Text");
		// These three strings are shown later by Update and UpdateResult: for no arguments, for a
		// reference argument, and for an invalid evaluation.
		strNoArg = resources.GetString("NoArg.Text");
		argText = resources.GetString("ArgName");
		strInvalid = resources.GetString("Invalid.Text");
	}

	/// <summary>
	/// Builds the main table with five rows: the group box holding the argument list and the scroll
	/// bar, the description table, the divider, the result row, and the buttons. MakeFunctions runs
	/// before layout resumes so the argument rows exist when the layout first runs.
	/// </summary>
	void InitializeComponent() {
		this.lbValueFunc = new Label();
		this.lblEqualSymbol = new Label();
		this.lbDescFunc = new Label();
		this.lbDescArg = new Label();
		this.lbNameAgr = new Label();
		this.lbDivider = new Label();
		this.btnOK = new Button();
		this.btnCancel = new Button();
		this.tblFunctionDescription = new TableLayoutPanel();
		this.tblFunctionAgrDescription = new TableLayoutPanel();
		this.tblButtons = new TableLayoutPanel();
		this.tblMain = new TableLayoutPanel();
		this.grbFunction = new GroupBox();
		this.tblAgrList = new TableLayoutPanel();
		this.scrollAgr = new VScrollBar();
		this.tblFormulaResult = new TableLayoutPanel();
		this.lbResult = new Label();
		this.lblResultValue = new Label();
		this.tblFunctionDescription.SuspendLayout();
		this.tblFunctionAgrDescription.SuspendLayout();
		this.tblButtons.SuspendLayout();
		this.tblMain.SuspendLayout();
		this.grbFunction.SuspendLayout();
		this.tblFormulaResult.SuspendLayout();
		this.SuspendLayout();
		// 
		// lbValueFunc
		// 
		this.lbValueFunc.AutoEllipsis = true;
		this.lbValueFunc.AutoSize = true;
		this.lbValueFunc.Dock = DockStyle.Left;
		this.lbValueFunc.Name = "lbValueFunc";
		this.lbValueFunc.TabIndex = 1;
		this.lbValueFunc.Text = "Func Value";
		this.lbValueFunc.TextAlign = ContentAlignment.MiddleLeft;
		this.lbValueFunc.MaximumSize = new System.Drawing.Size(0, 34);
		// 
		// lblEqualSymbol
		// 
		this.lblEqualSymbol.AutoSize = true;
		this.lblEqualSymbol.TextAlign = ContentAlignment.MiddleLeft;
		this.lblEqualSymbol.Anchor = AnchorStyles.Left;
		this.lblEqualSymbol.Name = "lblEqualSymbol";
		this.lblEqualSymbol.TabIndex = 0;
		this.lblEqualSymbol.Text = "=";
		// 
		// lbDescFunc
		// 
		this.lbDescFunc.AutoSize = true;
		this.lbDescFunc.Dock = DockStyle.Fill;
		this.lbDescFunc.MinimumSize = new System.Drawing.Size(0, 34);
		this.lbDescFunc.Name = "lbDescFunc";
		this.lbDescFunc.TabIndex = 3;
		this.lbDescFunc.Text = "Returns the forecasted value ...";
		// 
		// lbDescArg
		// 
		this.lbDescArg.AutoSize = true;
		this.lbDescArg.Dock = DockStyle.Fill;
		this.lbDescArg.MinimumSize = new System.Drawing.Size(0, 51);
		this.lbDescArg.Name = "lbDescArg";
		this.lbDescArg.TabIndex = 5;
		this.lbDescArg.Text = "Function description...";
		// 
		// lbNameAgr
		// 
		this.lbNameAgr.AutoSize = true;
		this.lbNameAgr.Dock = DockStyle.Left;
		this.lbNameAgr.Name = "lbNameAgr";
		this.lbNameAgr.TabIndex = 4;
		this.lbNameAgr.Text = "Number1";
		this.lbNameAgr.TextAlign = ContentAlignment.MiddleRight;
		// 
		// lbDivider
		// 
		this.lbDivider.BorderStyle = BorderStyle.Fixed3D;
		this.lbDivider.Dock = DockStyle.Top;
		this.lbDivider.Name = "lbDivider";
		this.lbDivider.TabIndex = 6;
		this.lbDivider.Size = new System.Drawing.Size(81, 2);
		this.lbDivider.Text = "label3";
		// 
		// btnOK
		// 
		this.btnOK.Name = "btnOK";
		this.btnOK.TabIndex = 8;
		this.btnOK.Text = "OK";
		this.btnOK.Size = new System.Drawing.Size(75, 24);
		this.btnOK.UseVisualStyleBackColor = true;
		// 
		// btnCancel
		// 
		this.btnCancel.DialogResult = DialogResult.Cancel;
		this.btnCancel.Name = "btnCancel";
		this.btnCancel.TabIndex = 9;
		this.btnCancel.Text = "Cancel";
		this.btnCancel.Size = new System.Drawing.Size(75, 24);
		this.btnCancel.UseVisualStyleBackColor = true;
		// 
		// tblFunctionDescription
		// 
		this.tblFunctionDescription.AutoSize = true;
		this.tblFunctionDescription.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tblFunctionDescription.Dock = DockStyle.Fill;
		this.tblFunctionDescription.ColumnCount = 6;
		this.tblFunctionDescription.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		this.tblFunctionDescription.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblFunctionDescription.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblFunctionDescription.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblFunctionDescription.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblFunctionDescription.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		this.tblFunctionDescription.Controls.Add(this.lblEqualSymbol, 3, 0);
		this.tblFunctionDescription.Controls.Add(this.lbValueFunc, 4, 0);
		this.tblFunctionDescription.Controls.Add(this.lbDescFunc, 0, 1);
		this.tblFunctionDescription.Controls.Add(this.tblFunctionAgrDescription, 1, 2);
		this.tblFunctionDescription.SetColumnSpan(this.tblFunctionAgrDescription, 5);
		this.tblFunctionDescription.SetColumnSpan(this.lbDescFunc, 6);
		this.tblFunctionDescription.SetColumnSpan(this.lbValueFunc, 2);
		this.tblFunctionDescription.Name = "tblFunctionDescription";
		this.tblFunctionDescription.RowCount = 3;
		this.tblFunctionDescription.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblFunctionDescription.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblFunctionDescription.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblFunctionDescription.TabIndex = 11;
		this.tblFunctionDescription.Padding = new Padding(3);
		this.tblFunctionDescription.MaximumSize = new System.Drawing.Size(580, 0);
		// 
		// tblFunctionAgrDescription
		// 
		this.tblFunctionAgrDescription.AutoSize = true;
		this.tblFunctionAgrDescription.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tblFunctionAgrDescription.Dock = DockStyle.Fill;
		this.tblFunctionAgrDescription.ColumnCount = 2;
		this.tblFunctionAgrDescription.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblFunctionAgrDescription.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tblFunctionAgrDescription.Controls.Add(this.lbNameAgr, 0, 0);
		this.tblFunctionAgrDescription.Controls.Add(this.lbDescArg, 1, 0);
		this.tblFunctionAgrDescription.SetRowSpan(this.lbDescArg, 2);
		this.tblFunctionAgrDescription.Name = "tblFunctionAgrDescription";
		this.tblFunctionAgrDescription.RowCount = 2;
		this.tblFunctionAgrDescription.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblFunctionAgrDescription.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblFunctionAgrDescription.TabIndex = 12;
		// 
		// tblButtons
		// 
		this.tblButtons.AutoSize = true;
		this.tblButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tblButtons.Anchor = AnchorStyles.Right;
		this.tblButtons.ColumnCount = 3;
		this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
		this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblButtons.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblButtons.Controls.Add(this.btnOK, 1, 0);
		this.tblButtons.Controls.Add(this.btnCancel, 2, 0);
		this.tblButtons.RowCount = 1;
		this.tblButtons.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblButtons.Name = "tblButtons";
		this.tblButtons.TabIndex = 12;
		this.tblButtons.Margin = new Padding(0);
		// 
		// tblMain
		// 
		this.tblMain.AutoSize = true;
		this.tblMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tblMain.Dock = DockStyle.Fill;
		this.tblMain.ColumnCount = 1;
		this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblMain.Controls.Add(this.grbFunction, 0, 0);
		this.tblMain.Controls.Add(this.tblFunctionDescription, 0, 1);
		this.tblMain.Controls.Add(this.lbDivider, 0, 2);
		this.tblMain.Controls.Add(this.tblFormulaResult, 0, 3);
		this.tblMain.Controls.Add(this.tblButtons, 0, 4);
		this.tblMain.RowCount = 5;
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblMain.Name = "tblMain";
		this.tblMain.TabIndex = 13;
		// 
		// grbFunction
		// 
		this.grbFunction.Dock = DockStyle.Fill;
		this.grbFunction.AutoSize = true;
		this.grbFunction.MaximumSize = new System.Drawing.Size(580, 0);
		this.grbFunction.Controls.Add(this.tblAgrList);
		this.grbFunction.Controls.Add(this.scrollAgr);
		this.grbFunction.Name = "grbFunction";
		this.grbFunction.TabIndex = 11;
		this.grbFunction.TabStop = false;
		// 
		// tblAgrList
		// 
		this.tblAgrList.AutoSize = true;
		this.tblAgrList.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tblAgrList.Dock = DockStyle.Fill;
		this.tblAgrList.ColumnCount = 6;
		this.tblAgrList.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		this.tblAgrList.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblAgrList.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblAgrList.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblAgrList.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblAgrList.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
		this.tblAgrList.Name = "tblAgrList";
		this.tblAgrList.RowCount = 6;
		this.tblAgrList.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblAgrList.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblAgrList.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblAgrList.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblAgrList.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblAgrList.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
		this.tblAgrList.Margin = new Padding(0);
		this.tblAgrList.TabIndex = 10;
		// 
		// scrollAgr
		// 
		this.scrollAgr.Dock = DockStyle.Right;
		this.scrollAgr.LargeChange = 4;
		this.scrollAgr.Location = new System.Drawing.Point(56, 18);
		this.scrollAgr.Name = "scrollAgr";
		this.scrollAgr.MinimumSize = new System.Drawing.Size(20, 2);
		this.scrollAgr.TabIndex = 5;
		// 
		// tblFormulaResult
		// 
		this.tblFormulaResult.AutoSize = true;
		this.tblFormulaResult.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.tblFormulaResult.Dock = DockStyle.Fill;
		this.tblFormulaResult.ColumnCount = 2;
		this.tblFormulaResult.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblFormulaResult.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
		this.tblFormulaResult.Controls.Add(this.lbResult, 0, 0);
		this.tblFormulaResult.Controls.Add(this.lblResultValue, 1, 0);
		this.tblFormulaResult.RowCount = 1;
		this.tblFormulaResult.RowStyles.Add(new RowStyle(SizeType.AutoSize));
		this.tblFormulaResult.Name = "tblFormulaResult";
		this.tblFormulaResult.TabIndex = 13;
		this.tblFormulaResult.Margin = new Padding(0, 12, 0, 12);
		this.tblFormulaResult.MaximumSize = new System.Drawing.Size(580, 0);
		// 
		// lbResult
		// 
		this.lbResult.AutoSize = true;
		this.lbResult.Dock = DockStyle.Left;
		this.lbResult.TextAlign = ContentAlignment.MiddleLeft;
		this.lbResult.Name = "lbResult";
		this.lbResult.TabIndex = 7;
		this.lbResult.Text = "Formula result =";
		// 
		// lblResultValue
		// 
		this.lblResultValue.AutoEllipsis = true;
		this.lblResultValue.AutoSize = true;
		this.lblResultValue.Dock = DockStyle.Left;
		this.lblResultValue.Name = "lblResultValue";
		this.lblResultValue.TabIndex = 8;
		this.lblResultValue.Text = "Result value";
		this.lblResultValue.TextAlign = ContentAlignment.MiddleLeft;
		MakeFunctions();

		// 
		// FunctionArgumentsForm
		// 
		this.AcceptButton = this.btnOK;
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
		this.AutoScaleDimensions = new System.Drawing.SizeF(96, 96);
		this.AutoSize = true;
		this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		this.CancelButton = this.btnCancel;
		this.Controls.Add(this.tblMain);
		this.Name = "FunctionArgumentsForm";
		this.Text = "FunctionArgumentsForm";
		this.tblFunctionDescription.ResumeLayout(false);
		this.tblFunctionDescription.PerformLayout();
		this.tblFunctionAgrDescription.ResumeLayout(false);
		this.tblFunctionAgrDescription.PerformLayout();
		this.tblButtons.ResumeLayout(false);
		this.tblMain.ResumeLayout(false);
		this.tblMain.PerformLayout();
		this.grbFunction.ResumeLayout(false);
		this.grbFunction.PerformLayout();
		this.tblFormulaResult.ResumeLayout(false);
		this.tblFormulaResult.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	void MakeFunctions() {
		for (int k = 0; k < 5; k++) {
			ModelessTextBox m = this.mta[k] = new ModelessTextBox();
			Label l1 = this.nameLabels[k] = new Label();
			Label l2 = this.valueLabels[k] = new Label();
			Label l3 = this.equalLabels[k] = new Label();

			// In MakeLabel the equals label is passed as v and the value label as t.
			MakeLabel(k, l1, l3, m, l2);
		}
	}

//　示意布局
//	名称   文本框  =  值
	void MakeLabel(int idx, Label n, Label v, ModelessTextBox a, Label t) {
		// 名称
		n.AutoSize = true;
		n.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right);
		n.TabIndex = 0;
		n.TextAlign = ContentAlignment.MiddleRight;
		n.MinimumSize = new System.Drawing.Size(150, 0);
		// 等号
		v.AutoSize = true;
		v.TabIndex = 2;
		v.TextAlign = ContentAlignment.MiddleLeft;
		v.Anchor = AnchorStyles.Left;
		// 文本框
		a.AutoExcludeSheetName = true;
		a.AutoIncludeEqualSign = false;
		a.DisableText = "";
		a.FormulaAsRelative = false;
		a.IsCompact = false;
		a.LastText = "";
		a.TabIndex = 1;
		a.Size = new System.Drawing.Size(183, 22);
		a.Dock = DockStyle.Fill;
		// 值(实际的值, 而不是文本框中的公式表达式)
		t.AutoSize = true;
		t.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
		t.TabIndex = 3;
		t.TextAlign = ContentAlignment.MiddleLeft;
		t.AutoEllipsis = true;
		t.MaximumSize = new System.Drawing.Size(0, 34);
		
		// Column layout: the name spans columns 0 to 1, the box is in column 2, '=' is in column
		// 3, and the value spans columns 4 to 5.
		this.tblAgrList.SetColumnSpan(t, 2);
		this.tblAgrList.SetColumnSpan(n, 2);

		this.tblAgrList.Controls.Add(t, 4, idx);
		this.tblAgrList.Controls.Add(v, 3, idx);
		this.tblAgrList.Controls.Add(a, 2, idx);
		this.tblAgrList.Controls.Add(n, 0, idx);
	}

	/// <summary>
	/// force rebuilds the header and resets scrolling, refreshArgs rewrites the visible rows, and
	/// showFuncResult recomputes the function and formula results.
	/// </summary>
	void Update(bool force = false, bool refreshArgs = true, bool showFuncResult = true) {
		VScrollBar scrollbar = this.scrollAgr;
		SyntaxHighlightEntry currentEntry = this.entry;
		int fn = this.fn;
		var lp = spread.Workbook.WorkbookSet.LanguagePackage;

		Function func = currentEntry.Function;
		int optionalArgIndex = LanguagePackage.GetArgumentCount(func, 0, fn, out bool isVariableArguments);
		if (!isVariableArguments)
			optionalArgIndex = Math.Max(Math.Min(currentEntry.Count, func.MaxArgs), optionalArgIndex);
		else if (force && argsPopulated != null && argsPopulated.Count > 0) {
			var foundIndex1 = argsPopulated[argsPopulated.Count - 1];
			if (foundIndex1 >= optionalArgIndex) {
				// With force, a variable-argument function drops filled indices at or beyond the
				// returned count; for example, count 2 and {0,1,3} search for 2, get insertion
				// point 2, and keep {0,1}.
				int foundIndex = argsPopulated.BinarySearch(optionalArgIndex);
				if (foundIndex < 0)
					foundIndex = ~foundIndex;
				argsPopulated.RemoveRange(foundIndex, argsPopulated.Count - foundIndex);
			}
		}

		int oldmax = this.lastArgCount;
		int minArgsCount = LanguagePackage.GetMinimumArgumentCount(func, fn);
		// The row count never falls below the previous call's count.
		int maxArgsCount = Math.Max(oldmax, Math.Max(optionalArgIndex, minArgsCount));

		bool t;

		if (force) {
			if (func == null) {
				tblAgrList.Visible = t = tblFunctionDescription.Visible = false;
				lblEqualSymbol.Visible = t;
				return;
			}
			if (maxArgsCount != 0) {
				tblAgrList.Visible = t = tblFunctionDescription.Visible = true;
				lblEqualSymbol.Visible = t;
				// The list height is sized for at most five rows, even when the function takes
				// more.
				ResizeDescArea(Math.Min(func.MaxArgs, 5));
			}
			grbFunction.Text = lp.GetName(func);
			lbDescFunc.Text = lp.GetDescription2(func);
			lbDescFunc.Visible = !string.IsNullOrEmpty(lbDescFunc.Text);
			scrollbar.Value = 0;
		}

		int pad = 0;
		int curArgIndex = this.activeIndex;
		SpreadWorksheet2 worksheet = (startSheet ?? spread.ActiveSheet).Worksheet;

		// A function with no arguments hides the list, removes the group box, sizes the
		// description to its unwrapped text width, and fixes the first column at 18 pixels scaled
		// for DPI.
		if (maxArgsCount == 0) {
			tblAgrList.Visible = grbFunction.Visible = lblEqualSymbol.Visible = lbNameAgr.Visible = lbValueFunc.Visible = false;
			lbDescArg.Text = strNoArg;
			this.tblMain.Controls.Remove(this.grbFunction);
			var s = TextRenderer.MeasureText(this.lbDescFunc.Text, this.lbDescFunc.Font, new Size(int.MaxValue, 0), TextFormatFlags.WordBreak | TextFormatFlags.NoPrefix);
			this.lbDivider.Width = this.lbDescFunc.Width = s.Width;
			this.tblFunctionDescription.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, (int)(18 * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor));
			lbValueFunc.Text = lbNameAgr.Text = string.Empty;
			UpdateResult(lblResultValue, FunctionText, worksheet, ValueType.Empty, 0, 0);

			return;
		}

		tblAgrList.Visible = true;
		// When focus sits on the last shown row of a fixed-argument function with fewer than five
		// rows, one row is added. Example: count 2 and row 1 give pad 2 and count 3, so only row 2
		// is written unless forced.
		if (maxArgsCount < maxArgs && !isVariableArguments && curArgIndex + 1 == maxArgsCount) {
			pad = force ? 0 : maxArgsCount;
			refreshArgs = true;
			++maxArgsCount;
		}
		// The scroll bar appears only for more than five rows. For 7 arguments, Maximum is 5 and
		// with LargeChange 4 the reachable values are 0 to 2, showing arguments 0 to 4 through 2
		// to 6.
		if (maxArgsCount >= maxArgs) {
			if (!isVariableArguments)
				maxArgsCount = func.MaxArgs;
			scrollbar.Visible = maxArgsCount > maxArgs;
			scrollbar.Maximum = maxArgsCount - 2;
		}
		else
			scrollbar.Visible = false;

		// 滚动条偏移量
		int ofs = scrollbar.Visible ? scrollbar.Value : 0;

		// 显示的最大参数行数
		int endIndex = Math.Min(maxArgsCount, maxArgs);

		string[] args = this.args;
		ModelessTextBox[] textBoxes = this.mta;
		Label[] values = this.valueLabels;
		Label[] names = this.nameLabels;
		Label[] equals = this.equalLabels;

		if (refreshArgs) {
			Font font = boldFont;
			Font normal = normalFont;
			ignoreChange = true;
			for (int i = pad; i < endIndex; i++) {
				int arg_index = ofs + i;
				Label nameLabel = names[i];

				nameLabel.Text = TitleCase(lp.GetArgumentName(func, arg_index, optionalArgIndex, fn));
				// Required arguments, those below the minimum count, get bold names.
				nameLabel.Font = arg_index < minArgsCount ? font : normal;
				equals[i].Text = "=";
				var v = args[arg_index];
				textBoxes[i].Text = v;
				// An empty argument shows its expected type name in gray instead of a value.
				if (string.IsNullOrEmpty(v)) {
					var argType = lp.GetArgumentType(func, arg_index, optionalArgIndex, fn);
					var t1 = values[i];
					t1.Text = lp.GetArgumentTypeName(argType);
					SetResultLabelStyle(t1, false, System.Drawing.Color.Gray);
				}
				else {
					var argType = lp.GetArgumentType(func, arg_index, optionalArgIndex, fn);
					UpdateResult(values[i], v, worksheet, argType, arg_index, Math.Max(CurrentArgIndex, minArgsCount));
				}
			}
			ignoreChange = false;

			if (showFuncResult) {
				var lst = this.argsPopulated;
				if (lst.Count > 0) {
					UpdateResult(lbValueFunc, FunctionText, worksheet, ValueType.Empty, ofs, Math.Max(CurrentArgIndex, minArgsCount));
					lbValueFunc.Text = lbValueFunc.Text;
					string text;
					CalcError ce;
					// The result label's style comes from UpdateResult, but its text is then
					// replaced with the validation text of the full FormulaText.
					ValidateNamedRangesOnExecute(FormulaText, worksheet, ValueType.Empty, out text, out ce, ofs, optionalArgIndex);
					UpdateResult(lblResultValue, FunctionText, worksheet, ValueType.Empty, ofs, Math.Max(CurrentArgIndex, minArgsCount));
					lblResultValue.Text = text;
				}
				else {
					lbValueFunc.Text = string.Empty;
					SetResultLabelStyle(lbValueFunc, false, DefaultForeColor);
					lblResultValue.Text = string.Empty;
					SetResultLabelStyle(lblResultValue, false, DefaultForeColor);
				}
			}
		}

		lbNameAgr.Text = names[curArgIndex].Text;
		// The description uses the argument index, which is the scroll offset plus the focused
		// row.
		lbDescArg.Text = lp.GetArgumentDescription(func, ofs + curArgIndex, fn);

		// Row 0 is never hidden; rows from endIndex onward are hidden.
		for (int i = 1; i < maxArgs; i++) {
			values[i].Visible = equals[i].Visible = names[i].Visible = textBoxes[i].Visible = i < endIndex;
		}

		lastArgCount = maxArgsCount;

		// On force, the measured widths of the argument list are frozen as absolute widths in both
		// tables, so the description lines up with the argument rows.
		if (force && maxArgsCount != 0) {
			var g = this.tblAgrList.GetColumnWidths();
			var l = this.tblAgrList.ColumnCount;
			this.tblFunctionDescription.ColumnCount = l;
			for (int i = 0; i < l; i++) {
				tblFunctionDescription.ColumnStyles[i] = new ColumnStyle(SizeType.Absolute, g[i]);
				tblAgrList.ColumnStyles[i] = new ColumnStyle(SizeType.Absolute, g[i]);
			}
		}
	}

	/// <summary>
	/// 将函数参数表达式作为函数公式来展示结果
	/// </summary>
	void UpdateResult(Label result, string formula, SpreadWorksheet2 worksheet, ValueType argType = ValueType.Empty, int startIdx = 0, int argCount = 0) {
		// The function's argument type picks the display. Formula-like types are evaluated, and
		// Formula evaluates the whole FunctionText instead of the given text. A failure shows
		// strInvalid in error style, Reference shows argText, and any other type leaves the label
		// unchanged.
		var type = this.entry.Function.GetArgumentType(startIdx, argCount);
		switch (type) {
			case ArgumentType.IdentifierOrFormula:
			case ArgumentType.Error:
			case ArgumentType.Formula: {
				if (type == ArgumentType.Formula)
					formula = FunctionText;
				string str;
				CalcError error;
				if (ValidateNamedRangesOnExecute(formula, worksheet, argType, out str, out error, startIdx, argCount)) {
					result.Text = str;
					SetResultLabelStyle(result, error != 0, DefaultForeColor);
				} else {
					result.Text = strInvalid;
					SetResultLabelStyle(result, true, DefaultForeColor);
				}
				break;
			}
			case ArgumentType.Reference: {
				result.Text = argText;
				SetResultLabelStyle(result, false, DefaultForeColor);
				break;
			}
		}
	}

	/// <summary>
	/// Error style is red and bold; otherwise the label gets the given color and the normal font.
	/// </summary>
	void SetResultLabelStyle(Label l, bool error, Color fore) {
		if (error) {
			l.ForeColor = Color.Red;
			l.Font = boldFont;
		}
		else {
			l.ForeColor = fore;
			l.Font = normalFont;
		}
	}

	ValueType GetArgumentTypeFromResult(object resultType) {
		// Maps a result object by its shape: a tuple is classified by the type of its first item,
		// and a bare string is Text.
		switch (resultType) {
			case Tuple<bool, string, string> t:
				return ValueType.Logical;

			case Tuple<int, string, string> t:
				return ValueType.Reference;

			case Tuple<string, string, string> t:
				return ValueType.Text;

			case string t:
				return ValueType.Text;

			case Tuple<CalcError, string, string> t:
				return ValueType.Error;

			default:
				return ValueType.Empty;
		}
	}

	//字符串首字符改为大写
	string TitleCase(string str) {
		if (string.IsNullOrEmpty(str))
			return string.Empty;
		// Only the first character is uppercased, using the invariant culture; "number1" becomes
		// "Number1".
		var l = str[0].ToString().ToUpperInvariant();
		return l + str.Substring(1);
	}

	/// <summary>
	/// Compares two entries recursively: the same function, span and child count, with every child
	/// equal. Two null functions are equal, and one null against a non-null is not.
	/// </summary>
	bool AreEqual(ref SyntaxHighlightEntry left, ref SyntaxHighlightEntry right) {
		Function leftFunc;
		Function rightFunc;

		leftFunc = left.Function;
		rightFunc = right.Function;
		if (leftFunc == null)
			return rightFunc == null;
		else if (rightFunc == null)
			return leftFunc == null;

		if (leftFunc.Equals(rightFunc) && left.CharIndex == right.CharIndex && left.CharLength == right.CharLength && left.Count == right.Count) {
			for (int count = left.Count, i = 0; i < count; ++i) {
				SyntaxHighlightEntry child = left[i];
				SyntaxHighlightEntry child1 = right[i];
				if (!AreEqual(ref child, ref child1))
					return false;
			}

			return true;
		}
		else
			return false;
	}

	protected override bool ProcessDialogKey(Keys keyData) {
		// Tab without Ctrl or Alt moves between argument rows, scrolling at the top and bottom
		// edges; otherwise the default dialog handling applies.
		if ((keyData & Keys.KeyCode) == Keys.Tab && (keyData & (Keys.Control | Keys.Alt)) == 0)
		{
			int idx = this.activeIndex;
			VScrollBar c = this.scrollAgr;

			if ((keyData & Keys.Shift) != 0)
			{
				// Focus outside the active row falls back to normal Tab behavior.
				if (!mta[idx].ContainsFocus)
					return base.ProcessDialogKey(keyData);

				if (idx == 0)
				{
					// Shift+Tab on the top row scrolls back one argument if it can; at offset 0 it
					// leaves the list.
					if (c.Value > 0)
						c.Value = c.Value - 1;
					else
						return base.ProcessDialogKey(keyData);
				}
				else
				{
					activeIndex = idx - 1;
					mta[idx - 1].Focus();
					mta[idx - 1].TextBox.SelectAll();
				}
			}
			else
			{
				Function func = this.entry.Function;
				if (func == null)
					return base.ProcessDialogKey(keyData);

				// cur becomes the argument index just after the focused one: offset 0 and row 2
				// give 3.
				int cur = c.Visible ? c.Value : 0;
				cur += idx + 1;
				bool isVariableArguments;
				int argumentCount = LanguagePackage.GetArgumentCount(func, cur + 1, this.fn, out isVariableArguments);
				// 相当于滚到最后一个参数位置了
				if (idx == 4)
				{
					// On the last visible row, the list scrolls only if the function takes more
					// than cur arguments; for example, offset 0 and row 4 give cur 5, so a
					// function with 5 arguments lets Tab leave.
					if (argumentCount <= cur)
						return base.ProcessDialogKey(keyData);

					// 显示下一行
					c.Value = c.Value + 1;
				}
				else
				{
					if ((idx = idx + 1) >= argumentCount)
						return base.ProcessDialogKey(keyData);

					activeIndex = idx;
					mta[idx].Focus();
					mta[idx].TextBox.SelectAll();
				}
			}

			// The visible rows are redrawn without recomputing the function result, and returning
			// true consumes the key.
			Update(false, true, false);
			return true;
		}

		return base.ProcessDialogKey(keyData);
	}

	internal override void ExitCompactMode() {
		// Text changes raised while the base leaves compact mode are ignored, and the flag's
		// previous value is restored afterward.
		bool isChanged = ignoreChange;
		ignoreChange = true;
		base.ExitCompactMode();
		ignoreChange = isChanged;
	}

	protected override void OnFormClosed(FormClosedEventArgs e) {
		base.OnFormClosed(e);

		RalraNo s = spread;
		// Focus returns to the spread unless it is in edit mode, as OnClosed leaves it after a
		// successful OK.
		if (!s.EditMode)
			s.Focus();
	}

	protected override void Dispose(bool disposing) {
		if (disposing) {
			components?.Dispose();
			// Both fonts were created in the constructor, so they are disposed here along with the
			// form.
			this.normalFont.Dispose();
			this.boldFont.Dispose();
		}
		base.Dispose(disposing);
	}
}
