/*
 * Reads every row of CODE_AREA through OleDbExecute on the caller's connection, with no
 * parameters. The static field provides one shared instance.
 */
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace Seal.SoftDog.Dal
{
    public class AreaCode
    {
        public DataTable GetAreaCode(OleDbConnection conn) 
        {
            string selcmm = "select * from CODE_AREA";
            return Seal.SoftDog.AllHelper.OleDbExecute.ExecuteDataTable(conn, selcmm,null);
        }
        public static AreaCode areaCode = new AreaCode();
    }
}
