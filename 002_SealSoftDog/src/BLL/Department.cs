/*
 * Loads the department code table into a list of models. GetDepartment opens its own OleDb
 * connection from the given string and asks the shared DepartmentCode instance for the table. It
 * then maps each row's Value, Name and Memo columns to a DepartmentModel, and the connection is
 * disposed when the method returns.
 */
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.Dal;
using Seal.SoftDog.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace Seal.SoftDog.BLL
{
    public class Department
    {
        /// <summary>
        /// 获取部门信息
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        public List<DepartmentModel> GetDepartment(string connectionString)
        {
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new Exception("连接字符串为空！");
            }
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                DataTable dt = DepartmentCode.code.GetDepartment(conn);
                List<DepartmentModel> ldm = new List<DepartmentModel>();
                // No table or zero rows yields null rather than an empty list, so callers must
                // null-check the result before iterating it.
                if (dt == null || dt.Rows.Count < 1)
                {
                    ldm = null;
                }
                else
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DepartmentModel dm = new DepartmentModel();
                        // ToString turns a DBNull cell into an empty string, so a missing value
                        // comes back as empty text rather than null.
                        dm.Value = dt.Rows[i]["Value"].ToString();
                        dm.Name = dt.Rows[i]["Name"].ToString();
                        dm.Memo = dt.Rows[i]["Memo"].ToString();
                        ldm.Add(dm);
                    }
                }
                return ldm; 
            }
        }

        public static Department department = null;
    }
}
