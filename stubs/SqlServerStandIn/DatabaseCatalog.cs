// Stand-in for SQL Server (TDS server over SQLite): the databases of the server, one SQLite file each in the
// data folder, made from the schema script of the same name (NAME.sql) in the schema folder when first used.
using System;
using System.Collections.Generic;
using System.IO;

namespace SqlServerStandIn
{
    public sealed class DatabaseCatalog
    {
        private readonly Dictionary<string, SqlDatabase> _databases = new Dictionary<string, SqlDatabase>(StringComparer.OrdinalIgnoreCase);

        public DatabaseCatalog(string dataFolder, string schemaFolder)
        {
            DataFolder = dataFolder;
            SchemaFolder = schemaFolder;
            Directory.CreateDirectory(dataFolder);
        }

        public string DataFolder { get; }

        public string SchemaFolder { get; }

        internal SqlDatabase Get(string name)
        {
            lock (_databases)
            {
                if (!_databases.TryGetValue(name, out SqlDatabase database))
                {
                    string script = null;
                    if (SchemaFolder != null && Directory.Exists(SchemaFolder))
                    {
                        foreach (string file in Directory.GetFiles(SchemaFolder, "*.sql"))
                        {
                            if (string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase))
                            {
                                script = File.ReadAllText(file);
                            }
                        }
                    }
                    database = SqlDatabase.Open(Path.Combine(DataFolder, name.ToLowerInvariant() + ".db"), script);
                    _databases.Add(name, database);
                }
                return database;
            }
        }
    }
}
