// Stand-in for the product's client library (BPM.Client): runs a command on a data source of the
// server. Here a data source name names a connection string of the running program's configuration,
// a PostgreSQL database reached with Npgsql.
using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace BPM.Client
{
    public static class DataSourceManager
    {
        /// <summary>
        /// Runs the command text (Query) or the database function of that name (StoreProcedure) and
        /// returns the rows from startRowIndex on, at most maxRows of them; recordCount is the number
        /// of all rows. The cursor is the same either way, so clientCursor changes nothing here.
        /// </summary>
        public static FlowDataTable Load(BPMConnection conn, string dataSourceName, BPMCommandType type, string command,
            BPMDBParameterCollection parameters, bool clientCursor, int startRowIndex, int maxRows, out int recordCount)
        {
            if (conn == null || !conn.IsOpen)
            {
                throw new InvalidOperationException("The BPMConnection is not open.");
            }
            ConnectionStringSettings setting = dataSourceName == null ? null : ConfigurationManager.ConnectionStrings[dataSourceName];
            if (setting == null)
            {
                throw new ArgumentException("No connection string is configured for the data source '" + dataSourceName + "'.", "dataSourceName");
            }
            DataTable table = new DataTable();
            recordCount = 0;
            using (NpgsqlConnection db = new NpgsqlConnection(setting.ConnectionString))
            using (NpgsqlCommand cmd = new NpgsqlCommand(command, db))
            {
                cmd.CommandType = type == BPMCommandType.Query ? CommandType.Text : CommandType.StoredProcedure;
                foreach (BPMDBParameter p in parameters)
                {
                    NpgsqlParameter dbParameter = cmd.CreateParameter();
                    dbParameter.ParameterName = p.Name;
                    dbParameter.DbType = ToDbType(p.Type);
                    dbParameter.Value = p.Value ?? DBNull.Value;
                    cmd.Parameters.Add(dbParameter);
                }
                db.Open();
                using (NpgsqlDataReader reader = cmd.ExecuteReader())
                {
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                    }
                    object[] values = new object[reader.FieldCount];
                    while (reader.Read())
                    {
                        if (recordCount >= startRowIndex && recordCount - startRowIndex < maxRows)
                        {
                            reader.GetValues(values);
                            table.Rows.Add(values);
                        }
                        recordCount++;
                    }
                }
            }
            return new FlowDataTable(table);
        }

        private static DbType ToDbType(TypeCode type)
        {
            DbType dbType;
            if (type == TypeCode.Char)
            {
                return DbType.StringFixedLength;
            }
            return Enum.TryParse(type.ToString(), out dbType) ? dbType : DbType.Object;
        }
    }
}
