/*
 * Shows a modal list of defined names from which the user either inserts one name into the active
 * cell or pastes the whole name list onto the sheet. The constructor builds the controls, loads
 * the captions, binds the names to the list box and widens the form to fit the longest name. It
 * then decides whether the list-paste button is shown. GetSelection computes the target range both
 * for that check and again when Paste List is clicked. OK inserts the chosen name, while Paste
 * List runs a command over the computed range, and each then sets DialogResult and closes the
 * form.
 */
using System;
using System.Resources;
using System.Text;
using FarPoint.Win.Spread;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Paste named defined name dialog
/// </summary>
internal class PasteNameDialog : System.Windows.Forms.Form
{
    /// <summary>
    /// Create a instance of PasteNameDialog
    /// </summary>
    /// <param name="spread">RalraNo object</param>
    /// <param name="names">Defined names</param>
    public PasteNameDialog(FarPoint.Win.Spread.RalraNo spread, GrapeCity.Spreadsheet.IName[] names)
    {
        _spread = spread;
        InitializeComponent();
        SetText();
        SetListDataSource(names);
        // While a cell is being edited, only a single name can be inserted, so the list-paste
        // button is hidden and no selection check is made.
        if (spread.ActiveView.EditMode)
        {
            _btnPasteList.Visible = false;
            return;
        }
        var sheetView = spread.ActiveSheet;
        GrapeCity.Spreadsheet.Reference selection = GetSelection(sheetView.Worksheet, names);
        // The button shows when the range is empty (several selections, warned about on click),
        // when the sheet is unprotected, or when no cell in the target range is locked.
        _btnPasteList.Visible = selection.IsEmpty() || !sheetView.Protect ||
                           !sheetView.IsAnyCellLocked(selection.Row, selection.Column, selection.Row2, selection.Column2);
    }

    /// <summary>
    /// Returns the block the name list would fill, one row per name and two columns, starting at
    /// the active cell or at the start of the single selection; several selections give
    /// Reference.Empty. Example: three names with the start at row 5, column 2 give rows 5 to 7 and
    /// columns 2 to 3.
    /// </summary>
    private GrapeCity.Spreadsheet.Reference GetSelection(GrapeCity.Spreadsheet.Worksheet worksheet, GrapeCity.Spreadsheet.IName[] names)
    {
        GrapeCity.Spreadsheet.Reference[] selections = worksheet.View.GetSelections(false);
        if (selections.Length > 1)
        {
            return GrapeCity.Spreadsheet.Reference.Empty;
        }

        int row, column;
        if (selections.Length == 0)
        {
            worksheet.View.GetActiveCell(out row, out column);
        }
        else
        {
            GrapeCity.Spreadsheet.Reference selection = selections[0];
            // The selection is passed by reference so the worksheet can adjust it before its start
            // corner is read.
            worksheet.RefineAccessibleRangeReference(ref selection);
            row = selection.Row;
            column = selection.Column;
            // For a multi-row selection, the names-by-two block is intersected with the selection,
            // so fewer rows than names may be filled.
            if (selection.RowCount != 1)
            {
                return new GrapeCity.Spreadsheet.Reference(row, column, row + names.Length - 1, column + 1).IntersectWith(ref selection);
            }
        }

        // With no selection or a single-row selection, only the start cell counts, and the block
        // is clipped to the sheet's last row and column.
        return new GrapeCity.Spreadsheet.Reference(row, column,
              Math.Min(row + names.Length - 1, worksheet.RowCount - 1), Math.Min(column + 1, worksheet.ColumnCount - 1));
    }

