/*
 * Reads every row of CODE_Department on the caller's connection, with no parameters. The static
 * code field is the shared instance that Department.GetDepartment calls.
 */
using Seal.SoftDog.AllHelper;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace Seal.SoftDog.Dal
{
    public class DepartmentCode
    {
        public DataTable GetDepartment(OleDbConnection conn)
        {
            string selcmm = "select * from CODE_Department";
            return Seal.SoftDog.AllHelper.OleDbExecute.ExecuteDataTable(conn, selcmm, null);
        }
        public static DepartmentCode code = new DepartmentCode();
    }
}
