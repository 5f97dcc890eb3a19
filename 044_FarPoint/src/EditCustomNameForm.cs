/*
 * Modeless dialog that creates or edits a defined name, made of a name, a scope, a comment and a
 * refers-to formula, for a spreadsheet control. The constructor captures and then clears the
 * current selections and marks the root workbook as showing a modeless form. OnShown fills the
 * scope list and then runs the new-name or the edit path; ShowForEdit picks the edit path by
 * clearing _isNewForm before the form is shown. btnOK_Click checks the name and formula, writes
 * the change through the sheet, table or workbook-name APIs according to scope and kind, and
 * raises CustomNameChanged with a hashed key. OnClosed undoes the selection and active-sheet
 * changes and restores the modeless flag.
 */
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using System;
using System.Threading;
using System.Windows.Forms;

internal class EditCustomNameForm : ModelessFormBase
{
    private ListViewItem _listItemForUndo;
    private int _row;
    private int _column;
    /// <summary>
    /// Name as it was when editing began, or "" for a new name; btnOK_Click compares it
    /// case-insensitively with the typed name to decide whether a rename is happening.
    /// </summary>
    private string _previousName;
    /// <summary>
    /// Selections of the active sheet taken before the constructor clears them; OnNewForm turns
    /// them into the default refers-to formula.
    /// </summary>
    internal CellRange[] initialSelections;
    private CustomNameChangedHandler CustomNameChangedEvent;
    private bool _isTable;
    /// <summary>
    /// Stays null unless this form turned IsModelessFormShowing on, so OnClosed resets the flag
    /// only when this form was the one that set it.
    /// </summary>
    private bool? _previousFormVisibility;
    /// <summary>
    /// True when editing an existing name that has a slicer cache of the same name and whose
    /// workbook name reports ValidWorkbookParameter; such names skip formula handling and are
    /// renamed through SlicerCaches.
    /// </summary>
    private bool _isCreatedNamedExpression;
    private System.Resources.ResourceManager _resx;
    private const int ConstControlPadding = 7;
    /// <summary>
    /// Active sheet recorded in OnShown, so OnClosed can switch back if the user changed sheets
    /// while the form was open.
    /// </summary>
    private SheetView _startActiveSheet;
    private System.ComponentModel.IContainer components;
    private ModelessTextBox ReferToTextBox;
    private Button btnCancel;
    private Button btnOK;
    private TextBox txtName;
    private CueLabel lblName;
    private CueLabel lblReferTo;
    private ComboBox cbScope;
    private CueLabel lblScope;
    private TextBox txtComment;
    private CueLabel lblComment;
    private TableLayoutPanel tblMain;
    private TableLayoutPanel tblButtonFunction;

    /// <summary>
    /// Lock-free add and remove: each accessor reads the delegate, builds the combined or reduced
    /// delegate, and swaps it in with CompareExchange, retrying when another thread replaced the
    /// field between the read and the swap.
    /// </summary>
    public event CustomNameChangedHandler CustomNameChanged
    {
        add
        {
            CustomNameChangedHandler handler = this.CustomNameChangedEvent;
            CustomNameChangedHandler comparand;
            do
            {
                comparand = handler;
                CustomNameChangedHandler combined = (CustomNameChangedHandler)Delegate.Combine(comparand, value);
                handler = Interlocked.CompareExchange<CustomNameChangedHandler>(ref this.CustomNameChangedEvent, combined, comparand);
            }
            while ((object)handler != (object)comparand);
        }
        remove
        {
            CustomNameChangedHandler handler = this.CustomNameChangedEvent;
            CustomNameChangedHandler comparand;
            do
            {
                comparand = handler;
                CustomNameChangedHandler reduced = (CustomNameChangedHandler)Delegate.Remove(comparand, value);
                handler = Interlocked.CompareExchange<CustomNameChangedHandler>(ref this.CustomNameChangedEvent, reduced, comparand);
            }
            while ((object)handler != (object)comparand);
        }
    }

