using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>Saving and restoring a pivot table's layout (for undo), placing fields, sorting by values, and removing the table.</summary>
    public sealed partial class PivotTable
    {
        /// <summary>The whole layout of the table: every field's settings, the data fields, the options.</summary>
        internal object SaveState()
        {
            return new object[]
            {
                fields.Select(f => f.SaveState()).ToList(),
                dataFields.Select(f => Tuple.Create(f, f.SaveState())).ToList(),
                dataPivotField.SaveState(),
                new[] { columnGrand, rowGrand, dataOnRows },
                order, Name, TableStyle,
            };
        }

        internal void RestoreState(object saved)
        {
            if (!(saved is object[] s)) return;
            var fieldStates = (List<object[]>)s[0];
            for (int i = 0; i < fields.Count && i < fieldStates.Count; i++) fields[i].RestoreState(fieldStates[i]);
            dataFields.Clear();
            foreach (var t in (List<Tuple<PivotField, object[]>>)s[1])
            {
                t.Item1.RestoreState(t.Item2);
                dataFields.Add(t.Item1);
            }
            dataPivotField.RestoreState((object[])s[2]);
            var flags = (bool[])s[3];
            columnGrand = flags[0];
            rowGrand = flags[1];
            dataOnRows = flags[2];
            order = (int)s[4];
            Name = (string)s[5];
            TableStyle = (ITableStyle)s[6];
            Refresh();
        }

        /// <summary>The source field at <paramref name="index"/> (the "Values" field for -2), or null.</summary>
        internal PivotField FieldAt(int index)
        {
            if (index == PivotField.DataPivotFieldIndex) return dataPivotField;
            return index >= 0 && index < fields.Count ? fields[index] : null;
        }

        /// <summary>The field at 1-based <paramref name="position"/> of an orientation (data fields for Data), or null.</summary>
        internal PivotField FieldAt(PivotFieldOrientation orientation, int position)
        {
            List<PivotField> list = orientation == PivotFieldOrientation.Data ? dataFields : WithValues(orientation);
            return position >= 1 && position <= list.Count ? list[position - 1] : null;
        }

        /// <summary>Puts a field (or the Values field) at 1-based <paramref name="position"/> of <paramref name="orientation"/>.</summary>
        internal void Place(PivotField field, PivotFieldOrientation orientation, int position)
        {
            if (field == dataPivotField)
            {
                if (orientation == PivotFieldOrientation.Row || orientation == PivotFieldOrientation.Column)
                    DataOnRows = orientation == PivotFieldOrientation.Row;
                return;
            }
            if (orientation == PivotFieldOrientation.Data)
            {
                var data = new PivotField(this, field.SourceIndex, field.SourceName) { IsDataField = true };
                var function = field.DataType == PivotFieldDataType.Number && cache.Records.Any(r => GrapeCity.CalcEngine.CellValue.Normalize(r[field.SourceIndex]) is double) ? ConsolidationFunction.Sum : ConsolidationFunction.Count;
                data.SetFunctionQuiet(function);
                data.SetNameQuiet((function == ConsolidationFunction.Sum ? "Sum of " : "Count of ") + field.SourceName);
                data.PlaceAsData();
                dataFields.Insert(Math.Max(0, Math.Min(position - 1, dataFields.Count)), data);
                Refresh();
                return;
            }
            if (field.IsDataField)
            {
                dataFields.Remove(field);
                field = fields[field.SourceIndex];
            }
            field.SetOrientationQuiet(orientation, NextOrder());
            if (orientation == PivotFieldOrientation.Hidden) { Refresh(); return; }
            Move(field, position);
        }

        /// <summary>Takes a field off its orientation (a data field is dropped).</summary>
        internal void Remove(PivotField field)
        {
            if (field == null) return;
            if (field.IsDataField || field.Orientation == PivotFieldOrientation.Data) dataFields.Remove(field);
            else if (field == dataPivotField) return;
            else field.SetOrientationQuiet(PivotFieldOrientation.Hidden, 0);
            Refresh();
        }

        /// <summary>Empties the table's cells and takes it out of its cache.</summary>
        internal void Delete()
        {
            if (written.HasValue)
            {
                var w = written.Value;
                sheet.Clear(w.Row, w.Column, w.RowCount, w.ColumnCount, ManipulationOptions.All);
            }
            written = null;
            cells.Clear();
            cache.PivotTables.Remove(this);
        }

        internal void Attach()
        {
            if (!cache.PivotTables.Contains(this)) cache.PivotTables.Add(this);
            Refresh();
        }

        /// <summary>The total of a data field for each value of a field (the values a sort by value orders on).</summary>
        internal Dictionary<object, double> TotalsBy(PivotField field, PivotField dataField, List<object[]> records)
        {
            var totals = new Dictionary<object, double>(KeyComparer.Instance);
            foreach (var group in records.GroupBy(r => r[field.SourceIndex], KeyComparer.Instance))
            {
                var v = Aggregate(group.ToList(), dataField);
                totals[group.Key ?? string.Empty] = v is double d ? d : 0;
            }
            return totals;
        }
    }
}
