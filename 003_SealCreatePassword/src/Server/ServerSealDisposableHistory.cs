using SealCreatePassword.Data;
using SealCreatePassword.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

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
                    list[i].OperatorName = Convert.ToString(dt.Rows[i]["Operator"]);
                    list[i].Note = Convert.ToString(dt.Rows[i]["HistoryNote"]);
                }
                return list;
            }
        }
    }
}
