/*
 * Builds SQL for dictionary tables, which have the columns BH (number), MC (text) and SM
 * (comment). The table name is formatted into the SQL text, while values go in as positional ?
 * parameters. Execution is delegated to OleDbExecute on the caller's connection.
 */
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.Model;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;

namespace Seal.SoftDog.Dal
{
    ///<summary>
    ///字典  Data Access
    ///</summary>
    public class CodeShare
    {
        /// <summary>
        /// 字典表
        /// </summary>
        public static CodeShare codeTable;

        /// <summary>
        /// 通过名称得到字典表将字典信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DataTable GetCode(OleDbConnection conn, string tableName)
        {
            // int(BH) converts the number column so rows sort numerically, for example 2, 9, 10
            // instead of 10, 2, 9. The BLL auto-numbering depends on the last row being the
            // largest.
            string sqlSelect = string.Format("Select * From {0} Order By int(BH)", tableName);
            return OleDbExecute.ExecuteDataTable(conn, sqlSelect, null);
        }


        /// <summary>
        /// 增加字典
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public bool AddCode(OleDbConnection conn, string tableName, NameValueComment code)
        {
            // OleDb binds ? parameters by position, not by name, so the three Add calls must stay
            // in the column order BH, MC, SM.
            string sqlAdd = string.Format("Insert into {0} (BH,MC,SM) Values (?,?,?)", tableName);
            List<OleDbParameter> parameters = new List<OleDbParameter>();
            parameters.Add(new OleDbParameter("@BH", code.Value ?? string.Empty));
            parameters.Add(new OleDbParameter("@MC", code.Name ?? string.Empty));
            // Null fields are stored as empty strings.
            parameters.Add(new OleDbParameter("@SM", code.Comment ?? string.Empty));
            // True when at least one row was inserted.
            return OleDbExecute.ExecuteNonQuery(conn, sqlAdd, parameters) > 0;
        }

        /// <summary>
        /// 删除字典
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool DeleteCode(OleDbConnection conn, string tableName, string value = null)
        {
            // "where 1=1" lets the optional BH condition be appended with "and". Without a value,
            // every row in the table is deleted.
            string sqlDelete = string.Format("Delete * From {0} where 1=1",tableName);
            List<OleDbParameter> parameters = new List<OleDbParameter>();
            if (!string.IsNullOrWhiteSpace(value))
            {
                sqlDelete += " and BH=?";
                parameters.Add(new OleDbParameter("@BH", value));
            }
            // Returns false when no row matched, including deleting from an already empty table.
            return OleDbExecute.ExecuteNonQuery(conn, sqlDelete, parameters) > 0;
        }
    }
}
