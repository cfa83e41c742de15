/*
 * Turns an area code into the list of phone numbers stored for it. It checks both inputs, then
 * reads the rows through Dal.Telephone on a connection it creates and disposes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Seal.SoftDog.Dal;

namespace Seal.SoftDog.BLL
{
    public class Telephone
    {
        /// <summary>
        /// 返回根据区号查询的电话
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="AreaId"></param>
        /// <returns></returns>
        public List<string> GetTelephone(string connString,string AreaId)
        {
            // The area code is checked before the connection string, so when both are blank the
            // area-code message is the one thrown.
            if (string.IsNullOrWhiteSpace(AreaId))
            {
                throw new Exception("区号不能为空");
            }

            if (string.IsNullOrWhiteSpace(connString))
            {
                throw new Exception("数据库连接字符串不能为空");
            }

            // The connection is not opened here; the query helper opens it and the using block
            // disposes it.
            using (OleDbConnection conn = new OleDbConnection(connString))
            {
                Dal.Telephone tlPhoneDAL = new Dal.Telephone();
                List<string> tlphoneList= new List<string>();
                DataTable queryData = tlPhoneDAL.GetTelphone(conn, AreaId);
                if(queryData==null || queryData.Rows.Count < 1)
                {
                    // No rows gives null, not an empty list, so callers must test for null.
                    return null;
                }
                for (int i = 0; i < queryData.Rows.Count; i++)
                {
                    // A DBNull in the Telphone column becomes an empty string through ToString.
                    tlphoneList.Add(queryData.Rows[i]["Telphone"].ToString());
                }
                return tlphoneList;
            }
        }
    }
}
