/*
 * Shows a grid of characters that the user picks from and inserts into the cell being edited on a
 * RalraNo control. The constructor builds the controls and loads localized text. InitForm then
 * lays out the columns, fills the cells and selects the starting code point. Selecting a cell
 * writes its code as hex into the text box, and typing hex there selects the matching cell; the
 * m_Updating flag stops the two handlers from triggering each other. Inserting, by button,
 * double-click or Enter, starts cell editing if needed, types into the editor and tracks the caret
 * position, which the static Insert method restores after the dialog closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread.DrawingSpace
{
    /// <summary>
    /// A DataGridView whose OnKeyDown ignores Enter, so the base grid never handles that key
    /// (DataGridView would otherwise move the current cell down). The dialog reacts to Enter in its
    /// KeyUp handler instead. The class is hidden from the designer toolbox.
    /// </summary>
    [ToolboxItem(false)]
    public class SymbolDataGridView : DataGridView
    {
        public SymbolDataGridView()
        {
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                return;
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>
    /// Specifies a dialog box that enables you to insert symbols into the <see cref="FarPoint.Win.Spread.RalraNo"/>.
    /// </summary>
    public class SymbolDialog : Form
    {

        #region Private Member Vars ==================================

        /// <summary>
        /// The control whose active cell receives inserted symbols. InsertSymbol,
        /// buttonCancel_Click and the static Insert all work through it.
        /// </summary>
        RalraNo m_Spread;
        /// <summary>
        /// Code point of the cell last entered, or -1 when that cell is empty. buttonInsert_Click
        /// inserts nothing while it is -1.
        /// </summary>
        int m_SelectedSymbol;
        /// <summary>
        /// The code point selected when the grid is built. After each insert it becomes the
        /// inserted symbol, and Cancel hands it back to the view as its active symbol.
        /// </summary>
        int m_InitSymbol;
        /// <summary>
        /// True while symbolDGV_CellEnter rewrites the code box, so that
        /// textBoxCharCode_TextChanged does not search the grid again.
        /// </summary>
        bool m_Updating;

        /// <summary>
        /// Number of grid columns. SymbolDialog_SizeChanged recomputes it from the grid width, and
        /// InitGrid and InitGridData both lay cells out by it.
        /// </summary>
        int m_Columns = 15;
        /// <summary>
        /// Starts at -1 so that the first size change always differs and rebuilds the grid.
        /// </summary>
        int m_OldColumns = -1;

        System.ComponentModel.IContainer components;
        SymbolDataGridView symbolDGV;
        Label lblCharacterCode;
        TextBox textBoxCharCode;
        Button buttonInsert;
        Button buttonCancel;
        Label lblSymbols;
        System.Resources.ResourceManager m_Res;

        #endregion = Private Member Vars ==================================

        #region Construction/Destruction/Protected Methods ===========

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolDialog"/> class with the current symbol.
        /// </summary>
        /// <param name="spread">A <see cref="FarPoint.Win.Spread.RalraNo"/> object that represents the spreadsheet on which to set or view worksheet-level settings</param> 
        public SymbolDialog(RalraNo spread) : this(spread, spread.ActiveView.m_activeSymbol)
        {

        }

        /// <summary>
        /// Caret position in the editor just after the inserted text, or -1 until the first insert.
        /// The static Insert applies it once the dialog has closed.
        /// </summary>
        private int m_ActiveSelectionStart = -1;
        private int m_SelectStart = -1;

        #region ScaleControl

        /// <summary>
        /// Horizontal scale factor from the last ScaleControl call. It stays 1.0 until the form is
        /// scaled.
        /// </summary>
        float _percent = 1.0f;

        /// <summary>
        /// The side of a grid cell: 30 pixels at 96 DPI, scaled by the factor recorded in
        /// ScaleControl. Column widths, row heights and the column count all use it.
        /// </summary>
        private int CellSize
        {
            get { return (int)(30f * _percent); }
        }

        /// <summary>
        /// Overrides for high DPI.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Example: at 144 DPI the form scales by 1.5, so CellSize becomes 45. Only the width
            // factor is kept, and CellSize serves both width and height, so cells stay square.
            _percent = factor.Width;
            base.ScaleControl(factor, specified);
        }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolDialog"/> class with the default symbol.
        /// </summary>
        /// <param name="spread">A <see cref="FarPoint.Win.Spread.RalraNo"/> object that represents the spreadsheet on which to set or view worksheet-level settings</param>
        /// <param name="symbol">The default symbol.</param>
        public SymbolDialog(RalraNo spread, int symbol)
        {
            m_ActiveSelectionStart = -1;
            m_Spread = spread;

            // The controls must exist before InitResources sets their text and before InitForm
            // fills the grid.
            InitComponents();

            InitResources();

            // Set before InitForm because SetSelectCell searches for this code point.
            m_InitSymbol = symbol;

            InitForm();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolDialog"/> class with the default symbol.
        /// </summary>
        /// <param name="symbol">The default symbol.</param>
        public SymbolDialog(RalraNo spread, int symbol, int selectStart)
            : this(spread, symbol)
        {
            // Stored after the two-argument constructor has already built and filled the grid.
            m_SelectStart = selectStart;
        }

        /// <summary>
        /// Releases the resources used by the <see cref="SymbolDialog"/> class.
        /// </summary>
        /// <param name="disposing"><b>true</b> to release both managed and unmanaged resources; otherwise, <b>false</b> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion = Construction/Destruction/Protected Methods ===========

        #region InitComponents

        FlowLayoutPanel panelEditor;

        void InitComponents()
        {
            // The label and the code box sit in a flow panel anchored bottom-left, so they follow
            // the bottom edge when the form is resized.
            panelEditor = new FlowLayoutPanel();

            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.symbolDGV = new FarPoint.Win.Spread.DrawingSpace.SymbolDataGridView();
             this.textBoxCharCode = new TextBox();
            lblCharacterCode = new Label();
            this.buttonInsert = new Button();
            this.buttonCancel = new Button();
            this.lblSymbols = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.symbolDGV)).BeginInit();
            panelEditor.SuspendLayout();
            this.SuspendLayout();

            dataGridViewCellStyle1.BackColor = SystemColors.Window;
            // Cell text uses a 12-point font, large enough to read single characters in 30-pixel
            // cells.
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            // Anchored on all sides so the grid grows with the form. SymbolDialog_SizeChanged then
            // fits more or fewer columns into the new width.
            this.symbolDGV.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
            this.symbolDGV.TabStop = false;
            this.symbolDGV.AllowUserToAddRows = false;
            this.symbolDGV.AllowUserToDeleteRows = false;
            this.symbolDGV.AllowUserToResizeColumns = false;
            this.symbolDGV.AllowUserToResizeRows = false;
            this.symbolDGV.BackgroundColor = SystemColors.Window;
            this.symbolDGV.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.symbolDGV.ColumnHeadersVisible = false;
            this.symbolDGV.DefaultCellStyle = dataGridViewCellStyle1;
            this.symbolDGV.GridColor = SystemColors.ControlDarkDark;
            this.symbolDGV.Location = new System.Drawing.Point(12, 26);
            this.symbolDGV.MultiSelect = false;
            this.symbolDGV.Name = "dataGridViewSymbolTable";
            // Read-only with single-cell selection: the grid is only for picking, and each newly
            // entered cell feeds symbolDGV_CellEnter.
            this.symbolDGV.ReadOnly = true;
            this.symbolDGV.RowHeadersVisible = false;
            this.symbolDGV.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.symbolDGV.ScrollBars = ScrollBars.Vertical;
            this.symbolDGV.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.symbolDGV.Size = new System.Drawing.Size(476, 249);
            this.symbolDGV.TabIndex = 0;
            // CellEnter keeps the code box in step with the selection. Double-click and Enter both
            // insert, and Scroll carries the selection along with the view.
            this.symbolDGV.CellEnter += new DataGridViewCellEventHandler(symbolDGV_CellEnter);
            this.symbolDGV.DoubleClick += new EventHandler(symbolDGV_DoubleClick);
            this.symbolDGV.TabIndex = 4;
            this.symbolDGV.Scroll += new ScrollEventHandler(symbolDGV_Scroll);
            this.symbolDGV.KeyUp += new KeyEventHandler(this.symbolDGV_KeyUp);
            //
            // textBoxCharCode
            //
            this.textBoxCharCode.TextChanged += new EventHandler(this.textBoxCharCode_TextChanged);
            this.textBoxCharCode.Location = new System.Drawing.Point(107, 283);
            this.textBoxCharCode.Name = "textBoxCharCode";
            this.textBoxCharCode.Size = new System.Drawing.Size(100, 25);
            this.textBoxCharCode.TabIndex = 2;
            this.textBoxCharCode.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            //
            // lblCharacterCode
            //
            lblCharacterCode.AutoSize = true;
            lblCharacterCode.Location = new System.Drawing.Point(12, 286);
            lblCharacterCode.Name = "label1";
            lblCharacterCode.Size = new System.Drawing.Size(83, 25);
            lblCharacterCode.TabIndex = 1;
            lblCharacterCode.Text = "&Character code:";
            lblCharacterCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            lblCharacterCode.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            lblCharacterCode.Dock = DockStyle.Left;

            //
            // panelEditor
            //
            panelEditor.Size = new Size(200, 23);
            panelEditor.AutoSize = true;
            panelEditor.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            panelEditor.Location = new System.Drawing.Point(9, 286);
            panelEditor.Controls.Add(lblCharacterCode);
            panelEditor.Controls.Add(textBoxCharCode);
            panelEditor.Padding = new Padding(0);
            panelEditor.Margin = new Padding(0);
            //
            // buttonInsert
            //
            this.buttonInsert.Location = new System.Drawing.Point(332, 281);
            this.buttonInsert.Name = "buttonInsert";
            this.buttonInsert.Size = new System.Drawing.Size(75, 23);
            this.buttonInsert.TabIndex = 5;
            this.buttonInsert.Text = "&Insert";
            this.buttonInsert.UseVisualStyleBackColor = true;
            this.buttonInsert.Anchor = AnchorStyles.Bottom |AnchorStyles.Right;
            this.buttonInsert.Click += new EventHandler(this.buttonInsert_Click);

            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(413, 281);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 6;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);

            //
            // lblSymbols
            //
            this.lblSymbols.AutoSize = true;
            this.lblSymbols.ForeColor = Color.Black;
            this.lblSymbols.Location = new System.Drawing.Point(12, 9);
            this.lblSymbols.Name = "label2";
            this.lblSymbols.Size = new System.Drawing.Size(49, 13);
            this.lblSymbols.Text = "&Symbols:";
            this.lblSymbols.TabIndex = 3;

            //
            // SymbolDialog
            //

            MinimumSize = new Size(500, 350);
            // Enter on the form triggers Insert, and Esc triggers Cancel.
            AcceptButton = buttonInsert;
            CancelButton = buttonCancel;
            // Scaling by DPI against a 96 DPI base makes the framework call ScaleControl with the
            // factor that CellSize then uses.
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(500, 316);

            this.Controls.Add(this.lblSymbols);
            this.Controls.Add(this.symbolDGV);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(panelEditor);
            this.Controls.Add(this.buttonInsert);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "SymbolDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Insert Symbol";
            // Rebuilds the grid whenever a resize changes the number of columns that fit.
            this.SizeChanged += new EventHandler(SymbolDialog_SizeChanged);

            panelEditor.ResumeLayout(false);
            panelEditor.PerformLayout();

            this.ResumeLayout(false);
            this.PerformLayout();

            ((System.ComponentModel.ISupportInitialize)(this.symbolDGV)).EndInit();
        }
        #endregion

        #region InitResources
        void InitResources()
        {
            // Replaces the English literals from InitComponents with localized strings. The
            // resource manager is kept because buttonInsert_Click later reads the Close text from
            // it.
            m_Res = global::SpreadResources.SheetViewResources;
            this.Text = m_Res.GetString("SymbolDialog.Title");
            lblCharacterCode.Text = m_Res.GetString("SymbolDialog.CharacterCode");
            this.buttonInsert.Text = m_Res.GetString("SymbolDialog.Insert");
            this.lblSymbols.Text = m_Res.GetString("SymbolDialog.Symbols");
            this.buttonCancel.Text = m_Res.GetString("SymbolDialog.Cancel");
        }

        #endregion

        #region Events =======================================================

        void symbolDGV_KeyUp(object sender, KeyEventArgs e)
        {
            // SymbolDataGridView swallows Enter on key down, so Enter is handled here on key up.
            if (e.KeyCode == Keys.Return)
            {
                buttonInsert_Click(null, null);
            }
        }

        void symbolDGV_Scroll(object sender, ScrollEventArgs e)
        {
            int oldValue = e.OldValue;
            int newValue = e.NewValue;
            // Reads the first selected cell; MultiSelect is off, so the grid holds at most one.
            int selectedRow = symbolDGV.SelectedCells[0].RowIndex;
            int selectedColumn = symbolDGV.SelectedCells[0].ColumnIndex;

            // Shifts the selection by the scroll distance so it stays at the same place on screen.
            // Example: with row 5 selected, scrolling from 0 to 3 selects row 8, but only if that
            // row exists and its cell holds a character.
            selectedRow = selectedRow - oldValue + newValue;
            if (selectedRow >= 0 && selectedRow < symbolDGV.Rows.Count && symbolDGV.Rows[selectedRow].Cells[selectedColumn].Value != null)
            {
                symbolDGV.Rows[selectedRow].Cells[selectedColumn].Selected = true;
            }
            // Returns focus to the grid so that arrow keys and Enter keep acting on it after
            // scrolling.
            symbolDGV.Focus();
        }

        void symbolDGV_DoubleClick(object sender, EventArgs e)
        {
            // Double-click inserts the current symbol, the same as pressing the Insert button.
            buttonInsert_Click(null, e);
        }
        #endregion = Events ========================================================

        #region Properties ===============================================================

        /// <summary>
        /// Gets the selected symbol.
        /// </summary>
        public int InitSymbol
        {
            get
            {
                return m_InitSymbol;
            }
        }
        #endregion = Properties ==============================================================

        #region Functions/APIs/Private Methods ===========================================

        void InitForm()
        {
            // Columns must exist before InitGridData indexes cells by column. The selection is
            // reapplied because clearing the rows removes the current cell.
            InitGrid();
            InitGridData();
            SetSelectCell(m_InitSymbol);
        }

        void SetSelectCell(int characterCode)
        {
            var text = "";
            // Scans row by row and makes the first cell whose leading code point equals
            // characterCode current, which raises CellEnter and updates the code box. If no cell
            // matches, the current cell is left unchanged.
            for (int i = 0; i < symbolDGV.RowCount; i++)
            {
                for (int j = 0; j < symbolDGV.ColumnCount; j++)
                {
                    if (symbolDGV.Rows[i].Cells[j].Value != null)
                    {
                        text = symbolDGV.Rows[i].Cells[j].Value.ToString();
                    }
                    if (!string.IsNullOrEmpty(text))
                    {
                        // Reads the code point at index 0 of the cell text, combining a surrogate
                        // pair if one is there.
                        int UTF32 = char.ConvertToUtf32(text, 0);
                        if (UTF32 == characterCode)
                        {
                            symbolDGV.CurrentCell = symbolDGV.Rows[i].Cells[j];
                            return;
                        }
                    }
                }
            }
        }
        void InitGrid()
        {
            // Column widths come from CellSize, so a DPI change takes effect whenever the grid is
            // rebuilt.
            symbolDGV.Columns.Clear();

            DataGridViewColumn column = null;
            for (int i = 0; i < m_Columns; i++)
            {
                column = new DataGridViewTextBoxColumn();
                column.HeaderText = "Column" + (i + 1).ToString();
                column.Name = "Column" + (i + 1).ToString();
                column.ReadOnly = true;
                column.Width = CellSize;
                symbolDGV.Columns.Add(column);
            }
        }
        void InitGridData()
        {
            symbolDGV.Rows.Clear();

            int count = 0;
            int unicode = -1;
            // Fills 679 cells in row-major order. Each cell holds (char)(unicode + count), where
            // unicode is an offset chosen by the range that count falls in, so each range maps a
            // run of counts to a contiguous run of code points. Example: counts 1 to 95 with
            // offset 32 give 33 to 127, and count 96 with offset 160 gives 256.
            while (count < 679)
            {
                count++;
                if (count >= 1 && count <= 95)
                {
                    unicode = 32;
                }
                else if (count >= 96 && count <= 319)
                {
                    unicode = 160;
                }
                else if (count == 320)
                {
                    unicode = 402;
                }
                else if (count >= 321 && count <= 326)
                {
                    unicode = 506;
                }
                else if (count >= 327 && count <= 364)
                {
                    unicode = 8216;
                }
                else if (count >= 365 && count <= 368)
                {
                    unicode = 536;
                }
                else if (count >= 369 && count <= 370)
                {
                    unicode = 710;
                }
                else if (count == 371)
                {
                    unicode = 713;
                }
                else if (count >= 372 && count <= 377)
                {
                    unicode = 728;
                }
                else if (count >= 378 && count <= 390)
                {
                    unicode = 768;
                }
                else if (count == 391)
                {
                    unicode = 786;
                }
                else if (count == 392)
                {
                    unicode = 789;
                }
                else if (count >= 393 && count <= 395)
                {
                    unicode = 806;
                }
                else if (count == 396)
                {
                    unicode = 836;
                }
                else if (count == 397)
                {
                    unicode = 884;
                }
                else if (count == 398)
                {
                    unicode = 885;
                }
                else if (count == 399)
                {
                    unicode = 894;
                }
                else if (count >= 400 && count <= 619)
                {
                    unicode = 900;
                }
                // (count - 1) / m_Columns is integer division, so row is the truncated quotient
                // and column the remainder. Example with 15 columns: count 15 gives row 0, column
                // 14, and count 16 gives row 1, column 0.
                int row = (int)Math.Floor((double)((count - 1) / m_Columns));
                int column = count - 1 - row * m_Columns;

                // Adds a row each time count moves into a new one. With 15 columns, 679 cells make
                // 45 full rows plus a 46th row holding 4 cells; that row's other cells stay null.
                if (row > symbolDGV.Rows.Count - 1)
                {
                    symbolDGV.Rows.Add(1);
                }
                symbolDGV.Rows[row].Cells[column].Value = ((char)(unicode + count));
            }

            for (int i = 0; i < symbolDGV.Rows.Count; i++)
            {
                // Row height matches column width, so every cell is a CellSize square.
                symbolDGV.Rows[i].Height = CellSize;
            }
        }
        void InsertSymbol(string symbol)
        {
            if (m_Spread == null)
            {
                return;
            }
            if (m_Spread.ActiveSheet == null)
            {
                return;
            }

            // Remembers whether this call opened the editor, because that decides where the caret
            // count starts.
            bool isStartEditing = m_Spread.EditingControl == null;

            if (isStartEditing)
            {
                // Opens the active cell's editor when none is open, so that the symbol goes into
                // the cell text.
                m_Spread.ActiveView.StartCellEditing(EventArgs.Empty, false);
            }
            if (m_Spread.EditingControl != null)
            {
                switch (m_Spread.EditingControl)
                {
                    case GeneralEditor editor:
                        // Only the first insert fixes the starting point: the end of the text when
                        // editing was just started, otherwise the editor's selection start. Later
                        // inserts only add the symbol length.
                        if (m_ActiveSelectionStart == -1)
                        {
                            m_ActiveSelectionStart = isStartEditing ? editor.Text == null ? 0 : editor.Text.Length : editor.SelectionStart;
                        }
                        // Setting SelectedText replaces any selected text with the symbol at the
                        // caret. Setting Modified marks the edit as changed.
                        editor.SelectedText = symbol;
                        editor.Modified = true;
                        break;
                    case global::ICellEditor editor:
                        if (m_ActiveSelectionStart == -1)
                        {
                            m_ActiveSelectionStart = isStartEditing ? editor.Text == null ? 0 : editor.Text.Length : editor.SelectionStart;
                        }
                        editor.SelectedText = symbol;
                        editor.Modified = true;
                        break;
                    case TextBoxBase textBox:
                        if (m_ActiveSelectionStart == -1)
                        {
                            m_ActiveSelectionStart = isStartEditing ? textBox.Text.Length : textBox.SelectionStart;
                        }
                        textBox.SelectedText = symbol;
                        textBox.Modified = true;
                        break;
                }
                // Counts UTF-16 units, so a symbol outside the Basic Multilingual Plane adds 2.
                // Example: a first one-character insert at caret 3 leaves 4, and a second insert
                // leaves 5.
                m_ActiveSelectionStart += symbol.Length;
            }
        }

        #endregion = Functions/APIs/Private Methods ===========================================

        #region Static Method for the Spread.Designer.Win ================================================

        /// <summary>
        /// This is only for the Spread.Designer.Win.
        /// </summary>
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
        public static bool Insert(RalraNo spread)
        {
            // The flag stays set for as long as the modal dialog is shown and is cleared once the
            // dialog returns.
            spread.ActiveView.m_deactiveEditControl = true;
            // The one-argument constructor opens on the view's active symbol.
            SymbolDialog dialog = new SymbolDialog(spread);
            // Blocks until the dialog closes. res is true only when the dialog result is OK.
            bool res = dialog.ShowDialog(spread.TopLevelControl) == DialogResult.OK;
            spread.ActiveView.m_deactiveEditControl = false;

            // Once the dialog has closed, moves the caret to just after the last inserted symbol
            // in whichever editor kind is open. Skipped when nothing was inserted.
            if (dialog.m_ActiveSelectionStart != -1)
            {
                switch (spread.EditingControl)
                {
                    case GeneralEditor editor:
                        editor.SelectionStart = dialog.m_ActiveSelectionStart;
                        break;
                    case global::ICellEditor editor:
                        editor.SelectionStart = dialog.m_ActiveSelectionStart;
                        break;
                    case TextBoxBase textBox:
                        textBox.SelectionStart = dialog.m_ActiveSelectionStart;
                        break;
                }
            }

            return res;
        }
        #endregion = Static Method ===========================================================================
        #region Event Handlers ========================================================================

        void buttonInsert_Click(object sender, EventArgs e)
        {
            // -1 means the current cell is empty, so there is nothing to insert.
            if (m_SelectedSymbol != -1)
            {
                // Turns the code point back into a string of one or two UTF-16 units for the
                // editor.
                string str = char.ConvertFromUtf32(m_SelectedSymbol);
                InsertSymbol(str);
                // This becomes the symbol that Cancel reports back to the view.
                m_InitSymbol = m_SelectedSymbol;
                // After an insert the Cancel button reads Close, since nothing in this dialog
                // undoes the text already inserted.
                this.buttonCancel.Text = m_Res.GetString("SymbolDialog.Close");
            }
        }
        void buttonCancel_Click(object sender, EventArgs e)
        {
            // Stores the starting or last inserted symbol on the view. The one-argument
            // constructor reads it back next time, so the dialog reopens on that symbol.
            m_Spread.ActiveView.m_activeSymbol = InitSymbol;
            this.Close();
        }

        private void textBoxCharCode_TextChanged(object sender, EventArgs e)
        {
            // Skips the search while symbolDGV_CellEnter is rewriting the box.
            if (m_Updating)
            {
                return;
            }

            var text = "";
            // Searches for a cell whose code, formatted with at least four uppercase hex digits,
            // equals the typed text exactly. Example: "0041" finds code 65, while "41" or
            // lowercase digits match nothing and leave the selection unchanged.
            for (int i = 0; i < symbolDGV.RowCount; i++)
            {
                for (int j = 0; j < symbolDGV.ColumnCount; j++)
                {
                    if (symbolDGV.Rows[i].Cells[j].Value != null)
                    {
                        text = symbolDGV.Rows[i].Cells[j].Value.ToString();
                    }
                    if (!string.IsNullOrEmpty(text))
                    {
                        int UTF16 = char.ConvertToUtf32(text, 0);
                        if (textBoxCharCode.Text == UTF16.ToString("X4"))
                        {
                            // Making the cell current raises CellEnter, which rewrites the box
                            // with the same text.
                            symbolDGV.CurrentCell = symbolDGV.Rows[i].Cells[j];
                            return;
                        }
                    }
                }
            }
        }

        private void SymbolDialog_SizeChanged(object sender, EventArgs e)
        {
            // Recomputes how many columns of CellSize fit, leaving 20 pixels for the vertical
            // scroll bar; at 96 DPI a 476-pixel grid gives (476-20)/30 = 15. The grid is rebuilt
            // only when that count changes.
            m_Columns = (symbolDGV.Width - 20) / CellSize;
            if (m_Columns != m_OldColumns)
            {
                InitForm();
                m_OldColumns = m_Columns;
            }
        }

        private void symbolDGV_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Stays set while the box is rewritten below, so the TextChanged handler skips its
            // search.
            m_Updating = true;
            int row = e.RowIndex;
            int col = e.ColumnIndex;
            string text = string.Empty;
            if (symbolDGV.Rows[row].Cells[col].Value != null)
            {
                text = symbolDGV.Rows[row].Cells[col].Value.ToString();
            }
            if (!string.IsNullOrEmpty(text))
            {
                // Reads the cell's leading code point and shows it as hex in the box. Example: 256
                // shows as "0100".
                m_SelectedSymbol = char.ConvertToUtf32(text, 0);
                textBoxCharCode.Text = m_SelectedSymbol.ToString("X4");
            }
            else
            {
                // Empty cells at the end of the last row clear the box and make Insert do nothing.
                m_SelectedSymbol = -1;
                textBoxCharCode.Text = "";
            }
            m_Updating = false;
        }



        #endregion = Event Handlers ========================================================================
    }
}
