/*
 * Validates its arguments and passes signet usage-history records to Dal.SignetInfo to insert or
 * search them. Each call opens its own OleDbConnection from a connection string supplied by the
 * caller, not from the shared Connection class.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using Seal.SoftDog.Dal;
using Seal.SoftDog.Model;

namespace Seal.SoftDog.BLL
{
    public class SignetInfo
    {
         Seal.SoftDog.Dal.SignetInfo signetinfo = new Seal.SoftDog.Dal.SignetInfo();

         public static SignetInfo history;

        
        /// <summary>
        /// 签章使用记录写入数据库
        /// </summary>
        /// <param name="history"></param>
        /// <returns></returns>
        public bool Insert(DisposableLHistoryModel history, string connectionString)
        {
            if (history == null)
            {
                throw new Exception("使用记录不能不空");
            }
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new Exception("连接字符串不能空");
            }

            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                // The Dal result is not inspected; this method returns true whenever Insert does
                // not throw.
                signetinfo.Insert(conn, history);
                conn.Close();

                return true;
            }
        }
        
        /// <summary>
        /// The condition dictionary is passed to the Dal unchecked. The empty list created first is
        /// replaced by whatever the Dal returns.
        /// </summary>
        public List<DisposableLHistoryModel> Search(Dictionary<string, string> condition,string connectionString)
        {
            List<DisposableLHistoryModel> models = new List<DisposableLHistoryModel>();

            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new Exception("连接字符串不能空");
            }

            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                models = signetinfo.Search(conn, condition);

                conn.Close();
            }

            return models;
        }
    }
}