    public bool IsTable
    {
        get
        {
            return this._isTable;
        }
    }

    /// <summary>
    /// Title set by OnNewForm or OnEditForm and captured in OnShown; SetFormTitle builds the
    /// compact-mode title from it.
    /// </summary>
    private string _formTitle = "";
    private string _compactRefText = "";
    private string _preScope = "";
    /// <summary>
    /// Starts true and is cleared only by ShowForEdit, which has to run before the form is shown
    /// for OnShown to take the edit path.
    /// </summary>
    private bool _isNewForm = true;

    public EditCustomNameForm(RalraNo spread, int row, int column)
        : base(spread)
    {
        var rootWorkbook = spread.GetRootWorkbook();
        // The flag is switched on only when it was off, and only then is its old value kept, so a
        // form opened while another modeless form is showing leaves the flag alone when it closes.
        if (!rootWorkbook.IsModelessFormShowing)
        {
            this._previousFormVisibility = rootWorkbook.IsModelessFormShowing;
            rootWorkbook.IsModelessFormShowing = true;
        }
        // Localized texts are applied after InitializeComponent so they replace the designer's
        // default label and button texts.
        this.InitializeComponent();
        this.OnLocalizedResource();
        this.useStartSheetReferenceStyle = true;
        this._row = row;
        this._column = column;
        // Selections must be read before ClearSelectionInSheets runs, or OnNewForm would find
        // nothing to put in the refers-to box.
        this.initialSelections = spread.ActiveSheet.GetSelections();
        ClearSelectionInSheets(spread);
        this.visibleWhenDisableControlList.Add(this.cbScope);
    }

    /// <summary>
    /// In compact mode the title is _formTitle, then " - ", then the localized compact text;
    /// otherwise it is _formTitle alone.
    /// </summary>
    protected override void SetFormTitle(bool isCompactMode)
    {
        if (isCompactMode)
            this.Text = this._formTitle + " - " + this._compactRefText;
        else
            this.Text = this._formTitle;
    }

    /// <summary>
    /// Index 0 is always the workbook entry and the later entries are the names of visible regular
    /// worksheets in sheet order; btnOK_Click depends on this, treating SelectedIndex &gt; 0 as
    /// sheet scope and reading SelectedItem as a sheet name.
    /// </summary>
    private void cbScope_AddList()
    {
        if (this.spread == null)
            return;
        this.cbScope.Items.Clear();
        this.cbScope.Enabled = true;
        string text = this.GetString("DefaultWorkbook.Text");
        this.cbScope.Items.Add((object)text);
        foreach (SheetView current in this.spread.Sheets)
        {
            if (((GrapeCity.Spreadsheet.Worksheet)current.Worksheet).Visible == GrapeCity.Spreadsheet.SheetVisibility.Visible && ((GrapeCity.Spreadsheet.ISheet)current.Worksheet).Type == GrapeCity.Spreadsheet.WorksheetType.Worksheet)
                this.cbScope.Items.Add((object)current.SheetName);
        }
        this.cbScope.SelectedIndex = 0;
    }

    private string GetString(string resourceKey)
    {
        return this.resx.GetString(resourceKey);
    }

    /// <summary>
    /// Height is corrected only when the scale factor width is not 1.0.
    /// </summary>
    protected override void OnSizeChanged(EventArgs e)
    {
        base.OnSizeChanged(e);
        if (this.txtComment == null || this.scaleFactor.Width == 1.0)
            return;
        this.AdjustCommentTextBoxHeight();
    }

    /// <summary>
    /// Fills the space between the comment box and the refers-to box, leaving a gap of 7 scaled
    /// pixels, and never goes below zero. Example: at scale 1.5 with the refers-to box at Y 205 and
    /// the comment box at Y 84, 7 × 1.5 = 10.5 truncates to 10, giving a height of 205 − 10 − 84 =
    /// 111.
    /// </summary>
    private void AdjustCommentTextBoxHeight()
    {
        this.txtComment.Height = Math.Max(0, this.ReferToTextBox.Location.Y - (int)(7f * this.scaleFactor.Width) - this.txtComment.Location.Y);
    }

