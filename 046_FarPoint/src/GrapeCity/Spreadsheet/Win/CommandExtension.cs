using System;
using System.IO;
using GrapeCity.Spreadsheet.Commands;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Pastes the grid's clipboard streams: a block of cells as the grid's copy (the legacy clipboard copy
    /// command) puts it in a stream, written into a block of a sheet.
    /// </summary>
    internal static class CommandExtension
    {
        /// <summary>
        /// Pastes the block a clipboard stream holds into (row, column)-(row2, column2) of
        /// <paramref name="worksheet"/> (a row or column of -1: the whole axis), only the parts
        /// <paramref name="options"/> names: the copy is repeated over the target when the target is a
        /// whole multiple of it, otherwise written once from the target's first cell and cut at the target's
        /// end (a one-cell target takes the copy's first cell). The stream is read once into a worksheet of
        /// a workbook of its own; that worksheet is returned, may be given back as <paramref name="source"/>
        /// to paste the same stream again without reading it, and its workbook is closed by the caller.
        /// With <paramref name="autoFitRows"/> the rows pasted into take the height of their contents;
        /// <paramref name="clearTarget"/> empties the whole target block first (the parts named) so that
        /// cells the copy does not hold are emptied too.
        /// </summary>
        internal static Worksheet ProcessStream(this Worksheet worksheet, int row, int column, int row2, int column2, ManipulationOptions options, Stream stream, Worksheet source, bool autoFitRows, bool clearTarget)
        {
            if (source == null)
            {
                LegacyClipboardData data = LegacyClipboardData.FromStream(stream);
                Workbook book = new Workbook(worksheet.WorkbookSet, "~clipboard");
                source = new Worksheet(book, "~clipboard")
                {
                    RowCount = Math.Max(1, data == null ? 1 : data.RowCount),
                    ColumnCount = Math.Max(1, data == null ? 1 : data.ColumnCount)
                };
                if (data == null)
                    return source;
                data.Put(source, 0, 0, data.RowCount - 1, data.ColumnCount - 1, ManipulationOptions.All);
            }

            if (row < 0) { row = 0; row2 = worksheet.RowCount - 1; }
            if (column < 0) { column = 0; column2 = worksheet.ColumnCount - 1; }
            row2 = Math.Min(row2, worksheet.RowCount - 1);
            column2 = Math.Min(column2, worksheet.ColumnCount - 1);
            int targetRows = row2 - row + 1, targetColumns = column2 - column + 1;
            if (targetRows <= 0 || targetColumns <= 0)
                return source;
            ManipulationOptions parts = options & ManipulationOptions.All;
            if (clearTarget)
                worksheet.Clear(row, column, targetRows, targetColumns, parts);

            int copyRows = source.RowCount, copyColumns = source.ColumnCount;
            bool tileRows = targetRows % copyRows == 0, tileColumns = targetColumns % copyColumns == 0;
            int rowsTimes = tileRows ? targetRows / copyRows : 1, columnsTimes = tileColumns ? targetColumns / copyColumns : 1;
            int rows = Math.Min(copyRows, targetRows), columns = Math.Min(copyColumns, targetColumns);
            for (int i = 0; i < rowsTimes; i++)
                for (int j = 0; j < columnsTimes; j++)
                    source.Copy(0, 0, row + i * copyRows, column + j * copyColumns, rows, columns, parts, worksheet);

            if (autoFitRows)
                new WorksheetRange(worksheet, row, column, targetRows, targetColumns).AutoFit(false, true);
            return source;
        }
    }
}
