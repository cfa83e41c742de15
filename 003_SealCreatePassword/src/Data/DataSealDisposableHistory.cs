/*
 * Reads and writes the Seal_DisposableHistory table over an OleDb connection supplied by the
 * caller. It can load every row, insert one row built from a ModelSealDisposableHistory, or run a
 * filtered search whose WHERE clause is assembled from a dictionary of criteria. All SQL execution
 * goes through OleDbExecute, and callers reach the methods through the shared static instance.
 */
using SealCreatePassword.Model;
using SealCreatePassword.Server;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace SealCreatePassword.Data
{
    public class DataSealDisposableHistory
    {
        /// <summary>
        /// A single shared instance, created once when the class loads; the class keeps no state of
        /// its own, so every caller can use it.
        /// </summary>
        public static DataSealDisposableHistory dataSealDisposableHistory = new DataSealDisposableHistory();
        public DataTable GetSealDisposableHistory(OleDbConnection conn)
        {
            string sql = "select * from Seal_DisposableHistory";
            return OleDbExecute.ExecuteDataTable(conn,sql,null);
        }

        /// <summary>
        /// Each model property is bound as a parameter. They are added in the same order as the
        /// placeholders in the statement, which matters because OleDb binds parameters by position,
        /// not by name.
        /// </summary>
        public void AddSealDisposableHistory(OleDbConnection conn,ModelSealDisposableHistory sealDisposableHistory)
        {
            string sql = "Insert Into Seal_DisposableHistory (SealId,SealContent,SealTypeName,Operator,DueTime,HistoryNote,CreateTime) Values (@SealId,@SealContent,@SealTypeName,@Operator,@DueTime,@HistoryNote,@CreateTime)";
            List<OleDbParameter> parameters = new List<OleDbParameter>();
            parameters.Add(OleDbExecute.MakeInParam("@SealId", OleDbType.VarChar, 13, sealDisposableHistory.SealId));
            parameters.Add(OleDbExecute.MakeInParam("@SealContent", OleDbType.VarChar, 255, sealDisposableHistory.SealContent));
            parameters.Add(OleDbExecute.MakeInParam("@SealTypeName", OleDbType.VarChar, 30, sealDisposableHistory.SealTypeName));
            parameters.Add(OleDbExecute.MakeInParam("@Operator", OleDbType.VarChar, 30, sealDisposableHistory.OperatorName));
            parameters.Add(OleDbExecute.MakeInParam("@DueTime", OleDbType.DBDate, sealDisposableHistory.DueTime));
            parameters.Add(OleDbExecute.MakeInParam("@HistoryNote", OleDbType.VarChar, 255, sealDisposableHistory.Note));
            parameters.Add(OleDbExecute.MakeInParam("@CreateTime", OleDbType.DBDate, sealDisposableHistory.CreateTime));
            OleDbExecute.ExecuteNonQuery(conn, sql, parameters);
        }

        public DataTable SearchSealDisposableHistory(OleDbConnection conn, Dictionary<string, string> dic)
        {
            // "Where 1=1" lets every filter be appended as " and ...". With an empty dictionary,
            // this returns all rows, capped at 1000.
            string sql = "Select top 1000 * From Seal_DisposableHistory Where 1=1";
            List<OleDbParameter> parameters = new List<OleDbParameter>();
            foreach (KeyValuePair<string, string> pair in dic)
            {
                if (pair.Key.Equals("SealContent"))
                {
                    sql = sql + " and SealContent like @SealContent";
                    // Wraps the value in % for a substring match; for example, "12" becomes
                    // "%12%".
                    parameters.Add(OleDbExecute.MakeInParam("@SealContent", OleDbType.VarChar, 80, "%" + pair.Value + "%"));
                    continue;
                }
                else if (pair.Key.Equals("SealId"))
                {
                    sql = sql + " and SealId like @SealId";
                    parameters.Add(OleDbExecute.MakeInParam("@SealId", OleDbType.VarChar, 80, "%" + pair.Value + "%"));
                    continue;
                }
                else if (pair.Key.Equals("StartTime"))
                {
                    // The start bound is exclusive and the end bound is inclusive. StartTime and
                    // EndTime both filter on DueTime, not on CreateTime.
                    sql = sql + " and DueTime>@StartTime";
                    parameters.Add(OleDbExecute.MakeInParam("@StartTime", OleDbType.DBDate, pair.Value));
                    continue;
                }
                else if (pair.Key.Equals("EndTime"))
                {
                    sql = sql + " and DueTime<=@EndTime";
                    parameters.Add(OleDbExecute.MakeInParam("@EndTime", OleDbType.DBDate, pair.Value));
                    continue;
                }
                else if (pair.Key.Equals("SealTypeName"))
                {
                    sql = sql + string.Format(" and {0} like @{0}", pair.Key);
                    parameters.Add(OleDbExecute.MakeInParam(string.Format("@{0}",pair.Key), OleDbType.VarChar, 30, "%" + pair.Value + "%"));
                    continue;
                }
                else
                {
                    // Any other key is used directly as both the column name and the parameter
                    // name, and is matched by equality rather than LIKE.
                    sql = sql + string.Format(" and {0}=@{0}", pair.Key);
                    parameters.Add(OleDbExecute.MakeInParam(string.Format("@{0}", pair.Key), OleDbType.VarChar, 30, pair.Value));
                    continue;
                }
            }
            return OleDbExecute.ExecuteDataTable(conn, sql, parameters);
        }
    }
}
