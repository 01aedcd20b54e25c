/*
 * Runs SQL text, stored procedures and scalar queries through one shared path. Each public method
 * picks a command type and hands off to GetScalar or GetDataTable. Those open a fresh connection
 * from Model.HJGLDB.CreateConnection with Funs.ConnString, build the command through
 * CreateCommand, and dispose both before returning. No connection or transaction is kept between
 * calls, so every call runs on its own.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace BLL
{
    /// <summary>
    /// 执行SQL语句与存储过程
    /// </summary>
    public static class SQLHelper
    {
        /// <summary>
        /// 新主键
        /// </summary>
        public static string GetNewID(Type type)
        {
            return Funs.GetNewID();
        }

        /// <summary>
        /// 执行SQL语句，返回数据表
        /// </summary>
        public static DataTable GetDataTableRunText(string strSql, SqlParameter[] parameters)
        {
            return GetDataTable(strSql, CommandType.Text, parameters);
        }

        /// <summary>
        /// 执行存储过程，返回数据表
        /// </summary>
        public static DataTable GetDataTableRunProc(string procName, SqlParameter[] parameters)
        {
            return GetDataTable(procName, CommandType.StoredProcedure, parameters);
        }

        /// <summary>
        /// 执行SQL语句，返回整数
        /// </summary>
        public static int getIntValue(string strSql)
        {
            // ExecuteScalar gives null when no row comes back, and Convert turns that into 0. A
            // NULL in the first cell arrives as DBNull, which Convert.ToInt32 rejects with an
            // InvalidCastException.
            return Convert.ToInt32(GetScalar(strSql, CommandType.Text, null));
        }

        /// <summary>
        /// 执行存储过程，返回新编号
        /// </summary>
        public static string RunProcNewId(string procName, string tableName, string columnName, string projectId, string prefix)
        {
            // The procedure returns the new code in its first cell; Convert.ToString turns both
            // null and DBNull into an empty string.
            SqlParameter[] parameters =
            {
                new SqlParameter("@tableName", tableName),
                new SqlParameter("@columnName", columnName),
                new SqlParameter("@projectId", projectId),
                new SqlParameter("@prefix", prefix)
            };
            return Convert.ToString(GetScalar(procName, CommandType.StoredProcedure, parameters));
        }

        private static object GetScalar(string text, CommandType type, SqlParameter[] parameters)
        {
            using (DbConnection connection = Model.HJGLDB.CreateConnection(Funs.ConnString))
            using (DbCommand command = CreateCommand(connection, text, type, parameters))
            {
                // The connection is opened only after the command is built, and the two usings
                // close it even when execution throws.
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        private static DataTable GetDataTable(string text, CommandType type, SqlParameter[] parameters)
        {
            DataTable table = new DataTable();
            using (DbConnection connection = Model.HJGLDB.CreateConnection(Funs.ConnString))
            using (DbCommand command = CreateCommand(connection, text, type, parameters))
            {
                connection.Open();
                using (DbDataReader reader = command.ExecuteReader())
                {
                    // Load drains the reader while the connection is still open, so the filled
                    // DataTable stays usable after the connection is disposed.
                    table.Load(reader);
                }
            }
            return table;
        }

        private static DbCommand CreateCommand(DbConnection connection, string text, CommandType type, SqlParameter[] parameters)
        {
            DbCommand command = connection.CreateCommand();
            command.CommandText = text;
            command.CommandType = type;
            if (parameters != null)
            {
                foreach (SqlParameter parameter in parameters)
                {
                    // Parameters are re-created by the connection's own command, so a provider
                    // other than SqlClient can take them. Only the name and the value carry over,
                    // so any SqlDbType, size or direction set on the SqlParameter is dropped.
                    DbParameter copy = command.CreateParameter();
                    copy.ParameterName = parameter.ParameterName;
                    // A null Value becomes DBNull so that it is sent as SQL NULL and is not
                    // treated as a parameter that was never supplied.
                    copy.Value = parameter.Value ?? DBNull.Value;
                    command.Parameters.Add(copy);
                }
            }
            return command;
        }
    }
}
