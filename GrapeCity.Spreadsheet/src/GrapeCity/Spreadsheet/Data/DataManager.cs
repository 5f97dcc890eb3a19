using System;
using System.Collections;
using System.ComponentModel;
using System.Data;

namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>Binds a sheet to a list or data table: <see cref="Bind"/> writes the records into the rows under a header row.</summary>
    public class DataManager : DataManagerBase
    {
        public DataManager(Worksheet worksheet)
            : base(worksheet)
        {
        }

        /// <summary>The records of the source (a data table, a data view, a data set's member, or a list).</summary>
        public IList GetDataView()
        {
            var source = DataSource;
            if (source is DataSet ds) source = string.IsNullOrEmpty(DataMember) ? (ds.Tables.Count > 0 ? ds.Tables[0] : null) : ds.Tables[DataMember];
            if (source is DataTable dt) return dt.DefaultView;
            if (source is IListSource ls) return ls.GetList();
            return source as IList;
        }

        /// <summary>The column names of the source.</summary>
        public string[] GetDataColumnNames()
        {
            var list = GetDataView();
            if (list is ITypedList tl)
            {
                var props = tl.GetItemProperties(null);
                var names = new string[props.Count];
                for (int i = 0; i < props.Count; i++) names[i] = props[i].Name;
                return names;
            }
            if (list != null && list.Count > 0)
            {
                var props = TypeDescriptor.GetProperties(list[0]);
                var names = new string[props.Count];
                for (int i = 0; i < props.Count; i++) names[i] = props[i].Name;
                return names;
            }
            return new string[0];
        }

        /// <summary>Writes the column names into the first row and the records below them.</summary>
        public void Bind()
        {
            var list = GetDataView();
            if (list == null) return;
            var names = GetDataColumnNames();
            for (int c = 0; c < names.Length; c++) Worksheet.SetValue(0, c, names[c]);
            for (int r = 0; r < list.Count; r++)
            {
                var props = TypeDescriptor.GetProperties(list[r]);
                for (int c = 0; c < names.Length; c++)
                {
                    var p = props[names[c]];
                    var v = p?.GetValue(list[r]);
                    Worksheet.SetValue(r + 1, c, v is DBNull ? null : v);
                }
            }
        }

        /// <summary>The record of a sheet row (the header is row 0), or -1.</summary>
        public int GetDataSourceRow(int row) => row >= 1 && row <= (GetDataView()?.Count ?? 0) ? row - 1 : -1;

        public int GetModelRowFromDataRow(int dataRow) => dataRow < 0 ? -1 : dataRow + 1;
    }
}
