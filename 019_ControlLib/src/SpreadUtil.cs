/*
 * Sets up and works with the spreadsheet grid of a RalraNo, always through its ActiveSheet.
 * InitSpreadCommon sets the skin, header renderers, grid lines, colors and header fonts from
 * Env.Setting. InitSpreadRowSelector and InitSpreadForInput call it first and then adjust the data
 * area for row selection or for input. Other helpers count and number visible rows, find the
 * nearest visible row around the active row, and sort by one or several columns. The color
 * properties are static and are read only when an init method runs, so changes must come before
 * that call.
 */
using System;
using System.Drawing;
using System.Linq;

using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;

namespace ControlLib
{
    public class SpreadUtil
    {
        /// <summary>
        /// Height given to every column-header row by InitSpreadCommon.
        /// </summary>
        public const int ColumnHeaderHeight = 22;

        private static Color _HeaderBackColor;
        private static Color _HeaderBackColorFrozen;
        private static Color _HeaderBackColorRow;
        private static Color _SelectionBackColor;
        private static Color _AlternatingRowsColor;

        /// <summary>
        /// Sets the default colors. They can be reassigned through the setters before
        /// InitSpreadCommon runs.
        /// </summary>
        static SpreadUtil()
        {
            HeaderBackColor = System.Drawing.Color.PowderBlue;
            HeaderBackColorFrozen = System.Drawing.Color.LightSteelBlue;
            HeaderBackColorRow = System.Drawing.Color.PowderBlue;
            SelectionBackColor = System.Drawing.Color.DeepSkyBlue;
            AlternatingRowsColor = System.Drawing.Color.Azure;
        }

        public static Color HeaderBackColor
        {
            get
            {
                return _HeaderBackColor;
            }
            set
            {
                _HeaderBackColor = value;
            }
        }

        public static Color HeaderBackColorFrozen
        {
            get
            {
                return _HeaderBackColorFrozen;
            }
            set
            {
                _HeaderBackColorFrozen = value;
            }
        }

        public static Color HeaderBackColorRow
        {
            get
            {
                return _HeaderBackColorRow;
            }
            set
            {
                _HeaderBackColorRow = value;
            }
        }

        public static Color SelectionBackColor
        {
            get
            {
                return _SelectionBackColor;
            }
            set
            {
                _SelectionBackColor = value;
            }
        }

        public static Color AlternatingRowsColor
        {
            get
            {
                return _AlternatingRowsColor;
            }
            set
            {
                _AlternatingRowsColor = value;
            }
        }

        public static void SetRowHeight(ref RalraNo spr, int idx)
        {
            SheetView wsh = spr.ActiveSheet;
            // The preferred height for the row's content plus 2, so the text is not clipped at the
            // borders.
            wsh.Rows[idx].Height = wsh.GetPreferredRowHeight(idx) + 2f;
            wsh.Rows[idx].VerticalAlignment = CellVerticalAlignment.Center;
            wsh = null;
        }

        public static void SetRowHeightImage(ref RalraNo spr, int idx)
        {
            SheetView wsh = spr.ActiveSheet;
            wsh.Rows[idx].Height = 30f;
            wsh.Rows[idx].VerticalAlignment = CellVerticalAlignment.Center;
        }

        /// <summary>
        /// Widens the row header as row numbers gain digits. Fewer than 100 rows gives 30, fewer
        /// than 1000 gives 35, and fewer than 10000 gives 40; for example, 250 rows give 35.
        /// </summary>
        public static void SetRowHeaderWidth(ref RalraNo spr)
        {
            SheetView wsh = spr.ActiveSheet;
            if (wsh.Rows.Count < 100)
            {
                wsh.RowHeader.Columns[0].Width = 30f;
            }
            else if (wsh.Rows.Count < 1000)
            {
                wsh.RowHeader.Columns[0].Width = 35f;
            }
            else if (wsh.Rows.Count < 10000)
            {
                wsh.RowHeader.Columns[0].Width = 40f;
            }
            else
            {
                wsh.RowHeader.Columns[0].Width = 45f;
            }
            wsh = null;
        }

        public static void SetActiveCell(ref RalraNo spr, int row, int col)
        {
            spr.ActiveSheet.SetActiveCell(row, col);
            // Scrolls by the smallest amount needed to bring the new active cell into view.
            spr.ShowActiveCell(VerticalPosition.Nearest, HorizontalPosition.Nearest);
        }

