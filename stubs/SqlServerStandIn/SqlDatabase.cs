// Stand-in for SQL Server (TDS server over SQLite): one database, held in a SQLite file, with the stored
// procedures its schema script declares.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    internal sealed class SqlDatabase
    {
        private static readonly Regex BatchSeparator = new Regex(@"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
        /// <summary>
        /// A procedure's body is kept as text and runs as a plain batch. The parameter list in its
        /// header is never read, so defaults are not applied and a parameter the caller leaves out
        /// becomes NULL, where SQL Server applies the default or reports an error.
        /// </summary>
        private static readonly Regex ProcedureDefinition = new Regex(@"^\s*CREATE\s+PROC(?:EDURE)?\s+(?<name>[\w\.\[\]]+)(?<params>.*?)\bAS\b(?<body>.*)$", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex ParameterName = new Regex(@"@\w+");
        private static readonly Regex SchemaPrefix = new Regex(@"(?<![\w\]])(?:\[dbo\]|dbo)\.", RegexOptions.IgnoreCase);

        private readonly SqliteConnection _connection;
        private readonly Dictionary<string, string> _procedures = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly object _gate = new object();

        private SqlDatabase(SqliteConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Opens (or creates) the SQLite file. The schema script runs whole when the file is new; its
        /// CREATE PROCEDURE batches are taken in every time, so the procedures need no table of their own.
        /// </summary>
        public static SqlDatabase Open(string file, string schemaScript)
        {
            bool isNew = !File.Exists(file);
            var connection = new SqliteConnection("Data Source=" + file + ";Version=3;");
            connection.Open();
            var database = new SqlDatabase(connection);
            if (schemaScript != null)
            {
                foreach (string batch in BatchSeparator.Split(schemaScript))
                {
                    if (batch.Trim().Length == 0)
                    {
                        continue;
                    }
                    Match procedure = ProcedureDefinition.Match(batch);
                    if (procedure.Success)
                    {
                        database._procedures[BareName(procedure.Groups["name"].Value)] = procedure.Groups["body"].Value;
                    }
                    else if (isNew)
                    {
                        database.Execute(batch, null);
                    }
                }
            }
            return database;
        }

        public bool HasProcedure(string name)
        {
            return _procedures.ContainsKey(BareName(name));
        }

        public BatchResult ExecuteProcedure(string name, IList<KeyValuePair<string, object>> parameters)
        {
            return Execute(_procedures[BareName(name)], parameters);
        }

        /// <summary>
        /// Runs the statements of one batch. Parameters are matched to the @names the text uses without regard
        /// to case, as SQL Server does.
        /// </summary>
        public BatchResult Execute(string sql, IList<KeyValuePair<string, object>> parameters)
        {
            var result = new BatchResult();
            // The text runs as SQLite SQL, not T-SQL. Only dbo prefixes are removed, so T-SQL-only
            // syntax such as TOP or DECLARE fails here, while SQL Server runs it.
            sql = SchemaPrefix.Replace(sql, "");
            // All sessions that use one database take this lock, so their statements run one at a
            // time.
            lock (_gate)
            {
                using (SqliteCommand command = _connection.CreateCommand())
                {
                    command.CommandText = sql;
                    var bound = new HashSet<string>(StringComparer.Ordinal);
                    foreach (Match used in ParameterName.Matches(sql))
                    {
                        if (!bound.Add(used.Value))
                        {
                            continue;
                        }
                        object value = DBNull.Value;
                        if (parameters != null)
                        {
                            foreach (KeyValuePair<string, object> given in parameters)
                            {
                                if (string.Equals(given.Key, used.Value, StringComparison.OrdinalIgnoreCase))
                                {
                                    value = given.Value ?? DBNull.Value;
                                }
                            }
                        }
                        command.Parameters.Add(new SqliteParameter(used.Value, value));
                    }
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        do
                        {
                            if (reader.FieldCount > 0)
                            {
                                result.ResultSets.Add(ReadResultSet(reader));
                            }
                        }
                        while (reader.NextResult());
                        reader.Close();
                        result.RecordsAffected = reader.RecordsAffected;
                    }
                }
            }
            return result;
        }

        private static ResultSet ReadResultSet(SqliteDataReader reader)
        {
            var set = new ResultSet();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                set.Columns.Add(new ResultColumn(reader.GetName(i), reader.GetFieldType(i)));
            }
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                for (int i = 0; i < row.Length; i++)
                {
                    row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                }
                set.Rows.Add(row);
            }
            foreach (ResultColumn column in set.Columns)
            {
                SettleType(set, column);
            }
            return set;
        }

        /// <summary>
        /// SQLite keeps any value in any column, so the declared type is only a hint: a column without one (an
        /// expression) takes the type of its values, and the values are brought to the column's type.
        /// </summary>
        private static void SettleType(ResultSet set, ResultColumn column)
        {
            int index = set.Columns.IndexOf(column);
            Type type = column.DataType;
            if (type == typeof(short) || type == typeof(byte))
            {
                type = typeof(int);
            }
            else if (type == typeof(float))
            {
                type = typeof(double);
            }
            // The column types sent to the client come from SQLite and the values, not from
            // declarations as in SQL Server. For example, an expression column whose values are
            // all null is reported as a string.
            if (type != typeof(string) && type != typeof(int) && type != typeof(long) && type != typeof(double)
                && type != typeof(decimal) && type != typeof(bool) && type != typeof(DateTime))
            {
                type = null;
                foreach (object[] row in set.Rows)
                {
                    if (row[index] != null)
                    {
                        Type valueType = row[index].GetType();
                        type = valueType == typeof(long) || valueType == typeof(double) ? valueType : typeof(string);
                        break;
                    }
                }
                type = type ?? typeof(string);
            }
            foreach (object[] row in set.Rows)
            {
                object value = row[index];
                if (value == null)
                {
                    continue;
                }
                if (type == typeof(string))
                {
                    // Binary values go out as base64 text in a string column, whereas SQL Server
                    // would send varbinary.
                    value = value is byte[] bytes ? Convert.ToBase64String(bytes) : Convert.ToString(value, CultureInfo.InvariantCulture);
                    column.IsLong |= ((string)value).Length > 4000;
                }
                else
                {
                    value = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                }
                if (value is decimal number)
                {
                    column.Scale = Math.Max(column.Scale, (byte)((decimal.GetBits(number)[3] >> 16) & 0xFF));
                }
                row[index] = value;
            }
            column.DataType = type;
        }

        private static string BareName(string name)
        {
            string bare = name.Replace("[", "").Replace("]", "");
            int dot = bare.LastIndexOf('.');
            return dot < 0 ? bare : bare.Substring(dot + 1);
        }
    }
}
