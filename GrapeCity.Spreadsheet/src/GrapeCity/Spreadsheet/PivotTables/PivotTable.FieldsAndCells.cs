using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.API.PivotTables;
using GrapeCity.Spreadsheet.Printing;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>The field lists, areas and options of a pivot table, and what each of its cells is.</summary>
    public sealed partial class PivotTable
    {
        private bool columnGrand = true, rowGrand = true, dataOnRows;

        internal List<PivotField> DataFieldList => dataFields;

        public IPivotFields RowFields => new PivotFields(WithValues(PivotFieldOrientation.Row));

        public IPivotFields ColumnFields => new PivotFields(WithValues(PivotFieldOrientation.Column));

        public IPivotFields PageFields => new PivotFields(Placed(PivotFieldOrientation.Page));

        /// <summary>The fields of one orientation, with the "Values" field last when it stands there.</summary>
        /// <summary>The number of fields on a row, column or page area (the Values field counted where it stands).</summary>
        internal int FieldCount(PivotFieldOrientation orientation) => WithValues(orientation).Count;

        private List<PivotField> WithValues(PivotFieldOrientation orientation)
        {
            var list = Placed(orientation);
            if (dataFields.Count > 1 && dataPivotField.Orientation == orientation) list.Add(dataPivotField);
            return list;
        }

        public IPivotField DataPivotField => dataFields.Count > 1 ? dataPivotField : null;

        /// <summary>The table's cells below its page fields.</summary>
        public IRange TableRange1
        {
            get
            {
                if (!written.HasValue) return sheet.Range(top, left, 1, 1);
                var w = written.Value;
                int first = System.Math.Min(bodyTop, w.Row2);
                return sheet.Range(first, w.Column, w.Row2 - first + 1, w.ColumnCount);
            }
        }

        public IRange TableRange2 => TableRange;

        public WorksheetReference Location => new WorksheetReference(sheet, bodyTop > 0 || written.HasValue ? System.Math.Max(top, bodyTop) : top, left);

        public bool ColumnGrand
        {
            get => columnGrand;
            set { columnGrand = value; Refresh(); }
        }

        public bool RowGrand
        {
            get => rowGrand;
            set { rowGrand = value; Refresh(); }
        }

        public bool DataOnRows
        {
            get => dataOnRows;
            set
            {
                dataOnRows = value;
                dataPivotField.Place(value ? PivotFieldOrientation.Row : PivotFieldOrientation.Column);
                Refresh();
            }
        }

        public bool FieldListSortAscending { get; set; }

        public Order PageFieldOrder { get; set; }

        public IPivotFormulas PivotFormulas => new PivotFormulas();

        /// <summary>What the cell (row, column) of the table is, or null outside it.</summary>
        public IPivotCell GetPivotCell(int row, int column)
        {
            if (!cells.TryGetValue(((long)row << 20) | (uint)column, out var role))
            {
                if (!written.HasValue || !written.Value.Contains(row, column)) return null;
                role = new CellRole(PivotCellType.BlankCell, null, null, null, null);
            }
            return new PivotCell(this, row, column, role);
        }

        /// <summary>
        /// What GETPIVOTDATA gives: the value cell of the data field named where each row or column field named shows its
        /// item and the fields not named are totalled (the grand total, or the levels under a collapsed item); #REF! when
        /// the table shows no such cell.
        /// </summary>
        internal object GetData(string dataField, string[] fieldNames, object[] items)
        {
            var data = new PivotFields(dataFields)[dataField] as PivotField;
            List<PivotField> rowFields = Placed(PivotFieldOrientation.Row), colFields = Placed(PivotFieldOrientation.Column);
            var wanted = new Dictionary<PivotField, object>();
            for (int i = 0; i < fieldNames.Length; i++)
            {
                var f = new PivotFields(rowFields.Concat(colFields).ToList())[fieldNames[i]] as PivotField;
                if (f == null) return GrapeCity.CalcEngine.CalcError.Reference;
                wanted[f] = items[i];
            }
            foreach (var kv in cells)
                if (data != null && kv.Value.Type == PivotCellType.Value && kv.Value.DataField == data
                    && Shows(kv.Value.RowKey, rowFields, wanted) && Shows(kv.Value.ColumnKey, colFields, wanted))
                    return sheet.GetValue((int)(kv.Key >> 20), (int)(kv.Key & 0xFFFFF));
            return GrapeCity.CalcEngine.CalcError.Reference;
        }

        /// <summary>Whether a row or column key has the items wanted for its fields and stands for the total of each other field.</summary>
        private static bool Shows(object[] key, List<PivotField> keyFields, Dictionary<PivotField, object> wanted)
        {
            for (int i = 0; i < keyFields.Count; i++)
            {
                bool total = key == null || ReferenceEquals(key[i], CollapsedKey);
                if (wanted.TryGetValue(keyFields[i], out object item) ? total || !KeyComparer.Instance.Equals(Label(key[i]), item) : !total)
                    return false;
            }
            return true;
        }

        internal IPivotItems ItemsOf(object[] key, PivotFieldOrientation orientation)
        {
            var keyFields = Placed(orientation);
            var list = new List<PivotItem>();
            if (key != null)
                for (int i = 0; i < key.Length && i < keyFields.Count && !ReferenceEquals(key[i], CollapsedKey); i++) list.Add(new PivotItem(keyFields[i], key[i]));
            return new PivotItems(list);
        }

        internal sealed class CellRole
        {
            public CellRole(PivotCellType type, PivotField field, PivotField dataField, object[] rowKey, object[] columnKey)
            {
                Type = type;
                Field = field;
                DataField = dataField;
                RowKey = rowKey;
                ColumnKey = columnKey;
            }

            public PivotCellType Type { get; }

            public PivotField Field { get; }

            public PivotField DataField { get; }

            public object[] RowKey { get; }

            public object[] ColumnKey { get; }
        }

        internal sealed class PivotCell : IPivotCell
        {
            private readonly PivotTable owner;
            private readonly int row, column;
            private readonly CellRole role;

            public PivotCell(PivotTable owner, int row, int column, CellRole role)
            {
                this.owner = owner;
                this.row = row;
                this.column = column;
                this.role = role;
            }

            public PivotCellType PivotCellType => role.Type;

            public IPivotField PivotField => role.Field;

            public IPivotField DataField => role.DataField;

            public IPivotItems RowItems => owner.ItemsOf(role.RowKey, PivotFieldOrientation.Row);

            public IPivotItems ColumnItems => owner.ItemsOf(role.ColumnKey, PivotFieldOrientation.Column);

            public IRange Range => owner.sheet.Range(row, column, 1, 1);

            /// <summary>The item the cell shows (an item label or a page field's selection), or null.</summary>
            public IPivotItem PivotItem
            {
                get
                {
                    if (role.Type != PivotCellType.PivotItem || role.Field == null) return null;
                    var value = owner.sheet.GetValue(row, column);
                    if (role.Field.Orientation == PivotFieldOrientation.Page)
                        return role.Field.CurrentPage == null ? null : new PivotItem(role.Field, role.Field.CurrentPage);
                    var key = role.Field.Orientation == PivotFieldOrientation.Row ? role.RowKey : role.ColumnKey;
                    var keyFields = owner.Placed(role.Field.Orientation);
                    int i = keyFields.IndexOf(role.Field);
                    return key != null && i >= 0 && i < key.Length ? new PivotItem(role.Field, key[i]) : new PivotItem(role.Field, value);
                }
            }
        }
    }
}
