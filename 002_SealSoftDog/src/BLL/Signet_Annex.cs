/*
 * Business-layer checks and connection handling for attachment rows tied to a seal usage record.
 * Constructing this class assigns the shared data-layer instance that every method here calls
 * through, and Signet_Use's Add and Update call through it too, so it must be assigned before
 * those run. Each method validates its input, opens a connection from Connection.GetConnection in
 * a using block and forwards to the data layer. Add and Delete can instead run on a caller's
 * command, which puts them inside that command's transaction.
 */
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.Dal;
using Seal.SoftDog.Model;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;


namespace Seal.SoftDog.BLL
{
    /// <summary>
    /// 印章附件信息操作类
    /// </summary>
    public class Signet_Annex
    {
        #region 对象类
        public static Signet_Annex signetAnnex;
        #endregion

        public Signet_Annex()
        {
            // Each construction replaces the static data-layer instance; that class has no
            // instance fields, so a new instance behaves the same as the old one.
            Dal.Signet_Annex.signetAnnex = new Dal.Signet_Annex();
        }

        #region 附件信息封装操作函数
        /// <summary>
        /// 根据条件查询，返回相应的DataTable
        /// </summary>
        /// <param name="CreateDateStart"></param>
        /// <param name="CreateDateEnd"></param>
        /// <param name="UsedId"></param>
        /// <param name="FileName"></param>
        /// <param name="Extension"></param>
        /// <param name="Size"></param>
        /// <returns></returns>
        public DataTable Search(DateTime CreateDateStart, DateTime CreateDateEnd, string UsedId = null, string FileName = null, string Extension = null, string Size = null)
        {
            // The range is checked only when both bounds are real. A start of DateTime.MaxValue or
            // an end of DateTime.MinValue means no bound and skips the check. Otherwise a start
            // later than the end throws.
            if (CreateDateStart != DateTime.MaxValue && CreateDateEnd != DateTime.MinValue && CreateDateStart > CreateDateEnd)
            {
                throw new Exception("创建日期时间段出错！");
            }
            using (OleDbConnection conn = AllHelper.Connection.GetConnection)
            {
                return Dal.Signet_Annex.signetAnnex.Search(conn, CreateDateStart, CreateDateEnd, UsedId, FileName, Extension, Size);
            }
        }

        /// <summary>
        /// 添加附件信息
        /// </summary>
        /// <param name="annex">新增的附件信息</param>
        public bool Add(ModelAnnex annex,OleDbCommand oleComm=null)
        {
            if (annex == null)
            {
                throw new Exception("附件基本信息为空!");
            }
            if (string.IsNullOrWhiteSpace(annex.UsedId))
            {
                throw new Exception("印章使用记录编号为空！");
            }
            using (OleDbConnection conn = AllHelper.Connection.GetConnection)
            {
                // A caller's command is used as is, so the insert joins its connection and
                // transaction, and the local connection goes unused.
                if (oleComm != null)
                {
                    return Dal.Signet_Annex.signetAnnex.Add(oleComm, annex);
                }
                else
                {
                    // Otherwise a fresh command is bound to the local connection, which is
                    // disposed when the using block ends.
                    OleDbCommand comm = new OleDbCommand();
                    comm.Connection = conn;
                    return Dal.Signet_Annex.signetAnnex.Add(comm, annex);
                }
            }
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="oleComm"></param>
        /// <param name="UsedId"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        public bool Delete(OleDbCommand oleComm, string UsedId = null, string FileName = null)
        {
            using (OleDbConnection conn = AllHelper.Connection.GetConnection)
            {
                // Same split as Add. If both filters are blank, the data layer deletes every
                // attachment row.
                if(oleComm!=null)
                {
                    return Dal.Signet_Annex.signetAnnex.Delete(oleComm,UsedId,FileName);
                }
                else
                {
                    OleDbCommand comm = new OleDbCommand();
                    comm.Connection = conn;
                    return Dal.Signet_Annex.signetAnnex.Delete(comm, UsedId, FileName);
                }
            }

        }

        /// <summary>
        /// 检查附件信息是否存在
        /// </summary>
        /// <param name="annex"></param>
        /// <returns></returns>
        public bool isExist(ModelAnnex annex)
        {
            // The sentinels skip the date filter, so only UsedId and FileName filter. If both are
            // blank, any stored attachment makes this true, and a null annex throws
            // NullReferenceException.
            DataTable dt = Search(DateTime.MaxValue, DateTime.MinValue, annex.UsedId, annex.FileName);
            if (dt == null || dt.Rows.Count < 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 获取附件信息
        /// </summary>
        /// <param name="usedId"></param>
        /// <returns></returns>
        public DataTable GetAnnexInfo(string usedId)
        {
            if (string.IsNullOrWhiteSpace(usedId))
            {
                throw new Exception("印章使用记录编号为空！");
            }
            using (OleDbConnection conn = AllHelper.Connection.GetConnection)
            {
                // Goes straight to the data layer with the no-bound sentinels, so the date-order
                // check in Search is not repeated.
                return Dal.Signet_Annex.signetAnnex.Search(conn, DateTime.MaxValue, DateTime.MinValue, usedId);
            }
        }

        #endregion
    }
}
