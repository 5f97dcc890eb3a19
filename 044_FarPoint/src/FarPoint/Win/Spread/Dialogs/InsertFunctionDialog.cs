/*
 * Provides two Windows Forms dialogs for a spreadsheet control. InsertFunctionDialog builds one
 * list of IntelliSense entries from the active sheet. It fills a list box from that list, either
 * by category through ShowFunctions or by search text through btnGo_Click, and UpdateDescription
 * shows the signature and description of the selected entry. When OK is pressed it records the
 * entry, and for overloaded functions it also records an argument index taken from a second
 * dialog. InsertOptionsForm shows insert or delete shift choices and turns the chosen index into
 * an InsertShiftDirection or a DeleteShiftDirection in Result.
 */
using System;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using FarPoint;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Localization;
using static GrapeCity.Spreadsheet.UI.IntelliSenseItems;

/// <summary>
/// Modal picker whose outcome is read through DialogResult, SelectedEntry and ArgumentIndex after
/// it closes.
/// </summary>
internal class InsertFunctionDialog : Form
{
    /// <summary>
    /// The function category identifier for "All"
    /// </summary>
    private const GrapeCity.CalcEngine.FunctionCategory CategoryAll = (GrapeCity.CalcEngine.FunctionCategory)256 - 1;
    
    /// <summary>
    /// The FarPoint.Win.Spread.RalraNo instance that the function will be inserted into.
    /// </summary>
    private RalraNo _spread;
    /// <summary>
    /// The intellisense item list.
    /// </summary>
    private IntelliSenseItems _entries;
    /// <summary>
    /// The selected function name.
    /// </summary>
    private Entry _functionEntry;

    /// <summary>
    /// Gets the selected argument index.
    /// </summary>
    internal int ArgumentIndex { get; private set; }

    /// <summary>
    /// Initializes a new instance of the InsertFunctionDialog class.
    /// </summary>
    public InsertFunctionDialog(RalraNo spread, GrapeCity.CalcEngine.FunctionCategory category = CategoryAll)
    {
        // Must run before InitializeText, which writes text into the controls created here and
        // fills the category combo box.
        InitializeComponent();
        InitializeText();
        // adjust the size of the search box to be the same size as expected for 2 lines
        int border = (int)Math.Round(SystemInformation.BorderSize.Height * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor * 4f, MidpointRounding.AwayFromZero) + 3 /* padding */;
        // Sizes the multiline search box to two text lines plus the scaled border. For example, a
        // border height of 1 at scale factor 1 gives round(4) + 3 = 7, so a 13 px font yields 2 *
        // 13 + 7 = 33.
        this._txtFunction.Height = 2 * this._txtFunction.Font.Height + border;

        _spread = spread;

        // The combo box already holds the All item at index 0 from InitializeText, so the search
        // starts at 1. If no item matches, the combo box stays on All, but ShowFunctions below
        // still filters by the requested category.
        if (category != CategoryAll)
        {
            // set category to initial value if not all category
            for (int i = 1, n = _comboBox1.Items.Count; i < n; i++)
            {
                if (((Tuple<GrapeCity.CalcEngine.FunctionCategory, string>)_comboBox1.Items[i]).Item1 == category)
                {
                    // The SelectedIndexChanged handler is not attached yet, so this does not call
                    // ShowFunctions; _entries is still null at this point.
                    _comboBox1.SelectedIndex = i;
                    break;
                }
            }
        }

        // add event handler
        _comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
        // Focus on the search box makes Enter trigger Go, and leaving it makes Enter trigger OK.
        _txtFunction.GotFocus += txtFunction_GotFocus;
        _txtFunction.LostFocus += txtFunction_LostFocus;
        _listBoxFunction.SelectedIndexChanged += listBoxFunction_SelectedIndexChanged;

        // Built once from the active sheet. Every later listing, search and description works from
        // this same list.
        _entries = IntelliSenseItems.Create(_spread.Workbook.ActiveSheet, null, null, null, true, false, false);

        // Called explicitly because no selection change has fired the combo box handler.
        ShowFunctions(category);
    }

