/*
 * Wraps one MySQL connection for running statements and reading results, and builds table-specific
 * statements on top of it. Callers call Open with a connection string, then run commands or
 * queries, then Close. Every call uses the sql_conn set by Open and overwrites the shared sql_cmd.
 * Writes go through ExecuteCommand, which reports an int code instead of throwing. Reads go
 * through QueryTable, which fills a DataSet, and through QueryTable2 and QueryValue, which reduce
 * it to the first column or the first cell. TableHandler and its subclasses use the runtime class
 * name as the table name, so a subclass name has to match a table.
 */
using System;
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using System.Data;

namespace RenneRa
{
    public class DataConnection
    {
        /// <summary>
        /// Only Open assigns this, and every other member dereferences it, so calling any of them
        /// before Open throws a NullReferenceException.
        /// </summary>
        protected MySqlConnection sql_conn;
        /// <summary>
        /// Each ExecuteCommand and QueryTable call reassigns this, so it holds only the most recent
        /// command.
        /// </summary>
        protected MySqlCommand sql_cmd;

        public void Open(string connectionString)
        {
            // Each call creates a new connection and replaces whatever sql_conn held before.
            sql_conn = new MySqlConnection(connectionString);
            try
            {
                sql_conn.Open();
            }
            catch (Exception e)
            { throw; }
            ;
        }

        public void Close()
        {
            sql_conn.Close();
        }

        protected static MySqlParameter Parameter(string name, string value)
        {
            // Null values become empty strings, so a null argument is stored or compared as ''
            // rather than as SQL NULL. For example, TableDevices.InsertRow without a bluetooth
            // value writes '' to Bluetooth.
            return new MySqlParameter(name, value ?? "");
        }
     
    
        public int ExecuteCommand(string commandText)

        {
            // The empty array makes this call bind to the params overload below.
            return ExecuteCommand(commandText, new MySqlParameter[0]);
        }

        /// <summary>
        /// Returns 1 when ExecuteNonQuery completes and 0 when it throws. Returns 2 when creating
        /// the command or adding parameters throws, for example before Open. The affected-row count
        /// is not returned, so a delete that matches no rows still yields 1.
        /// </summary>
        protected int ExecuteCommand(string commandText, params MySqlParameter[] parameters)
        {
            try
            {
                sql_cmd = sql_conn.CreateCommand();
                sql_cmd.CommandText = commandText;
                sql_cmd.Parameters.AddRange(parameters);
                try
                {
                    sql_cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    return 0;
                } 
                sql_cmd.Dispose();
                return 1; 
            }
            catch (Exception e)
            {
                return 2;
            };
        }

        public DataSet QueryTable(string queryString)
        {
            return QueryTable(queryString, new MySqlParameter[0]);
        }

        /// <summary>
        /// Unlike ExecuteCommand, this lets exceptions from Fill reach the caller. A single select
        /// fills one table in the DataSet.
        /// </summary>
        protected DataSet QueryTable(string queryString, params MySqlParameter[] parameters)
        {

            sql_cmd = sql_conn.CreateCommand();
            sql_cmd.CommandText = queryString;
            sql_cmd.Parameters.AddRange(parameters);

            MySqlDataAdapter da = new MySqlDataAdapter(sql_cmd);
            DataSet dt = new DataSet("Table");

            try
            { da.Fill(dt); }
            catch (Exception e)
            { throw; }
            ;
            da.Dispose();

            return dt;
        }

        public List<string> QueryTable(string tableName, string queryField, string compareField = null, string fieldValue = null)
        {
            string queryString;

            if(compareField == null)
                queryString = "select " + queryField + " from " + tableName + ";";
            else
                queryString = "select " + queryField + " from " + tableName + " where " + compareField + "=@fieldValue;";

            return QueryTable2(queryString, Parameter("@fieldValue", fieldValue));
        }


        public List<string> QueryTable(string tableName, string queryField, string compareField1, string fieldValue1,  string compareField2, string fieldValue2)
        {
            string queryString;

            // The two conditions are joined with and, so a row has to match both values.
            queryString = "select " + queryField + " from " + tableName + " where " + compareField1 + "=@fieldValue1" +  " and " + compareField2 + "=@fieldValue2;";
                
            return QueryTable2(queryString, Parameter("@fieldValue1", fieldValue1), Parameter("@fieldValue2", fieldValue2));
        }