        /// <summary>
        /// Applies the shared look to the active sheet only. It reads the column count and
        /// frozen-column count at call time, so columns added or frozen later keep the old colors
        /// and fonts.
        /// </summary>
        public static void InitSpreadCommon(ref RalraNo spr)
        {
            // FocusRenderer
            spr.FocusRenderer = new EnhancedFocusIndicatorRenderer(2);

            // UnpaintDataTopLeftSelection
            spr.SelectionBlockOptions = SelectionBlockOptions.Cells;
            spr.PaintSelectionHeader = false;

            // SpreadSkin
            SpreadSkin skin = new SpreadSkin();
            FlatScrollBarRenderer scrollbarRenderer = new FlatScrollBarRenderer();
            scrollbarRenderer.ArrowColor = System.Drawing.Color.Black;
            scrollbarRenderer.BorderColor = System.Drawing.Color.Black;
            scrollbarRenderer.BackColor = System.Drawing.Color.AliceBlue;
            scrollbarRenderer.TrackBarBackColor = System.Drawing.Color.Gainsboro;
            skin.ScrollBarRenderer = scrollbarRenderer;
            skin.Apply(spr);

            //* Sheet
            SheetView wsh = spr.ActiveSheet;

            //* RowHeader
            StyleInfo wstRh = wsh.RowHeader.DefaultStyle;

            FlatRowHeaderRenderer wrdFrh = new FlatRowHeaderRenderer();
            wrdFrh.WordWrap = false;

            wstRh.Renderer = wrdFrh;

            //* Grid
            GridLine wgl = new GridLine(GridLineType.Flat, System.Drawing.Color.Black, System.Drawing.Color.Black, System.Drawing.Color.Black, 1);

            //* ColumnHeader
            wsh.ColumnHeader.DefaultStyle.Renderer = new ColumnHeaderRenderer();
            wsh.ColumnHeader.DefaultStyle.VisualStyles = VisualStyles.Off;
            wsh.RowHeader.DefaultStyle.Renderer = new ColumnHeaderRenderer();
            wsh.RowHeader.DefaultStyle.VisualStyles = VisualStyles.Off;

            //* Grid
            wsh.ColumnHeader.HorizontalGridLine = wgl;
            wsh.ColumnHeader.VerticalGridLine = wgl;
            wsh.RowHeader.HorizontalGridLine = wgl;
            wsh.RowHeader.VerticalGridLine = wgl;

            //* SheetCorner
            wsh.SheetCorner.DefaultStyle.Renderer = new CornerRenderer();
            // The corner matches the frozen-header color when any column is frozen, so it lines up
            // with the header cells beside it.
            if (wsh.FrozenColumnCount == 0)
            {
                wsh.SheetCorner.AlternatingRows[0].BackColor = HeaderBackColor;
            }
            else
            {
                wsh.SheetCorner.AlternatingRows[0].BackColor = HeaderBackColorFrozen;
            }
            wsh.SheetCorner.Cells[0, 0].Text = string.Empty;
            wsh.SheetCorner.HorizontalGridLine = wgl;
            wsh.SheetCorner.VerticalGridLine = wgl;
            wsh.SheetCorner.DefaultStyle.VisualStyles = VisualStyles.Off;

            //* ColumnHeader
            wsh.ColumnHeader.Columns[0, wsh.Columns.Count - 1].VerticalAlignment = CellVerticalAlignment.Bottom;
            FarPoint.Win.Spread.Column fcolh = wsh.ColumnHeader.Columns[0, wsh.Columns.Count - 1];
            Font fcolhf = fcolh.Font;
            ControlUtil.SetFont(ref fcolhf, Env.Setting.Font.スプレッド列ヘッダ);
            fcolh.Font = fcolhf;

            // Columns with index below FrozenColumnCount get the frozen color; for example, with 2
            // frozen columns, columns 0 and 1 do.
            for (int i = 0; i <= wsh.Columns.Count - 1; i++)
            {
                if (i < wsh.FrozenColumnCount)
                {
                    wsh.ColumnHeader.Columns[i].BackColor = HeaderBackColorFrozen;
                }
                else
                {
                    wsh.ColumnHeader.Columns[i].BackColor = HeaderBackColor;
                }
            }

            //* RowHeader
            wsh.ColumnHeader.Rows[0, wsh.ColumnHeader.Rows.Count - 1].Height = ColumnHeaderHeight;
            wsh.RowHeader.Columns[0].BackColor = HeaderBackColorRow;
            FarPoint.Win.Spread.Column frowh = wsh.RowHeader.Columns[0];
            Font frowhf = frowh.Font;
            ControlUtil.SetFont(ref frowhf, Env.Setting.Font.スプレッド行ヘッダ);
            frowh.Font = frowhf;

            //* 基本セルスタイル
            wsh.SelectionStyle = SelectionStyles.SelectionColors;
            wsh.SelectionBackColor = SelectionBackColor;
            wsh.AlternatingRows[0].BackColor = AlternatingRowsColor;

            //* Sheet終了
            wsh = null;
        }

