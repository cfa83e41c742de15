/*
 * Business layer for seal usage records: searching, reading one record or the latest record, and
 * saving a record together with its attachment rows. Add and Update open a connection, take a
 * class-wide lock and begin one transaction. They then push a single reused OleDbCommand through
 * Dal.Signet_Use and Dal.Signet_Annex, committing only after every step succeeded, and any failing
 * step throws before Commit. Both rely on the static data-layer instances assigned by this class's
 * constructor and the Signet_Annex business constructor. DateTime.MaxValue as start and
 * DateTime.MinValue as end mean no date bound throughout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Seal.SoftDog.Dal;
using Seal.SoftDog.AllHelper;
using Seal.SoftDog.Model;

namespace Seal.SoftDog.BLL
{
    /// <summary>
    ///  印章使用报备操作类
    /// </summary>
    public class Signet_Use
    {
        #region 静态类

        public static Signet_Use signet_record;

        #endregion

        public Signet_Use()
        {
            // Assigns the static data-layer record instance that every method here calls through.
            Dal.Signet_Use.signet_Record = new Dal.Signet_Use();
        }

        /// <summary>
        /// 根据条件查询使用记录
        /// </summary>
        /// <param name="SealDateStart">开始盖章时间</param>
        /// <param name="SealDateEnd">结束盖章时间</param>
        /// <param name="UsedId">使用记录编号</param>
        /// <param name="SignetId">印章编号</param>
        /// <param name="SendToUnits">送交单位</param>
        /// <param name="SealReason">盖章原因</param>
        /// <param name="SealNumber">盖章数量</param>
        /// <param name="UseSection">用章部门</param>
        /// <param name="SignetCustodian">印章保管人</param>
        /// <param name="SignetUser">用章人</param>
        /// <returns></returns>
        public DataTable Search(DateTime sealDateStart, DateTime sealDateEnd, string UsedId = null, string SignetId = null, string SendToUnits = null, string SealReason = null, string SealNumber = null, string UseSection = null, string SignetCustodian = null, string SignetUser = null)
        {
            //判断盖章日期是否符合要求
            if (sealDateStart != DateTime.MaxValue && sealDateEnd != DateTime.MinValue && sealDateStart > sealDateEnd)
            {
                // Reached only when both bounds are real and the start is later than the end;
                // sentinel bounds skip the check.
                throw new Exception("盖章的时间段选择错误!");
            }
            using (OleDbConnection conn = AllHelper.Connection.GetConnection)
            {
                return Dal.Signet_Use.signet_Record.Search(conn, sealDateStart, sealDateEnd, UsedId, SignetId, SendToUnits, SealReason, SealNumber, UseSection, SignetCustodian, SignetUser);
            }
        }

        // 专用于保护同步的对象
        private static object syncRoot = new object();
        /// <summary>
        /// 添加印章使用记录
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool Add(ModelSignet_Use record,List<ModelAnnex> listAnnex)
        {
            if (record == null)
            {
                throw new Exception("印章使用记录为空!");
            }
            if (string.IsNullOrWhiteSpace(record.UsedId))
            {
                throw new Exception("印章使用记录的编号为空!");
            }
            // The lock object is static, so Add and Update on any instance run one at a time
            // within this process. It does nothing to coordinate other processes sharing the same
            // database.
            using (OleDbConnection conn = Connection.GetConnection)
            {
                //同步：保证盖章的单线程进行
                lock (syncRoot)
                {
                    //开启一个事务，开始插入数据
                    OleDbTransaction trans = conn.BeginTransaction();
                    //开始插入
                    OleDbCommand comm = new OleDbCommand();
                    comm.Connection = conn;
                    // A command executed on a connection with a pending transaction must be
                    // enlisted in it. Every data-layer call below reuses this one command, and
                    // each call resets its text and parameters.
                    comm.Transaction = trans;
                    //首先删除旧的使用记录
                    Dal.Signet_Use.signet_Record.Delete(comm,record.UsedId);
                    //插入记录，受影响的行数大于0表示覆盖成功，不需要提醒用户，失败则报错
                    if (!Dal.Signet_Use.signet_Record.Add(comm, record))
                    {
                        // Deleting before inserting makes Add an overwrite: a record with the same
                        // UsedId is replaced. The delete's result is ignored, so a new UsedId
                        // works too. A failed insert throws here, leaving the transaction
                        // uncommitted.
                        throw new Exception("插入印章使用记录失败，受影响行数为零");
                    }
                    //删除对应的附件信息
                    Dal.Signet_Annex.signetAnnex.Delete(comm, record.UsedId);


                    //插入以前保存的附件信息
                    if (listAnnex != null && listAnnex.Count > 0)
                    {
                        // All attachment rows for this UsedId were removed just above, so this
                        // list becomes the full attachment set. Each annex is inserted with its
                        // own UsedId as given, not forced to the record's. A null or empty list
                        // leaves the record with no attachments.
                        foreach (ModelAnnex annex in listAnnex)
                        {
                            if (!Dal.Signet_Annex.signetAnnex.Add(comm, annex))
                            {
                                throw new Exception("插入附件时失败，受影响行数为零");
                            }
                        }
                    }
                    //更准备提交，更改印章使用基本信息表和印章附件基本信息表
                    trans.Commit();
                    // Reached only when every insert succeeded; the method never returns false,
                    // and failures surface as exceptions.
                    trans.Dispose();
                    conn.Close();

                    return true;
                }
            }
        }

        /// <summary>
        /// 更改印章的使用信息，不允许更改印章编号和印章内容，否则更改的仅仅是印章使用记录编号
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public bool Update(ModelSignet_Use record, List<ModelAnnex> listAnnex)
        {
            if (record == null)
            {
                throw new Exception("更新印章使用记录的基本信息为空！");
            }
            if (string.IsNullOrWhiteSpace(record.UsedId))
            {
                throw new Exception("印章使用记录编号为空!");
            }
            using (OleDbConnection conn = Connection.GetConnection)
            {
                //同步：保证盖章的单线程进行
                lock (syncRoot)
                {
                    //开启一个事务，开始更改数据
                    OleDbTransaction trans = conn.BeginTransaction();
                    //开始插入
                    OleDbCommand comm = new OleDbCommand();
                    comm.Connection = conn;
                    comm.Transaction = trans;

                    //更新印章使用基本信息
                    if (!Dal.Signet_Use.signet_Record.Update(comm,
                        record.SealDate,
                        record.UsedId,
                        record.SignetType,
                        record.SendToUnits,
                        record.SealReason,
                        record.SealNumber,
                        record.UseSection,
                        record.SignetCustodian,
                        record.SignetUser))
                    {
                        // SignetId and SignetContent are not passed to the update, so this path
                        // cannot change them. A failed update throws and leaves the transaction
                        // uncommitted.
                        throw new Exception("修改印章使用记录失败，受影响行数为零");
                    }
                    //如果附件信息不为空，则插入新的附件信息
                    if (listAnnex != null && listAnnex.Count > 0)
                    {
                        // Existing attachment rows are not deleted first, so the listed annexes
                        // are added alongside the stored ones. Re-sending an annex that is already
                        // stored inserts it again.
                        foreach (ModelAnnex annex in listAnnex)
                        {
                            if (!Dal.Signet_Annex.signetAnnex.Add(comm, annex))
                            {
                                throw new Exception("插入附件失败，受影响行数为零！");
                            }
                        }
                    }
                    //更准备提交，更改印章使用基本信息表和印章附件基本信息表
                    trans.Commit();
                    trans.Dispose();
                    conn.Close();
                    return true;
                }
            }
        }


        /// <summary>
        /// 获取印章使用的最近一条记录
        /// </summary>
        /// <returns></returns>
        public ModelSignet_Use GetLastRecord()
        {
            using (OleDbConnection conn = Connection.GetConnection)
            {
                DataRow dr = Dal.Signet_Use.signet_Record.GetLastRecord(conn);
                ModelSignet_Use sign = new ModelSignet_Use();
                // With no row the method still returns a new, empty model instead of null.
                // SignetId and SignetContent are never filled on this path.
                if (dr != null)
                {
                    // An as string cast yields null for DBNull, while the ToString calls below
                    // yield an empty string for DBNull.
                    sign.UsedId = dr["UsedId"] as string;
                    // DateTime.Parse uses the current culture and throws FormatException for an
                    // empty or unparseable cell.
                    sign.SealDate = DateTime.Parse(dr["SealDate"].ToString());
                    sign.SignetType = dr["SignetType"].ToString();
                    sign.SendToUnits = dr["SendToUnits"].ToString();
                    sign.SealReason = dr["SealReason"].ToString();
                    sign.SealNumber = dr["SealNumber"].ToString();
                    sign.UseSection = dr["UseSection"].ToString();
                    sign.SignetCustodian = dr["SignetCustodian"].ToString();
                    sign.SignetUser = dr["SignetUser"].ToString();
                }
                return sign;
            }
        }

        /// <summary>
        /// 检查是否存在该章
        /// </summary>
        /// <param name="signetUsed"></param>
        /// <returns></returns>
        public bool isExist(ModelSignet_Use signetUsed)
        {
            // Filters only on UsedId. A blank UsedId disables that filter, so any stored record
            // makes this true, and a null argument throws NullReferenceException.
            DataTable dt = Search(DateTime.MaxValue, DateTime.MinValue, signetUsed.UsedId);
            if (dt == null || dt.Rows.Count < 1)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public ModelSignet_Use GetSignetRecord(string usedId)
        {
            if (string.IsNullOrWhiteSpace(usedId))
            {
                throw new Exception("印章使用记录编号为空！");
            }
            using (OleDbConnection conn = AllHelper.Connection.GetConnection)
            {
                // Queries the data layer directly with the sentinels, so no date filter or
                // date-order check applies.
                DataTable dt = Dal.Signet_Use.signet_Record.Search(conn, DateTime.MaxValue, DateTime.MinValue, usedId);
                if (dt == null || dt.Rows.Count < 1)
                {
                    // Unlike GetLastRecord, a missing record yields null here.
                    return null;
                }
                ModelSignet_Use model = new ModelSignet_Use();
                // Each row overwrites the same model, so if several rows share the UsedId, the
                // last row returned wins.
                foreach (DataRow dr in dt.Rows)
                {
                    model.UsedId = dr["UsedId"] as string;
                    model.SealDate = DateTime.Parse(dr["SealDate"].ToString());
                    model.SignetId = dr["SignetId"] as string;
                    model.SignetContent = dr["SignetContent"] as string;
                    model.SignetType = dr["SignetType"].ToString();
                    model.SendToUnits = dr["SendToUnits"].ToString();
                    model.SealReason = dr["SealReason"].ToString();
                    model.SealNumber = dr["SealNumber"].ToString();
                    model.UseSection = dr["UseSection"].ToString();
                    model.SignetCustodian = dr["SignetCustodian"].ToString();
                    model.SignetUser = dr["SignetUser"].ToString();
                }
                return model;
            }
        }




    }
}
