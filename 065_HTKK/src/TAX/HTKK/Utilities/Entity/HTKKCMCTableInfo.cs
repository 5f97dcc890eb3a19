using System.Collections.Generic;

namespace TAX.HTKK.Utilities.Entity
{
    /// <summary>
    /// A dynamic (growing) table of a sheet: its column layout (RowsInfo), the rows entered
    /// (RowsValues), the fixed cells around it and its position. TableID numbers the copies of a
    /// repeated table ("1" is the template); TablePath is the table node in the declaration XML.
    /// </summary>
    public class HTKKCMCTableInfo
    {
        public string id { get; set; }
        public string TableID { get; set; }
        public string TableName { get; set; }
        public string TablePath { get; set; }
        public HTKKCMCRowInfo RowsInfo { get; set; }
        public List<HTKKCMCRowValue> RowsValues { get; set; }
        public HTKKCMCSectionInfo Header { get; set; }
        public HTKKCMCSectionInfo Footer { get; set; }
        public HTKKCMCLocationInfo Location { get; set; }
        /// <summary>Rows the table takes on the sheet when fixed, 0 when it grows with its data.</summary>
        public int TableLength { get; set; }
        /// <summary>Column (1-based) holding the row number, 0 when there is none.</summary>
        public int iColumnSTT { get; set; }

        public HTKKCMCTableInfo()
        {
            id = "";
            TableID = "1";
            TableName = "";
            TablePath = "";
            RowsInfo = new HTKKCMCRowInfo();
            RowsValues = new List<HTKKCMCRowValue>();
            Header = new HTKKCMCSectionInfo();
            Footer = new HTKKCMCSectionInfo();
            Location = new HTKKCMCLocationInfo();
        }

        /// <summary>
        /// Copies a table for another block of a repeated table. The column layout is shared; the
        /// fixed cells and the position are copied so the copy can be moved and filled on its own.
        /// With copyMode 2 the entered rows are copied too.
        /// </summary>
        public HTKKCMCTableInfo(HTKKCMCTableInfo source, int copyMode) : this()
        {
            id = source.id;
            TableID = source.TableID;
            TableName = source.TableName;
            TablePath = source.TablePath;
            RowsInfo = source.RowsInfo;
            TableLength = source.TableLength;
            iColumnSTT = source.iColumnSTT;
            Location.TableTemplateRowStart = source.Location.TableTemplateRowStart;
            Location.DataLocationTemplateRowStart = source.Location.DataLocationTemplateRowStart;
            Location.DataLocationTaiBangKeRowStart = source.Location.DataLocationTaiBangKeRowStart;
            foreach (HTKKCMCCellInfo cell in source.Header.StaticCells)
                Header.StaticCells.Add(cell.Clone());
            foreach (HTKKCMCCellInfo cell in source.Footer.StaticCells)
                Footer.StaticCells.Add(cell.Clone());
            if (copyMode == 2)
            {
                foreach (HTKKCMCRowValue row in source.RowsValues)
                {
                    HTKKCMCRowValue copy = new HTKKCMCRowValue();
                    copy.RowValue.AddRange(row.RowValue);
                    RowsValues.Add(copy);
                }
            }
        }

        /// <summary>
        /// Moves the whole table, with its fixed cells, down by the given number of rows.
        /// </summary>
        public void Increment(int rows)
        {
            Location.TableTemplateRowStart += rows;
            Location.DataLocationTemplateRowStart += rows;
            foreach (HTKKCMCCellInfo cell in Header.StaticCells)
                if (cell.CellTemplate != null) cell.CellTemplate.RowIndex += rows;
            foreach (HTKKCMCCellInfo cell in Footer.StaticCells)
                if (cell.CellTemplate != null) cell.CellTemplate.RowIndex += rows;
        }

        /// <summary>
        /// A row holding every column's default value.
        /// </summary>
        public HTKKCMCRowValue getDefaultRowValue()
        {
            HTKKCMCRowValue row = new HTKKCMCRowValue();
            foreach (HTKKCMCTableCellInfo cell in RowsInfo.Cells)
                row.RowValue.Add(cell.DefaultValue);
            return row;
        }

        /// <summary>
        /// True when every value of the row equals its column's default, i.e. nothing was entered.
        /// </summary>
        public bool IsEqualDefaultValue(HTKKCMCRowValue row)
        {
            for (int i = 0; i < RowsInfo.Cells.Count && i < row.RowValue.Count; i++)
            {
                if ((row.RowValue[i] ?? "") != (RowsInfo.Cells[i].DefaultValue ?? ""))
                    return false;
            }
            return true;
        }
    }
}
