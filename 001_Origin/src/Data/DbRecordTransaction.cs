/*
 * Collects the command records run inside one unit of work so listeners receive them as a group,
 * whether the unit is an explicit transaction or a single standalone command. The update and query
 * totals are summed on demand from Records rather than stored, so they always match the records
 * currently held. The elapsed time comes from the two timestamps and is truncated to whole
 * milliseconds; for example, a start at 12.0004 s and an end at 12.2509 s gives 250.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Origin.Data
{
    /// <summary>
    /// 记录数据库事务信息类。
    /// </summary>
    public class DbRecordTransaction
    {
        #region 构造函数

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public DbRecordTransaction()
        {
            // A fresh list lets callers add records right away, and the totals still return 0 if
            // Records is later set to null.
            Records = new List<DbRecord>();
            // Matches the level that the parameterless Begin uses.
            TransactionLevel = IsolationLevel.ReadCommitted;
        }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置是否显式创建的事务。
        /// </summary>
        public bool ObviousTransaction { get; set; }

        /// <summary>
        /// 获取或设置事务级别。
        /// </summary>
        public IsolationLevel TransactionLevel { get; set; }

        /// <summary>
        /// 获取或设置当前事务操作的数据库名称。
        /// </summary>
        public string DbName { get; set; }

        /// <summary>
        /// 获取事务执行的更新操作影响的总行数。
        /// </summary>
        public int UpdateCount { get { return Records != null ? Records.Sum(key => key.UpdateCount) : 0; } }

        /// <summary>
        /// 获取事务执行的查询操作影响的总行数。
        /// </summary>
        public int QueryCount { get { return Records != null ? Records.Sum(key => key.QueryCount) : 0; } }

        /// <summary>
        /// 获取或设置事务的开始时间。
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 获取或设置事务的结束时间。
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 获取事务的消耗时间。
        /// </summary>
        public int ConsumingTime { get { return (int)(EndTime - StartTime).TotalMilliseconds; } }

        /// <summary>
        /// 获取或设置在事务中执行过的命令记录。
        /// </summary>
        public ICollection<DbRecord> Records { get; set; }

        /// <summary>
        /// 获取或设置事务的结果。
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 获取或设置执行事务过程中发生的异常信息。
        /// </summary>
        public Exception Exception { get; set; }

        #endregion
    }
}