        public List<string> QueryTable2(string queryString)
        {
            return QueryTable2(queryString, new MySqlParameter[0]);
        }

        /// <summary>
        /// Returns the first column of each row as a string, in result order. Other selected
        /// columns are dropped, an empty result gives an empty list, and a DBNull cell becomes ''.
        /// </summary>
        protected List<string> QueryTable2(string queryString, params MySqlParameter[] parameters)
        {
            DataSet dataSet = QueryTable(queryString, parameters);
            // Select with no filter returns every row of the first table.
            DataRow[] rows = dataSet.Tables[0].Select();

            List<string> values = new List<string>();
            foreach (DataRow row in rows)
            {
                values.Add(row[0].ToString());
            }

            return values;
        }

        public string QueryValue(string tableName, string queryField, string compareField, string fieldValue)
        {
            string queryString = "select " + queryField + " from "+  tableName + " where " + compareField + "=@fieldValue;";

            return QueryValue(queryString, Parameter("@fieldValue", fieldValue));
        }

        public string QueryValue(string tableName, string queryField, string compareField1, string fieldValue1, string compareField2, string fieldValue2)
        {
            string queryString = "select " + queryField + " from " + tableName + " where " + compareField1 + "=@fieldValue1" +" and "+ compareField2 + "=@fieldValue2;";

            return QueryValue(queryString, Parameter("@fieldValue1", fieldValue1), Parameter("@fieldValue2", fieldValue2));
        }

        public string QueryValue(string queryString)
        {
            return QueryValue(queryString, new MySqlParameter[0]);
        }

        /// <summary>
        /// Reads only the first cell. It returns null when no row matched and otherwise returns
        /// rows[0][0] as text, so a NULL cell gives '' rather than null.
        /// </summary>
        protected string QueryValue(string queryString, params MySqlParameter[] parameters)
        {
            DataSet dataSet = QueryTable(queryString, parameters);
            DataRow[] rows = dataSet.Tables[0].Select();
            if (rows.Length == 0)
                return null;
            string value = rows[0][0].ToString();

            return value;
        }


    }

    /// <summary>
    /// Every statement names its table with GetType().Name, the most derived class name, so a
    /// TableDevices instance works on the TableDevices table.
    /// </summary>
    public class TableHandler : DataConnection
    {
        public int InsertRow(List<ColumnValue> inserts)
        {
            // 명령문 생성
            var commandText = "INSERT INTO " + GetType().Name + "(";
            foreach (var column in inserts)
            {
                commandText += column.Name + ", ";
            }
            // Cuts the trailing ", " after the last column name, so columns A and B give "INSERT
            // INTO T(A, B) VALUES(". With an empty list the cuts hit the table name and
            // parentheses instead, so the statement fails and 0 is returned.
            commandText = commandText.Substring(0, commandText.Length - 2) + ") VALUES(";

            var parameters = new List<MySqlParameter>();
            foreach (var column in inserts)
            {
                // Parameters are numbered by position as @value0, @value1 and so on, which keeps
                // them in the same order as the column list built above.
                var parameterName = "@value" + parameters.Count;
                commandText += parameterName + ",";
                parameters.Add(Parameter(parameterName, column.Value));
            }
            commandText = commandText.Substring(0, commandText.Length - 1) + ")";

            return ExecuteCommand(commandText, parameters.ToArray()); // 성공시 1 실패시 0을 return

        }

        public DataSet GetAllRows()
        {
            return QueryTable("select * from " + GetType().Name + ";");
        }

        public DataSet GetRowsByValue(string columnName, string columnValue)
        {
            return QueryTable("select * from " + GetType().Name + " where " + columnName + "=@columnValue;", Parameter("@columnValue", columnValue));
        }

        public int DeleteAllRows()
        {
            return ExecuteCommand("delete from " + GetType().Name + ";");
        }
        public int DeleteRow(string columnName, string columnValue)
        {
            return ExecuteCommand("delete from " + GetType().Name + " where " + columnName + "=@columnValue;", Parameter("@columnValue", columnValue));
        }

        public int DeleteRow(string columnName1, string columnValue1, string columnName2, string columnValue2)
        {
            return ExecuteCommand("delete from " + GetType().Name + " where " + columnName1 + "=@columnValue1 and " + columnName2 + "=@columnValue2;",
                Parameter("@columnValue1", columnValue1), Parameter("@columnValue2", columnValue2));
        }