    /// <summary>
    /// The default reference is the active cell as a 1×1 range, replaced by the captured selections
    /// when there are any. With a sheet that has no rows or no columns the box holds only "=".
    /// Scope is reset to the workbook entry.
    /// </summary>
    private void OnNewForm()
    {
        this._listItemForUndo = (ListViewItem)null;
        this._previousName = "";
        this.Text = this.GetString("NewForm.Name");
        CellRange[] cellRangeArray = new CellRange[1] { new CellRange(this.spread.ActiveSheet.ActiveRowIndex, this.spread.ActiveSheet.ActiveColumnIndex, 1, 1) };
        if (this.initialSelections != null && this.initialSelections.Length != 0)
            cellRangeArray = this.initialSelections;
        string relativeRanges = string.Empty;
        if (this.spread.ActiveSheet.Rows.Count > 0 && this.spread.ActiveSheet.Columns.Count > 0)
            relativeRanges = this.GetFormula(cellRangeArray, false, false, (SheetView)null);
        this.ReferToTextBox.Text = "=" + relativeRanges;
        this._preScope = "";
        this.cbScope.SelectedIndex = 0;
        this.lblScope.Enabled = true;
    }

    /// <summary>
    /// Alt+S opens the scope drop-down when it is closed.
    /// </summary>
    private void cbScope_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Modifiers != Keys.Alt || e.KeyCode != Keys.S || this.cbScope.DroppedDown)
            return;
        this.cbScope.DroppedDown = true;
    }

    /// <summary>
    /// Opens the drop-down when focus reaches the combo box while Alt is held.
    /// </summary>
    private void cbScope_Enter(object sender, EventArgs e)
    {
        if (Control.ModifierKeys != Keys.Alt)
            return;
        this.cbScope.DroppedDown = true;
    }

    /// <summary>
    /// In edit mode the scope is shown but cannot be changed, so btnOK_Click's edit branch always
    /// uses the scope the name already had.
    /// </summary>
    private void OnEditForm()
    {
        this.Text = this.GetString("EditForm.Name");
        this.cbScope.SelectedItem = (object)this._preScope;
        this.cbScope.Enabled = false;
        this.lblScope.Enabled = false;
    }

    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Refers-to cannot be edited for tables or slicer-backed named expressions; btnOK_Click
        // changes only their name and comment.
        if (this._isTable || this._isCreatedNamedExpression)
            this.ReferToTextBox.Enabled = false;
        if (this.spread != null)
        {
            this.spread.ActiveView.IsModelessSelecting = false;
            // The scope list has to be filled before OnNewForm or OnEditForm, because both of them
            // set the selection in it.
            this.cbScope_AddList();
        }
        if (this._isNewForm)
            this.OnNewForm();
        else
            this.OnEditForm();
        // Captured after the new or edit path has set Text, so the compact title is built on the
        // right base.
        this._formTitle = this.Text;
        this._startActiveSheet = this.spread.ActiveSheet;
    }

    /// <summary>
    /// Fills the fields from an existing name and then shows the form owned by the spread's
    /// top-level control; _isNewForm is cleared first so OnShown takes the edit path.
    /// </summary>
    public void ShowForEdit(string name, string data, string preScope, string comment, bool isTable)
    {
        this._isTable = isTable;
        this._isCreatedNamedExpression = this.spread.AsWorkbook().SlicerCaches[name] != null && this.spread.AsWorkbook().Names[name, (GrapeCity.Spreadsheet.IWorksheet)null].ValidWorkbookParameter;
        this._isNewForm = false;
        this._previousName = name;
        this.txtName.Text = name;
        this.ReferToTextBox.Text = data;
        this.ReferToTextBox.DisableText = data;
        this._preScope = preScope;
        this.txtComment.Text = comment;
        this.Show((IWin32Window)this.spread.TopLevelControl);
    }

    private void OnLocalizedResource()
    {
        this.lblName.Text = this.GetString("Label.Name");
        this.lblReferTo.Text = this.GetString("Label.RefersTo");
        this.lblScope.Text = this.GetString("Label.Scope");
        this.lblComment.Text = this.GetString("Label.Comment");
        this.btnCancel.Text = this.GetString("Button.Cancel");
        this.btnOK.Text = this.GetString("Button.OK");
        this._compactRefText = this.GetString("Form.CompactRefersTo");
    }

    protected override void OnClosed(EventArgs e)
    {
        base.OnClosed(e);
        if (this.spread == null)
            return;
        if (this._previousFormVisibility.HasValue)
            this.spread.GetRootWorkbook().IsModelessFormShowing = this._previousFormVisibility.Value;
        ClearSelectionInSheets(this.spread);
        if (this._startActiveSheet != null && this.spread.ActiveSheet != this._startActiveSheet)
            this.spread.ActiveSheet = this._startActiveSheet;
        this.spread.Invalidate();
    }

    protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (e.PropertyName == "CompactMode")
            this.ActiveTextBox.Focus();
        base.OnPropertyChanged(e);
    }

    /// <summary>
    /// Leaves the form open, with focus on the field at fault, whenever a check fails or a handled
    /// exception is caught; only a complete save sets DialogResult.OK and closes it.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
        System.Resources.ResourceManager resourceManager = (System.Resources.ResourceManager)null;
        string text = this.txtName.Text.Trim();
        resourceManager = this.resx;
        Parser parser = new Parser();
        try
        {
            // A ParseException raised here goes to the catch block, which focuses the refers-to
            // box.
            string formula = parser.CorrectFormulaExpresstion(this.ReferToTextBox.Text.Trim());
            if (!this._isCreatedNamedExpression)
            {
                // Text without a leading "=" is quoted, so abc becomes "abc". A formula is
                // auto-corrected and then saved without its "=".
                if (!formula.StartsWith("="))
                {
                    formula = string.Format("\"{0}\"", (object)formula);
                }
                else
                {
                    formula = this.AutoCorrectFormula(formula);
                    formula = formula.TrimStart('=');
                }
                Parser parser2 = new Parser();
                // Rejects R, C and RC in any case, and any name that IsCustomName refuses for
                // either value of its flag, the flag that the next check ties to R1C1 reference
                // style.
                if (string.Compare(this.txtName.Text.Trim(), "R", true) == 0 || string.Compare(this.txtName.Text.Trim(), "C", true) == 0 || (string.Compare(this.txtName.Text.Trim(), "RC", true) == 0 || !parser2.IsCustomName(text, false)) || !parser2.IsCustomName(text, true))
                {
                    MessageBox.Show(resourceManager.GetString("Message.InvalidName"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    this.txtName.Focus();
                    this.txtName.SelectAll();
                    return;
                }
                // When the formula is just a name and the active sheet has a sheet-level name of
                // that spelling, the sheet is added as a prefix, so Total on Sheet1 becomes
                // Sheet1!Total.
                if (parser2.IsCustomName(formula, (this.spread.ActiveSheet.ReferenceStyle == ReferenceStyle.R1C1)) && Parser.HasScopeName(this.spread.ActiveSheet.DataModel, formula))
                    formula = this.spread.ActiveSheet.SheetName + "!" + formula;
            }
            if (this._isNewForm)
            {
                if (this.cbScope.SelectedIndex > 0)
                {
                    SheetView sheetView = this.spread.Sheets[(string)this.cbScope.SelectedItem];
                    // A sheet-scoped name must not match an existing name on that sheet or a table
                    // name.
                    if (Parser.HasScopeName(sheetView.DataModel, text) || sheetView.GetTableRange(text) != null)
                    {
                        MessageBox.Show(resourceManager.GetString("Message.InvalidName"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtName.Focus();
                        this.txtName.SelectAll();
                        return;
                    }
                    // The true argument marks sheet scope, and workbook scope passes false. The
                    // key is the hash of "name!sheet", for example of "Total!Sheet1"; for workbook
                    // scope it is the hash of the name alone.
                    sheetView.AddCustomName(text, formula, this._row, this._column, true, this.txtComment.Text.Trim());
                    string docKey = (text + "!" + sheetView.SheetName).GetHashCode().ToString();
                    if (this.CustomNameChangedEvent != null)
                        this.CustomNameChangedEvent((object)this, new TextEventArgs(docKey));
                }
                else
                {
                    SheetView activeSheet = this.spread.ActiveSheet;
                    // A workbook-scoped name is checked against workbook names through
                    // HasCommonName and against tables on the active sheet.
                    if (Parser.HasCommonName(this.spread.ActiveSheet.DataModel, text) || activeSheet.GetTableRange(text) != null)
                    {
                        MessageBox.Show(resourceManager.GetString("Message.InvalidName"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtName.Focus();
                        this.txtName.SelectAll();
                        return;
                    }
                    string docKey = text.GetHashCode().ToString();
                    this.spread.ActiveSheet.AddCustomName(text, formula, this._row, this._column, false, this.txtComment.Text.Trim());
                    if (this.CustomNameChangedEvent != null)
                        this.CustomNameChangedEvent((object)this, new TextEventArgs(docKey));
                }
            }
            else if (this.cbScope.SelectedIndex > 0)
            {
                SheetView sheetView = this.spread.Sheets[(string)this.cbScope.SelectedItem];
                if (sheetView != null)
                {
                    // The duplicate check and the rename run only when the name changed beyond
                    // letter case; renaming total to Total skips both. AddCustomName then writes
                    // the formula and the comment under the new name.
                    if (string.Compare(this._previousName, this.txtName.Text.Trim(), true) != 0)
                    {
                        if (Parser.HasScopeName(sheetView.DataModel, this.txtName.Text.Trim().ToLower()) || sheetView.GetTableRange(this.txtName.Text.Trim().ToLower()) != null)
                        {
                            MessageBox.Show(resourceManager.GetString("Message.NameExist"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            this.txtName.Focus();
                            this.txtName.SelectAll();
                            return;
                        }
                        sheetView.ModifyCustomName(this._previousName, text, true);
                    }
                    sheetView.AddCustomName(text, formula, this._row, this._column, true, this.txtComment.Text.Trim());
                    if (this.CustomNameChangedEvent != null)
                    {
                        string docKey = (text + "!" + sheetView.SheetName).GetHashCode().ToString();
                        this.CustomNameChangedEvent((object)this, new TextEventArgs(docKey));
                    }
                }
            }
            else
            {
                SheetView activeSheet = this.spread.ActiveSheet;
                // Non-null only for a table, which is renamed and given its comment through
                // ITableRange rather than through the custom-name calls.
                ITableModelSupport tableModelSupport = this._isTable ? this.spread.ActiveSheet.DataModel as ITableModelSupport : (ITableModelSupport)null;
                if (string.Compare(this._previousName, text, true) != 0)
                {
                    if (Parser.HasCommonName(this.spread.ActiveSheet.DataModel, text) || activeSheet.GetTableRange(text) != null)
                    {
                        MessageBox.Show(resourceManager.GetString("Message.NameExist"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtName.Focus();
                        this.txtName.SelectAll();
                        return;
                    }
                    if (tableModelSupport != null)
                    {
                        ITableRange tableRange = tableModelSupport.GetTable(this._previousName);
                        if (tableRange != null)
                        {
                            // Setting the table name may throw, and any exception here is reported
                            // as an existing name.
                            try
                            {
                                tableRange.Name = text;
                            }
                            catch (Exception)
                            {
                                MessageBox.Show(resourceManager.GetString("Message.NameExist"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                this.txtName.Focus();
                                this.txtName.SelectAll();
                                return;
                            }
                            tableRange.Comment = this.txtComment.Text.Trim();
                        }
                    }
                    else if (this._isCreatedNamedExpression)
                    {
                        // An empty name is refused and the old name is put back in the box.
                        if (string.IsNullOrEmpty(text))
                        {
                            MessageBox.Show(resourceManager.GetString("Message.InvalidName"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            this.txtName.Text = this._previousName;
                            this.txtName.SelectAll();
                            this.txtName.Focus();
                            return;
                        }
                        this.spread.AsWorkbook().SlicerCaches[this._previousName].Name = text;
                    }
                    else
                        this.spread.ActiveSheet.ModifyCustomName(this._previousName, text, false);
                }
                // Second step, which runs whether or not a rename happened: a table's comment is
                // written only when it differs beyond letter case, and a named expression gets
                // only its comment; any other name is written again with its formula and comment
                // under the current name.
                if (tableModelSupport != null)
                {
                    ITableRange tableRange = tableModelSupport.GetTable(this._previousName);
                    if (tableRange != null && string.Compare(this.txtComment.Text.Trim(), tableRange.Comment, true) != 0)
                        tableRange.Comment = this.txtComment.Text.Trim();
                }
                else if (this._isCreatedNamedExpression)
                    this.spread.AsWorkbook().Names[text, (GrapeCity.Spreadsheet.IWorksheet)null].Comment = this.txtComment.Text.Trim();
                else
                    this.spread.ActiveSheet.AddCustomName(text, formula, this._row, this._column, false, this.txtComment.Text.Trim());
                if (this.CustomNameChangedEvent != null)
                {
                    string docKey = text.GetHashCode().ToString();
                    this.CustomNameChangedEvent((object)this, new TextEventArgs(docKey));
                }
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        catch (Exception ex)
        {
            // The message text of the exception picks the dialog: NameNotExist has its own
            // message, while InputNameExist and NameIsInvalid both show the invalid-name message.
            if (ex is InvalidNameException)
            {
                switch (ex.Message)
                {
                    case "NameNotExist":
                        MessageBox.Show(resourceManager.GetString("Message.NameNotExist"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtName.Focus();
                        this.txtName.SelectAll();
                        break;
                    case "InputNameExist":
                        MessageBox.Show(resourceManager.GetString("Message.InvalidName"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtName.Focus();
                        this.txtName.SelectAll();
                        break;
                    case "NameIsInvalid":
                        MessageBox.Show(resourceManager.GetString("Message.InvalidName"), resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        this.txtName.Focus();
                        this.txtName.SelectAll();
                        break;
                }
            }
            else if (ex is ParseException)
            {
                string message = string.Empty;
                // Parenthesis errors get their own message and other parse errors share the
                // generic formula message.
                message = !ex.Message.Contains("FormulaParenthesisMissing") ? resourceManager.GetString("Message.FormularIsNotValid") : resourceManager.GetString("Message.FormulaParenthesisMissing");
                MessageBox.Show(message, resourceManager.GetString("MessageCaption"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                this.ReferToTextBox.TextBox.Focus();
                this.ReferToTextBox.TextBox.SelectAll();
            }
        }
    }

    private System.Resources.ResourceManager resx
    {
        get
        {
            return SpreadResources.ResourceStrings2;
        }
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
        this.DialogResult = DialogResult.Cancel;
        this.Close();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
            this.components.Dispose();
        base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out two columns of label and field for five rows: name, scope, comment, refers-to, and
    /// a button row spanning both columns. OK and Cancel sit in the 29% columns on either side of a
    /// 2% gap. AcceptButton and CancelButton link Enter to OK and Escape to Cancel.
    /// </summary>
    private void InitializeComponent()
    {
        this.ReferToTextBox = new ModelessTextBox();
        this.btnCancel = new Button();
        this.btnOK = new Button();
        this.txtName = new TextBox();
        this.lblName = new CueLabel();
        this.lblReferTo = new CueLabel();
        this.cbScope = new ComboBox();
        this.lblScope = new CueLabel();
        this.txtComment = new TextBox();
        this.lblComment = new CueLabel();
        this.tblMain = new TableLayoutPanel();
        this.tblButtonFunction = new TableLayoutPanel();
        this.tblMain.SuspendLayout();
        this.tblButtonFunction.SuspendLayout();
        this.SuspendLayout();
        this.ReferToTextBox.AutoExcludeSheetName = false;
        this.ReferToTextBox.AutoIncludeEqualSign = true;
        this.ReferToTextBox.DisableText = "";
        this.ReferToTextBox.Dock = DockStyle.Fill;
        this.ReferToTextBox.FormulaAsRelative = false;
        this.ReferToTextBox.IsCompact = false;
        this.ReferToTextBox.LastText = "";
        this.ReferToTextBox.Location = new System.Drawing.Point(60, 137);
        this.ReferToTextBox.Margin = new Padding(0, 5, 0, 5);
        this.ReferToTextBox.Name = "DataTextBox";
        this.ReferToTextBox.PreferModifyRangeReference = false;
        this.ReferToTextBox.SeparatorChar = ',';
        this.ReferToTextBox.Size = new System.Drawing.Size(245, 23);
        this.ReferToTextBox.TabIndex = 7;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Dock = DockStyle.Top;
        this.btnCancel.Location = new System.Drawing.Point(216, 0);
        this.btnCancel.Margin = new Padding(0);
        this.btnCancel.Name = "Cancel";
        this.btnCancel.Size = new System.Drawing.Size(89, 24);
        this.btnCancel.TabIndex = 9;
        this.btnCancel.Text = "C&ancel";
        this.btnCancel.UseVisualStyleBackColor = true;
        this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
        this.btnOK.Dock = DockStyle.Top;
        this.btnOK.Location = new System.Drawing.Point(122, 0);
        this.btnOK.Margin = new Padding(0);
        this.btnOK.Name = "OK";
        this.btnOK.Size = new System.Drawing.Size(88, 24);
        this.btnOK.TabIndex = 8;
        this.btnOK.Text = "&OK";
        this.btnOK.UseVisualStyleBackColor = true;
        this.btnOK.Click += new EventHandler(this.btnOK_Click);
        this.txtName.Dock = DockStyle.Fill;
        this.txtName.Location = new System.Drawing.Point(60, 0);
        this.txtName.Margin = new Padding(0, 0, 1, 0);
        this.txtName.MaxLength = 255;
        this.txtName.Name = "txtName";
        this.txtName.Size = new System.Drawing.Size(244, 20);
        this.txtName.TabIndex = 1;
        this.lblName.AutoSize = true;
        this.lblName.Location = new System.Drawing.Point(3, 0);
        this.lblName.Name = "lblName";
        this.lblName.Size = new System.Drawing.Size(38, 13);
        this.lblName.TabIndex = 0;
        this.lblName.Text = "Name:";
        this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.lblReferTo.AutoSize = true;
        this.lblReferTo.Location = new System.Drawing.Point(0, 137);
        this.lblReferTo.Margin = new Padding(0, 5, 0, 0);
        this.lblReferTo.Name = "lblReferTo";
        this.lblReferTo.Size = new System.Drawing.Size(48, 13);
        this.lblReferTo.TabIndex = 6;
        this.lblReferTo.Text = "Refer to:";
        this.lblReferTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.cbScope.Dock = DockStyle.Fill;
        this.cbScope.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbScope.FormattingEnabled = true;
        this.cbScope.IntegralHeight = false;
        this.cbScope.Location = new System.Drawing.Point(60, 28);
        this.cbScope.Margin = new Padding(0, 0, 1, 0);
        this.cbScope.MaxDropDownItems = 6;
        this.cbScope.Name = "cbScope";
        this.cbScope.Size = new System.Drawing.Size(244, 21);
        this.cbScope.TabIndex = 3;
        this.cbScope.Enter += new EventHandler(this.cbScope_Enter);
        this.cbScope.KeyDown += new KeyEventHandler(this.cbScope_KeyDown);
        this.lblScope.AutoSize = true;
        this.lblScope.Location = new System.Drawing.Point(3, 28);
        this.lblScope.Name = "lblScope";
        this.lblScope.Size = new System.Drawing.Size(41, 13);
        this.lblScope.TabIndex = 2;
        this.lblScope.Text = "Scope:";
        this.lblScope.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.txtComment.Dock = DockStyle.Fill;
        this.txtComment.Location = new System.Drawing.Point(60, 56);
        this.txtComment.Margin = new Padding(0, 0, 1, 0);
        this.txtComment.MaxLength = 255;
        this.txtComment.Multiline = true;
        this.txtComment.Name = "txtComment";
        this.txtComment.Size = new System.Drawing.Size(244, 76);
        this.txtComment.TabIndex = 5;
        this.lblComment.AutoSize = true;
        this.lblComment.Location = new System.Drawing.Point(3, 56);
        this.lblComment.Name = "lblComment";
        this.lblComment.Size = new System.Drawing.Size(54, 13);
        this.lblComment.TabIndex = 4;
        this.lblComment.Text = "Comment:";
        this.tblMain.ColumnCount = 2;
        this.tblMain.ColumnStyles.Add(new ColumnStyle());
        this.tblMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        this.tblMain.Controls.Add((Control)this.lblName, 0, 0);
        this.tblMain.Controls.Add((Control)this.txtName, 1, 0);
        this.tblMain.Controls.Add((Control)this.lblScope, 0, 1);
        this.tblMain.Controls.Add((Control)this.cbScope, 1, 1);
        this.tblMain.Controls.Add((Control)this.lblComment, 0, 2);
        this.tblMain.Controls.Add((Control)this.txtComment, 1, 2);
        this.tblMain.Controls.Add((Control)this.lblReferTo, 0, 3);
        this.tblMain.Controls.Add((Control)this.ReferToTextBox, 1, 3);
        this.tblMain.Controls.Add((Control)this.tblButtonFunction, 0, 4);
        this.tblMain.Location = new System.Drawing.Point(0, 6);
        this.tblMain.Margin = new Padding(0);
        this.tblMain.Name = "tblMain";
        this.tblMain.RowCount = 5;
        this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
        this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
        this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 76f));
        this.tblMain.RowStyles.Add(new RowStyle());
        this.tblMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 28f));
        this.tblMain.Size = new System.Drawing.Size(305, 192);
        this.tblMain.TabIndex = 0;
        this.tblButtonFunction.ColumnCount = 4;
        this.tblMain.SetColumnSpan((Control)this.tblButtonFunction, 2);
        this.tblButtonFunction.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
        this.tblButtonFunction.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29f));
        this.tblButtonFunction.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 2f));
        this.tblButtonFunction.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 29f));
        this.tblButtonFunction.Controls.Add((Control)this.btnOK, 1, 0);
        this.tblButtonFunction.Controls.Add((Control)this.btnCancel, 3, 0);
        this.tblButtonFunction.Location = new System.Drawing.Point(0, 167);
        this.tblButtonFunction.Margin = new Padding(0);
        this.tblButtonFunction.MinimumSize = new System.Drawing.Size(226, 25);
        this.tblButtonFunction.Name = "tblButtonFunction";
        this.tblButtonFunction.RowCount = 1;
        this.tblButtonFunction.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        this.tblButtonFunction.Size = new System.Drawing.Size(305, 25);
        this.tblButtonFunction.TabIndex = 8;
        this.AcceptButton = (IButtonControl)this.btnOK;
        this.CancelButton = (IButtonControl)this.btnCancel;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
        this.AutoScaleMode = AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.Controls.Add((Control)this.tblMain);
        this.Name = "EditCustomNameForm";
        this.Padding = new Padding(6);
        this.tblMain.ResumeLayout(false);
        this.tblMain.PerformLayout();
        this.tblButtonFunction.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Handlers receive this form and a TextEventArgs holding the hashed key built in btnOK_Click.
    /// </summary>
    public delegate void CustomNameChangedHandler(object sender, TextEventArgs e);
}
