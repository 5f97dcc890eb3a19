// Stand-in for SQL Server (TDS server over SQLite): what a batch or procedure gave back.
using System.Collections.Generic;

namespace SqlServerStandIn
{
    internal sealed class BatchResult
    {
        public List<ResultSet> ResultSets { get; } = new List<ResultSet>();

        /// <summary>Rows inserted, changed or deleted; -1 when the batch only read.</summary>
        public int RecordsAffected { get; set; } = -1;
    }
}
