/*
 * Wraps one MySQL connection and one reusable command, opened in the constructor and released by
 * Close or the finalizer. Failures are never thrown to callers: each is written to debug output
 * and reported as -1 or null. The table and value helpers build SELECT text from the table and
 * field names they are given and pass the compared values as parameters. Every query goes through
 * the private QueryTable, which fills a DataSet. QueryTable2 turns the first column of the first
 * table into a list of strings, and QueryValue takes only its first cell.
 */
using System.Data;
using System.Collections.Generic;
using MySql.Data.MySqlClient;

namespace RenneRa
{
    public class DataConnection
    {
        /// <summary>
        /// Null when Open failed or after Close; the query paths test this field, while
        /// ExecuteCommand tests sql_cmd.
        /// </summary>
        protected MySqlConnection? sql_conn;
        /// <summary>
        /// Created from sql_conn and reused by ExecuteCommand, which overwrites its CommandText on
        /// every call.
        /// </summary>
        protected MySqlCommand? sql_cmd;

        /// <summary>
        /// Open catches its own exceptions, so construction succeeds even with a bad connection
        /// string; the failure shows up only as -1 or null results later.
        /// </summary>
        public DataConnection(string connectionString)
        {
            sql_conn = null;
            sql_cmd = null;
            Open(connectionString);
        }

        ~DataConnection()
        {
            Close();
        }

        /// <summary>
        /// If creating, opening or CreateCommand throws, both fields are reset to null, so a
        /// connection that failed partway is never kept.
        /// </summary>
        public void Open(string connectionString)
        {
            try
            {
                sql_conn = new MySqlConnection(connectionString);
                System.Diagnostics.Debug.WriteLine("MySqlConnection, created.");
                sql_conn.Open();
                System.Diagnostics.Debug.WriteLine("MySqlConnection, opened.");
                sql_cmd = sql_conn.CreateCommand();
                System.Diagnostics.Debug.WriteLine("CreateCommand(), returned.");
            }
            catch (System.Exception   ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                sql_conn = null;
                sql_cmd = null;
            }
        }

