// Stand-in for SQL Server (TDS server over SQLite): the rows one statement returned.
using System.Collections.Generic;

namespace SqlServerStandIn
{
    internal sealed class ResultSet
    {
        public List<ResultColumn> Columns { get; } = new List<ResultColumn>();

        public List<object[]> Rows { get; } = new List<object[]>();
    }
}
