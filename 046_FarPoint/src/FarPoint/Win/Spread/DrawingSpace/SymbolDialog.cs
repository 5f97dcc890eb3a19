/*
 * Symbol picker that lays 679 characters out in a grid and types the chosen one into the
 * spreadsheet cell being edited. The constructor builds the columns, fills the cells and selects
 * the starting symbol, and a resize reruns that rebuild whenever the number of columns that fit
 * changes. Entering a cell records its code and shows it as four hex digits, and typing hex into
 * the box moves the current cell the other way. The Insert button, Enter or a double-click sends
 * the symbol through InsertText, which starts cell editing if needed and tracks the caret so the
 * static Insert can place it after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.DrawingSpace
{
    public class SymbolDialog : System.Windows.Forms.Form
    {
        RalraNo _spread;
        /// <summary>
        /// Code point of the current cell, or -1 when that cell is empty, in which case Insert does
        /// nothing.
        /// </summary>
        int _selectedCode;
        /// <summary>
        /// Symbol to select on every grid rebuild. An insert replaces it, and Cancel writes it back
        /// to the view.
        /// </summary>
        int _initSymbol;
        /// <summary>
        /// Set while OnGridCellEnter writes the hex box, so the TextChanged handler doesn't search
        /// the grid and move the current cell again.
        /// </summary>
        bool _updatingCode = false;
        int _columnCount = 15;
        /// <summary>
        /// Starts at -1 so the first size change always rebuilds the grid.
        /// </summary>
        int _lastColumnCount = -1;
        int _selectStart = -1;
        /// <summary>
        /// Horizontal DPI factor from ScaleControl. Column widths and row heights are 30 pixels
        /// times this value.
        /// </summary>
        float _scaleFactor = 1;
        private IContainer components ;
        /// <summary>
        /// Caret index in the editor after the last inserted text, or -1 until the first insert.
        /// </summary>
        int _caretPosition = -1;
        private FlowLayoutPanel flowLayoutPanel1;
        private SymbolDataGridView dataGridViewSymbolTable;
        private Label label1;
        private TextBox textBoxCharCode;
        private Button buttonInsert;
        private Button buttonCancel;
        private Label label2;
        private ResourceManager _resources;

        /// <summary>
        /// Starts on the symbol held in the active view's uc field, which OnCancelClick updates, so
        /// the next dialog reopens on the last symbol used.
        /// </summary>
        public SymbolDialog(RalraNo spread)
            : this(spread, spread.ActiveView.uc)
        {
        }

        public SymbolDialog(RalraNo spread, int symbol)
        {
            _spread = spread;
            this.InitializeComponent();
            this.InitializeLanguage();
            _initSymbol = symbol;
            // The grid is built here with whatever scale factor has been recorded so far, and a
            // later size change rebuilds it if the column count differs.
            this.RefreshGrid();
        }
        public SymbolDialog(RalraNo spread, int symbol, int selectStart)
            : this(spread, symbol)
        {
            _selectStart = selectStart;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewSymbolTable = new SymbolDataGridView();
            this.textBoxCharCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            buttonInsert = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSymbolTable)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // dataGridViewSymbolTable
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewSymbolTable.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.dataGridViewSymbolTable.TabStop = false;
            this.dataGridViewSymbolTable.AllowUserToAddRows = false;
            this.dataGridViewSymbolTable.AllowUserToDeleteRows = false;
            this.dataGridViewSymbolTable.AllowUserToResizeColumns = false;
            this.dataGridViewSymbolTable.AllowUserToResizeRows = false;
            this.dataGridViewSymbolTable.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridViewSymbolTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridViewSymbolTable.ColumnHeadersVisible = false;
            this.dataGridViewSymbolTable.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewSymbolTable.GridColor = System.Drawing.SystemColors.ControlDarkDark;
            this.dataGridViewSymbolTable.Location = new System.Drawing.Point(12, 26);
            this.dataGridViewSymbolTable.MultiSelect = false;
            this.dataGridViewSymbolTable.Name = "dataGridViewSymbolTable";
            this.dataGridViewSymbolTable.ReadOnly = true;
            this.dataGridViewSymbolTable.RowHeadersVisible = false;
            this.dataGridViewSymbolTable.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridViewSymbolTable.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.dataGridViewSymbolTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewSymbolTable.Size = new System.Drawing.Size(476, 249);
            this.dataGridViewSymbolTable.TabIndex = 0;
            this.dataGridViewSymbolTable.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnGridCellEnter);
            this.dataGridViewSymbolTable.DoubleClick += new System.EventHandler(this.OnGridDoubleClick);
            this.dataGridViewSymbolTable.TabIndex = 4;
            this.dataGridViewSymbolTable.Scroll += new System.Windows.Forms.ScrollEventHandler(this.OnGridScroll);
            this.dataGridViewSymbolTable.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnGridKeyDown);
            // textBoxCharCode
            this.textBoxCharCode.TextChanged += new System.EventHandler(this.OnCharCodeTextChanged);
            this.textBoxCharCode.Location = new System.Drawing.Point(107, 283);
            this.textBoxCharCode.Name = "textBoxCharCode";
            this.textBoxCharCode.Size = new System.Drawing.Size(100, 25);
            this.textBoxCharCode.TabIndex = 2;
            this.textBoxCharCode.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 286);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(83, 25);
            this.label1.TabIndex = 1;
            this.label1.Text = "&Character code:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.Anchor =  (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.label1.Dock= System.Windows.Forms.DockStyle.Left;
            // flowLayoutPanel1
            this.flowLayoutPanel1.Size = new System.Drawing.Size(200, 23);
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.Anchor =  (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(9, 286);
            this.flowLayoutPanel1.Controls.Add(this.label1);
            this.flowLayoutPanel1.Controls.Add(this.textBoxCharCode);
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);

            buttonInsert.Location = new System.Drawing.Point(332, 281);
            buttonInsert.Name = "buttonInsert";
            buttonInsert.Size = new System.Drawing.Size(75, 23);
            buttonInsert.TabIndex = 5;
            buttonInsert.Text = "&Insert";
            buttonInsert.UseVisualStyleBackColor = true;
            buttonInsert.Anchor =  (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            buttonInsert.Click += new System.EventHandler(this.OnInsertClick);
            // buttonCancel
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(413, 281);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 6;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Anchor =  (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            buttonCancel.Click += new System.EventHandler(this.OnCancelClick);
            // label2
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(12, 9);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(49, 13);
            this.label2.Text = "&Symbols:";
            this.label2.TabIndex = 3;
            // SymbolDialog
            this.MinimumSize = new System.Drawing.Size(500, 350);
            this.AcceptButton = buttonInsert;
            this.CancelButton = buttonCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(500, 316);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.dataGridViewSymbolTable);
            this.Controls.Add(buttonCancel);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(buttonInsert);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SymbolDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Insert Symbol";
            this.SizeChanged += new System.EventHandler(this.OnDialogSizeChanged);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewSymbolTable)).EndInit();
        }
        /// <summary>
        /// Replaces the designer captions with resource strings and keeps the resource manager for
        /// the later Close caption.
        /// </summary>
        private void InitializeLanguage()
        {
            this._resources = global::SpreadResources.ResourceStrings2;
            this.Text = this._resources.GetString("SymbolDialog.Title");
            this.label1.Text = this._resources.GetString("SymbolDialog.CharacterCode");
            buttonInsert.Text = this._resources.GetString("SymbolDialog.Insert");
            this.label2.Text = this._resources.GetString("SymbolDialog.Symbols");
            buttonCancel.Text = this._resources.GetString("SymbolDialog.Cancel");
        }
        private void OnGridKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marking the key handled keeps the grid from also acting on Enter after the
                // insert.
                e.Handled = true;
                OnInsertClick(null, null);
            }
        }
        private void OnGridScroll(object sender, ScrollEventArgs e)
        {
            // Scroll values are row offsets, so the selection moves by the scroll distance. For
            // example, with row 5 selected, scrolling from 0 to 3 selects row 8 if that cell holds
            // a symbol.
            int oldValue = e.OldValue;
            int newValue = e.NewValue;
            int rowIndex = this.dataGridViewSymbolTable.SelectedCells[0].RowIndex;
            int columnIndex = this.dataGridViewSymbolTable.SelectedCells[0].ColumnIndex;
            rowIndex = rowIndex - oldValue + newValue;
            if (rowIndex >= 0 && rowIndex < this.dataGridViewSymbolTable.Rows.Count && this.dataGridViewSymbolTable.Rows[rowIndex].Cells[columnIndex].Value != null)
            {
                this.dataGridViewSymbolTable.Rows[rowIndex].Cells[columnIndex].Selected = true;
            }
            // Focus returns to the grid so the arrow keys keep working after a scroll-bar drag.
            this.dataGridViewSymbolTable.Focus();
        }
        private void OnGridDoubleClick(object sender, EventArgs e)
        {
            this.OnInsertClick(null, e);
        }

        public int InitSymbol
        {
            get
            {
                return this._initSymbol;
            }
        }
        private void RefreshGrid()
        {
            this.CreateColumns();
            this.FillSymbols();
            this.SelectSymbol(this._initSymbol);
        }
        /// <summary>
        /// Records the horizontal factor before base scaling so CreateColumns and FillSymbols size
        /// cells for the current DPI. A factor of 1.5 gives 45-pixel cells.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            this._scaleFactor = factor.Width;
            base.ScaleControl(factor, specified);
        }
        private void SelectSymbol(int symbol)
        {
            string text = "";
            int nCode = 0;
            // Scans row by row, comparing the code point of each cell's first character with the
            // wanted symbol. If nothing matches, the current cell is left as it is.
            for (int i = 0; i < this.dataGridViewSymbolTable.RowCount; i++)
            {
                for (int j = 0; j < this.dataGridViewSymbolTable.ColumnCount; j++)
                {
                    if (this.dataGridViewSymbolTable.Rows[i].Cells[j].Value != null)
                    {
                        text = this.dataGridViewSymbolTable.Rows[i].Cells[j].Value.ToString();
                    }
                    if (!string.IsNullOrEmpty(text))
                    {
                        nCode = char.ConvertToUtf32(text, 0); 
                        if (nCode == symbol)
                        {
                            // Setting CurrentCell raises CellEnter, which updates _selectedCode
                            // and the hex box.
                            this.dataGridViewSymbolTable.CurrentCell = this.dataGridViewSymbolTable.Rows[i].Cells[j];
                            return;
                        }
                    }
                }
            }
        }
        private void CreateColumns()
        {
            // The grid is rebuilt from nothing with the current column count, so a resize reflows
            // every symbol.
            this.dataGridViewSymbolTable.Columns.Clear();
            DataGridViewColumn column = null;
            for (int i = 0; i < this._columnCount; i++)
            {
                column = new DataGridViewTextBoxColumn();
                column.HeaderText = "Column" + (i + 1).ToString();
                column.Name = "Column" + (i + 1).ToString();
                column.ReadOnly = true;
                column.Width = (int)(30f * this._scaleFactor);
                this.dataGridViewSymbolTable.Columns.Add(column);
            }
        }
        private void FillSymbols()
        {
            this.dataGridViewSymbolTable.Rows.Clear();
            int num = 0;
            int num2 = -1;
            // Cell indices run from 1 to 679, and each cell shows the index plus the offset of the
            // range it falls in. Index 1 gives code 33 and index 95 gives 127, then index 96 jumps
            // to 256. Indices past 619 match no branch and keep the last offset, 900.
            while (num < 679)
            {
                num++;
                if (num >= 1 && num <= 95)
                {
                    num2 = 32;
                }
                else if (num >= 96 && num <= 319)
                {
                    num2 = 160;
                }
                else if (num == 320)
                {
                    num2 = 402;
                }
                else if (num >= 321 && num <= 326)
                {
                    num2 = 506;
                }
                else if (num >= 327 && num <= 364)
                {
                    num2 = 8216;
                }
                else if (num >= 365 && num <= 368)
                {
                    num2 = 536;
                }
                else if (num >= 369 && num <= 370)
                {
                    num2 = 710;
                }
                else if (num == 371)
                {
                    num2 = 713;
                }
                else if (num >= 372 && num <= 377)
                {
                    num2 = 728;
                }
                else if (num >= 378 && num <= 390)
                {
                    num2 = 768;
                }
                else if (num == 391)
                {
                    num2 = 786;
                }
                else if (num == 392)
                {
                    num2 = 789;
                }
                else if (num >= 393 && num <= 395)
                {
                    num2 = 806;
                }
                else if (num == 396)
                {
                    num2 = 836;
                }
                else if (num == 397)
                {
                    num2 = 884;
                }
                else if (num == 398)
                {
                    num2 = 885;
                }
                else if (num == 399)
                {
                    num2 = 894;
                }
                else if (num >= 400 && num <= 619)
                {
                    num2 = 900;
                }
                // Row and column come from integer division by the column count. With 15 columns,
                // index 16 lands in row 1, column 0, and the 679 cells fill 46 rows, the last one
                // partly.
                int num3 = (int)Math.Floor((double)((num - 1) / this._columnCount));
                int columnIndex = num - 1 - num3 * this._columnCount;
                // Cells are filled in order, so a row is added only when the index first crosses
                // into it.
                if (num3 > this.dataGridViewSymbolTable.Rows.Count - 1)
                {
                    this.dataGridViewSymbolTable.Rows.Add(1);
                }
                this.dataGridViewSymbolTable.Rows[num3].Cells[columnIndex].Value = (char)(num2 + num);
            }
            for (int i = 0; i < this.dataGridViewSymbolTable.Rows.Count; i++)
            {
                this.dataGridViewSymbolTable.Rows[i].Height = (int)(30f * this._scaleFactor);
            }
        }
        void InsertText(string text)
        {
            if (_spread == null)
                return;
            if (_spread.ActiveSheet == null)
                return;
            // True when no cell is being edited yet. In that case editing is started here and the
            // text goes at the end of the cell's existing text rather than at a selection.
            bool editModeSelectAll = _spread.EditingControl == null;

            if (editModeSelectAll)
            {
                _spread.ActiveView.StartCellEditing(EventArgs.Empty, false);
            }

            if (_spread.EditingControl != null)
            {
                // The first matching case wins, so for a control that fits more than one case,
                // this order decides which members are used.
                switch (_spread.EditingControl)
                {
                    case GeneralEditor ge:
                        // Only the first insert reads the caret from the editor, and later inserts
                        // advance the stored position themselves.
                        if (_caretPosition == -1)
                        {
                            _caretPosition = editModeSelectAll ? (ge.Text == null ? 0 : ge.Text.Length) : (ge.SelectionStart);
                        }
                        // Assigning SelectedText replaces any selected text with the symbol.
                        ge.SelectedText = text;

                        ge.Modified = true;
                        break;
                    case IEditorHost editorHost:
                        if (_caretPosition == -1)
                        {
                            _caretPosition = editModeSelectAll ? (editorHost.Text == null ? 0 : editorHost.Text.Length) : (editorHost.SelectionStart);
                        }
                        editorHost.SelectedText = text;

                        editorHost.Modified = true;
                        break;
                    case TextBoxBase textBox:
                        if (_caretPosition == -1)
                        {
                            _caretPosition = editModeSelectAll ? (textBox.Text.Length) : (textBox.SelectionStart);
                        }
                        textBox.SelectedText = text;

                        textBox.Modified = true;
                        break;
                    default:
                        break;
                }

                // Advances by UTF-16 units. A code point above FFFF inserts two characters, so it
                // moves the caret by 2.
                _caretPosition = _caretPosition + text.Length;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Insert(RalraNo spread)
        {
            // The view's jo flag is set only while the modal dialog is open and is cleared as soon
            // as ShowDialog returns.
            spread.ActiveView.jo = true;
            SymbolDialog dlg = new SymbolDialog(spread);
            // Returns whether ShowDialog reported OK, and the dialog stays open across repeated
            // inserts until it is closed.
            bool flag = dlg.ShowDialog(spread.TopLevelControl) == System.Windows.Forms.DialogResult.OK;
            spread.ActiveView.jo = false;
            // After any insert, the caret of the current editing control is put just after the
            // last inserted symbol.
            if (dlg._caretPosition != -1)
            {
                switch (spread.EditingControl)
                {
                    case GeneralEditor ge:
                        ge.SelectionStart = dlg._caretPosition;
                        break;
                    case IEditorHost editorHost:
                        editorHost.SelectionStart = dlg._caretPosition;
                        break;
                    case TextBoxBase textBox:
                        textBox.SelectionStart = dlg._caretPosition;
                        break;
                    default:
                        break;
                }
            }
            return flag;
        }

        private void OnInsertClick(object sender, EventArgs e)
        {
            if (this._selectedCode != -1)
            {
                // ConvertFromUtf32 gives a one-character string for codes up to FFFF and a
                // two-character string above that.
                string charCode = char.ConvertFromUtf32(this._selectedCode);
                this.InsertText(charCode);
                // Remembering the inserted code makes a rebuild reselect it and lets Cancel store
                // it in the view. The Cancel button is relabelled Close because text has already
                // been inserted.
                this._initSymbol = this._selectedCode;
                buttonCancel.Text = this._resources.GetString("SymbolDialog.Close");
            }
        }
        private void OnCancelClick(object sender, EventArgs e)
        {
            // Stores the last inserted symbol, or the starting one if nothing was inserted, so the
            // single-argument constructor opens on it next time.
            this._spread.ActiveView.uc = this.InitSymbol;
            this.Close();
        }
        private void OnCharCodeTextChanged(object sender, EventArgs e)
        {
            if (this._updatingCode)
            {
                return;
            }
            string text = "";
            int nCode = 0;
            for (int i = 0; i < this.dataGridViewSymbolTable.RowCount; i++)
            {
                for (int j = 0; j < this.dataGridViewSymbolTable.ColumnCount; j++)
                {
                    if (this.dataGridViewSymbolTable.Rows[i].Cells[j].Value != null)
                    {
                        text = this.dataGridViewSymbolTable.Rows[i].Cells[j].Value.ToString();
                    }
                    if (!string.IsNullOrEmpty(text))
                    {
                        nCode = char.ConvertToUtf32(text,0);
                        // The match must be exact uppercase four-digit hex. Code 256 matches only
                        // "0100", so "100" or lowercase digits select nothing.
                        if (this.textBoxCharCode.Text == nCode.ToString("X4"))
                        {
                            this.dataGridViewSymbolTable.CurrentCell = this.dataGridViewSymbolTable.Rows[i].Cells[j];
                            return;
                        }
                    }
                }
            }
        }
        private void OnDialogSizeChanged(object sender, EventArgs e)
        {
            // One symbol column is 30 pixels wide times the DPI scale factor, as the columns are
            // sized, and 20 pixels are kept back for the vertical scroll bar. At scale 1 a width
            // of 476 gives 15 columns. The grid is rebuilt only when this count changes.
            this._columnCount = (this.dataGridViewSymbolTable.Width - 20) / (int)(30f * this._scaleFactor);
            // A rebuild reselects _initSymbol, so the chosen symbol stays current when the columns
            // reflow.
            if (this._columnCount != this._lastColumnCount)
            {
                this.RefreshGrid();
                this._lastColumnCount = this._columnCount;
            }
        }
        private void OnGridCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            this._updatingCode = true;
            int rowIndex = e.RowIndex;
            int columnIndex = e.ColumnIndex;
            string value = string.Empty;
            // An empty cell, such as one past the last symbol in the final row, clears the code to
            // -1 and empties the hex box.
            if (this.dataGridViewSymbolTable.Rows[rowIndex].Cells[columnIndex].Value != null)
            {
                value = this.dataGridViewSymbolTable.Rows[rowIndex].Cells[columnIndex].Value.ToString();
            }
            if (!string.IsNullOrEmpty(value))
            {
                this._selectedCode = char.ConvertToUtf32(value, 0);
                this.textBoxCharCode.Text = this._selectedCode.ToString("X4");
            }
            else
            {
                this._selectedCode = -1;
                this.textBoxCharCode.Text = "";
            }
            this._updatingCode = false;
        }
    }
}
