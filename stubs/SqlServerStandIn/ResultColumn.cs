// Stand-in for SQL Server (TDS server over SQLite): one column of a result set, with the .NET type its values have.
using System;

namespace SqlServerStandIn
{
    internal sealed class ResultColumn
    {
        public ResultColumn(string name, Type dataType)
        {
            Name = name;
            DataType = dataType;
        }

        public string Name { get; }

        /// <summary>string, int, long, double, decimal, bool or DateTime; the TDS type is chosen from it.</summary>
        public Type DataType { get; set; }

        /// <summary>Decimal columns: digits after the point, the largest any value of the column has.</summary>
        public byte Scale { get; set; }

        /// <summary>String columns: a value longer than 4000 characters makes the column nvarchar(max).</summary>
        public bool IsLong { get; set; }
    }
}