        /// <summary>
        /// Configures a read-only grid for choosing whole rows. InitSpreadCommon runs first, and
        /// its settings are then partly overridden here.
        /// </summary>
        public static void InitSpreadRowSelector(ref RalraNo spr, OperationMode OpeMode = OperationMode.SingleSelect)
        {
            InitSpreadCommon(ref spr);

            // FocusRenderer
            spr.FocusRenderer = new EnhancedFocusIndicatorRenderer(0);

            //* Sheet
            SheetView wsh = spr.ActiveSheet;

            // Every existing column is locked, so cells cannot be edited.
            wsh.Columns[0, wsh.Columns.Count - 1].Locked = true;

            FarPoint.Win.Spread.Column fcol = wsh.Columns[0, wsh.Columns.Count - 1];
            Font fcolf = fcol.Font;
            ControlUtil.SetFont(ref fcolf, Env.Setting.Font.スプレッドデータ);
            fcol.Font = fcolf;

            wsh.OperationMode = OpeMode;

            wsh.SelectionUnit = FarPoint.Win.Spread.Model.SelectionUnit.Row;

            //* Sheet終了
            wsh = null;
        }

        /// <summary>
        /// Keeps the cells editable and only adds the focus frame and the data font on top of
        /// InitSpreadCommon.
        /// </summary>
        public static void InitSpreadForInput(ref RalraNo spr)
        {
            InitSpreadCommon(ref spr);

            spr.FocusRenderer = new EnhancedFocusIndicatorRenderer(2);

            //* Sheet
            SheetView wsh = spr.ActiveSheet;

            FarPoint.Win.Spread.Column fcol = wsh.Columns[0, wsh.Columns.Count - 1];
            Font fcolf = fcol.Font;
            ControlUtil.SetFont(ref fcolf, Env.Setting.Font.スプレッドデータ);
            fcol.Font = fcolf;

            //* Sheet終了
            wsh = null;
        }

        /// <summary>
        /// Numbers visible rows 1, 2, 3 and so on, skipping hidden rows. With rows 0 and 1 visible,
        /// row 2 hidden and row 3 visible, the labels are 1, 2, unchanged and 3. Hidden rows keep
        /// whatever label they had.
        /// </summary>
        public static void SetRowHeaderText(ref RalraNo spr)
        {
            SheetView wsh = spr.ActiveSheet;
            int ret = 0;
            for (int i = 0; i <= wsh.Rows.Count - 1; i++)
            {
                if (wsh.Rows[i].Visible == true)
                {
                    ret += 1;
                    wsh.RowHeader.Rows[i].Label = ret.ToString();
                }
            }
            wsh = null;
        }

        /// <summary>
        /// Treats each even row and the row after it as one record. Only even visible rows get a
        /// label, counting pairs; with rows 0 to 5 visible, rows 0, 2 and 4 get labels 1, 2 and 3.
        /// </summary>
        public static void SetRowHeaderAlternateText(ref RalraNo spr)
        {
            SheetView wsh = spr.ActiveSheet;
            int ret = 0;
            for (int i = 0; i <= wsh.Rows.Count - 1; i++)
            {
                if (i % 2 == 0)
                {
                    if (wsh.Rows[i].Visible == true)
                    {
                        ret += 1;
                        // The header cell spans two rows, so the pair shows a single number.
                        wsh.RowHeader.Cells[i, 0].RowSpan = 2;
                        wsh.RowHeader.Rows[i].Label = ret.ToString();
                    }
                }
            }
            wsh = null;
        }

        /// <summary>
        /// Counts only visible rows; for example, 10 rows with 3 hidden give 7.
        /// </summary>
        public static int RowCount(ref RalraNo spr)
        {
            int ret = 0;
            SheetView wsh = spr.ActiveSheet;
            for (int i = 0; i <= wsh.Rows.Count - 1; i++)
            {
                if (wsh.Rows[i].Visible == true)
                {
                    ret += 1;
                }
            }
            wsh = null;
            return ret;
        }

        /// <summary>
        /// Index of the nearest visible row above the active row, or -1 if there is none, including
        /// when the active row is 0.
        /// </summary>
        public static int PrevRow(ref RalraNo spr)
        {
            int ret = -1;

            SheetView wsh = spr.ActiveSheet;
            for (int i = wsh.ActiveRowIndex - 1; i >= 0; i--)
            {
                if (wsh.Rows[i].Visible == true)
                {
                    ret = i;
                    break;
                }
            }
            wsh = null;
            return ret;
        }

