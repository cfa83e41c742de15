/*
 * Keeps one process-wide OleDb connection string and one shared, lazily opened connection.
 * SetConnectString must be called before GetConnection or GetConnectionString, because both throw
 * while the string still equals its placeholder value. GetConnection creates and opens the shared
 * connection on first use, and reopens it with the current string whenever it is not open.
 * CloseConnection closes it and ignores any exception.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace Seal.SoftDog.AllHelper
{
    public class Connection
    {
        //数据库链接字符串
        private static string ConnStr = "ConnString";

        private static OleDbConnection conn = null;
        /// <summary>
        /// 设置连接字符串
        /// </summary>
        /// <param name="constring"></param>
        public static void SetConnectString(string constring)
        {
            if (string.IsNullOrWhiteSpace(constring))
            {
                throw new ArgumentNullException("constring", "连接字符串尚未被初始化!");
            }
            ConnStr = constring;
        }
        /// <summary>
        /// 关闭连接
        /// </summary>
        public static void CloseConnection()
        {
            try
            {
                // Does nothing when no connection has been created yet or it is already closed.
                if (conn != null && conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// 获取连接实例
        /// </summary>
        public static OleDbConnection GetConnection
        {
            get
            {
                if (ConnStr == "ConnString")
                {
                    throw new ArgumentNullException("ConnStr", "连接字符串尚未被初始化!");
                }
                // Callers in BLL.CodeShare wrap the returned connection in using. On the next call
                // it is therefore found not open and falls into the reopen branch below.
                if (conn == null)
                {
                    conn = new OleDbConnection(ConnStr);
                    conn.Open();
                }
                else if (conn.State != ConnectionState.Open)
                {
                    // Assigns the string again before reopening, so a string changed through
                    // SetConnectString since the last open takes effect.
                    conn.ConnectionString = ConnStr;
                    conn.Open();
                }
                return conn;
            }
        }

        /// <summary>
        /// 获取连接字符串
        /// </summary>
        public static string GetConnectionString
        {
            get
            {
                if (ConnStr == "ConnString")
                {
                    throw new ArgumentNullException("ConnStr", "连接字符串尚未被初始化!");
                }
                return ConnStr;
            }
        }
    }
}
