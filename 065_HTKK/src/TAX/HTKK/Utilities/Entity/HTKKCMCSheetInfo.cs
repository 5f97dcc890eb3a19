using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// One sheet of a declaration (the form itself or an appendix): its fixed cells and its
    /// dynamic tables, read from the sheet's template and data file.
    /// </summary>
    public class HTKKCMCSheetInfo
    {
        public string SheetID { get; set; }
        public string SheetName { get; set; }
        public string DataFile { get; set; }
        public List<HTKKCMCCellInfo> StaticCells { get; set; }
        public List<HTKKCMCTableInfo> Tables { get; set; }
        /// <summary>The values come from a saved or imported file rather than the defaults.</summary>
        public bool IsReadDataFile { get; set; }
        /// <summary>The sheet holds data the user entered or loaded.</summary>
        public bool CoDuLieu { get; set; }

        public HTKKCMCSheetInfo()
        {
            SheetID = "";
            SheetName = "";
            DataFile = "";
            StaticCells = new List<HTKKCMCCellInfo>();
            Tables = new List<HTKKCMCTableInfo>();
        }

        public HTKKCMCTableInfo GetTable(string tableID, string tableName)
        {
            return Tables.Find(t => t.TableID == tableID && t.TableName == tableName);
        }

        /// <summary>
        /// Moves the fixed cells lying below the given row down by the given number of rows;
        /// those right of the tables keep their rows.
        /// </summary>
        public void IncrementStaticCell(int fromRow, int rows)
        {
            foreach (HTKKCMCCellInfo cell in StaticCells)
            {
                if (cell.CellTemplate != null && cell.CellTemplate.RowIndex > fromRow && !IsRightOfTables(cell))
                {
                    cell.CellTemplate.RowIndex += rows;
                    if (cell.CellSelectedValue != null && cell.CellSelectedValue.RowIndex > fromRow) cell.CellSelectedValue.RowIndex += rows;
                    if (cell.ChildCell != null && cell.ChildCell.RowIndex > fromRow) cell.ChildCell.RowIndex += rows;
                    if (cell.ParentCell != null && cell.ParentCell.RowIndex > fromRow) cell.ParentCell.RowIndex += rows;
                }
            }
        }

        /// <summary>
        /// True for a fixed cell right of every table's columns. Rows added to or removed from
        /// the tables leave it on its row: the supplementary's hidden days late (BE20) and
        /// interest (BE21) are written there by row (SetUpDataKhbs).
        /// </summary>
        public bool IsRightOfTables(HTKKCMCCellInfo cell)
        {
            return Tables.TrueForAll(t => t.RowsInfo.Cells.TrueForAll(c => c.CellTemplate.ColIndex < cell.CellTemplate.ColIndex));
        }

        /// <summary>
        /// The column of the table whose data rows include the given sheet position (1-based),
        /// or null when the position is outside every table.
        /// </summary>
        public HTKKCMCTableCellInfo GetTableCellInfo(int row, int col)
        {
            foreach (HTKKCMCTableInfo table in Tables)
            {
                int first = table.Location.DataLocationTemplateRowStart;
                int last = first + System.Math.Max(1, table.RowsValues.Count) - 1;
                if (row >= first && row <= last)
                {
                    HTKKCMCTableCellInfo cell = table.RowsInfo.Cells.Find(c => c.CellTemplate != null && c.CellTemplate.ColIndex == col);
                    if (cell != null) return cell;
                }
            }
            return null;
        }
    }
}
