/*
 * Stores and queries usage records in the DisposableHistory table over an OleDb connection the
 * caller supplies and keeps open. Insert binds the nine record fields as parameters in the column
 * order of its SQL. Search builds a WHERE clause from a dictionary of filters, adding one
 * parameter per filter in the same step. It then maps the rows back to DisposableLHistoryModel,
 * with CreateTime turned into text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Seal.SoftDog.Dal
{
    using System.Data.OleDb;

    using Seal.SoftDog.AllHelper;

    using Seal.SoftDog.Model;

    /// <summary>
    /// 签章信息数据层
    /// </summary>
    public class SignetInfo
    {
        /// <summary>
        /// 写入历史
        /// </summary>
        /// <param name="conn">
        /// The conn.
        /// </param>
        /// <param name="history">
        /// The history.
        /// </param>
        /// <exception cref="Exception">
        /// </exception>
        public void Insert(OleDbConnection conn, DisposableLHistoryModel history)
        {
            // OleDb binds parameters by position, not by name, so the list below must keep the
            // order of the Values(...) placeholders.
            string insertSql = "Insert Into DisposableHistory (SignetId,SignetContent,SignetTypeName,SignetSpecification,DepartmentName,BillTypeName,DueTime,Comment,CreateTime) Values(@SignetId,@SignetContent,@SignetTypeName,@SignetSpecification,@DepartmentName,@BillTypeName,@DueTime,@Comment,@CreateTime)";
            List<OleDbParameter> paramList = new List<OleDbParameter>();
            paramList.Add(OleDbExecute.MakeInParam("@SignetId", OleDbType.VarChar, 13, history.SignetId));
            paramList.Add(OleDbExecute.MakeInParam("@SignetContent", OleDbType.VarChar, 80, history.SignetContent));
            paramList.Add(OleDbExecute.MakeInParam("@SignetTypeName", OleDbType.VarChar, 30, history.SignetTypeName));
            paramList.Add(OleDbExecute.MakeInParam("@SignetSpecification", OleDbType.VarChar, 30, history.SignetSpecification));
            paramList.Add(OleDbExecute.MakeInParam("@DepartmentName", OleDbType.VarChar, 30, history.DepartmentName));
            paramList.Add(OleDbExecute.MakeInParam("@BillTypeName", OleDbType.VarChar, history.BillTypeName));
            paramList.Add(OleDbExecute.MakeInParam("@DueTime", OleDbType.VarChar, 10, history.DueTime));
            paramList.Add(OleDbExecute.MakeInParam("@Comment", OleDbType.VarChar, 50, history.Comment));
            paramList.Add(OleDbExecute.MakeInParam("@CreateTime", OleDbType.Date, history.CreateTime));
            // Fewer than one affected row counts as a failed insert and is raised as an exception.
            if (OleDbExecute.ExecuteNonQuery(conn, insertSql, paramList) < 1)
            {
                throw new Exception("添加密码管家使用记录失败");
            }
        }

        /// <summary>
        /// Filters are ANDed onto "Where 1=1" so every clause can begin with "and". Results are
        /// capped at 1000 rows with no ORDER BY, and no match gives null rather than an empty list.
        /// </summary>
        public List<DisposableLHistoryModel> Search(OleDbConnection conn, Dictionary<string, string> condition)
        {
            List<DisposableLHistoryModel> models = new List<DisposableLHistoryModel>();
            string sql = "Select top 1000 * From DisposableHistory Where 1=1";
            List<OleDbParameter> param = new List<OleDbParameter>();
            // Each clause and its parameter are added together, which keeps them aligned for
            // positional binding.
            foreach (var item in condition)
            {
                if (item.Key.Equals("SignetContent"))
                {
                    sql += " and SignetContent like @SignetContent";
                    param.Add(OleDbExecute.MakeInParam("@SignetContent", OleDbType.VarChar, 80, "%" + item.Value + "%"));
                }
                else if (item.Key.Equals("StartTime"))
                {
                    // A row at exactly StartTime is excluded, while one at exactly EndTime is
                    // included.
                    sql += " and CreateTime>@StartTime";
                    param.Add(OleDbExecute.MakeInParam("@StartTime", OleDbType.Date, item.Value));
                }
                else if (item.Key.Equals("EndTime"))
                {
                    sql += " and CreateTime<=@EndTime";
                    param.Add(OleDbExecute.MakeInParam("@EndTime", OleDbType.Date, item.Value));
                }
                else if (item.Key.Equals("SignetTypeName"))
                {
                    sql += string.Format(" and {0} like @{0}",item.Key);
                    // The value is cut before its last "专用章" when that occurs after position 0;
                    // otherwise its last character is dropped. The rest is matched anywhere with
                    // %...%. "AB专用章" and "ABC" both become "%AB%", and an empty value becomes
                    // "%%", which matches every row.
                    param.Add(OleDbExecute.MakeInParam(string.Format("@{0}", item.Key), OleDbType.VarChar, 30, "%" + (item.Value.Remove(item.Value.LastIndexOf("专用章") > 0 ? item.Value.LastIndexOf("专用章") : Math.Max(item.Value.Length - 1, 0))) + "%"));
                }
                else
                {
                    // Any other key is written into the SQL text as a column name, so keys must be
                    // real DisposableHistory columns.
                    sql += string.Format(" and {0}=@{0}", item.Key);
                    param.Add(OleDbExecute.MakeInParam(string.Format("@{0}", item.Key), OleDbType.VarChar, 30, item.Value));
                }
            }
            DataTable dt = OleDbExecute.ExecuteDataTable(conn, sql, param);
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DisposableLHistoryModel model = new DisposableLHistoryModel();
                model.SignetId = dt.Rows[i]["SignetId"].ToString();
                model.SignetContent = dt.Rows[i]["SignetContent"].ToString();
                model.SignetSpecification = dt.Rows[i]["SignetSpecification"].ToString();
                model.SignetTypeName = dt.Rows[i]["SignetTypeName"].ToString();
                model.BillTypeName = dt.Rows[i]["BillTypeName"].ToString();
                model.DepartmentName = dt.Rows[i]["DepartmentName"].ToString();
                model.DueTime = dt.Rows[i]["DueTime"].ToString();
                model.Comment = dt.Rows[i]["Comment"].ToString();
                // CreateTime is parsed from its string form and reformatted to minutes, so seconds
                // are not kept in the model.
                model.CreateTime = DateTime.Parse(dt.Rows[i]["CreateTime"].ToString()).ToString("yyyy-MM-dd HH:mm");
                models.Add(model);
            }
            return models;
        }
    }
}