        /// <summary>
        /// Index of the nearest visible row below the active row, or -1 if there is none, including
        /// when the active row is the last one.
        /// </summary>
        public static int NextRow(ref RalraNo spr)
        {
            int ret = -1;
            SheetView wsh = spr.ActiveSheet;
            for (int i = wsh.ActiveRowIndex + 1; i <= wsh.Rows.Count - 1; i++)
            {
                if (wsh.Rows[i].Visible == true)
                {
                    ret = i;
                    break;
                }
            }
            wsh = null;
            return ret;
        }

        /// <summary>
        /// Swaps only the two rows' back colors; cell values stay where they are.
        /// </summary>
        public static void SwapRowColor(ref RalraNo spr, int idx1, int idx2)
        {
            //* Sheet
            SheetView wsh = spr.ActiveSheet;

            System.Drawing.Color wclr = wsh.Rows[idx1].BackColor;
            wsh.Rows[idx1].BackColor = wsh.Rows[idx2].BackColor;
            wsh.Rows[idx2].BackColor = wclr;

            //* Sheet終了
            wsh = null;
        }

        /// <summary>
        /// Toggles a single-column sort. Other columns' indicators are cleared, and the column's
        /// current SortIndicator decides the direction. If it is Ascending the rows sort
        /// descending; anything else sorts ascending.
        /// </summary>
        public static void Sort(ref RalraNo spr, int col)
        {
            //* SortIndicatorをクリア
            for (int i = 0; i <= spr.ActiveSheet.Columns.Count - 1; i++)
            {
                if (i != col)
                {
                    spr.ActiveSheet.SetColumnSortIndicator(i, FarPoint.Win.Spread.Model.SortIndicator.None);
                }
            }

            //* 選択クリア
            spr.ActiveSheet.ClearSelection();

            FarPoint.Win.Spread.Model.SortIndicator Ind = spr.ActiveSheet.Columns[col].SortIndicator;
            if (Ind == FarPoint.Win.Spread.Model.SortIndicator.Ascending)
            {
                spr.ActiveSheet.SortRows(col, false, true);
            }
            else
            {
                spr.ActiveSheet.SortRows(col, true, true);
            }
        }

        /// <summary>
        /// Multi-column sort whose keys live in the caller's si array, with earlier entries taking
        /// priority. Clicking a column already in si flips its direction, and a new column is
        /// appended as ascending. For example, with si = [col 2 ascending], clicking column 5 gives
        /// [2 ascending, 5 ascending], and clicking 5 again gives [2 ascending, 5 descending].
        /// </summary>
        public static void Sort(ref RalraNo spr, int col, ref SortInfo[] si)
        {
            for (int i = 0; i <= Enumerable.Count(si) - 1; i++)
            {
                if (si[i].Index == col)
                {
                    si[i].Ascending = !si[i].Ascending;
                    // All rows are resorted by every key in si, not just the clicked column.
                    spr.ActiveSheet.SortRows(0, spr.ActiveSheet.Rows.Count, si);
                    if (si[i].Ascending == true)
                    {
                        spr.ActiveSheet.Columns[col].SortIndicator = FarPoint.Win.Spread.Model.SortIndicator.Ascending;
                    }
                    else
                    {
                        spr.ActiveSheet.Columns[col].SortIndicator = FarPoint.Win.Spread.Model.SortIndicator.Descending;
                    }
                    return;
                }
            }

            // si is passed by ref, so the resized array replaces the caller's array and keeps the
            // new key for later calls.
            Array.Resize(ref si, Enumerable.Count(si) + 1);
            si[Enumerable.Count(si) - 1] = new SortInfo(col, true);
            spr.ActiveSheet.SortRows(0, spr.ActiveSheet.Rows.Count, si);
            spr.ActiveSheet.Columns[col].SortIndicator = FarPoint.Win.Spread.Model.SortIndicator.Ascending;
        }

        /// <summary>
        /// Finds the column whose key is a fixed prefix followed by idx; for example, idx 3 looks
        /// up the prefix plus "3". The other three lookups below work the same way with their own
        /// prefixes.
        /// </summary>
        private static int ShozokuStartColumnIndex(ref RalraNo spr, int idx)
        {
            return spr.ActiveSheet.Columns["事業所コード" + idx.ToString()].Index;
        }

        private static int ShozokuEndColumnIndex(ref RalraNo spr, int idx)
        {
            return spr.ActiveSheet.Columns["終了日付" + idx.ToString()].Index;
        }

        private static int ShikakuStartColumnIndex(ref RalraNo spr, int idx)
        {
            return spr.ActiveSheet.Columns["資格コード" + idx.ToString()].Index;
        }

        private static int ShikakuEndColumnIndex(ref RalraNo spr, int idx)
        {
            return spr.ActiveSheet.Columns["資格取得日" + idx.ToString()].Index;
        }
    }
}
