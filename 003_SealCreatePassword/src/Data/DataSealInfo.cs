/*
 * Reads and writes the SealInfo and SealAcount tables of an OLE DB database through the
 * OleDbExecute helpers, each method using a connection supplied by the caller. Seal records are
 * inserted, deleted one at a time by SealId, or cleared together with the account table. The
 * account table is read, filled one row at a time, or has its password overwritten. Values are
 * passed as parameters, except in the fallback path of the account insert, which builds literal
 * SQL quoted by EscapeSqlText. On failure, seal writes throw when no row is affected, while the
 * account read and update return null instead.
 */
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace SealCreatePassword.Data
{
    /// <summary>
    /// Has no instance fields, so the shared static instance declared at the end can serve every
    /// caller.
    /// </summary>
    public class DataSealInfo
    {
        /// <summary>
        /// 获取印章信息表
        /// </summary>
        /// <param name="conn">数据库连接</param>
        /// <returns></returns>
        public DataTable GetSealInfo(OleDbConnection conn)
        {
            string sql = "select * from SealInfo";
            return OleDbExecute.ExecuteDataTable(conn, sql, null);
        }
        /// <summary>
        /// 添加印章信息
        /// </summary>
        /// <param name="conn">数据库对象</param>
        /// <param name="sealInfo">印章信息</param>
        public void AddSealInfo(OleDbConnection conn, ModelSealInfo sealInfo)
        {
            string sql = "Insert Into SealInfo (SealId,SealContent,SealTypeName) Values(@SealId,@SealContent,@SealTypeName)";
            var parameter = new List<OleDbParameter>();
            parameter.Add(OleDbExecute.MakeInParam("@SealId", OleDbType.VarChar, 13, sealInfo.SealId));
            parameter.Add(OleDbExecute.MakeInParam("@SealContent", OleDbType.VarChar, 80, sealInfo.SealContent));
            parameter.Add(OleDbExecute.MakeInParam("@SealTypeName", OleDbType.VarChar, 30, sealInfo.SealTypeName));
            // A count below 1 means nothing was inserted, and this is turned into an exception so
            // callers cannot mistake it for success.
            if (OleDbExecute.ExecuteNonQuery(conn, sql, parameter) < 1)
            {
                throw new Exception("印章信息添加失败！");
            }
        }
        /// <summary>
        /// 添加印章账号信息
        /// </summary>
        /// <param name="conn">数据库对象</param>
        /// <param name="action">提供账号信息(Id、Name、USCC、Password)</param>
        public void AddAcountInfo(OleDbConnection conn, Func<dynamic> action)
        {
            // Any exception from the parameterised insert, including one from a missing SealAcount
            // table, sends control to the catch block. That block retries with SELECT ... INTO,
            // which in Access SQL creates the table from a single literal row.
            try
            {
                string sql = "Insert Into SealAcount ([Id],[Name],[USCC],[Password],[OldPassWord]) Values(@Id,@Name,@USCC,@Password,@OldPassWord)";
                var parameter = new List<OleDbParameter>();
                // The delegate is invoked again for every field, both here and in the fallback, so
                // it must return the same values on each call.
                parameter.Add(OleDbExecute.MakeInParam("@Id", OleDbType.VarChar, 500, action().Id));
                parameter.Add(OleDbExecute.MakeInParam("@Name", OleDbType.VarChar, 500, action().Name));
                parameter.Add(OleDbExecute.MakeInParam("@USCC", OleDbType.VarChar, 500, action().USCC));
                parameter.Add(OleDbExecute.MakeInParam("@Password", OleDbType.VarChar, 500, action().Password));
                // OldPassWord starts out equal to Password because both read the same property.
                parameter.Add(OleDbExecute.MakeInParam("@OldPassWord", OleDbType.VarChar, 500, action().Password));
                if (OleDbExecute.ExecuteNonQuery(conn, sql, parameter) < 1)
                {
                }
            }
            catch (Exception)
            {
                // Each value is inlined as a quoted literal, and the aliases become the new
                // table's column names. For example, a Name of O'Brien becomes 'O''Brien' AS
                // [Name].
                string sql = "SELECT '" + EscapeSqlText(action().Id) + "'" + "AS [Id],'" + EscapeSqlText(action().Name) + "'" + "AS [Name],'" + EscapeSqlText(action().USCC) + "' AS [USCC],'" + EscapeSqlText(action().Password) + "' AS [Password],'" + EscapeSqlText(action().Password) + "" + "' AS [OldPassWord]" + "" +
                    " INTO SealAcount";
                if (OleDbExecute.ExecuteNonQuery(conn, sql, new List<OleDbParameter>()) < 1)
                {
                }
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string EscapeSqlText(object value)
        {
            // Doubling every single quote keeps the value inside its literal, so it's becomes
            // it''s. Convert.ToString lets values of any type from the dynamic result be quoted.
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 获取印章账号信息表
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public DataTable SealAcountInfo(OleDbConnection conn)
        {
            string sql = "select * from SealAcount";
            try
            {
                return OleDbExecute.ExecuteDataTable(conn, sql, null);
            }
            catch
            {
                // Any read error yields null, so callers must check for null as well as for an
                // empty table.
                return null;
            }
        }
        /// <summary>
        /// 更新印章账户
        /// </summary>
        /// <param name="conn"></param>
        /// <returns></returns>
        public DataTable UpdateAcountInfo(OleDbConnection conn, string passWord)
        {
            // With no WHERE clause, every account row gets the new password, while OldPassWord is
            // left unchanged.
            string sql = "UPDATE SealAcount SET Password=@Password";
            var parameter = new List<OleDbParameter>();
            parameter.Add(OleDbExecute.MakeInParam("@Password", OleDbType.VarChar, 500, passWord));
            try
            {
                return OleDbExecute.ExecuteDataTable(conn, sql, parameter);
            }
            catch
            {
                // An exception during the update becomes a null return rather than propagating.
                return null;
            }
        }
        /// <summary>
        /// 删除印章信息
        /// </summary>
        /// <param name="conn">数据库对象</param>
        /// <param name="SealId">印章编码</param>
        public void DelectSealInfo(OleDbConnection conn, string SealId)
        {
            string sql = "Delete From SealInfo Where SealId=@SealId";
            var parameter = new List<OleDbParameter>();
            parameter.Add(OleDbExecute.MakeInParam("@SealId", OleDbType.VarChar, 13, SealId));
            // An unknown SealId deletes no row and so raises an exception.
            if (OleDbExecute.ExecuteNonQuery(conn, sql, parameter) < 1)
            {
                throw new Exception("印章信息删除失败！");
            }
        }

        /// <summary>
        /// 清空印章信息
        /// </summary>
        /// <param name="conn">数据库连接</param>
        public void DelectAllSealInfo(OleDbConnection conn)
        {
            // Seal records are removed first, so if this delete throws, SealAcount stays
            // untouched. Errors from the second delete still reach the caller.
            string sql = "Delete  from SealInfo";
            OleDbExecute.ExecuteNonQuery(conn, sql, null);
            try
            {
                sql = "Delete  from SealAcount";
                OleDbExecute.ExecuteNonQuery(conn, sql, null);
            }
            finally
            {
            }
        }
        /// <summary>
        /// 静态属性
        /// </summary>
        public static DataSealInfo dataSealInfo = new DataSealInfo();
    }
}
