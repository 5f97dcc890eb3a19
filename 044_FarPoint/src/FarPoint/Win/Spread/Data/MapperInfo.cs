/*
 * Holds a rectangular cell range as a start row, a start column, a row count and a column count.
 * The binding adapter copies these four numbers into a mapper's CellRange and reads them back from
 * it. Its setters are internal, so outside code supplies a new MapperInfo rather than changing one
 * field. It declares MapperInfoConverter as its type converter, which goes with the
 * comma-separated default the adapter declares. Equality compares all four numbers, so the adapter
 * can skip a rebind when an equal range is assigned.
 */
using System;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Data
{
    [TypeConverter(typeof(MapperInfoConverter))]
    public class MapperInfo 
    {
        int _row;
        int _column;
        int _rowCount;
        int _columnCount;

        /// <summary>
        /// The default is an empty range at row 0, column 0, which matches the adapter's declared
        /// default "0, 0, 0, 0".
        /// </summary>
        public MapperInfo():this(0, 0, 0, 0)
        {
        }

        public MapperInfo(int row, int column, int rowCount, int columnCount)
        {
            _row = row;
            _column = column;
            _rowCount = rowCount;
            _columnCount = columnCount;
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        [FpDescription("MapperInfo.RowPropDesc")]
        public int Row
        {
            get { return _row; }
            internal set { _row = value; }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        [FpDescription("MapperInfo.ColumnPropDesc")]
        public int Column
        {
            get { return _column; }
            internal set { _column = value; }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        [FpDescription("MapperInfo.RowCountPropDesc")]
        public int RowCount
        {
            get { return _rowCount; }
            internal set { _rowCount = value; }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        [NotifyParentProperty(true)]
        [DefaultValue(0)]
        [FpDescription("MapperInfo.ColumnCountPropDesc")]
        public int ColumnCount
        {
            get { return _columnCount; }
            internal set { _columnCount = value; }
        }

        /// <summary>
        /// Value equality over all four fields. A null or non-MapperInfo argument falls to object's
        /// reference comparison, which returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            MapperInfo mapper = obj as MapperInfo;
            if (mapper == null)
                return base.Equals(obj);

            if (this.Row == mapper.Row &&
                this.Column == mapper.Column &&
                RowCount == mapper.RowCount &&
                ColumnCount == mapper.ColumnCount)
                return true;

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
