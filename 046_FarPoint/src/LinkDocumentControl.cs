/*
 * Lets the user pick a place in the current workbook, either by typing a cell reference or by
 * choosing a visible worksheet or a defined name from a tree with two root nodes. OnLoad fills the
 * tree, preselects the anchor sheet or the place the existing hyperlink points to, and only then
 * wires the tree and text box events. After that, selections and edits run through ApplyUC_Info
 * and ChangeTbCellRef, which keep the text box, the _address field and the host form's link text,
 * display text and OK button in step. The host is found with FindForm and cast to
 * SelectPlaceInDocument when _selectPlace is set, or to HyperlinkForm otherwise, so the control
 * must be placed in one of those. On acceptance, ValidateInput and SelectedReference turn the
 * selection into a reference string, and NormalizeReference rewrites typed addresses in the
 * workbook's reference style.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.UI;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Dialogs;

internal class LinkDocumentControl : UserControl
{
    /// <summary>
    /// Chooses the mode. When true, the host is SelectPlaceInDocument, defined names resolve to
    /// their sheet-qualified name, and non-sheet nodes clear the text box. When false, the host is
    /// HyperlinkForm and its link and display text are kept updated.
    /// </summary>
    bool _selectPlace;

    /// <summary>
    /// Supplies the anchor worksheet, the existing hyperlink and the target range; every
    /// reference-style check reads the calc engine of this workbook.
    /// </summary>
    IShapeSource _source;

    private System.Windows.Forms.Label lblCellRef;
    private System.Windows.Forms.TextBox tbCellRef;
    private System.Windows.Forms.Label lblPlaces;
    private System.Windows.Forms.TreeView tvPlaces;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

    /// <summary>
    /// Gets element name based on reference style of Excel calc engine.
    /// </summary>
    string DefaultReference
    {
        get {
            // Gives the top-left cell in the engine's current notation; it is used to refill an
            // empty text box.
            bool isA1Style = _source.ShapeAnchor.WorkbookImpl.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
            if (isA1Style) {
                return "A1";
            } else {
                return "R1C1";
            }
        }
    }

    /// <summary>
    /// Last text computed by ChangeTbCellRef; it is compared with the host's LinkText to tell
    /// whether the user has replaced the link text.
    /// </summary>
    string _address;

    /// <summary>
    /// Gets or sets TextBox contents
    /// </summary>
    public string PreviousAddress
    {
        get {
            return _address;
        }
        set {
            _address = value;
        }
    }

    /// <summary>
    /// Gets the cell reference textbox.
    /// </summary>
    internal TextBox CellReferenceBox
    {
        get {
            return tbCellRef;
        }
    }

    /// <summary>
    /// Gets a TreeView.
    /// </summary>
    internal TreeView PlacesTree
    {
        get { return tvPlaces; }
    }

    /// <summary>
    /// Read returned value.
    /// </summary>
    public string SelectedReference
    {
        get {
            // Requires a selected node. Root nodes carry no Tag, so they fall through both casts
            // and yield null.
            IName name = tvPlaces.SelectedNode.Tag as IName;
            IWorksheet sheet;
            if (name != null)
            {
                // In select-place mode a name yields its own name, qualified when it is scoped to
                // a sheet, e.g. Sheet2!Total; otherwise it yields what the name refers to, in the
                // engine's current style.
                if (_selectPlace)
                {
                    sheet = name.Worksheet;

                    if (sheet != null)
                    {
                        StringBuilder sb2 = StringBuilderCache.Acquire(64);
                        FormulaEngine.UnparseReferenceSource((IReferenceSource)sheet, sb2);
                        sb2.Append('!');
                        sb2.Append(name.Name);
                        return StringBuilderCache.GetStringAndRelease(sb2);
                    }
                    else
                    {
                        return name.Name;
                    }
                }
                else
                {
                    if (IsA1Style)
                        return name.GetRefersTo(0, 0);
                    else
                        return name.RefersToR1C1;
                }
            }
            // For a sheet node, the typed text is resolved on that sheet relative to row 1, column
            // 1 and formatted as an address in the current style.
            Worksheet sht = tvPlaces.SelectedNode.Tag as Worksheet;
            if (sht != null)
            {
                WorksheetReference reference =  UIHelper.GetWorksheetPlace(tbCellRef.Text, sht as IWorksheet, 1, 1, true, null);
                return UIHelper.GetAddress(reference, false, IsA1Style);
            }
            return null;
        }
    }

    /// <summary>
    /// Creates a instance of the <see cref="LinkDocumentControl"/> control.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="selectPlace"></param>
    public LinkDocumentControl(IShapeSource source, bool selectPlace)
    {
        // Strings come from the HyperlinkForm resource table, so this control shares the hyperlink
        // dialog's localized texts.
        _resources = new FarPoint.MultilingualResourcesManager(typeof(HyperlinkForm));
        Visible = false;
        this._source = source;
        this._selectPlace = selectPlace;
        // InitializeComponent creates the labels with default English text; InitializeComponents
        // must run after it to overwrite them with localized strings.
        InitializeComponent();
        InitializeComponents();
    }
    FarPoint.MultilingualResourcesManager _resources;
    private void InitializeComponents()
    {
        this.lblCellRef.Text = _resources.GetString("HyperLinkForm_LinkDocumentControl_LabelCellRef");
        lblPlaces.Text = _resources.GetString("HyperLinkForm_LinkDocumentControl_LabelPlaces");
    }

    /// <summary>
    /// Returns True if Excel is A1ContextStyle.
    /// </summary>
    /// <returns></returns>
    private bool IsA1Style
    {
        get {
            return _source.ShapeAnchor.WorkbookImpl.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1;
        }
    }


    /// <summary>
    /// Called when loading the control.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);

        IWorksheet sheet = _source.ShapeAnchor;
        IWorksheets sheets = sheet.Workbook.Worksheets;

        // Root order is relied on elsewhere: Nodes[0] holds worksheets and Nodes[1] holds defined
        // names.
        TreeNode node = new TreeNode(_resources.GetString("HyperLinkForm_LinkDocumentControl_CellRef"));
        TreeNode defNameNode = new TreeNode(_resources.GetString("HyperLinkForm_LinkDocumentControl_DefNames"));
        tvPlaces.Nodes.Add(node);
        tvPlaces.Nodes.Add(defNameNode);

        
        foreach (IWorksheet s in sheets)
        {
            // Only ordinary, visible worksheets are offered; each node's Tag is the sheet itself.
            if (s.Type == WorksheetType.Worksheet && s.Visible == SheetVisibility.Visible)
            {
                node.Nodes.Add(new TreeNode(s.Name) { Tag = s });
            }
        }
        IName[] defNames = sheet.Workbook.Names.GetNames(FilterOptions.RefersTo, FilterScopes.All, false);

        foreach (IName defName in defNames)
        {
            // Each name is evaluated at A1 of the anchor sheet. It is listed only when it yields a
            // reference, has no errors and is visible. Sheet-scoped names are shown as Sheet!Name.
            IValue value = sheet.Workbook.WorkbookSet.CalculationEngine.Evaluate(IsA1Style ? defName.GetRefersTo(0, 0) : defName.RefersToR1C1, sheet,new CellReference(0,0));

            if (value != null && ((DefinedName)defName).ContainsErrors() == false && defName.Visible)
            {
                if (value.ValueType == GrapeCity.CalcEngine.ValueType.UniReference || value.ValueType == GrapeCity.CalcEngine.ValueType.Reference || value.ValueType == GrapeCity.CalcEngine.ValueType.ReferenceArray)
                {
                    string nameText = defName.Worksheet == null ? string.Empty : defName.Worksheet.Name + "!";
                    defNameNode.Nodes.Add(new TreeNode(nameText + defName.Name) { Tag = defName});
                }
            }
        }

        node.Expand();
        defNameNode.Expand();        

        tvPlaces.Focus();
        // The event handlers are not attached yet, so setting the text and the selection here
        // triggers no synchronization.
        tbCellRef.Text = DefaultReference;

        // Preselects the anchor sheet; if it is hidden or not an ordinary worksheet, no node is
        // selected here.
        foreach (TreeNode n in tvPlaces.Nodes[0].Nodes)
        {
            IWorksheet w = n.Tag as IWorksheet;

            if(w != null)
            {
                if (w == sheet)
                    tvPlaces.SelectedNode = n;
            }
        }

        IEvaluationContext ctx = sheet.Workbook.WorkbookSet.CalculationEngine.EvaluationContext;

        Hyperlink hlink = _source.Hyperlink;
        if (hlink != null)
        {
            // Address is preferred and SubAddress is the fallback; a leading '#' is stripped, e.g.
            // "#Sheet2!B3" becomes "Sheet2!B3".
            string link = (string.IsNullOrEmpty(hlink.Address) ? hlink.SubAddress : hlink.Address) ?? string.Empty;
            if (link.Length > 0 && link[0] == '#')
            {
                link = link.Substring(1);
            }

            IValue value = sheet.Workbook.WorkbookSet.CalculationEngine.Evaluate(link, sheet, new CellReference(0, 0));

            RangeReference rangeRef = new RangeReference(0, 0, CellRelation.Absolute);
            IReferenceSource refSource = null;
            if (value != null)
            {
                if (value.ValueType == GrapeCity.CalcEngine.ValueType.UniReference || value.ValueType == GrapeCity.CalcEngine.ValueType.Reference)
                {
                    refSource = value.GetReferenceSource(ctx);
                    rangeRef = value.GetReference(ctx, 0);
                    rangeRef.SwitchReferenceType(CellRelation.Absolute);                    
                }
                else if(value.ValueType == GrapeCity.CalcEngine.ValueType.Number)
                {
                    // A link that evaluates to a number clears the host's link text, but only when
                    // the source is a HyperlinkForm.
                    HyperlinkForm f = this._source as HyperlinkForm;
                    if (f != null) {
                        f.LinkText = null;
                    }
                }
            }
            if (refSource != null)
            {
                // If the link text is itself a defined name, the matching node under the names
                // root is selected by name comparison.
                IName definedName = _source.ShapeAnchor.WorkbookImpl.Names[link, null];
                if (definedName != null)
                {
                    foreach (TreeNode n in tvPlaces.Nodes[1].Nodes)
                    {
                        IName n2 = n.Tag as IName;

                        if (n2 != null)
                        {
                            if (definedName.Name == n2.Name)
                            {
                                tvPlaces.SelectedNode = n;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise the sheet node that owns the evaluated reference is selected.
                    foreach (TreeNode n in tvPlaces.Nodes[0].Nodes)
                    {
                        IWorksheet w = n.Tag as IWorksheet;
                        if (w != null)
                        {
                            if (w == refSource)
                            {
                                tvPlaces.SelectedNode = n;
                                break;
                            }
                        }
                    }

                    // The part after the first '!' goes into the text box, e.g. "Sheet2!B3" gives
                    // "B3"; text without '!' is used whole. Select-place mode leaves the box
                    // empty.
                    int sheetNamelength = link.IndexOf("!");
                    tbCellRef.Text = this._selectPlace ? null : (sheetNamelength > 0 ? link.Substring(sheetNamelength + 1, link.Length - sheetNamelength - 1) : link);
                }
            }
        }
        else
        {
            // With no existing hyperlink, typing starts in the text box with the caret at the
            // beginning.
            tbCellRef.Focus();
            tbCellRef.SelectionStart = 0;
        }

        // Synchronizes once with modified false, so the host's LinkText is kept. Handlers are
        // attached last, so the setup above never runs them.
        ApplyUC_Info();
        ChangeTbCellRef(false);
        tvPlaces.AfterSelect += RefreshTree;
        tvPlaces.NodeMouseDoubleClick += tv_NodeMouseDoubleClick;
        tbCellRef.TextChanged += tb_TextChanged;
    }

    void tv_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
    {
        // Double-clicking a root node does nothing; any other node accepts the dialog through the
        // host's AcceptButton.
        if (e.Node == tvPlaces.Nodes[0] || e.Node == tvPlaces.Nodes[1])
            return;

        Form f;

        if (_selectPlace)
            f = (SelectPlaceInDocument)this.FindForm();
        else
            f = (HyperlinkForm)this.FindForm();        

        f.AcceptButton.PerformClick();
    }

    void tb_TextChanged(object sender, EventArgs e)
    {
        ChangeTbCellRef();
    }

    /// <summary>
    /// ApplyUC_Info may change the text, which raises TextChanged and so calls ChangeTbCellRef; the
    /// explicit call below also covers selections where the text is unchanged.
    /// </summary>
    void RefreshTree(object sender, TreeViewEventArgs e)
    {
        ApplyUC_Info();
        ChangeTbCellRef();
    }


    /// <summary>
    /// Sets a element name to TextBox.
    /// </summary>
    private void ApplyUC_Info()
    {
        // On a sheet node, typed text is kept and refilled only when empty. On a name in
        // select-place mode, the box shows the name's resolved range. In every other case the box
        // gets null in select-place mode, or the default reference otherwise.
        if (tvPlaces.SelectedNode.Tag is IWorksheet)
        {
            if (string.IsNullOrEmpty(tbCellRef.Text))
            {
                tbCellRef.Text = DefaultReference;
            }
        }
        else
        {
            if (_selectPlace)
            {
                IName name = tvPlaces.SelectedNode.Tag as IName;
                if (name != null)
                {
                    tbCellRef.Text = GetNameReferenceText(name);
                    return;
                }
            }
            tbCellRef.Text = _selectPlace ? null : DefaultReference;
        }
    }

    /// <summary>
    /// Returns element name selected from tree.
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    private string GetNameReferenceText(IName name)
    {
        // Evaluates the name as it is listed in the tree. A single reference is located relative
        // to the active cell and formatted by OutputText. A reference list is formatted area by
        // area and joined with commas, e.g. "$A$1,$C$3:$D$4". Any other result gives an empty
        // string.
        IEvaluationContext ctx = _source.ShapeAnchor.WorkbookImpl.WorkbookSet.CalculationEngine.EvaluationContext;

        int row, col;
        (_source.ShapeAnchor as Worksheet).View.GetActiveCell(out row, out col);

        string nameText = name.Worksheet == null ? string.Empty : name.Worksheet.Name + "!";
        string refText = nameText + name.Name;
        IValue value = _source.ShapeAnchor.WorkbookImpl.WorkbookSet.CalculationEngine.Evaluate(refText, _source.ShapeAnchor, new CellReference(0, 0));
        if (value != null)
        {
            if (value.ValueType == GrapeCity.CalcEngine.ValueType.Reference || value.ValueType == GrapeCity.CalcEngine.ValueType.UniReference)
            {
                WorksheetReference wrf = UIHelper.GetWorksheetPlace(refText, _source.ShapeAnchor as IWorksheet, row, col, true, IsA1Style);
                // The name's sheet is passed as reference source only when it differs from the
                // anchor sheet; workbook-scoped names pass null.
                return OutputText((RangeReference)wrf.Range, name.Worksheet != _source.ShapeAnchor ? name.Worksheet as Worksheet : null);
            }
            else if (value.ValueType == GrapeCity.CalcEngine.ValueType.ReferenceArray)
            {
                RangeReference[] refs = new RangeReference[value.ReferenceCount];
                value.CopyReferenceTo(ctx, refs, 0);
                string str = string.Empty;
                for (int i = 0; i < refs.Length; i++)
                {
                    str += OutputText(refs[i], name.Worksheet != _source.ShapeAnchor ? name.Worksheet as Worksheet : null);
                    if (i < refs.Length - 1)
                        str += ",";
                }
                return str;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns string of selected cell reference.
    /// </summary>
    /// <param name="wrf"></param>
    /// <param name="refSource"></param>
    /// <returns></returns>
    private string OutputText(RangeReference wrf, IReferenceSource refSource)
    {
        // In A1 style the range is made absolute first, so B3 prints as $B$3; R1C1 output keeps
        // the range's own relation. One-cell ranges are unparsed through TopLeft to print a single
        // cell rather than a range.
        StringBuilder sbr2 = StringBuilderCache.Acquire(64);
        if (IsA1Style)
        {
            wrf.SwitchReferenceType(CellRelation.Absolute);
            if (wrf.IsOneCell())
            {
                FormulaEngine.UnparseA1Reference(wrf.TopLeft, sbr2, refSource, null);
            }
            else
            {
                FormulaEngine.UnparseA1Reference(wrf, sbr2, refSource, null);
            }
        }
        else
        {
            if (wrf.IsOneCell())
            {
                FormulaEngine.UnparseR1C1Reference(wrf.TopLeft, sbr2, refSource, null);
            }
            else
            {
                FormulaEngine.UnparseR1C1Reference(wrf, sbr2, refSource, null);
            }
        }
        return StringBuilderCache.GetStringAndRelease(sbr2);
    }

    /// <summary>
    /// Derives the current link text from the selection and the text box, then pushes it to the
    /// host. When modified is false, the host's LinkText is left as it is.
    /// </summary>
    private void ChangeTbCellRef(bool modified = true)
    {
        TreeNode selectedNode = tvPlaces.SelectedNode; 
        if(selectedNode == null)
        {
            return;
        }
        string text = tbCellRef.Text;
        Worksheet sheet = selectedNode.Tag as Worksheet;
        if (sheet != null)
        {
            tbCellRef.Enabled = true;
            if (!string.IsNullOrEmpty(text))
            {
                Workbook book = sheet.Workbook;
                // Tables, workbook names, sheet-scoped names and text already prefixed with this
                // sheet's name are left as typed.
                if (book.GetTable(text) == null && book.Names.Get(text) == null && sheet.Names.Get(text) == null && !text.StartsWith(sheet.Name + "!", StringComparison.OrdinalIgnoreCase))
                {
                    RangeReference rf = new RangeReference();
                    //text is cell reference
                    if ((sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1 ? FormulaEngine.TryParseA1Reference(text, 0, 0, ref rf) :  FormulaEngine.TryParseR1C1Reference(text, ref rf)))
                    {
                        StringBuilder sb = new StringBuilder();
                        FormulaEngine.UnparseReferenceSource(sheet, sb);
                        sb.Append("!");
                        sb.Append(text);
                        text = sb.ToString();
                    }

                }
            }
        }
        else
        {
            // Name and root nodes disable typing; a name contributes its node caption, and a root
            // keeps whatever text is in the box.
            tbCellRef.Enabled = false;
            if (selectedNode.Tag as IName != null)
            {
                text = selectedNode.Text;
            }
        }

        // OK is enabled only when a real sheet or name node is selected, not a root.
        bool active = tvPlaces.SelectedNode != tvPlaces.Nodes[0] && tvPlaces.SelectedNode != tvPlaces.Nodes[1];
        if (_selectPlace) {
            ((SelectPlaceInDocument)this.FindForm()).OkEnabled = active;
        }
        else
        {
            HyperlinkForm form = (HyperlinkForm)this.FindForm();
            // LinkText follows the address only while it still equals the previous address, so a
            // link text the user has edited is not overwritten.
            if (modified && form.LinkText == this._address)
                form.LinkText = text;
            form.SetDisplayText(text, true);
            form.OkEnabled = active;
        }

        // Stored last, so the next comparison with LinkText uses this call's text.
        this._address = text;
    }

    /// <summary>
    /// Generates a element name for the given reference text.
    /// </summary>
    /// 
    /// <param name="sheet"></param>
    /// <param name="row"></param>
    /// <param name="column"></param>
    /// <param name="address"></param>
    /// <returns></returns>
    internal static string NormalizeReference(GrapeCity.Spreadsheet.Worksheet sheet, int row, int column, string address)
    {
        // First tries the text as a place relative to (row, column). If that is invalid, it
        // evaluates the text, e.g. a defined name, and uses the result when it is a reference on a
        // worksheet. A valid place is reformatted in the workbook's style; anything else is
        // returned unchanged.
        WorksheetReference reference=  UIHelper.GetWorksheetPlace(address, sheet as IWorksheet, row, column, true, null);

        if (!reference.IsValid(true))
        {
            IValue value = sheet.WorkbookSet.CalculationEngine.Evaluate(address, sheet, new CellReference(row, column));

            if (value != null)
            {
                switch (value.ValueType)
                {
                    case GrapeCity.CalcEngine.ValueType.UniReference:
                    case GrapeCity.CalcEngine.ValueType.Reference:
                            {
                                Worksheet s = value.GetReferenceSource(null) as Worksheet;

                                if (s != null)
                                {

                                    reference = new WorksheetReference(s, value.GetReference(null, 0));
                                }
                            }
                        break;
                }
            }
        }

        if (reference.IsValid(true))
        {
            return UIHelper.GetAddress(reference, false, sheet.WorkbookSet.CalculationEngine.ReferenceStyle == ReferenceStyle.A1);
        }

        return address;
    }

    /// <summary>
    /// Called by DialogBox After Click OK button.
    /// </summary>
    /// <param name="url"></param>
    /// <param name="displayText"></param>
    /// <param name="isName"></param>
    /// <returns></returns>
    public bool ValidateInput(ref string url, out string displayText, out bool isName)
    {
        // A name node, or no selection, is accepted at once with isName set and url untouched.
        isName = false;
        displayText = this._address;
        TreeNode node = tvPlaces.SelectedNode;
        if (node == null || node.Tag is IName)
        {
            isName = true;
            return true;
        }
        

        if (string.IsNullOrEmpty(tbCellRef.Text) && _selectPlace && node.Tag is IWorksheet)
        {
            // Setting the text raises TextChanged, which recomputes _address, so displayText is
            // read again below.
            tbCellRef.Text = DefaultReference;
        }
        displayText = this._address;
        Worksheet worksheet = _source.ShapeAnchor;
        int num;
        int num2;
        worksheet.View.GetActiveCell(out num, out num2);
        bool flag;
        // Only when there is display text and a target range: a null url takes the range's text, a
        // url equal to the display text normalizes both together, and any other url leaves url
        // alone and normalizes only the display text.
        if (!string.IsNullOrEmpty(displayText) && _source.TargetRange != null)
        {
            if (url == null)
            {
                url = _source.TargetRange.Text;
            }
            else if (url == displayText)
            {
                string text = url = NormalizeReference(worksheet, num, num2, url);
                displayText = text;
            }
            else
            {
                displayText = NormalizeReference(worksheet, num, num2, displayText);
            }
        }
        
        // The typed text is evaluated on the selected sheet, or on the anchor sheet otherwise, at
        // the active cell. Only a Reference or UniReference result passes; every other type, or
        // null, returns false.
        Worksheet worksheet2 = node.Tag as Worksheet;
        if (worksheet2 != null)
        {
            worksheet = worksheet2;
        }
        IValue value = _source.ShapeAnchor.WorkbookImpl.WorkbookSet.CalculationEngine.Evaluate(tbCellRef.Text, worksheet, new CellReference(num, num2));

        if (value != null)
        {
            if (value.ValueType == GrapeCity.CalcEngine.ValueType.Reference || value.ValueType == GrapeCity.CalcEngine.ValueType.UniReference)
            {
                flag = true;
            }
            else
            {
                flag = false;
            }
        }
        else
        {
            flag = false;
        }

        if (flag)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Releases the designer container only on explicit disposal, then defers to the base control.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows フォーム デザイナで生成されたコード

    /// <summary>
    /// ウィンドウ デザイナで必要です。
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
        lblCellRef = new System.Windows.Forms.Label();
        tbCellRef = new System.Windows.Forms.TextBox();
        lblPlaces = new System.Windows.Forms.Label();
        tvPlaces = new System.Windows.Forms.TreeView();
        this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
        this.tableLayoutPanel1.SuspendLayout();
        this.SuspendLayout();
        // 
        // lblCellRef
        // 
        this.lblCellRef.AutoSize = true;
        this.lblCellRef.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblCellRef.Location = new System.Drawing.Point(0, 0);
        this.lblCellRef.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
        this.lblCellRef.Name = "lblCellRef";
        this.lblCellRef.Size = new System.Drawing.Size(442, 25);
        this.lblCellRef.TabIndex = 0;
        this.lblCellRef.Text = "Type the c&ell reference:";
        this.lblCellRef.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        // 
        // tbCellRef
        // 
        this.tbCellRef.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tbCellRef.Location = new System.Drawing.Point(3, 28);
        this.tbCellRef.Name = "tbCellRef";
        this.tbCellRef.Size = new System.Drawing.Size(439, 20);
        this.tbCellRef.TabIndex = 1;
        this.tbCellRef.Text = "A1";
        // 
        // lblPlaces
        // 
        this.lblPlaces.AutoSize = true;
        this.lblPlaces.Dock = System.Windows.Forms.DockStyle.Fill;
        this.lblPlaces.Location = new System.Drawing.Point(0, 53);
        this.lblPlaces.Margin = new System.Windows.Forms.Padding(0, 3, 3, 0);
        this.lblPlaces.Name = "lblPlaces";
        this.lblPlaces.Size = new System.Drawing.Size(442, 14);
        this.lblPlaces.TabIndex = 2;
        this.lblPlaces.Text = "Or select a pla&ce in this document:";
        // 
        // tvPlaces
        // 
        this.tvPlaces.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tvPlaces.Location = new System.Drawing.Point(3, 70);
        this.tvPlaces.Name = "tvPlaces";
        this.tvPlaces.Size = new System.Drawing.Size(439, 158);
        this.tvPlaces.TabIndex = 3;
        this.tvPlaces.HideSelection = false;
        // 
        // tableLayoutPanel1
        // 
        this.tableLayoutPanel1.ColumnCount = 1;
        this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Controls.Add(lblCellRef, 0, 0);
        this.tableLayoutPanel1.Controls.Add(tvPlaces, 0, 3);
        this.tableLayoutPanel1.Controls.Add(tbCellRef, 0, 1);
        this.tableLayoutPanel1.Controls.Add(lblPlaces, 0, 2);
        this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
        this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        this.tableLayoutPanel1.RowCount = 4;
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
        this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tableLayoutPanel1.Size = new System.Drawing.Size(445, 231);
        this.tableLayoutPanel1.TabIndex = 4;
        // 
        // LinkDocumentControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "HyperLinkForm_LinkDocumentControl";
        this.Size = new System.Drawing.Size(445, 231);
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this.ResumeLayout(false);

    }

    #endregion
}
