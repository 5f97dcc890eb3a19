/*
 * Shows a modal picker for spreadsheet functions. The user narrows a list either by category in
 * the combo box or by a text search run from the Go button, and the form reports the chosen entry
 * through SelectedEntry and, when the function has several overloads, the chosen one through
 * SelectedOverload. The IntelliSense entry list is built once in the constructor and reused by
 * both ShowAllFunctionsCategory and btnGo_Click, and each of them clears and refills the list box.
 * Functions are looked up by entry name in the workbook's formula engine, with the sheet's
 * CalcFunctionResolver as a fallback, to read their categories, descriptions and overload counts.
 * OnOK ends the dialog, opening SelectArgumentsDialog first when the function has more than one
 * overload.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using FarPoint.Win.Spread.Dialogs;
using MultilingualResources = FarPoint.MultilingualResourcesManager;
using System.Drawing;

internal class InsertFunctionDialog : Form
{
    private MultilingualResources _mr;
    private FarPoint.Win.Spread.RalraNo _sheet;
    /// <summary>
    /// Built once in the constructor from the active sheet and shared by the category view and the
    /// search, so neither rebuilds it.
    /// </summary>
    private IntelliSenseItems _intelliSenseItems;
    /// <summary>
    /// Key of the "All" combo entry; ShowAllFunctionsCategory treats it as no filter, and it is the
    /// constructor's default argument.
    /// </summary>
    private const FunctionCategory AllFunctionCategory = (FunctionCategory)255;
    /// <summary>
    /// Overload index returned by SelectArgumentsDialog; it stays 0 for functions with a single
    /// overload because nothing else assigns it.
    /// </summary>
    private int _functionOverload;
    /// <summary>
    /// Set to the chosen entry by OnOK and to Entry.Invalid by OnCancel.
    /// </summary>
    private IntelliSenseItems.Entry _result;
    private System.ComponentModel.IContainer components;
    private Button btnOk;
    private Button btnCancel;
    private Label lblSearch;
    private TextBox txtFunction;
    private Button btnGo;
    private Label lblCategory;
    private ComboBox comboBox1;
    private Label lblSelecAFunction;
    private ListBox listBoxFunction;
    private Label lblFunction;
    private Label lblFunctionDescription;
    private Panel panel1;

    /// <summary>
    /// Meaningful only after OnOK has run; read it together with SelectedEntry.
    /// </summary>
    internal int SelectedOverload
    {
        get { return _functionOverload; }
        private set { _functionOverload = value; }
    }

    public InsertFunctionDialog(FarPoint.Win.Spread.RalraNo sheet, FunctionCategory category = AllFunctionCategory)
    {
        InitializeComponent();
        InitializeStrings();

        // Extra height for the multiline search box: four border heights plus 3 pixels. With a
        // border height of 1 and a font height of 13, constHeight is 7 and the box becomes 2*13+7
        // = 33 pixels.
        int constHeight = SystemInformation.GetBorderSizeForDpi((int)FarPoint.Win.DPISupporting.DPIUtils.CurrentDPI.Height).Height * 4 + 3;
        txtFunction.Height = 2 * txtFunction.Font.Height + constHeight;

        _sheet = sheet;
        if (category != AllFunctionCategory)
        {
            // Starts at 1 because index 0 is the "All" entry, which the enclosing check already
            // excludes; if no entry matches, the selection stays at index 0.
            for (int i = 1, n = comboBox1.Items.Count; i < n; i++)
            {
                if (((Tuple<FunctionCategory, string>)comboBox1.Items[i]).Item1 == category)
                {
                    comboBox1.SelectedIndex = i;
                    break;
                }
            }
        }
        // Handlers are attached only after the selection is set, because the combo handler calls
        // ShowAllFunctionsCategory, which reads _intelliSenseItems, and that is not created until
        // below.
        comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
        txtFunction.GotFocus += new EventHandler(txtFunction_GotFocus);
        txtFunction.LostFocus += new EventHandler(txtFunction_LostFocus);
        this.listBoxFunction.SelectedIndexChanged += new EventHandler(listBoxFunction_SelectedIndexChanged);
        _intelliSenseItems = IntelliSenseItems.Create(_sheet.Workbook.ActiveSheet, null, null, null, true, false, false);

        // Fills the list for the starting category and shows the first function's description.
        ShowAllFunctionsCategory(category);
    }

    private void InitializeStrings()
    {
        this._mr = new MultilingualResources(typeof(InsertFunctionDialog));
        this.Text = _mr.GetString("Title");
        this.lblSearch.Text = _mr.GetString("Search");
        this.lblCategory.Text = _mr.GetString("SelectCategorys");
        this.lblSelecAFunction.Text = _mr.GetString("SelectFunction");
        this.btnGo.Text = _mr.GetString("Go");
        this.btnOk.Text = _mr.GetString("Ok");
        this.btnCancel.Text = _mr.GetString("Cancel");
        // Each item pairs a category with its localized caption; DisplayMember shows Item2, while
        // the constructor and comboBox1_SelectedIndexChanged read Item1 back by casting the item
        // to the tuple.
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(AllFunctionCategory, _mr.GetString("All")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Financial, _mr.GetString("Financial")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.DateTime, _mr.GetString("DateTime")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.MathTrig, _mr.GetString("MathTrig")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Statistical, _mr.GetString("Statistical")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.LookupReference, _mr.GetString("LookupReference")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Database, _mr.GetString("Database")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Text, _mr.GetString("Text")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Logical, _mr.GetString("Logical")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Information, _mr.GetString("Information")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Engineering, _mr.GetString("Engineering")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Compatibility, _mr.GetString("Compatibility")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Web, _mr.GetString("Web")));
        this.comboBox1.Items.Add(new Tuple<FunctionCategory, string>(FunctionCategory.Custom, _mr.GetString("Custom")));
        this.comboBox1.DisplayMember = "Item2";
        this.comboBox1.ValueMember = "Item1";
        this.comboBox1.SelectedIndex = 0;
        // Prompt text from the resources; it is selected so that the user's first keystroke
        // replaces it.
        this.txtFunction.Text = _mr.GetString("TextGui");
        this.txtFunction.Focus();
        this.txtFunction.SelectAll();
        lblFunction.Text = String.Empty;
        lblFunctionDescription.Text = String.Empty;
    }

    /// <summary>
    /// Together with txtFunction_GotFocus this makes Enter run the search while the search box has
    /// focus and confirm the selection anywhere else.
    /// </summary>
    void txtFunction_LostFocus(object sender, EventArgs e)
    {
        AcceptButton = btnOk;
    }

    void txtFunction_GotFocus(object sender, EventArgs e)
    {
        AcceptButton = btnGo;
    }

    /// <summary>
    /// Leaves both labels unchanged when the name resolves to no function.
    /// </summary>
    private void ShowFunctionDescription(IntelliSenseItems.Entry item)
    {
        Workbook book = _sheet.Workbook;
        Function function = book.FormulaEngine.GetFunction(item.Name);
        if (!function.IsAttached)
        {
            function = ((IFunctionResolver)_sheet.CalcFunctionResolver).Resolve(item.Name);
        }
        if (function != null)
        {
            string label;
            var overloads = GrapeCity.Spreadsheet.Localization.LanguagePackage.GetOverloads(function);
            // With several overloads no single signature applies, so only the name with "(...)" is
            // shown.
            if (overloads > 1)
            {
                label = item.Name + "(...)";
            }
            else
            {
                // Builds the full signature up to MaxArgs, then strips the optional-argument
                // brackets and tightens the separators, so a text such as "F(a, [b])" becomes
                // "F(a,b)".
                FunctionIntelliSense sense = IntelliSenseItems.GetFunctionIntelliSense(book, function, 0, function.MaxArgs, GrapeCity.Spreadsheet.Font.Empty, true, "...");
                label = sense.Text.Text;
                label = label.Replace("[", String.Empty);
                label = label.Replace("]", String.Empty);
                label = label.Replace(", ", ",");
            }
            lblFunction.Text = label;
            lblFunctionDescription.Text = _sheet.Workbook.WorkbookSet.LanguagePackage.GetDescription(function);
        }
    }

    private void listBoxFunction_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Clear() on the list resets SelectedIndex to -1 and raises this event, so that case is
        // skipped.
        if (listBoxFunction.SelectedIndex < 0)
        {
            return;
        }
        ShowFunctionDescription((IntelliSenseItems.Entry)listBoxFunction.Items[listBoxFunction.SelectedIndex]);
    }

    private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
        // Casts to the tuple that InitializeStrings added; Item1 is the category to filter by.
        Tuple<FunctionCategory, string> tuple = (Tuple<FunctionCategory, string>)comboBox1.SelectedItem;
        FunctionCategory category = tuple.Item1;

        ShowAllFunctionsCategory(category);
    }

    /// <summary>
    /// Rebuilds the list box from the shared entries, either all of them or only those whose
    /// resolved function has the given category, and then selects the first entry.
    /// </summary>
    private void ShowAllFunctionsCategory(FunctionCategory category)
    {
        ListBox.ObjectCollection itemCollection = listBoxFunction.Items;
        itemCollection.Clear();
        IntelliSenseItems items = _intelliSenseItems;
        int count = items.Count;
        if (count > 0)
        {
            Workbook book = _sheet.Workbook;
            // In the "All" view every entry is shown, even one whose name resolves to no function;
            // the filtered view below drops such entries.
            if (category == AllFunctionCategory)
            {
                // Show all functions.
                for (int i = 0; i < count; i++)
                {
                    itemCollection.Add(items[i]);
                }
            }
            else
            {
                // Show functions in the selected category.
                for (int i = 0; i < count; i++)
                {
                    IntelliSenseItems.Entry item = items[i];
                    Function function = book.FormulaEngine.GetFunction(item.Name);
                    // Functions the formula engine does not attach are looked up through the
                    // sheet's custom function resolver before their category is compared.
                    if (!function.IsAttached)
                    {
                        function = ((IFunctionResolver)_sheet.CalcFunctionResolver).Resolve(item.Name);
                    }
                    if (function != null && function.Category == category)
                    {
                        itemCollection.Add(item);
                    }
                }
            }
            // When nothing matches, the list stays empty and the description labels keep their
            // earlier text.
            if (itemCollection.Count > 0)
            {
                listBoxFunction.SelectedIndex = 0;
                ShowFunctionDescription((IntelliSenseItems.Entry)itemCollection[0]);
            }
        }
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);

        // sync X axis between the combobox and the search textbox
        var startX = lblCategory.Right + 5;
        comboBox1.Left = startX;
        comboBox1.Width = txtFunction.Right - startX + 1;
    }

    /// <summary>
    /// Searches the shared entries by name, then by description and IntelliSense text, then by
    /// argument descriptions. Results are ordered as exact or leading-name matches first, then
    /// matches inside the name, then description matches, which are appended at the end.
    /// </summary>
    private void btnGo_Click(object sender, EventArgs e)
    {
        FarPoint.Win.Spread.RalraNo sheet = _sheet;
        Workbook book = sheet.Workbook;
        GrapeCity.Spreadsheet.Localization.LanguagePackage lang = book.WorkbookSet.LanguagePackage;

        // Show all formulas.
        comboBox1.SelectedIndex = 0;

        // Search function.
        ListBox.ObjectCollection itemCollection = listBoxFunction.Items;
        IntelliSenseItems items = _intelliSenseItems;
        itemCollection.Clear();
        int count = items.Count;
        int exactMatchCount = 0;
        int nameOrDescriptionMatchCount = 0;
        if (count > 0)
        {
            Workbook bk = sheet.Workbook;
            string search = txtFunction.Text.Trim();
            // When a non-English language is active and the search has any ASCII character,
            // descriptions are matched against the English text rather than the localized one.
            bool hasAsciiChar = search.Any(c => c <= 127);
            for (int i = 0; i < count; i++)
            {
                var item = items[i];
                string s = item.Name;
                if (String.Equals(s, search, StringComparison.InvariantCultureIgnoreCase))
                {
                    // The name of the function and the search string match perfectly.
                    itemCollection.Insert(0, item);
                    exactMatchCount++;
                }
                else
                {
                    // An empty search gives n = 0 for every name, so each entry counts as a
                    // leading match and the whole list is shown in its original order.
                    int n = s.IndexOf(search, StringComparison.InvariantCultureIgnoreCase);
                    if (n >= 0)
                    {
                        // The name of the function and the search string match partially.
                        if (n == 0)
                        {
                            // Leading matches share the first block with exact matches: exact ones
                            // go to position 0 and leading ones go to the end of the block.
                            // Searching "SUM" over SUMIF, SUM and DSUM gives SUMIF at 0, then SUM
                            // inserted at 0, then DSUM at 2+0, so the order is SUM, SUMIF, DSUM.
                            itemCollection.Insert(exactMatchCount, item);
                            exactMatchCount++;
                        }
                        else
                        {
                            itemCollection.Insert(exactMatchCount + nameOrDescriptionMatchCount, item);
                            nameOrDescriptionMatchCount++;
                        }
                    }
                    else
                    {
                        // Check function description.
                        Function f = bk.FormulaEngine.GetFunction(s);
                        if (!f.IsAttached)
                        {
                            f = ((IFunctionResolver)sheet.CalcFunctionResolver).Resolve(s);
                        }
                        FunctionIntelliSense fis = IntelliSenseItems.GetFunctionIntelliSense(book, f, 0, 1, GrapeCity.Spreadsheet.Font.Empty, true, "...");
                        // If the English description does not match in this branch, control falls
                        // through to the argument check instead of trying the localized
                        // description.
                        if ((lang != GrapeCity.Spreadsheet.Localization.LanguagePackage.English) && hasAsciiChar)
                        {
                            if ((GrapeCity.Spreadsheet.Localization.LanguagePackage.English.GetDescription(f).IndexOf(search, StringComparison.CurrentCultureIgnoreCase) != -1) || (fis.Text.Text.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) != -1))
                            {
                                itemCollection.Add(item);
                                continue;
                            }
                        }
                        else if (lang.GetDescription(f).IndexOf(search, StringComparison.CurrentCultureIgnoreCase) != -1 ||
                            fis.Text.Text.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            itemCollection.Add(item);
                            continue;
                        }

                        // Check each argument description.
                        var overloads = GrapeCity.Spreadsheet.Localization.LanguagePackage.GetOverloads(f);
                        bool variableArgs;
                        // The argument count is taken once for overload 0 and used as the bound
                        // for every overload j.
                        int argCount = GrapeCity.Spreadsheet.Localization.LanguagePackage.GetArgumentCount(f, 0, overloads, out variableArgs);
                        bool flg = false;
                        for (int j = 0; j < overloads; j++)
                        {
                            for (int k = 0; k < argCount; k++)
                            {
                                string argDesc = lang.GetArgumentDescription(f, k, j);
                                if (argDesc.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) != -1 || fis.Text.Text.IndexOf(search, StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    itemCollection.Add(item);
                                    flg = true;
                                    break;
                                }
                            }
                            if (flg)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            // On a hit the first result is selected and focus moves to the list, so Enter confirms
            // it through btnOk.
            if (itemCollection.Count > 0)
            {
                listBoxFunction.SelectedIndex = 0;
                ShowFunctionDescription((IntelliSenseItems.Entry)itemCollection[0]);
                listBoxFunction.Focus();
                this.ActiveControl = listBoxFunction;
                AcceptButton = btnOk;
            }
            else
            {
                // On no hit the prompt text replaces the search and is selected, so the next
                // keystroke overwrites it.
                txtFunction.Text = _mr.GetString("YourQuestion");
                txtFunction.Focus();
                txtFunction.SelectAll();
            }
        }
    }

    /// <summary>
    /// Holds whatever OnOK or OnCancel last assigned, and the field's default if neither ran.
    /// </summary>
    public IntelliSenseItems.Entry SelectedEntry
    {
        get { return _result; }
    }

    /// <summary>
    /// _result is assigned before the overload dialog opens, so a cancelled overload choice still
    /// leaves the entry in SelectedEntry; callers must check DialogResult.
    /// </summary>
    private void OnOK(object sender, EventArgs e)
    {
        ListBox lb = listBoxFunction;
        int i = lb.SelectedIndex;
        if (i >= 0)
        {
            // Saves the selected function name.
            IntelliSenseItems.Entry entry = (IntelliSenseItems.Entry)listBoxFunction.Items[listBoxFunction.SelectedIndex];
            _result = entry;
            Workbook book = _sheet.Workbook;
            Function function = book.FormulaEngine.GetFunction(entry.Name);
            if (function.Name != entry.Name)
                function = ((IFunctionResolver)_sheet.CalcFunctionResolver).Resolve(entry.Name);
            var overloads = GrapeCity.Spreadsheet.Localization.LanguagePackage.GetOverloads(function);
            if (overloads > 1)
            {
                // The function has multiple overloads.
                // Open a dialog to select one of the overloads.
                SelectArgumentsDialog dialog = new SelectArgumentsDialog(_sheet, function);
                // This form is hidden before the overload dialog opens, and that dialog is owned
                // by the form that contains the sheet.
                Hide();
                if (dialog.ShowDialog(_sheet.FindForm()) == DialogResult.OK)
                {
                    _functionOverload = dialog.FunctionOverload;
                }
                else
                {
                    // The selection is cancelled by the dialog.
                    DialogResult = DialogResult.Cancel;
                    Close();
                    return;
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }
        else
        {
            // No function is selected.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }

    /// <summary>
    /// Runs for the Cancel button and, because btnCancel is the CancelButton, for Escape.
    /// </summary>
    private void OnCancel(object sender, EventArgs e)
    {
        _result = IntelliSenseItems.Entry.Invalid;
        DialogResult = DialogResult.Cancel;
        Close();
    }

    private void listBoxFunction_DoubleClick(object sender, EventArgs e)
    {
        // Turns the screen mouse position into list box coordinates: PointToClient makes it
        // relative to this form, then subtracting the list box location makes it relative to the
        // list box, which sits directly on the form.
        Point p = PointToClient(Control.MousePosition);
        p.Offset(-listBoxFunction.Location.X, -listBoxFunction.Location.Y);
        int i = listBoxFunction.IndexFromPoint(p);
        // IndexFromPoint gives -1 over the empty area below the last item, so only a double-click
        // on an item accepts. OnOK then uses SelectedIndex, which the first click of the
        // double-click has already set.
        if (i >= 0)
        {
            OnOK(null, EventArgs.Empty);
        }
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
    /// Designer layout at 96 DPI. The constructor later overrides the search box height,
    /// InitializeStrings replaces the captions, and OnShown moves and resizes the combo box.
    /// </summary>
    private void InitializeComponent()
    {
        this.btnOk = new System.Windows.Forms.Button();
        this.btnCancel = new System.Windows.Forms.Button();
        this.lblSearch = new System.Windows.Forms.Label();
        this.txtFunction = new System.Windows.Forms.TextBox();
        this.btnGo = new System.Windows.Forms.Button();
        this.lblCategory = new System.Windows.Forms.Label();
        this.comboBox1 = new System.Windows.Forms.ComboBox();
        this.lblSelecAFunction = new System.Windows.Forms.Label();
        this.listBoxFunction = new System.Windows.Forms.ListBox();
        this.lblFunction = new System.Windows.Forms.Label();
        this.lblFunctionDescription = new System.Windows.Forms.Label();
        this.panel1 = new System.Windows.Forms.Panel();
        this.SuspendLayout();
        // 
        // btnOk
        // 
        this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnOk.Location = new System.Drawing.Point(257, 308);
        this.btnOk.Name = "btnOk";
        this.btnOk.Size = new System.Drawing.Size(74, 24);
        this.btnOk.TabIndex = 10;
        this.btnOk.Text = "OK";
        this.btnOk.UseVisualStyleBackColor = true;
        this.btnOk.Click += new System.EventHandler(this.OnOK);
        // 
        // btnCancel
        // 
        this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.btnCancel.Location = new System.Drawing.Point(341, 308);
        this.btnCancel.Name = "btnCancel";
        this.btnCancel.Size = new System.Drawing.Size(74, 24);
        this.btnCancel.TabIndex = 11;
        this.btnCancel.Text = "Cancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new System.EventHandler(this.OnCancel);
        // 
        // lblSearch
        // 
        this.lblSearch.AutoSize = true;
        this.lblSearch.Location = new System.Drawing.Point(7, 6);
        this.lblSearch.Name = "lblSearch";
        this.lblSearch.Size = new System.Drawing.Size(109, 13);
        this.lblSearch.TabIndex = 0;
        this.lblSearch.Text = "&Search for a function:";
        // 
        // txtFunction
        // 
        this.txtFunction.Location = new System.Drawing.Point(15, 23);
        this.txtFunction.Margin = new System.Windows.Forms.Padding(2);
        this.txtFunction.Multiline = true;
        this.txtFunction.Name = "txtFunction";
        this.txtFunction.Size = new System.Drawing.Size(307, 32);
        this.txtFunction.TabIndex = 1;
        // 
        // btnGo
        // 
        this.btnGo.Location = new System.Drawing.Point(331, 23);
        this.btnGo.Margin = new System.Windows.Forms.Padding(2);
        this.btnGo.Name = "btnGo";
        this.btnGo.Size = new System.Drawing.Size(74, 24);
        this.btnGo.AutoSize = true;
        this.btnGo.TabIndex = 2;
        this.btnGo.Text = "&Go";
        this.btnGo.UseVisualStyleBackColor = true;
        this.btnGo.Click += new System.EventHandler(this.btnGo_Click);
        // 
        // lblCategory
        // 
        this.lblCategory.AutoSize = true;
        this.lblCategory.Location = new System.Drawing.Point(7, 69);
        this.lblCategory.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.lblCategory.Name = "lblCategory";
        this.lblCategory.Size = new System.Drawing.Size(105, 13);
        this.lblCategory.TabIndex = 3;
        this.lblCategory.Text = "Or select a category:";
        // 
        // comboBox1
        // 
        this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.comboBox1.FormattingEnabled = true;
        this.comboBox1.Location = new System.Drawing.Point(118, 66);
        this.comboBox1.Margin = new System.Windows.Forms.Padding(2);
        this.comboBox1.Name = "comboBox1";
        this.comboBox1.Size = new System.Drawing.Size(204, 21);
        this.comboBox1.TabIndex = 4;
        // 
        // lblSelecAFunction
        // 
        this.lblSelecAFunction.AutoSize = true;
        this.lblSelecAFunction.Location = new System.Drawing.Point(7, 92);
        this.lblSelecAFunction.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.lblSelecAFunction.Name = "lblSelecAFunction";
        this.lblSelecAFunction.Size = new System.Drawing.Size(90, 13);
        this.lblSelecAFunction.TabIndex = 5;
        this.lblSelecAFunction.Text = "Select a function:";
        // 
        // listBoxFunction
        // 
        this.listBoxFunction.FormattingEnabled = true;
        this.listBoxFunction.Location = new System.Drawing.Point(15, 110);
        this.listBoxFunction.Margin = new System.Windows.Forms.Padding(2);
        this.listBoxFunction.Name = "listBoxFunction";
        this.listBoxFunction.Size = new System.Drawing.Size(400, 95);
        this.listBoxFunction.TabIndex = 6;
        this.listBoxFunction.DoubleClick += new System.EventHandler(this.listBoxFunction_DoubleClick);
        // 
        // lblFunction
        // 
        this.lblFunction.Location = new System.Drawing.Point(12, 213);
        this.lblFunction.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.lblFunction.Name = "lblFunction";
        this.lblFunction.Size = new System.Drawing.Size(350, 15);
        this.lblFunction.MaximumSize = new System.Drawing.Size(390, 15);
        this.lblFunction.TabIndex = 7;
        this.lblFunction.Text = "Function";
        this.lblFunction.Font = new System.Drawing.Font(this.lblFunction.Font.FontFamily, this.lblFunction.Font.Size, System.Drawing.FontStyle.Bold);
        this.lblFunction.AutoEllipsis = true;
        // 
        // lblFunctionDescription
        // 
        this.lblFunctionDescription.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right;
        this.lblFunctionDescription.Location = new System.Drawing.Point(12, 230);
        this.lblFunctionDescription.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
        this.lblFunctionDescription.Name = "lblFunctionDescription";
        this.lblFunctionDescription.Size = new System.Drawing.Size(403, 64);
        this.lblFunctionDescription.TabIndex = 8;
        this.lblFunctionDescription.Text = "Function description";
        // 
        // panel1
        // 
        this.panel1.BackColor = System.Drawing.SystemColors.ActiveBorder;
        this.panel1.Location = new System.Drawing.Point(10, 294);
        this.panel1.Margin = new System.Windows.Forms.Padding(2);
        this.panel1.Name = "panel1";
        this.panel1.Size = new System.Drawing.Size(403, 1);
        this.panel1.TabIndex = 9;
        // 
        // InsertFunctionDialog
        // 
        this.AcceptButton = this.btnOk;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.CancelButton = this.btnCancel;
        this.ClientSize = new System.Drawing.Size(421, 343);
        this.Controls.Add(this.panel1);
        this.Controls.Add(this.lblFunctionDescription);
        this.Controls.Add(this.lblFunction);
        this.Controls.Add(this.listBoxFunction);
        this.Controls.Add(this.lblSelecAFunction);
        this.Controls.Add(this.comboBox1);
        this.Controls.Add(this.lblCategory);
        this.Controls.Add(this.btnGo);
        this.Controls.Add(this.txtFunction);
        this.Controls.Add(this.lblSearch);
        this.Controls.Add(this.btnCancel);
        this.Controls.Add(this.btnOk);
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
}