    /// <summary>
    /// Initializes the string resources for the display text.
    /// </summary>
    private void InitializeText()
    {
        // Kept in a field because btnGo_Click later reads the prompt string shown when no function
        // matches.
        mResMgr = new MultilingualResourcesManager(typeof(InsertFunctionDialog));

        Text = mResMgr.GetString("Title");

        //lblSearch
        _lblSearch.Text = mResMgr.GetString("Search");

        //lblCategory
        _lblCategory.Text = mResMgr.GetString("SelectCategorys");

        //lblSelecAFunction
        _lblSelecAFunction.Text = mResMgr.GetString("SelectFunction");

        //btnGo
        _btnGo.Text = mResMgr.GetString("Go");

        //btnOk
        _btnOk.Text = mResMgr.GetString("Ok");

        //btnCancel
        _btnCancel.Text = mResMgr.GetString("Cancel");

        // add combo box items
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(CategoryAll, mResMgr.GetString("All")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Financial, mResMgr.GetString("Financial")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.DateTime, mResMgr.GetString("DateTime")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.MathTrig, mResMgr.GetString("MathTrig")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Statistical, mResMgr.GetString("Statistical")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.LookupReference, mResMgr.GetString("LookupReference")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Database, mResMgr.GetString("Database")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Text, mResMgr.GetString("Text")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Logical, mResMgr.GetString("Logical")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Information, mResMgr.GetString("Information")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Engineering, mResMgr.GetString("Engineering")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Compatibility, mResMgr.GetString("Compatibility")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Web, mResMgr.GetString("Web")));
        _comboBox1.Items.Add(new Tuple<GrapeCity.CalcEngine.FunctionCategory, string>(GrapeCity.CalcEngine.FunctionCategory.Custom, mResMgr.GetString("Custom")));
        // Each item is a (category, localized name) tuple: the name is displayed, and the handlers
        // cast SelectedItem back to the tuple to read the category.
        _comboBox1.DisplayMember = "Item2";
        _comboBox1.ValueMember = "Item1";
        // Set before the handler is attached in the constructor, so it only chooses the initial
        // item.
        _comboBox1.SelectedIndex = 0;

        // search textbox
        _txtFunction.Text = mResMgr.GetString("TextGui");
        // The prompt text is selected so that typing replaces it.
        _txtFunction.Focus();
        _txtFunction.SelectAll();

