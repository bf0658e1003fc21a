using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using MySql.Data.MySqlClient;

namespace RenneRa
{
    /// <summary>
    /// 데이터베이스 테이블 질의를 위한 Class
    /// </summary>
    public class TableHandler : DataConnection
    {
        string mTableName;
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="connectionString">데이터베이스 연결 문자열</param>
        /// <param name="tableName">질의할 테이블 이름</param>
        public TableHandler(string connectionString, string tableName) : base(connectionString)
        {
            mTableName = tableName;
        }

        /// <summary>
        /// SQL 문자열 값 이스케이프
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        protected static string EscapeValue(string value)
        {
            // Null passes through unescaped; concatenated into a quoted literal it becomes an
            // empty string, so a null value is stored or matched as ''.
            return value == null ? null : MySqlHelper.EscapeString(value);
        }

        /// <summary>
        /// 행 삽입
        /// </summary>
        /// <param name="inserts">삽입할 인자(First:ColumnName, Second: Value)</param>
        public int InsertRow(List<ColumnValue> inserts)
        {
            // Column names and the table name are concatenated without escaping; only values are
            // escaped, so names must come from code, never from input.
            string query = "INSERT INTO " + mTableName + " (";
            
            int i = 0;
            foreach(var insert in inserts)
            {
                if (i > 0)
                    query += ", ";
                query += insert.Name;
                ++i;
            }
            // The opening quote of the first value is written here, so the loop below only adds
            // quotes for later values. An empty list still produces "VALUES(')", which the server
            // rejects.
            query += ") VALUES('";
            i = 0;
            foreach (var insert in inserts)
            {
                // Each later value gets ", '" before it, and each value gets its closing quote
                // after it, keeping every value inside one quoted literal.
                if (i > 0)
                    query += ", '";
                query += EscapeValue(insert.Value) + "'";
                ++i;
            }
            query += ")";
            Debug.WriteLine(query);
            return base.ExecuteCommand(query);
        }
        /// <summary>
        /// 모든 행을 질의
        /// </summary>
        /// <returns></returns>
        public DataSet GetAllRows()
        {
            string query = "SELECT * FROM " + mTableName;
            return base.QueryTable(query);
        }
        /// <summary>
        /// 값으로 행 질의
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="columnValue"></param>
        /// <returns></returns>
        public DataSet GetRowsByValue(string columnName, string columnValue)
        {
            // The match is exact equality on the quoted value; the column name is not escaped and
            // must be a known column.
            string query = "SELECT * FROM " + mTableName + " WHERE " + columnName + " = '" + EscapeValue(columnValue) + "'";
            return base.QueryTable(query);
        }

        /// <summary>
        /// 모든 행 삭제
        /// </summary>
        /// <returns></returns>
        public int DeleteAllRows()
        {
            // There is no WHERE clause, so every row of the table is removed.
            string query = "DELETE FROM " + mTableName;
            return base.ExecuteCommand(query);
        }
        /// <summary>
        /// 행 삭제
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="columnValue"></param>
        /// <returns></returns>
        public int DeleteRow(string columnName, string columnValue)
        {
            string query = "DELETE FROM " + mTableName + " WHERE " + columnName + " = '" + EscapeValue(columnValue) + "'";
            return base.ExecuteCommand(query);
        }
        /// <summary>
        /// 두 조건을 가지는 행 삭제
        /// </summary>
        /// <param name="columnName1"></param>
        /// <param name="columnValue1"></param>
        /// <param name="columnName2"></param>
        /// <param name="columnValue2"></param>
        /// <returns></returns>
        public int DeleteRow(string columnName1, string columnValue1, 
                                string columnName2, string columnValue2)
        {
            // Both conditions must hold; a row matching only one of them is kept.
            string query = "DELETE FROM " + mTableName + " WHERE " + 
                columnName1 + " = '" + EscapeValue(columnValue1) + "' AND " 
                + columnName2 + " = '" + EscapeValue(columnValue2) + "'";
            return base.ExecuteCommand(query);
        }

        /// <summary>
        /// 행 업데이트
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="columnValue"></param>
        /// <param name="updates"></param>
        /// <returns></returns>
        public int UpdateRow(string columnName, string columnValue, List<ColumnValue> updates)
        {
            // An empty update list leaves "SET" with nothing after it, and the statement fails.
            string query = "UPDATE " + mTableName + " SET ";
            int i = 0;
            foreach (var update in updates)
            {
                if (i > 0)
                    query += ", ";
                query += update.Name + " = '" + EscapeValue(update.Value) + "'";
                ++i;
            }
            // Every row whose column equals the value is updated, not just the first one.
            query += " WHERE " + columnName + " = '" + EscapeValue(columnValue) + "'";
            Debug.WriteLine(query);
            return base.ExecuteCommand(query);
        }
        
    }
    /// <summary>
    /// 데이터 명과 값을 담기 위한 클래스(튜플대신 사용)
    /// </summary>
    public class ColumnValue
    {
        /// <summary>
        /// 데이터 명
        /// </summary>
        public string Name;
        /// <summary>
        /// 해당 값
        /// </summary>
        public string Value;
        /// <summary>
        /// 생성자
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        public ColumnValue(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
