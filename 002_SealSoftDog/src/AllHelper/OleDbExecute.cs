/*
 * Runs parameterised SQL through OLE DB and returns an affected-row count, a DataTable, a DataSet
 * or a single DataRow. Each public Execute method builds a new OleDbCommand and hands it to
 * prepareOleDbCommand, which attaches the connection, the optional transaction, the text and the
 * parameters and opens the connection when needed; the method then runs the command and clears its
 * parameters. Overloads that take a connection string create, use and dispose their own
 * connection. Overloads that take an OleDbConnection leave it open for the caller, so several
 * calls can share one transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data;

namespace Seal.SoftDog.AllHelper
{
    /// <summary>
    /// OLEDB执行数据操作
    /// </summary>
    public sealed class OleDbExecute
    {
        /// <summary>
        /// Builds one parameter; a size of 0 or less uses the constructor without a size so the
        /// provider decides the length, e.g. the four-argument MakeInParam with 32 gives Size 32,
        /// while the three-argument overload passes 0.
        /// </summary>
        private static OleDbParameter MakeParam(string ParamName, OleDbType dbType, Int32 size,
                                                    ParameterDirection direction, object value)
        {
            OleDbParameter param;
            if (size > 0)
            {
                param = new OleDbParameter(ParamName, dbType, size);
            }
            else
            {
                param = new OleDbParameter(ParamName, dbType);
            }

            //为参数赋值
            param.Direction = direction;
            // The value is assigned in every case except an Output parameter with a null value,
            // which stays unset; Input parameters receive even a null, which prepareOleDbCommand
            // later turns into DBNull.
            if ((direction != ParameterDirection.Output) || (value != null))
            {
                param.Value = value;
            }
            return param;
        }
        //构建Input参数
        public static OleDbParameter MakeInParam(string ParamName, OleDbType DbType, Int32 Size, object Value)
        {
            return MakeParam(ParamName, DbType, Size, ParameterDirection.Input, Value);
        }
        //构建Input参数
        public static OleDbParameter MakeInParam(string ParamName, OleDbType DbType, object Value)
        {
            // Passes size 0, so MakeParam uses the constructor without a size.
            return MakeParam(ParamName, DbType, 0, ParameterDirection.Input, Value);
        }

        /// <summary>
        /// Shared setup for every Execute method: it checks its input, attaches connection,
        /// transaction and parameters, opens the connection when needed and returns the same
        /// command object it was given.
        /// </summary>
        private static OleDbCommand prepareOleDbCommand(OleDbCommand command, OleDbConnection conn,
                                     string commandText, List<OleDbParameter> commandParameters, OleDbTransaction trans = null)
        {
            if (command == null)
            {
                // Both checks run before anything is assigned, so a null or empty commandText
                // leaves the command untouched.
                throw new ArgumentNullException("Null command");
            }
            if (commandText == null || commandText.Length == 0)
            {
                throw new ArgumentNullException("Null commandText");
            }

            //为command赋值
            command.Connection = conn;
            // trans defaults to null, which is what the connection-string overloads pass; a
            // transaction given here must belong to conn.
            command.Transaction = trans;
            command.CommandText = commandText;

            //如果有命令参数(Parameters)，则依次添加
            if (commandParameters != null)
            {
                // OleDbCommand binds parameters by position, not by name, so the list order must
                // follow the order in which placeholders appear in commandText; null entries in
                // the list are skipped.
                foreach (OleDbParameter p in commandParameters)
                {
                    if (p != null)
                    {
                        if ((p.Direction == ParameterDirection.InputOutput || p.Direction == ParameterDirection.Input) && 
                            (p.Value == null))
                        {
                            // A null Value on an input parameter counts as not supplied to the
                            // provider, so it is replaced with DBNull.Value to send SQL NULL.
                            p.Value = DBNull.Value;
                        }

                        // A parameter can belong to only one parameter collection at a time, which
                        // is why every Execute method clears the collection after running.
                        command.Parameters.Add(p);
                    }
                }
            }

            // Only a closed or broken connection is opened; one the caller already opened, for
            // example one carrying a transaction, is used as it is.
            if (conn.State == ConnectionState.Closed || conn.State == ConnectionState.Broken)
            {
                conn.Open();
            }

            return command;
        }

        /// <summary>
        /// 执行命令行文本(Insert，Uptate，Delete)-Command
        /// </summary>
        /// <param name="ConnString">连接字符串</param>
        /// <param name="commandText">命令SQL语句文本</param>
        /// <param name="commandParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(string ConnString, string commandText,
                                List<OleDbParameter> commandParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(ConnString))
            {
                OleDbCommand command = new OleDbCommand();
                command = OleDbExecute.prepareOleDbCommand(command, conn, commandText, commandParameters);
                // Returns the provider's count of affected rows for INSERT, UPDATE and DELETE;
                // other statements typically give -1.
                int val = command.ExecuteNonQuery();
                command.Parameters.Clear();
                // The connection is closed before returning; the using block would also dispose it
                // on an exception.
                conn.Close();
                return val;
            }
        }
        /// <summary>
        /// 执行命令行文本(Insert，Uptate，Delete)-Command
        /// </summary>
        /// <param name="conn">外部事务连接</param>
        /// <param name="commandText">命令SQL语句文本</param>
        /// <param name="commandParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <param name="trans">连接上的外部事务</param>
        /// <returns></returns>
        public static int ExecuteNonQuery(OleDbConnection conn, string commandText,
                                          List<OleDbParameter> commandParameters, OleDbTransaction trans = null)
        {
            // The caller owns conn and trans: nothing here commits, rolls back or closes, so the
            // connection stays open after the call even if prepareOleDbCommand opened it.
            OleDbCommand command = new OleDbCommand();
            command = OleDbExecute.prepareOleDbCommand(command, conn, commandText, commandParameters, trans);

            int val = command.ExecuteNonQuery();
            command.Parameters.Clear();
            return val;
        }

        /// <summary>
        /// 执行查询命令，返回DataTable
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="commText">命令SQL语句文本</param>
        /// <param name="commParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(string connString, string commText,
                                List<OleDbParameter> commParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand comm = new OleDbCommand();
                comm = OleDbExecute.prepareOleDbCommand(comm, conn, commText, commParameters);
                // Fill runs the query on the connection that is already open and leaves it open;
                // the filled table lives in memory and stays usable after the connection is
                // disposed.
                using (OleDbDataAdapter ada = new OleDbDataAdapter(comm))
                {
                    DataTable tb = new DataTable();
                    ada.Fill(tb);
                    comm.Parameters.Clear();
                    conn.Close();
                    return tb;
                }
            }
        }
        /// <summary>
        /// 执行查询命令，返回DataTable
        /// </summary>
        /// <param name="conn">外部事务连接</param>
        /// <param name="commText">命令SQL语句文本</param>
        /// <param name="commParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <param name="trans">连接上的外部事务</param>
        /// <returns></returns>
        public static DataTable ExecuteDataTable(OleDbConnection conn, string commText,
                                List<OleDbParameter> commParameters, OleDbTransaction trans = null)
        {
            OleDbCommand comm = new OleDbCommand();
            comm = OleDbExecute.prepareOleDbCommand(comm, conn, commText, commParameters, trans);

            // Same steps as the connection-string version but without closing, so the caller's
            // connection and transaction stay usable for more calls.
            using (OleDbDataAdapter ada = new OleDbDataAdapter(comm))
            {
                DataTable tb = new DataTable();
                ada.Fill(tb);
                comm.Parameters.Clear();
                return tb;
            }
        }

        /// <summary>
        /// 执行查询命令，返回DataSet
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="commText">命令SQL语句文本</param>
        /// <param name="commParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <returns></returns>
        public static DataSet ExecuteDataSet(string connString, string commText,
                                List<OleDbParameter> commParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand comm = new OleDbCommand();
                comm = OleDbExecute.prepareOleDbCommand(comm, conn, commText, commParameters);
                using (OleDbDataAdapter ada = new OleDbDataAdapter(comm))
                {
                    DataSet ds = new DataSet();
                    // Fill puts each result set into its own table, named Table, Table1 and so on
                    // when no table mapping is set.
                    ada.Fill(ds);
                    comm.Parameters.Clear();
                    conn.Close();
                    return ds;
                }
            }
        }
        /// <summary>
        /// 执行查询命令，返回DataSet
        /// </summary>
        /// <param name="conn">外部事务连接</param>
        /// <param name="commText">命令SQL语句文本</param>
        /// <param name="commParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <param name="trans">连接上的外部事务</param>
        /// <returns></returns>
        public static DataSet ExecuteDataSet(OleDbConnection conn, string commText,
                                List<OleDbParameter> commParameters, OleDbTransaction trans = null)
        {
            OleDbCommand comm = new OleDbCommand();
            comm = OleDbExecute.prepareOleDbCommand(comm, conn, commText, commParameters, trans);

            using (OleDbDataAdapter ada = new OleDbDataAdapter(comm))
            {
                DataSet ds = new DataSet();
                ada.Fill(ds);
                comm.Parameters.Clear();
                return ds;
            }
        }

        /// <summary>
        /// 执行查询命令，返回第一行
        /// </summary>
        /// <param name="connString">连接字符串</param>
        /// <param name="commText">命令SQL语句文本</param>
        /// <param name="commParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <returns></returns>
        public static DataRow ExecuteDataRow(string connString, string commText,
                                List<OleDbParameter> commParameters)
        {
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                OleDbCommand comm = new OleDbCommand();
                comm = OleDbExecute.prepareOleDbCommand(comm, conn, commText, commParameters);
                using (OleDbDataAdapter ada = new OleDbDataAdapter(comm))
                {
                    DataTable tb = new DataTable();
                    ada.Fill(tb);
                    comm.Parameters.Clear();
                    conn.Close();
                    DataRow row = null;
                    // An empty result gives null instead of an exception, so callers must check
                    // for it before reading columns; with several rows only the first, in the
                    // query's order, is returned.
                    if (tb.Rows.Count > 0)
                    {
                        row = tb.Rows[0];
                    }
                    return row;
                }
            }
        }  /// <summary>
        /// 执行查询命令，返回第一行
        /// </summary>
        /// <param name="conn">外部传入的连接，主要用于处理存在事务的情形</param>
        /// <param name="commText">命令SQL语句文本</param>
        /// <param name="commParameters">SQL语句的参数数组（如果用存储过程，则视为存储过程参数）</param>
        /// <param name="trans">连接上的外部事务</param>
        /// <returns></returns>
        public static DataRow ExecuteDataRow(OleDbConnection conn, string commText,
                                List<OleDbParameter> commParameters, OleDbTransaction trans = null)
        {
            OleDbCommand comm = new OleDbCommand();
            comm = OleDbExecute.prepareOleDbCommand(comm, conn, commText, commParameters, trans);

            using (OleDbDataAdapter ada = new OleDbDataAdapter(comm))
            {
                DataTable tb = new DataTable();
                ada.Fill(tb);
                comm.Parameters.Clear();
                DataRow row = null;
                // Same rule as the connection-string version: the first row, or null when nothing
                // matched.
                if (tb.Rows.Count > 0)
                {
                    row = tb.Rows[0];
                }
                return row;
            }
        }

        /// <summary>
        /// 不符合事务要求，回滚事务
        /// </summary>
        /// <param name="tran"></param>
        public static void RollbackTransaction(OleDbTransaction tran)
        {
            try
            {
                // A null transaction does nothing, so callers can call this from a catch block
                // without knowing whether a transaction was started.
                if (tran == null)
                {
                    return;
                }
                else
                {
                    // Any exception from Rollback, such as one for a transaction already committed
                    // or rolled back, is caught and discarded, so this method does not throw.
                    tran.Rollback();
                }
            }
            catch(Exception)
            {
            }
        }
    }
}