        // Both labels stay empty until UpdateDescription runs for a selected entry.
        _lblFunction.Text = string.Empty;
        _lblFunctionDescription.Text = string.Empty;
    }

    /// <summary>
    /// Sets the accept button to OK button.
    /// </summary>
    private void txtFunction_LostFocus(object sender, EventArgs e)
    {
        AcceptButton = _btnOk;
    }

    /// <summary>
    /// Sets the accept button to Go button.
    /// </summary>
    private void txtFunction_GotFocus(object sender, EventArgs e)
    {
        AcceptButton = _btnGo;
    }

    /// <summary>
    /// Updates the function description.
    /// </summary>
    private void UpdateDescription(Entry entry)
    {
        var workbook = _spread.Workbook;
        // The formula engine is asked first. A function it returns unattached is replaced by the
        // custom function resolver's result, the same fallback that ShowFunctions and btnGo_Click
        // use.
        var function = workbook.FormulaEngine.GetFunction(entry.Name);
        if (!function.IsAttached)
            function = _spread.CustomFunctionResolver.Resolve(entry.Name);
        
        // When the resolver gives null, the labels keep whatever text they showed before.
        if (function != null)
        {
            string name;
            int overload = LanguagePackage.GetOverloads(function);
            // With several overloads, no single argument list applies, so only the name followed
            // by "(...)" is shown.
            if (overload > 1)
            {
                name = entry.Name + "(...)";
            }
            else
            {
                // Builds the signature text from argument 0 up to MaxArgs. The replacements then
                // drop brackets and tighten separators, so a text such as "F(a, [b])" becomes
                // "F(a,b)".
                var i = GetFunctionIntelliSense(workbook, function, 0, function.MaxArgs, GrapeCity.Spreadsheet.Font.Empty, true, "...");
                name = i.Text.Text;
                name = name.Replace("[", string.Empty);
                name = name.Replace("]", string.Empty);
                name = name.Replace(", ", ",");
            }

            _lblFunction.Text = name;
            // The description comes from the workbook set's language package, so it follows the
            // workbook's language.
            _lblFunctionDescription.Text = _spread.Workbook.WorkbookSet.LanguagePackage.GetDescription(function);
        }
    }

    /// <summary>
    /// Handles the Click event of the listBoxFunction.
    /// Changes the function description when the item is selected.
    /// </summary>
    private void listBoxFunction_SelectedIndexChanged(object sender, EventArgs e)
    {
        // when the index is changed, update the FunctionDescription
        UpdateDescription((Entry)_listBoxFunction.Items[_listBoxFunction.SelectedIndex]);
    }

    /// <summary>
    /// Handles the SelectedIndexChanged event of the comboBox1.
    /// Changes the function list if a category is selected.
    /// </summary>
    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Items are always the tuples added in InitializeText, so the cast holds for any
        // selection.
        var comboBoxCategory = (Tuple<GrapeCity.CalcEngine.FunctionCategory, string>)_comboBox1.SelectedItem;
        var category = comboBoxCategory.Item1;
        ShowFunctions(category);
    }

    /// <summary>
    /// Shows the functions of the specified category in the list box.
    /// </summary>
    private void ShowFunctions(GrapeCity.CalcEngine.FunctionCategory category)
    {
        var items = _listBoxFunction.Items;
        // Clearing first makes both branches replace the list rather than append to it.
        items.Clear();
        var list = _entries;
        var n = list.Count;
        if (n > 0)
        {
            var workbook = _spread.Workbook;
            // The All category copies every entry in its original order without looking any
            // function up.
            if (category == CategoryAll)
            {
                for (int i = 0; i < n; i++)
                    items.Add(list[i]);
            }
            else
            {
                for (int i = 0; i < n; i++)
                {
                    var entry = list[i];
                    var fh = workbook.FormulaEngine.GetFunction(entry.Name);
                    // Functions the formula engine does not know are looked up through the custom
                    // function resolver before their category is compared.
                    if (!fh.IsAttached)
                        fh = _spread.CustomFunctionResolver.Resolve(entry.Name);
                    // Entries whose function resolves to null, or whose category differs, are
                    // skipped.
                    if (fh != null && fh.Category == category)
                        items.Add(entry);
                }
            }
            // Selects and describes the first entry. When nothing matches, the list stays empty
            // and the labels keep their previous text.
            if (items.Count > 0)
            {
                _listBoxFunction.SelectedIndex = 0;
                UpdateDescription((Entry)items[0]);
            }
        }
    }

    /// <summary>
    /// Runs after the form is shown, once labels have auto-sized and been scaled. It places the
    /// combo box 5 px right of the category label and makes its right edge one pixel past the
    /// search box. For example, a label Right of 112 gives x = 117, and a search box Right of 322
    /// gives a width of 206.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        var x = _lblCategory.Right + 5;
        _comboBox1.Left = x;
        _comboBox1.Width = _txtFunction.Right - x + 1;
    }

    /// <summary>
    /// Handles the Click event of the btnGo.
    /// Displays the functions in the list box by the input text.
    /// </summary>
    private void btnGo_Click(object sender, System.EventArgs e)
    {
        var spread = _spread;
        var book = spread.Workbook;
        var langPack = book.WorkbookSet.LanguagePackage;

        // Resetting to All runs ShowFunctions through the handler, so the list is cleared below
        // only after this line.
        _comboBox1.SelectedIndex = 0;

        var items = _listBoxFunction.Items;
        var entries = _entries;
        items.Clear();
        var n = entries.Count;
        // k counts entries placed at the front (exact and prefix name matches); m counts other
        // name matches that follow them. Description and argument matches are appended after both
        // groups.
        int k = 0, m = 0;
        if (n > 0)
        {
            // With empty text, IndexOf returns 0 for every name, so each entry counts as a prefix
            // match and the list keeps its original order.
            var text = _txtFunction.Text.Trim();
            // True when the text contains any character with a code of 127 or less.
            var hasLatinChar = text.Any(c => c <= 127);
            for (int i = 0; i < n; i++)
            {
                var entry = entries[i];
                var name = entry.Name;
                // Exact name matches go to position 0. Tracing "SUM" over DSUM, SUM, SUMIF: DSUM
                // goes to k + m = 0 (m = 1), SUM to 0 (k = 1), and SUMIF to k = 1, which gives
                // SUM, SUMIF, DSUM.
                if (string.Equals(name, text, StringComparison.InvariantCultureIgnoreCase))
                {
                    items.Insert(0, entry);
                    k++;
                    continue;
                }

                var index = name.IndexOf(text, StringComparison.InvariantCultureIgnoreCase);
                if (index >= 0)
                {
                    // Prefix matches go after exact matches and earlier prefix matches; other
                    // substring matches go after all prefix matches, each group keeping list
                    // order.
                    if (index == 0)
                        items.Insert(k++, entry);
                    else
                        items.Insert(k + m++, entry);
                    continue;
                }

                var fh = book.FormulaEngine.GetFunction(name);
                if (!fh.IsAttached)
                    fh = spread.CustomFunctionResolver.Resolve(name);

                // This signature text, built with at most one argument, is also searched at each
                // later stage.
                var date = GetFunctionIntelliSense(book, fh, 0, 1, GrapeCity.Spreadsheet.Font.Empty, true, "...");
                bool found;
                // For a non-English workbook, text containing an ASCII character is compared with
                // the English description; otherwise the workbook's own description is used. Name
                // matching above ignores case by invariant culture, while these checks use the
                // current culture.
                if (langPack != LanguagePackage.English && hasLatinChar)
                {
                    found = LanguagePackage.English.GetDescription(fh).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) != -1
                        || date.Text.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) != -1;
                }
                else
                {
                    found = langPack.GetDescription(fh).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) != -1
                        || date.Text.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) != -1;
                }

                if (found)
                {
                    items.Add(entry);
                    continue;
                }

                // Last stage: searches argument descriptions. The argument count is computed for
                // overload 0 and then used for every overload.
                var languagePackage = spread.Workbook.WorkbookSet.LanguagePackage;
                var overloads = LanguagePackage.GetOverloads(fh);
                int argumentCount;
                bool repeatArgs;
                argumentCount = LanguagePackage.GetArgumentCount(fh, 0, overloads, out repeatArgs);
                
                bool break1 = false;
                for (int overloadIndex = 0; overloadIndex < overloads; overloadIndex++)
                {
                    for (int argIndex = 0; argIndex < argumentCount; argIndex++)
                    {
                        string argDescription;
                        argDescription = languagePackage.GetArgumentDescription(fh, argIndex, overloadIndex);
                        if (argDescription.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) != -1
                            || date.Text.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            items.Add(entry);
                            // break1 ends both loops after the first hit, so each entry is added
                            // at most once.
                            break1 = true;
                            break;
                        }
                    }
                    if (break1)
                        break;
                }
            }

            // On a match, focus moves to the list and OK becomes the accept button, so Enter
            // confirms the first result.
            if (items.Count > 0)
            { 
                _listBoxFunction.SelectedIndex = 0;
                UpdateDescription((Entry)items[0]);

                _listBoxFunction.Focus();
                ActiveControl = _listBoxFunction;
                AcceptButton = _btnOk;
            }
            else
            {
                // Without matches, the search box shows a prompt string, selected so the next
                // typing replaces it. When _entries is empty, none of this runs and the list stays
                // cleared.
                _txtFunction.Text = mResMgr.GetString("YourQuestion");
                _txtFunction.Focus();
                _txtFunction.SelectAll();
            }
        }
    }

    /// <summary>
    /// Gets the selected function name.
    /// </summary>
    public Entry SelectedEntry
    {
        // Holds the entry stored by btnOk_Click, Entry.Invalid after Cancel, or the field's
        // default if neither ran.
        get
        {
            return _functionEntry;
        }
    }

    /// <summary>
    /// Handles the Click event of the btnOk.
    /// Closes the dialog if the function name is selected.
    /// </summary>
    private void btnOk_Click(object sender, EventArgs e)
    {
        var listBox = _listBoxFunction;
        // With no selection, the dialog closes as Cancel and leaves the stored entry unchanged.
        if (listBox.SelectedIndex >= 0)
        {
            var func = (Entry)_listBoxFunction.Items[_listBoxFunction.SelectedIndex];
            _functionEntry = func;

            var wb = _spread.Workbook;
            var f = wb.FormulaEngine.GetFunction(func.Name);
            // This fallback to the resolver depends on a name mismatch, not on IsAttached as in
            // the other lookups.
            if (f.Name != func.Name)
                f = _spread.CustomFunctionResolver.Resolve(func.Name);

            var overloads = LanguagePackage.GetOverloads(f);
            // For overloaded functions, this dialog hides while SelectArgumentsDialog runs, owned
            // by the spread's form. Cancelling it cancels this dialog too, even though the entry
            // has already been stored.
            if (overloads > 1)
            {
                var argumentsDialog = new SelectArgumentsDialog(_spread, f);
                Hide();
                if (argumentsDialog.ShowDialog(_spread.FindForm()) != DialogResult.OK)
                {
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
                // ArgumentIndex is assigned only on this path; for single-overload functions it
                // keeps its previous value.
                ArgumentIndex = argumentsDialog.SelectedArgumentIndex;
            }
            // The designer gives the OK button a DialogResult of Cancel, so the OK result is
            // assigned here explicitly.
            DialogResult = DialogResult.OK;
            Close();
            return;
        }
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Handles the Click event of the btnCancel.
    /// Closes the dialog.
    /// </summary>
    private void btnCancel_Click(object sender, EventArgs e)
    {
        // Marks the result as invalid so callers reading SelectedEntry see that no function was
        // chosen.
        _functionEntry = Entry.Invalid;
        DialogResult = DialogResult.Cancel;
        Close();
    }


    /// <summary>
    /// Handles the DoubleClick event of the listBoxFunction.
    /// Inserts the selected function name to the spread.
    /// </summary>
    private void listBoxFunction_DoubleClick(object sender, EventArgs e)
    {
        // The mouse position is converted from screen to form coordinates and then shifted by the
        // list box location into list box coordinates. A double-click on empty space below the
        // items returns a negative index and is ignored.
        var mousePosition = PointToClient(Control.MousePosition);
        mousePosition.Offset(-_listBoxFunction.Location.X, -_listBoxFunction.Location.Y);
        var selectedIndex = _listBoxFunction.IndexFromPoint(mousePosition);
        if (selectedIndex >= 0)
            btnOk_Click(null, EventArgs.Empty);
    }

    #region Dispose

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // Disposes the component container only on an explicit dispose; controls are released by
        // the base form.
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Positions and sizes are in 96 DPI units; AutoScaleMode.Dpi scales them to the current
    /// display.
    /// </summary>
    private void InitializeComponent()
    {
        this._btnOk = new System.Windows.Forms.Button();
        this._btnCancel = new System.Windows.Forms.Button();
        this._lblSearch = new System.Windows.Forms.Label();
        this._txtFunction = new System.Windows.Forms.TextBox();
        this._btnGo = new System.Windows.Forms.Button();
        this._lblCategory = new System.Windows.Forms.Label();
        this._comboBox1 = new System.Windows.Forms.ComboBox();
        this._lblSelecAFunction = new System.Windows.Forms.Label();
        this._listBoxFunction = new System.Windows.Forms.ListBox();
        this._lblFunction = new System.Windows.Forms.Label();
        this._lblFunctionDescription = new System.Windows.Forms.Label();
        this._panel1 = new System.Windows.Forms.Panel();
        this.SuspendLayout();
        // 
        // btnOk
        // 
        this._btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btnOk.Location = new System.Drawing.Point(257, 308);
        this._btnOk.Name = "btnOk";
        this._btnOk.Size = new System.Drawing.Size(74, 24);
        this._btnOk.TabIndex = 10;
        this._btnOk.Text = "OK";
        this._btnOk.UseVisualStyleBackColor = true;
        this._btnOk.Click += new System.EventHandler(this.btnOk_Click);
        // 
        // btnCancel
        // 
        this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btnCancel.Location = new System.Drawing.Point(341, 308);
        this._btnCancel.Name = "btnCancel";
        this._btnCancel.Size = new System.Drawing.Size(74, 24);
        this._btnCancel.TabIndex = 11;
        this._btnCancel.Text = "Cancel";
        this._btnCancel.UseVisualStyleBackColor = true;
        this._btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
        // 
        // lblSearch
        // 
        this._lblSearch.AutoSize = true;
        this._lblSearch.Location = new System.Drawing.Point(7, 6);
        this._lblSearch.Name = "lblSearch";
        this._lblSearch.Size = new System.Drawing.Size(109, 13);
        this._lblSearch.TabIndex = 0;
        this._lblSearch.Text = "&Search for a function:";
        // 
        // txtFunction
        // 
        this._txtFunction.Location = new System.Drawing.Point(15, 23);
        this._txtFunction.Margin = new System.Windows.Forms.Padding(2);
        this._txtFunction.Multiline = true;
        this._txtFunction.Name = "txtFunction";
        this._txtFunction.Size = new System.Drawing.Size(307, 32);
        this._txtFunction.TabIndex = 1;
        // 
        // btnGo
        // 
        this._btnGo.Location = new System.Drawing.Point(331, 23);
        this._btnGo.Margin = new System.Windows.Forms.Padding(2);
        this._btnGo.Name = "btnGo";
        this._btnGo.Size = new System.Drawing.Size(74, 24);
        this._btnGo.AutoSize = true;
        this._btnGo.TabIndex = 2;
        this._btnGo.Text = "&Go";
        this._btnGo.UseVisualStyleBackColor = true;
        this._btnGo.Click += new System.EventHandler(this.btnGo_Click);
        // 
        // lblCategory
        // 
        this._lblCategory.AutoSize = true;
        this._lblCategory.Location = new System.Drawing.Point(7, 69);
        this._lblCategory.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this._lblCategory.Name = "lblCategory";
        this._lblCategory.Size = new System.Drawing.Size(105, 13);
        this._lblCategory.TabIndex = 3;
        this._lblCategory.Text = "Or select a category:";
        // 
        // comboBox1
        // 
        this._comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this._comboBox1.FormattingEnabled = true;
        this._comboBox1.Location = new System.Drawing.Point(118, 66);
        this._comboBox1.Margin = new System.Windows.Forms.Padding(2);
        this._comboBox1.Name = "comboBox1";
        this._comboBox1.Size = new System.Drawing.Size(204, 21);
        this._comboBox1.TabIndex = 4;
        // 
        // lblSelecAFunction
        // 
        this._lblSelecAFunction.AutoSize = true;
        this._lblSelecAFunction.Location = new System.Drawing.Point(7, 92);
        this._lblSelecAFunction.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this._lblSelecAFunction.Name = "lblSelecAFunction";
        this._lblSelecAFunction.Size = new System.Drawing.Size(90, 13);
        this._lblSelecAFunction.TabIndex = 5;
        this._lblSelecAFunction.Text = "Select a function:";
        // 
        // listBoxFunction
        // 
        this._listBoxFunction.FormattingEnabled = true;
        this._listBoxFunction.Location = new System.Drawing.Point(15, 110);
        this._listBoxFunction.Margin = new System.Windows.Forms.Padding(2);
        this._listBoxFunction.Name = "listBoxFunction";
        this._listBoxFunction.Size = new System.Drawing.Size(400, 95);
        this._listBoxFunction.TabIndex = 6;
        this._listBoxFunction.DoubleClick += new System.EventHandler(this.listBoxFunction_DoubleClick);
        // 
        // lblFunction
        // 
        this._lblFunction.Location = new System.Drawing.Point(12, 213);
        this._lblFunction.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this._lblFunction.Name = "lblFunction";
        this._lblFunction.Size = new System.Drawing.Size(350, 15);
        this._lblFunction.MaximumSize = new System.Drawing.Size(390, 15);
        this._lblFunction.TabIndex = 7;
        this._lblFunction.Text = "Function";
        this._lblFunction.Font = new System.Drawing.Font(_lblFunction.Font.FontFamily,_lblFunction.Font.Size,System.Drawing.FontStyle.Bold);
        this._lblFunction.AutoEllipsis = true;
        // 
        // lblFunctionDescription
        // 
        this._lblFunctionDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this._lblFunctionDescription.Location = new System.Drawing.Point(12, 230);
        this._lblFunctionDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this._lblFunctionDescription.Name = "lblFunctionDescription";
        this._lblFunctionDescription.Size = new System.Drawing.Size(403, 64);
        this._lblFunctionDescription.TabIndex = 8;
        this._lblFunctionDescription.Text = "Function description";
        // 
        // panel1
        //
        this._panel1.BackColor = System.Drawing.SystemColors.ActiveBorder;
        this._panel1.Location = new System.Drawing.Point(10, 294);
        this._panel1.Margin = new System.Windows.Forms.Padding(2);
        this._panel1.Name = "panel1";
        this._panel1.Size = new System.Drawing.Size(403, 1);
        this._panel1.TabIndex = 9;
        // 
        // InsertFunctionDialog
        // 
        this.AcceptButton = this._btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this._btnCancel;
        this.ClientSize = new System.Drawing.Size(421, 343);
        this.Controls.Add(this._panel1);
        this.Controls.Add(this._lblFunctionDescription);
        this.Controls.Add(this._lblFunction);
        this.Controls.Add(this._listBoxFunction);
        this.Controls.Add(this._lblSelecAFunction);
        this.Controls.Add(this._comboBox1);
        this.Controls.Add(this._lblCategory);
        this.Controls.Add(this._btnGo);
        this.Controls.Add(this._txtFunction);
        this.Controls.Add(this._lblSearch);
        this.Controls.Add(this._btnCancel);
        this.Controls.Add(this._btnOk);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "InsertFunctionDialog";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Insert Function";
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion

    /// <summary>
    /// Created in InitializeText and used for all localized strings in the dialog.
    /// </summary>
    private MultilingualResourcesManager mResMgr;

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button _btnOk;
    private System.Windows.Forms.Button _btnCancel;
    private System.Windows.Forms.Label _lblSearch;
    private System.Windows.Forms.TextBox _txtFunction;
    private System.Windows.Forms.Button _btnGo;
    private System.Windows.Forms.Label _lblCategory;
    private System.Windows.Forms.ComboBox _comboBox1;
    private System.Windows.Forms.Label _lblSelecAFunction;
    private System.Windows.Forms.ListBox _listBoxFunction;
    private System.Windows.Forms.Label _lblFunction;
    private System.Windows.Forms.Label _lblFunctionDescription;
    private System.Windows.Forms.Panel _panel1;
}

namespace FarPoint.Win.Spread.Dialogs
{
    /// <summary>
    /// Reuses OptionsForm's option groups. The constructor fills a single group, and OnOk and
    /// OnCancel set Result from it.
    /// </summary>
    internal class InsertOptionsForm : OptionsForm
    {
        /// <summary>
        /// True if delete form, false if insert
        /// </summary>
        private bool _delete;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Gets the selected setting.
        /// </summary>
        public object Result { get; private set; }

        /// <summary>
        /// Initializes a new instance of the InsertOptionsForm class.
        /// </summary>
        public InsertOptionsForm(bool isDelete, bool withEntireSetting = true, bool leftRight = false, bool isColumn = false)
        {
            InitializeComponent();

            // Remembered so that OnOk knows which enum to produce.
            _delete = isDelete;
            string title, direction;
            if (isDelete)
            {
                // Deleting inverts the side: with leftRight false, insert offers "ShiftCellsRight"
                // while delete offers "ShiftCellsLeft".
                leftRight = !leftRight;
                title = ResourcesManager.GetString("Delete");
                direction = ResourcesManager.GetString("ShiftCellsUp");
            }
            else
            {
                title = ResourcesManager.GetString("Insert");
                direction = ResourcesManager.GetString("ShiftCellsDown");
            }
            Text = title;

            var optName = leftRight ? ResourcesManager.GetString("ShiftCellsLeft") : ResourcesManager.GetString("ShiftCellsRight");
            // Option order sets the indices that OnOk maps: 0 is the sideways shift and 1 the
            // vertical shift. Indices 2 and 3, the entire row and entire column, exist only when
            // withEntireSetting is true.
            var opts = withEntireSetting ? new[] { new[] { optName, direction, ResourcesManager.GetString("EntireRow"), ResourcesManager.GetString("EntireColumn") } } : new[] { new[] { optName, direction } };
            SetOptions(new[] { title }, 1, opts, new[] { false });

            // Preselects option 0 of group 0, so OK without a change gives the sideways shift.
            SelectItems(0, new[] { 0 });
        }

        /// <summary>
        /// Occurs when the OK button is clicked.
        /// </summary>
        protected override void OnOk(EventArgs e)
        {
            var setting = GetSelectedItems(0);
            // For delete, the selected index is cast straight to DeleteShiftDirection, so that
            // enum's numeric values must follow the option order above. For insert, the index goes
            // through the explicit mapping.
            Result = _delete ? (object)(GrapeCity.Spreadsheet.DeleteShiftDirection)setting[0] : ToInsertShiftDirection(setting[0]);
        }

        /// <summary>
        /// Maps the option indices 0 to 3 in constructor order; any other index falls back to Down.
        /// </summary>
        private GrapeCity.Spreadsheet.InsertShiftDirection ToInsertShiftDirection(int setting)
        {
            switch (setting)
            {
                case 0: // right
                    return GrapeCity.Spreadsheet.InsertShiftDirection.Right;
                case 1: // down
                    return GrapeCity.Spreadsheet.InsertShiftDirection.Down;
                case 2: // row
                    return GrapeCity.Spreadsheet.InsertShiftDirection.EntireRow;
                case 3: // col
                    return GrapeCity.Spreadsheet.InsertShiftDirection.EntireColumn;
                default:
                    return GrapeCity.Spreadsheet.InsertShiftDirection.Down;
            }
        }

        /// <summary>
        /// Occurs when the cancel button is clicked.
        /// </summary>
        protected override void OnCancel(EventArgs e)
        {
            // Null lets callers tell a cancelled form from any chosen direction.
            Result = null;
        }

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only auto-sizing is set, so the form grows or shrinks to fit the options added by
        /// SetOptions.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
        }

        #endregion
    }
}