    /// <summary>
    /// Override for Form.OnShow
    /// </summary>
    /// <param name="e"></param>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        // Keeps at least a 10-pixel gap between the list-paste button and OK. A gap of 4 widens
        // the form by 6, and the opposite anchors of the two buttons move them apart.
        if (_btnOK.Left - _btnPasteList.Right < 10)
        {
            Width += 10 - (_btnOK.Left - _btnPasteList.Right);
        }
    }

    #region Method

    /// <summary>
    /// All names are joined with newlines and measured in one call, so the width is that of the
    /// widest line plus a scroll bar. The form grows by the shortfall, capped by the list's maximum
    /// width, and the list, anchored on both sides, stretches with it.
    /// </summary>
    private void SetListDataSource(GrapeCity.Spreadsheet.IName[] names)
    {
        this.SuspendLayout();
        GrapeCity.Spreadsheet.Worksheet worksheet = _spread.ActiveSheet.Worksheet;
        _lstName.DataSource = names;
        _lstName.DisplayMember = "Name";
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < _lstName.Items.Count; i++)
        {
            // Each bound item is cast to DefinedName, so every name passed in must be of that
            // type.
            string item = ((GrapeCity.Spreadsheet.DefinedName)_lstName.Items[i]).Name;
            sb.Append(item);
            sb.Append('\n');
        }

        int maxWidth = System.Windows.Forms.TextRenderer.MeasureText(sb.ToString(), _lstName.Font).Width
            + SystemInformation.VerticalScrollBarWidth;
        if (maxWidth > _lstName.Size.Width)
        {
            int newWidth = Math.Min(maxWidth, _lstName.MaximumSize.Width);
            int increation = newWidth - _lstName.Size.Width;
            Width += increation;
        }
        this.ResumeLayout();
    }

    private void SetText()
    {
        FarPoint.MultilingualResourcesManager resourceManager = new FarPoint.MultilingualResourcesManager(typeof(PasteNameDialog));
        _lbPasteName.Text = resourceManager.GetString("lbPasteName.Text");
        this.Text = resourceManager.GetString("this.Text");
        _btnPasteList.Text = resourceManager.GetString("btnPasteList.Text");
        // OK and Cancel take shared common strings, while the other captions come from this
        // dialog's own resources.
        _btnOK.Text = SpreadResources.CommonStrings.GetString("RalraNo.OK");
        _btnCancel.Text = SpreadResources.CommonStrings.GetString("RalraNo.Cancel");
    }
    #endregion

    #region Eevents
    /// <summary>
    /// In edit mode, the name replaces the editor's selected text. At position 0 it gets "=" so
    /// that it starts a formula, and after a character IsChar accepts it gets "+". Example: text
    /// "=A1" with the caret at 3 sees '1' and yields "=A1+" followed by the name. Otherwise editing
    /// starts with the name as its value.
    /// </summary>
    void _btnOK_Click(object sender, EventArgs e)
    {
        GrapeCity.Spreadsheet.IName selectedName = (GrapeCity.Spreadsheet.IName)_lstName.SelectedItem;
        RalraNo spread = _spread;
        SpreadView spView = spread.ActiveView;

        if (spView.EditMode)
        {
            ICellEditor txtEit = spView.EditingControl as ICellEditor;
            if (txtEit != null)
            {
                string text = selectedName.Name;
                var start = txtEit.SelectionStart;
                if (start == 0)
                {
                    text = "=" + text;
                }
                else
                {
                    char preChar = txtEit.Text[start - 1];
                    if (IsChar(preChar))
                    {
                        text = "+" + text;
                    }
                }
                txtEit.SelectedText = text;
            }
        }
        else
        {
            QueryValueEventArgs query = new QueryValueEventArgs(null);
            query.Result = selectedName.Name;
            spView.StartCellEditing(query, true);
        }
        this.DialogResult = DialogResult.OK;
        this.Close();
    }

    /// <summary>
    /// Returns false for whitespace and for the listed operators and separators, after which a name
    /// can follow directly, and true for any other character.
    /// </summary>
    private bool IsChar(char ch)
    {
        switch (ch)
        {
            case '\t':
            case '\n':
            case '\r':
            case ' ':
            case '!':
            case '&':
            case '(':
            case '*':
            case '+':
            case ',':
            case '-':
            case '.':
            case '/':
            case ':':
            case '<':
            case '=':
            case '>':
            case '@':
            case '^':
            case '\u0160':
                return false;
        }
        return true;
    }

    private void _btnPasteList_Click(object sender, EventArgs e)
    {
        // SetListDataSource bound an IName array, so this cast matches it.
        GrapeCity.Spreadsheet.IName[] names = (GrapeCity.Spreadsheet.IName[])_lstName.DataSource;
        RalraNo spread = _spread;
        var worksheet = spread.ActiveSheet.Worksheet;

        // The range is recomputed at click time, so it reflects the current selection.
        GrapeCity.Spreadsheet.Reference selection = GetSelection(worksheet, names);

        // An empty range means several selections, which this command rejects with a warning and a
        // Cancel result.
        if (selection.IsEmpty())
        {
            ResourceManager rm = SpreadResources.HelpStrings;
            MessageBox.Show(rm.GetString("RalraNo.MultiSelectionWarningMessage"), _spread.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Warning);
            DialogResult = DialogResult.Cancel;
        }
        else
        {
            var parameters = new GrapeCity.Spreadsheet.Commands.PasteDefinedNameListCommand(worksheet, selection.Row,
                                            selection.Column, selection.RowCount, selection.ColumnCount);

            GrapeCity.Spreadsheet.Commands.CommandResult result = spread.ActiveView.EditCommand(parameters);

            // The dialog result reports whether the paste command succeeded.
            DialogResult = result.Success ? DialogResult.OK : DialogResult.Cancel;
        }
        Close();
    }

    void _btnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    void _lstName_MouseDoubleClick(object sender, MouseEventArgs e)
    {
        // A double-click in the list acts exactly like pressing OK.
        _btnOK.PerformClick();
    }
    #endregion

    #region IDisposable
    protected override void Dispose(bool disposing)
    {
        if (disposing && (_components != null))
        {
            _components.Dispose();
        }
        base.Dispose(disposing);
    }
    #endregion

    #region  Windows Form Designer generated code
    private void InitializeComponent()
    {
        this._lbPasteName = new System.Windows.Forms.Label();
        this._lstName = new System.Windows.Forms.ListBox();
        this._btnOK = new System.Windows.Forms.Button();
        this._btnCancel = new System.Windows.Forms.Button();
        this._btnPasteList = new System.Windows.Forms.Button();
        this.SuspendLayout();
        // 
        // _lbPasteName
        // 
        this._lbPasteName.AutoSize = true;
        this._lbPasteName.Location = new System.Drawing.Point(3, 8);
        this._lbPasteName.Margin = new System.Windows.Forms.Padding(3);
        this._lbPasteName.Name = "lbPasteName";
        this._lbPasteName.Size = new System.Drawing.Size(63, 13);
        this._lbPasteName.TabIndex = 0;
        this._lbPasteName.Text = "Patse name";
        // 
        // _lstName
        // 
        this._lstName.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
        this._lstName.FormattingEnabled = true;
        this._lstName.IntegralHeight = false;
        this._lstName.Location = new System.Drawing.Point(6, 24);
        this._lstName.Margin = new System.Windows.Forms.Padding(2, 0, 2, 6);
        this._lstName.Name = "lstPatseName";
        this._lstName.ScrollAlwaysVisible = true;
        this._lstName.Size = new System.Drawing.Size(242, 109);
        this._lstName.MaximumSize = new Size(550,150);
        this._lstName.TabIndex = 1;
        this._lstName.MouseDoubleClick += new MouseEventHandler(_lstName_MouseDoubleClick);
        // 
        // _btnOK
        // 
        this._btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        this._btnOK.AutoSize = true;
        this._btnOK.Location = new System.Drawing.Point(90, 142);
        this._btnOK.Name = "btnOK";
        this._btnOK.Size = new System.Drawing.Size(75, 23);
        this._btnOK.TabIndex = 2;
        this._btnOK.Text = "OK";
        this._btnOK.UseVisualStyleBackColor = true;
        this._btnOK.Click += new System.EventHandler(_btnOK_Click);
        // 
        // _btnCancel
        // 
        this._btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
        this._btnCancel.AutoSize = true;
        this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this._btnCancel.Location = new System.Drawing.Point(173, 142);
        this._btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
        this._btnCancel.Name = "btnCancel";
        this._btnCancel.Size = new System.Drawing.Size(75, 23);
        this._btnCancel.TabIndex = 3;
        this._btnCancel.Text = "Cancel";
        this._btnCancel.UseVisualStyleBackColor = true;
        this._btnCancel.Click += new System.EventHandler(_btnCancel_Click);
        // 
        // _btnPasteList
        // 
        this._btnPasteList.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
        this._btnPasteList.AutoSize = true;
        this._btnPasteList.Location = new System.Drawing.Point(6, 142);
        this._btnPasteList.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
        this._btnPasteList.Name = "btnPasteList";
        this._btnPasteList.Size = new System.Drawing.Size(75, 23);
        this._btnPasteList.TabIndex = 4;
        this._btnPasteList.Text = "Patse List";
        this._btnPasteList.UseVisualStyleBackColor = true;
        this._btnPasteList.Click += new System.EventHandler(_btnPasteList_Click);
        // 
        // PasteNameDialog
        // 
        this.AcceptButton = this._btnOK;
        this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        this.AutoSize = true;
        this.CancelButton = this._btnCancel;
        this.ClientSize = new System.Drawing.Size(254, 174);
        this.Controls.Add(this._btnPasteList);
        this.Controls.Add(this._btnCancel);
        this.Controls.Add(this._btnOK);
        this.Controls.Add(this._lstName);
        this.Controls.Add(this._lbPasteName);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "PasteNameDialog";
        this.Padding = new System.Windows.Forms.Padding(6);
        this.ShowIcon = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        this.Text = "Paste Name";
        this.ResumeLayout(false);
        this.PerformLayout();
    }
    #endregion

    #region Private Member

    private FarPoint.Win.Spread.RalraNo _spread;
    private System.ComponentModel.IContainer _components;

    private System.Windows.Forms.Label _lbPasteName;
    private System.Windows.Forms.ListBox _lstName;

    private System.Windows.Forms.Button _btnOK;
    private System.Windows.Forms.Button _btnCancel;
    private System.Windows.Forms.Button _btnPasteList;
    #endregion
}
