/*
 * Wraps OleDb data access in static helpers that build parameters, bind them to a command, run it
 * and return the affected-row count, a DataTable, a DataSet or the first DataRow. Every execute
 * method passes through prepareOleDbCommand, which attaches the connection, text and parameters
 * and opens the connection if needed. Overloads taking a connection string create, use and close
 * their own connection. Overloads taking an OleDbConnection leave it open afterwards, so the
 * caller owns closing it. Parameters are cleared from each command after it runs, so the same
 * parameter objects can be added to another command.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// All members are static; the class holds no state between calls.
    /// </summary>
    public sealed class OleDbExecute
    {
        #region OleDbParameter------获得OleDb参数
        /// <summary>
        /// 通用参数构造函数
        /// </summary>
        private static OleDbParameter MakeParam(string ParamName, OleDbType dbType, Int32 size, ParameterDirection direction, object value)
        {
            OleDbParameter param;

            // A size of zero or less selects the constructor without a length, which the unsized
            // MakeInParam overload relies on by passing 0.
            if (size > 0)
            {
                param = new OleDbParameter(ParamName, dbType, size);
            }
            else
            {
                param = new OleDbParameter(ParamName, dbType);
            }

            param.Direction = direction;

            // Output parameters with a null value are left without an assigned Value, since the
            // database fills them; every other direction gets the supplied value, null included.
            if (direction != ParameterDirection.Output || value != null)
            {
                param.Value = value;
            }

            return param;
        }

        /// <summary>
        /// 创建输入参数，带大小
        /// </summary>
        public static OleDbParameter MakeInParam(string ParamName, OleDbType DbType, Int32 Size, Object Value)
        {

            return MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
        }

        /// <summary>
        /// 创建输入参数，不带大小
        /// </summary>
        public static OleDbParameter MakeInParam(string ParamName, OleDbType DbType, Object Value)
        {
            return MakeParam(ParamName, DbType, 0, ParameterDirection.Input, Value);
        }
        #endregion OleDbParameter------获得OleDb参数

        #region prepareOleDbCommand---准备执行命令
        /// <summary>
        /// 准备执行一个命令
        /// </summary>
        private static OleDbCommand prepareOleDbCommand(OleDbCommand command, OleDbConnection conn,
           string commandText, List<OleDbParameter> commandParameters)
        {
            // Both checks run before the command is touched, so a null command or an empty text
            // fails with ArgumentNullException and the connection is never opened.
            if (command == null) throw new ArgumentNullException("Null command");
            if (commandText == null || commandText.Length == 0) throw new ArgumentNullException("Null commandText");

            command.Connection = conn;
            command.CommandText = commandText;

            if (commandParameters != null)
            {
                foreach (OleDbParameter p in commandParameters)
                {
                    // Null entries in the list are skipped rather than added.
                    if (p != null)
                    {
                        // 检查是否为输出参数，为参数赋值
                        if ((p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input) &&
                            (p.Value == null))
                        {
                            // A null Input or InputOutput value is replaced with DBNull.Value so
                            // the parameter is sent as a database NULL.
                            p.Value = DBNull.Value;
                        }
                        // OleDb binds parameters by position, not by name, so their order in the
                        // list must match the placeholders in the command text.
                        command.Parameters.Add(p);
                    }
                }
            }
            // The connection is opened only when closed or broken, so a caller-opened connection
            // is reused without a second Open call.
            if (conn.State == ConnectionState.Closed || conn.State == ConnectionState.Broken)
            {
                conn.Open();
            }
            return command;
        }
        #endregion prepareOleDbCommand---准备执行命令

        #region ExecuteNonQuery-----执行非查询命令
        /// <summary>
        /// 以非查询方式执行(不返回记录)
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="commandText">命令语句</param>
        /// <param name="commandParameters">命令参数集合</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string ConnString, string commandText, List<OleDbParameter> commandParameters)
        {
            // The using block disposes the connection even if the command throws; the explicit
            // Close only runs on success.
            using (OleDbConnection conn = new OleDbConnection(ConnString))
            {
                OleDbCommand command = new OleDbCommand();
                command = prepareOleDbCommand(command, conn, commandText, commandParameters);
                int val = command.ExecuteNonQuery();
                // Clearing detaches the parameters, since an OleDbParameter can belong to only one
                // parameter collection at a time and the caller may reuse them.
                command.Parameters.Clear();
                conn.Close();
                return val;
            }
        }

        /// <summary>
        /// 以非查询方式执行(不返回记录)
        /// </summary>
        /// <param name="conn">连接</param>
        /// <param name="commandText">命令语句</param>
        /// <param name="commandParameters">命令参数集合</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(OleDbConnection conn, string commandText, List<OleDbParameter> commandParameters)
        {
            // The connection is opened here if needed and left open on return, so several calls
            // can share one connection.
            OleDbCommand command = new OleDbCommand();
            command = prepareOleDbCommand(command, conn, commandText, commandParameters);
            int val = command.ExecuteNonQuery();
            command.Parameters.Clear();
            return val;
        }
        #endregion ExecuteNonQuery-----执行非查询命令

        #region ExecuteDataTable----返回DataTable
        /// <summary>
        /// 返回DataTable
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="commText">命令语句</param>
        /// <param name="commParameters">命令参数</param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string connString, string commText, List<OleDbParameter> commParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand com = new OleDbCommand();
                com = prepareOleDbCommand(com, conn, commText, commParameters);
                // Fill executes the prepared command and loads all rows; because the connection is
                // already open, the adapter leaves it open and the using block closes it.
                using (OleDbDataAdapter adap = new OleDbDataAdapter(com))
                {
                    DataTable dt = new DataTable();
                    adap.Fill(dt);
                    com.Parameters.Clear();
                    conn.Close();
                    return dt;
                }
            }
        }

        /// <summary>
        /// 返回DataTable
        /// </summary>
        /// <param name="conn">连接</param>
        /// <param name="commText">命令语句</param>
        /// <param name="commParameters">命令参数</param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(OleDbConnection conn, string commText, List<OleDbParameter> commParameters)
        {
            OleDbCommand com = new OleDbCommand();
            com = prepareOleDbCommand(com, conn, commText, commParameters);
            using (OleDbDataAdapter adap = new OleDbDataAdapter(com))
            {
                DataTable dt = new DataTable();
                adap.Fill(dt);
                com.Parameters.Clear();
                return dt;
            }
        }

        /// <summary>
        /// 返回DataSet
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="commText">命令语句</param>
        /// <param name="commParameters">命令参数</param>
        /// <returns></returns>
        public static DataSet ExecuteDataSet(string connString, string commText, List<OleDbParameter> commParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand com = new OleDbCommand();
                com = prepareOleDbCommand(com, conn, commText, commParameters);
                using (OleDbDataAdapter adap = new OleDbDataAdapter(com))
                {
                    DataSet ds = new DataSet();
                    // Fill on a DataSet creates one table per result set the command returns,
                    // named Table, Table1 and so on.
                    adap.Fill(ds);
                    com.Parameters.Clear();
                    conn.Close();
                    return ds;
                }
            }
        }

        /// <summary>
        /// 返回DataSet
        /// </summary>
        /// <param name="conn">连接</param>
        /// <param name="commText">命令语句</param>
        /// <param name="commParameters">命令参数</param>
        /// <returns></returns>
        public static DataSet ExecuteDataSet(OleDbConnection conn, string commText, List<OleDbParameter> commParameters)
        {
            OleDbCommand com = new OleDbCommand();
            com = prepareOleDbCommand(com, conn, commText, commParameters);
            using (OleDbDataAdapter adap = new OleDbDataAdapter(com))
            {
                DataSet ds = new DataSet();
                adap.Fill(ds);
                com.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 返回一行DataRow,如果有多行返回第一行
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="commText">命令语句</param>
        /// <param name="commParameters">命令参数</param>
        /// <returns></returns>
        public static DataRow ExecuteDataRow(string connString, string commText, List<OleDbParameter> commParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand com = new OleDbCommand();
                com = prepareOleDbCommand(com, conn, commText, commParameters);
                using (OleDbDataAdapter adap = new OleDbDataAdapter(com))
                {
                    DataTable dt = new DataTable();
                    adap.Fill(dt);
                    com.Parameters.Clear();
                    conn.Close();
                    // Returns null when the query yields no rows; when it yields several, all are
                    // loaded but only Rows[0] is returned, and that row still belongs to dt.
                    DataRow row = null;
                    if (dt.Rows.Count > 0)
                    {
                        row = dt.Rows[0];
                    }
                    return row;
                }
            }
        }

        /// <summary>
        /// 返回一行DataRow,如果有多行返回第一行
        /// </summary>
        /// <param name="conn">连接</param>
        /// <param name="commText">命令语句</param>
        /// <param name="commParameters">命令参数</param>
        /// <returns></returns>
        public static DataRow ExecuteDataRow(OleDbConnection conn, string commText, List<OleDbParameter> commParameters)
        {
            // Same as the overload above, but the caller's connection stays open.
            OleDbCommand com = new OleDbCommand();
            com = prepareOleDbCommand(com, conn, commText, commParameters);
            using (OleDbDataAdapter adap = new OleDbDataAdapter(com))
            {
                DataTable dt = new DataTable();
                adap.Fill(dt);
                com.Parameters.Clear();
                DataRow row = null;
                if (dt.Rows.Count > 0)
                {
                    row = dt.Rows[0];
                }
                return row;
            }
        }
        #endregion ExecuteDataTable----返回DataTable

        #region Transaction----事务集合
        /// <summary>
        /// 回滚事务
        /// </summary>
        public static void RollbackTransaction(OleDbTransaction tran)
        {
            // Rolling back a null transaction does nothing, and any exception from Rollback, for
            // example on an already completed transaction, is swallowed, so this method never
            // throws.
            try
            {
                if (tran == null) return;
                tran.Rollback();
            }
            catch (Exception)
            { }
        }
        #endregion  Transaction----事务集合
    }
}
