/*
 * Turns the area-code table into a list of name, value and comment entries. A caller passes a
 * connection string, and GetAreaCode opens an OleDbConnection in a using block and hands it to the
 * data-layer lookup. It then maps each row's BH, MC and MS columns onto Value, Name and Comment.
 * The static field code is a shared instance for calling it.
 */
using System.Collections.Generic;

namespace Seal.SoftDog.BLL
{
    using System;
    using System.Data.OleDb;

    using Seal.SoftDog.Model;

    /// <summary>
    /// The area code.
    /// </summary>
    public class AreaCode
    {
        public static AreaCode code = new AreaCode();

        /// <summary>
        /// The try get area code.
        /// </summary>
        /// <param name="connectionString">
        /// The connection string.
        /// </param>
        /// <exception cref="Exception">
        /// </exception>
        /// <returns>
        /// The area code list.
        /// </returns>
        public List<NameValueComment> GetAreaCode(string connectionString)
        {
            // A null, empty or whitespace-only connection string is refused before any connection
            // is created.
            if (string.IsNullOrWhiteSpace(connectionString))
            {
                throw new Exception("连接字符串为空！");
            }

            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                var areaCodeTable = Dal.AreaCode.areaCode.GetAreaCode(conn);
                List<NameValueComment> codeList = new List<NameValueComment>();
                // A null table or one with no rows gives null rather than an empty list, so
                // callers must check for null.
                if (areaCodeTable == null || areaCodeTable.Rows.Count < 1)
                {
                    codeList = null;
                }
                else
                {
                    for (int i = 0; i < areaCodeTable.Rows.Count; i++)
                    {
                        NameValueComment code = new NameValueComment();
                        code.Value = areaCodeTable.Rows[i]["BH"].ToString();
                        code.Name = areaCodeTable.Rows[i]["MC"].ToString();
                        code.Comment = areaCodeTable.Rows[i]["MS"].ToString();
                        codeList.Add(code);
                    }
                }
                return codeList;
            }
        }
    }
}
