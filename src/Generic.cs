using System;
using System.Data;
using Microsoft.Data.Sqlite;

namespace Torvoza.Fgs.Agent
{
    /// <summary>
    /// Reads the program's tables. SQLite stands in for the program's database server; the
    /// connection string is taken from the environment variable FGS_DB.
    /// </summary>
    public class Generic
    {
        /// <summary>
        /// Runs SELECT Fields FROM TableName WHERE 1 = 1 followed by Condition, which starts with " AND ".
        /// </summary>
        public static DataSet GetTableData(string TableName, string Fields, string Condition)
        {
            using (SqliteConnection Conn = Open())
            {
                SqliteCommand Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT " + Fields + " FROM " + TableName + " WHERE 1 = 1" + Condition;
                DataTable Table = new DataTable();
                using (SqliteDataReader Reader = Cmd.ExecuteReader())
                {
                    Table.Load(Reader);
                }
                DataSet DS = new DataSet();
                DS.Tables.Add(Table);
                return DS;
            }
        }

        /// <summary>
        /// The value of DataField in the row of TableName whose KeyField equals KeyValue; null when there is no such row.
        /// </summary>
        public static object GetScaleData(string TableName, string KeyField, string KeyValue, string DataField)
        {
            using (SqliteConnection Conn = Open())
            {
                SqliteCommand Cmd = Conn.CreateCommand();
                Cmd.CommandText = "SELECT " + DataField + " FROM " + TableName + " WHERE " + KeyField + " = @KeyValue";
                Cmd.Parameters.AddWithValue("@KeyValue", KeyValue);
                return Cmd.ExecuteScalar();
            }
        }

        static SqliteConnection Open()
        {
            SqliteConnection Conn = new SqliteConnection(Environment.GetEnvironmentVariable("FGS_DB"));
            Conn.Open();
            return Conn;
        }
    }
}
