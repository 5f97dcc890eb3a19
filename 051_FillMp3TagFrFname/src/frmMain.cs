/*
 * Lists the .mp3 files in one folder in the SprFiles sheet, proposes each file's name without its
 * extension as its new title, and writes title and artist tags with TagLib to the rows whose
 * column COL_対象 holds the text "True". BtnFolder, BtnDisp and the Enter key in TxTFolder all end
 * in HyojiMain, which rebuilds the rows with AddRow and fills them from the files' current tags.
 * BtnSet runs Checkinput, asks for confirmation, saves the tags and then calls HyojiMain again so
 * the read-only columns show what was written. The sheet's row list, the COL_ constants and
 * TxTFolder.Text form the state shared by every handler. Key handlers on the sheet and on its
 * editing control give Enter a fixed walk through the cells and let Delete clear every unlocked
 * selected cell.
 */
using System;
using System.IO;
using System.Windows.Forms;
using FarPoint.Win.Spread. CellType;
using FarPoint.Win.Spread. Model;
using TagLib;
using File = TagLib.File;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Drawing;
namespace FillMp3TagFrFname
{
    [DesignerGenerated()]
    public partial class FrmMain : Form
    {

        /// <summary>
        /// Loads the designer layout first, because the input-map changes below need SprFiles to
        /// exist.
        /// </summary>
        public FrmMain()
        {
            this.InitializeComponent();
            // Manual start position makes the window open at the fixed Location set below instead
            // of the default placement.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(-7, 0);
            FarPoint.Win.Spread.InputMap A;

            // Enter is mapped to no action while the sheet or its editor has focus, so the sheet's
            // built-in Enter move is off and only SprFiles_KeyDown chooses the next cell.
            A = this.SprFiles.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused);
            A.Put(new FarPoint.Win.Spread.Keystroke(Keys.Return, Keys.None), FarPoint.Win.Spread.SpreadActions.None);
            A = this.SprFiles.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenFocused);
            A.Put(new FarPoint.Win.Spread.Keystroke(Keys.Return, Keys.None), FarPoint.Win.Spread.SpreadActions.None);

