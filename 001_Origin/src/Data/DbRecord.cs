using System;

namespace Origin.Data
{
    /// <summary>
    /// 数据库请求记录信息类。
    /// </summary>
    public class DbRecord
    {
        #region 构造函数

        /// <summary>
        /// 初始化类的新实例。
        /// </summary>
        public DbRecord() { }

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置命令执行类型。
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 获取或设置更新记录的影响行数。
        /// </summary>
        public int UpdateCount { get; set; }

        /// <summary>
        /// 获取或设置查询记录的影响行数。
        /// </summary>
        public int QueryCount { get; set; }

        /// <summary>
        /// 获取或设置命令执行的开始时间。
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 获取或设置命令执行的结束时间。
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 获取记录的消耗时间。
        /// </summary>
        public int ConsumingTime { get { return (int)(EndTime - StartTime).TotalMilliseconds; } }

        /// <summary>
        /// 获取或设置命令执行的结果。
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 获取或设置执行的命令。
        /// </summary>
        public string Command { get; set; }

        /// <summary>
        /// 获取或设置执行命令携带的参数。
        /// </summary>
        public DbRecordParameter[] Parameters { get; set; }

        #endregion
    }
}
