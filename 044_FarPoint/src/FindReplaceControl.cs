/*
 * Hosts the find and replace inputs and the search options for a spreadsheet. Each Format button's
 * split menu sets CurrentFormat in one of three ways: from the Format Cells dialog, from a cell
 * clicked in the grid, or by clearing it. The owning form must be a child of a RalraNo, because
 * these handlers cast form.Parent to that type. When built for find only, the constructor strips
 * the replace row from the layout.
 */
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;

internal class FindReplaceControl : System.Windows.Forms.UserControl
{
    #region Constructor def
    /// <summary>
    /// Format chosen through the Format menu; the clear item and a cancelled dialog both set it to
    /// StyleFormat.Empty.
    /// </summary>
    internal GrapeCity.Spreadsheet.StyleFormat CurrentFormat;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel tblLayoutFindReplace;
    private System.Windows.Forms.Label lbFindWhat;
    private System.Windows.Forms.Label lbPreviewFind;
    private System.Windows.Forms.ComboBox cbFind;
    private FarPoint.Win.Spread.Controls.SplitDropDownButton btnFindFormat;
    private System.Windows.Forms.TableLayoutPanel tblOption;
    private System.Windows.Forms.Label lbWithin;
    private System.Windows.Forms.ComboBox cbWithin;
    private System.Windows.Forms.Label lbSearch;
    private System.Windows.Forms.ComboBox cbSearch;
    private System.Windows.Forms.ComboBox cbLookin;
    private System.Windows.Forms.Label lbLookin;
    private System.Windows.Forms.CheckBox cbMatchCase;
    private System.Windows.Forms.CheckBox cbMatchEntire;
    private System.Windows.Forms.Button btnOption;
    private FarPoint.Win.Spread.Controls.SplitDropDownButton btnReplaceFormat;
    private System.Windows.Forms.Label lbPreviewReplace;
    private System.Windows.Forms.ComboBox cbReplace;
    private System.Windows.Forms.Label lbReplace;

    public FindReplaceControl(bool initAsFind)
    {
        InitializeComponent();
        // Row 1 of tblLayoutFindReplace holds the replace label, box, preview and button. Removing
        // one control per column (four) and then the row style leaves only the find row.
        if (initAsFind)
        {
            for (int i = 0; i < tblLayoutFindReplace.ColumnCount; i++)
            {
                System.Windows.Forms.Control control = tblLayoutFindReplace.GetControlFromPosition(i, 1);
                tblLayoutFindReplace.Controls.Remove(control);
            }
            tblLayoutFindReplace.RowStyles.RemoveAt(1);
        }
        SetDefaultValue();
    }

    /// <summary>
    /// Runs after InitializeComponent because the combo items are added there. Index 0 selects
    /// "Sheet", "By Rows" and "Formulas". Only btnFindFormat gets a menu here, so
    /// btnReplaceFormat's split area does nothing.
    /// </summary>
    private void SetDefaultValue()
    {
        btnFindFormat.Menu = GetContextMenuStrip();
        cbWithin.SelectedIndex = 0;
        cbSearch.SelectedIndex = 0;
        cbLookin.SelectedIndex = 0;
    }

