/*
 * Loads every row of the Code_SealType table as a DataTable, running a fixed select through
 * OleDbExecute on the OleDb connection the caller passes in, with no parameters.
 */
using System.Linq;
using SealCreatePassword.Model;
using System.Data;
using SealCreatePassword.Server;
using System.Data.OleDb;
/// <summary>
/// 印章类型编码表
/// </summary>
namespace SealCreatePassword.Data
{
    public class DataCodeSealType
    {
        public static DataCodeSealType dataSealType = new DataCodeSealType();
        public DataTable GetSealType(OleDbConnection conn)
        {
            string sqltext = "select * from Code_SealType";
            return OleDbExecute.ExecuteDataTable(conn, sqltext, null);

           
        }
    }
}