            A = this.SprFiles.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenAncestorOfFocused);
            // F2 starts editing the active cell.
            A.Put(new FarPoint.Win.Spread.Keystroke(Keys.F2, Keys.None), FarPoint.Win.Spread.SpreadActions.StartEditing);

            // Ctrl+V pastes only values and Ctrl+C copies the selection as text, so pasting does
            // not bring in cell types or lock settings from elsewhere.
            A = this.SprFiles.GetInputMap(FarPoint.Win.Spread.InputMapMode.WhenFocused);
            A.Put(new FarPoint.Win.Spread.Keystroke(Keys.V, Keys.Control), FarPoint.Win.Spread.SpreadActions.ClipboardPasteValues);
            A.Put(new FarPoint.Win.Spread.Keystroke(Keys.C, Keys.Control), FarPoint.Win.Spread.SpreadActions.ClipboardCopyAsString);
            this.ActiveControl = BtnFolder;
        }



        /// <summary>
        /// Column indexes in the order the designer creates the six columns: target check, file
        /// name, title to write, artist to write, current title and current first artist. Changing
        /// one means changing the designer columns too.
        /// </summary>
        const int COL_対象 = 0;
        const int COL_ファイル名 = 1;
        const int COL_曲名 = 2;
        const int COL_アーティスト = 3;
        const int COL_現在曲名 = 4;
        const int COL_現在アーティスト = 5;


        private void BtnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void BtnFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fr = new FolderBrowserDialog()) {
                // The dialog opens at the folder already typed if it exists, otherwise at the C
                // drive root.
                string dir = "C:\\";
                if (!string.IsNullOrWhiteSpace(TxTFolder.Text) && System.IO.Directory.Exists(TxTFolder.Text))
                    dir = TxTFolder.Text;
                fr.SelectedPath = dir;
                // Only an OK result stores the folder and reloads the list; Cancel leaves the text
                // and rows as they were.
                if (fr.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    TxTFolder.Text = fr.SelectedPath;
                    HyojiMain();
                }
            }
        }

        /// <summary>
        /// Checks that a folder is given and exists before HyojiMain, which calls
        /// Directory.GetFiles and would throw on a missing folder.
        /// </summary>
        private void BtnDisp_Click(object sender, EventArgs e)
        {
            if (Operators.CompareString(TxTFolder.Text, "", false) == 0)
            {
                MyMessage2.ErrorMsg(this, "フォルダを指定してください。");
                BtnFolder.Focus();
            }
            else if (!Directory.Exists(TxTFolder.Text))
            {
                MyMessage2.ErrorMsg(this, "フォルダが見つかりません。");
                BtnFolder.Focus();
            }
            else
            {
                HyojiMain();
            }
        }

        /// <summary>
        /// Copies TxtArtist into the artist column of every row, checked or not. An empty box
        /// clears that column, and BtnSet then leaves those files' artist tags untouched.
        /// </summary>
        private void BtnArtist_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sh = SprFiles.ActiveSheet;
            int Row;

            for (Row = 0; Row < sh.RowCount; Row++)
                sh.Cells[Row, COL_アーティスト].Text = TxtArtist.Text;
        }

        /// <summary>
        /// Checks every row by writing the text "True", the exact text BtnSet and Checkinput look
        /// for.
        /// </summary>
        private void BtnCheck_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sh = SprFiles.ActiveSheet;
            int Row;

            for (Row = 0; Row < sh.RowCount; Row++)
                sh.Cells[Row, COL_対象].Text = "True";
        }

        /// <summary>
        /// Unchecks every row by writing empty text to the target column.
        /// </summary>
        private void BtnClear_Click(object sender, EventArgs e)
        {
            FarPoint.Win.Spread.SheetView sh = SprFiles.ActiveSheet;
            int Row;

            for (Row = 0; Row < sh.RowCount; Row++)
                sh.Cells[Row, COL_対象].Text = "";
        }

        /// <summary>
        /// Nothing is written unless Checkinput passes and the user answers Yes. Rows are then
        /// saved one by one from top to bottom.
        /// </summary>
        private void BtnSet_Click(object sender, EventArgs e)
        {
            if (!Checkinput())
                return;

            if (MyMessage2.KakuninMsg(this, "MP3タグを設定しますか？", false) !=  DialogResult.Yes)
                return;

            bool Result = true;

            FarPoint.Win.Spread.SheetView sh =SprFiles.ActiveSheet;

            int Row;

            for (Row = 0; Row < sh.RowCount; Row++)
            {
                // Only rows whose target cell text equals "True" exactly are written, using a
                // case-sensitive comparison.
                if (Operators.CompareString(sh.Cells[Row, COL_対象].Text, "True", false) != 0)
                    continue;
                string FilePath = Path.Combine(TxTFolder.Text, sh.Cells[Row, COL_ファイル名].Text);
                // A file removed after Checkinput ran is skipped without a message.
                if (System.IO.File.Exists(FilePath))
                {
                    try
                    {
                        File tagFile = File.Create(FilePath);
                        tagFile.Tag.Title = sh.Cells[Row, COL_曲名].Text;
                        string  artist = sh.Cells[Row, COL_アーティスト].Text;
                        // The title is always written, even when empty. The artist is written only
                        // when the cell has text: with "Band" the performers become just "Band",
                        // and with an empty cell the existing artists stay.
                        if (Operators.CompareString(artist, "", false) != 0)
                        {
                            tagFile.Tag.Performers = new[] { artist };
                        }
                        // Save writes the tag changes into the file on disk.
                        tagFile.Save();
                        tagFile.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // The first failure stops the loop. Files saved in earlier rows keep their
                        // new tags, and the list is not reloaded.
                        MyMessage2.ErrorMsg(this, "タグ更新中にエラーが発生しました。\r\n\r\n" + ex.Message);
                        Result = false;
                        break;
                    }
                }
            }
            // The reload after success fills the current-tag columns from disk again, so rows that
            // now have a title come back unchecked.
            if (Result)
            {
                MyMessage2.KanryoMsg(this, "設定しました。画面の内容を更新します。");
                HyojiMain();
            }
        }

        /// <summary>
        /// Runs four checks in order: folder given, folder exists, at least one checked row, and
        /// every checked row's file exists. Result carries each outcome forward, so the first
        /// failure shows its message, moves focus and skips the checks after it.
        /// </summary>
        bool Checkinput()
        {
            bool Result = true;
            if (Result)
            {
                if (Operators.CompareString(TxTFolder.Text, "", false) == 0)
                {
                    MyMessage2.ErrorMsg(this, "フォルダを指定してください。");
                    BtnFolder.Focus();
                    Result = false;
                }
            }
            if (Result)
            {
                if (!Directory.Exists(TxTFolder.Text))
                {
                    MyMessage2.ErrorMsg(this, "フォルダが見つかりません。");
                    BtnFolder.Focus();
                    Result = false;
                }
            }
            FarPoint.Win.Spread.SheetView sh = SprFiles.ActiveSheet;

            if (Result)
            {
                bool Flag = false;
                int Row;

                for (Row = 0; Row < sh.RowCount; Row++)
                {
                    if (Operators.CompareString(sh.Cells[Row, COL_対象].Text, "True", false) == 0)
                    {
                        Flag = true;
                        break;
                    }
                }
                if (!Flag)
                {
                    MyMessage2.ErrorMsg(this, "設定対象がありません。");
                    SprFiles.Focus();
                    Result = false;
                }
            }

            // Checks every target file up front, so BtnSet does not start writing unless all the
            // checked files exist.
            if (Result)
            {
                int Row;
                for (Row = 0; Row < sh.RowCount; Row++)
                {
                    if (Operators.CompareString(sh.Cells[Row, COL_対象].Text, "True", false) == 0)
                    {
                        string FilePath = Path.Combine(TxTFolder.Text, sh.Cells[Row, COL_ファイル名].Text);
                        if (!System.IO.File.Exists(FilePath))
                        {
                            MyMessage2.ErrorMsg(this, FilePath + "が見つかりません。");
                            SprFiles.Focus();
                            Result = false;
                            break;
                        }
                    }
                }
            }
            return Result;
        }

        /// <summary>
        /// Rebuilds the sheet from the top level of the folder in TxTFolder.Text, which must exist.
        /// Every row is filled in place as the last row right after AddRow, so the sheet always has
        /// exactly one row per file.
        /// </summary>
        void HyojiMain()
        {
            string[] FileList = Directory.GetFiles(TxTFolder.Text, "*.mp3", SearchOption.TopDirectoryOnly);
            FarPoint.Win.Spread.SheetView sh = SprFiles.ActiveSheet;

            // Old rows, including the designer's starting ones, are removed before the
            // empty-folder check, so an empty folder leaves an empty sheet.
            if (sh.RowCount > 0)
                sh.RemoveRows(0, sh.RowCount);

            if (FileList.Length == 0)
            {
                MyMessage2.ErrorMsg(this, "フォルダにmp3ファイルが見つかりません。");
                BtnFolder.Focus();
                return;
            }
            else
            {
                int i;
                for (i = 0; i < FileList.Length; i++)  // ファイル数分を繰り返す
                {
                    AddRow();
                    string FilePath = Path.GetFileName(FileList[i]);
                    sh.Cells[sh.RowCount - 1, COL_ファイル名].Text = FilePath;
                    // The proposed title is the file name without its extension, for example "01
                    // Intro.mp3" gives "01 Intro".
                    sh.Cells[sh.RowCount - 1, COL_曲名].Text = Path.GetFileNameWithoutExtension(FilePath);
                    try
                    {
                        // Reads the current title and first performer. TagLib returns null when
                        // there is none, and these are turned into empty text here.
                        File tagFile = File.Create(FileList[i]);
                        string s1 = tagFile.Tag.Title;
                        string a1 = tagFile.Tag.FirstPerformer;
                        if (s1 == null)
                            s1 = "";
                        if (a1 == null)
                            a1 = "";
                        sh.Cells[sh.RowCount - 1, COL_現在曲名].Text = s1;
                        sh.Cells[sh.RowCount - 1, COL_現在アーティスト].Text = a1;
                        tagFile.Dispose();
                    }
                    catch (Exception ex )
                    {
                        // A file TagLib cannot open shows blank current tags, so it is treated
                        // like an untagged file.
                        sh.Cells[sh.RowCount - 1, COL_現在曲名].Text = "";
                        sh.Cells[sh.RowCount - 1, COL_現在アーティスト].Text = "";
                    }
                    // Rows with no current title start checked, so by default only untagged or
                    // unreadable files get the file-name title.
                    if (Operators.CompareString(sh.Cells[sh.RowCount - 1, COL_現在曲名].Text, "", false) == 0)
                        sh.Cells[sh.RowCount - 1, COL_対象].Value = true;
                }
                SprFiles.Focus();
            }
            
        }

        /// <summary>
        /// Appends one empty row and prepares it. File name and both current-tag columns are
        /// locked, and the check, title and artist columns stay editable. The sheet is protected in
        /// the designer, so the lock is what makes a cell read-only and what keeps Delete in
        /// SprFiles_KeyDown away from it.
        /// </summary>
        private void AddRow()
        {
            FarPoint.Win.Spread.SheetView sh = SprFiles.ActiveSheet;

            // Row height 22 matches the designer's starting rows.
            sh.AddRows(sh.RowCount, 1);               // 末尾に1行追加
            sh.Rows[sh.RowCount - 1].Height = 22f;

            int i;
            for (i = 0; i < sh.ColumnCount; i++)  // 対象の列数分を繰り返す
            {
                // セルをフォーカス可に設定（デフォルト値）
                sh.Cells[sh.RowCount - 1, COL_対象].CanFocus = true;
                sh.Cells[sh.RowCount - 1, COL_ファイル名].CanFocus = true;
                sh.Cells[sh.RowCount - 1, COL_曲名].CanFocus = true;
                sh.Cells[sh.RowCount - 1, COL_アーティスト].CanFocus = true;
                sh.Cells[sh.RowCount - 1, COL_現在曲名].CanFocus = true;
                sh.Cells[sh.RowCount - 1, COL_現在アーティスト].CanFocus = true;

                // セルのロック設定
                sh.Cells[sh.RowCount - 1,COL_対象].Locked = false;
                sh.Cells[sh.RowCount - 1,COL_ファイル名].Locked = true;
                sh.Cells[sh.RowCount - 1,COL_曲名].Locked = false;
                sh.Cells[sh.RowCount - 1,COL_アーティスト].Locked = false;
                sh.Cells[sh.RowCount - 1,COL_現在曲名].Locked = true;
                sh.Cells[sh.RowCount - 1,COL_現在アーティスト].Locked = true;

                // セルタイプ＝テキスト、自動的にフォントサイズ縮小するオプションを付与
                TextCellType ct = new TextCellType();
                // Columns 1 to 5 share one text cell type that shrinks long text to fit. Column 0
                // is not given this type, so it keeps the column's checkbox type.
                ct.ShrinkToFit = true;
                sh.Cells[sh.RowCount - 1, COL_ファイル名].CellType = ct;
                sh.Cells[sh.RowCount - 1, COL_曲名].CellType = ct;
                sh.Cells[sh.RowCount - 1, COL_アーティスト].CellType = ct;
                sh.Cells[sh.RowCount - 1, COL_現在曲名].CellType = ct;
                sh.Cells[sh.RowCount - 1, COL_現在アーティスト].CellType = ct;
            }
        }

        /// <summary>
        /// Enter in the folder box acts like the display button. SuppressKeyPress stops the key
        /// from reaching the text box itself.
        /// </summary>
        private void TxTFolder_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                BtnDisp_Click(sender, e);
            }
        }

        /// <summary>
        /// Enter in the artist box only moves focus to BtnArtist, so the artist is copied to the
        /// rows only when that button is pressed.
        /// </summary>
        private void TxtArtist_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                BtnArtist.Focus();
            }
        }

        /// <summary>
        /// ProcessKey is the key code Windows sends while an input method composes text. Starting
        /// the cell edit here lets that input go into the cell instead of being lost.
        /// </summary>
        private void SprFiles_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.ProcessKey)
                SprFiles.StartCellEditing(e, false);
        }

        /// <summary>
        /// While a cell is being edited, keys reach the editing control and not the sheet, so the
        /// same handler is attached there. It is removed again in EditModeOff so it is never
        /// attached twice.
        /// </summary>
        private void SprFiles_EditModeOn(object sender, EventArgs e)
        {
            SprFiles.EditingControl.KeyDown += SprFiles_KeyDown;  // イベント追加
        }

        private void SprFiles_EditModeOff(object sender, EventArgs e)
        {
            SprFiles.EditingControl.KeyDown -= SprFiles_KeyDown;  // イベント解除
        }

        /// <summary>
        /// Handles Enter and Delete both for the sheet and for the editing control. It returns at
        /// once on an empty sheet because the ActiveCell lookups need a row.
        /// </summary>
        private void SprFiles_KeyDown(object sender, KeyEventArgs e)
        {
            FarPoint.Win.Spread.SheetView sh = SprFiles.ActiveSheet;

            if (sh.RowCount == 0)
                return;

            int row = sh.ActiveCell.Row.Index; // 現セルの行番号を取得
            int col = sh.ActiveCell.Column.Index;  // 現セルの列番号を取得

            // Enter steps right through the six columns, including the locked ones. From the last
            // column it goes to column 0 of the next row: with 10 rows, row 3 goes to row 4, and
            // row 9 wraps to row 0.
            if (e.KeyCode == Keys.Return)
            {
                switch (col)
                {
                    case COL_対象:
                        col = COL_ファイル名;
                        break;
                    case COL_ファイル名:
                        col = COL_曲名;
                        break;
                    case COL_曲名:
                        col = COL_アーティスト;
                        break;
                    case COL_アーティスト:
                        col = COL_現在曲名;
                        break;
                    case COL_現在曲名:
                        col = COL_現在アーティスト;
                        break;
                    case COL_現在アーティスト:
                        col = COL_対象;
                        if (row == sh.RowCount - 1)
                            row = 0;
                        else
                            row = row + 1;
                        break;
                }
                // Scrolls the target row to the vertical middle before activating it, so the new
                // cell is visible.
                SprFiles.ShowRow(0, row, FarPoint.Win.Spread.VerticalPosition.Center);
                sh.SetActiveCell(row, col);
            }
            else if (e.KeyCode == Keys.Delete)
            {
                // Delete clears the active cell and then every cell of every selection, skipping
                // locked cells. Clearing the target column this way unchecks the row.
                if (!sh.ActiveCell.Locked)
                    sh.ActiveCell.Text = "";

                // 選択範囲内のロックされていないセルを一括削除する
                CellRange[] selections = sh.GetSelections();
                for (int i = 0; i < selections.Length; i++)
                {
                    CellRange sel = selections[i];
                    for (int r = sel.Row; r < sel.Row + sel.RowCount; r++)
                    {
                        for (int c = sel.Column; c < sel.Column + sel.ColumnCount; c++)
                        {
                            if (!sh.Cells[r, c].Locked)
                                sh.Cells[r, c].Text = "";
                        }
                    }
                }
            }
        }
    }
}