        /// <summary>
        /// Each field is set to null after it is released, so a second Close does nothing. If a
        /// call throws, the catch leaves any later field still set.
        /// </summary>
        public void Close()
        {
            try
            {
                if (sql_cmd != null) 
                {
                    sql_cmd.Connection.Close();
                    sql_cmd.Dispose();
                    sql_cmd = null;
                }
                if (sql_conn != null)
                {
                    sql_conn.Close();
                    sql_conn.Dispose();
                    sql_conn = null;
                }
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, or -1 when there is no command or
        /// the statement throws.
        /// </summary>
        public int ExecuteCommand(string commandText)
        {
            int rtnval;

            if (sql_cmd == null) return -1;

            try
            {
                sql_cmd.CommandText = commandText;
                rtnval = sql_cmd.ExecuteNonQuery();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                rtnval = -1;
            }

            return rtnval;
        }

        public DataSet? QueryTable(string queryString)
        {
            return QueryTable(queryString, System.Array.Empty<MySqlParameter>());
        }

        /// <summary>
        /// Returns null when the connection is missing or not in the Open state. Fill may add more
        /// than one table when the text yields several result sets.
        /// </summary>
        private DataSet? QueryTable(string queryString, MySqlParameter[] parameters)
        {
            if (sql_conn == null) return null;

            DataSet dset = new DataSet();

            try
            {
                if (sql_conn.State != ConnectionState.Open) return null;

                // The adapter builds its own SELECT command on sql_conn, so the shared sql_cmd and
                // its text are left alone.
                MySqlDataAdapter adapter = new MySqlDataAdapter(queryString, sql_conn);
                adapter.SelectCommand.Parameters.AddRange(parameters);
                adapter.Fill(dset);
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return null;
            }

            // Returns null when there is no open connection or when Fill throws.
            return dset; //다량 검색
        }

        public List<string>? QueryTable(string tableName, string queryField, string? compareField = null, string? fieldValue = null)
        {
            string queryString;
            MySqlParameter[] parameters;

            if (compareField == null)
            {
                queryString = "SELECT " + queryField + " FROM " + tableName;
                parameters = System.Array.Empty<MySqlParameter>();
            }
            else
            {
                queryString = "SELECT " + queryField + " FROM " + tableName + " WHERE " + compareField + " = @fieldValue";
                parameters = new[] { new MySqlParameter("@fieldValue", fieldValue ?? "") };
            }

            System.Diagnostics.Debug.WriteLine(queryString);

            return (QueryTable2(queryString, parameters));
        }

        /// <summary>
        /// Both conditions are joined with AND, and each null value is bound as an empty string.
        /// </summary>
        public List<string>? QueryTable(string tableName, string queryField, 
            string? compareField1, string? fieldValue1, string? compareField2, string? fieldValue2)
        {

            string queryString = "SELECT " + queryField + " FROM " + tableName + 
                " WHERE " + compareField1 + " = @fieldValue1 AND " + compareField2 + " = @fieldValue2";

            System.Diagnostics.Debug.WriteLine(queryString);

            return (QueryTable2(queryString, new[]
            {
                new MySqlParameter("@fieldValue1", fieldValue1 ?? ""),
                new MySqlParameter("@fieldValue2", fieldValue2 ?? "")
            }));
        }

        public List<string>? QueryTable2(string queryString)
        {
            return QueryTable2(queryString, System.Array.Empty<MySqlParameter>());
        }

        /// <summary>
        /// A null DataSet means no connection or a failed query. That case returns null, which
        /// callers can tell apart from an empty list.
        /// </summary>
        private List<string>? QueryTable2(string queryString, MySqlParameter[] parameters)
        {
            try
            {
                DataSet? dset = QueryTable(queryString, parameters);

                if (dset == null) return null;
                // A query that matches no rows still gives a table, so it yields an empty list.
                if (dset.Tables.Count == 0) return null;

                List<string> list = new List<string>();
                DataTable dtable = dset.Tables[0];
                foreach (DataRow drows in dtable.Rows)
                {
                    // A database NULL converts to an empty string through DBNull.ToString, so the
                    // list holds no null entries.
                    list.Add(drows[0].ToString());
                }
                
                return list;
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Same query shape as the single-condition QueryTable overload. Example: ("users", "name",
        /// "id", "7") returns the name on the first matching row, or null if no row matches.
        /// </summary>
        public string? QueryValue(string tableName, string queryField, string compareField, string fieldValue)
        {
            string queryString;

            queryString = "SELECT " + queryField + " FROM " + tableName + " WHERE " + compareField + " = @fieldValue";
            System.Diagnostics.Debug.WriteLine(queryString);

            return (QueryValue(queryString, new[] { new MySqlParameter("@fieldValue", fieldValue ?? "") }));
        }

        /// <summary>
        /// Two-condition form; null values are bound as empty strings.
        /// </summary>
        public string? QueryValue(string tableName, string queryField, string compareField1, string fieldValue1, string compareField2, string fieldValue2)
        {
            string queryString;

            queryString = "SELECT " + queryField + " FROM " + tableName + " WHERE " + compareField1 + " = @fieldValue1 AND " + compareField2 + " = @fieldValue2";
            System.Diagnostics.Debug.WriteLine(queryString);

            return (QueryValue(queryString, new[]
            {
                new MySqlParameter("@fieldValue1", fieldValue1 ?? ""),
                new MySqlParameter("@fieldValue2", fieldValue2 ?? "")
            }));
        }

        public string? QueryValue(string queryString)
        {
            return QueryValue(queryString, System.Array.Empty<MySqlParameter>());
        }

        /// <summary>
        /// Reads only the first column of the first row; any further rows or columns are ignored.
        /// </summary>
        private string? QueryValue(string queryString, MySqlParameter[] parameters)
        {
            System.Diagnostics.Debug.WriteLine(queryString);

            try
            {
                DataSet? dset = QueryTable(queryString, parameters);
                if (dset == null) return null;

                // Tables[0] is read without a count check. A statement that yields no result set
                // therefore throws here, and the catch turns that into null.
                DataTable dtable = dset.Tables[0];
                if (dtable.Rows.Count == 0) return null;

                DataRow drow = dtable.Rows[0];
                // A NULL cell comes back as an empty string. A null return only means there was no
                // row or the query failed.
                return drow[0].ToString();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex.Message);
                return null;
            }
        }
    }
}