    /// <summary>
    /// Builds a new menu on each call, with item captions taken from resources. The three items, in
    /// order, open the dialog, pick a format from the grid, and clear it.
    /// </summary>
    private System.Windows.Forms.ContextMenuStrip GetContextMenuStrip()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindReplaceControl));
        System.Windows.Forms.ContextMenuStrip menu = new System.Windows.Forms.ContextMenuStrip();
        System.Windows.Forms.ToolStripItem menuFormat = menu.Items.Add(resources.GetString("menuFormat"));
        menuFormat.Click += new System.EventHandler(OnMenuFormatClick);
        menuFormat = menu.Items.Add(resources.GetString("menuChooseFormat"));
        menuFormat.Click += new System.EventHandler(OnMenuChooseFormatClick);
        menuFormat = menu.Items.Add(resources.GetString("menuClearFormat"));
        menuFormat.Click += new System.EventHandler(OnMenuClearFormatClick);

        return menu;
    }

    private void OnMenuClearFormatClick(object sender, EventArgs e)
    {
        CurrentFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;
    }

    /// <summary>
    /// The owning form is hidden so the user can click the grid behind it; the form is expected to
    /// be parented to an RalraNo, or the cast throws.
    /// </summary>
    private void OnMenuChooseFormatClick(object sender, EventArgs e)
    {
        System.Windows.Forms.Form form = FindForm();
        form.Hide();
        FarPoint.Win.Spread.RalraNo spread = (RalraNo)form.Parent;
        spread.CellClick += Spread_CellClick;
    }

    /// <summary>
    /// Catches only the first grid click after the choose item. The handler removes itself at the
    /// end, and the hidden form is shown again before the format is read.
    /// </summary>
    private void Spread_CellClick(object sender, CellClickEventArgs e)
    {
        System.Windows.Forms.Form form = FindForm();
        FarPoint.Win.Spread.RalraNo spread = (RalraNo)form.Parent;
        GrapeCity.Spreadsheet.Worksheet worksheet = (GrapeCity.Spreadsheet.Worksheet)spread.ActiveSheet.AsWorksheet();
        form.Show();
        // A header or footer click passes -1 as the row, so the whole column's format is read; a
        // row header passes -1 as the column.
        if (e.ColumnHeader || e.ColumnFooter)
        {
            CurrentFormat = worksheet.GetStyleFormat(-1, e.Column, false);
        }
        else if (e.RowHeader)
        {
            CurrentFormat = worksheet.GetStyleFormat(e.Row, -1, false);
        }
        else
        {
            CurrentFormat = worksheet.GetStyleFormat(e.Row, e.Column, false);
        }
        spread.CellClick -= Spread_CellClick;
    }

    /// <summary>
    /// When the dialog is closed with anything other than OK, the current format is reset to empty;
    /// OK makes the format chosen in it the current format.
    /// </summary>
    private void OnMenuFormatClick(object sender, EventArgs e)
    {
        System.Windows.Forms.Form form = FindForm();
        FarPoint.Win.Spread.RalraNo spread = (RalraNo)form.Parent;
        FarPoint.Win.Spread.FormatCells dialog = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateFormatCellsDialog(spread, default(GrapeCity.Spreadsheet.StyleFormat), default(GrapeCity.Spreadsheet.GradientFillEffect), FarPoint.Win.Spread.FormatCells.FormatCellsTab.Number, false);
        // p_a is cleared on the new dialog before it is shown.
        dialog.p_a = false;
        if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        {
            CurrentFormat = GrapeCity.Spreadsheet.StyleFormat.Empty;
        }
        else
        {
            CurrentFormat = dialog.StyleFormat;
        }
    }

    /// <summary>
    /// True when the find preview label is hidden.
    /// </summary>
    internal bool FindPreviewHidden
    {
        get
        {
            return !lbPreviewFind.Visible;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Row 0 of tblLayoutFindReplace holds the find controls and row 1 the replace controls; the
    /// constructor depends on this when it removes row 1. Each ApplyResources call comes after the
    /// literal property values, so resource entries for that control replace them.
    /// </summary>
    private void InitializeComponent()
    {
        this.tblLayoutFindReplace = new System.Windows.Forms.TableLayoutPanel();
        this.lbPreviewReplace = new System.Windows.Forms.Label();
        this.cbReplace = new System.Windows.Forms.ComboBox();
        this.lbReplace = new System.Windows.Forms.Label();
        this.cbFind = new System.Windows.Forms.ComboBox();
        this.lbPreviewFind = new System.Windows.Forms.Label();
        this.lbFindWhat = new System.Windows.Forms.Label();
        this.tblOption = new System.Windows.Forms.TableLayoutPanel();
        this.cbMatchEntire = new System.Windows.Forms.CheckBox();
        this.cbLookin = new System.Windows.Forms.ComboBox();
        this.cbSearch = new System.Windows.Forms.ComboBox();
        this.lbWithin = new System.Windows.Forms.Label();
        this.cbWithin = new System.Windows.Forms.ComboBox();
        this.lbSearch = new System.Windows.Forms.Label();
        this.lbLookin = new System.Windows.Forms.Label();
        this.cbMatchCase = new System.Windows.Forms.CheckBox();
        this.btnOption = new System.Windows.Forms.Button();
        this.btnReplaceFormat = new FarPoint.Win.Spread.Controls.SplitDropDownButton();
        this.btnFindFormat = new FarPoint.Win.Spread.Controls.SplitDropDownButton();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindReplaceControl));
        this.tblLayoutFindReplace.SuspendLayout();
        this.tblOption.SuspendLayout();
        this.SuspendLayout();
        // 
        // tblLayoutFindReplace
        // 
        this.tblLayoutFindReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.tblLayoutFindReplace.ColumnCount = 4;
        this.tblLayoutFindReplace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblLayoutFindReplace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
        this.tblLayoutFindReplace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblLayoutFindReplace.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblLayoutFindReplace.Controls.Add(this.btnReplaceFormat, 3, 1);
        this.tblLayoutFindReplace.Controls.Add(this.lbPreviewReplace, 2, 1);
        this.tblLayoutFindReplace.Controls.Add(this.cbReplace, 1, 1);
        this.tblLayoutFindReplace.Controls.Add(this.lbReplace, 0, 1);
        this.tblLayoutFindReplace.Controls.Add(this.cbFind, 1, 0);
        this.tblLayoutFindReplace.Controls.Add(this.lbPreviewFind, 2, 0);
        this.tblLayoutFindReplace.Controls.Add(this.lbFindWhat, 0, 0);
        this.tblLayoutFindReplace.Controls.Add(this.btnFindFormat, 3, 0);
        this.tblLayoutFindReplace.Location = new System.Drawing.Point(3, 12);
        this.tblLayoutFindReplace.Name = "tblLayoutFindReplace";
        this.tblLayoutFindReplace.RowCount = 2;
        this.tblLayoutFindReplace.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        this.tblLayoutFindReplace.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
        this.tblLayoutFindReplace.Size = new System.Drawing.Size(543, 61);
        this.tblLayoutFindReplace.TabIndex = 0;
        // 
        // lbPreviewReplace
        // 
        this.lbPreviewReplace.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.lbPreviewReplace.Location = new System.Drawing.Point(350, 33);
        this.lbPreviewReplace.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
        this.lbPreviewReplace.Name = "lbPreviewReplace";
        this.lbPreviewReplace.Size = new System.Drawing.Size(99, 24);
        this.lbPreviewReplace.TabIndex = 5;
        this.lbPreviewReplace.Text = "No Format Set";
        this.lbPreviewReplace.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        resources.ApplyResources(this.lbPreviewReplace, "lbPreviewReplace");
        // 
        // cbReplace
        // 
        this.cbReplace.AllowDrop = true;
        this.cbReplace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.cbReplace.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F);
        this.cbReplace.FormattingEnabled = true;
        this.cbReplace.ItemHeight = 15;
        this.cbReplace.Location = new System.Drawing.Point(85, 33);
        this.cbReplace.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
        this.cbReplace.MinimumSize = new System.Drawing.Size(150, 0);
        this.cbReplace.Name = "cbReplace";
        this.cbReplace.Size = new System.Drawing.Size(259, 23);
        this.cbReplace.TabIndex = 2;
        // 
        // lbReplace
        // 
        this.lbReplace.AutoSize = true;
        this.lbReplace.Location = new System.Drawing.Point(7, 37);
        this.lbReplace.Margin = new System.Windows.Forms.Padding(7, 7, 3, 0);
        this.lbReplace.Name = "lbReplace";
        this.lbReplace.Size = new System.Drawing.Size(72, 13);
        this.lbReplace.TabIndex = 4;
        this.lbReplace.Text = "R&eplace with:";
        this.lbReplace.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        resources.ApplyResources(this.lbReplace, "lbReplace");
        // 
        // cbFind
        // 
        this.cbFind.AllowDrop = true;
        this.cbFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
        this.cbFind.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.25F);
        this.cbFind.FormattingEnabled = true;
        this.cbFind.ItemHeight = 15;
        this.cbFind.Location = new System.Drawing.Point(85, 3);
        this.cbFind.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
        this.cbFind.MinimumSize = new System.Drawing.Size(150, 0);
        this.cbFind.Name = "cbFind";
        this.cbFind.Size = new System.Drawing.Size(259, 23);
        this.cbFind.TabIndex = 1;
        // 
        // lbPreviewFind
        // 
        this.lbPreviewFind.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
        this.lbPreviewFind.Location = new System.Drawing.Point(350, 3);
        this.lbPreviewFind.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
        this.lbPreviewFind.Name = "lbPreviewFind";
        this.lbPreviewFind.Size = new System.Drawing.Size(99, 24);
        this.lbPreviewFind.TabIndex = 2;
        this.lbPreviewFind.Text = "No Format Set";
        this.lbPreviewFind.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        resources.ApplyResources(this.lbPreviewFind, "lbPreviewFind");
        // 
        // lbFindWhat
        // 
        this.lbFindWhat.AutoSize = true;
        this.lbFindWhat.Location = new System.Drawing.Point(7, 7);
        this.lbFindWhat.Margin = new System.Windows.Forms.Padding(7, 7, 3, 0);
        this.lbFindWhat.Name = "lbFindWhat";
        this.lbFindWhat.Size = new System.Drawing.Size(56, 13);
        this.lbFindWhat.TabIndex = 0;
        this.lbFindWhat.Text = "Fi&nd what:";
        this.lbFindWhat.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        resources.ApplyResources(this.lbFindWhat, "lbFindWhat");
        // 
        // tblOption
        // 
        this.tblOption.AutoSize = true;
        this.tblOption.ColumnCount = 3;
        this.tblOption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblOption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblOption.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
        this.tblOption.Controls.Add(this.cbMatchEntire, 2, 1);
        this.tblOption.Controls.Add(this.cbLookin, 1, 2);
        this.tblOption.Controls.Add(this.cbSearch, 1, 1);
        this.tblOption.Controls.Add(this.lbWithin, 0, 0);
        this.tblOption.Controls.Add(this.cbWithin, 1, 0);
        this.tblOption.Controls.Add(this.lbSearch, 0, 1);
        this.tblOption.Controls.Add(this.lbLookin, 0, 2);
        this.tblOption.Controls.Add(this.cbMatchCase, 2, 0);
        this.tblOption.Location = new System.Drawing.Point(3, 87);
        this.tblOption.Name = "tblOption";
        this.tblOption.RowCount = 3;
        this.tblOption.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblOption.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblOption.RowStyles.Add(new System.Windows.Forms.RowStyle());
        this.tblOption.Size = new System.Drawing.Size(338, 82);
        this.tblOption.TabIndex = 1;
        // 
        // cbMatchEntire
        // 
        this.cbMatchEntire.AutoSize = true;
        this.cbMatchEntire.Location = new System.Drawing.Point(181, 30);
        this.cbMatchEntire.Name = "cbMatchEntire";
        this.cbMatchEntire.Size = new System.Drawing.Size(148, 17);
        this.cbMatchEntire.TabIndex = 2;
        this.cbMatchEntire.Text = "Match entire cell c&ontents";
        this.cbMatchEntire.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.cbMatchEntire, "cbMatchEntire");
        // 
        // cbLookin
        // 
        this.cbLookin.FormattingEnabled = true;
        this.cbLookin.Items.AddRange(new object[] {
        "Formulas"});
        this.cbLookin.Location = new System.Drawing.Point(54, 57);
        this.cbLookin.Name = "cbLookin";
        this.cbLookin.Size = new System.Drawing.Size(121, 21);
        this.cbLookin.TabIndex = 3;
        // 
        // cbSearch
        // 
        this.cbSearch.FormattingEnabled = true;
        this.cbSearch.Items.AddRange(new object[] {
        "By Rows",
        "By Columns"});
        this.cbSearch.Location = new System.Drawing.Point(54, 30);
        this.cbSearch.Name = "cbSearch";
        this.cbSearch.Size = new System.Drawing.Size(121, 21);
        this.cbSearch.TabIndex = 2;
        // 
        // lbWithin
        // 
        this.lbWithin.AutoSize = true;
        this.lbWithin.Location = new System.Drawing.Point(3, 7);
        this.lbWithin.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
        this.lbWithin.Name = "lbWithin";
        this.lbWithin.Size = new System.Drawing.Size(40, 13);
        this.lbWithin.TabIndex = 0;
        this.lbWithin.Text = "Wit&hin:";
        resources.ApplyResources(this.lbWithin, "lbWithin");
        // 
        // cbWithin
        // 
        this.cbWithin.FormattingEnabled = true;
        this.cbWithin.Items.AddRange(new object[] {
        "Sheet",
        "Workbook"});
        this.cbWithin.Location = new System.Drawing.Point(54, 3);
        this.cbWithin.Name = "cbWithin";
        this.cbWithin.Size = new System.Drawing.Size(121, 21);
        this.cbWithin.TabIndex = 1;
        // 
        // lbSearch
        // 
        this.lbSearch.AutoSize = true;
        this.lbSearch.Location = new System.Drawing.Point(3, 34);
        this.lbSearch.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
        this.lbSearch.Name = "lbSearch";
        this.lbSearch.Size = new System.Drawing.Size(44, 13);
        this.lbSearch.TabIndex = 2;
        this.lbSearch.Text = "&Search:";
        resources.ApplyResources(this.lbSearch, "lbSearch");
        // 
        // lbLookin
        // 
        this.lbLookin.AutoSize = true;
        this.lbLookin.Location = new System.Drawing.Point(3, 61);
        this.lbLookin.Margin = new System.Windows.Forms.Padding(3, 7, 3, 0);
        this.lbLookin.Name = "lbLookin";
        this.lbLookin.Size = new System.Drawing.Size(45, 13);
        this.lbLookin.TabIndex = 4;
        this.lbLookin.Text = "&Look in:";
        resources.ApplyResources(this.lbLookin, "lbLookin");
        // 
        // cbMatchCase
        // 
        this.cbMatchCase.AutoSize = true;
        this.cbMatchCase.Location = new System.Drawing.Point(181, 3);
        this.cbMatchCase.Name = "cbMatchcase";
        this.cbMatchCase.Size = new System.Drawing.Size(82, 17);
        this.cbMatchCase.TabIndex = 5;
        this.cbMatchCase.Text = "Match &case";
        this.cbMatchCase.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.cbMatchCase, "cbMatchcase");
        // 
        // btnOption
        // 
        this.btnOption.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
        this.btnOption.Location = new System.Drawing.Point(458, 142);
        this.btnOption.Name = "btnOption";
        this.btnOption.Size = new System.Drawing.Size(85, 23);
        this.btnOption.TabIndex = 2;
        this.btnOption.Text = "Op&tions";
        this.btnOption.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.btnOption, "btnOption");
        // 
        // btnReplaceFormat
        // 
        this.btnReplaceFormat.AutoSize = true;
        this.btnReplaceFormat.Location = new System.Drawing.Point(455, 33);
        this.btnReplaceFormat.Name = "btnReplaceFormat";
        this.btnReplaceFormat.Size = new System.Drawing.Size(85, 23);
        this.btnReplaceFormat.TabIndex = 6;
        this.btnReplaceFormat.Text = "For&mat...";
        this.btnReplaceFormat.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.btnReplaceFormat, "btnReplaceFormat");
        // 
        // btnFindFormat
        // 
        this.btnFindFormat.AutoSize = true;
        this.btnFindFormat.Location = new System.Drawing.Point(455, 3);
        this.btnFindFormat.Name = "btnFindFormat";
        this.btnFindFormat.Size = new System.Drawing.Size(85, 23);
        this.btnFindFormat.TabIndex = 3;
        this.btnFindFormat.Text = "For&mat...";
        this.btnFindFormat.UseVisualStyleBackColor = true;
        resources.ApplyResources(this.btnFindFormat, "btnFindFormat");
        // 
        // FindReplaceMainControl
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.AutoSize = true;
        this.BackColor = System.Drawing.Color.White;
        this.Controls.Add(this.btnOption);
        this.Controls.Add(this.tblOption);
        this.Controls.Add(this.tblLayoutFindReplace);
        this.Name = "FindReplaceMainControl";
        this.Size = new System.Drawing.Size(551, 183);
        this.tblLayoutFindReplace.ResumeLayout(false);
        this.tblLayoutFindReplace.PerformLayout();
        this.tblOption.ResumeLayout(false);
        this.tblOption.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
