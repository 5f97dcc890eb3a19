/*
 * A sparkline holds its cell and a data source whose relative references are read from that cell.
 * Its sheet, settings and storage all come through its group, so they are null without one. A move
 * updates the sheet's storage, while new data or a clone gets a fresh source bound to the right
 * sparkline.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>One sparkline: the cell it draws in and the cells it draws.</summary>
    public class Sparkline : ISparkline
    {
        public Sparkline(SparklineGroup group, int row, int column, string dataFormula)
        {
            Group = group;
            Row = row;
            Column = column;
            // The source takes its origin from this sparkline's Row and Column, so a later move
            // changes where relative references point.
            DataRange = new SparklineDataSource(group?.Worksheet, dataFormula, null, this);
        }

        public SparklineGroup Group { get; internal set; }

        public Worksheet Worksheet => Group?.Worksheet;

        public int Row { get; internal set; }

        public int Column { get; internal set; }

        public SparklineDataSource DataRange { get; private set; }

        Reference ISparkline.DataRange => DataRange.Reference.Range;

        public SparklineSetting Setting => Group?.Setting;

        public SparklineStorage Storage => Worksheet?.Sparklines;

        /// <summary>Data a host keeps with the sparkline.</summary>
        public object Data { get; set; }

        public object Tag { get; set; }

        /// <summary>Moves the sparkline to another cell.</summary>
        public void ModifyLocation(int row, int column, bool notify)
        {
            var storage = Storage;
            // The old cell is cleared only when it holds this sparkline, so a different sparkline
            // there is left alone.
            if (storage != null && storage[Row, Column] == this) storage.Remove(Row, Column);
            Row = row;
            Column = column;
            storage?.Put(this);
        }

        public void ModifySourceData(string formula, bool notify) => DataRange = new SparklineDataSource(Worksheet, formula, null, this);

        public Sparkline Clone()
        {
            // MemberwiseClone would share the data source, which reads its origin from the
            // original; the clone gets its own.
            var clone = (Sparkline)MemberwiseClone();
            clone.DataRange = new SparklineDataSource(Worksheet, DataRange.Formula, null, clone);
            return clone;
        }
    }
}
