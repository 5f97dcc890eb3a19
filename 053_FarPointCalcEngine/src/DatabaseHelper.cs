using System;
using System.Collections.Generic;
using System.Globalization;


namespace FarPoint.CalcEngine
{
    /// <summary>
    /// The record selection of the database functions. The database's first row names the fields;
    /// the field is a name or a 1-based column number. The criteria range's first row names fields
    /// too; each row below is one condition set: conditions on one row must all hold, and a record
    /// is chosen when any row holds.
    /// </summary>
    internal static class DatabaseHelper
    {
        /// <summary>
        /// The values of the field in the chosen records (empty cells included as null), or the
        /// error met.
        /// </summary>
        internal static CalcError Select(object[] args, bool fieldRequired, List<object> values)
        {
            CalcArray database = CalcHelper.ToArray(args[0]);
            CalcArray criteria = CalcHelper.ToArray(args[2]);
            int field = -1;
            object fieldArg = CalcHelper.Scalar(args[1]);
            if (fieldArg is CalcError)
            {
                return (CalcError)fieldArg;
            }
            if (fieldArg is string)
            {
                field = FindColumn(database, (string)fieldArg);
            }
            else if (fieldArg != null && !(fieldArg is CalcMissingArgument))
            {
                double d = 0;
                if (!CalcConvert.TryConvert(fieldArg, ref d))
                {
                    return CalcError.Value;
                }
                field = (int)d - 1;
            }
            if (field < 0 || field >= database.ColumnCount)
            {
                if (fieldRequired || fieldArg != null && !(fieldArg is CalcMissingArgument))
                {
                    return CalcError.Value;
                }
            }
            // Each criteria cell is matched to the database column named above it.
            int[] columns = new int[criteria.ColumnCount];
            for (int c = 0; c < criteria.ColumnCount; c++)
            {
                object name = criteria.GetValue(0, c);
                columns[c] = name == null ? -1 : FindColumn(database, CalcConvert.ToString(name));
                if (columns[c] < 0 && name != null)
                {
                    return CalcError.Value;
                }
            }
            Criteria[,] conditions = new Criteria[criteria.RowCount, criteria.ColumnCount];
            for (int r = 1; r < criteria.RowCount; r++)
            {
                for (int c = 0; c < criteria.ColumnCount; c++)
                {
                    object v = criteria.GetValue(r, c);
                    conditions[r, c] = v == null ? null : new Criteria(v);
                }
            }
            for (int row = 1; row < database.RowCount; row++)
            {
                bool chosen = criteria.RowCount < 2;
                for (int r = 1; r < criteria.RowCount && !chosen; r++)
                {
                    bool all = true;
                    for (int c = 0; c < criteria.ColumnCount && all; c++)
                    {
                        if (conditions[r, c] != null && columns[c] >= 0)
                        {
                            all = conditions[r, c].Matches(database.GetValue(row, columns[c]));
                        }
                    }
                    chosen = all;
                }
                if (chosen)
                {
                    values.Add(field >= 0 && field < database.ColumnCount ? database.GetValue(row, field) : true);
                }
            }
            return null;
        }

        private static int FindColumn(CalcArray database, string name)
        {
            for (int c = 0; c < database.ColumnCount; c++)
            {
                if (string.Compare(CalcConvert.ToString(database.GetValue(0, c)), name.Trim(), true, CultureInfo.CurrentCulture) == 0)
                {
                    return c;
                }
            }
            return -1;
        }

        /// <summary>
        /// The numbers among the chosen values, or the error met.
        /// </summary>
        internal static CalcError Numbers(object[] args, List<double> numbers)
        {
            List<object> values = new List<object>();
            CalcError error = Select(args, true, values);
            if (error != null)
            {
                return error;
            }
            foreach (object v in values)
            {
                if (v is CalcError)
                {
                    return (CalcError)v;
                }
                if (CalcConvert.IsNumber(v))
                {
                    numbers.Add(CalcConvert.ToDouble(v));
                }
            }
            return null;
        }
    }
}
