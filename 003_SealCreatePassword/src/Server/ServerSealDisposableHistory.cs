/*
 * Produces one-time seal passwords and stores and queries their usage records. CreatePassword
 * picks a DisposablePassword generator from the seal type name and computes the expiry. The other
 * two methods each open a fresh OleDbConnection, hand it to DataSealDisposableHistory's shared
 * instance and dispose it on return. The search method also converts the table to model objects
 * and fills two properties whose column names differ from the property names.
 */
using Seal.SoftDog.AllHelper;
using SealCreatePassword.Data;
using SealCreatePassword.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using DueTime = Seal.SoftDog.Model.DueTime;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// 一次性用印记录服务
    /// </summary>
    public class ServerSealDisposableHistory
    {
        /// <summary>
        /// 静态属性
        /// </summary>
        public static ServerSealDisposableHistory serverSealDisposableHistory = new ServerSealDisposableHistory();

        /// <summary>
        /// 生成印章一次性密码：财务章按单据生成、当月有效，公章与其余印章当天有效
        /// </summary>
        /// <param name="sealInfo">印章信息</param>
        /// <param name="department">单位名称</param>
        /// <param name="billId">单据编号（财务章）</param>
        /// <param name="password">原始密码</param>
        /// <param name="dueTime">有效截止时间</param>
        /// <returns>一次性密码</returns>
        public string CreatePassword(ModelSealInfo sealInfo, string department, string billId, string password, out DateTime dueTime)
        {
            string pass;
            DueTime period = DueTime.Day;
            // The finance check runs first, so a type name that contains both words takes the
            // finance path. SealTypeName must not be null, because Contains is called on it.
            if (sealInfo.SealTypeName.Contains("财务"))
            {
                pass = DisposablePassword.FinanceCreate(department, sealInfo.SealId, billId, password);
                period = DueTime.Month;
            }
            else if (sealInfo.SealTypeName.Contains("公章"))
            {
                pass = DisposablePassword.PublicCreate(department, sealInfo.SealId, password);
            }
            else
            {
                pass = DisposablePassword.AdministrativeCreate(department, sealInfo.SealId, password);
            }
            if (period == DueTime.Month)
            {
                // The first of this month plus one month, minus one second, gives 23:59:59 on the
                // month's last day. In a 30-day month that is the 30th.
                dueTime = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(1).AddSeconds(-1);
            }
            else
            {
                // Midnight today plus one day, minus one second, gives 23:59:59 today.
                dueTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            }
            return pass;
        }

        /// <summary>
        /// 添加一次性用印记录
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="sealDisposableHistory">用印记录</param>
        public void AddSealDisposableHistory(string connectionString, ModelSealDisposableHistory sealDisposableHistory)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataSealDisposableHistory.dataSealDisposableHistory.AddSealDisposableHistory(conn, sealDisposableHistory);
            }
        }

        /// <summary>
        /// 查询一次性用印记录
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="dic">查询条件（字段名-值）</param>
        /// <returns>记录列表</returns>
        public List<ModelSealDisposableHistory> SearchSealDisposableHistory(string connectionString, Dictionary<string, string> dic)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataTable dt = DataSealDisposableHistory.dataSealDisposableHistory.SearchSealDisposableHistory(conn, dic);
                List<ModelSealDisposableHistory> list = Reflector.ConvertTableToList<ModelSealDisposableHistory>(dt);
                //表中的Operator、HistoryNote对应模型的OperatorName、Note
                for (int i = 0; i < list.Count; i++)
                {
                    // Row i is paired with list item i, so the conversion must yield one item per
                    // row in row order. Convert.ToString turns a DBNull cell into an empty string.
                    list[i].OperatorName = Convert.ToString(dt.Rows[i]["Operator"]);
                    list[i].Note = Convert.ToString(dt.Rows[i]["HistoryNote"]);
                }
                return list;
            }
        }
    }
}
