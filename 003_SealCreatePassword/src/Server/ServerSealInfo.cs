using SealCreatePassword.Data;
using SealCreatePassword.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// 印章信息与印章账号服务
    /// </summary>
    public class ServerSealInfo
    {
        /// <summary>
        /// 静态属性
        /// </summary>
        public static ServerSealInfo serverSealInfo = new ServerSealInfo();

        /// <summary>
        /// 获取本地印章账号
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <returns>账号列表，账号表不可读时为null</returns>
        public List<ModelSealAccount> GetSealAccount(string connectionString)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataTable dt = DataSealInfo.dataSealInfo.SealAcountInfo(conn);
                if (dt == null)
                {
                    return null;
                }
                return Reflector.ConvertTableToList<ModelSealAccount>(dt);
            }
        }

        /// <summary>
        /// 获取印章信息
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <returns></returns>
        public List<ModelSealInfo> GetSealInfo(string connectionString)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                return Reflector.ConvertTableToList<ModelSealInfo>(DataSealInfo.dataSealInfo.GetSealInfo(conn));
            }
        }

        /// <summary>
        /// 清空印章信息与印章账号
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        public void DelectAllSealInfo(string connectionString)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataSealInfo.dataSealInfo.DelectAllSealInfo(conn);
            }
        }

        /// <summary>
        /// 添加印章账号
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="action">提供账号信息(Id、Name、USCC、Password)</param>
        public void AddAcountInfo(string connectionString, Func<dynamic> action)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataSealInfo.dataSealInfo.AddAcountInfo(conn, action);
            }
        }

        /// <summary>
        /// 批量添加印章信息
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="listSealInfo">印章信息</param>
        /// <returns>全部添加成功返回true</returns>
        public bool AddListSealInfo(string connectionString, List<ModelSealInfo> listSealInfo)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                foreach (ModelSealInfo sealInfo in listSealInfo)
                {
                    DataSealInfo.dataSealInfo.AddSealInfo(conn, sealInfo);
                }
                return true;
            }
        }

        /// <summary>
        /// 修改印章账号密码
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <param name="password">新密码</param>
        /// <returns>修改成功返回true</returns>
        public bool ChangeAccountPassWord(string connectionString, string password)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                return DataSealInfo.dataSealInfo.UpdateAcountInfo(conn, password) != null;
            }
        }
    }
}