        public int UpdateRow(string columnName, string columnValue, List<ColumnValue> updates)
        {
            string commandText = "update " + GetType().Name + " set ";
            var parameters = new List<MySqlParameter>();
            foreach (var update in updates)
            {
                var parameterName = "@value" + parameters.Count;
                commandText += update.Name + "=" + parameterName + ",";
                parameters.Add(Parameter(parameterName, update.Value));
            }
            // Drops the comma left after the last assignment before the where clause is appended.
            commandText = commandText.Substring(0, commandText.Length - 1) + " where " + columnName + "=@columnValue";
            parameters.Add(Parameter("@columnValue", columnValue));

            return ExecuteCommand(commandText, parameters.ToArray());
        }
    }

    public class TableUserCompany : TableHandler
    {
        public DataSet GetRowsByUserID(string userId)
        {
            // Filters on the UserId column of the table named by the class.
            return QueryTable("select * from " + GetType().Name + " where UserId=@userId;", Parameter("@userId", userId));
        }
    }

    public class TableDevices : TableHandler
    {
        /// <summary>
        /// Returns 2 without inserting when a row with this DeviceId already exists, and otherwise
        /// returns ExecuteCommand's code. A result of 2 can therefore mean a duplicate or a
        /// command-setup failure.
        /// </summary>
        public int InsertRow(string deviceId, string deviceType, string firmware, string bluetooth = null, string company = null, string site = null)
        {
            DataSet ds = GetRowsByValue("DeviceId", deviceId);

            // 이미 값이 들어가 있으면 insert가 실행되면 안됨.
            if (ds.Tables.Count != 0 && ds.Tables[0].Rows.Count != 0)
                return 2;

            var commandText = "INSERT INTO " + GetType().Name + "(DeviceId, Type, Firmware, Bluetooth, Company, Site) VALUES("
                + "@deviceId,"
                + "@deviceType,"
                + "@firmware,"
                + "@bluetooth,"
                + "@company,"
                + "@site)";
            return ExecuteCommand(commandText,
                Parameter("@deviceId", deviceId),
                Parameter("@deviceType", deviceType),
                Parameter("@firmware", firmware),
                Parameter("@bluetooth", bluetooth),
                Parameter("@company", company),
                Parameter("@site", site)); // 성공시 1 실패시 0을 return
        }

        public DataSet GetRowsByCompany(string companyName)
        {
            return QueryTable("select * from " + GetType().Name + " where Company=@companyName;", Parameter("@companyName", companyName));
        }

        public DataSet GetRowsBySite(string siteName)
        {
            return QueryTable("select * from " + GetType().Name + " where Site=@siteName;", Parameter("@siteName", siteName));
        }

        public int DeleteRow(string deviceID)
        {
            // Unlike the inherited DeleteRow overloads, this one always matches on the DeviceId
            // column.
            return ExecuteCommand("delete from " + GetType().Name + " where DeviceId=@deviceID", Parameter("@deviceID", deviceID));
        }

        public int UpdateRow(string deviceID, string company, string site)
        {
            // Changes only Company and Site; a null argument sets the column to '' rather than
            // NULL.
            return ExecuteCommand("update " + GetType().Name + " set Company=@company, Site=@site where DeviceId=@deviceID",
                Parameter("@company", company), Parameter("@site", site), Parameter("@deviceID", deviceID));
        }

        //가장 큰 DeviceID를 찾아서 오름차순으로 데이터를 삽입할수있게 만들어주는 함수
        public string GetMaxDeviceID(string selectString)
        {
            // A null suffix becomes empty, so the query covers the whole table. Any other suffix
            // is appended directly after the table name, so it must start with a space, as in "
            // where Company=...". On an empty table max gives NULL, which QueryValue returns as
            // ''.
            if (selectString == null)
                selectString = "";

            return QueryValue("select max(DeviceID) from " + GetType().Name + selectString);
        }
    }

    /// <summary>
    /// Pairs a column name with its value for InsertRow and UpdateRow. The value goes through
    /// Parameter, so a null Value is written as ''.
    /// </summary>
    public class ColumnValue
    {
        public string Name;
        public string Value;
    }

    public class ConfigData
    {
        /// <summary>
        /// Because it is static, one value is shared across the whole process.
        /// </summary>
        public static string ConnectionString;
    }
}
