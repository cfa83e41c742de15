/*
 * Returns the seal-type table by opening a new OleDbConnection from the given connection string
 * and passing it to DataCodeSealType's shared instance. The connection is disposed when the method
 * returns, even if the data call throws.
 */
using SealCreatePassword.Data;
using System.Data;
using System.Data.OleDb;

namespace SealCreatePassword.Server
{
    /// <summary>
    /// 印章类型编码服务
    /// </summary>
    public class ServerCodeSealType
    {
        /// <summary>
        /// 静态属性
        /// </summary>
        public static ServerCodeSealType serverSealType = new ServerCodeSealType();

        /// <summary>
        /// 获取印章类型
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        /// <returns>印章类型表</returns>
        public DataTable GetSealType(string connectionString)
        {
            using (OleDbConnection conn = new OleDbConnection(connectionString))
            {
                return DataCodeSealType.dataSealType.GetSealType(conn);
            }
        }
    }
}
