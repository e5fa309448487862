// Stand-in for the report service behind IntexReptServBLClient (a server that runs SQL on the ERP
// database): it runs the given SQL on a SQLite file made from stubs/intex.sql.
using System;
using System.Data;
using Mono.Data.Sqlite;

namespace WPFExcelReport
{
    public class IntexReptServBLClient
    {
        private readonly string databasePath;

        public IntexReptServBLClient(string databasePath)
        {
            this.databasePath = databasePath;
        }

        /// <summary>
        /// Returns the result as one table, numbers as decimal as Oracle NUMBER comes back. SQLite
        /// types an expression only by its value, so the column types are taken from the first row
        /// and an empty result is a table with no columns.
        /// </summary>
        public DataSet GetDataSet(string commandText)
        {
            DataSet ds = new DataSet();
            DataTable table = ds.Tables.Add();
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + databasePath))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = commandText;
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (table.Columns.Count == 0)
                        {
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                Type type = reader.GetFieldType(i);
                                bool number = type == typeof(long) || type == typeof(double) || type == typeof(decimal);
                                table.Columns.Add(reader.GetName(i), number ? typeof(decimal) : typeof(string));
                            }
                        }
                        object[] values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        table.Rows.Add(values);
                    }
                }
            }
            return ds;
        }
    }
}
