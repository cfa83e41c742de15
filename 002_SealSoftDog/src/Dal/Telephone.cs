/*
 * Reads every column of the Telphone rows whose Area_Id equals the given area code, using the
 * caller's connection through OleDbExecute.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Seal.SoftDog.AllHelper;

namespace Seal.SoftDog.Dal
{
    public class Telephone
    {
        /// <summary>
        /// 查询区号所对应的电话
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="AreaId"></param>
        /// <returns></returns>
        public DataTable GetTelphone(OleDbConnection conn,string AreaId)
        {
            string commString = "select * from Telphone where Area_Id=@AreaId";
            List<OleDbParameter> param = new List<OleDbParameter>();
            // VarWChar with no size lets the provider size the parameter from the string.
            param.Add(OleDbExecute.MakeInParam("@AreaId", OleDbType.VarWChar, AreaId));
            return OleDbExecute.ExecuteDataTable(conn, commString, param);
        }
    }
}
